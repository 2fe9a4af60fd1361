// Stand-in for the Unity engine's 2D physics, which can't be had here: plain top-down bodies with
// no gravity and no collision response, box colliders, and the contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each frame, Step first moves every simulated body on an active object by its velocity and
    /// the forces added since, then tests each pair of colliders for box overlap. A new pair sends
    /// the enter messages to both sides, and the contacts dictionary keeps the pair until it parts.
    /// EndContacts also drops an object's pairs when it is disabled or destroyed.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public Vector2 velocity;
        public float mass = 1;
        public float drag;
        private Vector2 _force;

        public void AddForce(Vector2 force) => _force = _force + force;

        internal void Step()
        {
            if (simulated)
            {
                float dt = Time.deltaTime;
                velocity = (velocity + _force * (dt / mass)) * (1 / (1 + drag * dt));
                transform.position = transform.position + new Vector3(velocity.x * dt, velocity.y * dt);
            }
            _force = Vector2.zero;
        }
    }

    public class Collider2D : Component
    {
        public Vector2 offset;
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> _ignoredLayers = new HashSet<(int, int)>();

        /// <summary>
        /// The contacts going on, each with whether a trigger made it.
        /// </summary>
        internal static readonly Dictionary<(Collider2D, Collider2D), bool> contacts =
            new Dictionary<(Collider2D, Collider2D), bool>();

        /// <summary>
        /// Unlike Unity's version, which takes a third argument to turn the ignoring off again,
        /// this stub can only add a pair of layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            _ignoredLayers.Add((layer1, layer2));
            _ignoredLayers.Add((layer2, layer1));
        }

        internal static void Step()
        {
            foreach (var body in GameLoop.Components<Rigidbody2D>()) body.Step();

            var colliders = GameLoop.Components<Collider2D>();
            var bodies = colliders.Select(c => c.GetComponent<Rigidbody2D>()).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    bool touching = Touching(colliders[i], bodies[i], colliders[j], bodies[j]);
                    if (touching && !contacts.ContainsKey(pair))
                    {
                        contacts[pair] = pair.Item1.isTrigger || pair.Item2.isTrigger;
                        Enter(pair.Item1, pair.Item2, contacts[pair]);
                        Enter(pair.Item2, pair.Item1, contacts[pair]);
                    }
                    else if (!touching && contacts.Remove(pair, out bool trigger) && trigger) Exit(pair);
                }
        }

        /// <summary>
        /// Deactivating or destroying an object ends its contacts.
        /// </summary>
        internal static void EndContacts(GameObject owner)
        {
            foreach (var contact in contacts.Where(c => c.Key.Item1.gameObject == owner || c.Key.Item2.gameObject == owner).ToList())
            {
                contacts.Remove(contact.Key);
                if (contact.Value) Exit(contact.Key);
            }
        }

        /// <summary>
        /// At least one side needs a simulated body, and a body that is not simulated takes no part.
        /// </summary>
        private static bool Touching(Collider2D a, Rigidbody2D bodyA, Collider2D b, Rigidbody2D bodyB)
        {
            if (bodyA is null && bodyB is null || bodyA is { simulated: false } || bodyB is { simulated: false }) return false;
            if (_ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) return false;

            var centreA = a.transform.position;
            var centreB = b.transform.position;
            var sizeA = ((BoxCollider2D)a).size;
            var sizeB = ((BoxCollider2D)b).size;
            return Math.Abs(centreA.x + a.offset.x - centreB.x - b.offset.x) * 2 < sizeA.x + sizeB.x
                && Math.Abs(centreA.y + a.offset.y - centreB.y - b.offset.y) * 2 < sizeA.y + sizeB.y;
        }

        private static void Enter(Collider2D self, Collider2D other, bool trigger)
        {
            if (trigger) self.gameObject.Send("OnTriggerEnter2D", other);
            else self.gameObject.Send("OnCollisionEnter2D", new Collision2D { collider = other });
        }

        /// <summary>
        /// Only trigger contacts get exit messages here, while Unity also sends OnCollisionExit2D
        /// when a collision ends.
        /// </summary>
        private static void Exit((Collider2D, Collider2D) pair)
        {
            pair.Item1.gameObject.Send("OnTriggerExit2D", pair.Item2);
            pair.Item2.gameObject.Send("OnTriggerExit2D", pair.Item1);
        }
    }
}
