// Stand-in for the Unity engine: Transform and RectTransform hierarchy, with positions taken from anchored positions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Unity's SetParent with worldPositionStays true changes localPosition to keep the world
        /// position, but this stub ignores that argument and always keeps localPosition.
        /// </summary>
        public Transform parent { get { return parentField; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        internal Transform Root()
        {
            Transform t = this;
            while (t.parentField != null) t = t.parentField;
            return t;
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentField) return;
            SetParentInternal(newParent);
            gameObject.RefreshActive();
        }

        internal void SetParentInternal(Transform newParent)
        {
            if (parentField != null) parentField.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentField = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!gameObject.isAsset && !gameObject.destroyed) Engine.roots.Add(gameObject);
        }

        public int GetSiblingIndex()
        {
            return parentField != null ? parentField.children.IndexOf(this) : Engine.roots.IndexOf(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, while Unity also reorders root objects in the
            // scene.
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(Mathf.Clamp(index, 0, parentField.children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal virtual Vector3 LocalOffset() { return localPosition; }

        /// <summary>World position of this transform's origin; scale and rotation are not modelled.</summary>
        internal Vector3 WorldPosition()
        {
            Vector3 p = LocalOffset();
            for (Transform t = parentField; t != null; t = t.parentField) p += t.LocalOffset();
            return p;
        }

        /// <summary>
        /// Unity's matrix also carries rotation and scale, but this one holds only the summed
        /// translation.
        /// </summary>
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.Translate(WorldPosition()); } }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The anchors are ignored here, so the size is always sizeDelta. In Unity, stretched
        /// anchors add a share of the parent's size.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        internal override Vector3 LocalOffset() { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }

        /// <summary>Bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            Vector3 origin = WorldPosition();
            corners[0] = origin + new Vector3(r.x, r.y, 0f);
            corners[1] = origin + new Vector3(r.x, r.y + r.height, 0f);
            corners[2] = origin + new Vector3(r.x + r.width, r.y + r.height, 0f);
            corners[3] = origin + new Vector3(r.x + r.width, r.y, 0f);
        }

        /// <summary>Stand-in only: the rect covers its whole parent.</summary>
        public bool stretchesOverParent { get { return anchorMin == Vector2.zero && anchorMax == Vector2.one; } }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera argument is ignored and the result is always true.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = rect.WorldPosition();
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }
}
