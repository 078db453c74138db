/*
 * Base class for tutorial animations. InitiateAnimation stores the controller and sets its wait
 * flag, which subclasses clear; disabling the object calls StopAllAnimation.
 */
using UnityEngine;

public abstract class TutorialAnimation : MonoBehaviour {
    protected TutorialUIController uiController;

    //全アニメーションを止める
    public abstract void StopAllAnimation();

    //アニメーションの再生
    public abstract void PlayAnimation();

    //UIコントローラ側から呼び出す
    //継承した側でOverrideできない（warning）のでこちらで呼び出し
    public void InitiateAnimation(TutorialUIController controller) {
        uiController = controller;
        uiController.IsWaitForAnimationEnd = true;
    }

    public void OnDisable() {
        StopAllAnimation();
    }
}
