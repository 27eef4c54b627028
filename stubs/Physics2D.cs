// Stand-in for UnityEngine's 2D physics: bodies, colliders, joints and collisions hold their settings; overlap queries and ignored pairs work.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Bodies, colliders and joints only hold their settings, and no step here moves a body or
    /// breaks a joint, unlike Unity's simulation; only the overlap query and the ignored pairs
    /// compute anything.
    /// </summary>
    public enum RigidbodyType2D { Dynamic = 0, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezeAll = 7
    }

    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;
        public bool simulated = true;
        public float gravityScale = 1f;
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        // The shape at scale s, as a box of half size `half` grown by the returned radius.
        internal abstract float Shape(Vector2 s, out Vector2 half);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override float Shape(Vector2 s, out Vector2 half)
        {
            half = new Vector2(size.x * s.x, size.y * s.y) / 2f;
            return 0f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Shape(Vector2 s, out Vector2 half)
        {
            half = Vector2.zero;
            return radius * Mathf.Max(s.x, s.y);
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public CapsuleDirection2D direction;
        internal override float Shape(Vector2 s, out Vector2 half)
        {
            Vector2 full = new Vector2(size.x * s.x, size.y * s.y);
            float r = Mathf.Min(full.x, full.y) / 2f;
            half = full / 2f - new Vector2(r, r);
            return r;
        }
    }

    public struct JointAngleLimits2D
    {
        public float min, max;
    }

    public struct JointMotor2D { }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public class DistanceJoint2D : AnchoredJoint2D { }
    public class FixedJoint2D : AnchoredJoint2D { }
    public class FrictionJoint2D : AnchoredJoint2D { }
    public class SliderJoint2D : AnchoredJoint2D { }
    public class SpringJoint2D : AnchoredJoint2D { }
    public class WheelJoint2D : AnchoredJoint2D { }
    public class RelativeJoint2D : Joint2D { }
    public class TargetJoint2D : Joint2D { }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public JointAngleLimits2D limits;
        public bool useLimits;
        public JointMotor2D motor;
        public bool useMotor;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    // Built by the host: collider is the other one hit.
    public class Collision2D
    {
        public Collider2D collider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        // Shapes are placed by their transform's position and scale; rotation is ignored.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> hits = new List<Collider2D>();
            // Layers are not filtered here, while Unity's default mask for this query skips the
            // Ignore Raycast layer.
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled)
                    continue;
                Vector3 ls = c.transform.lossyScale;
                float r = c.Shape(new Vector2(Mathf.Abs(ls.x), Mathf.Abs(ls.y)), out Vector2 half);
                Vector2 d = point - (Vector2)c.transform.TransformPoint(c.offset);
                Vector2 outside = d - new Vector2(Mathf.Clamp(d.x, -half.x, half.x), Mathf.Clamp(d.y, -half.y, half.y));
                if (outside.magnitude <= r + radius)
                    hits.Add(c);
            }
            return hits.ToArray();
        }

        /// <summary>
        /// Takes no third argument, so a pair cannot be un-ignored, unlike Unity's
        /// IgnoreCollision(a, b, ignore).
        /// </summary>
        public static void IgnoreCollision(Collider2D a, Collider2D b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => ignored.Contains((a, b));
    }
}
