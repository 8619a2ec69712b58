// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, layers, lookups). Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, dontDestroy;
        /// <summary>
        /// Any string is accepted here. In Unity, setting a tag that is not defined in the tag
        /// manager throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false) { Engine.Register(this); }
        internal GameObject(string name, bool unregistered)
        {
            objName = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parentRef == null || transform.parentRef.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy) Engine.Deactivate(this);
            else if (!was && activeInHierarchy) Engine.Activate(this);
        }

        /// <summary>Swaps the Transform for a RectTransform (done when a UI graphic or canvas is added).</summary>
        internal void UseRectTransform()
        {
            var old = transform;
            if (old is RectTransform) return;
            var rt = new RectTransform { gameObject = this, lp = old.lp, lr = old.lr, ls = old.ls, parentRef = old.parentRef };
            rt.children.AddRange(old.children);
            foreach (var c in rt.children) c.parentRef = rt;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            components[0] = rt;
            Engine.ReplaceComponent(old, rt);
            old.destroyed = true;
        }

        #region Components
        internal Component Attach(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            if (t.Assembly != typeof(Object).Assembly) FillSerialized(c);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// Nothing here checks DisallowMultipleComponent, so a second component of such a type is
        /// added. Unity refuses to add it.
        /// </summary>
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return null;
            if (t == typeof(RectTransform)) { UseRectTransform(); return transform; }
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in r.types) if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = Attach(t);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t)
        {
            foreach (var c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, typeof(T), false, true, l); return l.ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type t, bool includeInactive = false)
        {
            var l = new List<Component>(); Collect(this, t, true, includeInactive, l);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, typeof(T), true, includeInactive, l); return l.ToArray(); }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type t)
        {
            for (var tr = transform; tr != null; tr = tr.parentRef)
                if (tr.gameObject.activeInHierarchy && tr.gameObject.GetComponent(t) is Component c) return c;
            return null;
        }

        static void Collect<T>(GameObject go, Type t, bool deep, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (!c.destroyed && t.IsInstanceOfType(c)) into.Add((T)(object)c);
            if (deep) foreach (var ch in go.transform.children) Collect(ch.gameObject, t, true, includeInactive, into);
        }
        #endregion

        /// <summary>
        /// The whole string is compared with the object's name only. Unity's Find treats a name
        /// containing '/' as a path and walks the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects)
                if (go.activeInHierarchy && !go.isAsset && go.objName == name) return go;
            return null;
        }
    }
}
