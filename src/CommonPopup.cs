/*
 * Builds a modal popup from a prefab, with one to three buttons. Each button is wired either to a
 * plain callback or to a callback that receives a matching argument. Either Create overload
 * instantiates the prefab, stores the message, labels, callbacks and layer settings, then calls
 * ShowPopup. ShowPopup binds the canvas to the main camera, can scale the panel in with DOTween,
 * sets sorting and fills the text. OnClick runs the chosen callback once and then closes the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Linq;

public class CommonPopup : BasePopup {

    public GameObject        popupPanel;
    public Text              commonMessageText;
    public GameObject        buttonGroup1;
    public GameObject        buttonGroup2;
    public GameObject        buttonGroup3;
    /// <summary>
    /// Label components for all button groups. SetButtonText fills only those active in the
    /// hierarchy, in array order.
    /// </summary>
    public Text[]            buttonTextObjects;

    string                      message;
    string[]                    buttonText;
    System.Action[]             callbacks;
    string                      layerName;
    int                         layerOrder;
    bool                        doAnimation;
    bool                        clicked;

    /// <summary>
    /// Used only when callbacks is null. argList[i] is passed to argCallBacks[i], so both arrays
    /// need an entry for every button.
    /// </summary>
    Action<object>[] argCallBacks;
    object[] argList;

    CommonPopup()
    {

    }

    public static CommonPopup Create(  string message
                                    ,  string[] buttonText
                                    ,  System.Action[] callbacks
                                    , string layerName = "PopupUI"
                                    , int layerOrder = 10
                                    , bool _doAnimation = true)
    {
        // The prefab must carry both CommonPopup and Canvas components, since ShowPopup reads the
        // Canvas from the same object.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Common/Popup/CommonPopup"));
        CommonPopup popup = go.GetComponent<CommonPopup>();
        popup.message = message;
        popup.buttonText = buttonText;
        popup.callbacks = callbacks;
        popup.layerName = layerName;
        popup.layerOrder = layerOrder;
        popup.doAnimation = _doAnimation;
        popup.ShowPopup();

        return popup;
    }
    public static CommonPopup Create(string message
                                  , string[] buttonText
                                  , System.Action<object>[] argCallBacks
                                  , object[] args
                                  , string layerName = "PopupUI"
                                  , int layerOrder = 10
                                  , bool _doAnimation = true)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Common/Popup/CommonPopup"));
        CommonPopup popup = go.GetComponent<CommonPopup>();
        popup.message = message;
        popup.buttonText = buttonText;
        popup.argCallBacks = argCallBacks;
        popup.argList = args;
        popup.layerName = layerName;
        popup.layerOrder = layerOrder;
        popup.doAnimation = _doAnimation;
        popup.ShowPopup();

        return popup;
    }
    public override void ShowPopup()
    {
        // Canvas 컴포넌트에 현재 사용중인 카메라를 바인딩해줌
        Canvas canvas = this.gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        // ScreenSpaceCamera with Camera.main makes the popup render through whichever camera is
        // currently main.
        canvas.worldCamera = Camera.main;

        if (doAnimation)
        {
            // The scale starts at zero, so the tween grows the panel to 1 over 0.25 s with an
            // OutBack overshoot.
            popupPanel.transform.localScale = Vector3.zero;
            Sequence seq = DOTween.Sequence();
            seq.Append(popupPanel.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack,1.15f));
        }

        base.ShowPopup();

        // Sorting is applied after base.ShowPopup, using layer PopupUI and order 10 unless the
        // caller gave others.
        SetSortingOrder(layerOrder, layerName);

        // Passing false shows the message exactly as given, without looking it up as a text key.
        YATAI.Common.SetLanguageText(commonMessageText, message, false);
        SetButtonText();
    }

    public override void ClosePopup()
    {
        if (doAnimation)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(popupPanel.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack, 1.15f));
            // base.ClosePopup waits for the shrink tween to finish, so the panel stays on screen
            // while it animates out.
            seq.AppendCallback(() =>
            {
                base.ClosePopup();
            });
        }
        else
            base.ClosePopup();
    }

    void SetButtonText()
    {
        bool invalidText = false;
        // The label count picks which button group is shown. Any count outside 1 to 3 hides every
        // group and leaves the labels untouched.
        switch (buttonText.Length)
        {
            case 1:
                {
                    buttonGroup1.SetActive(true);
                    buttonGroup2.SetActive(false);
                    buttonGroup3.SetActive(false);
                }break;
            case 2:
                {
                    buttonGroup1.SetActive(false);
                    buttonGroup2.SetActive(true);
                    buttonGroup3.SetActive(false);
                }break;
            case 3:
                {
                    buttonGroup1.SetActive(false);
                    buttonGroup2.SetActive(false);
                    buttonGroup3.SetActive(true);
                }break;
            default:
                {
                    buttonGroup1.SetActive(false);
                    buttonGroup2.SetActive(false);
                    buttonGroup3.SetActive(false);
                    invalidText = true;
                }break;
        }

        if(!invalidText)
        {
            int activeCount = 0;
            for (int i = 0; i < buttonTextObjects.Length; i++ )
            {
                // activeInHierarchy keeps only the shown group's labels, and activeCount walks
                // buttonText in step. With two labels, the two active text objects take
                // buttonText[0] and buttonText[1].
                if(buttonTextObjects[i].gameObject.activeInHierarchy)
                {
                    YATAI.Common.SetLanguageText(buttonTextObjects[i], buttonText[activeCount], false);
                    activeCount++;
                }
            }
        }
    }

    public void OnClick(int buttonId)
    {
        // Only the first tap counts; later taps during the close animation are ignored.
        if (clicked)
            return;
        clicked = true;

        SoundManager.GetInstance().PlaySE(UISEIndex.Button);
        if (callbacks != null)
        {
            // The plain callback array is checked first. A null entry means the button only closes
            // the popup.
            if (callbacks[buttonId] != null)
                callbacks[buttonId]();
            
        }
        else if (argCallBacks != null)
        {
            if (argCallBacks[buttonId] != null)
                argCallBacks[buttonId](argList[buttonId]);
        }

        ClosePopup();
    }
}
