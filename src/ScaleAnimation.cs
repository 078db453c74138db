/*
 * Pulses the object's scale up to maxScaleUpSize and back, taking animDuration each way, until
 * Stop kills the tween. The kill callback clears the playing flag.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleAnimation : MonoBehaviour {

	public bool		starAnimationAtStart = false;				//!< 最初からアニメーションを再生しているかどうか.
	public float	animDuration = 0.3f;						//!< 拡大回数あたりにかかる再生時間.
	public float 	maxScaleUpSize = 1.5f;						//!< 最大の拡大サイズ.
	private bool	isScaleAnimPlaying;							//!< このアニメーションが再生しているかどうか.
	private Tweener	tweener;							

	public void Start()
	{
		if( starAnimationAtStart )
		{
			Play();
		}
	}

	/// <summary>
	///  アニメーションの初期化.
	/// </summary>
	public void Init()
	{
		// Init kills any pulse, clears the flag and restores unit scale, so a later Play starts
		// from size 1. Stop alone leaves the scale wherever the pulse was.
		Stop ();
		isScaleAnimPlaying = false;
		transform.localScale = Vector3.one;
	}
		
	/// <summary>
	/// 再生.
	/// </summary>
	public void Play()
	{		
		if( isScaleAnimPlaying )
		{
			return;
		}
		isScaleAnimPlaying = true;

		tweener = transform.gameObject.transform.DOScale( maxScaleUpSize, animDuration)
			.OnStart( () =>
			{
				isScaleAnimPlaying = true;
			})
			.OnKill( () =>
			{
				isScaleAnimPlaying = false;
			})
			.SetLoops(-1, LoopType.Yoyo).SetEase (Ease.Unset);
	}

	/// <summary>
	/// 停止.
	/// </summary>
	public void Stop()
	{
		if( tweener != null )
		{			
			tweener.Kill();
		}
	}

}
