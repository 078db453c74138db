/*
 * Replaces a clock image with a pulsing, shaking, red-tinted effect prefab at the same spot,
 * optionally tinting a bar image too, until DestroyEffect stops it. CreateEffect must set
 * clockImage and barImage before ShowEffect reads them. The loops are infinite, so in this class
 * only DestroyEffect kills them and shows the clock again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClockShakeEffect : MonoBehaviour {
	Tween tweenShake;
	Tween tweenScale;
	Tween tweenColor;
	Tween tweenBarColor;
	GameObject clockImage;
	Image barImage;
	SpriteRenderer sr;

	public static ClockShakeEffect CreateEffect(GameObject _clockImage, Image _barImage)
	{
		ClockShakeEffect effect = (Object.Instantiate(Resources.Load ("Prefab/Effect/ClockShakeEffect")) as GameObject)
			.GetComponent<ClockShakeEffect> ();
		effect.gameObject.transform.position = _clockImage.transform.position;
		effect.clockImage = _clockImage;
		effect.barImage = _barImage;
		effect.ShowEffect ();
		return effect;
	}

	void ShowEffect() {
		sr = GetComponent<SpriteRenderer> ();
		clockImage.SetActive (false);

		tweenShake = transform.DOShakePosition (1, 0.1f, 40, 90, false, false).SetLoops(-1);
		tweenScale = transform.DOScale(1.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		tweenColor = sr.DOBlendableColor (new Color (1f, 0.4f, 0.4f), 0.5f).SetLoops (-1, LoopType.Yoyo);

		if (barImage != null) {
			// With no bar image, tweenBarColor stays null and DestroyEffect's null check skips it.
			tweenBarColor = barImage.DOBlendableColor (new Color (1f, 0.4f, 0.4f), 0.5f).SetLoops (-1, LoopType.Yoyo);
		}
	}

	public void DestroyEffect() {
		clockImage.gameObject.SetActive (true);
		if (tweenShake != null) {
			tweenShake.Kill ();
		}
		if (tweenScale != null) {
			tweenScale.Kill ();
		}
		if (tweenColor != null) {
			tweenColor.Kill ();
		}
		if (tweenBarColor != null) {
			tweenBarColor.Kill ();
		}
		Destroy (gameObject);
	}
}
