// Stand-in for UnityEngine.Physics (plain: colliders as spheres, queries, the fixed step with contact messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        // A collider as the sphere that stands in for it.
        struct Shape
        {
            public Collider collider;
            public Rigidbody body;
            public Vector3 center;
            public float radius;
            // Movement of the body during this step (for swept contacts).
            public Vector3 moved;
            public float minX;
            public float maxX;
        }

        // Colliders that take part in queries: enabled, active, on a layer of the mask.
        static List<Shape> Shapes(int layerMask)
        {
            // Every collider counts as a sphere built from WorldCenter and WorldRadius here.
            // Queries and contacts therefore ignore the real box, capsule or mesh shape that Unity
            // tests.
            List<Shape> list = new List<Shape>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
                    continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Shape s = new Shape();
                s.collider = c;
                s.center = c.WorldCenter;
                s.radius = c.WorldRadius;
                list.Add(s);
            }
            return list;
        }

        // ---- Overlap queries ----

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<KeyValuePair<float, Collider>> found = new List<KeyValuePair<float, Collider>>();
            foreach (Shape s in Shapes(layerMask))
            {
                float d = Vector3.Distance(position, s.center);
                if (d <= radius + s.radius)
                    found.Add(new KeyValuePair<float, Collider>(Mathf.Max(0f, d - s.radius), s.collider));
            }
            // Results come back nearest first, ordered by distance to each sphere's surface,
            // whereas Unity returns overlap results in no set order.
            found.Sort((a, b) => a.Key.CompareTo(b.Key));
            Collider[] result = new Collider[found.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = found[i].Value;
            return result;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            Collider[] all = OverlapSphere(position, radius, layerMask);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }

        // ---- Casts ----

        // Every sphere hit by a sphere of castRadius (0 for a ray) swept from origin, nearest first.
        // As in Unity, shapes that already contain the start are not hit.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float castRadius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-7f || maxDistance < 0f)
                return hits;
            Vector3 dir = direction / len;
            foreach (Shape s in Shapes(layerMask))
            {
                float r = s.radius + castRadius;
                Vector3 m = origin - s.center;
                float b = Vector3.Dot(m, dir);
                float c = Vector3.Dot(m, m) - r * r;
                if (c <= 0f)
                    continue;
                float disc = b * b - c;
                if (disc < 0f)
                    continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDistance)
                    continue;
                Vector3 at = origin + dir * t;
                Vector3 normal = (at - s.center).normalized;
                RaycastHit hit = new RaycastHit();
                hit.m_Collider = s.collider;
                hit.m_Distance = t;
                hit.m_Point = castRadius > 0f ? s.center + normal * s.radius : at;
                hits.Add(hit);
            }
            // Hits are sorted by distance here, whereas Unity's RaycastAll returns its hits
            // unordered.
            hits.Sort((x, y) => x.m_Distance.CompareTo(y.m_Distance));
            return hits;
        }

        static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++)
                results[i] = hits[i];
            return n;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask).ToArray();
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(origin, direction, 0f, maxDistance, layerMask), results);
        }

        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask), results);
        }

        // ---- The fixed step ----

        // Collider pairs in contact after the previous step.
        static HashSet<long> previousContacts = new HashSet<long>();

        struct Contact
        {
            public Shape a;
            public Shape b;
            public bool trigger;
            public bool isNew;
            public Vector3 normal;   // from b towards a
            public Vector3 point;
        }

        static long PairKey(Object a, Object b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y)
            {
                long t = x;
                x = y;
                y = t;
            }
            return (x << 32) ^ (y & 0xffffffffL);
        }

        static bool Dynamic(Rigidbody r)
        {
            return r != null && !r.isKinematic;
        }

        // Forgets the contacts of the previous step (a new run in the same process).
        internal static void Reset()
        {
            previousContacts = new HashSet<long>();
        }

        // Called by the frame loop once per fixed step, after FixedUpdate.
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb != null && rb.gameObject.activeInHierarchy)
                    rb.Integrate(dt);
            }

            // Shapes, with the distance each moved this step, sorted along x for the sweep.
            List<Shape> shapes = new List<Shape>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
                    continue;
                Shape s = new Shape();
                s.collider = c;
                s.body = c.attachedRigidbody;
                s.center = c.WorldCenter;
                s.radius = c.WorldRadius;
                s.moved = Dynamic(s.body) ? s.body.velocity * dt : Vector3.zero;
                float skin = 0.01f + 0.02f * s.radius;
                s.minX = Mathf.Min(s.center.x, s.center.x - s.moved.x) - s.radius - skin;
                s.maxX = Mathf.Max(s.center.x, s.center.x - s.moved.x) + s.radius + skin;
                shapes.Add(s);
            }
            shapes.Sort((p, q) => p.minX.CompareTo(q.minX));

            List<Contact> contacts = new List<Contact>();
            HashSet<long> current = new HashSet<long>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].minX <= a.maxX; j++)
                {
                    Shape b = shapes[j];
                    if (a.body == null && b.body == null)
                        continue;
                    if (a.body != null && a.body == b.body)
                        continue;
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (!trigger && !Dynamic(a.body) && !Dynamic(b.body))
                        continue;

                    // Closest approach of the two centres over the step.
                    float sum = a.radius + b.radius;
                    Vector3 now = a.center - b.center;
                    Vector3 moved = a.moved - b.moved;
                    Vector3 start = now - moved;
                    float mm = moved.sqrMagnitude;
                    float s = mm > 1e-12f ? Mathf.Clamp01(-Vector3.Dot(start, moved) / mm) : 1f;
                    Vector3 closest = start + moved * s;
                    float limit = trigger ? sum : sum + 0.01f + 0.02f * sum;
                    if (closest.magnitude > limit)
                        continue;

                    long key = PairKey(a.collider, b.collider);
                    current.Add(key);
                    Contact k = new Contact();
                    k.a = a;
                    k.b = b;
                    k.trigger = trigger;
                    k.isNew = !previousContacts.Contains(key);
                    Vector3 n = now.sqrMagnitude > 1e-12f ? now : closest;
                    k.normal = n.sqrMagnitude > 1e-12f ? n.normalized : Vector3.up;
                    contacts.Add(k);
                }
            }
            previousContacts = current;

            // Impulses of new collisions, per pair of bodies, from the velocities before any response.
            Dictionary<long, CollisionEvent> events = new Dictionary<long, CollisionEvent>();
            List<CollisionEvent> order = new List<CollisionEvent>();
            foreach (Contact k in contacts)
            {
                if (k.trigger || !k.isNew)
                    continue;
                Object ownerA = k.a.body != null ? (Object)k.a.body : k.a.collider;
                Object ownerB = k.b.body != null ? (Object)k.b.body : k.b.collider;
                bool swap = ownerA.GetInstanceID() > ownerB.GetInstanceID();
                Contact c = k;
                if (swap)
                {
                    c.a = k.b;
                    c.b = k.a;
                    c.normal = -k.normal;
                }
                Vector3 pa = c.a.center - c.normal * c.a.radius;
                Vector3 pb = c.b.center + c.normal * c.b.radius;
                c.point = (pa + pb) * 0.5f;
                long key = PairKey(c.a.body != null ? (Object)c.a.body : c.a.collider, c.b.body != null ? (Object)c.b.body : c.b.collider);
                CollisionEvent e;
                if (!events.TryGetValue(key, out e))
                {
                    e = new CollisionEvent();
                    e.first = c;
                    events[key] = e;
                    order.Add(e);
                }
                e.contacts.Add(c);
            }
            foreach (CollisionEvent e in order)
            {
                Vector3 n = Vector3.zero;
                foreach (Contact c in e.contacts)
                    n += c.normal;
                n = n.sqrMagnitude > 1e-12f ? n.normalized : e.first.normal;
                Rigidbody ra = e.first.a.body, rb = e.first.b.body;
                float wa = Dynamic(ra) ? 1f / ra.mass : 0f;
                float wb = Dynamic(rb) ? 1f / rb.mass : 0f;
                Vector3 va = ra != null ? ra.velocity : Vector3.zero;
                Vector3 vb = rb != null ? rb.velocity : Vector3.zero;
                e.relativeVelocity = va - vb;
                float closing = -Vector3.Dot(e.relativeVelocity, n);
                e.impulse = wa + wb > 0f && closing > 0f ? n * (closing / (wa + wb)) : Vector3.zero;
            }

            // Push overlapping solid pairs apart and remove their closing velocity (no restitution).
            foreach (Contact k in contacts)
            {
                // Contacts change only position and linear velocity, with no friction and no spin
                // from the hit, unlike Unity's solver, which also applies friction and an angular
                // response.
                if (k.trigger)
                    continue;
                Rigidbody ra = k.a.body, rb = k.b.body;
                float wa = Dynamic(ra) ? 1f / ra.mass : 0f;
                float wb = Dynamic(rb) ? 1f / rb.mass : 0f;
                float w = wa + wb;
                if (w <= 0f)
                    continue;
                Vector3 ca = k.a.collider.WorldCenter, cb = k.b.collider.WorldCenter;
                Vector3 d = ca - cb;
                float dist = d.magnitude;
                Vector3 n = dist > 1e-6f ? d / dist : k.normal;
                float pen = k.a.radius + k.b.radius - dist;
                if (pen > 0f)
                {
                    if (wa > 0f)
                        ra.transform.position += n * (pen * wa / w);
                    if (wb > 0f)
                        rb.transform.position -= n * (pen * wb / w);
                }
                Vector3 va = ra != null ? ra.velocity : Vector3.zero;
                Vector3 vb = rb != null ? rb.velocity : Vector3.zero;
                float closing = -Vector3.Dot(va - vb, n);
                if (closing > 0f)
                {
                    float j = closing / w;
                    if (wa > 0f)
                        ra.velocity += n * (j * wa);
                    if (wb > 0f)
                        rb.velocity -= n * (j * wb);
                }
            }

            // Messages, after all motion: triggers per collider pair, collisions per pair of bodies.
            foreach (Contact k in contacts)
            {
                // Only OnTriggerEnter and OnCollisionEnter are ever sent from this step. Unity
                // also sends the Stay and Exit messages, which this stub never raises.
                if (!k.trigger || !k.isNew)
                    continue;
                SendTrigger(k.a, k.b.collider);
                SendTrigger(k.b, k.a.collider);
            }
            foreach (CollisionEvent e in order)
            {
                SendCollision(e, true);
                SendCollision(e, false);
            }
        }

        class CollisionEvent
        {
            public Contact first;
            public List<Contact> contacts = new List<Contact>();
            public Vector3 impulse;
            public Vector3 relativeVelocity;
        }

        static void SendTrigger(Shape self, Collider other)
        {
            if (self.collider == null || other == null)
                return;
            GameObject go = self.collider.gameObject;
            go.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
            if (self.body != null && self.body.gameObject != go)
                self.body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }

        // Sends the collision to side a (forA) or side b, as seen from that side.
        static void SendCollision(CollisionEvent e, bool forA)
        {
            Shape self = forA ? e.first.a : e.first.b;
            Shape other = forA ? e.first.b : e.first.a;
            if (self.collider == null || other.collider == null)
                return;
            Collision col = new Collision();
            col.m_Collider = other.collider;
            col.m_Impulse = forA ? e.impulse : -e.impulse;
            col.m_Contacts = new ContactPoint[e.contacts.Count];
            for (int i = 0; i < e.contacts.Count; i++)
            {
                Contact c = e.contacts[i];
                ContactPoint p = new ContactPoint();
                p.m_Point = c.point;
                p.m_ThisCollider = forA ? c.a.collider : c.b.collider;
                col.m_Contacts[i] = p;
            }

            // To the body's GameObject and to each distinct collider GameObject of this side.
            List<GameObject> targets = new List<GameObject>();
            if (self.body != null)
                targets.Add(self.body.gameObject);
            foreach (Contact c in e.contacts)
            {
                Collider mine = forA ? c.a.collider : c.b.collider;
                if (mine != null && !targets.Contains(mine.gameObject))
                    targets.Add(mine.gameObject);
            }
            foreach (GameObject go in targets)
            {
                if (go != null)
                    go.SendMessage("OnCollisionEnter", col, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
