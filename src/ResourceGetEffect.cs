/*
 * Shows a reward popup with an icon and an amount, optionally parented under a given object. It is
 * placed at a local position and shifted left by half its content width. It then rises by moveGap,
 * with an optional fanfare, and fades before destroying itself. SetSortingOrder puts both
 * renderers on one layer and order.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// リソース(報酬)GET演出
/// </summary>
public class ResourceGetEffect : MonoBehaviour
{
	public SpriteRenderer	icon;
	public TextMesh			amountText;
	private bool playFanfare;

	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static ResourceGetEffect CreateEffect( Vector3 localPosition, YATAI.Reward reward, GameObject parent, float moveGap, bool _playFanfare = true )
	{
		ResourceGetEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load( "Prefab/Effect/ResourceGetEffect" ) ) ).GetComponent<ResourceGetEffect>();
		effect.ShowEffect( localPosition, reward, parent, moveGap, _playFanfare );

		return effect;
	}

	private void ShowEffect( Vector3 localPosition, YATAI.Reward reward, GameObject parent, float moveGap, bool _playFanfare )
	{
		icon.sprite = YATAI.Common.LoadRewardIcon( reward );
		amountText.text = string.Format( "{0}", reward.amount );

		// AmountTextの幅は、amount文字数により変動
		float moveAdjust = (icon.GetComponent<Renderer>().bounds.size.x * 1.2f + amountText.GetComponent<Renderer>().bounds.size.x) * 0.5f;

		if ( parent != null ) {
			this.transform.SetParent( parent.transform );
		}
		// The local position is applied after reparenting, so it is relative to parent. The shift
		// is then done in world space, with Z forced to 0.
		transform.localPosition	= localPosition;
		Vector3 worldPosition = this.transform.position;
		this.transform.position	= new Vector3( worldPosition.x - moveAdjust, worldPosition.y, 0f );

		playFanfare = _playFanfare;

		//!< アクション設定
		Sequence mySequence = DOTween.Sequence();
		// The rise takes 1 s. Both fades start at 1.0 s and last 0.5 s, so the object is destroyed
		// at 1.5 s.
		mySequence.Append( this.transform.DOLocalMoveY( transform.localPosition.y + moveGap, 1.0f ).SetEase( Ease.OutExpo )
			.OnStart( () => PlaySound() ) );
		mySequence.Insert( 1.0f, icon.DOFade( 0.0f, 0.5f ) );
		mySequence.Insert( 1.0f, amountText.GetComponent<MeshRenderer>().material.DOFade( 0.0f, 0.5f ) );

		//!< 完了時に自分を削除
		mySequence.AppendCallback( () =>
		{
			Destroy( this.gameObject );
		});
	}

	/// <summary>
	/// サウンドの再生制御
	/// </summary>
	private void PlaySound()
	{
		// クックポイント/経験値などのファンファーレ音再生制御
		if ( playFanfare ) {
			// playFanfare is stored before the sequence is built, so this OnStart callback reads
			// the caller's choice.
			SoundManager.GetInstance().PlaySE( UISEIndex.Fanfare, BGMMode.Pause );
		}
	}


	public void SetSortingOrder( int order, string sortingLayerName = null )
	{
		// ソートレイヤー、時々間違いのが混ざるので、強制更新。
		if( sortingLayerName != null )
		{
			icon.sortingLayerName = sortingLayerName;
			amountText.GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
		}

		icon.sortingOrder = order;
		amountText.GetComponent<MeshRenderer>().sortingOrder = order;
	}

}
