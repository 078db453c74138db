/*
 * Runs the options popup, which has BGM and SE volume sliders, a language picker and a save/close
 * flow. ShowPopup builds the sliders and one LanguageButton per language. SwitchOptionMenu then
 * slides the panel between the settings page and the language page. Choices stay pending in the
 * sliders and tempLanguageType until Save writes them to the save data. Closing with pending
 * changes asks for confirmation, and saving a different language goes to TitleScene. inactiveUI
 * blocks button input while the panel slides, and isPopupMoving blocks closing while the popup
 * scales in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PmangPlus.Unity;
using System;
using EasyAlphabetArabic;

/// <summary>
/// オプションメニュークラス
/// </summary>
public class OptionMenu : BasePopup
{
    // 言語選択ボタンのプレハブが生成されるPanel
    public GameObject languageButtonPage;
    // View全体
    public GameObject popupPanel;
    // Backgndフォルダ
    public Transform optionPanel;

    // Flicking ScrollViewの参照
    public ScrollRect scrollRect;

    // 音量設定スライダーの親
    public Transform BGMSliderPos;
    public Transform SESliderPos;

    // 音量设定文言
    public Text optionTitleText;
    // 言語选择文言
    public Text languageButtonText;
    // 选择语言显示
    public Text curLanguageText;
    // 保存文言
    public Text saveButtonText;
    // 返回文言
    public Text cancelButtonText;

    // 會員ID文字
    public Text memberIDText;

    /// <summary>
    /// Values match the integer IDs the buttons pass to OnClick, starting at Close = 0 in
    /// declaration order.
    /// </summary>
    private enum OptionButtonID
    {
        Close,          // 閉じるボタン
        Cancel,         // 言語選択画面から戻る
        ChangeLanguage, // 言語選択画面に移行するボタン
        Save            // 選択内容を保存して閉じるボタン
    }

    private enum LanguageButtonID
    {
        Japanese,       // 日本語
        Korean,         // 韓国語
        English,        // 英語
    }

    /// <summary>
    /// Created anew in each ShowPopup; Save and OnClickClose read the pending volume from their
    /// slider values.
    /// </summary>
    private SliderController bgmSlider;         // スライダー
    private SliderController seSlider;          // スライダー

    /// <summary>
    /// Pending language choice; it is compared with the stored language to detect unsaved changes
    /// and is written only by Save.
    /// </summary>
    private enLanguageType tempLanguageType;    // 現在選択中の言語
    /// <summary>
    /// While true, OnClick and OnClickLanguageButton return at once; SwitchOptionMenu sets it for
    /// the length of its slide.
    /// </summary>
    private bool inactiveUI;                    // ボタン操作不可
    /// <summary>
    /// True only while the opening scale tween runs; OnClickClose ignores requests during that
    /// time.
    /// </summary>
    private bool isPopupMoving = false;

    private OptionMenu() { }
    public ToggleGroup toggleGroup;

    /// <summary>
    /// Loads the prefab, instantiates it and calls ShowPopup, so the returned menu is already built
    /// and animating in.
    /// </summary>
    public static OptionMenu Create()
    {
        var prefab = Resources.Load("Prefab/MainMenu/OptionMenu") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        OptionMenu menu = go.GetComponent<OptionMenu>();
        menu.ShowPopup();

        return menu;
    }

    /// <summary>
    /// 表示
    /// </summary>
    public override void ShowPopup()
    {
        // The canvas is rendered by the main camera in ScreenSpaceCamera mode. The panel starts at
        // scale 0 and grows to 1 over 0.25 s with an OutBack overshoot of 1.15.
        var canvas = this.gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        isPopupMoving = true;
        popupPanel.transform.localScale = Vector3.zero;
        Sequence s = DOTween.Sequence();
        s.Append(popupPanel.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack, 1.15f))
        .OnComplete(() =>
        {
            isPopupMoving = false;
        });

        // Canvasの共通処理は呼ぶ
        base.ShowPopup();

        // 操作不可
        inactiveUI = true;

        // スライダーを生成
        bgmSlider = SliderController.Create(BGMSliderPos, enSliderType.BGM);
        // Both sliders are parented under their placeholder transforms, and their starting values
        // come from SliderController.
        seSlider = SliderController.Create(SESliderPos, enSliderType.SE);

        // フリック位置初期化
        optionPanel.localPosition = Vector3.zero;

        // タイトル文言更新
        optionTitleText.text = YATAI.GET.TABLE().GetText("UIText_Option");

        
       
        // 保存ボタン文言更新
        YATAI.Common.SetLanguageText(saveButtonText, "UIText_Save");
        // 選択に戻るボタン文言更新
        YATAI.Common.SetLanguageText(cancelButtonText, "UIText_Back");

        // 一時変数に現在の言語を入れておく
        tempLanguageType = YATAI.GET.DATA().GetCurLanguageType();

        // 言語ボタンを作る
        YATAI.Common.SetLanguageText(languageButtonText, "UIText_ChangeLanguage");
        // The table key is the language's enum value padded to three digits; value 3 gives
        // "LangName003".
        curLanguageText.text = YATAI.GET.TABLE().GetText(string.Format("LangName{0:000}", (int)YATAI.GET.DATA().GetCurLanguageType()));
        // Arabic text is passed through EasyArabicCore.CorrectString before it is shown; the same
        // step repeats in OnClickLanguageButton.
        if (YATAI.GET.DATA().GetCurLanguageType() == enLanguageType.AR_XA)
        {
            curLanguageText.text = EasyArabicCore.CorrectString(curLanguageText.text);
        }
        // The current language's button is created first, so it sits at the top of
        // languageButtonPage.
        LanguageButton curLang = LanguageButton.Create(YATAI.GET.DATA().GetCurLanguageType(),
                         languageButtonPage,
                         toggleGroup,
                         this);

        // 現選択され
        Toggle toggle = curLang.GetComponent<Toggle>();
        // Switching this toggle on marks the current language as the initial choice within
        // toggleGroup.
        toggle.isOn = true;

        // 他の言語
        int langNum = 9;
        // Starts at 1 to count the current-language button created above.
        int buttonNum = 1;
        // Creates a button for every enum value from 0 to langNum - 1 and skips the current
        // language, which already has one.
        for (int i = 0; i < langNum; i++)
        {
            if (i == (int)YATAI.GET.DATA().GetCurLanguageType())
            {
                continue;
            }

            LanguageButton.Create((enLanguageType)i,
                                  languageButtonPage,
                                  toggleGroup,
                                  this);
            buttonNum++;
        }

        // スクロール可能かチェック
        LayoutRebuilder.ForceRebuildLayoutImmediate(languageButtonPage.transform as RectTransform);
        // ForceRebuildLayoutImmediate runs first so that sizeDelta below reflects all the buttons
        // just added.
        if (buttonNum <= 4) // 言語ボタンが最大四つまで表示できるのでそれ以下の場合、スクロールしない
        {
            scrollRect.enabled = false;
        }
        else
        {
            // Shifts the page down by half its height; a height of 800 puts localPosition.y at
            // -400.
            Vector2 size = languageButtonPage.GetComponent<RectTransform>().sizeDelta;
            languageButtonPage.GetComponent<RectTransform>().localPosition = new Vector3(0, size.y * 0.5f * -1, 1);

        }

        // 會員ID
        memberIDText.gameObject.SetActive(false);
        // The member ID label stays hidden unless the user is logged in.
        if (YATAI.Common.IsPPLogined())
        {
            memberIDText.gameObject.SetActive(true);
            memberIDText.text = string.Format("Member ID : {0}", PPLoginMemberInfo.GetPPMemberId());
        }

        // 操作不可
        inactiveUI = false;

    }

    // BasePopupから継承
    public override void ClosePopup()
    {
        // Routes external close requests, such as the back action from BasePopup, through the
        // unsaved-changes check.
        OnClickClose();
    }


    /// <summary>
    /// フリック移動
    /// </summary>
    private void SwitchOptionMenu()
    {
        // Toggles position: at x = 0 (settings page) the panel moves to -SCREEN_WIDTH (language
        // page); at any other x it moves back to 0.
        float movePos = 0;
        if (optionPanel.localPosition.x == 0)
        {
            movePos = -YATAI.Common.SCREEN_WIDTH;
        }

        // The 0.25 s slide sets inactiveUI on start and clears it on completion, so taps during
        // the slide are dropped.
        optionPanel.DOLocalMoveX(movePos, 0.25f)
        .SetEase(Ease.Unset)
        .OnStart(() =>
        {
            // ボタン操作不可
            inactiveUI = true;
        })
        .OnComplete(() =>
        {
            // ボタン操作可能
            inactiveUI = false;
        });
    }


    /// <summary>
    /// ボタン入力（メニュー画面）
    /// </summary>
    /// <param name="buttonId">ボタンに設定したID</param>
    public void OnClick(int buttonId)
    {
        // ボタン操作可能
        if (inactiveUI == true) return;

        // SE再生
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // ボタンIDに応じて処理分割
        switch (buttonId)
        {
            // 閉じる
            case (int)OptionButtonID.Close:
                // The button sound plays before dispatch, so an ID that matches no case still
                // plays it and then does nothing.
                OnClickClose();
                break;
            // 選択に戻るボタン
            case (int)OptionButtonID.Cancel:
                OnClickCancel();
                break;
            // 言語選択ボタン
            case (int)OptionButtonID.ChangeLanguage:
                OnClickChangeLanguage();
                break;
            // 保存して閉じる
            case (int)OptionButtonID.Save:
                OnClickSave();
                break;
        }
    }

    /// <summary>
    /// ボタン入力（言語設定画面）
    /// </summary>
    /// <param name="selectedLang">選択された言語</param>
    public void OnClickLanguageButton(enLanguageType selectedLang)
    {
        // ボタン操作可能
        if (inactiveUI) return;

        // SE再生
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // Only the pending value changes here; nothing is persisted until Save runs.
        this.tempLanguageType = selectedLang;

        // 選択中言語テキストを変更
        curLanguageText.text = YATAI.GET.TABLE().GetText(string.Format("LangName{0:000}", (int)this.tempLanguageType));
        if (this.tempLanguageType == enLanguageType.AR_XA)
        {
            curLanguageText.text = EasyArabicCore.CorrectString(curLanguageText.text);
        }

        // 画面切り替え
        SwitchOptionMenu();
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    private void OnClickClose()
    {
        // Floats are compared for exact inequality against the stored volumes, so any slider
        // movement counts as a change. Confirming runs ExecuteClose, and declining leaves the
        // popup open.
        if(isPopupMoving){
            return;
        }

        // 保存してないとき、確認メッセージを送る
        if (YATAI.GET.DATA().GetCurBGMVolume() != this.bgmSlider.slider.value
            || YATAI.GET.DATA().GetCurSEVolume() != this.seSlider.slider.value
            || YATAI.GET.DATA().GetCurLanguageType() != this.tempLanguageType)
        {
            string msg = YATAI.GET.TABLE().GetText("ConfirmClose");
            string[] buttons ={
                YATAI.GET.TABLE().GetText("CommonPositive"),
                YATAI.GET.TABLE().GetText("CommonNegative")
            };

            Action[] actions = {
                ExecuteClose,
                null
            };

            CommonPopup.Create(msg, buttons, actions,"PopupUI",10,true);
        }
        else
        {
            this.Close();
        }
    }

    /// <summary>
    /// ポップアップ閉じる処理
    /// </summary>
    private void Close()
    {
        // SE再生
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        // 0.25秒で縮小
        Sequence s = DOTween.Sequence();
        // Scales the panel to 0 over 0.25 s, then calls base.ClosePopup. The base call is used
        // because this class's ClosePopup override would lead back into OnClickClose.
        s.Append(popupPanel.transform.DOScale(0, 0.25f).SetEase(Ease.InBack, 1.15f))
        .AppendCallback(() =>
        {
            base.ClosePopup();
        });
    }

    /// <summary>
    /// 選択に戻るボタン
    /// </summary>
    private void OnClickCancel()
    {
        // Slides from the language page back to the settings page without changing
        // tempLanguageType.
        this.SwitchOptionMenu();
    }

    /// <summary>
    /// 言語選択ボタン
    /// </summary>
    private void OnClickChangeLanguage()
    {
        // Slides to the language page; SwitchOptionMenu decides the direction from the current x
        // position.
        this.SwitchOptionMenu();
    }

    /// <summary>
    /// 保存して閉じるボタン
    /// </summary>
    private void OnClickSave()
    {
        // 言語を変更したら、ゲームを再起動するメッセージを送る
        if (YATAI.GET.DATA().GetCurLanguageType() != this.tempLanguageType)
        {
            // The action array is listed in the same order as the button labels: positive runs
            // ExecuteSave, negative does nothing.
            string msg = YATAI.GET.TABLE().GetText("ConfirmSave");
            string[] buttons ={
                YATAI.GET.TABLE().GetText("CommonPositive"),
                YATAI.GET.TABLE().GetText("CommonNegative")
            };

            Action[] actions = {
                ExecuteSave,
                null
            };

            CommonPopup.Create(msg, buttons, actions,"PopupUI",10,true);
        }
        else
        {
            this.Close();
            this.Save();
        }
    }

    /// <summary>
    /// Opens the customer center through PPPlugController.Instance.
    /// </summary>
    public void OnClickSupport()
    {
        PPPlugController.Instance.OpenCustomerCenter();
    }

    /// <summary>
    /// 言語変更のため、ゲームを再起動する処理
    /// </summary>
    private void ExecuteSave()
    {
        // Persists all settings and then loads TitleScene instead of closing the popup.
        this.Save();

        // タイトルシーンに戻る
        ChangeScene("TitleScene");
    }

    /// <summary>
    /// 変更を保存せず、閉じる
    /// </summary>
    private void ExecuteClose()
    {
        // 前回の音量設定に戻す
        SoundManager.GetInstance().SetBGMVolume(YATAI.GET.DATA().GetCurBGMVolume());
        // Resets SoundManager to the stored volumes, so a volume previewed through the sliders is
        // discarded.
        SoundManager.GetInstance().SetSEVolume(YATAI.GET.DATA().GetCurSEVolume());

        // ポップアップ閉じ
        this.Close();
    }

    /// <summary>
    /// 設定保存
    /// </summary>
    private void Save()
    {
        // 音量設定保存
        YATAI.GET.DATA().SetCurBGMVolume(this.bgmSlider.slider.value);
        // Saves both volumes and the language to the data object, and SaveSaveData then writes
        // them to the save file.
        YATAI.GET.DATA().SetCurSEVolume(this.seSlider.slider.value);

        // 言語設定保存
        YATAI.GET.DATA().SetCurLanguageType(this.tempLanguageType);

        // セーブファイル反映
        YATAI.GET.DATA().SaveSaveData();
    }
}
