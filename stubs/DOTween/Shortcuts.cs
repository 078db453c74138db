// Stand-in for DOTween (outside library): the shortcut tweens the game starts on transforms, renderers, materials, UI graphics and the camera.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			// snapping is ignored in this stub, unlike DOTween, which rounds the tweened values to
			// whole numbers when it is true; the same holds for DOLocalMove and
			// DOBlendableLocalMoveBy.
			return Shortcuts.V(target, duration, () => target.position, v => target.position = v, endValue);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return Shortcuts.F(target, duration, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return Shortcuts.F(target, duration, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Shortcuts.V(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return Shortcuts.F(target, duration, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Shortcuts.F(target, duration, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue);
		}

		/// <summary>Moves by byValue, adding to whatever other tweens do to the same position meanwhile.</summary>
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
		{
			Vector3 applied = Vector3.zero;
			return Shortcuts.Setup(new Tweener(), target, duration, () => applied = Vector3.zero, e =>
			{
				Vector3 now = byValue * e;
				target.localPosition = target.localPosition + now - applied;
				applied = now;
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Shortcuts.V(target, duration, () => target.localScale, v => target.localScale = v, endValue);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return Shortcuts.F(target, duration, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Shortcuts.F(target, duration, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return Shortcuts.Rotate(target, endValue, duration, mode, false);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return Shortcuts.Rotate(target, endValue, duration, mode, true);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			// This stub moves the position only in the XY plane and ignores snapping, unlike
			// DOTween, whose transform position shake also moves along Z and rounds to whole
			// numbers when snapping is true.
			return Shortcuts.Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, fadeOut);
		}

		public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			Transform t = target.transform;
			return Shortcuts.Shake(target, () => t.localPosition, v => t.localPosition = v, duration, strength, vibrato, randomness, fadeOut);
		}

		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			// Here the scale shake leaves Z unchanged, unlike DOTween, which shakes all three axes
			// of the scale.
			return Shortcuts.Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato, randomness, fadeOut);
		}

		public static Tweener DOFade(this Material target, float endValue, float duration)
		{
			return Shortcuts.Fade(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Shortcuts.Fade(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return Shortcuts.C(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return Shortcuts.BlendColor(target, duration, () => target.color, c => target.color = c, endValue);
		}

		/// <summary>For Image and Text.</summary>
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Shortcuts.Fade(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return Shortcuts.C(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOBlendableColor(this Graphic target, Color endValue, float duration)
		{
			return Shortcuts.BlendColor(target, duration, () => target.color, c => target.color = c, endValue);
		}

		/// <summary>Types endValue over the old text, letter by letter.</summary>
		public static Tweener DOText(this Text target, string endValue, float duration)
		{
			string start = "";
			return Shortcuts.Setup(new Tweener(), target, duration, () => start = target.text ?? "", e =>
			{
				int n = (int)Math.Round(Mathf.Clamp01(e) * endValue.Length);
				target.text = endValue.Substring(0, n) + (start.Length > n ? start.Substring(n) : "");
			});
		}

		public static void DOKill(this Component target, bool complete = false)
		{
			DOTween.Kill(target, complete);
		}
	}

	/// <summary>Builds the shortcut tweens from a getter and a setter of the target's value.</summary>
	internal static class Shortcuts
	{
		internal static Tweener Setup(Tweener t, object target, float duration, Action startup, Action<float> apply)
		{
			t.target = target;
			t.duration = duration;
			t.startup = startup;
			t.apply = apply;
			return t;
		}

		// The start value is read when the tween starts (after any delay); SetRelative makes endValue an offset from it.
		internal static Tweener Setup<T>(Tweener t, object target, float duration, Func<T> get, Action<T> set, T endValue,
			Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			T from = default(T);
			T to = endValue;
			return Setup(t, target, duration, () =>
			{
				from = get();
				to = t.isRelative ? add(from, endValue) : endValue;
			}, e => set(lerp(from, to, e)));
		}

		internal static Tweener Setup(Tweener t, object target, float duration, Func<float> get, Action<float> set, float endValue)
		{
			return Setup(t, target, duration, get, set, endValue, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
		}

		internal static Tweener F(object target, float duration, Func<float> get, Action<float> set, float endValue)
		{
			return Setup(new Tweener(), target, duration, get, set, endValue);
		}

		internal static Tweener V(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
		{
			return Setup(new Tweener(), target, duration, get, set, endValue, Vector3.LerpUnclamped, (a, b) => a + b);
		}

		internal static Tweener C(object target, float duration, Func<Color> get, Action<Color> set, Color endValue)
		{
			return Setup(new Tweener(), target, duration, get, set, endValue, Color.LerpUnclamped, (a, b) => a + b);
		}

		internal static Tweener Fade(object target, float duration, Func<Color> get, Action<Color> set, float endValue)
		{
			return F(target, duration, () => get().a, a =>
			{
				Color c = get();
				c.a = a;
				set(c);
			}, endValue);
		}

		// Adds (endValue - start) over the tween, on top of what other tweens do to the same colour.
		internal static Tweener BlendColor(object target, float duration, Func<Color> get, Action<Color> set, Color endValue)
		{
			Color by = default(Color);
			Color applied = default(Color);
			return Setup(new Tweener(), target, duration, () =>
			{
				by = endValue - get();
				applied = default(Color);
			}, e =>
			{
				Color now = by * e;
				set(get() + now - applied);
				applied = now;
			});
		}

		internal static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
		{
			Quaternion q0 = Quaternion.identity;
			return Setup(new Tweener(), target, duration, () => q0 = local ? target.localRotation : target.rotation, e =>
			{
				// Fast and FastBeyond360 both interpolate the Euler angles here, so a turn from
				// 350 to 10 degrees sweeps 340 degrees backwards, unlike DOTween's Fast mode,
				// which takes the shortest way round, 20 degrees.
				Quaternion q = mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(endValue * e) * q0
					: mode == RotateMode.LocalAxisAdd ? q0 * Quaternion.Euler(endValue * e)
					: Quaternion.Euler(Vector3.LerpUnclamped(q0.eulerAngles, endValue, e));
				if (local)
				{
					target.localRotation = q;
				}
				else
				{
					target.rotation = q;
				}
			});
		}

		/// <summary>
		/// Shakes around the start value along a random zigzag in the XY plane: vibrato points per second, each
		/// turning back by 180 degrees give or take `randomness`, shrinking to nothing when fadeOut, ending at the start.
		/// </summary>
		internal static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, float duration, float strength, int vibrato,
			float randomness, bool fadeOut)
		{
			Vector3 start = Vector3.zero;
			Vector3[] points = null;
			Tweener t = Setup(new Tweener(), target, duration, () =>
			{
				start = get();
				int n = Math.Max(2, (int)(vibrato * duration));
				points = new Vector3[n + 1];
				float angle = UnityEngine.Random.Range(0f, 360f);
				for (int i = 1; i < n; i++)
				{
					float size = strength * (fadeOut ? 1f - (float)i / n : 1f);
					points[i] = new Vector3(MathF.Cos(angle * Mathf.Deg2Rad), MathF.Sin(angle * Mathf.Deg2Rad), 0f) * size;
					angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
				}
			}, e =>
			{
				float f = Mathf.Clamp01(e) * (points.Length - 1);
				int i = Math.Min((int)f, points.Length - 2);
				set(start + Vector3.LerpUnclamped(points[i], points[i + 1], f - i));
			});
			t.ease = Ease.Linear;
			return t;
		}
	}
}
