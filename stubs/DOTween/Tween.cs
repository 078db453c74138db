// Stand-in for DOTween (outside library): tween types, eases and the manager that advances tweens with the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, OutCubic, InOutCubic, InOutQuart,
		OutExpo, InOutExpo, InElastic, OutElastic, InOutElastic, InBack, OutBack, OutBounce
	}

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public delegate void TweenCallback();

	/// <summary>
	/// A tween's time: an optional delay, then `loops` loops of `duration` (-1 = forever). Position runs
	/// forward over the loops; each loop maps to an inner time (mirrored on odd Yoyo loops, then eased) that
	/// Render applies.
	/// </summary>
	public abstract class Tween
	{
		internal object target;
		internal object id;
		internal float duration;
		internal float delay;
		internal float delayElapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease;
		internal float overshoot = 1.70158f;
		internal bool isRelative;
		internal bool isIndependentUpdate;
		internal bool isPlaying = true;
		internal bool isActive = true;
		internal bool isNested;
		internal bool started;
		internal bool rendered;
		internal bool completed;
		internal float position;
		internal TweenCallback onStart, onComplete, onKill, onPause;

		internal Tween(Ease defaultEase)
		{
			ease = defaultEase;
			isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
			TweenManager.Add(this);
		}

		internal abstract void Startup();

		// from and to are inner times of one loop; from = -1 means "before the start" (a fresh loop).
		internal abstract void Render(float from, float to);

		// A tween inside a sequence plays its loops once through; infinite loops count as one there.
		int LoopCount { get { return duration <= 0f ? 1 : loops < 0 ? (isNested ? 1 : -1) : Math.Max(loops, 1); } }

		internal float Total { get { return LoopCount < 0 ? float.PositiveInfinity : duration * LoopCount; } }

		internal float NestedLength { get { return delay + Total; } }

		internal bool TargetDestroyed { get { UnityEngine.Object o = target as UnityEngine.Object; return o is not null && o == null; } }

		int LoopOf(float p)
		{
			return p >= Total ? LoopCount - 1 : duration > 0f ? (int)(p / duration) : 0;
		}

		float Inner(int loop, float local)
		{
			float f = duration > 0f ? local / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				f = 1f - f;
			}
			return EaseCurves.Evaluate(ease, f, overshoot) * duration;
		}

		/// <summary>Moves to position p (0..Total) and fires the callbacks passed on the way.</summary>
		internal void Goto(float p)
		{
			if (!started)
			{
				started = true;
				Startup();
				onStart?.Invoke();
			}
			p = Math.Clamp(p, 0f, Total);
			if (rendered && p < position)
			{
				// Backwards: only a tween inside a sequence that plays back (Yoyo) or rewinds (Restart); no callbacks.
				int loop = LoopOf(p);
				Render(float.MaxValue, Inner(loop, p - loop * duration));
				completed = false;
			}
			else
			{
				int first = rendered ? LoopOf(position) : 0;
				int last = LoopOf(p);
				float from = rendered ? Inner(first, position - first * duration) : -1f;
				for (int i = first; ; i++)
				{
					float to = Inner(i, i == last ? p - i * duration : duration);
					Render(from, to);
					if (i == last)
					{
						break;
					}
					if (loopType == LoopType.Restart)
					{
						Render(duration, 0f);
						from = -1f;
					}
					else
					{
						from = to;
					}
				}
			}
			if (!isActive)
			{
				// A sequence failed in its Render: killed there, no further callbacks.
				TweenManager.Remove(this);
				onKill?.Invoke();
				return;
			}
			rendered = true;
			position = p;
			if (!completed && p >= Total)
			{
				completed = true;
				onComplete?.Invoke();
			}
		}

		internal void Update(float dt)
		{
			if (TargetDestroyed)
			{
				isActive = false;
				TweenManager.Remove(this);
				return;
			}
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay)
				{
					return;
				}
				dt = delayElapsed - delay;
			}
			Goto(position + dt);
			if (completed && isActive)
			{
				DoKill();
			}
		}

		internal void DoKill()
		{
			if (!isActive || isNested)
			{
				return;
			}
			isActive = false;
			TweenManager.Remove(this);
			onKill?.Invoke();
		}

		internal void DoPause()
		{
			if (isPlaying)
			{
				isPlaying = false;
				onPause?.Invoke();
			}
		}
	}

	/// <summary>A tween of one value: startup reads the start value, apply sets the value at an eased fraction.</summary>
	public class Tweener : Tween
	{
		internal Action startup;
		internal Action<float> apply;

		internal Tweener() : base(Ease.OutQuad)
		{
		}

		internal override void Startup()
		{
			startup();
		}

		internal override void Render(float from, float to)
		{
			if (!TargetDestroyed)
			{
				apply(duration > 0f ? to / duration : 1f);
			}
		}
	}

	/// <summary>A timeline of tweens and callbacks, each at its start time.</summary>
	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();

		internal Sequence() : base(Ease.Linear)
		{
		}

		internal Sequence Add(float at, Tween t, TweenCallback callback)
		{
			items.Add((at, t, callback));
			if (t != null)
			{
				TweenManager.Remove(t);
				t.isNested = true;
				duration = Math.Max(duration, at + t.NestedLength);
			}
			return this;
		}

		internal override void Startup()
		{
		}

		internal override void Render(float from, float to)
		{
			if (to >= from)
			{
				foreach (var (at, t, callback) in items)
				{
					if (!isActive)
					{
						return;
					}
					if (callback != null)
					{
						if (from < at && at <= to)
						{
							callback();
						}
					}
					else if (from < at + t.NestedLength && to - at >= t.delay)
					{
						// Safe mode: a nested tween whose target was destroyed (or a nested sequence that failed so) kills the
						// whole sequence, its later callbacks and OnComplete included, as DOTween does when a nested tween fails.
						if (!t.TargetDestroyed)
						{
							t.Goto(to - at - t.delay);
						}
						if (t.TargetDestroyed || !t.isActive)
						{
							isActive = false;
							return;
						}
					}
				}
				return;
			}
			for (int i = items.Count - 1; i >= 0; i--)
			{
				var (at, t, _) = items[i];
				if (t != null && t.started && from > at && to < at + t.NestedLength)
				{
					t.Goto(Math.Max(to - at - t.delay, 0f));
				}
			}
		}
	}

	/// <summary>Holds the playing top-level tweens and advances them once per engine frame.</summary>
	internal static class TweenManager
	{
		static readonly List<Tween> active = new List<Tween>();

		static TweenManager()
		{
			Host.FrameUpdate += Update;
			Host.Resetting += () =>
			{
				foreach (Tween t in active)
				{
					t.isActive = false;
				}
				active.Clear();
				DOTween.defaultTimeScaleIndependent = false;
			};
		}

		internal static void Add(Tween t)
		{
			active.Add(t);
		}

		internal static void Remove(Tween t)
		{
			active.Remove(t);
		}

		internal static Tween[] Snapshot()
		{
			return active.ToArray();
		}

		static void Update()
		{
			// Callbacks may create or kill tweens: walk a copy. An exception in one tween's callback is reported
			// and the other tweens still run, as the real library does in its safe mode.
			foreach (Tween t in active.ToArray())
			{
				if (t.isActive && t.isPlaying && !t.isNested)
				{
					Host.Guard(() => t.Update(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime));
				}
			}
		}
	}

	/// <summary>The ease curves the game uses, as functions of the time fraction t in 0..1.</summary>
	internal static class EaseCurves
	{
		const float HalfPi = (float)(Math.PI / 2);
		const float TwoPi = (float)(Math.PI * 2);

		// overshoot bends the Back eases; the game sets it only on those, so the elastic eases keep amplitude 1.
		internal static float Evaluate(Ease ease, float t, float overshoot)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - MathF.Cos(t * HalfPi);
				case Ease.OutSine: return MathF.Sin(t * HalfPi);
				case Ease.InOutSine: return (1f - MathF.Cos(t * MathF.PI)) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.OutCubic: return 1f - MathF.Pow(1f - t, 3);
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(2f - 2f * t, 3) / 2f;
				case Ease.InOutQuart: return t < 0.5f ? 8f * MathF.Pow(t, 4) : 1f - MathF.Pow(2f - 2f * t, 4) / 2f;
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
				case Ease.InOutExpo:
					if (t <= 0f || t >= 1f)
					{
						return Edge(t);
					}
					return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, 10f - 20f * t)) / 2f;
				case Ease.InElastic: return t <= 0f || t >= 1f ? Edge(t) : -Elastic(t - 1f, 0.3f) * MathF.Pow(2f, 10f * (t - 1f));
				case Ease.OutElastic: return t <= 0f || t >= 1f ? Edge(t) : Elastic(t, 0.3f) * MathF.Pow(2f, -10f * t) + 1f;
				case Ease.InOutElastic:
					if (t <= 0f || t >= 1f)
					{
						return Edge(t);
					}
					float u = 2f * t - 1f;
					return u < 0f
						? -0.5f * Elastic(u, 0.45f) * MathF.Pow(2f, 10f * u)
						: 0.5f * Elastic(u, 0.45f) * MathF.Pow(2f, -10f * u) + 1f;
				case Ease.InBack: return t * t * ((overshoot + 1f) * t - overshoot);
				case Ease.OutBack:
					float b = t - 1f;
					return b * b * ((overshoot + 1f) * b + overshoot) + 1f;
				case Ease.OutBounce: return Bounce(t);
				default: return 1f - (1f - t) * (1f - t); // OutQuad, also for Unset
			}
		}

		static float Edge(float t)
		{
			return t <= 0f ? 0f : 1f;
		}

		// The oscillating part of an elastic curve with period p.
		static float Elastic(float t, float p)
		{
			return MathF.Sin((t - p / 4f) * TwoPi / p);
		}

		static float Bounce(float t)
		{
			const float k = 7.5625f;
			if (t < 1f / 2.75f)
			{
				return k * t * t;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return k * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return k * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return k * t * t + 0.984375f;
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>The typed tweener DOTween.To returns; it behaves like any Tweener.</summary>
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal TweenerCore()
		{
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
	}
}
