// Stand-in for the Unity engine's 2D physics (UnityEngine): box colliders, triggers and bodies that move
// by their velocity and drag; the steps themselves are run by PlayerLoop. No gravity, no collision response.
namespace UnityEngine
{
    public abstract class Collider2D : Component
    {
        public bool isTrigger;

        /// <summary>The world box.</summary>
        public abstract Bounds bounds { get; }

        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds =>
            new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(transform.localScale.x), size.y * Mathf.Abs(transform.localScale.y), 0));
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag, mass = 1;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        /// <summary>In degrees; setting it turns the transform.</summary>
        public float rotation
        {
            get => transform.rotation.eulerAngles.z;
            set => transform.rotation = Quaternion.AngleAxis(value, Vector3.forward);
        }

        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass);
    }
}
