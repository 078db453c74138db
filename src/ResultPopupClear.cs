/*
 * Builds and animates the stage-clear result popup. Create instantiates the prefab and calls
 * ShowPopup, which fills in the score, the next-star target and the reward icons from the current
 * game. It hides elements by zeroing their scales, then chains sequences that reveal them after
 * the panel drops in. The partial fill of the next, unearned star runs in Update once
 * SetFillAnimationParams has set the target image and end value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultPopupClear : BasePopup {

	public GameObject popupPanel;
	public GameObject chefPos;
	public Image stageClear;
	public Image[] starImages;
	public Image nextScore;
	public Text nextScoreText;
	public Text resultScoreText;
	public Image rewardPanel;
	public Text rewardText;
	public GameObject rewardPos;

	private ResultPopupClear() {
	}

	public static ResultPopupClear Create() {
		var obj = GameObject.Instantiate(Resources.Load("Prefab/CoreGame/PlayUI/ResultPopupClear")) as GameObject;
		ResultPopupClear popup = obj.GetComponent<ResultPopupClear> ();
		popup.ShowPopup ();
		return popup;
	}

	private Chef chef;

	private Image fillTarget;
	private float fillValue;
	private bool startFill;
	public float fillSpeed = 1.0f;
	/// <summary>
	/// Each frame adds deltaTime * fillSpeed to the fill until it reaches fillValue, then clamps
	/// and stops; with fillSpeed 1 and a start of 0, reaching 0.5 takes about half a second.
	/// </summary>
	void Update() {
		if (startFill && fillTarget != null) {
			fillTarget.fillAmount += Time.deltaTime * fillSpeed;
			if (fillValue <= fillTarget.fillAmount) {
				fillTarget.fillAmount = fillValue;
				startFill = false;
			}
		}
	}

	public override void ShowPopup() {
		// カメラの設定
		Canvas canvas = base.gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = Camera.main;

		// スコア表示
		var condition = YATAI.GET.COREGAME().GetStageData().GetClearCondition();
		// With fewer than 3 stars, the label sits on the first unearned star and shows its
		// threshold: with 1 star it uses starImages[1] and condition.value[1].
		if (YATAI.GET.COREGAME ().GetCurClearStar () < 3) {
			nextScore.transform.localPosition = starImages [YATAI.GET.COREGAME ().GetCurClearStar ()].transform.localPosition;
			nextScoreText.text = string.Format ("{0}", condition.value [YATAI.GET.COREGAME ().GetCurClearStar ()]);
		} else {
			nextScore.gameObject.SetActive (false);
		}
		resultScoreText.text = string.Format ("Score {0:n0}", YATAI.GET.COREGAME ().GetCurScore());

		// 初クリアかどうかで報酬を変更
		var isFirst = false;
		// A spot with no gained star yet counts as a first clear, so the first-clear reward list
		// is used.
		if (YATAI.GET.DATA ().GetSpotPlayData (YATAI.GET.COREGAME ().GetStageData ().GetSpotIndex ()).GetGainedStar () <= 0) {
			isFirst = true;
		}
		var rewardList = isFirst ? YATAI.GET.COREGAME ().GetStageData ().GetFirstRewardList () : YATAI.GET.COREGAME ().GetStageData ().GetRepeatRewardList ();
		float space = 75;
		// Icons are 75 apart and centred on rewardPos shifted right by 15: with 3 rewards, x runs
		// -60, 15, 90.
		float x = space * (rewardList.Count - 1) * -0.5f + 15;
		foreach (var reward in rewardList) {
			// スコア報酬作成
			var script = RewardIcon.Create (reward);
			script.transform.SetParent (rewardPanel.transform);
			script.transform.localScale = Vector3.one;
			script.transform.localPosition = new Vector3 (rewardPos.transform.localPosition.x + x, rewardPos.transform.localPosition.y, rewardPos.transform.localPosition.z);
			x += space;
		}

		chef = Chef.Create(DataManager.GetInstance().GetCurChef());
		chef.transform.SetParent(chefPos.transform);
		chef.transform.localPosition = Vector3.zero;
		chef.transform.localScale = Vector3.one;
		chef.SetSortingOrder(10, "PopupUI");
		chef.StartAnimation(ChefAniName.JOY[1], true, 1f, true);

		rewardPanel.transform.localScale = new Vector3(1, 0, 1);
		stageClear.transform.localScale = new Vector3 (0, 1, 0);
		resultScoreText.transform.localScale = new Vector3(1, 0, 0);
		nextScore.transform.localScale = new Vector3(0, 0, 0);
		SoundManager.GetInstance().PlaySE(UISEIndex.StageClear, BGMMode.Stop);

		// popupの出現アニメーション
		var showSeq = DOTween.Sequence ();
		// Moves to world Y 1.0; the rest of the reveal runs only after this one-second drop ends.
		showSeq.Append (popupPanel.transform.DOMoveY (1.0f, 1.0f).SetEase(Ease.OutBounce));
		showSeq.AppendCallback (() => {
			// スコア表示
			resultScoreText.transform.DOScaleY(1f, 0.3f).SetEase(Ease.OutElastic);
			// スター数値の表示
			for(int i = 1; i <= YATAI.GET.COREGAME().GetCurClearStar(); ++i)
			{
				var star = starImages[i-1];
				star.fillAmount = 1f;
				star.color = new Color(1f, 1f, 1f, 1f);
				star.transform.localScale = Vector3.zero;
				var seq = DOTween.Sequence();
				// Star i starts 0.5 * i + 0.5 seconds after the drop (1.0, 1.5 and 2.0 for three
				// stars), and its stamp sound plays when its shake begins.
				seq.AppendInterval(i * 0.5f + 0.5f);
				seq.Append(star.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce));
				seq.Append(
					star.transform.DOShakePosition(1.0f, 3, 20).OnStart(PlayStarSound)
				);
			}
			// 次のスター数まで
			if (starImages.Length > YATAI.GET.COREGAME ().GetCurClearStar ()) {
				var seq = DOTween.Sequence ();
				// Uses the delay of the next star slot, so the partial fill starts as if it were
				// the next star to appear.
				seq.AppendInterval (0.5f * (YATAI.GET.COREGAME ().GetCurClearStar () + 1) + 0.5f);
				seq.AppendCallback (() => {
					var star = starImages [YATAI.GET.COREGAME ().GetCurClearStar ()];
					SetFillAnimationParams (star, CalculateFillValue ());
					nextScore.transform.DOScale (1f, 0.3f).SetEase (Ease.OutElastic);
				});
			}

			var clearSeq = DOTween.Sequence ();
			// This starts 2.5 seconds after the drop, and the banner then scales in over one
			// second.
			clearSeq.AppendInterval (2.5f);
			clearSeq.Append (stageClear.transform.DOScale (1, 1).SetEase (Ease.OutElastic));
			clearSeq.AppendCallback (() => {
				// ステージクリア画像点滅
				var blinkSeq = DOTween.Sequence ();
				// The Y scale alternates in sign, growing in size and shrinking in duration, which
				// flips the panel before it settles at 1.
				blinkSeq.Append (rewardPanel.transform.DOScaleY(0.4f, 0.15f));
				blinkSeq.Append (rewardPanel.transform.DOScaleY(-0.5f, 0.14f));
				blinkSeq.Append (rewardPanel.transform.DOScaleY(0.6f, 0.13f));
				blinkSeq.Append (rewardPanel.transform.DOScaleY(-0.8f, 0.12f));
				blinkSeq.Append (rewardPanel.transform.DOScaleY(1, 0.11f));
				stageClear.transform.DOScale(1.05f, 1).SetEase(Ease.OutElastic).SetLoops(-1, LoopType.Yoyo);
			});
		});
		base.ShowPopup();
	}
		
	private void PlayStarSound() {
		SoundManager.GetInstance().PlaySE(UISEIndex.Stamp, BGMMode.KeepPlaying);
	}

	public override void ClosePopup() {
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		base.ClosePopup();
	}

	private float CalculateFillValue() {
		int score = YATAI.GET.COREGAME().GetCurScore();
		int star = YATAI.GET.COREGAME().GetCurClearStar();
		var condition = YATAI.GET.COREGAME().GetStageData().GetClearCondition();
		// Gives the fraction of the way from the last reached threshold to the next: thresholds
		// 1000 and 2000 with a score of 1500 give 0.5. It reads value[star-1] and value[star], so
		// it expects at least one star and fewer stars than thresholds.
		int lowerValue = condition.value[star-1];
		int	upperValue = condition.value[star];
		return (float)(score - lowerValue) / (upperValue - lowerValue);
	}

	private void SetFillAnimationParams(Image target, float value) {
		startFill = true;
		fillValue = value;
		fillTarget = target;
	}
}
