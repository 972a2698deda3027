// Stand-in for Unity's 2D physics types (see Object.cs). Nothing is simulated: a rigidbody holds
// the velocity that is set, and a collider's bounds and contacts come from the transforms.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where a collider's bounds enclose its rotated shape, bounds here are
    /// lossyScale times the shape size and ignore rotation.
    /// </summary>
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float drag;
        public RigidbodyInterpolation2D interpolation;
        public CollisionDetectionMode2D collisionDetectionMode;
    }

    public struct ContactPoint2D
    {
        public Collider2D collider, otherCollider;
        public Vector2 point, normal;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool usedByEffector;
        public Vector2 offset;

        internal virtual Vector2 shapeSize => Vector2.zero;

        /// <summary>From the transform, the offset and the size.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.Scale(transform.lossyScale, shapeSize);
                return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
            }
        }

        /// <summary>Lists the other enabled colliders whose bounds touch this one's.</summary>
        public int GetContacts(ContactPoint2D[] contacts)
        {
            int count = 0;
            Bounds own = bounds;
            foreach (GameObject obj in PlayerLoop.objects)
                foreach (Collider2D other in obj.GetComponents<Collider2D>())
                {
                    if (count == contacts.Length || other == this || !other.enabled || !obj.activeInHierarchy || !own.Intersects(other.bounds)) continue;
                    contacts[count++] = new ContactPoint2D
                    {
                        collider = other,
                        otherCollider = this,
                        point = other.bounds.ClosestPoint(own.center),
                        normal = ((Vector2)(own.center - other.bounds.center)).normalized,
                    };
                }
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 shapeSize => size;
    }

    /// <summary>
    /// This collider reports no shape size here, so its bounds collapse to a point at the offset,
    /// whereas Unity's span its points.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public int pointCount => points.Length;
    }

    public class PlatformEffector2D : Behaviour
    {
        public bool useOneWay = true;
        public bool useOneWayGrouping;
        public float surfaceArc = 180f;
        public float sideArc;
    }
}
