// Stand-in for UnityEngine.Transform (parent and children, local and world position, rotation and scale) and
// RectTransform (plain: kept values, anchored position on the local position, rect from size and pivot).
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTransform;

        internal Transform root => parentTransform ? parentTransform.root : this;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition;
            set => localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parentTransform ? parentTransform.rotation * localRotation : localRotation;
            set => localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value;
        }

        public Vector3 lossyScale => parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 worldToLocalMatrix => Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Divide(Vector3.one, localScale))
            * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one)
            * Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one)
            * (parentTransform ? parentTransform.worldToLocalMatrix : Matrix4x4.identity);

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localRotation * Vector3.Scale(localScale, position) + localPosition;
            return parentTransform ? parentTransform.TransformPoint(p) : p;
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, vector);
            return parentTransform ? parentTransform.TransformVector(v) : v;
        }

        internal Vector3 InverseTransformPoint(Vector3 _position)
        {
            Vector3 p = parentTransform ? parentTransform.InverseTransformPoint(_position) : _position;
            return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            gameObject.scene = root.gameObject.scene;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = parent ? Divide(s, parent.lossyScale) : s;
            }
            Engine.Activate(gameObject);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal void CopyFrom(Transform _other)
        {
            localPosition = _other.localPosition;
            localRotation = _other.localRotation;
            localScale = _other.localScale;
            parentTransform = _other.parentTransform;
            if (parentTransform)
            {
                parentTransform.children[parentTransform.children.IndexOf(_other)] = this;
            }
            foreach (Transform child in _other.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
        }

        private static Vector3 Divide(Vector3 _a, Vector3 _b) => new Vector3(_a.x / _b.x, _a.y / _b.y, _a.z / _b.z);
    }

    public class RectTransform : Transform
    {
        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The size is sizeDelta alone, so this matches Unity only when anchorMin equals anchorMax.
        /// With stretched anchors, Unity also adds the anchors' share of the parent's size.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        // The anchors go to the edge, so the position counts from it (Right and Top inward, negative).
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // Unlike Unity, which moves both anchors to the chosen edge, this stub leaves
            // anchorMin and anchorMax as they are. Only sizeDelta and anchoredPosition change.
            bool x = edge <= Edge.Right;
            float pv = x ? pivot.x : pivot.y;
            float at = edge == Edge.Right || edge == Edge.Top ? -inset - size * (1 - pv) : inset + size * pv;
            Vector2 s = sizeDelta, p = anchoredPosition;
            if (x)
            {
                s.x = size;
                p.x = at;
            }
            else
            {
                s.y = size;
                p.y = at;
            }
            sizeDelta = s;
            anchoredPosition = p;
        }
    }
}
