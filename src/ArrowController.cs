using System;
using UnityEngine;
using UnityEngine.Events;

// An arrow (or thrown weapon); its hit event carries the force, the arrow and the collision.
public class ArrowController : MonoBehaviour
{
    [Serializable]
    public class ArrowEvent : UnityEvent<float, ArrowController, Collision2D> { }

    public float destroyDelay = 1f;
}
