// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy and its maths). Not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentRef == null ? lp : parentRef.TransformPoint(lp);
            set => lp = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRef == null ? lr : parentRef.rotation * lr;
            set => lr = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }
        public Vector3 lossyScale => parentRef == null ? ls : Vector3.Scale(parentRef.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            p = lr * Vector3.Scale(ls, p) + lp;
            return parentRef == null ? p : parentRef.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentRef != null) p = parentRef.InverseTransformPoint(p);
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(ls.x != 0 ? p.x / ls.x : 0, ls.y != 0 ? p.y / ls.y : 0, ls.z != 0 ? p.z / ls.z : 0);
        }

        #region Hierarchy
        public Transform parent { get => parentRef; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetSiblingIndex(int index)
        {
            // In this stub a root transform keeps its place, while Unity also reorders root
            // objects within their scene.
            if (parentRef == null) return;
            var l = parentRef.children; l.Remove(this);
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is object && p.destroyed && Alive(p.go)) p = p.go.transform;   // a Transform since replaced by a RectTransform
            if (ReferenceEquals(p, parentRef)) return;
            bool was = go.activeInHierarchy;
            SetParentInternal(p, worldPositionStays);
            bool now = go.activeInHierarchy;
            if (was && !now) Engine.Deactivate(go);
            else if (!was && now) Engine.Activate(go);
        }
        internal void SetParentInternal(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, s = lossyScale; Quaternion wr = rotation;
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
            if (p != null && p.go.isAsset && !go.isAsset) Engine.MarkAsset(go);
            if (!worldPositionStays) return;
            position = wp; rotation = wr;
            if (p != null) { Vector3 ps = p.lossyScale; s = new Vector3(ps.x != 0 ? s.x / ps.x : 0, ps.y != 0 ? s.y / ps.y : 0, ps.z != 0 ? s.z / ps.z : 0); }
            ls = s;
        }
        #endregion

        #region Moving
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => RotateBy(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => RotateBy(Quaternion.AngleAxis(angle, axis), relativeTo);
        void RotateBy(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) lr = lr * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }
        #endregion
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }
}
