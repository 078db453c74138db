/*
 * Base class for thrown hazards. It tracks a flying or destroyed state, loads per-index settings
 * from the trick table and handles being swept over by the hand. A subclass's Create calls
 * Initialize, then DoFire. DoTrick pays any score bonus and checks trick protection; if protection
 * applies, isTrickActive stays false, so subclasses return before their own effect. Subclass
 * DoFire methods hide this one rather than override it, so which one runs depends on the caller's
 * static type.
 */
using DG.Tweening;
using UnityEngine;

public class Trick : FlyingObject, ITappableObject {
    protected enTrickState curState;
    protected int trickIndex;
    protected SpriteRenderer spriteRenderer;
    protected Vector3 baseScale = Vector3.one;
    protected Collider2D collider2d;
    /// <summary>
    /// DoTrick sets this on each trigger. It is false from Initialize until the first trigger, and
    /// false after a shielded trigger.
    /// </summary>
    protected bool isTrickActive;

    public Trick() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------

    public int GetTrickIndex() {
        return trickIndex;
    }

    //=========================================================
    // 初期化
    //=========================================================
    protected void Initialize(int _index) {
        trickIndex = _index;
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        collider2d = this.gameObject.GetComponent<Collider2D>();

        // The index stored here also picks the score bonus later in DoTrick.
        timeScale = YATAI.GET.TABLE().GetTrickTableData(trickIndex).GetSlowScale();

        isTrickActive = false;
    }

    //=========================================================
    // 状態変更
    //=========================================================
    public void ChangeState(enTrickState newState) {
        // Same-state requests are ignored, so the FLYING reset does not run again when an
        // already-flying trick is fired. Any other state value is stored with no further action.
        if (curState == newState) {
            return;
        }
        curState = newState;
        switch (curState) {
            case enTrickState.FLYING: ChangeStateFLYING(); break;
            case enTrickState.DESTROY: ChangeStateDESTROY(); break;
        }
    }

    //=========================================================
    // STATEを変更する関数
    //=========================================================
    public void ChangeStateFLYING() {
        collider2d.enabled = true;
        this.transform.localScale = baseScale;
        spriteRenderer.color = Color.white;
        // Killing the transform's tweens clears leftover pulse or wobble tweens. Subclass DoFire
        // methods start their pulse only after this runs.
        DOTween.Kill(this.gameObject.transform);
    }

    public void ChangeStateDESTROY() {
        collider2d.enabled = false;
        Stop();
        spriteRenderer.color = Color.white;
        this.gameObject.transform.localScale = Vector3.one;
        DOTween.Kill(this.gameObject.transform);
        Sequence seq = DOTween.Sequence();
        // The rotation adds 3000 degrees about the world axis over 0.5 seconds. The scale-down and
        // fade are inserted at time 0 to run alongside it, and the object is destroyed only after
        // all three finish.
        seq.Append(this.gameObject.transform.DORotate(new Vector3(0f, 0f, 3000f), 0.5f, RotateMode.WorldAxisAdd));
        seq.Insert(0f, this.gameObject.transform.DOScale(0f, 0.5f));
        seq.Insert(0f, spriteRenderer.DOFade(0f, 0.5f));
        seq.AppendCallback(() => { Destroy(this.gameObject); });
    }

    public void DoFire(float xForce = -999.0f, float yForce = -999.0f, float gravity = -999.0f) {
        // The state changes before the launch so the collider is on and the scale reset when
        // movement begins.
        ChangeState(enTrickState.FLYING);
        base.DoFire(xForce, yForce, gravity);
    }

    public virtual void DoTrick() {
        BuffEffectManager manager = YATAI.GET.COREGAME().buffEffectManager;
        // The bonus is paid even when protection then cancels the trick.
        int bonus = manager.GetTrickScoreBonus(trickIndex);
        if (bonus > 0) {
            CoinGetEffect.CreateEffect(transform.position, bonus);
            YATAI.GET.COREGAME().AddScore(bonus, true);
        }

        // When protection applies, the shield effect plays and the icon is set to the current
        // protection count. The trick then spins away through ChangeStateDESTROY, which is called
        // directly and leaves curState as it was.
        isTrickActive = !manager.CheckTrickProtection();
        if (!isTrickActive) {
            TrickShieldEffect.CreateEffect(this.gameObject.transform.position);
            YATAI.GET.COREGAME().SetTrickShieldIconAmount(manager.GetTrickProtectionCount());
            ChangeStateDESTROY();
        }
    }

    bool ITappableObject.OnTapOver(Hand hand) {
        // Triggers only while the hand is gathering and the trick is flying and not immune.
        // Returning true tells the caller the tap was used.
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
        // Nothing.
    }

    void ITappableObject.OnTappedUp() {
        // Nothing.
    }
}
