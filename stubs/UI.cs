// Stand-in for Unity's UI (Text, Image, InputField, ScrollRect, Canvas), Animator parameters, audio and particle systems.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class InputField : MonoBehaviour
    {
        public void Select() { }
        public void ActivateInputField() { }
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

    // Parameters only: bools are kept as 1/0.
    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, float> values;
        Dictionary<string, float> Values => values ??= new Dictionary<string, float>();
        float Get(string name) => Values.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool value) { Values[name] = value ? 1f : 0f; }
        public bool GetBool(string name) => Get(name) != 0f;
    }

    // Plays nothing; remembers the last clip it was asked to play.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        [NonSerialized] public AudioClip lastPlayed;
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
