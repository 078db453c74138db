/*
 * Creates a frying-pan trick that blocks the hand when it is swept over during gathering. Frypan
 * re-implements ITappableObject itself, so its three tap methods replace Trick's for interface
 * calls. OnTapOver triggers DoTrick, and OnTapExit releases the block once the tap leaves the pan.
 */
using DG.Tweening;
using UnityEngine;

public class Frypan : Trick, ITappableObject {
    public Frypan() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------
    public static Frypan Create(Vector3 pos) {
        string filePath = string.Format("Prefab/CoreGame/Trick/Frypan");
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        Frypan component = obj.GetComponent<Frypan>();
        component.gameObject.transform.position = pos;
        component.Initialize(1);
        // Set after Initialize and before DoFire so that entering the flying state applies 1.5 as
        // the resting scale. The pulse then runs between 1.5 and 2.0.
        component.baseScale = new Vector3(1.5f, 1.5f, 1.0f);
        component.DoFire();

        return component;
    }

    public void DoFire(float xForce = -999.0f, float yForce = -999.0f, float gravity = -999.0f) {
        base.DoFire(xForce, yForce, gravity);
        Tweener tweener = this.transform.DOScale(2.0f, 0.3f);
        tweener.SetLoops(-1, LoopType.Yoyo);
    }

    public override void DoTrick() {
        base.DoTrick();
        if (!isTrickActive) {
            return;
        }

        // Unlike the bomb and ketchup tricks, the pan is not destroyed here and keeps flying.
        YATAI.GET.COREGAME().GetHand().SetBlocked();
    }

    bool ITappableObject.OnTapOver(Hand hand) {
        if (YATAI.GET.COREGAME().GetHand().GetState() != enHandState.GATHERING) {
            return false;
        }
        if (curState != enTrickState.FLYING) {
            return false;
        }

        if (isImmune) {
            return false;
        }

        DoTrick();
        return true;
    }

    void ITappableObject.OnTapExit() {
        YATAI.GET.COREGAME().GetHand().ReleaseBlocked();
    }

    void ITappableObject.OnTappedUp() {
        // Nothing.
    }
}
