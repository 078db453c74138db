/*
 * Shows remaining play time as a sliding bar and text, and shakes the clock in the last 10
 * seconds. When the auto-skill option is on, it blinks an arrow ahead of the skill point and fires
 * the active skill once remaining time reaches skillDuration. Initiate stores the maximum and the
 * options, then calls SetTime, which callers repeat with each new remaining time. The blink loop
 * restarts itself until it is killed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TimeGuage : MonoBehaviour {

	public Image bar;
	public GameObject maskObject;
	public Text timeText;
	public GameObject clock;
	public Image autoSkillArrow;
	public Text autoSkillText;

	const float LEFTTIME_TOSTART_CLOCKANIMATION = 10.0f;
	const float LEFTTIME_TOSTART_SKILLARROW = 10.0f;
	private float maxTime;
	private Vector3 baseBarPos;
	private ClockShakeEffect shakeEffect;
	private bool showAutoSkillArrow;
	private Color arrowColorOrigin = Color.white;
	private Color textColorOrigin = Color.white;
	private float skillDuration;
	private Sequence skillArrowAni;
	private float aniDuration;

	public void Initiate(float initTime, float _maxTime, bool _showAutoSkillArrow = false, float _skillDuration = 0f) {
		maxTime = _maxTime;
		baseBarPos = bar.gameObject.transform.localPosition;
		showAutoSkillArrow = _showAutoSkillArrow;
		skillDuration = _skillDuration;

		autoSkillArrow.gameObject.SetActive (false);

		if (showAutoSkillArrow) {
			var barSpriteWidth = bar.sprite.rect.size.x;
			var prorate = skillDuration / maxTime;
			if (prorate > 1f) {
				prorate = 1f;
			}
			Vector3 arrowPos = autoSkillArrow.transform.localPosition;
			// Places the arrow at skillDuration's share of the bar, capped at the end: with width
			// 300, maxTime 60 and skillDuration 20, it sits at 100 - 150 = -50 plus the bar and
			// mask offsets.
			arrowPos.x = (barSpriteWidth * prorate - (barSpriteWidth * 0.5f)) + baseBarPos.x + maskObject.transform.localPosition.x;
			autoSkillArrow.transform.localPosition = arrowPos;
		}

		// Original colours are saved before SetTime, which may already start the blink from them.
		arrowColorOrigin = autoSkillArrow.color;
		textColorOrigin = autoSkillText.color;

		SetTime (initTime);
	}

	public void SetTime(float newTime) {
		// A time above maxTime raises maxTime.
		if (newTime > 0) {
			if (newTime > maxTime) {
				maxTime = newTime;
			}

			timeText.text = string.Format ("{0:00.00}", newTime);
			CheckClockAnimation (newTime);
		} else if(newTime <= 0) {
			newTime = 0;
			YATAI.Common.SetLanguageText(timeText, "UIText_Play_TimeOver", true, false);
			if (shakeEffect != null) {
				shakeEffect.DestroyEffect ();
			}
			shakeEffect = null;
		}
		var barSpriteWidth = bar.sprite.rect.size.x;
		// With width 300 and maxTime 60, 30 seconds gives x = -150 and time 0 gives -300.
		var xPos = (newTime / maxTime) * barSpriteWidth - barSpriteWidth;
		bar.transform.localPosition = new Vector3 (xPos, baseBarPos.y, baseBarPos.z);

		if (showAutoSkillArrow) {
			// スキル
			if (newTime <= skillDuration) {
				// The skill is requested on every call at or below skillDuration until
				// IsActiveSkillUsed reports it used; the arrow is then hidden for good.
				YATAI.GET.COREGAME().OnClickActiveSkillButton();
				// スキルが使えたら白矢印を消す
				if (YATAI.GET.COREGAME().IsActiveSkillUsed()) {
					if (skillArrowAni != null) {
						// Kill(false) stops the loop without completing it.
						skillArrowAni.Kill (false);
					}
					showAutoSkillArrow = false;
					autoSkillArrow.gameObject.SetActive(showAutoSkillArrow);
				}
			} else if (newTime <= skillDuration + LEFTTIME_TOSTART_SKILLARROW) {

				if (skillArrowAni == null) {
					StartSkillArrowAnimation ();
				}
			}
		}
	}

	public void SetAutoSkillFalse() {
		showAutoSkillArrow = false;
		if (skillArrowAni != null) {
			skillArrowAni.Kill (false);
		}
		autoSkillArrow.gameObject.SetActive (false);
	}

	// スキル発動前の点滅
	private void StartSkillArrowAnimation() {
		// The blink period scales with the time left before the skill: remaining 25 with
		// skillDuration 20 leaves 5 seconds, giving a 0.5 second blink. Ten or more seconds gives
		// 1 second, and none left gives 0.1.
		float lefttime = YATAI.GET.COREGAME().GetRemainTime() - skillDuration;
		if (lefttime > LEFTTIME_TOSTART_SKILLARROW) {
			lefttime = LEFTTIME_TOSTART_SKILLARROW;
		}
		if(lefttime <= 0) {
			aniDuration = 0.1f;
		} else {
			aniDuration = 1f * (lefttime / LEFTTIME_TOSTART_SKILLARROW);
		}
		autoSkillArrow.gameObject.SetActive(true);
		autoSkillArrow.color = new Color(arrowColorOrigin.r, arrowColorOrigin.g, arrowColorOrigin.b, 0);
		autoSkillText.color = new Color (textColorOrigin.r, textColorOrigin.g, textColorOrigin.b, 0);
		BlinkAnimation ();
	}

	private void BlinkAnimation() {
		// for文を使うとTransform変えた時にアニメが終わらなくなる
		skillArrowAni = DOTween.Sequence ();
		skillArrowAni.Append (autoSkillArrow.DOFade (1, aniDuration * 0.5f).SetEase(Ease.Unset));
		skillArrowAni.Insert (0, autoSkillText.DOFade (1, aniDuration * 0.5f).SetEase(Ease.Unset));
		skillArrowAni.Append (autoSkillArrow.DOFade (0, aniDuration * 0.5f).SetEase(Ease.Unset));
		skillArrowAni.Insert (aniDuration * 0.5f, autoSkillText.DOFade (0, aniDuration * 0.5f).SetEase(Ease.Unset));
		skillArrowAni.AppendCallback (() => {
			// Each cycle is 10% shorter, down to 0.1 seconds, so the blinking speeds up.
			aniDuration *= 0.9f;
			if (aniDuration < 0.1f) {
				aniDuration = 0.1f;
			}
			BlinkAnimation();
		});
	}

	private void CheckClockAnimation(float newTime) {
		// The null check creates the effect only once; SetTime clears it at time over.
		if (newTime <= LEFTTIME_TOSTART_CLOCKANIMATION && shakeEffect == null) {
			shakeEffect = ClockShakeEffect.CreateEffect (clock, bar);
		}
	}
}
