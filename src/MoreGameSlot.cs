/*
 * Shows one game's picture and starts its store link or movie. Create builds the slot from the
 * prefab, parents it and calls Initiate, which takes a bundled picture for offline data and
 * otherwise uses MoreGameManager's image cache or starts a download, with the loading indicator on
 * until OnImageDownloadDone. OnClickMovie covers taps with a TapBlocker, stops the BGM and runs
 * PlayMovie. PlayMovie sets the screen back to portrait, sends the view logs, removes the blocker
 * and restarts the BGM. Call SetRecommend before any click so the logs carry the recommend flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One game of the more-games list, or the one game of the recommend popup (SetRecommend): its
/// picture, a download button and, for a movie, a play mark.
/// </summary>
public class MoreGameSlot : MonoBehaviour
{
    public RawImage   content;
    public Button     playMark;
    public Button     downloadButton;
    public GameObject loadingIndicator;

    MoreGameListData data;
    bool isRecommend;
    TapBlocker tapBlocker;

    private MoreGameSlot() { }

    public static MoreGameSlot Create(MoreGameListData data, GameObject parent)
    {
        MoreGameSlot slot = (Instantiate(Resources.Load("Prefab/MoreGame/MoreGameSlot")) as GameObject).GetComponent<MoreGameSlot>();
        slot.transform.SetParent(parent.transform);
        slot.transform.localPosition = Vector3.zero;
        slot.transform.localScale = Vector3.one;
        // Initiate comes last, after the slot is placed, because it may start a download whose
        // callback later fills this slot's content.
        slot.Initiate(data);
        return slot;
    }

    public MoreGameListData GetData()
    {
        return data;
    }

    /// <summary>
    /// The slot is the recommend popup's: its logs count under "Recommend".
    /// </summary>
    public void SetRecommend()
    {
        isRecommend = true;
    }

    void Initiate(MoreGameListData _data)
    {
        data = _data;
        // The indicator starts hidden and is only shown when a download is actually started below.
        loadingIndicator.SetActive(false);

        // Online data is a movie by its material type, offline data when it names a movie.
        bool isMovie = data.IsOnlineData() ? data.IsMaterialTypeMovie() : !string.IsNullOrEmpty(data.GetMovieName());
        playMark.gameObject.SetActive(isMovie);

        if (!data.IsOnlineData())
        {
            content.texture = Resources.Load<Texture>("Sprite/MainMenu/MoreGame/" + data.GetImageName());
        }
        else if (MoreGameManager.GetInstance().CheckInHouseAdsImageDownloaded(data))
        {
            content.texture = MoreGameManager.GetInstance().GetInHouseAdsImage(data);
        }
        else if (MoreGameManager.GetInstance().DownloadInHouseAdsImage(data, OnImageDownloadDone))
        {
            // The picture stays hidden while loading; OnImageDownloadDone shows it again, and
            // OnClickMovie refuses to play while the indicator is on.
            content.gameObject.SetActive(false);
            loadingIndicator.SetActive(true);
        }
    }

    /// <summary>
    /// Called only after a successful download, so the cache entry it reads has just been stored by
    /// MoreGameManager.
    /// </summary>
    void OnImageDownloadDone()
    {
        content.gameObject.SetActive(true);
        content.texture = MoreGameManager.GetInstance().GetInHouseAdsImage(data);
        loadingIndicator.SetActive(false);
    }

    /// <summary>
    /// ダウンロードボタン: opens the game's store page.
    /// </summary>
    public void OnClickDownload()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // Offline, the tap only plays its sound: no store page is opened and nothing is logged.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        string url = (YATAI.Common.GetOSType() == YATAI.enOSType.IOS) ? data.GetLinkUrlIos() : data.GetLinkUrlAos();
        // Escaping turns characters such as spaces in the stored link into a valid URI before the
        // OS opens it.
        Application.OpenURL(System.Uri.EscapeUriString(url));

        LogSender.GALogMoreGame(enMoreGameTarget.DOWNLOAD, data.GetAppId(), data.IsOnlineData(), isRecommend);
        LogSender.AFLogMoreGame(enMoreGameTarget.DOWNLOAD, data.GetAppId(), data.IsOnlineData(), isRecommend);
        LogSender.MGTrackingDOWNLOAD(this);
    }

    /// <summary>
    /// 再生マーク: plays the movie full screen.
    /// </summary>
    public void OnClickMovie()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        if (loadingIndicator.activeInHierarchy)
        {
            return;
        }

        if (tapBlocker == null)
        {
            // The blocker keeps other taps off the screen until PlayMovie kills it at the end.
            tapBlocker = (Instantiate(Resources.Load("Prefab/Common/UI/TapBlocker")) as GameObject).GetComponent<TapBlocker>();
        }
        SoundManager.GetInstance().StopBGM();

        StartCoroutine(PlayMovie());
    }

    IEnumerator PlayMovie()
    {
        LogSender.MGTrackingVIEWSTART(this);

        // Online data plays its material link, offline data a bundled movie by name.
        string moviePath = data.IsOnlineData() ? data.GetMaterialLink() : data.GetMovieName();

        // A portrait movie (link text "PORTRAIT") keeps the screen upright.
        if (!data.CheckPortraitMovie())
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        Handheld.PlayFullScreenMovie(moviePath, Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);

        //フレームの終了待ち
        yield return new WaitForEndOfFrame();

        //アプリの動きが止まるので、動画再生が始まるまで待つ
        yield return new WaitForSeconds(2.0f);

        // The screen is set back to portrait whether or not it was turned landscape above.
        Screen.orientation = ScreenOrientation.Portrait;

        LogSender.MGTrackingVIEWEND(this);
        LogSender.GALogMoreGame(enMoreGameTarget.MOVIE, data.GetAppId(), data.IsOnlineData(), isRecommend);
        LogSender.AFLogMoreGame(enMoreGameTarget.MOVIE, data.GetAppId(), data.IsOnlineData(), isRecommend);

        // This undoes OnClickMovie's blocker and BGM stop, after the movie's logs are sent.
        tapBlocker.SetKill();
        SoundManager.GetInstance().RestartBGM();
    }
}
