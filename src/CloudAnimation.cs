/*
 * Gives the object an endless yoyo drift along local X, with a random offset and duration picked
 * on each enable.
 */
using UnityEngine;
using DG.Tweening;

public class CloudAnimation : MonoBehaviour {

    Tween anim;

    private void OnEnable() {
        // Skip if a drift is already running.
        if( anim != null ) return;

        Vector3 _pos = this.transform.localPosition;

        anim = this.transform.DOLocalMoveX( _pos.x + Random.Range( -0.15f, 0.15f ), Random.Range( 1.5f, 2.5f ) ).SetLoops( -1, LoopType.Yoyo );

    }

    private void OnDisable() {
        if( anim != null )anim.Kill();
        anim = null;
    }

}
