// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, plain positions; rotation does not move children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value, _localPosition); }
        }

        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) { return _children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Engine.ChangeActivation(_go, () => SetParentNoMessages(parent, worldPositionStays));
        }

        internal void SetParentNoMessages(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
                return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                _localScale = parent == null ? scale : Div(scale, parent.lossyScale, _localScale);
            }
        }

        /// A child by name, or a path of child names joined by '/'.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t._children.Find(c => c._go._name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public int GetSiblingIndex() { return _parent == null ? Engine.RootIndex(_go) : _parent._children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, while Unity moves it among the scene's
            // root objects.
            if (_parent == null)
                return;
            var list = _parent._children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        /// <summary>
        /// Unity also applies rotation here. In this stub, a point (1, 0, 0) under a transform at
        /// (5, 0, 0) with lossy scale 2 maps to (7, 0, 0), however the transform is rotated.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) { return position + Vector3.Scale(lossyScale, point); }

        public Vector3 InverseTransformPoint(Vector3 point) { return InverseTransformPoint(point, Vector3.zero); }

        Vector3 InverseTransformPoint(Vector3 point, Vector3 fallback) { return Div(point - position, lossyScale, fallback); }

        static Vector3 Div(Vector3 a, Vector3 b, Vector3 fallback)
        {
            return new Vector3(b.x == 0 ? fallback.x : a.x / b.x, b.y == 0 ? fallback.y : a.y / b.y, b.z == 0 ? fallback.z : a.z / b.z);
        }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
    }

    /// Every GameObject's transform is one of these; anchoredPosition is localPosition, rect comes from sizeDelta and pivot.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return _localPosition; }
            set { _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
        }

        public Vector3 anchoredPosition3D { get => _localPosition; set => _localPosition = value; }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
