/*
 * Spawns a stamp sprite from a Resources prefab and animates it once: transparent and tilted at
 * 2.5 times the base scale, it shrinks to the base scale while fading in, then shakes and plays
 * the stamp sound.
 */
using DG.Tweening;
using UnityEngine;

public class ClearStampEffect : MonoBehaviour {
	public static ClearStampEffect CreateEffect(Vector3 position, float baseScale = 1.0f, GameObject parent = null)
	{
		ClearStampEffect effect = (Object.Instantiate(Resources.Load("Prefab/Effect/ClearStampEffect")) as GameObject)
			.GetComponent<ClearStampEffect>();
		effect.gameObject.transform.position = position;
		if (parent != null) {
			effect.gameObject.transform.SetParent (parent.transform);
		}
		effect.ShowEffect(baseScale);
		return effect;
	}

	void ShowEffect(float baseScale) {

		transform.rotation = Quaternion.Euler (0, 0, Random.Range (-30f, 30f));

		SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer> ();
		sr.color = new Color (1, 1, 1, 0);

		gameObject.transform.localScale = new Vector3(2.5f * baseScale, 2.5f * baseScale, 1.0f);
		Sequence seq = DOTween.Sequence();
		seq.Append (transform.DOScale (1.0f * baseScale, 0.3f).SetEase(Ease.InElastic));
		// Appended after the 0.3 s shrink, so the sound starts at 0.3 s and the sequence ends at
		// 0.6 s.
		seq.Append (transform.DOShakePosition (0.3f, 0.1f, 30, 90, false, true).OnStart(PlayStampSound));
		// Inserting at time 0 runs the fade-in alongside the shrink rather than after it.
		seq.Insert (0.0f, sr.DOColor (new Color (1, 1, 1, 1), 0.3f));
	}

	void PlayStampSound() {
		SoundManager.GetInstance().PlaySE(UISEIndex.Stamp, BGMMode.KeepPlaying);
	}
}
