// Stand-in for the Unity engine: plain physics on axis-aligned boxes (see README.md).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>
        /// The mass is 1, so an impulse is a change of velocity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // The mode is ignored, and a kinematic body takes the force too, whereas in Unity
            // AddForce leaves kinematic bodies unchanged.
            velocity += force;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract void Box(out Vector3 min, out Vector3 max);
    }

    /// <summary>
    /// Its box is axis-aligned, center and size in world units: the rotation and scale are left out.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            min = transform.position + center - size / 2;
            max = min + size;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        const float Gravity = -9.81f;
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        static List<Collider> Colliders() => Loop.Live<Collider>().Where(c => c.enabled).ToList();

        static bool Overlap(Collider a, Collider b)
        {
            a.Box(out Vector3 aMin, out Vector3 aMax);
            b.Box(out Vector3 bMin, out Vector3 bMax);
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        /// <summary>
        /// One fixed step: bodies fall and move, a body coming down onto a static collider rests on its
        /// top, and OnTriggerEnter goes to both objects of a pair that begins to overlap.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            foreach (var body in Loop.Live<Rigidbody>())
            {
                if (body.isKinematic)
                    continue;
                body.velocity.y += Gravity * dt;
                Vector3 move = body.velocity * dt;
                Collider own = body.collider;
                if (own && own.enabled && !own.isTrigger && move.y < 0)
                {
                    own.Box(out Vector3 min, out Vector3 max);
                    foreach (var ground in colliders)
                    {
                        if (ground.isTrigger || ground.rigidbody)
                            continue;
                        ground.Box(out Vector3 groundMin, out Vector3 groundMax);
                        bool above = min.x + move.x < groundMax.x && max.x + move.x > groundMin.x && min.z + move.z < groundMax.z && max.z + move.z > groundMin.z;
                        if (above && min.y >= groundMax.y - 1e-3f && min.y + move.y < groundMax.y)
                        {
                            move.y = groundMax.y - min.y;
                            body.velocity = Vector3.zero;
                        }
                    }
                }
                body.transform.position += move;
            }
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unity raises trigger events only when one of the two colliders has a
                    // Rigidbody. This stub raises them for any overlapping pair that includes a
                    // trigger.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject)
                        continue;
                    var pair = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    if (!Overlap(a, b))
                        touching.Remove(pair);
                    else if (touching.Add(pair))
                    {
                        Loop.SendAll(a.gameObject, "OnTriggerEnter", b);
                        Loop.SendAll(b.gameObject, "OnTriggerEnter", a);
                    }
                }
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Cast(ray, 0, out _, maxDistance, layerMask);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray, radius, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// The nearest box on the mask's layers, grown by the radius, that the ray enters from outside
        /// within maxDistance.
        /// </summary>
        static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            foreach (var c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0)
                    continue;
                c.Box(out Vector3 min, out Vector3 max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float origin = ray.origin[axis], direction = ray.direction[axis];
                    // Growing the box by the radius on every axis keeps its corners square, so a
                    // near miss at a corner counts as a hit here, where Unity's swept sphere would
                    // pass by.
                    float low = (min[axis] - radius - origin) / direction, high = (max[axis] + radius - origin) / direction;
                    if (direction == 0)
                    {
                        bool outside = origin < min[axis] - radius || origin > max[axis] + radius;
                        low = outside ? float.PositiveInfinity : float.NegativeInfinity;
                        high = float.PositiveInfinity;
                    }
                    enter = Mathf.Max(enter, Mathf.Min(low, high));
                    exit = Mathf.Min(exit, Mathf.Max(low, high));
                }
                if (enter <= exit && enter >= 0 && enter < maxDistance && (!hit.collider || enter < hit.distance))
                    hit = new RaycastHit { collider = c, distance = enter };
            }
            return hit.collider;
        }
    }
}
