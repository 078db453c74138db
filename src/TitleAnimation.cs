/*
 * Sways the object about its Z axis forever. StartAnimation records the local position and builds
 * a looping sequence of two 1.5 s eased rotations.
 */
using UnityEngine;
using DG.Tweening;

public class TitleAnimation : MonoBehaviour {
	
	private Vector3 originPos = Vector3.zero;
	
	public void StartAnimation() {
		originPos = transform.localPosition;
		
		StartEffect ();
	}
	
	void StartEffect(){
		float right		= -5;
		float left		= 5;
		float swingTime = 1.5f;
		Sequence mySequence = DOTween.Sequence();
		// LocalAxisAdd makes each step relative, so +5 and then -5 degrees brings the object back
		// to its starting angle every loop.
		mySequence.Append (transform.DOLocalRotate (new Vector3 (0, 0, left), swingTime, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine));
		mySequence.Append (transform.DOLocalRotate (new Vector3 (0, 0, right), swingTime, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine));
		mySequence.SetLoops (-1);
	}
}
