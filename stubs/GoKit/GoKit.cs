// Stand-in for the GoKit tween library: Go.to, GoTween, GoTweenConfig, the eases, loops and update
// types and the localPositionTo extension that the game calls. Tweens really move their targets,
// ticking on Engine.SystemsUpdate. Not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// This stub has fewer eases than GoKit, which also has quadratic, cubic, elastic and other
/// families.
/// </summary>
public enum GoEaseType { Linear, SineOut, SineInOut, BackIn, BackOut, BackInOut, BackPingPong, BounceOut, BounceInOut, CircInOut, AnimationCurve }
public enum GoLoopType { RestartFromBeginning, PingPong }
/// <summary>
/// Only Update and TimeScaleIndependentUpdate are here; GoKit also ticks tweens in LateUpdate or
/// FixedUpdate, which this stub does not offer.
/// </summary>
public enum GoUpdateType { Update, TimeScaleIndependentUpdate }
/// <summary>
/// There is no Paused state, unlike GoKit, whose tweens can be paused and played again; here a
/// tween runs until it completes or is destroyed.
/// </summary>
public enum GoTweenState { Running, Complete, Destroyed }

public class GoTweenConfig
{
	// Each entry reads the start value off the target when the tween begins and returns the setter
	// for an eased progress (0 = start, 1 = end, beyond for overshooting eases).
	internal readonly List<Func<object, Action<float>>> props = new List<Func<object, Action<float>>>();
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal GoEaseType easeType;
	internal AnimationCurve easeCurve;
	internal GoUpdateType updateType;

	static Transform Tr(object o) { return o as Transform ?? (o as Component)?.transform ?? (o as GameObject)?.transform; }

	GoTweenConfig Vec(Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 end, bool rel)
	{
		props.Add(o => { Transform t = Tr(o); Vector3 a = get(t), b = rel ? a + end : end; return p => set(t, a + (b - a) * p); });
		return this;
	}

	GoTweenConfig Rot(bool local, Quaternion end, bool rel)
	{
		props.Add(o =>
		{
			Transform t = Tr(o);
			Quaternion a = local ? t.localRotation : t.rotation, b = rel ? a * end : end;
			return p => { Quaternion q = Quaternion.SlerpUnclamped(a, b, p); if (local) t.localRotation = q; else t.rotation = q; };
		});
		return this;
	}

	public GoTweenConfig position(Vector3 end, bool isRelative = false) { return Vec(t => t.position, (t, v) => t.position = v, end, isRelative); }
	public GoTweenConfig localPosition(Vector3 end, bool isRelative = false) { return Vec(t => t.localPosition, (t, v) => t.localPosition = v, end, isRelative); }
	public GoTweenConfig scale(Vector3 end, bool isRelative = false) { return Vec(t => t.localScale, (t, v) => t.localScale = v, end, isRelative); }
	/// <summary>Euler angles, interpolated component-wise from the current localEulerAngles.</summary>
	public GoTweenConfig localRotation(Vector3 endEuler, bool isRelative = false) { return Vec(t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, endEuler, isRelative); }
	public GoTweenConfig localRotation(Quaternion end, bool isRelative = false) { return Rot(true, end, isRelative); }
	public GoTweenConfig rotation(Quaternion end, bool isRelative = false) { return Rot(false, end, isRelative); }

	/// <summary>Animates a float property or field of the target found by name (any access).</summary>
	public GoTweenConfig floatProp(string propertyName, float end, bool isRelative = false)
	{
		props.Add(o =>
		{
			const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type ty = o.GetType(); ty != null; ty = ty.BaseType)
			{
				PropertyInfo pi = ty.GetProperty(propertyName, F | BindingFlags.DeclaredOnly);
				FieldInfo fi = pi == null ? ty.GetField(propertyName, F | BindingFlags.DeclaredOnly) : null;
				if (pi == null && fi == null) continue;
				float a = Convert.ToSingle(pi != null ? pi.GetValue(o) : fi.GetValue(o)), b = isRelative ? a + end : end;
				return p => { float v = a + (b - a) * p; if (pi != null) pi.SetValue(o, v); else fi.SetValue(o, v); };
			}
			Debug.LogError("GoKit: " + o.GetType().Name + " has no float property " + propertyName);
			return null;
		});
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType ease) { easeType = ease; return this; }
	public GoTweenConfig setEaseCurve(AnimationCurve curve) { easeCurve = curve; return this; }
	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	/// <summary>-1 repeats forever. With PingPong every other iteration runs backwards.</summary>
	public GoTweenConfig setIterations(int count, GoLoopType loop = GoLoopType.RestartFromBeginning) { iterations = count; loopType = loop; return this; }
	public GoTweenConfig setUpdateType(GoUpdateType type) { updateType = type; return this; }
}

public class GoTween
{
	public readonly object target;
	public readonly float duration;
	public GoTweenState state = GoTweenState.Running;
	internal readonly GoTweenConfig config;
	List<Action<float>> setters;
	float elapsed; // includes the delay

	public GoTween(object target, float duration, GoTweenConfig config) { this.target = target; this.duration = duration; this.config = config; }

	public void destroy() { state = GoTweenState.Destroyed; }
	/// <summary>Jumps to the end of the last iteration (the first one for endless tweens).</summary>
	public void complete()
	{
		if (state >= GoTweenState.Complete) return;
		Apply(Math.Max(config.iterations, 1) - 1, 1f);
		state = GoTweenState.Complete;
	}

	/// <summary>For a coroutine to yield: ends once the tween completes or is destroyed.</summary>
	public IEnumerator waitForCompletion()
	{
		while (state < GoTweenState.Complete) yield return null;
	}

	internal void Tick(float dt)
	{
		if (state != GoTweenState.Running) return;
		if (target is UnityEngine.Object u && u == null) { state = GoTweenState.Destroyed; return; }
		elapsed += dt;
		float t = elapsed - config.delay, d = Math.Max(duration, 1e-6f);
		if (t < 0f) return;
		int n = config.iterations;
		if (n > 0 && t >= d * n) { complete(); return; }
		int i = (int)(t / d);
		Apply(i, t / d - i);
	}

	void Apply(int iteration, float p)
	{
		if (setters == null)
		{
			setters = new List<Action<float>>();
			foreach (var f in config.props) { var s = f(target); if (s != null) setters.Add(s); }
		}
		if (config.loopType == GoLoopType.PingPong && iteration % 2 == 1) p = 1f - p;
		float e = Ease(config.easeType, p, config.easeCurve);
		foreach (var s in setters) s(e);
	}

	static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d; return n * t * t + 0.984375f;
	}

	internal static float Ease(GoEaseType type, float t, AnimationCurve curve)
	{
		const float s = 1.70158f, s2 = s * 1.525f;
		switch (type)
		{
			case GoEaseType.SineOut: return MathF.Sin(t * MathF.PI / 2f);
			case GoEaseType.SineInOut: return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
			case GoEaseType.BackIn: return t * t * ((s + 1f) * t - s);
			case GoEaseType.BackOut: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case GoEaseType.BackInOut:
				t *= 2f;
				if (t < 1f) return 0.5f * t * t * ((s2 + 1f) * t - s2);
				t -= 2f; return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
			// Out to the end value with a back overshoot and return to the start within one iteration.
			case GoEaseType.BackPingPong: return Ease(GoEaseType.BackOut, t < 0.5f ? 2f * t : 2f - 2f * t, null);
			case GoEaseType.BounceOut: return BounceOut(t);
			case GoEaseType.BounceInOut: return t < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * t)) : 0.5f * BounceOut(2f * t - 1f) + 0.5f;
			case GoEaseType.CircInOut:
				t *= 2f;
				if (t < 1f) return -0.5f * (MathF.Sqrt(1f - t * t) - 1f);
				t -= 2f; return 0.5f * (MathF.Sqrt(1f - t * t) + 1f);
			case GoEaseType.AnimationCurve: return curve != null ? curve.Evaluate(t) : t;
			default: return t;
		}
	}
}

public static class Go
{
	static readonly List<GoTween> tweens = new List<GoTween>();
	static Go() { Engine.SystemsUpdate += Update; Engine.Resetting += Reset; }

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (var t in tweens) if (ReferenceEquals(t.target, target)) t.destroy();
		tweens.RemoveAll(t => t.state == GoTweenState.Destroyed);
	}

	/// <summary>The running tweens on the target.</summary>
	public static List<GoTween> tweensWithTarget(object target) { return tweens.FindAll(t => ReferenceEquals(t.target, target) && t.state < GoTweenState.Complete); }

	static void Update()
	{
		foreach (var t in tweens.ToArray())
			t.Tick(t.config.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
		tweens.RemoveAll(t => t.state >= GoTweenState.Complete);
	}

	// Engine.Reset drops every tween (destroyed, so a pending waitForCompletion ends).
	static void Reset()
	{
		foreach (var t in tweens) t.destroy();
		tweens.Clear();
	}
}

public static class GoKitTweenExtensions
{
	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}
}
