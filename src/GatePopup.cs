/*
 * Shows the popup for opening a stage-select gate, either with earned stars or by paying for the
 * missing stars. Create stores the gate index and calls ShowPopup, which animates the panel in and
 * fills the texts from the gate's table data. It enables the star button only when enough stars
 * are held. The pay handler checks funds and may hand off to a shortage popup or a yes/no
 * confirmation, and accepting runs OpenWithRuby. Both open paths set willOpenGate and the payment
 * fields before ClosePopup, whose closing animation ends by asking StageSelectScene to open the
 * gate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GatePopup : BasePopup {

    /// <summary>
    /// ポップアップ表示用オブジェクト
    /// </summary>
    public GameObject popupPanel;

    /// <summary>
    /// タイトルテキスト
    /// </summary>
    public Text titleText;

    /// <summary>
    /// ゲートオープンボタン(OpenWithStarの関数用ボタン)
    /// </summary>
    public Button starOpenButton;

    /// <summary>
    /// ゲートオープンボタン(OnOpenWithRubyの関数用ボタン)
    /// </summary>
    public Button rubyOpenButton;

    /// <summary>
    /// ジュエルで開く場合のジュエル数字
    /// </summary>
    public Text rubyCostText;

    /// <summary>
    /// 解放条件星数テキスト
    /// </summary>
    public Text starCostText;

    /// <summary>
    /// OpenWithStarボタンのテキスト
    /// </summary>
    public Text starButtonText;

    /// <summary>
    /// OnOpenWithRubyボタンのテキスト
    /// </summary>
    public Text rubyButtonText;

    /// <summary>
    /// 強制開放するときのジュエル画像
    /// </summary>
    public Image rubyIcon;

    /// <summary>
    /// ジュエルで開く場合の必要星数テキスト
    /// </summary>
    public Text needText;

    /// <summary>
    /// 現在の保有星数テキスト
    /// </summary>
    public Text currentStarText;

    /// <summary>
    /// 開きたいゲートのindex
    /// </summary>
    int gateIndex;

    /// <summary>
    /// このゲートの参照用GateTableData
    /// </summary>
    GateTableData tableData;

    /// <summary>
    /// ゲートを開くフラグ
    /// </summary>
    bool willOpenGate = false;

    /// <summary>
    /// 消費するジュエル数
    /// </summary>
    int rubyCostPay;

    /// <summary>
    /// 消費するエナドリの数
    /// </summary>
    int coinCostPay;

    /// <summary>
    /// ジュエルを使って開くか
    /// </summary>
    bool isRubyOpen;

    /// <summary>
    /// 星を使って開くか
    /// </summary>
    bool starOpen;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private GatePopup(){}

    public static GatePopup Create( int _gateIndex ){
        GatePopup obj = ( Instantiate( Resources.Load( "Prefab/StageSelectScene/GatePopup" ) ) as GameObject ).GetComponent<GatePopup>();
        obj.gateIndex = _gateIndex;
        // gateIndex must be set before ShowPopup, which looks up the table data by that index.
        obj.ShowPopup();
        return obj;
    }

    public override void ShowPopup(){

        Canvas canvas = this.gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;       // ポップアップのCanvasはScreenSpaceCameraに
        canvas.worldCamera = Camera.main;

        // Starts at zero scale so the OutBack tween grows the panel to full size with a slight
        // overshoot.
        popupPanel.transform.localScale = Vector3.zero;
        // ポップアップをAnimateで表示
        Sequence seq = DOTween.Sequence();
        seq.Append( popupPanel.transform.DOScale( 1.0f, 0.25f ).SetEase(Ease.OutBack, 1.15f).OnComplete( () => {
            // The tutorial step is re-synced and the tutorial started only after the panel has
            // finished growing.
            YATAI.GET.DATA().AdjustTutorialStep();
            if( TutorialManager.GetInstance().CurrentStep == 11 ){ // ゲート解放ステップ
                TutorialManager.GetInstance().StartTutorial();
            }
        } ) );

        titleText.text = YATAI.GET.TABLE().GetText( "UIText_GATE" );
        tableData = (GateTableData)TableManager.GetInstance().GetSpotTableData( gateIndex );

        needText.text = YATAI.GET.TABLE().GetText( "UIText_GATENEED" );
        // Padded to four digits, so a cost of 12 shows 0012.
        starCostText.text = string.Format( "{0:0000}", tableData.GetStarCost() );
        YATAI.Common.SetLanguageText( currentStarText, string.Format( YATAI.GET.TABLE().GetText( "UIText_GATECURRENT" ), YATAI.GET.DATA().GetGainedStar() ), false );

        // This interactable flag is the one test of whether the held stars suffice. The cost
        // branch and the dimming below both read it.
        starOpenButton.interactable = DataManager.GetInstance().GetGainedStar() >= tableData.GetStarCost() ? true : false;
        YATAI.Common.SetLanguageText( starButtonText, "UIText_GATE_STARBUTTON" );
        // 所属する国によって Text を変更
        string buttonTextKey = isRubyOpen ? "UIText_GATE_RUBYBUTTON" : "UIText_GATE_COINBUTTON";
        YATAI.Common.SetLanguageText( rubyButtonText, buttonTextKey );

        // エナドリの場合
        if( !isRubyOpen ){
            // On the coin path the cost icon is swapped to the coin icon and the cost text drops
            // to size 30.
            rubyIcon.sprite = YATAI.Common.LoadResourceIcon( YATAI.enResourceType.COIN );
            rubyCostText.fontSize = 30;
        }

        // 開けられるならば
        if( starOpenButton.interactable ){
            // When stars suffice, paying would add nothing, so the pay button is disabled and its
            // cost shows zero.
            rubyCostText.text = "0";
            rubyOpenButton.interactable = false;
        }
        // 開けられない時
        else{
            // コストを計算
            int cost = GetOpenCost();

            if( isRubyOpen ){
                rubyCostText.text = string.Format( "{0}", cost );
            }else{
                // エナドリの場合は3桁ごとに , を表示
                rubyCostText.text = string.Format( "{0:n0}", cost );
            }
        }

        // 押しても反応が無いボタン以下にあるテキストとイメージを変更
        if( !starOpenButton.interactable ) MakeButtonChildrenDisable( starOpenButton.transform );
        if( !rubyOpenButton.interactable ) MakeButtonChildrenDisable( rubyOpenButton.transform );

        // base.ShowPopup runs only after every text and button has been set.
        LogSender.GALogOpenGatePopup( gateIndex );
        base.ShowPopup();
    }

    /// <summary>
    /// 押しても反応が無いボタンに設定された画像とテキストの色を薄くします
    /// </summary>
    /// <param name="parent">親の Transform</param>
    void MakeButtonChildrenDisable( Transform parent ){
        // Only direct children are dimmed, and deeper descendants keep their alpha. Each Image and
        // Text keeps its RGB and takes the alpha of the button's disabled color.
        for( int i = 0; i < parent.childCount; i++ ){
            Transform child = parent.GetChild( i );
            if( child.GetComponent<Image>() != null ){
                Image imageComponent = child.GetComponent<Image>();
                imageComponent.color = new Color( imageComponent.color.r, imageComponent.color.g, imageComponent.color.b, parent.GetComponent<Button>().colors.disabledColor.a );
            }
            if( child.GetComponent<Text>() != null ){
                Text textComponent = child.GetComponent<Text>();
                textComponent.color = new Color( textComponent.color.r, textComponent.color.g, textComponent.color.b, parent.GetComponent<Button>().colors.disabledColor.a );
            }
        }
    }

    int GetOpenCost(){
        // Missing stars times 1000 on the coin path. For example, a cost of 30 with 25 gained
        // gives 5 missing, so 5,000 coins, or 5 on the ruby path. With enough stars the result is
        // zero or negative.
        int needStar = tableData.GetStarCost() - DataManager.GetInstance().GetGainedStar();
        if( !isRubyOpen ) return needStar * 1000;
        return needStar;
    }

    /// <summary>
    /// Checks the ruby or coin balance, matching GetOpenCost's unit. A balance equal to the cost is
    /// enough.
    /// </summary>
    bool isEnoughCost( int cost ){
        if( isRubyOpen ){
            return YATAI.GET.DATA().GetRuby() >= cost;
        }else{
            return YATAI.GET.DATA().GetCoin() >= cost;
        }
    }

    public override void ClosePopup(){

        SoundManager.GetInstance().PlaySE( UISEIndex.Button );

        // ポップアップを消す
        Sequence seq = DOTween.Sequence();
        // Shrinks to zero with InBack, and the appended callback runs only after this animation
        // ends.
        seq.Append( popupPanel.transform.DOScale( 0.0f, 0.25f ).SetEase(Ease.InBack, 1.15f) );
        seq.AppendCallback( () => {
            // The popup is closed before OpenGate is called. Cancel paths leave willOpenGate
            // false, so closing then opens nothing.
            base.ClosePopup();
            // 星で開けるゲートを開く
            if( willOpenGate ){
                StageSelectScene.GetInstance().OpenGate( gateIndex, rubyCostPay, coinCostPay, starOpen );
            }
        } );
    }

    /// <summary>
    /// 星で解放ボタンのコールバック
    /// </summary>
    public void OnOpenWithStar(){
        SoundManager.GetInstance().PlaySE( UISEIndex.Button );

        // Disabled at once so a second tap cannot request another opening during the close
        // animation.
        starOpenButton.interactable = false;
        willOpenGate = true;
        rubyCostPay = 0;
        coinCostPay = 0;
        // Star openings pay nothing, and starOpen tells OpenGate which path was used.
        starOpen = true;

        // とびらオープン時 ログ送信
        LogSender.AFLogGateOpen( gateIndex, true );

        ClosePopup();
    }
    /// <summary>
    /// ジュエルで解放ボタンのコールバック
    /// </summary>
    public void OnOpenWithRuby(){
        SoundManager.GetInstance().PlaySE( UISEIndex.Button );

        // Stays disabled while a shortage or confirmation popup is up. Each path that does not
        // open the gate re-enables it through a callback.
        rubyOpenButton.interactable = false;

        // ジュエル or エナドリ が足りるか確認
        int cost = GetOpenCost();
        if( !isEnoughCost( cost ) ){
            // The shortage popup always uses the coin resource type. Its callback re-enables the
            // pay button.
            ResourceLackPopup.Create( YATAI.enResourceType.COIN, () => { rubyOpenButton.interactable = true; }, enLackPopupEntrance.GATE, gateIndex);
            return;
        }

        // 所属する国によってポップアップの文章を変更
        string confirmTextKey = isRubyOpen ? ( "ConfirmOpenGateRuby" ) : ( "ConfirmOpenGateCoin" );

        // 確認ポップアップ生成
        string confirmMessage = string.Format( YATAI.GET.TABLE().GetText( confirmTextKey ), cost );
        string[] buttonName =  { YATAI.GET.TABLE().GetText( "CommonPositive" ), YATAI.GET.TABLE().GetText( "CommonNegative" ) };
        // Buttons pair with actions by index. The positive choice runs OpenWithRuby, and the
        // negative one only re-enables the pay button.
        Action[] buttonAction = { OpenWithRuby, () => { rubyOpenButton.interactable = true; } };
        CommonPopup.Create( confirmMessage, buttonName, buttonAction, "PopupUI", 10, true );

        return;
    }

    void OpenWithRuby(){
        willOpenGate = true;
        rubyCostPay = 0;
        // The whole cost is recorded as coins with rubies at zero, recomputed from the current
        // star count.
        coinCostPay = GetOpenCost();
        starOpen = false;

        // とびらオープン時 ログ送信
        LogSender.AFLogGateOpen( gateIndex, false );
        LogSender.GALogGateCoinOpen( gateIndex, GetOpenCost() );

        // ClosePopup passes these values to OpenGate once the close animation ends.
        ClosePopup();
    }
}
