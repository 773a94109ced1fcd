// Stand-in for the Unity engine's 2D physics: bodies with gravity and impulses that come to rest
// on solid boxes, trigger messages and a circle query. Boxes are not turned or scaled.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;

        /// <summary>
        /// mode is not read, and every force changes velocity at once by force over mass, as
        /// Unity's Impulse mode does.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x / mass, velocity.y + force.y / mass);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The body on this object or its nearest parent.
        /// </summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool TakesPart
        {
            get
            {
                Rigidbody2D body = Body;
                return !destroyed && !gameObject.destroyed && gameObject.activeInHierarchy && (body == null || body.simulated);
            }
        }

        internal Vector2 Center
        {
            get { return new Vector2(transform.position.x + offset.x, transform.position.y + offset.y); }
        }

        /// <summary>
        /// Boxes that only touch at an edge do not overlap.
        /// </summary>
        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = Center;
            Vector2 b = other.Center;
            return System.Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 - Physics2D.skin && System.Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2 - Physics2D.skin;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public static class Physics2D
    {
        internal const float skin = 0.005f;
        const float gravity = 9.81f;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        static List<Collider2D> Colliders()
        {
            return Engine.objects.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.TakesPart).ToList();
        }

        /// <summary>
        /// One fixed step: each simulated body falls and moves, is set back out of solid boxes,
        /// then the trigger messages are sent.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders();
            var bodies = colliders.Select(c => c.Body).Where(b => b != null).Distinct().OrderBy(b => b.transform.position.y).ToList();
            foreach (Rigidbody2D body in bodies)
            {
                body.velocity = new Vector2(body.velocity.x, body.velocity.y - gravity * body.gravityScale * dt);
                var own = colliders.Where(c => !c.isTrigger && c.Body == body).ToList();
                var others = colliders.Where(c => !c.isTrigger && c.Body != body).ToList();
                body.transform.position = body.transform.position + new Vector3(body.velocity.x * dt, body.velocity.y * dt, 0);
                SetBack(body, own, others);
            }
            SendTriggers(colliders);
        }

        /// <summary>
        /// A solid box that overlaps another is set back against it along the shallower side, and
        /// its velocity that way becomes 0.
        /// </summary>
        static void SetBack(Rigidbody2D body, List<Collider2D> own, List<Collider2D> others)
        {
            foreach (Collider2D mine in own)
            {
                foreach (Collider2D other in others)
                {
                    Vector2 a = mine.Center;
                    Vector2 b = other.Center;
                    float depth_x = (mine.size.x + other.size.x) / 2 - System.Math.Abs(a.x - b.x);
                    float depth_y = (mine.size.y + other.size.y) / 2 - System.Math.Abs(a.y - b.y);
                    if (depth_x <= 0 || depth_y <= 0)
                    {
                        continue;
                    }
                    if (depth_y <= depth_x)
                    {
                        body.transform.position = body.transform.position + new Vector3(0, a.y >= b.y ? depth_y : -depth_y, 0);
                        // Only the speed into the box is cleared and the speed along it is kept
                        // with no friction, whereas Unity applies friction from the physics
                        // material.
                        body.velocity = new Vector2(body.velocity.x, 0);
                    }
                    else
                    {
                        body.transform.position = body.transform.position + new Vector3(a.x >= b.x ? depth_x : -depth_x, 0, 0);
                        body.velocity = new Vector2(0, body.velocity.y);
                    }
                }
            }
        }

        static void SendTriggers(List<Collider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            Rigidbody2D[] bodies = colliders.Select(c => c.Body).ToArray();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && a.Overlaps(b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                Tell(pair, "OnTriggerExit2D");
            }
            foreach (var pair in now)
            {
                Tell(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            touching = now;
        }

        static void Tell((Collider2D, Collider2D) pair, string message)
        {
            TellObject(pair.Item1, pair.Item2, message);
            TellObject(pair.Item2, pair.Item1, message);
        }

        static void TellObject(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver.gameObject.destroyed)
            {
                return;
            }
            foreach (MonoBehaviour b in receiver.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.started && Engine.Runs(b))
                {
                    Engine.Send(b, message, other);
                }
            }
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c =>
            {
                Vector2 center = c.Center;
                float dx = System.Math.Max(System.Math.Abs(point.x - center.x) - c.size.x / 2, 0);
                float dy = System.Math.Max(System.Math.Abs(point.y - center.y) - c.size.y / 2, 0);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }
    }
}
