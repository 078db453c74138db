/*
 * Builds and animates the stage-failed result popup. ShowPopup, called from Create, shows the
 * score and the points still missing and sets the chef crying. It then hides the banner and texts
 * and reveals them in order once the panel has dropped in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultPopupFailed : BasePopup {

	public GameObject popupPanel;
	public GameObject chefPos;
	public Image stageFailed;
	public Text needText;
	public Text resultText;

	public ResultPopupFailed() {
	}
		
	public static ResultPopupFailed Create() {
		var obj = GameObject.Instantiate(Resources.Load("Prefab/CoreGame/PlayUI/ResultPopupFailed")) as GameObject;
		ResultPopupFailed popup = obj.GetComponent<ResultPopupFailed> ();
		popup.ShowPopup ();
		return popup;
	}

	private Chef chef;
	public override void ShowPopup() {
		// カメラの設定
		Canvas canvas = base.gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = Camera.main;

		// スコア表示
		var condition = YATAI.GET.COREGAME().GetStageData().GetClearCondition();
		// The points still needed for the first star: with value[0] at 1000 and a score of 750,
		// the text gets 250.
		YATAI.Common.SetLanguageText(needText, string.Format(YATAI.GET.TABLE().GetText("UIText_ClearFailed_More"), condition.value[0] - YATAI.GET.COREGAME().GetCurScore()), false, false);
		resultText.text = string.Format ("Score {0:n0}", YATAI.GET.COREGAME ().GetCurScore());

		chef = Chef.Create(DataManager.GetInstance().GetCurChef());
		chef.transform.SetParent(chefPos.transform);
		chef.transform.localPosition = Vector3.zero;
		chef.transform.localScale = Vector3.one;
		chef.SetSortingOrder(10, "PopupUI");
		chef.StartAnimation(ChefAniName.CRY[1], true, 1f, true);


		stageFailed.transform.localScale = new Vector3 (0, 1, 0);
		resultText.transform.localScale = new Vector3(1, 0, 0);
		needText.DOFade(0f, 0f);

		// popupの出現アニメーション
		var showSeq = DOTween.Sequence ();
		showSeq.Append (popupPanel.transform.DOMoveY (1f, 1f).SetEase(Ease.OutBounce));
		showSeq.AppendCallback (() => {
			var retrySeq = DOTween.Sequence();
			retrySeq.AppendInterval(0.5f);
			retrySeq.Append(resultText.transform.DOScaleY(1f, 0.3f).SetEase(Ease.OutElastic));
			retrySeq.AppendInterval(0.5f);
			retrySeq.Append (stageFailed.transform.DOScale (1, 1).SetEase(Ease.OutElastic));
			// Inserted at 1 second, so the fade runs from 1.0 to 2.0 s, alongside the text
			// scale-in (0.5 to 0.8 s) and the banner scale-in (1.3 to 2.3 s). The sound and the
			// endless shake start at 2.3 s after the drop.
			retrySeq.Insert (1f, needText.DOFade (1f, 1f).SetEase(Ease.OutElastic));
			retrySeq.AppendCallback (() => {
				SoundManager.GetInstance().PlaySE(UISEIndex.StageFailed, BGMMode.Stop);
				stageFailed.transform.DOShakePosition(1.0f, 3, 30, 90, false, false).SetLoops(-1);
			});
		});
		base.ShowPopup();
	}

	public override void ClosePopup() {
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		base.ClosePopup();
	}
}
