using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the Unity editor's inspector does for a scene: makes GameObjects and sets the serialized
/// values and references of their components, private fields included.
/// </summary>
public static class SceneKit
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static GameObject Obj(string name, Transform parent = null, Vector3? localPosition = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (localPosition.HasValue)
            go.transform.localPosition = localPosition.Value;
        return go;
    }

    /// <summary>A UI object: Obj with its Transform swapped for a RectTransform.</summary>
    public static GameObject Ui(string name, Transform parent = null, Vector3? localPosition = null)
    {
        GameObject go = Obj(name, parent, localPosition);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static T Add<T>(GameObject go, params object[] nameValuePairs) where T : Component
    {
        T component = go.AddComponent<T>();
        Set(component, nameValuePairs);
        return component;
    }

    #region Placeholder art
    /// <summary>A Standard material; unnamed, it keeps the name a new material gets.</summary>
    public static Material Mat(string name = null)
    {
        Material material = new Material(Shader.Find("Standard"));
        if (name != null)
            material.name = name;
        return material;
    }

    /// <summary>An empty mesh on go, drawn with material or, without one, a new material named after go.</summary>
    public static MeshRenderer Look(GameObject go, Material material = null)
    {
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        return Add<MeshRenderer>(go, "sharedMaterial", material ?? Mat(go.name));
    }

    /// <summary>From 0 to 1, easing in and out.</summary>
    public static AnimationCurve Rise()
    {
        return AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    }

    /// <summary>An animator controller looping in its rest state until one of its triggers plays that state once.</summary>
    public static AnimatorControllerStandIn TriggerController(string name, string rest, params string[] triggers)
    {
        AnimatorControllerStandIn controller = new AnimatorControllerStandIn(name);
        controller.AddState(rest, 1f, loop: true);
        foreach (string trigger in triggers)
            controller.AddState(trigger, 2f, trigger: trigger, next: rest);
        return controller;
    }
    #endregion

    /// <summary>Sets name/value pairs on any field or property of obj or its base classes.</summary>
    public static T Set<T>(T obj, params object[] nameValuePairs)
    {
        for (int i = 0; i < nameValuePairs.Length; i += 2)
            SetMember(obj, (string)nameValuePairs[i], nameValuePairs[i + 1]);
        return obj;
    }

    public static object Get(object obj, string name)
    {
        for (Type t = obj.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(obj);
            PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
            if (p != null) return p.GetValue(obj);
        }
        throw new MissingMemberException(obj.GetType().Name, name);
    }

    static void SetMember(object obj, string name, object value)
    {
        for (Type t = obj.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(obj, Convert(value, f.FieldType)); return; }
            PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite) { p.SetValue(obj, Convert(value, p.PropertyType)); return; }
        }
        throw new MissingMemberException(obj.GetType().Name, name);
    }

    /// <summary>Lets a builder pass object[] for any array type, and numbers for float or enum fields.</summary>
    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (type.IsArray && value is Array source)
        {
            Array array = Array.CreateInstance(type.GetElementType(), source.Length);
            for (int i = 0; i < source.Length; i++)
                array.SetValue(Convert(source.GetValue(i), type.GetElementType()), i);
            return array;
        }
        if (type.IsGenericType && value is Array items && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
        {
            System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (object item in items)
                list.Add(Convert(item, type.GetGenericArguments()[0]));
            return list;
        }
        if (type.IsEnum) return Enum.ToObject(type, value);
        if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
        if (value is Component c && type == typeof(GameObject)) return c.gameObject;
        if (value is Component c2 && typeof(Component).IsAssignableFrom(type)) return c2.GetComponent(type);
        return System.Convert.ChangeType(value, type);
    }
}
