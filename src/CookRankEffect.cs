/*
 * Shows a rank icon that rises, pops, shakes and fades, then destroys itself. CreateEffect
 * instantiates the prefab at a world position, and ShowEffect picks the sprite from the rank
 * number and runs the tween sequence.
 */
using UnityEngine;
using DG.Tweening;

	/// <summary>
	/// 調理評価(CookRank) 演出
	/// </summary>
public class CookRankEffect : MonoBehaviour
{
	int iconRank;

	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static CookRankEffect CreateEffect( enCookRank rank, Vector3 position )
	{
		CookRankEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load("Prefab/Effect/CookRankEffect") ) ).GetComponent<CookRankEffect>();
		effect.gameObject.transform.position	= position;
		effect.ShowEffect( rank );

		return effect;
	}

	private void ShowEffect( enCookRank rank )
	{
		// アセットバンドル化で直接Component取得が間に合わないので、変数経由
		iconRank = (int)rank;

		//!< アイコンをセット
		SpriteRenderer iconRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		// The enum value is formatted as two digits, so rank 3 loads CookRank03.
		iconRenderer.sprite = Resources.Load<Sprite>(string.Format( "Sprite/Effect/CookRank/CookRank{0:00}", iconRank ) );

		// The icon starts squashed to zero width. During the 0.75 s rise it widens to full scale
		// in 0.5 s, then shakes for 0.3 s. At 1.05 s a 0.1 s fade runs alongside a jump to double
		// size.
		transform.localScale = new Vector3(0f, 0.75f, 1f);

		//!< アクション設定
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append( this.transform.DOMoveY(transform.position.y + 0.7f, 0.75f) );
		mySequence.Insert( 0.0f, this.transform.DOScale(Vector3.one, 0.5f) );
		mySequence.Append( this.transform.DOShakeScale( 0.3f, 1f, 20, 20 ) );
		mySequence.Append( iconRenderer.DOFade( 0f, 0.1f ) );
		mySequence.Insert( 1.05f, this.transform.DOScale( new Vector3(2f, 2f, 2f), 0.1f ) );

		//!< 完了時に自分を削除
		mySequence.AppendCallback( () =>
		{
			Destroy( this.gameObject );
		});
	}
}
