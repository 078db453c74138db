/*
 * Runs the in-game pause menu and its sound-options page, which sit side by side on one panel. The
 * panel's local x is 0 for the pause page and minus the screen width for the options page. Create
 * instantiates the prefab and calls ShowPopup, which binds the canvas to the main camera, builds
 * the BGM and SE sliders and sets the texts. OnClick ignores button ids while a slide is running.
 * Switching pages starts a slide that Update moves each frame and that clears the lock when it
 * ends. Slider values reach the save data only through Save. Leaving the options page with unsaved
 * changes asks first and, on yes, puts the sound volumes back to the stored ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePausePopup : BasePopup
{
    private GamePausePopup() { }

    //ポップアップ位置
    public Transform panel;

    //スライダー位置
    public Transform BGMSliderPos;
    public Transform SESliderPos;

    //土台のテキストやつら
    public Text titleText;
    public Text resumeButtonText;
    public Text retireButtonText;
    public Text optionButtonText;
    public Text saveButtonText;
    public Text cancelButtonText;

    //選択ボタンのID
    private enum PauseMenuButtonID
    {
        Resume = 0,
        Retire,
        Option,
        Save,
        Cancel,
    }


    private float duration = 0.25f; // スライドにかかる時間

    //スライドしてるかのフラグ
    private bool startSwitchAnimation;
    private float endValue; // スライドする位置
    //メニュー操作を無効化するフラグ
    private bool inactiveUI;
    /// <summary>
    /// True while the options page is shown. It is flipped at the start of every page switch, so
    /// during a slide it already names the target page.
    /// </summary>
    private bool isOption;

    //スライダーのコントローラー
    SliderController bgmSlider;
    SliderController seSlider;

    //生成する
    public static GamePausePopup Create()
    {
        //ゲームオブジェクト作成
        string path = "Prefab/CoreGame/PlayUI/GamePausePopup";
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject obj = GameObject.Instantiate(prefab);

        //インスタンス取得
        GamePausePopup ret = obj.GetComponent<GamePausePopup>();

        ret.ShowPopup();

        return ret;
    }

    //ポップアップ表示
    public override void ShowPopup()
    {
        base.ShowPopup();

        startSwitchAnimation = false;
        inactiveUI = false;

        //ゲーム内ではメインカメラに紐づけたキャンバスで表示する
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        bgmSlider = SliderController.Create(BGMSliderPos, enSliderType.BGM);
        seSlider = SliderController.Create(SESliderPos, enSliderType.SE);

        titleText.text = YATAI.GET.TABLE().GetText("UIText_Pause");

        //Text設定
        YATAI.Common.SetLanguageText(resumeButtonText         //直接当てるText
        , "UIText_Pause_Resume"
        , true
        );

        YATAI.Common.SetLanguageText(retireButtonText
        , "UIText_Pause_Retire"
        , true
        );

        YATAI.Common.SetLanguageText(optionButtonText
        , "UIText_OptionButton"
        , true
        );

        YATAI.Common.SetLanguageText(saveButtonText
        , "UIText_Save"
        , true
        );

        YATAI.Common.SetLanguageText(cancelButtonText
        , "UIText_Back"
        , true
        );
    }

    //ポップアップを閉じる
    public override void ClosePopup()
    {
        //オプションか閉じるかで分岐
        if (isOption)
        {
            // On the options page, closing acts like the back button, including the
            // unsaved-changes check, instead of resuming play.
            OnClickCancel();
        }
        else
        {
            YATAI.GET.COREGAME().Resume(false);
            base.ClosePopup();
        }
    }

    void Update()
    {
        //動く処理
        if (startSwitchAnimation)
        {
            //現時点の座標
            float pos = panel.localPosition.x;

            //必要な移動量を計算
            float move = endValue;
            // An endValue of 0 means sliding back right to the pause page, so the speed is taken
            // as the positive screen width. Otherwise endValue itself, minus the width, gives the
            // leftward speed.
            if (move == 0)
            {
                move = YATAI.Common.SCREEN_WIDTH;
            }

            //移動処理
            pos += move * Time.unscaledDeltaTime * (1 / duration);

            //移動完了時
            if ((endValue < 0 && pos <= endValue) || (endValue >= 0 && pos >= endValue))
            {
                // Clamping to exactly endValue lets SwitchGamePauseUI test x == 0 later without
                // rounding error.
                pos = endValue;
                startSwitchAnimation = false;
                inactiveUI = false;
            }

            //反映
            panel.localPosition
                = new Vector3(pos, panel.localPosition.y, panel.localPosition.z);
        }
    }

    //ポーズ画面/オプション画面の切り替え
    private void SwitchGamePauseUI()
    {
        //ここからの操作については安全のためスライダー位置を戻しておく
        bgmSlider.ResetValue();
        seSlider.ResetValue();

        endValue = 0;

        //今ポーズ画面が表示されているかどうか
        if (panel.localPosition.x == 0)
        {
            // At x 0 the pause page is showing, so the target becomes the options page to the
            // left.
            endValue = -YATAI.Common.SCREEN_WIDTH;    //X座標640だけ移動させる

            titleText.text = YATAI.GET.TABLE().GetText("UIText_Option");
        }
        else
        {
            titleText.text = YATAI.GET.TABLE().GetText("UIText_Pause");
        }

        //ボタンをロックせずにずっとスライダー操作できるから移動中の操作の無視機能を使う
        startSwitchAnimation = true;
        inactiveUI = true;

        isOption = !isOption;
    }

    //ボタンイベント
    public void OnClick(int id)
    {
        // Clicks during a slide are dropped before the button sound plays.
        if (inactiveUI)
        {
            return;
        }

        // Every accepted click plays the sound. Ids outside 0–4 match no case below and do nothing
        // else.
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        //何のボタンが押されたか取得
        PauseMenuButtonID targetButton = (PauseMenuButtonID)id;

        //総当たり
        switch (targetButton)
        {
            //ゲームを続ける
            case PauseMenuButtonID.Resume://0
                ClosePopup();
                break;

            //リタイア
            case PauseMenuButtonID.Retire://1
                YATAI.GET.COREGAME().ConfirmRetire();
                break;

            //オプションボタン
            case PauseMenuButtonID.Option://2
                SwitchGamePauseUI();
                break;
            //保存ボタン
            case PauseMenuButtonID.Save://3
                Save();
                break;
            // オプション画面からゲームに戻る
            case PauseMenuButtonID.Cancel://4
                OnClickCancel();
                break;
        }
    }

    private void OnClickCancel()
    {
        //見た目上の音が変わってたらconfirm_popup出す
        if (
            YATAI.GET.DATA().GetCurBGMVolume() != bgmSlider.slider.value
        || YATAI.GET.DATA().GetCurSEVolume() != seSlider.slider.value
        )
        {
            //保存されていないことを警告

            //テキストの作成
            string confText = YATAI.GET.TABLE().GetText("ConfirmClose");
            string[] buttonText = new string[]{
                YATAI.GET.TABLE().GetText("CommonPositive"),
                YATAI.GET.TABLE().GetText("CommonNegative")};

            // The positive button runs ExecuteCancel. The negative one has no action, so the
            // options page stays open with the edited slider values.
            System.Action[] actions = new System.Action[]{
                (ExecuteCancel),
                null};
            CommonPopup.Create(confText, buttonText, actions,
                            "PopupUI", 10, false);
        }
        else
        {
            // With nothing changed, the page slides straight back without asking.
            SwitchGamePauseUI();
        }
    }

    private void ExecuteCancel()
    {
        //音を戻す
        SoundManager.GetInstance().SetBGMVolume(YATAI.GET.DATA().GetCurBGMVolume());
        // The SoundManager volumes are set back to the stored values before sliding back to the
        // pause page.
        SoundManager.GetInstance().SetSEVolume(YATAI.GET.DATA().GetCurSEVolume());
        //バックする
        SwitchGamePauseUI();
    }

    //保存
    private void Save()
    {
        // The stored values come straight from the sliders and are written out before the slide
        // back, so a later OnClickCancel finds no difference.
        YATAI.GET.DATA().SetCurBGMVolume(bgmSlider.slider.value);
        YATAI.GET.DATA().SetCurSEVolume(seSlider.slider.value);
        YATAI.GET.DATA().SaveSaveData();

        //オプション画面を閉じる
        SwitchGamePauseUI();
    }
}
