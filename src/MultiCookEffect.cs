/*
 * Flashes a multiplier badge, with its sprite chosen by cook count, at a world position. It scales
 * in, shakes, then shrinks and fades out together before destroying itself.
 */
using UnityEngine;
using DG.Tweening;

	/// <summary>
	/// Multi調理演出（x2, x3)
	/// </summary>
public class MultiCookEffect : MonoBehaviour
{
	int cookCount;

	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static MultiCookEffect CreateEffect( int _cookCount, Vector3 position )
	{
		MultiCookEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load("Prefab/Effect/MultiCookEffect") ) ).GetComponent<MultiCookEffect>();
		effect.gameObject.transform.position	= position;
		effect.ShowEffect( _cookCount );

		return effect;
	}

	private void ShowEffect( int _cookCount )
	{
		// アセットバンドル化で直接Component取得が間に合わないので、変数経由
		cookCount	= _cookCount;

		//!< アイコンをセット
		SpriteRenderer iconRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		// A count of 2 loads MultiCook02.
		iconRenderer.sprite = Resources.Load<Sprite>(string.Format( "Sprite/Effect/MultiCook/MultiCook{0:00}", cookCount ) );

		transform.localScale = new Vector3(0, 0, 1);

		//!< アクション設定
		Sequence mySequence = DOTween.Sequence();
		// 0 to 0.3 s grow from zero to full size, 0.3 to 0.6 s shake with 3 vibrations, 0.6 to 0.8
		// s shrink while the fade inserted at 0.6 s runs alongside.
		mySequence.Append( this.transform.DOScale(Vector3.one, 0.3f) );
		mySequence.Append( this.transform.DOShakeScale( 0.3f, 1f, 3, 90, false ) );
		mySequence.Append( this.transform.DOScale( Vector3.zero, 0.2f ) );
		mySequence.Insert( 0.6f, iconRenderer.DOFade( 0f, 0.2f ) );

		//!< 完了時に自分を削除
		mySequence.AppendCallback( () =>
		{
			Destroy( this.gameObject );
		});
	}
}
