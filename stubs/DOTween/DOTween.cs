// Stand-in for the DOTween tween library: tweens, sequences, eases, driven by a hidden updater in game time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease { Linear, OutSine, OutQuad, InOutQuad, InBack, OutBack }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Sidescroller2D }
	public enum RotateMode { Fast }

	// A tween reads its start value when it starts (after its delay), then plays on its own timeline.
	public abstract class Tween
	{
		public float timeScale = 1;
		internal float delay, duration;
		internal Ease ease = Ease.OutQuad;
		internal Object target;
		internal TweenCallback onStart, onUpdate, onComplete;
		internal bool active = true, started, paused;
		internal double pos, waited;

		internal virtual void startup() { }
		internal abstract void render();

		internal bool dead() { return target is Object o && o == null; }

		// One frame of the updater (dt already scaled by timeScale).
		internal void update(double dt)
		{
			if (paused || !(dt > 0)) return;
			if (dead()) { active = false; return; }
			if (waited < delay) { waited += dt; if (waited < delay) return; dt = waited - delay; }
			goTo(pos + dt);
		}

		internal void goTo(double p)
		{
			if (!started) { started = true; startup(); onStart?.Invoke(); if (!active) return; }
			bool done = p >= duration - 1e-5;
			pos = done ? duration : Math.Max(p, 0);
			render();
			onUpdate?.Invoke();
			if (done && active) { onComplete?.Invoke(); active = false; }
		}

		public void Kill(bool complete = false)
		{
			if (!active) return;
			if (complete) { waited = delay; goTo(duration); }
			active = false;
		}

		public void Goto(float to, bool andPlay)
		{
			if (!active) return;
			paused = !andPlay;
			waited = delay;
			goTo(to);
		}

		public float Elapsed() { return active ? (float)pos : 0; }
		public float ElapsedPercentage() { return active && duration > 0 ? (float)(pos / duration) : 0; }
	}

	public sealed class Tweener : Tween
	{
		internal Func<Action<float>> setup;
		internal bool raw;             // the setter gets the raw time fraction and eases by itself
		internal float lookAhead = -1; // path orientation (SetLookAt), -1 = none
		Action<float> _set;

		internal override void startup() { _set = setup(); }
		internal override void render()
		{
			float p = duration > 0 ? (float)(pos / duration) : 1;
			_set(raw ? p : DOTween.Eval(ease, p));
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();

		public Sequence Append(Tween t)
		{
			DOTween.tweens.Remove(t);
			_items.Add(new KeyValuePair<float, Tween>(duration + t.delay, t));
			duration += t.delay + t.duration;
			return this;
		}

		internal override void render()
		{
			foreach (var it in _items.ToArray())
			{
				Tween t = it.Value;
				if (!t.active || pos < it.Key) continue;
				if (t.dead()) t.active = false;
				else { t.waited = t.delay; t.goTo(pos - it.Key); }
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent _runner;

		internal static T add<T>(T t) where T : Tween
		{
			if (_runner == null)
			{
				tweens.Clear(); // left from a destroyed updater (the world was reset)
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		internal static Tweener make(Object target, float duration, Func<Action<float>> setup, bool raw = false)
		{
			Tweener t = new Tweener { target = target, duration = duration, setup = setup, raw = raw };
			// As DOTween's safe mode does (logging errors only), a shortcut on a missing target is quietly killed.
			if ((object)target == null) { t.active = false; return t; }
			return add(t);
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			// A tween with no target: never killed as a missing one.
			return add(new Tweener { duration = duration, setup = () => k => setter(startValue + (endValue - startValue) * k) });
		}

		public static Sequence Sequence() { return add(new Sequence { ease = Ease.Linear }); }

		internal static float Eval(Ease e, float p)
		{
			const float s = 1.70158f;
			switch (e)
			{
				case Ease.Linear: return p;
				case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
				case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : -0.5f * ((2 * p - 1) * (2 * p - 3) - 1);
				case Ease.InBack: return p * p * ((s + 1) * p - s);
				case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
				default: return -p * (p - 2); // OutQuad, DOTween's default ease
			}
		}
	}

	// The hidden updater: advances every live tween once a frame by the game's delta time.
	public sealed class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			float dt = Time.deltaTime;
			if (dt <= 0) return;
			foreach (Tween t in DOTween.tweens.ToArray())
				if (t.active) t.update((double)dt * t.timeScale);
			DOTween.tweens.RemoveAll(t => !t.active);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static Tweener SetLookAt(this Tweener t, float lookAhead) { t.lookAhead = Math.Max(lookAhead, 0.0001f); return t; }
	}
}
