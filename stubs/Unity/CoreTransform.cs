// Stand-in for Unity (UnityEngine): Transform and RectTransform (positions add up the parents; no rotation or scale composition).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        Vector3 _localEulerAngles;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>World position: the parent's position plus the local one.</summary>
        public Vector3 position
        {
            get { return _parent is null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent is null ? value : value - _parent.position; }
        }

        /// <summary>The product of the local scales up the parents.</summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale, p = _parent is null ? new Vector3(1f, 1f, 1f) : _parent.lossyScale;
                return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
            }
        }

        /// <summary>Angles kept in [0, 360) as Unity reports them.</summary>
        public Vector3 eulerAngles
        {
            get { return _localEulerAngles; }
            set { _localEulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        static float Wrap(float a) => (a % 360f + 360f) % 360f;

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Vector3 e = _localEulerAngles;
            eulerAngles = new Vector3(e.x + xAngle, e.y + yAngle, e.z + zAngle);
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Moving under an inactive parent deactivates (and the reverse activates) as in Unity.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool before = _go.activeInHierarchy;
            Vector3 world = position;
            Link(parent);
            if (worldPositionStays)
                position = world;
            if (before != _go.activeInHierarchy)
                Life.ActivityChanged(_go, !before);
        }

        // Re-links the hierarchy only (no position or life-cycle work).
        internal void Link(Transform parent)
        {
            if (!(_parent is null))
                Life.RemoveRef(_parent._children, this);
            _parent = parent;
            parent?._children.Add(this);
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        /// <summary>A child by name, or by a path of names ("a/b"); inactive children included.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                cur = cur._children.Find(c => c._go.name == part);
                if (cur is null)
                    return null;
            }
            return cur;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();

        // Local values, for Instantiate and for swapping in a RectTransform.
        internal virtual void CopyLocal(Transform src)
        {
            localPosition = src.localPosition;
            localScale = src.localScale;
            _localEulerAngles = src._localEulerAngles;
        }

        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            _parent = old._parent;
            if (!(_parent is null))
                _parent._children[_parent._children.IndexOf(old)] = this;
            _children = old._children;
            foreach (Transform child in _children)
                child._parent = this;
        }
    }

    /// <summary>
    /// anchoredPosition is the local position's x and y; rect's size is sizeDelta, around the pivot
    /// (the middle unless set).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>The lower-left corner relative to the anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1f - pivot.x), d.y * (1f - pivot.y));
            }
        }

        /// <summary>The upper-right corner relative to the anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
            }
        }
    }
}
