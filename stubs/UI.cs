// Stand-in for Unity's UI (Text, Image, InputField, ScrollRect, Canvas), Animator parameters, audio and particle systems.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public Color color = Color.white;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        [field: NonSerialized] public bool isFocused { get; private set; }
        public void Select() { }
        public void ActivateInputField() { isFocused = true; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    // Parameters only: bools and triggers are kept as 1/0, so a set trigger reads true through GetBool.
    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, float> values;
        Dictionary<string, float> Values => values ??= new Dictionary<string, float>();
        float Get(string name) => Values.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool value) { Values[name] = value ? 1f : 0f; }
        public bool GetBool(string name) => Get(name) != 0f;
        public void SetTrigger(string name) { SetBool(name, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void SetInteger(string name, int value) { Values[name] = value; }
        public int GetInteger(string name) => (int)Get(name);
        public void SetFloat(string name, float value) { Values[name] = value; }
        public float GetFloat(string name) => Get(name);
    }

    // Plays nothing; remembers the last clip it was asked to play.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        [NonSerialized] public AudioClip lastPlayed;
        [field: NonSerialized] public bool isPlaying { get; private set; }
        public void Play() { lastPlayed = clip; isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
    }

    // Plays on enable and stays alive for duration seconds of game time.
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        [NonSerialized] float startTime;
        [NonSerialized] bool playing;
        void OnEnable() { Play(); }
        public void Play() { startTime = Time.time; playing = true; }
        public void Stop() { playing = false; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren)
        {
            if (playing && isActiveAndEnabled && Time.time - startTime < duration)
                return true;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    if (p != this && p.IsAlive(false))
                        return true;
            return false;
        }
    }
}
