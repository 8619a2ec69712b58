// Stand-in for the Unity engine (UnityEngine): Animator, its parameters, state info, StateMachineBehaviour and a plain
// controller (AnimatorControllerStandIn) that the host's scene builders fill in place of a controller asset. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Script attached to a controller state; called as the animator enters, plays and leaves it.</summary>
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A timed animation event: calls <see cref="functionName"/> (with <see cref="parameter"/> if given) on the
    /// animator's GameObject's scripts when the state's time passes <see cref="time"/> seconds.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public object parameter;
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>One state of an <see cref="AnimatorControllerStandIn"/>.</summary>
    public class AnimatorStateStandIn
    {
        internal AnimatorControllerStandIn owner;
        public string name;
        public float length;
        /// <summary>Trigger that enters this state from any state (consumed when it does).</summary>
        public string trigger;
        internal int triggerHash;   // StringToHash(trigger), set by AddState
        /// <summary>State entered when this one ends (non-looping) or, for a state entered by conditions alone, when they stop holding.</summary>
        public string next;
        public bool loop;
        /// <summary>Parameter values (float, int, bool) that must all hold to enter this state.</summary>
        public readonly List<KeyValuePair<string, object>> conditions = new List<KeyValuePair<string, object>>();
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();

        /// <summary>Adds a condition: parameter equals value (bool, int or float; declared if new).</summary>
        public AnimatorStateStandIn When(string param, object value)
        {
            owner.Declare(param, value is bool ? AnimatorControllerParameterType.Bool : value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float);
            conditions.Add(new KeyValuePair<string, object>(param, value));
            return this;
        }
        /// <summary>Adds a timed event calling <paramref name="method"/> by name on the animator's GameObject.</summary>
        public AnimatorStateStandIn Event(float time, string method, object arg = null)
        {
            events.Add(new AnimationEvent { time = time, functionName = method, parameter = arg });
            return this;
        }
        public AnimatorStateStandIn With(params StateMachineBehaviour[] b) { behaviours.AddRange(b); return this; }
    }

    /// <summary>
    /// A controller built in code: parameters and states. A state is entered by its trigger (from any state), by its
    /// conditions or as another state's next; the default state is <see cref="defaultState"/> or
    /// else the first state with neither trigger nor conditions.
    /// </summary>
    public class AnimatorControllerStandIn : RuntimeAnimatorController
    {
        public readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public readonly List<AnimatorStateStandIn> states = new List<AnimatorStateStandIn>();
        public string defaultState;

        public AnimatorControllerStandIn(string name = "Controller") { this.name = name; }

        /// <summary>Declares a parameter (default value: float, int or bool); no-op if it exists.</summary>
        public AnimatorControllerStandIn Param(string name, AnimatorControllerParameterType type, object defaultValue = null)
        {
            if (Find(name) != null) return this;
            var p = new AnimatorControllerParameter { name = name, type = type };
            if (defaultValue != null)
            {
                p.defaultFloat = Convert.ToSingle(defaultValue);
                p.defaultInt = Convert.ToInt32(defaultValue);
                p.defaultBool = Convert.ToBoolean(defaultValue);
            }
            parameters.Add(p);
            return this;
        }
        internal void Declare(string name, AnimatorControllerParameterType type) => Param(name, type);
        AnimatorControllerParameter Find(string n) => parameters.Find(p => p.name == n);

        public AnimatorStateStandIn AddState(string name, float length, string trigger = null, string next = null, bool loop = false,
            params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorStateStandIn { owner = this, name = name, length = length, trigger = trigger, next = next, loop = loop };
            s.behaviours.AddRange(behaviours);
            if (trigger != null) { s.triggerHash = Animator.StringToHash(trigger); Declare(trigger, AnimatorControllerParameterType.Trigger); }
            states.Add(s);
            return s;
        }
        public AnimatorStateStandIn GetState(string name) => states.Find(s => s.name == name);
        internal AnimatorStateStandIn Default() =>
            defaultState != null ? GetState(defaultState) : states.Find(s => s.trigger == null && s.conditions.Count == 0);
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        RuntimeAnimatorController controller;

        // Runtime state, per animator (rebuilt after Instantiate and when the animator is disabled).
        sealed class Param { public float f; public int i; public bool b; }
        Dictionary<int, Param> values;
        Dictionary<StateMachineBehaviour, StateMachineBehaviour> behaviourCopies;
        AnimatorStateStandIn current;
        float stateTime;
        bool started;
        int generation;

        public RuntimeAnimatorController runtimeAnimatorController { get => controller; set { controller = value; Rebuild(); } }
        AnimatorControllerStandIn Ctrl => controller as AnimatorControllerStandIn;

        /// <summary>Unity hashes with CRC32; any stable hash serves as a key here.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        #region Parameters
        void Rebuild()
        {
            values = new Dictionary<int, Param>();
            behaviourCopies = behaviourCopies ?? new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
            current = null; stateTime = 0f; started = false; generation++;
            if (Ctrl != null)
                foreach (var p in Ctrl.parameters)
                    values[p.nameHash] = new Param { f = p.defaultFloat, i = p.defaultInt, b = p.defaultBool };
        }
        Param Get(int hash)
        {
            if (values == null) Rebuild();
            if (values.TryGetValue(hash, out var p)) return p;
            // An undeclared parameter is kept from its first use on (Unity would warn and ignore it).
            return values[hash] = new Param();
        }

        /// <summary>The controller's declared parameters (not those added by use).</summary>
        public AnimatorControllerParameter[] parameters => Ctrl != null ? Ctrl.parameters.ToArray() : new AnimatorControllerParameter[0];

        public void SetTrigger(string name) => Get(StringToHash(name)).b = true;
        public void SetTrigger(int id) => Get(id).b = true;
        public void SetBool(int id, bool v) => Get(id).b = v;
        public void SetFloat(int id, float v) => Get(id).f = v;
        public void SetInteger(string name, int v) => Get(StringToHash(name)).i = v;
        public void SetInteger(int id, int v) => Get(id).i = v;
        public int GetInteger(string name) => Get(StringToHash(name)).i;

        bool Holds(string param, object want)
        {
            var p = Get(StringToHash(param));
            switch (want)
            {
                case bool b: return p.b == b;
                case int i: return p.i == i;
                default: return Mathf.Approximately(p.f, Convert.ToSingle(want));
            }
        }
        #endregion

        #region States
        /// <summary>Name of the state playing now (stand-in extra, for the host and tests); null if none.</summary>
        public string CurrentStateName => current?.name;

        AnimatorStateInfo Info(AnimatorStateStandIn s) => new AnimatorStateInfo { normalizedTime = s.length > 0f ? stateTime / s.length : 1f };

        /// <summary>Each animator gets its own copy of a state's behaviours (made on first use).</summary>
        StateMachineBehaviour Own(StateMachineBehaviour b)
        {
            if (!behaviourCopies.TryGetValue(b, out var mine)) behaviourCopies[b] = mine = Instantiate(b);
            return mine;
        }

        delegate void Callback(StateMachineBehaviour b, Animator a, AnimatorStateInfo info, int layer);
        /// <summary>Calls the state's behaviours; false if the animator was reset or deactivated by one of them.</summary>
        bool Call(AnimatorStateStandIn s, Callback cb)
        {
            int gen = generation;
            // Nothing adds behaviours once the host has built the controller, so the list is walked as it is.
            for (int k = 0; k < s.behaviours.Count; k++)
            {
                var b = s.behaviours[k];
                if (b == null) continue;
                try { cb(Own(b), this, Info(s), 0); }
                catch (Exception e) { Debug.LogException(e); }
                if (gen != generation || !Engine.Live(this) || !enabled) return false;
            }
            return true;
        }

        bool Enter(AnimatorStateStandIn s)
        {
            if (current != null)
            {
                var old = current;
                if (!Call(old, (b, a, i, l) => b.OnStateExit(a, i, l))) return false;
            }
            current = s; stateTime = 0f; lastEventTime = -1f;
            return s == null || Call(s, (b, a, i, l) => b.OnStateEnter(a, i, l));
        }

        float lastEventTime;
        bool FireEvents(float upTo)
        {
            int gen = generation;
            var s = current;
            if (s.events.Count == 0) { lastEventTime = upTo; return true; }
            float len = s.length > 0f ? s.length : 1f;
            // Events fire once per pass through the state; a looping state passes through them again each loop.
            for (int loopN = Mathf.FloorToInt(Mathf.Max(lastEventTime, 0f) / len); ; loopN++)
            {
                float start = loopN * len;
                if (start > upTo) break;
                foreach (var ev in s.events)
                {
                    float t = start + ev.time;
                    if (t > lastEventTime && t <= upTo && (s.loop || loopN == 0))
                    {
                        foreach (var c in gameObject.GetComponents<MonoBehaviour>())
                            if (ev.parameter == null) Engine.SendMessageTo(c, ev.functionName); else Engine.SendMessageTo(c, ev.functionName, ev.parameter);
                        if (gen != generation || !Engine.Live(this)) return false;
                    }
                }
                if (!s.loop) break;
            }
            lastEventTime = upTo;
            return true;
        }

        AnimatorStateStandIn Candidate()
        {
            foreach (var s in Ctrl.states)
            {
                if (s.trigger == null && (s.conditions.Count == 0 || s == current)) continue;
                if (s.trigger != null && !Get(s.triggerHash).b) continue;
                bool ok = true;
                foreach (var c in s.conditions) if (!Holds(c.Key, c.Value)) { ok = false; break; }
                if (ok) return s;
            }
            return null;
        }

        internal override void EngineUpdate()
        {
            if (values == null) Rebuild();
            var ctrl = Ctrl;
            if (ctrl == null) return;
            if (!started)
            {
                started = true;
                var d = ctrl.Default();
                if (d != null && !Enter(d)) return;
            }
            var next = Candidate();
            if (next != null)
            {
                if (next.trigger != null) Get(next.triggerHash).b = false;
                if (!Enter(next)) return;
            }
            else if (current != null && current.trigger == null && current.conditions.Count > 0)
            {   // a state held by conditions alone ends when they stop holding
                bool ok = true;
                foreach (var c in current.conditions) if (!Holds(c.Key, c.Value)) { ok = false; break; }
                if (!ok && !Enter((current.next != null ? ctrl.GetState(current.next) : null) ?? ctrl.Default())) return;
            }
            if (current == null) return;
            stateTime += Time.deltaTime * speed;
            if (!FireEvents(stateTime)) return;
            if (!Call(current, (b, a, i, l) => b.OnStateUpdate(a, i, l))) return;
            if (!current.loop && current.next != null && stateTime >= current.length)
            {
                var n = ctrl.GetState(current.next);
                if (n != null) Enter(n);
            }
        }

        void OnDisable() => Rebuild();   // Unity rebinds a disabled animator: parameters back to defaults, state to default
        internal override void OnCloned(Component source) { values = null; behaviourCopies = null; }
        #endregion
    }
}
