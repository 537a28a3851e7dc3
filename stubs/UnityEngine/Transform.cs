// Stand-in for the Unity engine's Transform (UnityEngine): position in a parent chain, scale and
// children. Rotation is not modelled: world position = parent position + parent scale x local
// position; up is always world up. Setting parent keeps the world position (not the world scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parent.position;
                Vector3 scale = parent.lossyScale;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>Rotation is not modelled, so this is always Vector3.up.</summary>
        public Vector3 up => Vector3.up;

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                Vector3 world = position;
                AttachTo(value);
                position = world;
                gameObject.RefreshTree();
            }
        }

        internal void AttachTo(Transform newParent)
        {
            if ((object)parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = newParent;
            if ((object)newParent != null)
            {
                newParent.children.Add(this);
            }
        }
    }
}
