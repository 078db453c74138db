/*
 * Spins the object clockwise one full turn every animDuration seconds, looping until Stop kills
 * the tween. The kill callback clears the playing flag, so Play works again afterwards.
 */
using UnityEngine;
using DG.Tweening;

public class RotateAnimation : MonoBehaviour
{

	public bool		starAnimationAtStart = false;				//!< 最初からアニメーションを再生しているかどうか.
	public float	animDuration = 1.5f;						//!< アニメーションの再生時間.
	private bool	isRotateAnimPlaying;						//!< このアニメーションが再生しているかどうか.
	private Tweener	tweener;

	public void Start()
	{
		if( starAnimationAtStart )
		{
			Play();
		}
	}

	public void Play()
	{
		// While spinning, repeated Play calls return here, so no second tween stacks on the same
		// transform.
		if( isRotateAnimPlaying )
		{
			return;
		}
		isRotateAnimPlaying = true;

		tweener = transform.gameObject.transform.DORotate( new Vector3( 0, 0, -360.0f ), animDuration, RotateMode.FastBeyond360 )
			.OnStart( () =>
			{
				isRotateAnimPlaying = true;
			})
			.OnKill( () =>
			{
				isRotateAnimPlaying = false;
			})
			.SetLoops(-1, LoopType.Restart).SetEase (Ease.Linear);
	}

	public void Stop()
	{
		if( tweener != null )
		{			
			// Killing clears the playing flag, so the next Play builds a new tween.
			tweener.Kill();
		}
	}
}
