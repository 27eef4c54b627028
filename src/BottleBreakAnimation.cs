/*
 * Moves this object directly under its enclosing Canvas at start, then destroys it once its
 * particles finish.
 */
using UnityEngine;

public class BottleBreakAnimation : MonoBehaviour
{
    ParticleSystem me;

    void Start()
    {
        me = GetComponentInChildren<ParticleSystem>(true);
        transform.SetParent(GetComponentInParent<Canvas>().transform);
    }

    void Update()
    {
        // IsAlive defaults to including child particle systems, so any still-playing sub-emitter
        // delays destruction.
        if (!me.IsAlive())
        {
            Destroy(gameObject);
        }
    }

}
