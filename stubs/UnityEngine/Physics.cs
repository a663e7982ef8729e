// A stand-in for the Unity engine: plain physics. A collider is an axis-aligned box; nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    // The position ± (localScale × size) / 2.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position - Half;
        internal Vector3 max => transform.position + Half;
        /// <summary>
        /// Rotation and parent scale are ignored; Unity's box turns with the transform and uses its
        /// world scale.
        /// </summary>
        Vector3 Half => new Vector3(transform.localScale.x * size.x, transform.localScale.y * size.y, transform.localScale.z * size.z) / 2;
    }

    public class Collision
    {
        internal Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    // There is no physics simulation: a force moves nothing, and the velocity is only kept.
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force)
        {
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        static List<BoxCollider> Boxes()
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (GameObject go in Engine.objects)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box != null && box.enabled && go.activeInHierarchy)
                {
                    boxes.Add(box);
                }
            }
            return boxes;
        }

        // Trigger enter, stay and exit for each overlapping pair with a trigger; collision enter for two solids.
        internal static void Step(HashSet<(Collider, Collider)> touching)
        {
            List<BoxCollider> boxes = Boxes();
            Vector3[] mins = boxes.ConvertAll(b => b.min).ToArray();
            Vector3[] maxs = boxes.ConvertAll(b => b.max).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, string)> sends = new List<(Collider, Collider, string)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                Vector3 aMin = mins[i];
                Vector3 aMax = maxs[i];
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Vector3 bMin = mins[j];
                    Vector3 bMax = maxs[j];
                    if (aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z)
                    {
                        (Collider, Collider) pair = (boxes[i], boxes[j]);
                        now.Add(pair);
                        bool was = touching.Contains(pair);
                        if (boxes[i].isTrigger || boxes[j].isTrigger)
                        {
                            sends.Add((boxes[i], boxes[j], was ? "OnTriggerStay" : "OnTriggerEnter"));
                        }
                        else if (!was)
                        {
                            // Solids get only OnCollisionEnter, never Stay or Exit, and need no
                            // Rigidbody, unlike Unity.
                            sends.Add((boxes[i], boxes[j], "OnCollisionEnter"));
                        }
                    }
                }
            }
            foreach ((Collider a, Collider b) pair in touching)
            {
                if (!now.Contains(pair) && (pair.a.isTrigger || pair.b.isTrigger))
                {
                    sends.Add((pair.a, pair.b, "OnTriggerExit"));
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((Collider a, Collider b, string message) s in sends)
            {
                bool collision = s.message == "OnCollisionEnter";
                Engine.Send(s.a.gameObject, s.message, collision ? new Collision(s.b.gameObject) : s.b);
                Engine.Send(s.b.gameObject, s.message, collision ? new Collision(s.a.gameObject) : s.a);
            }
        }

        // The boxes that the ray meets within the distance, on every layer but Ignore Raycast (2), as Unity's default mask.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (BoxCollider box in Boxes().FindAll(b => b.gameObject.layer != 2))
            {
                Vector3 min = box.min;
                Vector3 max = box.max;
                float near = 0;
                float far = maxDistance;
                // A box holding the origin is hit here; Unity's raycasts miss colliders containing
                // the origin.
                bool hit = Slab(origin.x, d.x, min.x, max.x, ref near, ref far)
                    && Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    && Slab(origin.z, d.z, min.z, max.z, ref near, ref far);
                if (hit)
                {
                    hits.Add(new RaycastHit { collider = box });
                }
            }
            return hits.ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
