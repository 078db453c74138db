/*
 * Plays a burst sprite at a world position after an optional delay, with a random spin and a
 * random peak size. It grows fast with a bounce and fades in, then shrinks and fades out, and the
 * object is destroyed at the end.
 */
using UnityEngine;
using DG.Tweening;

public class ExplodeEffect : MonoBehaviour
{
	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static ExplodeEffect CreateEffect( Vector3 position, float delay = 0.0f, float baseScale = 1.0f )
	{
		ExplodeEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load( "Prefab/Effect/ExplodeEffect" ) ) ).GetComponent<ExplodeEffect>();
		effect.gameObject.transform.position = position;
		effect.ShowEffect( delay, baseScale );

		return effect;
	}

	private void ShowEffect( float delay, float baseScale )
	{
		//!< ランダムな角度で初期化
		transform.rotation = Quaternion.Euler( 0, 0, Random.Range( 0.0f, 360.0f ) );
		transform.localScale = new Vector3( 0, 0, 0);

		//!< ランダムな最大サイズ
		float randomSize = Random.Range(2.5f, 3.0f);

		SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
		sr.color = new Color(1,1,1,0.5f);

		//!< アクション設定
		Sequence mySequence = DOTween.Sequence();
		mySequence.AppendInterval( delay );
		mySequence.Append( transform.DOScale( randomSize * baseScale, 0.15f ).SetEase( Ease.OutBounce ) );
		// The fade-in is inserted at delay rather than time zero, so it starts together with the
		// grow.
		mySequence.Insert( delay, sr.DOFade( 1.0f, 0.15f ) );
		// This runs once the grow ends at delay+0.15 s. The tweens it starts are outside the
		// sequence, and destruction waits for the fade. Example: size 2.8 with baseScale 1 peaks
		// at 2.8, then settles toward 2.24.
		mySequence.AppendCallback( () =>
		{
			//!< 少し縮小
			transform.DOScale( randomSize * baseScale * 0.8f, 0.3f ).SetEase( Ease.OutCubic );
			//!< 花火が萎んでいき、最後に消える。
			sr.DOFade( 0.0f, 0.3f ).SetEase( Ease.OutQuad ).OnComplete( () =>
				{
					Destroy( gameObject );
				});
		});
	}
}
