using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shield shown where a trick was blocked by the protection item: it pops up, stays a moment and
/// fades out.
/// </summary>
public class TrickShieldEffect : MonoBehaviour
{
	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static TrickShieldEffect CreateEffect( Vector3 position )
	{
		TrickShieldEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load( "Prefab/Effect/TrickShieldEffect" ) ) ).GetComponent<TrickShieldEffect>();
		effect.gameObject.transform.position = position;
		effect.ShowEffect();

		return effect;
	}

	private void ShowEffect()
	{
		transform.localScale = Vector3.zero;
		SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();

		Sequence mySequence = DOTween.Sequence();
		mySequence.Append( transform.DOScale( 1.0f, 0.2f ).SetEase( Ease.OutBack ) );
		mySequence.AppendInterval( 0.3f );
		mySequence.Append( sr.DOFade( 0.0f, 0.3f ) );
		mySequence.AppendCallback( () =>
		{
			Destroy( gameObject );
		});
	}
}
