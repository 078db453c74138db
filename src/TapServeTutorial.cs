/*
 * Plays a looping tutorial demo: a "tap" label pops in, a hand grows and slides onto the balloon,
 * presses it, and then the dish flies to the guest's mouth and vanishes. Start caches the
 * positions, text color and dish scale set in the scene, then PlayAnimation builds one DOTween
 * sequence. Its callbacks start each stage's own tweens, and the interval after each callback
 * makes the stages run back to back. Those stage tweens are not part of the sequence, so ResetAll
 * kills them per target and restores the cached values.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using YATAI;

public class TapServeTutorial : TutorialAnimation
{
    public Image hand;
    public Image plate;
    public Image dish;
    public Text tapText;
    public Image balloon;

    public Image guest;
    public GameObject guestMouth;

    Vector3 handPos;
    Vector3 dishPos;
    Color tapTextColor;
    float dishScale;

    /// <summary>
    /// Master timeline. One pass lasts 0.5 + 0.5 + 1 + 0.6 + 0.5 + 1 + 0.5 = 4.6 seconds, and it
    /// repeats forever.
    /// </summary>
    Sequence all;

    void Start()
    {
        handPos = hand.transform.localPosition;
        dishPos = dish.transform.localPosition;
        tapTextColor = tapText.color;
        dishScale = dish.transform.localScale.x;

        PlayAnimation();
    }

    public override void PlayAnimation()
    {
        // Tweens created after this ignore Time.timeScale, so the demo keeps running while the
        // game is paused; StopAllAnimation turns this default back off.
        DOTween.defaultTimeScaleIndependent = true;

        // Clears leftover stage tweens and restores the start pose in case a previous run stopped
        // objects mid-animation.
        ResetAll();

        float durShowTap = 0.5f;
        float durShowHand = 1f;
        float durMoveHandToTap = 0.6f;
        float durTapBalloon = 0.5f;
        float durAutoServe = 1f;

        all = DOTween.Sequence();

        all.AppendInterval(0.5f);

        // Each callback only starts tweens and returns at once; the interval appended after it is
        // what holds the next stage back for that stage's duration.
        all.AppendCallback(()=>ShowTap(durShowTap));
        all.AppendInterval(durShowTap);

        all.AppendCallback(()=>ShowHand(durShowHand));
        all.AppendInterval(durShowHand);

        all.AppendCallback(()=>MoveHandToTap(durMoveHandToTap));
        all.AppendInterval(durMoveHandToTap);

        all.AppendCallback(()=>TapBalloon(durTapBalloon));
        all.AppendInterval(durTapBalloon);

        all.AppendCallback(()=>AutoServe(durAutoServe));
        all.AppendInterval(durAutoServe);

        all.AppendInterval(0.5f);

        // Runs at the end of every pass: clears IsWaitForAnimationEnd on the inherited
        // uiController and puts every object back to its start pose for the next loop.
        all.AppendCallback(()=>
        {
            uiController.IsWaitForAnimationEnd = false;
            ResetAll();
        });

        all.SetLoops(-1);
    }

    void ResetAll()
    {
        // Passing false stops tweens where they are without jumping to their end values; the
        // fields are then set explicitly below.
        DOTween.Kill(hand.transform, false);
        DOTween.Kill(hand, false);

        hand.transform.localPosition = handPos;
        hand.transform.localScale = Vector3.one;
        hand.color = Color.white;
        hand.gameObject.SetActive(false);

        DOTween.Kill(dish.transform, false);
        DOTween.Kill(dish, false);

        dish.transform.localPosition = dishPos;
        dish.transform.localScale = Vector3.one * dishScale;
        dish.color = Color.white;
        dish.gameObject.SetActive(true);

        DOTween.Kill(tapText.transform, false);
        DOTween.Kill(tapText, false);
        tapText.gameObject.SetActive(false);
        tapText.transform.localScale = Vector3.one;
        tapText.color = tapTextColor;

        DOTween.Kill(balloon.transform, false);
        DOTween.Kill(balloon, false);
        balloon.transform.localScale = Vector3.one;
        balloon.color = Color.white;
        balloon.gameObject.SetActive(true);
    }

    public override void StopAllAnimation()
    {
        // Killing the sequence does not stop the stage tweens it started; ResetAll handles those.
        all.Pause();
        all.Kill();

        ResetAll();

        DOTween.defaultTimeScaleIndependent = false;
    }

    void ShowTap(float showTime)
    {
        tapText.gameObject.SetActive(true);
        tapText.transform.localScale = Vector3.zero;

        // The text fades in over the first half while its scale overshoots from zero to full size.
        // Once the scale finishes, it fades out over 0.5 s, so the fade-out overlaps the hand
        // stage.
        tapText.DOFade(1f, showTime * 0.5f);
        tapText.transform.DOScale(1f, showTime).SetEase(Ease.OutElastic).OnComplete(()=>
        {
            tapText.DOFade(0f, 0.5f).OnComplete(()=>tapText.gameObject.SetActive(false));
        });
    }

    void ShowHand(float showTime)
    {
        hand.transform.localPosition = handPos;
        hand.gameObject.SetActive(true);
        hand.transform.DOScale(1.4f, showTime).SetEase(Ease.OutElastic);
    }

    void MoveHandToTap(float showTime)
    {
        hand.transform.DOLocalMove(balloon.transform.localPosition, showTime).SetEase(Ease.InOutExpo);
    }

    void TapBalloon(float showTime)
    {
        balloon.DOColor(new Color(0.6f, 1f, 0.6f, 1f), showTime);
        balloon.transform.DOScale(1.1f, showTime);

        hand.DOColor(new Color(0.6f, 1f, 0.6f, 1f), showTime);
        // After the press, the balloon springs back in 0.2 s while the hand grows to 5x and fades
        // out. The hand is then deactivated until ShowHand turns it on in the next pass.
        hand.transform.DOScale(1.2f, showTime).OnComplete(()=>
        {
            balloon.DOColor(Color.white, 0.2f);
            balloon.transform.DOScale(1f, 0.2f);

            hand.color = Color.white;
            hand.transform.DOScale(5f, 0.2f);
            hand.DOFade(0f, 0.2f).OnComplete(()=>hand.gameObject.SetActive(false));
        });
    }

    void AutoServe(float showTime)
    {
        // DOMove works in world space, so the dish heads for the guest mouth's world position;
        // ResetAll restores it through the cached local position.
        dish.transform.DOMove(guestMouth.transform.position, showTime).SetEase(Ease.InOutExpo).OnComplete(()=>
        {
            dish.DOFade(0f, 0.2f);
            dish.transform.DOScale(0f, 0.2f);
        });
    }

    void GrabDish(float showTime)
    {
        hand.transform.DOLocalMove(dish.transform.localPosition, showTime * 0.5f).SetEase(Ease.InOutExpo).OnComplete(()=>
        {
            hand.DOColor(new Color(0.6f, 1f, 0.6f, 1f), showTime * 0.5f);
            hand.transform.DOScale(1.2f, showTime * 0.5f);

            dish.DOColor(new Color(0.6f, 1f, 0.6f, 1f), 0.2f);
            dish.transform.DOScale(1.2f * dishScale, 0.2f);
        });
    }
}
