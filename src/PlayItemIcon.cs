/*
 * Shows a play item as an icon with a value label, pops it in, flies it to a target and then
 * applies its effect. Create loads the prefab and calls Initiate, which copies the item's type and
 * value from the table. Both animations scale relative to the baseScale captured there, and the
 * move sequence ends by calling MoveDone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayItemIcon : MonoBehaviour {

	public Text displayText;

	private PlayItemIcon() {
	}
	
	private Image iconImage;
	/// <summary>
	/// A separate instance whose type and value are copied field by field from the table entry in
	/// Initiate.
	/// </summary>
	private PlayItemFunction function = new PlayItemFunction();
	private Vector3 baseScale = Vector3.one;

	public PlayItemFunction GetFunction() {
		return function;
	}

	public static PlayItemIcon Create(int itemIndex, GameObject parent) {
		var obj = GameObject.Instantiate(Resources.Load("Prefab/CoreGame/PlayUI/PlayItemIcon")) as GameObject;
		PlayItemIcon icon = obj.GetComponent<PlayItemIcon> ();
		icon.Initiate (itemIndex, parent);
		return icon;
	}

	public void Initiate(int itemIndex, GameObject parent) {
		iconImage = gameObject.GetComponent<Image> ();
		iconImage.sprite = YATAI.Common.LoadPlayItemIcon (itemIndex);
		iconImage.SetNativeSize ();
		// データ取得
		var playItem = YATAI.GET.TABLE().GetPlayItemTableData (itemIndex);
		// The type must be set before UpdateText below, because it picks the label format from it;
		// a value of 0 makes UpdateText destroy the icon.
		function.type = playItem.GetFunction().type;
		function.value = playItem.GetFunction().value;
		UpdateText (playItem.GetFunction().value);

		this.transform.SetParent (parent.transform);
		// This is read after reparenting, since SetParent keeps the world transform and may change
		// the local scale.
		baseScale = transform.localScale;
	}

	public void StartShowAnimation(float delay) {
		iconImage.DOFade (0f, 0f);
		displayText.DOFade (0f, 0f);
		this.transform.localScale = Vector3.zero;

		var seq = DOTween.Sequence ();
		seq.AppendInterval (delay);
		seq.Append (
			this.transform.DOScale (baseScale.x, 0.5f).SetEase(Ease.OutElastic)
		);
		// Inserted at time delay, so both fades run alongside the scale-in rather than after it.
		seq.Insert (delay, 
			iconImage.DOFade (1f, 0.5f).SetEase(Ease.OutElastic)
		);
		seq.Insert (delay, 
			displayText.DOFade (1f, 0.5f).SetEase(Ease.OutElastic)
		);
	}

	public void StartMoveAnimation(float delay, Vector3 targetPos) {
		var seq = DOTween.Sequence ();
		seq.AppendInterval (delay);
		seq.Append(
			this.transform.DOScale(baseScale * 1.4f, 0.45f)
		);
		seq.Append (
			this.transform.DOMove (targetPos, 0.35f).SetEase(Ease.InOutCubic)
		);
		seq.AppendInterval (0.15f);
		seq.Append (
			this.transform.DOScale (baseScale * 0.6f, 0.2f).SetEase(Ease.OutBounce)
		);
		// After the delay the steps take 0.45 + 0.35 + 0.15 + 0.2 = 1.15 seconds before MoveDone
		// runs.
		seq.AppendCallback(() => {MoveDone();});
	}

	public void MoveDone() {
		if (function.type == enPlayItemFunctionType.ADD_PLAY_TIME) {
			// Destroy takes effect at the end of the frame, so the position read on the next line
			// is still valid.
			Destroy (gameObject);
			TimeGetEffect.CreateEffect (gameObject.transform.position, function.value);
			// Passing the new total as both current and maximum time makes the gauge start full.
			YATAI.GET.COREGAME ().uiTimeGuage.Initiate (YATAI.GET.COREGAME ().GetRemainTime () + function.value, 
				YATAI.GET.COREGAME ().GetRemainTime () + function.value);
		} else if (function.type == enPlayItemFunctionType.ADD_SCORE) {
			this.displayText.fontSize += 5;
			// Yoyos forever between the 0.6 scale the move ended at and 0.7, so the icon keeps
			// pulsing where it landed.
			this.transform.DOScale (baseScale * 0.7f, 0.5f).SetLoops (-1, LoopType.Yoyo);
		} else if (function.type == enPlayItemFunctionType.PROTECT_FROM_TRICK) {
			this.displayText.fontSize += 20;
			this.transform.DOScale (baseScale * 0.7f, 0.5f).SetLoops (-1, LoopType.Yoyo);
		}
	}
		
	public void UpdateText(int newValue) {
		if (newValue == 0) {
			Destroy (gameObject);
			return;
		}
		var function = this.GetFunction ();
		if (function.type == enPlayItemFunctionType.ADD_PLAY_TIME) {
			this.displayText.text = string.Format ("{0}s", newValue);
		} else if(function.type == enPlayItemFunctionType.ADD_SCORE) {
			this.displayText.text = string.Format("{0}%", newValue);
		} else if(function.type == enPlayItemFunctionType.PROTECT_FROM_TRICK) {
			this.displayText.text = string.Format ("{0}", newValue);
		}
	}
}
