// Stand-in for the Unity engine: box physics in x and y, bodies moved by their velocity, and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal Vector3 middle => transform.position + center;
    }

    [Flags]
    public enum RigidbodyConstraints { FreezePosition = 1, FreezeRotation = 2 }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public Vector3 position {
            get => transform.position;
            set => transform.position = value;
        }

        public void MovePosition(Vector3 position) {
            this.position = position;
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
    }

    public class Collision {
        public readonly GameObject gameObject;

        internal Collision(GameObject gameObject) {
            this.gameObject = gameObject;
        }
    }

    public class Collision2D : Collision {
        internal Collision2D(GameObject gameObject) : base(gameObject) {
        }
    }

    public static class Physics {
        private const float Gravity = 9.81f, Skin = 0.0001f;
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// Tests only x and y here, unlike Unity's three-dimensional test.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
            return Boxes(layerMask).Where(box => {
                Vector3 middle = box.middle;
                float dx = Math.Max(Math.Abs(position.x - middle.x) - box.size.x / 2, 0);
                float dy = Math.Max(Math.Abs(position.y - middle.y) - box.size.y / 2, 0);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
            return Boxes(layerMask).Any(box => {
                float near = 0, far = maxDistance;
                Vector3 low = box.middle - box.size * 0.5f - origin, high = box.middle + box.size * 0.5f - origin;
                foreach ((float way, float a, float b) in new[] { (direction.x, low.x, high.x), (direction.y, low.y, high.y) }) {
                    near = way == 0 ? (a > 0 || b < 0 ? float.MaxValue : near) : Math.Max(near, Math.Min(a / way, b / way));
                    far = way == 0 ? far : Math.Min(far, Math.Max(a / way, b / way));
                }
                return near <= far;
            });
        }

        private static IEnumerable<BoxCollider> Boxes(int layerMask) {
            return Object.FindObjectsOfType<BoxCollider>().Where(box => box.enabled && (layerMask & 1 << box.gameObject.layer) != 0);
        }

        internal static void Step() {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
                if ((body.constraints & RigidbodyConstraints.FreezePosition) != 0) {
                    continue;
                }
                if (body.useGravity) {
                    body.velocity.y -= Gravity * dt;
                }
                Vector3 from = body.position, to = from + body.velocity * dt;
                BoxCollider box = body.GetComponent<BoxCollider>();
                if (body.useGravity && box != null && box.enabled) {
                    float feet = box.center.y - box.size.y / 2;
                    foreach (BoxCollider ground in Boxes(~0).Where(b => !b.isTrigger && b.gameObject != body.gameObject)) {
                        float top = ground.middle.y + ground.size.y / 2;
                        bool above = Math.Abs(to.x + box.center.x - ground.middle.x) < (box.size.x + ground.size.x) / 2;
                        if (above && from.y + feet >= top - Skin && to.y + feet < top) {
                            to.y = top - feet;
                            body.velocity = new Vector3(0, 0, 0);
                        }
                    }
                }
                body.position = to;
            }
            // Rigidbody2D bodies get no gravity and no landing here, unlike Unity, where
            // gravityScale starts at 1.
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) {
                body.transform.position += body.velocity * dt;
            }

            List<BoxCollider> boxes = Boxes(~0).ToList();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++) {
                for (int j = i + 1; j < boxes.Count; j++) {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Vector3 d = a.middle - b.middle;
                    // Any two overlapping enabled boxes count as touching, even with no rigidbody
                    // on either, unlike Unity, which needs a rigidbody on at least one.
                    if (Math.Abs(d.x) < (a.size.x + b.size.x) / 2 - Skin && Math.Abs(d.y) < (a.size.y + b.size.y) / 2 - Skin) {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) {
                            Touch(a, b);
                            Touch(b, a);
                        }
                    }
                }
            }
            touching = now;
        }

        /// <summary>
        /// Only enter messages are sent in this stub; Unity also sends Stay and Exit messages.
        /// </summary>
        private static void Touch(BoxCollider self, BoxCollider other) {
            if (self.isTrigger || other.isTrigger) {
                self.gameObject.Send("OnTriggerEnter", other);
            } else if (self.GetComponent<Rigidbody2D>() != null || other.GetComponent<Rigidbody2D>() != null) {
                self.gameObject.Send("OnCollisionEnter2D", new Collision2D(other.gameObject));
            } else {
                self.gameObject.Send("OnCollisionEnter", new Collision(other.gameObject));
            }
        }
    }
}
