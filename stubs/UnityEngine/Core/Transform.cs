// Stand-in for Unity's Transform (engine not available here): local position, rotation and scale composed through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // The parent's scale is applied per axis before its rotation. When a rotated child
            // sits under a non-uniformly scaled parent, the result therefore differs from Unity,
            // which applies each parent's full matrix and so keeps the skew.
            get { return p is null ? localPosition : p.position + p.rotation * Vector3.Scale(p.lossyScale, localPosition); }
            set { localPosition = p is null ? value : Div(Quaternion.Inverse(p.rotation) * (value - p.position), p.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return p is null ? localRotation : p.rotation * localRotation; }
            set { localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 lossyScale { get { return p is null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }

        // Keeps the world position, rotation and scale, as Unity's parent setter does.
        public Transform parent
        {
            get { return p; }
            set
            {
                if (ReferenceEquals(value, p)) return;
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                if (!(p is null)) p.children.Remove(this);
                p = value;
                if (!(p is null)) p.children.Add(this);
                position = pos;
                rotation = rot;
                localScale = p is null ? scale : Div(scale, p.lossyScale);
                Engine.Activate(gameObject);
            }
        }

        public int childCount { get { return children.Count; } }
        public int GetChildCount() { return children.Count; }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 InverseTransformPoint(Vector3 point) { return Div(Quaternion.Inverse(rotation) * (point - position), lossyScale); }
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z); }
    }
}
