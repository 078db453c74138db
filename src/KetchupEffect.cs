/*
 * Drops a ketchup splat sprite at a random spot near the world origin. It pops in after an
 * optional delay, then sags down, stretches vertically and fades over duration before destroying
 * itself.
 */
using UnityEngine;
using DG.Tweening;

public class KetchupEffect : MonoBehaviour
{
	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static KetchupEffect CreateEffect( int imageIndex, float duration, float delay = 0.0f, float baseScale = 1.0f )
	{
		// Index 3 picks at random: the integer Random.Range excludes its upper bound, so prefab 01
		// or 02 loads.
		imageIndex = ( imageIndex == 3 )? Random.Range( 1, 3 ) : imageIndex;
		KetchupEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load( string.Format( "Prefab/Effect/KetchupEffect{0:00}", imageIndex ) ) ) ).GetComponent<KetchupEffect>();
		effect.ShowEffect( duration, delay, baseScale );

		return effect;
	}

	private void ShowEffect( float duration, float delay, float baseScale )
	{
		SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();

		//!< ランダムな位置で初期化
		Vector3 pos = new Vector3(0f, 0f, 0);
		pos.x += Random.Range( -1.5f, 1.5f );
		// The float Random.Range accepts reversed bounds, so y lands between 0 and 4.
		pos.y += Random.Range( 4.0f, 0.0f );
		transform.position = pos;

		//!< ランダムな最大サイズ
		float randomSize = Random.Range(baseScale, baseScale * 1.2f);

		transform.localScale = Vector3.zero;

		//!< アクション設定
		Sequence mySequence = DOTween.Sequence();
		mySequence.AppendInterval( delay );
		// randomSize already scales with baseScale and is multiplied by it again here, so
		// baseScale 2 peaks at a scale of 4 to 4.8.
		mySequence.Append( transform.DOScale( randomSize * baseScale, 0.1f ).SetEase( Ease.OutBounce ) );
		mySequence.AppendCallback( () =>
			{
				//!< ゆるく落下する
				transform.DOMoveY( pos.y - 1f, duration ).SetEase(Ease.InQuad);

				transform.DOScaleY( randomSize * baseScale * 1.4f, duration ).SetEase(Ease.InQuad);
				//!< 垂れながらフェードアウトして消える。
				sr.DOFade( 0.0f, duration ).SetEase( Ease.InQuad ).OnComplete( () =>
				{
					Destroy( gameObject );
				});
		});
	}
}
