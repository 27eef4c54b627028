/*
 * Invokes onRightHand during Awake when GamePref.isLeftHand returns false, then destroys this
 * component through the Destroy wrapper, which forwards to UnityEngine.Object.Destroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Target.Extension
{
    public class RightHandDetectCallback : MonoBehaviour
    {
        public UnityEvent onRightHand;

        void Awake()
        {
            if(!GamePref.isLeftHand()) onRightHand.Invoke();
            Destroy(this);
        }

        public new void Destroy(UnityEngine.Object target)
        {
            UnityEngine.Object.Destroy(target);
        }
    }
}
