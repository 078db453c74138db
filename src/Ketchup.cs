/*
 * Creates a ketchup-bottle trick, index 2, that splashes the screen when triggered. It has no
 * DoFire of its own, so it flies without a pulsing scale. Once the base check leaves it active,
 * DoTrick spawns three splashes, shakes the camera and bursts the bottle before destroying it.
 */
using DG.Tweening;
using UnityEngine;

public class Ketchup : Trick {
    public Ketchup() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------
    public static Ketchup Create(Vector3 pos) {
        string filePath = string.Format("Prefab/CoreGame/Trick/Ketchup");
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        Ketchup component = obj.GetComponent<Ketchup>();
        component.gameObject.transform.position = pos;
        component.Initialize(2);
        component.DoFire();

        return component;
    }

    public override void DoTrick() {
        base.DoTrick();
        if (!isTrickActive) {
            return;
        }

        for (int i = 0; i < 3; i++) {
            // The splashes get first arguments 1, 2 and 3 and delays of 0, 0.1 and 0.2 seconds.
            // The 6.0 is passed to each one unchanged.
            KetchupEffect.CreateEffect(i + 1, 6.0f, i * 0.1f);
        }
        YATAI.GET.COREGAME().ShakeCamera(0.5f);

        // ケチャップ本体のアニメ
        this.transform.DOScale(10.0f, 0.15f).OnStart(PlaySE);
        spriteRenderer.DOFade(0.0f, 0.15f).OnComplete(()=> { Destroy(this.gameObject); });
    }

    private void PlaySE() {
        SoundManager.GetInstance().PlaySE(GameSE1Index.Bottle);
    }
}
