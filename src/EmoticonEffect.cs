/*
 * Pops an emoticon sprite chosen by step at a world position. It enlarges, shakes and shrinks
 * away, then destroys itself. CreateEffect sets iconStep before ShowEffect reads it.
 */
using UnityEngine;
using DG.Tweening;

	/// <summary>
	/// エモーティコンエフェクト
	/// </summary>
public class EmoticonEffect : MonoBehaviour
{
	int iconStep;

	/// <summary>
	/// エフェクト生成関数
	/// </summary>
	public static GameObject CreateEffect( int step, Vector3 position )
	{
		EmoticonEffect effect = ((GameObject)GameObject.Instantiate( Resources.Load("Prefab/Effect/EmoticonEffect") ) ).GetComponent<EmoticonEffect>();
		effect.iconStep					= step;
		effect.gameObject.transform.position	= position;
		effect.ShowEffect();

		return effect.gameObject;
	}

	private void ShowEffect()
	{
		//!< アイコンをセット
		SpriteRenderer iconRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		// Step 5 loads Emoticon05. The renderer sits on this object, so the final shrink below
		// scales the whole effect.
		iconRenderer.sprite = Resources.Load<Sprite>(string.Format( "Sprite/Effect/Emoticon/Emoticon{0:00}", iconStep ) );

		transform.localScale = new Vector3(1f, 1f, 1f);

		//!< アクション設定
		Sequence mySequence = DOTween.Sequence();
		// Timeline: 0 to 0.4 s rise 0.1 units while growing to 1.5x, 0.4 to 1.0 s shake, 1.0 to
		// 1.1 s shrink to zero, then destroy.
		mySequence.Append( this.transform.DOMoveY(transform.position.y + 0.1f, 0.4f) );
		mySequence.Insert( 0.0f, this.transform.DOScale( new Vector3(1.5f, 1.5f, 1.5f), 0.4f) );
		mySequence.Append( this.transform.DOShakeScale( 0.6f, 1f, 20, 20) );
		mySequence.Append( iconRenderer.transform.DOScale(Vector3.zero, 0.1f) );

		//!< 完了時に自分を削除
		mySequence.AppendCallback( () =>
		{
			Destroy( this.gameObject );
		});
	}
}
