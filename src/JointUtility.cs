/*
 * Copies hinge limit and motor settings out of a set of objects into StickmanJoint records, then
 * writes them back onto the HingeJoint2D components under another root, matching by object name,
 * so two bodies with the same part names can share joint settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Records and restores the hinge limits and motors of a stickman, by object name.
public static class JointUtility
{
    [Serializable]
    public class StickmanJoint
    {
        public string name;
        public JointAngleLimits2D limits;
        public bool useLimits;
        public JointMotor2D motor;
        public bool useMotor;
    }

    // One entry per object holding a HingeJoint2D; objects named colliderName are skipped.
    public static StickmanJoint[] getAllJoint(GameObject[] objects, string colliderName) {
        List<StickmanJoint> result = new List<StickmanJoint>();
        foreach (GameObject o in objects) {
            HingeJoint2D h = o.GetComponent<HingeJoint2D>();
            if (h != null && o.name != colliderName)
                result.Add(new StickmanJoint { name = o.name, limits = h.limits, useLimits = h.useLimits, motor = h.motor, useMotor = h.useMotor });
        }
        return result.ToArray();
    }

    public static void applyJoints(GameObject root, StickmanJoint[] joints) {
        foreach (HingeJoint2D h in root.GetComponentsInChildren<HingeJoint2D>(true)) {
            // Array.Find takes the first record with this name, so when names repeat the later
            // records are ignored; a hinge with no record keeps its own settings.
            StickmanJoint j = Array.Find(joints, a => a.name == h.gameObject.name);
            if (j == null)
                continue;
            h.limits = j.limits;
            h.useLimits = j.useLimits;
            h.motor = j.motor;
            h.useMotor = j.useMotor;
        }
    }
}
