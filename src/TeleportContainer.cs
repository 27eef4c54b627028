/*
 * Moves an object to a `from` station, then snaps it to a `to` station. Awake leaves a single
 * TeleportContainer on the object, and Start removes the joints that tie the hierarchy to bodies
 * outside it. Update then slides toward `from` at fromSpeed units per second, and once within 0.01
 * units it jumps to `to` and stops moving.
 */
using Firebase.Analytics;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class TeleportContainer : MonoBehaviour
{
    public TeleStation from;
    public TeleStation to;
    
    public float fromSpeed;
    public float toTime;
    bool isMovingFrom = true;

    void Awake()
    {
        // Only this instance survives when several containers are on one object.
        foreach (TeleportContainer a in transform.GetComponents<TeleportContainer>()) {
            if (a != this) {
                Destroy(a);
            }
        }
    }
    void Start()
    {
        breakAllJoint(transform);
    }

    // Update is called once per frame
    void Update()
    {
        float dTime = Time.deltaTime;
        // MOVE TO TELEPORT 1
        if (isMovingFrom) {
            // The distance is measured before the move, so the switch happens on the frame after
            // the object arrives.
            Vector2 dis = from.transform.position - transform.position;
            // ClampMagnitude caps each step at fromSpeed times the frame time, so the object never
            // overshoots: 2 units per second over 0.5 seconds moves at most 1 unit.
            transform.Translate(Vector2.ClampMagnitude(dis, fromSpeed * dTime), Space.World);
            if (dis.magnitude <= 0.01f) {
                switchStation();
            }
        }
    }

    void switchStation() {
        isMovingFrom = false;
        transform.position = to.transform.position;
    }


    /// <summary>
    /// The parameter hides the transform property, so any root can be passed. A joint with no
    /// connected body gives null and is destroyed as well.
    /// </summary>
    public void breakAllJoint(Transform transform) {
        Joint2D[] joints = transform.GetComponentsInChildren<Joint2D>(true);
        foreach (Joint2D j in joints) {
            if (!isJointConnectedBodyInTransform(j, transform))
                Destroy(j);
        }
    }
    /// <summary>
    /// Turns colliders, body simulation and joints on or off together, including those on inactive
    /// children.
    /// </summary>
    public void enableSimulation(Transform transform, bool value) {
        Collider2D[] colliders = transform.GetComponentsInChildren<Collider2D>(true);
        foreach (Collider2D c in colliders) {
            c.enabled = value;
        }
        Rigidbody2D[] rigidbodys = transform.GetComponentsInChildren<Rigidbody2D>(true);
        foreach (Rigidbody2D r in rigidbodys) {
            r.simulated = value;
        }
        Joint2D[] joints = transform.GetComponentsInChildren<Joint2D>(true);
        foreach (Joint2D j in joints) {
            j.enabled = value;
        }
    }
    /// <summary>
    /// True when a is b itself or b is one of its ancestors.
    /// </summary>
    bool isChildOf(Transform a, Transform b) {
        if (a == b)
            return true;
        Transform trans = a.parent;
        while (trans != null) {
            if (trans == b)
                return true;
            trans = trans.parent;
        }
        return false;
    }
    bool isJointConnectedBodyInTransform(Joint2D j, Transform t) {
        Rigidbody2D rb = getConnectedRigidbody(j);
        if (rb == null)
            return false;
        if (isChildOf(rb.transform, t))
            return true;
        return false;
    }
    /// <summary>
    /// Checks the 2D joint types one by one and returns the connected body of the first match, or
    /// null for any other type.
    /// </summary>
    Rigidbody2D getConnectedRigidbody(Joint2D j) {
        if (j as DistanceJoint2D != null)
            return (j as DistanceJoint2D).connectedBody;
        if (j as FixedJoint2D != null)
            return (j as FixedJoint2D).connectedBody;
        if (j as FrictionJoint2D != null)
            return (j as FrictionJoint2D).connectedBody;
        if (j as HingeJoint2D != null)
            return (j as HingeJoint2D).connectedBody;
        if (j as RelativeJoint2D != null)
            return (j as RelativeJoint2D).connectedBody;
        if (j as SliderJoint2D != null)
            return (j as SliderJoint2D).connectedBody;
        if (j as SpringJoint2D != null)
            return (j as SpringJoint2D).connectedBody;
        if (j as TargetJoint2D != null)
            return (j as TargetJoint2D).connectedBody;
        if (j as WheelJoint2D != null)
            return (j as WheelJoint2D).connectedBody;
        return null;
    }
}
