/*
 * Prepares a jointed stickman hierarchy in Awake and then offers calls that reshape it. Awake
 * stores the children returned by UniGOFunc.getAllChildren, records their joints as the "normal"
 * aspect, fits capsule colliders on children named colliderName, gathers the Collider2D
 * components, makes each pair ignore one another, and shifts hinge limits by each part's rotation.
 * The later methods work on the childs array built there, so objects added to the hierarchy after
 * that are not seen. Named joint snapshots are kept in a dictionary and applied through
 * JointUtility.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickmanStartGenerator : MonoBehaviour
{
    public static string colliderName = "TTTTTTTT";
    public GameObject[] childs;
    public Collider2D[] colliders;
    /// <summary>
    /// Aspect snapshots keyed by name; Dictionary.Add throws on a repeated key, so "normal" or any
    /// other name can be added only once.
    /// </summary>
    Dictionary<string, JointUtility.StickmanJoint[]> aspects = new Dictionary<string, JointUtility.StickmanJoint[]>();
    /// <summary>
    /// Set once the limits have been shifted or flipped; after that updateJointLitmit returns at
    /// once, so the rotation shift is never added twice.
    /// </summary>
    bool isFlipJointLimit;

    void Awake()
    {
        childs = UniGOFunc.getAllChildren(gameObject);
        addAspect("normal", JointUtility.getAllJoint(childs, colliderName));

        // Capsules are added before the colliders are gathered so that the new capsules also take
        // part in the ignore pass below.
        GameObject[] capsuleColliderTransforms = getAllChildByName(childs, colliderName);
        foreach (GameObject cap in capsuleColliderTransforms) {
            addCapsuleCollider(cap.transform);
        }
        GameObject[] colliderTransforms = getAllTransformOfComponent(childs, typeof(Collider2D));
        colliders = UniGOFunc.getAllCollider2D(colliderTransforms, false);

        ignoreAllCollider(colliders);

        updateJointLitmit();
    }

    // Use this for initialization
    void Start()
    {
        

    }

    private Quaternion inverse(Quaternion rot0, Quaternion rot1)
    {
        Quaternion inverse = rot0 * Quaternion.Inverse(rot1);
        return Quaternion.Inverse(inverse) * rot1;
    }

    /// <summary>
    /// Takes a joint snapshot from another object's children, which lets a second pose be stored
    /// next to "normal".
    /// </summary>
    public void addAspect(string name, GameObject gameObject) {
        aspects.Add(name, JointUtility.getAllJoint(UniGOFunc.getAllChildren(gameObject), colliderName));
    }

    public void addAspect(string name, JointUtility.StickmanJoint[] joints) {
        aspects.Add(name, joints);
    }

    /// <summary>
    /// For an unknown name it logs an error and returns false, leaving the joints unchanged.
    /// </summary>
    public bool applyAspect(string name) {
        if (!aspects.ContainsKey(name)) {
            Debug.LogError("Wrong Aspect \"name\" at applyAspect");
            return false;
        }
        JointUtility.applyJoints(gameObject, aspects[name]);
        return true;
    }

    public void beStatic(bool value) {
        // Every object in this list has a Rigidbody2D, so GetComponent never yields null here;
        // true makes the bodies Static and false makes them Dynamic.
        GameObject[] rigidTransforms = getAllTransformOfComponent(childs, typeof(Rigidbody2D));
        foreach (GameObject g in rigidTransforms) {
            Rigidbody2D r = g.GetComponent<Rigidbody2D>();
            r.bodyType = value ? RigidbodyType2D.Static : RigidbodyType2D.Dynamic;
        }
    }
    /// <summary>
    /// True clears every constraint and enables the joint, while false freezes position and
    /// rotation and also disables the joint.
    /// </summary>
    public void enableJoints(bool value) {
        GameObject[] rigidTransforms = getAllTransformOfComponent(childs, typeof(Rigidbody2D));
        foreach (GameObject g in rigidTransforms) {
            Rigidbody2D r = g.GetComponent<Rigidbody2D>();
            if (r != null) {
                if (value) {
                    r.constraints = RigidbodyConstraints2D.None;
                }
                else {
                    r.constraints = RigidbodyConstraints2D.FreezeAll;
                }
            }
            Joint2D j = g.GetComponent<Joint2D>();
            if (j != null) {
                j.enabled = value;
            }
        } 
    }
    /// <summary>
    /// Swaps each hinge for a fresh one on the same object that carries the old settings over. The
    /// components are fetched before the loop, so the hinges added here are not visited again.
    /// </summary>
    public void resetHingeJoint2D() {
        HingeJoint2D[] joint2Ds = transform.GetComponentsInChildren<HingeJoint2D>();
        foreach (HingeJoint2D joint2d in joint2Ds) {
            HingeJoint2D newJoint2d = joint2d.gameObject.AddComponent<HingeJoint2D>();
            newJoint2d.enableCollision = joint2d.enableCollision;
            newJoint2d.connectedBody = joint2d.connectedBody;
            newJoint2d.anchor = joint2d.anchor;
            newJoint2d.connectedAnchor = joint2d.connectedAnchor;
            newJoint2d.autoConfigureConnectedAnchor = joint2d.autoConfigureConnectedAnchor;
            newJoint2d.motor = joint2d.motor;
            newJoint2d.useMotor = joint2d.useMotor;
            // With a mirrored x scale the limits are mirrored too, and the old joint also gets
            // them: limits of -30 to 60 become -60 to 30.
            if (transform.localScale.x < 0) {
                JointAngleLimits2D l = joint2d.limits;
                float temp = l.min;
                l.min = -l.max;
                l.max = -temp;
                joint2d.limits = l;
                newJoint2d.limits = l;
            }
            else {
                newJoint2d.limits = joint2d.limits;
            }
            newJoint2d.useLimits = joint2d.useLimits;
            // An infinite break force or torque is stored as float.MaxValue instead of infinity.
            newJoint2d.breakForce = (float.IsInfinity(joint2d.breakForce) ? float.MaxValue : joint2d.breakForce);
            newJoint2d.breakTorque = (float.IsInfinity(joint2d.breakTorque) ? float.MaxValue : joint2d.breakTorque);

            // Destroy only takes effect at the end of the frame, so the old hinge is disabled
            // first to keep it from acting next to its copy until then.
            joint2d.enabled = false;

            Object.Destroy(joint2d);
        }
    }
    /// <summary>
    /// Pins each hinge's allowed range to the single angle 0.
    /// </summary>
    public void freeze() {
        GameObject[] rigidTransforms = getAllTransformOfComponent(childs, typeof(HingeJoint2D));
        foreach (GameObject g in rigidTransforms) {
            HingeJoint2D j = g.GetComponent<HingeJoint2D>();
            if (j != null) {
                JointAngleLimits2D l = j.limits;
                l.min = 0;
                l.max = 0;
                j.limits = l;
            }
        }
    }
    /// <summary>
    /// Mirrors each hinge's range around zero by negating and swapping the bounds, then sets the
    /// flag that blocks the rotation shift.
    /// </summary>
    void flipJointLitmit() {
        GameObject[] jointTransforms = getAllTransformOfComponent(childs, typeof(HingeJoint2D));
        foreach (GameObject g in jointTransforms) {
            HingeJoint2D j = g.GetComponent<HingeJoint2D>();
            JointAngleLimits2D l = j.limits;
            float temp = l.min;
            l.min = -l.max;
            l.max = -temp;
            j.limits = l;
        }
        isFlipJointLimit = true;
    }
    /// <summary>
    /// Adds the local z rotation of each hinge's colliderName child to both limits, so the allowed
    /// range follows how the part is posed. The child must exist and have a RectTransform.
    /// </summary>
    void updateJointLitmit() {
        if (isFlipJointLimit)
            return;
        GameObject[] jointTransforms = getAllTransformOfComponent(childs, typeof(HingeJoint2D));
        foreach (GameObject g in jointTransforms) {
            HingeJoint2D j = g.GetComponent<HingeJoint2D>();
            RectTransform cap = g.transform.Find(colliderName).GetComponent<RectTransform>();
            JointAngleLimits2D l = j.limits;
            // eulerAngles.z lies in 0 to 360; the cosine of half of it is negative above 180, and
            // then the angle is moved down by 360, so 270 turns into -90 while 90 stays 90.
            float angle = getZAngle(Mathf.Cos(cap.localRotation.eulerAngles.z / 2 * Mathf.Deg2Rad), cap.localRotation.eulerAngles.z);
            l.min += angle;
            l.max += angle;
            j.limits = l;
        }
        isFlipJointLimit = true;
    }
    float getZAngle(float cos, float angle) {
        if (cos >= 0)
            return angle;
        else
            return angle - 360;
    }

    /// <summary>
    /// With isSameWith true a name must match exactly; otherwise a case-insensitive substring is
    /// enough.
    /// </summary>
    GameObject[] getAllChildByName(GameObject[] list, string name, bool isSameWith = true) {
        List<GameObject> result = new List<GameObject>();
        foreach (GameObject child in list) {
            bool isPass = false;
            if (isSameWith)
                isPass = child.name.Equals(name);
            else
                isPass = child.name.ToLower().Contains(name.ToLower());
            if (isPass) {
                result.Add(child);
            }
        }
        return result.ToArray();
    }
    GameObject[] getAllTransformOfComponent(GameObject[] list, System.Type t) {
        List<GameObject> result = new List<GameObject>();
        foreach (GameObject child in list) {
            if (child.GetComponent(t) != null)
                result.Add(child);
        }
        return result.ToArray();
    }
    /// <summary>
    /// An existing CapsuleCollider2D is reused, a part that has some other Collider2D is left
    /// alone, and otherwise a capsule is added. It is fitted to the RectTransform: a 10 by 40 rect
    /// gives a vertical capsule of size 50 by 40 centred on the rect.
    /// </summary>
    void addCapsuleCollider(Transform trans) {
        CapsuleCollider2D capsule = trans.GetComponent<CapsuleCollider2D>();
        if (capsule == null) {
            if (trans.GetComponent<Collider2D>() != null)
                return;
            capsule = trans.gameObject.AddComponent<CapsuleCollider2D>();
        }
        RectTransform r = trans.GetComponent<RectTransform>();
        capsule.offset = r.rect.center;
        capsule.direction = CapsuleDirection2D.Vertical;
        capsule.size = new Vector2(r.rect.width + r.rect.height, r.rect.height);
    }
    void ignoreAllCollider(Collider2D[] colliders) {
        // Each unordered pair is visited once, so 4 colliders give 6 IgnoreCollision calls; pairs
        // with an inactive object are skipped.
        for (int i = 0; i < colliders.Length - 1; i++) {//For each collider...
            for (int j = i + 1; j < colliders.Length; j++) {//Compare to all the colliders after it...
                if (colliders[i].gameObject.activeInHierarchy && colliders[i].gameObject.activeSelf && colliders[j].gameObject.activeInHierarchy && colliders[j].gameObject.activeSelf) {
                    Physics2D.IgnoreCollision(colliders[i], colliders[j]);//And ignore them.
                }
            }
        }
    }
}
