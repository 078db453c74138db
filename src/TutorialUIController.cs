using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the tutorial pages on the TutorialManager prefab's UI parts and turns a tap on a shown
/// page into TutorialManager.NextStepByTap. TutorialManager hands over its parts in
/// InitUIController.
/// </summary>
public class TutorialUIController
{
    public TutorialManager manager;

    public GameObject uiParts;              //チュートリアルUI全体
    public GameObject baseUIParts;          //吹き出しと画像
    public GameObject waitActionUIParts;    //プレイヤーの操作待ち(フォーカス)
    public GameObject arrow;                //操作する場所を指す矢印
    public GameObject smallBalloon;
    public GameObject largeBalloon;
    public Transform grid;                  //ページの画像を並べる
    public Text smallBalloonText;
    public Text largeBalloonText;
    public GameObject arrowInSmallBallon;   //タップで次へ
    public GameObject arrowInLargeBallon;

    /// <summary>
    /// Set by a TutorialAnimation when it starts and cleared at the end of its first loop; taps
    /// wait for it.
    /// </summary>
    public bool IsWaitForAnimationEnd { get; set; }

    /// <summary>
    /// Used up by each tap and given back when the next page shows, so one tap turns one page.
    /// </summary>
    public bool IsTapEnabled { get; set; }

    //吹き出しの高さ(enTutorialBalloonPos)
    const float BALLOON_TOP_Y = 300.0f;
    const float BALLOON_MIDDLE_Y = 0.0f;
    const float BALLOON_BOTTOM_Y = -300.0f;

    //ページの画像(プレハブ)の場所
    const string IMAGE_PREFAB_PATH = "Prefab/Tutorial/";

    bool isTouchBegan = false;  //ページ表示中に押し始めたか

    /// <summary>
    /// Called every frame. A tap counts only when the finger went down and came up while a page
    /// was shown, so the tap that opened the tutorial does not also turn its first page.
    /// </summary>
    public void CheckTapControl()
    {
        if (!GetUIPartsVisibility())
        {
            isTouchBegan = false;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            isTouchBegan = true;
        }

        if (Input.GetMouseButtonUp(0) && isTouchBegan)
        {
            isTouchBegan = false;
            manager.NextStepByTap();
        }
    }

    //! @brief チュートリアル開始時のタップ状態の初期化(押しっぱなしの指は無視)
    public void InitializeTapControl()
    {
        IsTapEnabled = true;
        IsWaitForAnimationEnd = false;
        isTouchBegan = false;
    }

    public void SetTutorialVisibility(bool visible)
    {
        uiParts.SetActive(visible);
    }

    //! @brief ページを表示する前の状態にする
    public void InitTutorialVisibility()
    {
        uiParts.SetActive(true);
        baseUIParts.SetActive(true);
        waitActionUIParts.SetActive(false);
        arrow.SetActive(false);
        smallBalloon.SetActive(false);
        largeBalloon.SetActive(false);
    }

    public void HideAll()
    {
        ClearImages();
        waitActionUIParts.SetActive(false);
        arrow.SetActive(false);
        uiParts.SetActive(false);
    }

    //! @brief 1ページ分を表示
    public void ShowTutorial(TutorialPageData data)
    {
        IsWaitForAnimationEnd = false;
        IsTapEnabled = true;

        bool waitAction = IsWaitActionPage(data);
        bool large = data.balloonSize == enTutorialBalloonSize.LARGE;
        GameObject balloon = large ? largeBalloon : smallBalloon;

        smallBalloon.SetActive(!large);
        largeBalloon.SetActive(large);

        Vector3 pos = balloon.transform.localPosition;
        switch (data.balloonPos)
        {
            case enTutorialBalloonPos.TOP:
                pos.y = BALLOON_TOP_Y;
                break;
            case enTutorialBalloonPos.MIDDLE:
                pos.y = BALLOON_MIDDLE_Y;
                break;
            case enTutorialBalloonPos.BOTTOM:
                pos.y = BALLOON_BOTTOM_Y;
                break;
        }
        balloon.transform.localPosition = pos;

        YATAI.Common.SetLanguageText(large ? largeBalloonText : smallBalloonText, data.text);

        // "Tap to go on" only where a tap goes on; action pages point at what to do instead.
        arrowInSmallBallon.SetActive(!large && !waitAction);
        arrowInLargeBallon.SetActive(large && !waitAction);
        waitActionUIParts.SetActive(waitAction);
        arrow.SetActive(waitAction);

        ClearImages();
        foreach (string path in data.imagePath)
        {
            GameObject image = Object.Instantiate(Resources.Load(IMAGE_PREFAB_PATH + path)) as GameObject;
            image.transform.SetParent(grid);

            TutorialAnimation animation = image.GetComponent<TutorialAnimation>();
            if (animation != null)
            {
                animation.InitiateAnimation(this);
            }
        }
    }

    //! @brief フォーカス解除(ポップアップが出たときなど)
    public void ResetWaitActionUIParts()
    {
        waitActionUIParts.SetActive(false);
        arrow.SetActive(false);
    }

    public bool GetUIPartsVisibility()
    {
        return uiParts.activeInHierarchy;
    }

    /// <summary>
    /// The pages that TutorialProgressController.NextStepAfterPlayerAction moves on when the
    /// player does what they ask, not a tap: both pages of step 1 (open the stage popup, then
    /// press Start), 204 (tap the menu book) and 1002 (toggle a play item).
    /// </summary>
    bool IsWaitActionPage(TutorialPageData data)
    {
        if (manager.mainMenuTutorialMode)
            return false;

        return manager.CurrentStep == 1 || data.pageIndex == 204 || data.pageIndex == 1002;
    }

    void ClearImages()
    {
        foreach (Transform child in grid)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
