/*
 * Repeats a shine sweep forever. After waiting delay seconds the object slides to local X moveX
 * over moveTime, snaps back to its Start position, and begins again.
 */
using UnityEngine;
using DG.Tweening;

public class HikaruEffect : MonoBehaviour {

	public float moveX		= 160f;
	public float delay		= 3.0f;
	public float moveTime	= 0.25f;

	private Vector3 originPos = Vector3.zero;

	// Use this for initialization
	void Start () {
		originPos = transform.localPosition;

		StartEffect ();
	}

	void StartEffect(){
		
		transform.DOLocalMoveX (moveX, moveTime).SetDelay (delay).OnComplete( ()=>{
			transform.localPosition = originPos;
			StartEffect();
		});
	}
}
