// Stand-in for the Unity engine (UnityEngine): Object (fake null, Instantiate deep copy, Destroy, Find). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            get => this is Component c ? c.gameObject.objName : objName;
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }
        public int GetInstanceID() => id;
        /// <summary>
        /// Unity writes the full type name with its namespace, as in "Cube
        /// (UnityEngine.GameObject)", but this stub writes the bare type name.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        // Fake null: a destroyed object compares equal to null and is false as a bool.
        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
        public override int GetHashCode() => id;

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcRoot == null)
            {   // a plain asset (material, clip...): field-by-field copy
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map);
                copy.id = ++nextId; copy.destroyed = false; copy.objName = original.objName + "(Clone)";
                return copy;
            }
            // 1. build the copied hierarchy (objects and components, no lifecycle yet)
            var pairs = new List<(Component src, Component dst)>();
            var newObjects = new List<GameObject>();
            GameObject CopyGo(GameObject s, Transform newParent)
            {
                var d = new GameObject(s.objName, true) { tag = s.tag, layer = s.layer };
                d.active = s.active;
                map[s] = d;
                newObjects.Add(d);
                if (s.transform is RectTransform) d.UseRectTransform();
                var st = s.transform; var dt = d.transform;
                dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
                if (newParent != null) { dt.parentRef = newParent; newParent.children.Add(dt); }
                foreach (var c in s.components)
                {
                    Component nc = c is Transform ? dt : d.Attach(c.GetType());
                    map[c] = nc;
                    pairs.Add((c, nc));
                }
                foreach (var ch in s.transform.children) CopyGo(ch.gameObject, dt);
                return d;
            }
            GameObject root = CopyGo(srcRoot, null);
            root.objName = srcRoot.objName + "(Clone)";
            // 2. copy every field of every component, remapping references into the copy
            foreach (var (s, d) in pairs)
            {
                if (s is Behaviour sb) ((Behaviour)d).enabledField = sb.enabledField;
                CopyFields(s, d, s.GetType(), map);
            }
            foreach (var (s, d) in pairs) d.OnCloned(s);
            // 3. place it, then bring it to life
            var rt = root.transform;
            if (parent != null) rt.SetParentInternal(parent, worldStays && pos == null);
            if (pos != null) { rt.position = pos.Value; rt.rotation = rot.Value; }
            foreach (var go in newObjects) Engine.Register(go);
            Engine.Activate(root);
            return map[original] as Object;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>All instance fields of <paramref name="t"/> and its base classes, except the engine core's own.</summary>
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var k = t; k != null && !Engine.IsCoreType(k); k = k.BaseType)
                list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[t] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Type t, Dictionary<object, object> map)
        {
            // This stub copies every instance field, private and [NonSerialized] ones included,
            // and it passes on an instance of a non-serializable class by reference. Unity's
            // Instantiate copies only serialized fields and leaves the rest at their initializer
            // values.
            foreach (var f in Fields(t))
            {
                object v = f.GetValue(src);
                // Unity doesn't serialize delegates, dictionaries, sets...: a copy keeps what its initializer made
                if (v is Delegate || v != null && v.GetType().Namespace == "System.Collections.Generic" && !(v is IList) && f.GetValue(dst) != null) continue;
                f.SetValue(dst, CopyValue(v, map));
            }
        }

        /// <summary>Like Unity's serializer on a new script: null serialized strings, arrays, lists and
        /// [Serializable] classes become "" / empty / new instances (object references stay null).</summary>
        internal static void FillSerialized(object o, int depth = 0)
        {
            // Nesting stops past depth 7 here, while Unity's serializer allows ten levels.
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                object v = t == typeof(string) ? "" :
                    t.IsArray && t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) :
                    t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) :
                    !t.IsValueType && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                        ? (t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t)) : null;
                if (v == null) continue;
                f.SetValue(o, v);
                if (!(v is string || v is IList)) FillSerialized(v, depth + 1);
            }
        }

        static readonly Dictionary<Type, bool> deepStruct = new Dictionary<Type, bool>();
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Object u) return map.TryGetValue(u, out var m) ? m : u;
            if (t.IsValueType)
            {   // structs holding references are copied field by field; plain ones by value
                if (!deepStruct.TryGetValue(t, out bool deep))
                    deepStruct[t] = deep = Array.Exists(Fields(t), f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum);
                if (!deep) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, box, t, map);
                return box;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true)
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, t, map);
                return n;
            }
            return v;
        }
        #endregion

        #region Destroy / Find
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Engine.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here a child's whole hierarchy is kept by marking its root, whereas Unity applies
            // DontDestroyOnLoad only to root objects and warns otherwise.
            if (Alive(go)) go.transform.root.gameObject.dontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindAll(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();
        #endregion
    }
}
