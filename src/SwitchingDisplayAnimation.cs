using UnityEngine;
using DG.Tweening;

public class SwitchingDisplayAnimation : MonoBehaviour {
	public GameObject[] targetList;

	private int currentTarget;

	public float delay		= 2.0f;
	public float flipSpeed	= 0.15f;

	// Use this for initialization
	public void StartAnimation () {
		// A loop already running is stopped, so only one loop runs.
		DOTween.Kill (this);
		foreach (GameObject target in targetList) {
			target.SetActive( false );
		}

		// The index is not reset, so calling this again resumes at the last shown target; an empty
		// list throws here.
		targetList [currentTarget].SetActive (true);
		SwitchingAnimation ();
	}

	public void SwitchingAnimation(){
		Sequence mySequence = DOTween.Sequence ().SetId (this);

		mySequence.AppendInterval (delay);
		// A flip squashes Y to 0, swaps to the next target in cycle order, then expands it from Y
		// 0 back to 1.
		mySequence.Append( targetList[ currentTarget ].transform.DOScaleY( 0, flipSpeed ).SetEase( Ease.OutElastic ) );
		mySequence.AppendCallback (()=>{
			targetList[ currentTarget ].SetActive(false);
			currentTarget = (currentTarget+1) % targetList.Length;
			targetList[ currentTarget ].SetActive(true);
			targetList[ currentTarget ].transform.localScale = new Vector3( 1, 0, 1);

			Sequence mySequence2 = DOTween.Sequence().SetId (this);
			mySequence2.Append( targetList[ currentTarget ].transform.DOScaleY( 1, flipSpeed ).SetEase( Ease.OutElastic ) );
			// The loop goes on through a new sequence each round, until StartAnimation or OnDestroy
			// kills it.
			mySequence2.AppendCallback( ()=>SwitchingAnimation() );
		});
	}

	void OnDestroy () {
		DOTween.Kill (this);
	}
}
