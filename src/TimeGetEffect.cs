/*
 * Shows a floating "+N" time gain. CreateEffect instantiates the prefab at a world position and
 * starts a one-second DOTween sequence that raises the object 1.2 units. The icon and text fade
 * out over the last half second. It then puts both renderers on the OverlayEffect sorting layer at
 * order 10, and the sequence destroys the object once it ends.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 時間GET演出: "+N" seconds rising from where the time was gained, then fading out.
/// </summary>
public class TimeGetEffect : MonoBehaviour
{
	public SpriteRenderer	icon;
	public TextMesh			amountText;

	public static TimeGetEffect CreateEffect( Vector3 position, float seconds )
	{
		TimeGetEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load( "Prefab/Effect/TimeGetEffect" ) ) ).GetComponent<TimeGetEffect>();
		effect.gameObject.transform.position = position;
		effect.ShowEffect( seconds );
		effect.SetSortingOrder( 10, "OverlayEffect" );

		return effect;
	}

	private void ShowEffect( float seconds )
	{
		// Whole seconds show without decimals ("+5"), others with one ("+1.5").
		amountText.text = string.Format( "+{0:0.#}", seconds );

		Vector3 defPos = this.gameObject.transform.position;
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append( this.transform.DOMoveY( defPos.y + 1.2f, 1.0f ).SetEase( Ease.OutExpo ) );
		mySequence.Insert( 0.5f, icon.DOFade( 0.0f, 0.5f ) );
		// TextMesh has no colour to tween here, so the fade goes through its MeshRenderer's
		// material, timed to end with the move at one second.
		mySequence.Insert( 0.5f, amountText.GetComponent<MeshRenderer>().material.DOFade( 0.0f, 0.5f ) );

		//!< 完了時に自分を削除
		mySequence.AppendCallback( () =>
		{
			Destroy( this.gameObject );
		});
	}

	public void SetSortingOrder( int order, string sortingLayerName )
	{
		icon.sortingLayerName = sortingLayerName;
		amountText.GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;

		icon.sortingOrder = order;
		amountText.GetComponent<MeshRenderer>().sortingOrder = order;
	}
}
