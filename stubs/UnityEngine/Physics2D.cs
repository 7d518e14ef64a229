// Stand-in for Unity's 2D physics: plain integration of rigidbodies under gravity and overlap
// tests of box colliders, sending the trigger and collision messages as the engine does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds other)
        {
            // The z axis is ignored here, unlike Unity's Bounds.Intersects, which tests all three
            // axes.
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        private Vector2 force;
        private Vector2? targetPosition;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }

        /// <summary>
        /// Moves the body there at the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            targetPosition = position;
        }

        internal void Integrate(float delta)
        {
            if (targetPosition.HasValue)
            {
                position = targetPosition.Value;
                targetPosition = null;
            }
            else
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * delta;
                position += velocity * delta;
            }
            force = Vector2.zero;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 Size
        {
            get { return Vector2.zero; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 p = transform.position;
                Vector3 scale = transform.localScale;
                // Rotation is ignored here, unlike Unity, whose collider bounds enclose the
                // rotated shape.
                return new Bounds(new Vector3(p.x + offset.x, p.y + offset.y, p.z),
                    new Vector3(Size.x * Mathf.Abs(scale.x), Size.y * Mathf.Abs(scale.y), 0f));
            }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body)
                        return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 Size
        {
            get { return size; }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            contacts.Clear();
        }

        internal static void Step(float delta)
        {
            foreach (GameObject go in World.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Rigidbody2D body in go.components.OfType<Rigidbody2D>().ToArray())
                        body.Integrate(delta);

            var colliders = World.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                        continue;
                    if (colliders[i].bounds.Intersects(colliders[j].bounds))
                        touching.Add((colliders[i], colliders[j]));
                }
            }

            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !touching.Contains(p)).ToList())
            {
                contacts.Remove((a, b));
                // Only trigger pairs hear that a contact ended, unlike Unity, which also sends
                // OnCollisionExit2D; neither kind gets a Stay message, which Unity sends every
                // step of a contact.
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerExit2D", b);
                    Send(b, "OnTriggerExit2D", a);
                }
            }
            foreach ((Collider2D first, Collider2D second) in touching.Where(p => !contacts.Contains(p)).ToList())
            {
                contacts.Add((first, second));
                (Collider2D a, Collider2D b) = (first, second);
                if (a.isTrigger || b.isTrigger)
                {
                    // The trigger's side hears first, so that an item sees the game as it was
                    // before its toucher reacts.
                    if (!a.isTrigger)
                        (a, b) = (b, a);
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    // Bodies keep moving through each other after this message, unlike Unity,
                    // which also resolves the collision by separating them and changing their
                    // velocities.
                    Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
        }

        // As in Unity, the messages reach disabled scripts too, but not inactive objects.
        private static void Send(Collider2D receiver, string message, object argument)
        {
            // Only the collider's own object hears the message, unlike Unity, which also sends it
            // to the object that holds the attached Rigidbody2D.
            if (receiver && receiver.gameObject.activeInHierarchy)
                receiver.gameObject.SendMessage(message, argument);
        }
    }
}
