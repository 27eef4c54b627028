using System;
using UnityEngine;
using UnityEngine.Events;

// A part of a stickman that takes damage; whatever hits it invokes onBeHit.
public class CharacterDamageReceiver : MonoBehaviour
{
    [Serializable]
    public class DamageEvent : UnityEvent<float, ArrowController> { }

    public DamageEvent onBeHit = new DamageEvent();
}
