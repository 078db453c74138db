/*
 * Shows a cross-promotion popup for one MoreGameListData entry, with an image or a movie thumbnail
 * and a download button. Create stores the entry, the callback and the delay, then ShowPopup
 * resets the widgets and decides whether the entry is a movie or an image. It hides the button
 * when this platform's link is null, loads the picture, and logs an impression. Online entries
 * take their picture from MoreGameManager's cache or an async download, and offline entries take
 * it from Resources. While the loading indicator is active, both buttons ignore taps. A movie tap
 * blocks input, stops BGM, plays the movie in landscape, then restores portrait, logs the view and
 * unblocks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// クロスプロモーションポップアップ
/// </summary>
public class InterstitialPopup : BasePopup
{
    /*
    ----------------------------------------------------------------------------------------------
     *		enum
     *--------------------------------------------------------------------------------------------*/
    enum enTargetType
    {
        /// <summary>
        /// NONE is the default value of the dataType field until DecideTargetType sets it.
        /// </summary>
        NONE,
        IMAGE,
        MOVIE,
    };

    /*
    ----------------------------------------------------------------------------------------------
     *		Variable
     *--------------------------------------------------------------------------------------------*/
    public GameObject popupPanel;
    public Button     button;
    public Text       buttonText;
    public RawImage   content;
    public Button     playMark;
    public GameObject loadingIndicator;

    /// <summary>
    /// Set by Create before ShowPopup and read by every method below.
    /// </summary>
    MoreGameListData data;
    enTargetType dataType;

    System.Action closeCallback;
    /// <summary>
    /// Created on first need by MakeTapBlocker and reused after that.
    /// </summary>
    TapBlocker tapBlocker;
    float showDelay;

    /*
    ----------------------------------------------------------------------------------------------
     *		プロパティ
     *--------------------------------------------------------------------------------------------*/
    /// <summary>
    /// ポップアップ初期化
    /// </summary>
    public static InterstitialPopup Create(MoreGameListData data, System.Action closeCallback, float showDelay = 0f)
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/MoreGame/InterstitialPopup")) as GameObject;
        InterstitialPopup popup = obj.GetComponent<InterstitialPopup>();
        // These fields must be assigned before ShowPopup, which reads all three.
        popup.data = data;
        popup.closeCallback = closeCallback;
        popup.showDelay = showDelay;
        popup.ShowPopup();

        return popup;
    }

    /// <summary>
    /// ポップアップを表示する
    /// </summary>
    public override void ShowPopup()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.renderMode  = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        popupPanel.transform.localScale = Vector3.zero;

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(showDelay);
        seq.Append(popupPanel.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack, 1.15f));

        // All widgets are put back to their default state first. SetDownloadButton and SetContent
        // then only turn parts off or on.
        loadingIndicator.SetActive(false);
        playMark.gameObject.SetActive(false);
        button.gameObject.SetActive(true);
        buttonText.text = "Download";


        // Must run before SetContent, which reads dataType to decide whether to show the play
        // mark.
        this.DecideTargetType();

        this.SetDownloadButton();
        this.SetContent();

        SetSortingOrder(100, "PopupUI");

        base.ShowPopup();

        // An impression is logged on every show, along with whether the entry came from the
        // server.
        LogSender.GALogInHouseAds(data.GetAppId(), data.GetLinkText(), LogSender.INHOUSEADS_ACTION_IMPRESSION, data.IsOnlineData());
        LogSender.AFLogInHouseAds(data.GetAppId(), data.GetLinkText(), LogSender.INHOUSEADS_ACTION_IMPRESSION, data.IsOnlineData());
    }

    /// <summary>
    /// 操作禁止オブジェクトを生成
    /// </summary>
    void MakeTapBlocker()
    {
        // Only one blocker is created; later movie taps reuse the same reference.
        if (tapBlocker == null)
        {
            tapBlocker = (Instantiate(Resources.Load("Prefab/Common/UI/TapBlocker")) as GameObject).GetComponent<TapBlocker>();
        }

        //iOS向け強制再生をOFFにする
        SoundManager.GetInstance().StopBGM();
    }

    /// <summary>
    /// 操作禁止オブジェクトを削除
    /// </summary>
    void KillTapBlocker()
    {
        // The BGM restart runs whether or not a blocker exists, pairing with the StopBGM in
        // MakeTapBlocker.
        if (tapBlocker != null)
        {
            tapBlocker.SetKill();
        }

        SoundManager.GetInstance().RestartBGM();
    }

    /// <summary>
    /// 静止画か動画かの判断
    /// </summary>
    void DecideTargetType()
    {
        // Online entries are classed by material type ("mov" or "img"). Offline entries are
        // classed by which resource name is not empty, with movie checked before image. If nothing
        // matches, dataType keeps its earlier value.
        if (data.IsOnlineData())
        {
            if (data.GetMaterialType().Equals("mov"))
            {
                dataType = enTargetType.MOVIE;
            }
            else if (data.GetMaterialType().Equals("img"))
            {
                dataType = enTargetType.IMAGE;
            }
        }
        else
        {
            if (data.GetMovieName() != string.Empty)
            {
                dataType = enTargetType.MOVIE;
            }
            else if (data.GetImageName() != string.Empty)
            {
                dataType = enTargetType.IMAGE;
            }
        }
    }

    /// <summary>
    /// ダウンロードボタンの表示・非表示を変更
    /// </summary>
    void SetDownloadButton()
    {
        // The button is hidden only when the link for this OS is null. Other OS types leave it
        // visible.
        if (YATAI.Common.GetOSType() == YATAI.enOSType.IOS)
        {
            if (data.GetLinkUrlIos() == null)
            {
                button.gameObject.SetActive(false);
            }
        }
        else if (YATAI.Common.GetOSType() == YATAI.enOSType.AOS)
        {
            if (data.GetLinkUrlAos() == null)
            {
                button.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// ポップアップの表示オブジェクトを変更
    /// </summary>
    void SetContent()
    {
        // Online entries use the cached image, or start a download when it isn't cached yet.
        // Offline entries load a texture named by the image name from a Resources folder.
        if (data.IsOnlineData())
        {
            if (!MoreGameManager.GetInstance().CheckInHouseAdsImageDownloaded(data))
            {
                StartDownloadImage();
            }
            else
            {
                content.texture = MoreGameManager.GetInstance().GetInHouseAdsImage(data);
            }
        }
        else
        {
            content.texture = Resources.Load<Texture>("Sprite/MainMenu/MoreGame/"+data.GetImageName());
        }

        // The play mark depends only on dataType, not on whether the picture has finished loading.
        if (dataType == enTargetType.MOVIE)
        {
            playMark.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// イメージの再生成を開始
    /// </summary>
    void StartDownloadImage()
    {
        // The content is hidden and the indicator shown during the download. While the indicator
        // is active, OnClickButton and OnClickMovie return early.
        content.gameObject.SetActive(false);
        loadingIndicator.SetActive(true);

        // A false return means the download didn't start. The indicator is turned off, but the
        // content stays hidden.
        if (!MoreGameManager.GetInstance().DownloadInHouseAdsImage(data, OnImageDownloadDone))
        {
            loadingIndicator.SetActive(false);
            Debug.LogError("Invalid URL : URL is null");
        }
    }

    /// <summary>
    /// イメージの再生成が正常に終了したとき
    /// </summary>
    void OnImageDownloadDone()
    {
        // Only this download path calls SetNativeSize, which resizes the RawImage to the texture's
        // pixel size. The cached path in SetContent keeps the prefab's size.
        content.gameObject.SetActive(true);
        content.texture = MoreGameManager.GetInstance().GetInHouseAdsImage(data);
        content.SetNativeSize();

        loadingIndicator.SetActive(false);
    }

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    public override void ClosePopup()
    {
        // Shrinks the panel to 0 over 0.25 s with InBack, then closes the base and calls the
        // callback without arguments.
        Sequence seq = DOTween.Sequence();
        seq.Append(popupPanel.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack, 1.15f));
        seq.AppendCallback(() =>
                {
                    base.ClosePopup();

                    if (closeCallback != null)
                    {
                        closeCallback.Invoke();
                    }
                });
    }
    /*
    ----------------------------------------------------------------------------------------------
     *		ボタン処理
     *--------------------------------------------------------------------------------------------*/
    /// <summary>
    /// 法人でダウンロードを押下した
    /// </summary>
    public void OnClickButton()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // Taps are ignored while the image download is in progress.
        if (loadingIndicator.activeInHierarchy)
        {
            return;
        }

        // Any OS other than IOS uses the Android link.
        string url = YATAI.Common.GetOSType() == YATAI.enOSType.IOS ? data.GetLinkUrlIos() : data.GetLinkUrlAos();

        // ネットに繋がっていないときは次に進まない
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        Application.OpenURL(System.Uri.EscapeUriString(url));

        LogSender.GALogInHouseAds(data.GetAppId(), data.GetLinkText(), LogSender.INHOUSEADS_ACTION_DOWNLOAD, data.IsOnlineData());
        LogSender.AFLogInHouseAds(data.GetAppId(), data.GetLinkText(), LogSender.INHOUSEADS_ACTION_DOWNLOAD, data.IsOnlineData());
    }

    /// <summary>
    /// サムネイルを押下した
    /// </summary>
    public void OnClickMovie()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        if (loadingIndicator.activeInHierarchy)
        {
            return;
        }

        // Input is blocked and BGM stopped before the movie coroutine starts. PlayMovie undoes
        // both at its end.
        MakeTapBlocker();
        StartCoroutine(PlayMovie());
    }

    /// <summary>
    /// ムービー再生処理
    /// </summary>
    IEnumerator PlayMovie()
    {
        // Online entries play from the material link; offline entries play from the movie name.
        string moviePath = data.IsOnlineData() ? data.GetMaterialLink() : data.GetMovieName();

        // The screen is forced to landscape for the movie and set back to portrait after the waits
        // below.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Handheld.PlayFullScreenMovie(moviePath, Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);

        //フレームの終了待ち
        yield return new WaitForEndOfFrame();

        //アプリの動きが止まるので、動画再生が始まるまで待つ
        yield return new WaitForSeconds(2.0f);

        // The watch-movie log and KillTapBlocker run only after the 2 s wait, once orientation is
        // portrait again.
        Screen.orientation = ScreenOrientation.Portrait;
        LogSender.GALogInHouseAds(data.GetAppId(), data.GetLinkText(), LogSender.INHOUSEADS_ACTION_WATCHMOVIE, data.IsOnlineData());
        LogSender.AFLogInHouseAds(data.GetAppId(), data.GetLinkText(), LogSender.INHOUSEADS_ACTION_WATCHMOVIE, data.IsOnlineData());

        KillTapBlocker();
    }
}
