using UnityEngine;
using DG.Tweening;

/// <summary>
/// ふわふわ animation
/// </summary>
public class FlyAnimation : MonoBehaviour {
	[SerializeField]
	private	float	endValue	= 40.0f;
	[SerializeField]
	private float	duration	= 1.0f;
	public	bool	restartAnimation;

	private	Vector2	defaultPosition;

	// Use this for initialization
	void Start ()
	{
		defaultPosition	= this.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Start records the rest position, so the restart can move back to it before a new loop
		// begins.
		if( restartAnimation )
		{
			this.transform.localPosition	= defaultPosition;
			restartAnimation				= false;

			StartAnimation();
		}
	}

	/// <summary>
	/// animation 再生
	/// </summary>
	public void StartAnimation()
	{
		// Any earlier tween on this transform is killed first; otherwise two loops would drive the
		// same Y.
		this.transform.DOKill();

		this.transform.DOLocalMoveY( this.transform.localPosition.y + endValue, duration ).SetEase( Ease.Linear ).SetLoops( -1, LoopType.Yoyo );
	}

	/// <summary>
	/// 目標値設定
	/// </summary>
	public void SetEndValue( float value )
	{
		// A restart is flagged only when the value actually changes, and it runs on the next
		// Update.
		if( !restartAnimation )
		{
			if( endValue != value )
			{
				restartAnimation	= true;
			}
		}

		endValue = value;
	}

	/// <summary>
	/// 実行時間設定
	/// </summary>
	public void SetDuration( float value )
	{
		if( !restartAnimation )
		{
			if( duration != value )
			{
				restartAnimation	= true;
			}
		}

		duration = value;
	}
}
