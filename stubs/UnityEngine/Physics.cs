// Engine stand-in: a plain physics step. Rigidbodies move by their velocity; box colliders (rotation
// ignored) that start to overlap, one of them with a Rigidbody, send OnTriggerEnter or OnCollisionEnter.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        public virtual Bounds bounds
        {
            // Colliders other than BoxCollider are a zero-size box at the transform's position,
            // where Unity gives their real world bounds.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null)
                    {
                        return r;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // Rotation is ignored, while Unity's bounds enclose the rotated box.
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        // 레이어 이름표가 없다
        public static int NameToLayer(string layerName)
        {
            // Every name gives -1, even "Default", which Unity maps to layer 0.
            return -1;
        }
    }

    public static class Physics
    {
        static HashSet<long> Touching = new HashSet<long>();

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.GetComponents<Collider>());
                }
            }
            return list;
        }

        internal static void Simulate()
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && !rb.isKinematic && go.activeInHierarchy)
                {
                    // Velocity alone moves a body: unlike Unity, no gravity, drag or collision
                    // response is applied.
                    go.transform.position += rb.velocity * Time.fixedDeltaTime;
                }
            }
            List<Collider> all = Colliders();
            HashSet<long> touching = new HashSet<long>();
            foreach (Collider a in all)
            {
                Rigidbody ra = a.attachedRigidbody;
                if (ra == null)
                {
                    continue;
                }
                Bounds ba = a.bounds;
                foreach (Collider b in all)
                {
                    Rigidbody rb = b.attachedRigidbody;
                    if (a == b || ra == rb || (rb != null && b.GetInstanceID() < a.GetInstanceID()) || !ba.Intersects(b.bounds))
                    {
                        continue;
                    }
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    touching.Add(key);
                    // Only enter messages are sent; Unity also sends Stay and Exit messages.
                    if (!Touching.Contains(key) && a && b)
                    {
                        Contact(a, b);
                        Contact(b, a);
                    }
                }
            }
            Touching = touching;
        }

        static void Contact(Collider self, Collider other)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            object arg = trigger ? (object)other : new Collision { collider = other };
            Rigidbody rb = self.attachedRigidbody;
            self.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != self.gameObject)
            {
                rb.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            bool hit = false;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                // 슬랩 방식
                float near = 0, far = hitInfo.distance;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
                for (int i = 0; i < 3; i++)
                {
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                // An origin inside a box counts as a hit at distance 0, where Unity ignores
                // colliders the ray starts inside.
                if (near <= far)
                {
                    hit = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = c };
                }
            }
            return hit;
        }
    }
}
