// Stand-in for Unity's physics: Rigidbody, colliders, joints, CharacterController, Collision,
// LayerMask, RaycastHit and Physics.Raycast. There is no simulation: bodies and colliders keep
// their values. Raycasts hit nothing by themselves; a test queues the hits the next casts return
// with Physics.PushHit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;

        // Stand-in record: the sum of the forces and torques given, as nothing integrates them.
        public Vector3 addedForce;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            addedForce += force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The body that carries this collider: on its own object or on a parent.
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
    }

    public class WheelCollider : Collider
    {
        public float rpm;
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;

        // Moves by the given offset; nothing blocks it.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
    }

    public class ConfigurableJoint : Joint
    {
    }

    // What OnCollisionEnter receives. A test builds it from the object that was hit.
    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
            collider = other.GetComponent<Collider>();
        }

        public GameObject gameObject { get; }

        public Collider collider { get; }
    }

    public struct LayerMask
    {
        private int mask;

        public static implicit operator int(LayerMask m) => m.mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
    }

    public struct RaycastHit
    {
        public float distance;

        // Read-only in Unity; a test sets it when it builds a hit.
        public Collider collider { get; set; }

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;

        // As in Unity: the transform of the hit body if the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return collider != null ? collider.transform : null;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        private static readonly Queue<RaycastHit> pendingHits = new Queue<RaycastHit>();

        // Stand-in hook: the next Raycast call takes this hit (first pushed, first taken).
        public static void PushHit(RaycastHit hit)
        {
            pendingHits.Enqueue(hit);
        }

        // Stand-in hook: forgets the hits no Raycast has taken.
        public static void ClearHits()
        {
            pendingHits.Clear();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // Takes the next queued hit; it counts only if it lies within maxDistance and its
        // collider's layer is in layerMask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (pendingHits.Count == 0)
            {
                return false;
            }
            RaycastHit hit = pendingHits.Dequeue();
            if (hit.distance > maxDistance || hit.collider == null)
            {
                return false;
            }
            if ((layerMask & (1 << hit.collider.gameObject.layer)) == 0)
            {
                return false;
            }
            hitInfo = hit;
            return true;
        }
    }
}
