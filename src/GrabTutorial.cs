/*
 * Plays a looping tutorial animation: two ingredient images arc into view, a hand is shown
 * grabbing them one after the other, and both then spin, shrink and fade into the dish.
 * PlayAnimation builds one master DOTween sequence whose callbacks start each step's tweens at
 * fixed times, and each step method then runs its own nested tweens. Start must run first, because
 * it caches the starting poses and text colours that ResetAll uses to put everything back.
 * ResetAll runs once before the sequence is built and again at the end of every loop.
 * StopAllAnimation kills the sequence and restores DOTween's global time-scale setting.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GrabTutorial : TutorialAnimation
{
    public Image                   ing1;
    public Image                   ing2;
    public Image                   hand;
    public Image                   plate;
    public Image                   dish;

    public Text                    tapText;
    public Text                    releaseText;
    public Text                    dragText;

    /// <summary>
    /// Starting local poses, captured once in Start, so that ResetAll can undo whatever the move,
    /// rotate and scale tweens left behind.
    /// </summary>
    Vector3                        ing1Pos;
    Quaternion                     ing1Rotation;
    Vector3                        ing2Pos;
    Quaternion                     ing2Rotation;
    Vector3                        handPos;

    /// <summary>
    /// The text colours from the scene are cached because the fade tweens change their alpha, and
    /// ResetAll restores these values rather than plain white.
    /// </summary>
    Color                          tapTextColor;
    Color                          dragTextColor;
    Color                          releaseTextColor;

    /// <summary>
    /// The master looping sequence is kept in a field so that StopAllAnimation can pause and kill
    /// it.
    /// </summary>
    Sequence                       all;

    void Start()
    {
        ing1Pos      = ing1.transform.localPosition;
        ing1Rotation = ing1.transform.localRotation;
        ing2Pos      = ing2.transform.localPosition;
        ing2Rotation = ing2.transform.localRotation;
        handPos      = hand.transform.localPosition;

        tapTextColor     = tapText.color;
        dragTextColor     = dragText.color;
        releaseTextColor = releaseText.color;

        PlayAnimation();
    }

    public override void PlayAnimation()
    {
        // Tweens created after this line ignore Time.timeScale, so the tutorial still plays while
        // the game is paused. StopAllAnimation sets it back to false.
        DOTween.defaultTimeScaleIndependent = true;
        ResetAll();

        // With these values the callbacks fire at 0.5 (fire), 1.0 (tap), 1.25 (hand), 2.25 (drag),
        // 2.5 (grab), 3.5 (release) and 3.75 (move), and the loop ends at 4.55 s. Drag comes
        // before grab even though the durations are declared in a different order.
        float durFireIng    = 0.5f;
        float durShowTap    = 0.25f;
        float durShowHand   = 1.0f;
        float durGrabIngs   = 1.0f;
        float durShowDrag   = 0.25f;
        float durShowRelease= 0.25f;
        float durMoveToPlate= 0.3f;

        // Each callback only starts tweens, and the interval after it just reserves time. Tweens
        // run on their own clock, so some outlast their slot: the spin in FireIngs lasts fireTime
        // * 10 = 5 s and is cut short by GrabIngs or ResetAll.
        all = DOTween.Sequence();
        all.AppendInterval(0.5f);
        all.AppendCallback(()=>{ FireIngs(durFireIng); });
        all.AppendInterval(durFireIng);
        all.AppendCallback(()=>{ ShowTap(durShowTap); });
        all.AppendInterval(durShowTap);
        all.AppendCallback(()=>{ ShowHand(durShowHand); });
        all.AppendInterval(durShowHand);
        all.AppendCallback(()=>{ ShowDrag(durShowDrag);});
        all.AppendInterval(durShowDrag);
        all.AppendCallback(()=>{ GrabIngs(durGrabIngs); });
        all.AppendInterval(durGrabIngs);
        all.AppendCallback(()=>{ ShowRelease(durShowRelease); });
        all.AppendInterval(durShowRelease);
        all.AppendCallback(()=>{ MoveToPlate(durMoveToPlate); });
        all.AppendInterval(durMoveToPlate);
        // This extra pause lets the staggered ing2 finish shrinking (4.40 s) before the reset at
        // 4.55 s.
        all.AppendInterval(0.5f);
        all.AppendCallback(()=>{
            uiController.IsWaitForAnimationEnd = false;
            ResetAll();
        });

        // Loops forever. Restarting the loop does not call PlayAnimation again, so the ResetAll in
        // the final callback is what clears each pass.
        all.SetLoops(-1);
    }

    void ResetAll()
    {
        // Passing false kills the tweens without jumping them to their end values, so the
        // assignments below are not overwritten afterwards.
        DOTween.Kill(ing1.transform, false);
        ing1.transform.localPosition = ing1Pos;
        ing1.transform.localRotation = ing1Rotation;
        ing1.color = Color.white;
        ing1.transform.localScale = Vector3.one;
        ing1.gameObject.SetActive(false);

        DOTween.Kill(ing2.transform, false);
        ing2.transform.localPosition = ing2Pos;
        ing2.transform.localRotation = ing2Rotation;
        ing2.color = Color.white;
        ing2.transform.localScale = Vector3.one;
        ing2.gameObject.SetActive(false);


        // Hand tweens target both the transform (move, scale) and the Image (colour, fade), so
        // each must be killed separately.
        DOTween.Kill(hand.transform, false);
        DOTween.Kill(hand, false);
        hand.transform.localPosition = handPos;
        hand.transform.localScale = Vector3.one;
        hand.color = Color.white;
        hand.gameObject.SetActive( false );

        DOTween.Kill(tapText.transform, false);
        DOTween.Kill(tapText,           false);
        tapText.gameObject.SetActive( false );
        tapText.transform.localScale = Vector3.one;
        tapText.color = tapTextColor;


        DOTween.Kill(dragText.transform, false);
        DOTween.Kill(dragText,           false);
        dragText.gameObject.SetActive( false );
        dragText.transform.localScale = Vector3.one;
        dragText.color = dragTextColor;


        DOTween.Kill(releaseText.transform, false);
        DOTween.Kill(releaseText,           false);
        releaseText.gameObject.SetActive( false );
        releaseText.transform.localScale = Vector3.one;
        releaseText.color = releaseTextColor;
    }
    public override void StopAllAnimation()
    {
        // Killing the master sequence does not stop tweens it has already started, which is why
        // ResetAll follows.
        all.Pause();
        all.Kill();
        ResetAll();

        DOTween.defaultTimeScaleIndependent = false;
    }

    void FireIngs(float fireTime)
    {
        ing1.gameObject.SetActive(true);
        ing2.gameObject.SetActive(true);

        // The blendable moves add onto each other on the same transform. The 170 up-and-back yoyo,
        // with two halves of fireTime * 0.5 each, rides on the sideways move, giving an arc whose
        // net offset is (-150, 150).
        ing1.transform.DOBlendableLocalMoveBy(
                new Vector3(-150, 150, 0), fireTime, false);
        ing1.transform.DOBlendableLocalMoveBy(
                new Vector3(0, 170, 0), fireTime * 0.5f, false)
                .SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
        // A 200-degree spin over 5 s keeps turning long after the arc ends.
        ing1.transform.DORotate(
                new Vector3(0, 0, 200), fireTime * 10, 
                RotateMode.LocalAxisAdd);

        ing2.transform.DOBlendableLocalMoveBy(
                new Vector3(100, 60, 0), fireTime, false);
        ing2.transform.DOBlendableLocalMoveBy(
                new Vector3(0, 120, 0), fireTime * 0.5f, false)
                .SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
        ing2.transform.DORotate(
                new Vector3(0, 0, -200), fireTime * 10, 
                RotateMode.LocalAxisAdd);
    }
    void ShowTap(float showTime)
    {
        tapText.gameObject.SetActive(true);
        // Starting from zero scale, the OutElastic ease makes the text overshoot and settle at 1
        // as a pop-in.
        tapText.transform.localScale = Vector3.zero;
        tapText.DOFade(1, showTime * 0.5f);
        tapText.transform.DOScale(1, showTime).
            SetEase(Ease.OutElastic).OnComplete(delegate{
            // The 0.5 s fade-out outlives the 0.25 s slot, so the text is still visible while the
            // next step starts.
            tapText.DOFade(0, 0.5f).OnComplete(delegate{
                tapText.gameObject.SetActive(false);
            });
        });
    }
    void ShowHand(float showTime)
    {
        hand.transform.localPosition = handPos;
        hand.gameObject.SetActive(true);

        // The green tint and the 1.4 scale stay on the hand until ShowRelease sets its colour back
        // to white.
        hand.DOColor(new Color(0.6f, 1.0f, 0.6f, 1.0f), showTime * 0.5f);
        hand.transform.DOScale(1.4f, showTime).
            SetEase(Ease.OutElastic);
    }
    void ShowDrag(float showTime)
    {
        dragText.gameObject.SetActive(true);
        dragText.transform.localScale = Vector3.zero;
        dragText.DOFade(1, showTime * 0.5f);
        dragText.transform.DOScale(1, showTime).
            SetEase(Ease.OutElastic).OnComplete(delegate{
            dragText.DOFade(0, 0.5f).OnComplete(delegate {
                dragText.gameObject.SetActive(false);
            });
        });
    }

    void GrabIngs(float time)
    {
        // The final gathering point is the hand's start position shifted 30 units right.
        Vector3 targetHandPos = handPos;
        targetHandPos.x += 30;

        // Each stage starts from the previous stage's OnComplete, and each takes time * 0.33.
        // Three stages take 0.99 s, which fits the 1.0 s slot.
        hand.transform.DOLocalMove(ing1.transform.localPosition, time * 0.33f, false).OnComplete(delegate{
            // A sequence holding only a callback runs that callback on its first update, right
            // after the hand arrives.
            var sequ = DOTween.Sequence();
            sequ.AppendCallback(delegate{

                // This stops ing1's leftover spin from FireIngs, so it travels with the hand
                // without rotating.
                DOTween.Kill(ing1.transform, false);
                ing1.transform.DOLocalMove(ing2.transform.localPosition, time * 0.33f, false);
                hand.transform.DOLocalMove(ing2.transform.localPosition, time * 0.33f, false).
                    OnComplete(delegate{
                    var sequ2 = DOTween.Sequence();
                    sequ2.AppendCallback(delegate{
                        // ing2's spin stops once the hand reaches it, and then all three move
                        // together.
                        DOTween.Kill(ing2.transform, false);
                        ing1.transform.DOLocalMove(targetHandPos, time * 0.33f, false);
                        ing2.transform.DOLocalMove(targetHandPos, time * 0.33f, false);
                        hand.transform.DOLocalMove(targetHandPos, time * 0.33f, false);
                    });
                });
            });
        });
    }

    void ShowRelease(float showTime)
    {
        releaseText.gameObject.SetActive(true);
        releaseText.transform.localScale = Vector3.zero;
        releaseText.DOFade(1, showTime * 0.5f);
        releaseText.transform.DOScale(1, showTime).
            SetEase(Ease.OutElastic).OnComplete(delegate{
            // The white reset clears the grab tint. Scaling the hand to 5 while fading it over 0.2
            // s makes it burst away.
            hand.color = Color.white;
            hand.transform.DOScale(5, 0.2f);
            hand.DOFade(0, 0.2f);
            // The hand is deactivated only here, 0.75 s after release starts, after its fade has
            // already finished.
            releaseText.DOFade(0, 0.5f).OnComplete(delegate {
                releaseText.gameObject.SetActive(false);
                hand.gameObject.SetActive(false);
            });
        });
    }

    void MoveToPlate(float time)
    {
        // These use world positions through DOMove, so the dish's world position is the target.
        ing1.transform.DOMove(dish.transform.position, time, false);
        ing1.transform.DORotate(new Vector3(0, 0, 1000), time, RotateMode.WorldAxisAdd).
                OnComplete(delegate{
                    // After arriving, the ingredient spins 3000 degrees in 0.25 s while shrinking
                    // and fading, then is hidden.
                    ing1.transform.DORotate(new Vector3(0, 0, 3000), 0.25f, RotateMode.WorldAxisAdd);
                    ing1.transform.DOScale(0, 0.25f);
                    ing1.DOFade(0, 0.25f).OnComplete(delegate{
                        ing1.gameObject.SetActive(false);
                    });
            });

        // Launching ing2 0.1 s later staggers its arrival behind ing1.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendCallback(delegate {
            ing2.transform.DOMove(dish.transform.position, time, false);

            ing2.transform.DORotate(new Vector3(0, 0, 1000), time, RotateMode.WorldAxisAdd).
                    OnComplete(delegate{
                        ing2.transform.DORotate(new Vector3(0, 0, 3000), 0.25f, RotateMode.WorldAxisAdd);
                        ing2.transform.DOScale(0, 0.25f);

                        ing2.DOFade(0, 0.25f).OnComplete(delegate{
                            ing2.gameObject.SetActive(false);
                        });
                });
        });
    }
}
