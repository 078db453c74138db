using UnityEngine;

/// <summary>
/// 対象のオブジェクトがアクティブになった時にアニメーションを再生し、
/// 非アクティブになった時にアニメーを停止して回転角度をリセットする。
/// </summary>
public class LoadingIndicator : MonoBehaviour 
{
	public RotateAnimation rotateAnimation;				// 回転アニメーション用オブジェ.
	public bool playOnEnable = true;					// オブジェクトがアクティブになった時に
														// アニメーションを再生するかどうか.
	void OnEnable()
	{
		// Only the start depends on playOnEnable; disabling always stops.
		if( playOnEnable )
		{
			StartLoadingIndicator(); 
		}
	}

	void OnDisable()
	{
		StopLoadingIndicator();
	}

	/// <summary>
	/// ローディングインディケーターの再生.
	/// </summary>
	public void StartLoadingIndicator()
	{
		rotateAnimation.Play();
	}

	/// <summary>
	/// ローディングインディケーターの停止.
	/// </summary>
	public void StopLoadingIndicator()
	{
		rotateAnimation.Stop();
		// RotateAnimation stops without going back, so the angle is reset here to leave the
		// indicator upright.
		transform.rotation = Quaternion.Euler( Vector3.zero );
	}
}
