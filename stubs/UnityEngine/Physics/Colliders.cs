// Stand-in for Unity's Collider, SphereCollider, BoxCollider, CapsuleCollider and MeshCollider (UnityEngine): world bounds as a sphere or an axis-aligned box.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // World shape: a sphere of radius r at c when r >= 0, else a box of half extents h at c.
        internal virtual void Shape(out Vector3 c, out Vector3 h, out float r) => Box(Vector3.zero, Vector3.one, out c, out h, out r);

        internal void Box(Vector3 center, Vector3 size, out Vector3 c, out Vector3 h, out float r)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            c = t.TransformPoint(center);
            r = -1;
            h = Abs(t.right * (size.x * s.x * 0.5f)) + Abs(t.up * (size.y * s.y * 0.5f)) + Abs(t.forward * (size.z * s.z * 0.5f));
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override void Shape(out Vector3 c, out Vector3 h, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            h = Vector3.zero;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one, center;
        internal override void Shape(out Vector3 c, out Vector3 h, out float r) => Box(center, size, out c, out h, out r);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        public Vector3 center;

        internal override void Shape(out Vector3 c, out Vector3 h, out float r)
        {
            float d = 2 * radius, l = Math.Max(height, d);
            Box(center, new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d), out c, out h, out r);
        }
    }

    // Bounds: a unit box scaled and turned by the transform, whatever the mesh.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }
}
