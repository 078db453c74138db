/*
 * Loops a tutorial demo of tapping the server to get a drink: a hand appears, moves onto the
 * server, a tap label pops up, the server is pressed and a cup grows in. Start records the
 * original position, scales and color so ResetAll can restore them. PlayAnimation builds one
 * DOTween sequence whose callbacks start each step's tweens, then clears the controller's wait
 * flag and resets before looping. StopAllAnimation kills the sequence and restores the global
 * DOTween setting.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DrinkTutorial : TutorialAnimation {
    public Image hand;
    public Image server;
    public Image drink;
    public Text tapText;

    /// <summary>
    /// Captured once in Start; ResetAll and ShowHand both return the hand here.
    /// </summary>
    Vector3 handPos;
    Color tapTextColor;

    /// <summary>
    /// Only the X scale is read, and resets and tap tweens apply it to all three axes.
    /// </summary>
    float serverScale;
    float drinkScale;

    Sequence all;

    void Start() {
        handPos = hand.transform.localPosition;
        tapTextColor = tapText.color;

        serverScale = server.transform.localScale.x;
        drinkScale = drink.transform.localScale.x;

        PlayAnimation();
    }

    public override void PlayAnimation() {
        // New tweens ignore Time.timeScale, so the demo plays even when the game's time scale is
        // zero; StopAllAnimation sets this back to false.
        DOTween.defaultTimeScaleIndependent = true;
        ResetAll();

        // Delay before holding
        float durShowTap = 0.5f;    //タップが現れる
        float durShowHand = 1f;    //手が現れる
        float durMoveHandToTap = 0.6f;  //タップへと移動
        float durTapServer = 0.5f;   //実際に指定
        float durShowDrink = 1f;     //ドリンクが現れる

        all = DOTween.Sequence();

        //Delay
        all.AppendInterval(0.5f);
        all.AppendCallback(() => {
            ShowHand(durShowHand);
        });
        all.AppendInterval(durShowHand);
        all.AppendCallback(() => {
            MoveHandToTap(durMoveHandToTap);
        });
        all.AppendInterval(durMoveHandToTap);
        all.AppendCallback(() => {
            ShowTap(durShowTap);
        }); 
        all.AppendInterval(durShowTap);
        all.AppendCallback(() => {
            TapServer(durTapServer);
        });
        all.AppendInterval(durTapServer);
        all.AppendCallback(() => {
            ShowDrink(durShowDrink);
        });
        all.AppendInterval(durShowDrink);
        all.AppendInterval(0.5f);
        all.AppendCallback(() => {
            // Runs at the end of every loop, so the controller's wait ends after the first full
            // pass.
            uiController.IsWaitForAnimationEnd = false;
            ResetAll();
        });

        // A value of -1 repeats forever, until StopAllAnimation kills the sequence.
        all.SetLoops(-1);
    }

    void ResetAll() {
        // Tweens target either the transform or the graphic, so both are killed; a leftover tween
        // would otherwise overwrite the restored values.
        DOTween.Kill(hand.transform);
        DOTween.Kill(hand);
        hand.transform.localPosition = handPos;
        hand.transform.localScale = Vector3.one;
        hand.color = Color.white;
        hand.gameObject.SetActive(false);

        DOTween.Kill(server.transform);
        DOTween.Kill(server);
        server.transform.localScale = Vector3.one * serverScale;
        server.color = Color.white;
        server.gameObject.SetActive(true);

        DOTween.Kill(drink.transform);
        DOTween.Kill(drink);
        drink.transform.localScale = Vector3.one * drinkScale;
        drink.color = Color.white;
        drink.gameObject.SetActive(false);

        DOTween.Kill(tapText.transform);
        DOTween.Kill(tapText);
        tapText.gameObject.SetActive(false);
        tapText.transform.localScale = Vector3.one;
        tapText.color = tapTextColor;
    }

    public override void StopAllAnimation() {
        all.Pause();
        all.Kill();
        ResetAll();
        DOTween.defaultTimeScaleIndependent = false;
    }

    //タップの表示
    void ShowTap(float showTime) {
        tapText.gameObject.SetActive(true);
        tapText.transform.localScale = Vector3.zero;
        // The fade-in takes half the time while the label scales up from zero. With 0.5 s, that is
        // a 0.25 s fade-in, then a 0.5 s fade-out and a hide.
        tapText.DOFade(1f, showTime * 0.5f);
        tapText.transform.DOScale(1, showTime).SetEase(Ease.OutElastic).OnComplete(() => {
            tapText.DOFade(0f, 0.5f).OnComplete(() => {
                tapText.gameObject.SetActive(false);
            });
        });
    }

    //手の表示
    void ShowHand(float showTime) {
        // Needed because MoveHandToTap left the hand on the server in the previous loop.
        hand.transform.localPosition = this.handPos;    //位置をリセット

        hand.gameObject.SetActive(true);
        hand.transform.DOScale(1.4f, showTime).SetEase(Ease.OutElastic);
    }

    //手をタップへ移動
    void MoveHandToTap(float showTime) {
        // localPosition is relative to the parent, so the hand lands on the server only if both
        // share a parent.
        hand.transform.DOLocalMove(server.transform.localPosition, showTime, false).SetEase(Ease.InOutExpo);
    }

    //タップする
    void TapServer(float showTime) {
        // For example, a serverScale of 0.8 grows to 0.88, then springs back over 0.2 s once the
        // hand's tween completes.
        server.transform.DOScale(1.1f * serverScale, showTime);
        hand.DOColor(new Color(0.6f, 1f, 0.6f, 1f), showTime);  //緑がかる
        hand.transform.DOScale(1.2f, showTime).OnComplete(() => {
            server.transform.DOScale(serverScale, 0.2f);
            hand.color = Color.white;
            hand.transform.DOScale(5f, 0.2f);
            hand.DOFade(0f, 0.2f).OnComplete(() => {
                hand.gameObject.SetActive(false);
            });
        });
    }

    //コップが現れる
    void ShowDrink(float showTime) {
        drink.gameObject.SetActive(true);
        drink.transform.localScale = Vector3.zero;
        drink.color = new Color(1f, 1f, 1f, 0.5f);

        // The cup grows for showTime minus 0.2, which is 0.8 s of 1 s, so the 0.2 s fade to opaque
        // ends within this step's slot.
        drink.transform.DOScale(drinkScale, showTime - 0.2f).SetEase(Ease.OutElastic).OnComplete(() => {
            drink.DOColor(Color.white, 0.2f);
        });
    }
}
