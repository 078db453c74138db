/*
 * Plays a looping tutorial animation: a hand drags a dish to a drop point while a balloon lights
 * up, then the dish flies into the guest's mouth and vanishes. PlayAnimation builds a DOTween
 * sequence whose callbacks trigger each step, and each step chains its own tweens. Start caches
 * the poses and colour that ResetAll restores at the end of each loop, so it must run first.
 * StopAllAnimation kills the sequence, resets everything and restores DOTween's time-scale
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ServeTutorial : TutorialAnimation
{
    public Image                   hand;
    public Image                   plate;
    public Image                   dish;
    public Text                    dragText;
    public Image                   balloon;
    public Image                   guest;
    public GameObject              guestMouth;
    public GameObject              dragPos;

    Vector3                        handPos;
    Vector3                        dishPos;
    Color                          dragTextColor;
    /// <summary>
    /// Only the x scale is kept, so ResetAll applies it to all three axes.
    /// </summary>
    float                          dishScale;

    Sequence                       all;

    void Start()
    {
        handPos      = hand.transform.localPosition;
        dishPos      = dish.transform.localPosition;
        dragTextColor     = dragText.color;
        dishScale         = dish.transform.localScale.x;

        PlayAnimation();
    }

    public override void PlayAnimation()
    {
        // Later tweens ignore Time.timeScale until StopAllAnimation turns this back off.
        DOTween.defaultTimeScaleIndependent = true;
        ResetAll();

        float durShowHand   = 1.0f;
        float durShowDrag   = 0.5f;
        float durGrabDish   = 1.0f;
        float durServeDish  = 1.0f;

        // The callbacks fire at 0.5 (drag text), 1.0 (hand), 2.0 (grab) and 3.0 (serve). The reset
        // runs at 4.5 s.
        all = DOTween.Sequence();
        all.AppendInterval(0.5f);
        all.AppendCallback(()=>{ ShowDrag(durShowDrag);});
        all.AppendInterval(durShowDrag);
        all.AppendCallback(()=>{ ShowHand(durShowHand); });
        all.AppendInterval(durShowHand);
        all.AppendCallback(()=>{ GrabDish(durGrabDish); });
        all.AppendInterval(durGrabDish);
        all.AppendCallback(()=>{ ServeDish(durServeDish); });
        all.AppendInterval(durServeDish);
        // The extra 0.5 s covers ServeDish's trailing tweens, which end at 4.4 s.
        all.AppendInterval(0.5f);
        all.AppendCallback(()=>{
            uiController.IsWaitForAnimationEnd = false;
            ResetAll();
        });

        all.SetLoops(-1);
    }

    void ResetAll()
    {
        DOTween.Kill(hand.transform, false);
        DOTween.Kill(hand, false);
        hand.transform.localPosition = handPos;
        hand.transform.localScale = Vector3.one;
        hand.color = Color.white;
        hand.gameObject.SetActive( false );

        DOTween.Kill(dish.transform, false);
        DOTween.Kill(dish, false);
        dish.transform.localPosition = dishPos;
        dish.transform.localScale = Vector3.one * dishScale;
        dish.color = Color.white;
        // The dish and balloon stay active between loops. ServeDish only fades and shrinks the
        // dish, so its colour and scale must be restored here.
        dish.gameObject.SetActive( true );

        DOTween.Kill(dragText.transform, false);
        DOTween.Kill(dragText, false);
        dragText.gameObject.SetActive( false );
        dragText.transform.localScale = Vector3.one;
        dragText.color = dragTextColor;

        DOTween.Kill(balloon.transform, false);
        DOTween.Kill(balloon, false);
        balloon.transform.localScale = Vector3.one;
        balloon.color = Color.white;
        balloon.gameObject.SetActive( true );
    }
    public override void StopAllAnimation()
    {
        all.Pause();
        all.Kill();
        ResetAll();

        DOTween.defaultTimeScaleIndependent = false;
    }

    void ShowHand(float showTime)
    {
        hand.transform.localPosition = handPos;
        hand.gameObject.SetActive(true);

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
    void GrabDish(float showTime)
    {
        // The hand eases to the dish over the first half of the slot, and only on arrival are both
        // tinted and enlarged.
        hand.transform.DOLocalMove(dish.transform.localPosition, 
                showTime * 0.5f, false).SetEase(Ease.InOutExpo).OnComplete(delegate{
            hand.DOColor(new Color(0.6f, 1.0f, 0.6f, 1.0f), showTime * 0.5f);
            hand.transform.DOScale(1.2f, showTime * 0.5f);
            dish.DOColor(new Color(0.6f, 1.0f, 0.6f, 1.0f), 0.2f);
            // The grab scale is relative to the cached scale. For example, a dishScale of 0.8
            // gives 0.96.
            dish.transform.DOScale(1.2f * dishScale, 0.2f);
        });
    }

    void ServeDish(float showTime)
    {
        Sequence sequ = DOTween.Sequence();
        // The balloon waits showTime - 0.2, which is 0.8 s here. Insert at that same time makes
        // its scale run alongside the tint, so both finish as the dish lands.
        sequ.AppendInterval(showTime - 0.2f);
        sequ
            .Append(
                balloon.DOColor(new Color(0.6f, 1.0f, 0.6f, 1.0f), 0.2f))
            .Insert(showTime - 0.2f,
                balloon.transform.DOScale(1.1f, 0.2f));

        // Moves in world space, since the drop point is given as a world position.
        hand.transform.DOMove(dragPos.transform.position, showTime, false).SetEase(Ease.InOutExpo);
        dish.transform.DOMove(dragPos.transform.position, showTime, false).SetEase(Ease.InOutExpo).OnComplete(delegate{

            // On arrival the balloon and dish return to normal, and the hand bursts away by
            // scaling to 5 while fading.
            balloon.DOColor(Color.white, 0.2f);
            balloon.transform.DOScale(1, 0.2f);
            dish.DOColor(Color.white, 0.2f);
            dish.transform.DOScale(dishScale, 0.2f);

            hand.color = Color.white;
            hand.transform.DOScale(5, 0.2f);
            hand.DOFade(0, 0.2f).OnComplete(delegate{
                hand.gameObject.SetActive(false);

                // The dish flies to the mouth only after the hand is hidden. It shrinks and fades
                // there, then stays active but invisible until ResetAll.
                dish.transform.DOMove(guestMouth.transform.position, 0.2f, false);
                dish.DOFade(0, 0.2f);
                dish.transform.DOScale(0, 0.2f);
            });
        });
    }
}
