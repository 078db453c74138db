// Stand-in for DOTween (outside library): the DOTween static class and the settings/control extensions of tweens and sequences.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>New tweens take this at creation: true makes them run on unscaled time.</summary>
		public static bool defaultTimeScaleIndependent;

		static DOTween()
		{
			// Starts the manager, so that an engine reset also clears defaultTimeScaleIndependent.
			TweenManager.Snapshot();
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			var t = new TweenerCore<float, float, FloatOptions>();
			Shortcuts.Setup(t, null, duration, () => getter(), x => setter(x), endValue);
			return t;
		}

		/// <summary>Kills the playing top-level tweens whose target or id is targetOrId, or that are targetOrId; the game
		/// passes complete only as false.</summary>
		public static void Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null)
			{
				return;
			}
			foreach (Tween t in TweenManager.Snapshot())
			{
				if (t.isActive && (ReferenceEquals(t, targetOrId) || targetOrId.Equals(t.target) || targetOrId.Equals(t.id)))
				{
					t.DoKill();
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			t.ease = ease;
			t.overshoot = overshoot;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetRelative<T>(this T t) where T : Tween
		{
			t.isRelative = true;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onKill = action;
			return t;
		}

		public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onPause = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			return s.Add(s.duration, t, null);
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			return s.Add(atPosition, t, null);
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.duration += interval;
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			return s.Add(s.duration, null, callback);
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween for good, then OnKill; the game passes complete only as false.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			t.DoKill();
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.DoPause();
			return t;
		}
	}
}
