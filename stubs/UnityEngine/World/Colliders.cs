// Stand-in for Unity's colliders (UnityEngine): each collider is queried as the world-space box around its shape.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody[] r = t.gameObject.GetComponents<Rigidbody>();
                    if (r.Length > 0) return r[0];
                }
                return null;
            }
        }

        // The shape's box in the transform's local space (a unit box for a bare Collider).
        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

        // World axis-aligned box around the transformed local box (position, rotation and scale).
        public Bounds bounds
        {
            // This box is computed even when the collider is disabled or its object is inactive;
            // Unity gives an empty box in those cases.
            get
            {
                Bounds l = LocalBox();
                Vector3 e = l.extents, min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = l.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                    Vector3 w = transform.TransformPoint(corner);
                    min = i == 0 ? w : Vector3.Min(min, w);
                    max = i == 0 ? w : Vector3.Max(max, w);
                }
                Bounds b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }

        internal static Bounds Capsule(Vector3 center, float radius, float height, int direction)
        {
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            size[direction] = Mathf.Max(height, radius * 2f);
            return new Bounds(center, size);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Bounds LocalBox() { return Capsule(center, radius, height, direction); }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        internal override Bounds LocalBox() { return Capsule(center, radius, height, 1); }
    }
}
