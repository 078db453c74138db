/*
 * Spawns a floating coin popup from a prefab at a world position. ShowEffect writes the amount and
 * tip texts and builds a rise-and-fade sequence that destroys the object at the end. CreateEffect
 * then forces every renderer onto the OverlayEffect layer at order 10.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// コインGET演出
/// </summary>
public class CoinGetEffect : MonoBehaviour
{
	public SpriteRenderer	icon;
	public TextMesh			amountText;
	public TextMesh			tipText;

	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static CoinGetEffect CreateEffect( Vector3 position, int coinAmount, float tipPercent = 0.0f )
	{
		CoinGetEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load( "Prefab/Effect/CoinGetEffect" ) ) ).GetComponent<CoinGetEffect>();
		effect.gameObject.transform.position = position;
		effect.ShowEffect( coinAmount, tipPercent );

		effect.SetSortingOrder( 10, "OverlayEffect" );

		return effect;
	}

	private void ShowEffect( int coinAmount, float tipPercent )
	{
		amountText.text = string.Format( "{0}", coinAmount );
		tipText.text = string.Format( "TIP {0}%", tipPercent );
		// A tip of zero or less hides the tip line, so only the icon and amount show.
		if( tipPercent <= 0.0f )
		{
			tipText.gameObject.SetActive( false );
		}

		Vector3 defPos = this.gameObject.transform.position;
		Sequence mySequence = DOTween.Sequence();
		// The popup rises 1.2 units over 1 s, and the coin sound plays when this tween starts. The
		// icon and amount fade out from 0.5 s to 1.0 s. The tip text has no fade of its own.
		mySequence.Append( this.transform.DOMoveY( defPos.y + 1.2f, 1.0f ).SetEase( Ease.OutExpo )
			.OnStart( () => PlayCoinSound() ) );
		mySequence.Insert( 0.5f, icon.DOFade( 0.0f, 0.5f ) );
		mySequence.Insert( 0.5f, amountText.GetComponent<MeshRenderer>().material.DOFade( 0.0f, 0.5f ) );

		//!< 完了時に自分を削除
		mySequence.AppendCallback( () =>
		{
			Destroy( this.gameObject );
		});
	}

	private void PlayCoinSound()
	{
		SoundManager.GetInstance().PlaySE( GameSE3Index.Coin );
	}


	public void SetSortingOrder( int order, string sortingLayerName = null )
	{
		// ソートレイヤー、時々間違いのが混ざるので、強制更新。
		if( sortingLayerName != null )
		{
			icon.sortingLayerName = sortingLayerName;
			amountText.GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
			tipText.GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
		}

		icon.sortingOrder = order;
		amountText.GetComponent<MeshRenderer>().sortingOrder = order;
		tipText.GetComponent<MeshRenderer>().sortingOrder = order;
	}
}
