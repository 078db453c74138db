/*
 * Puts an arrow (or its parent, if parentRotation is set) at a local position and rotation. It
 * then shows the arrow and bobs it up and down forever. Inactivate kills the bob, moves the arrow
 * back to its local origin and hides it.
 */
using UnityEngine;
using DG.Tweening;

public class ArrowAnimation : MonoBehaviour 
{
	Tweener tweener;
	public float moveYValue = 20.0f;	//!< Y軸の移動量.
	public float duration = 0.2f;		//!< 移動時間.

	/// <summary>
	/// 矢印始動
	/// </summary>
	public void Activate( Vector2 position, Vector3 rotation, bool parentRotation = false )
	{
		Transform targetTransform = transform;
		if( parentRotation )
		{
			targetTransform = transform.parent;
		}

		targetTransform.localPosition = position;
		targetTransform.rotation = Quaternion.Euler( rotation );

		gameObject.SetActive( true );
		if( tweener != null )
		{
			tweener.Kill();
		}
		// This tween moves this object, not targetTransform, so with parentRotation it bobs inside
		// the parent's rotated frame. SetRelative swings it between y and y+20 in 0.2 s each way.
		tweener = transform.DOLocalMoveY( moveYValue, duration ).SetRelative().SetEase( Ease.Unset ).SetLoops( -1, LoopType.Yoyo );
	}

	/// <summary>
	/// 矢印停止
	/// </summary>
	public void Inactivate()
	{
		// If Activate never ran, tweener is still null, so the object keeps its position and
		// visibility.
		if( tweener != null )
		{
			tweener.Kill();
			transform.localPosition = Vector2.zero;
			gameObject.SetActive( false );
		}
	}
}
