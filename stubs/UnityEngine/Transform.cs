// Stand-in for Unity's Transform and RectTransform (see Object.cs): position, rotation and scale
// in a parent and child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position and rotation are composed through the parents on each read; unlike Unity,
    /// changing the parent never changes localScale, even when world placement is kept.
    /// </summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform is null ? local : parentTransform.TransformPoint(local);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(localRotation) * ((parentTransform is null ? point : parentTransform.InverseTransformPoint(point)) - localPosition);
            return new Vector3(Divide(local.x, localScale.x), Divide(local.y, localScale.y), Divide(local.z, localScale.z));
        }

        private static float Divide(float value, float scale) => scale == 0f ? 0f : value / scale;

        internal Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        /// <summary>Steps into another transform's place in the hierarchy.</summary>
        internal void TakePlaceOf(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            parentTransform = other.parentTransform;
            if (!(parentTransform is null)) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            children = other.children;
            foreach (Transform child in children) child.parentTransform = this;
        }
    }

    /// <summary>
    /// These fields are independent here, whereas in Unity sizeDelta, offsetMin and offsetMax
    /// describe one rectangle, so setting one changes the others.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }
}
