/*
 * Builds the more-games popup from MoreGameManager's list, which is the table's rows until the
 * server list arrives. ShowPopup lays out one slot per game down the scroll content, sizes the
 * content to fit and sets the close label. It then shows the popup and calls
 * LogSender.MGTrackingIMP. Create loads the prefab and calls ShowPopup, so a menu made that way is
 * laid out once. The store button opens the publisher's page for the device's OS and logs it;
 * offline it only plays the button sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// More-games popup: a scrolled list with one MoreGameSlot per game of MoreGameManager's list,
/// and a button to the publisher's page in the store.
/// </summary>
public class MoreGameMenu : BasePopup
{
    public RectTransform contentParent;   // ScrollRect の content
    public Text closeButtonText;

    // Height of one slot in the list.
    private const float SLOT_SPACE = 300f;

    private MoreGameMenu() { }

    public static MoreGameMenu Create()
    {
        MoreGameMenu menu = (Instantiate(Resources.Load("Prefab/MoreGame/MoreGameMenu")) as GameObject).GetComponent<MoreGameMenu>();
        menu.ShowPopup();
        return menu;
    }

    public override void ShowPopup()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        List<MoreGameListData> list = MoreGameManager.GetInstance().GetMoreGameList();
        for (int i = 0; i < list.Count; i++)
        {
            MoreGameSlot slot = MoreGameSlot.Create(list[i], contentParent.gameObject);
            // Slot i sits SLOT_SPACE * i below the top, so the third slot (i = 2) is at y = -600.
            slot.transform.localPosition = new Vector3(0f, -SLOT_SPACE * i, 0f);
        }
        // The content height matches the slots, so four games give 1200 and the scroll range ends
        // at the last slot.
        contentParent.sizeDelta = new Vector2(contentParent.sizeDelta.x, SLOT_SPACE * list.Count);

        YATAI.Common.SetLanguageText(closeButtonText, "Close");

        base.ShowPopup();

        LogSender.MGTrackingIMP();
    }

    public override void ClosePopup()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
        base.ClosePopup();
    }

    /// <summary>
    /// パブリッシャーのストアページを開く
    /// </summary>
    public void OnClickPublisherStore()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        string url = (YATAI.Common.GetOSType() == YATAI.enOSType.IOS)
            ? "https://itunes.apple.com/app/id" + YATAI.Common.EVSAVO_IOS_APP_ID
            : "https://play.google.com/store/apps/developer?id=" + YATAI.Common.EVSAVO_NAME;
        Application.OpenURL(url);

        LogSender.GALogMoreGame(enMoreGameTarget.EVSAVO_STORE, 0, false, false);
    }
}
