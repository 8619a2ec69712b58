// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, coroutines (WaitForSeconds, nested routines, scene loads) and InvokeRepeating. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enableSent, started;
        internal Action update, lateUpdate;

        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        internal virtual bool IsEnabled => true;

        /// <summary>Called once per frame (after Update and coroutines, before LateUpdate) while active and enabled.</summary>
        internal virtual void EngineUpdate() { }
        /// <summary>Called on each copy made by Instantiate after its fields were copied and remapped.</summary>
        internal virtual void OnCloned(Component source) { }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal override bool IsEnabled => enabledField;
        public bool enabled
        {
            get => enabledField;
            set
            {
                // Setting enabled on a destroyed behaviour is silently ignored here, whereas Unity
                // throws a MissingReferenceException for a destroyed object.
                if (enabledField == value || destroyed) return;
                enabledField = value;
                if (!value && enableSent) { enableSent = false; Engine.Send(this, "OnDisable"); }
                else if (value && go.activeInHierarchy) Engine.Wake(this);
            }
        }
        public bool isActiveAndEnabled => enabledField && go.activeInHierarchy && enableSent;
    }

    public class MonoBehaviour : Behaviour
    {
        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) { Debug.LogError("StopCoroutine: routine is null"); return; }
            if (routine.owner == this) routine.Stop();
        }
        /// <summary>Starts the named method's routine (any access, no arguments); StopCoroutine(name) can stop it.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var co = Engine.Send(this, methodName) is IEnumerator e ? Engine.StartCoroutine(this, e) : null;
            if (co != null) co.byName = methodName;
            return co;
        }
        /// <summary>Stops only the coroutines started by that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.coroutines) if (c.owner == this && c.byName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (c.owner == this) c.Stop();
        }
        #endregion

        #region Invoke
        /// <summary>
        /// Unity throws when the repeat rate is at or below 0.00001; this stub accepts any rate,
        /// and Engine.Frame runs a negative-rate entry once and raises a smaller positive rate to
        /// 0.0001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string byName;
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal Coroutine child;
        internal void Stop() { done = true; child?.Stop(); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal bool additive;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
