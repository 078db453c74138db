/*
 * Creates a spiky trick that stuns the hand when triggered and then wobbles before flying on.
 * DoTrick halts the object, flashes it red and pulses its scale. Once the pulse ends, it restores
 * the look and fires the object again, so it can keep drifting after stinging the player.
 */
using DG.Tweening;
using UnityEngine;

public class Harisenbon : Trick {
    public Harisenbon() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------
    public static Harisenbon Create(Vector3 pos) {
        string filePath = string.Format("Prefab/CoreGame/Trick/Harisenbon");
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        Harisenbon component = obj.GetComponent<Harisenbon>();
        component.gameObject.transform.position = pos;
        component.Initialize(3);
        component.DoFire();

        return component;
    }

    public void DoFire(float xForce = -999.0f, float yForce = -999.0f, float gravity = -999.0f) {
        base.DoFire(xForce, yForce, gravity);
        Tweener tweener = this.transform.DOScale(1.5f, 0.3f);
        tweener.SetLoops(-1, LoopType.Yoyo);
    }

    public override void DoTrick() {
        base.DoTrick();
        if (!isTrickActive) {
            return;
        }

        // 止まる
        Stop();
        DOTween.Kill(this.transform);
        // アニメーションでクルミンを挙動不審にする
        SpriteRenderer renderer = this.gameObject.GetComponent<SpriteRenderer>();
        // Three yoyo loops of 0.1 seconds end on an odd pass, so the sprite finishes tinted. The
        // scale tween, which lasts the same 0.3 seconds, sets it back to white in its completion
        // callback.
        Tweener colorTween = renderer.DOColor(new Color(1.0f, 0.0f, 0.0f, 0.5f), 0.1f).SetLoops(3, LoopType.Yoyo);
        colorTween.OnStart(PlaySE);
        Tweener scaleTween = this.transform.DOScale(1.5f, 0.1f).SetLoops(3, LoopType.Yoyo);
        scaleTween.OnComplete(() => {
            renderer.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // The manual reset is needed because curState is still FLYING here. DoFire's
            // ChangeState call therefore skips the reset in ChangeStateFLYING.
            this.transform.localScale = Vector3.one;
            DoFire();
        });
        // スタンさせる
        YATAI.GET.COREGAME().GetHand().SetStun(2.5f);
    }

    private void PlaySE() {
        SoundManager.GetInstance().PlaySE(GameSE1Index.Ouch);
    }
}
