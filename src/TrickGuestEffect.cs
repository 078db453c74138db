/*
 * Plays a short overlay in which a guest's Spine skeleton slides in, shakes its exclamation mark
 * and slides out again. Create instantiates the prefab, and ShowEffect builds the skeleton and
 * plays the trick sound. ShowEffect then runs a sequence that destroys the object at its end.
 */
using Spine;
using DG.Tweening;
using UnityEngine;

public class TrickGuestEffect : SpineObject {
    public SpriteRenderer bikkuriMark;

    private int guestIndex;

    private TrickGuestEffect() {
    }

    public static TrickGuestEffect Create(int _guestIndex) {
        string filePath = string.Format("Prefab/Effect/TrickGuestEffect");
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        TrickGuestEffect component = obj.GetComponent<TrickGuestEffect>();
        component.ShowEffect(_guestIndex);

        return component;
    }

    private void ShowEffect(int _guestIndex) {
        guestIndex = _guestIndex;
        // The index is zero-padded to three digits, so guest 7 loads GuestSA007.
        string skelAniName = string.Format("Prefab/CoreGame/SkeletonAnimation/GuestSA{0:000}", guestIndex);
        Initiate(skelAniName);
        skelAni.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
        // The guest skeleton's own collider is disabled for this overlay copy.
        skelAni.gameObject.GetComponent<Collider2D>().enabled = false;
        transform.position = new Vector3(4.4700003f, -6.55f, 1);
        SetSortingOrder(10, "OverlayEffect");

        SoundManager.GetInstance().PlaySE(GameSE1Index.Trick);
        StartAnimation(GuestAniName.EAT[1], true, 1.0f, true);
        // ゲストが飛び出すアニメ
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMoveX(2.47f, 0.15f));
        // bikkuriMark must reference a sprite, because the sequence shakes it for 0.5 seconds
        // after the 0.15-second slide-in.
        seq.Append(bikkuriMark.transform.DOShakePosition(0.5f, 0.15f, 60, 90f, false, false));
        seq.AppendCallback(() => {
            transform.DOMoveX(6.0f, 0.15f).OnComplete(()=> {
                Destroy(this.gameObject);
            });
        });
    }
}
