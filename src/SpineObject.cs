/*
 * Wraps a Spine skeleton prefab as a child object and drives its animation, sorting order, colour
 * and fade. Initiate must run first, because every other method uses the SkeletonAnimation or
 * MeshRenderer it caches. Calling Initiate again replaces the skeleton. Waiter and
 * TrickGuestEffect build the resource path, call Initiate, then use StartAnimation together with
 * DOTween sequences.
 */
using Spine;
using Spine.Unity;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class SpineObject : MonoBehaviour {
    protected string curAnimation;
    protected Spine.Unity.SkeletonAnimation skelAni;
    protected MeshRenderer meshRenderer;
    protected GameObject spineData;
    protected TweenerCore<float, float, FloatOptions> fadeTween;

    public SpineObject() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------
    public void Initiate(string skelAniName) {
        if (spineData != null) {
            Destroy(spineData);
            // The previous skeleton is destroyed and unused assets are unloaded before the new one
            // loads, so repeated calls do not stack child skeletons.
            Resources.UnloadUnusedAssets();
        }
        spineData = (GameObject)Instantiate(Resources.Load(skelAniName));
        spineData.name = "SpineData";
        spineData.transform.SetParent(this.gameObject.transform);
        spineData.transform.localPosition = Vector3.zero;
        skelAni = spineData.GetComponent<SkeletonAnimation>();
        meshRenderer = spineData.GetComponent<MeshRenderer>();
    }

    public void StartAnimation(string aniName, bool loop = true, float speed = 1.0f, bool reset = true) {
        // A request for the animation already playing is ignored, even if loop or speed differ.
        // StopCurrentAnimation clears the name so the same animation can start again.
        if (aniName == curAnimation) {
            return;
        }
        if (reset) {
            // With reset, the skeleton is re-initialized and track 0 is emptied before the new
            // animation is set.
            skelAni.Initialize(true);
            skelAni.state.ClearTrack(0);
        }
        Spine.TrackEntry track = skelAni.state.SetAnimation(0, aniName, loop);
        track.timeScale = speed;
        curAnimation = aniName;
    }

    public void StopCurrentAnimation() {
        skelAni.state.ClearTrack(0);
        curAnimation = null;
    }

    public void SetSortingOrder(int order, string sortingLayerName = null) {
        // A null layer name keeps the current sorting layer and changes only the order.
        if (sortingLayerName != null) {
            meshRenderer.sortingLayerName = sortingLayerName;
        }
        meshRenderer.sortingOrder = order;
    }

    public void SetColor(Color newColor) {
        skelAni.skeleton.SetColor(newColor);
    }

    public void DOTweenFade(float target, float duration, TweenCallback callback) {
        // 色
        fadeTween = DOTween.To(() => {
            return skelAni.skeleton.A;
        }
        , (float x) => {
            skelAni.skeleton.A = x;
        }
        , target, duration).SetEase(Ease.OutSine).OnComplete(callback);
    }

    public void DestroySelf() {
        // Killing the fade first stops its setter from writing to the skeleton once the object is
        // destroyed.
        if (fadeTween != null) {
            fadeTween.Kill();
        }
        Destroy(this.gameObject);
    }
}
