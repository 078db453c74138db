/*
 * Shows a popup with one coupon code that is generated once and then kept in the save data under a
 * fixed key. Create stores the callback, gate index and delay before calling ShowPopup, which
 * grows the panel in after the delay and fills in the code. The copy button puts the code on the
 * clipboard with a fading message. The download and code-entry buttons open a web page. Each of
 * these is logged with the gate index and the stored code. Closing shrinks the panel and only then
 * calls the base close and the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// クーポンポップアップクラス
/// </summary>
public class CouponPopup : BasePopup
{
    /* 定数 */
    const string downloadURLForAOS = "https://app.appsflyer.com/ANDROID_APP_ID_PLACEHOLDER?pid=cookpanic&c=cookpanic_AOS";
    const string downloadURLForIOS = "https://app.appsflyer.com/IOS_APP_ID_PLACEHOLDER?pid=cookpanic&c=cookpanic_iOS";
    const string inputCouponURL    = "https://apps.serialportal.example/cook/serialcodes";
    /// <summary>
    /// Save-data key for this popup's coupon; every read and write of the code goes through it.
    /// </summary>
    public  const string COUPON_CK2GATE1001 = "CK2Gate1001";

    /* 変数 */
    public GameObject popupPanel;
    public Text       couponNumber;
    public Button     copyButton;
    public Text       copyMessage;
    public Button     downloadButton;
    public Button     inputCouponButton;

    /// <summary>
    /// Called with gateIndex once the close animation has finished; a null callback is skipped.
    /// </summary>
    System.Action<int> closeCallback;
    int gateIndex;
    float showDelay;

    /// <summary>
    /// ポップアップ初期化
    /// </summary>
    public static CouponPopup Create(System.Action<int> closeCallback, int gateIndex, float showDelay = 0f)
    {
        // The fields must be set before ShowPopup runs, since it reads showDelay and
        // SetCouponNumber logs gateIndex.
        GameObject obj = Instantiate(Resources.Load("Prefab/MoreGame/CouponPopup")) as GameObject;
        CouponPopup popup = obj.GetComponent<CouponPopup>();
        popup.closeCallback = closeCallback;
        popup.gateIndex = gateIndex;
        popup.showDelay = showDelay;
        popup.ShowPopup();

        return popup;
    }

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    public override void ShowPopup()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.renderMode  = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        // The panel starts at scale zero; the sequence waits showDelay seconds and then scales to
        // 1 over 0.25 s with OutBack (overshoot 1.15).
        popupPanel.transform.localScale = Vector3.zero;

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(showDelay);
        seq.Append(popupPanel.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack, 1.15f));

        // The code is filled in at once, even while the panel is still at scale zero during the
        // delay.
        SetCouponNumber();

        YATAI.Common.SetLanguageText(this.copyMessage, "ClipboardCopyMessage");
        // The message text is set here but stays hidden until OnCopy shows it.
        copyMessage.gameObject.SetActive(false);

        SetSortingOrder(100, "PopupUI");
        base.ShowPopup();
    }

    /// <summary>
    /// クーポン番号を作成
    /// </summary>
    void SetCouponNumber()
    {
        // If a code is already saved, it is shown again, so each save data gets one code that is
        // reused on later opens.
        string couponNum = YATAI.GET.DATA().GetSaveData().GetCoupon(COUPON_CK2GATE1001);

        if (couponNum != null)
        {
            couponNumber.text = couponNum;
            return;
        }

        string[] couponList = { "cooksalt",  "cooksugar",    "cooksoysauce", "cookvinegar", "cookketchup", 
                                "cookmustard",  "cookmiso", "cookwasabi",   "cookherb",    "cookspice" };

        // The integer Random.Range excludes its upper bound, so with ten entries the index is 0 to
        // 9.
        couponNum = couponList[Random.Range(0, couponList.Length)];

        // The code is stored and saved before logging, and the logs read it back from the save
        // data.
        YATAI.GET.DATA().GetSaveData().SetCoupon(COUPON_CK2GATE1001, couponNum);
        couponNumber.text = couponNum;
        YATAI.GET.DATA().SaveSaveData();

        // "CouponGet" is logged only here, when a new code is first created.
        LogSender.GALogCK2Coupon(gateIndex, YATAI.GET.DATA().GetSaveData().GetCoupon(COUPON_CK2GATE1001), "CouponGet");
        LogSender.AFLogCK2Coupon(gateIndex, YATAI.GET.DATA().GetSaveData().GetCoupon(COUPON_CK2GATE1001), "CouponGet");
    }

    /// <summary>
    /// クーポンポップアップを閉じる 
    /// </summary>
    public override void ClosePopup()
    {
        // Shrinks to 0 over 0.25 s with InBack. The base close and the callback run only after the
        // tween ends.
        Sequence seq = DOTween.Sequence();
        seq.Append(popupPanel.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack, 1.15f));
        seq.AppendCallback(() =>
        {
            base.ClosePopup();

            if (closeCallback != null)
            {
                closeCallback.Invoke(gateIndex);
            }
        });
    }


    /// <summary>
    /// クーポン番号コピーボタン押下     
    /// </summary>
    public void OnCopy()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // The button stays disabled until the fade sequence ends, so repeated taps can't restart
        // it mid-way.
        copyButton.interactable = false;

        UniClipboard.SetText(couponNumber.text);

        copyMessage.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        // Alpha is set to 0 at once, then 1 s fade in, 1 s hold, 1 s fade out: the message is gone
        // about 3 s after the tap.
        seq.Append(copyMessage.DOFade(0f, 0f));
        seq.Append(copyMessage.DOFade(1f, 1f).SetEase(Ease.Unset));
        seq.AppendInterval(1.0f);
        seq.Append(copyMessage.DOFade(0f, 1f).SetEase(Ease.Unset));
        seq.AppendCallback(() =>
        {
            copyMessage.gameObject.SetActive(false);
            copyButton.interactable = true;
        });
    }

    /// <summary>
    /// ダウンロード画面へのリンク
    /// </summary>
    public void OnDownload()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // Any OS other than IOS gets the Android link. The link is chosen before the reachability
        // check.
        string url = YATAI.Common.GetOSType() == YATAI.enOSType.IOS ? downloadURLForIOS : downloadURLForAOS;           

        // ネットに繋がっていないときは次に進まない
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // The log is written only after the page was opened. An offline tap returns above and logs
        // nothing.
        Application.OpenURL(System.Uri.EscapeUriString(url));

        LogSender.GALogCK2Coupon(gateIndex, YATAI.GET.DATA().GetSaveData().GetCoupon(COUPON_CK2GATE1001), "Download");
        LogSender.AFLogCK2Coupon(gateIndex, YATAI.GET.DATA().GetSaveData().GetCoupon(COUPON_CK2GATE1001), "Download");
    }

    /// <summary>
    /// クーポンコード入力ボタン押下
    /// </summary>
    public void OnInputCoupon()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // ネットに繋がっていないときは次に進まない
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // As in OnDownload, the page opens and logs only when the network is reachable.
        Application.OpenURL(System.Uri.EscapeUriString(CouponPopup.inputCouponURL));

        LogSender.GALogCK2Coupon(gateIndex, YATAI.GET.DATA().GetSaveData().GetCoupon(COUPON_CK2GATE1001), "InputCoupon");
        LogSender.AFLogCK2Coupon(gateIndex, YATAI.GET.DATA().GetSaveData().GetCoupon(COUPON_CK2GATE1001), "InputCoupon");
    }
}
