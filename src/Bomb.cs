/*
 * Creates a bomb trick that flies with a pulsing scale and explodes at the hand when triggered.
 * Create loads the prefab, places it, initializes it with trick index 4 and fires it. DoTrick
 * first runs the base bonus and protection check. Only if the trick stays active does it spawn
 * explosions, shake the camera, blow the sprite up and destroy it.
 */
using DG.Tweening;
using UnityEngine;

public class Bomb : Trick {
    public Bomb() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------
    public static Bomb Create(Vector3 pos) {
        string filePath = string.Format("Prefab/CoreGame/Trick/Bomb");
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        Bomb component = obj.GetComponent<Bomb>();
        component.gameObject.transform.position = pos;
        component.Initialize(4);
        component.DoFire();

        return component;
    }

    public void DoFire(float xForce = -999.0f, float yForce = -999.0f, float gravity = -999.0f) {
        base.DoFire(xForce, yForce, gravity);
        // Started after base.DoFire because entering the flying state kills every tween on this
        // transform. The loop grows to scale 2.0 over 0.3 seconds and shrinks back, with no end.
        Tweener tweener = this.transform.DOScale(2.0f, 0.3f);
        tweener.SetLoops(-1, LoopType.Yoyo);
    }

    public override void DoTrick() {
        base.DoTrick();
        if (!isTrickActive) {
            return;
        }

        Vector3 pos = YATAI.GET.COREGAME().GetHand().transform.position;
        ExplodeEffect.CreateEffect(pos);
        for (int i = 1; i < 3; i++) {
            // The offsets add up because pos is changed in place, so the second extra explosion
            // drifts from the first, not from the hand. The extra explosions are delayed by 0.1
            // and 0.2 seconds.
            pos.x += UnityEngine.Random.Range(-0.5f, 0.5f);
            pos.y += UnityEngine.Random.Range(-0.5f, 0.5f);
            ExplodeEffect.CreateEffect(pos, i * 0.1f);
        }
        YATAI.GET.COREGAME().ShakeCamera(0.5f);

        // 爆弾本体のアニメ
        DOTween.Kill(this.transform);
        // The pulse loop has just been killed, so it cannot fight this 0.15-second scale-up to 10.
        this.transform.DOScale(10.0f, 0.15f).OnStart(PlaySE);
        spriteRenderer.DOFade(0.0f, 0.15f).OnComplete(() => {
            Destroy(this.gameObject);
            // お皿持ちを解除する
            YATAI.GET.COREGAME().ForceCancelGatheringState();
        });
    }

    private void PlaySE() {
        SoundManager.GetInstance().PlaySE(GameSE1Index.Bomb);
    }
}
