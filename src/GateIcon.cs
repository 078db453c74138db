/*
 * Drives a stage-select gate icon. Create instantiates the prefab and caches its Button and Image,
 * and SetState switches the icon between an inert look, a pulsing selectable look and a cleared
 * look. OnTapped routes each tap by that state. A cleared gate stays tappable, pulses gently and
 * shows the coupon label only when CheckCouponGet passes. Every state change also loads a sprite
 * chosen by the state's numeric value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GateIcon : SpotIcon {

    /// <summary>
    /// クーポン有無表示用のテキスト
    /// </summary>
    public Text couponText;

    /// <summary>
    /// ボタンのイメージ
    /// </summary>
    private Image buttonImage;

    /// <summary>
    /// Instances are meant to come from Create, which also runs Initiate.
    /// </summary>
    private GateIcon(){}

    /// <summary>
    /// インスタンス化
    /// </summary>
    /// <param name="_spotIndex"></param>
    public static GateIcon Create( int _spotIndex ){
        GateIcon obj = ( Instantiate( Resources.Load( "Prefab/StageSelectScene/GateIcon" ) ) as GameObject ).GetComponent<GateIcon>();
        obj.Initiate( _spotIndex );
        return obj;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_spotIndex"></param>
    void Initiate( int _spotIndex ){
        spotIndex = _spotIndex;
        // SetState reads button and buttonImage, so Initiate has to run before any state change.
        button = this.gameObject.GetComponent<Button>();
        buttonImage = this.gameObject.GetComponent<Image>();
        couponText.gameObject.SetActive( false );
    }

    public override void SetState( enSpotIconState newState ) {
        
        curState = newState;
        switch( curState ){
            case enSpotIconState.DISABLE:
                // Killing the tweens on the transform and resetting the scale stops an interrupted
                // pulse from leaving the icon enlarged.
                DOTween.Kill( this.gameObject.transform );
                button.interactable = false;
                transform.localScale = Vector3.one;
                couponText.gameObject.SetActive( false );
            break;
            case enSpotIconState.SELECTABLE:
                button.interactable = true;
                DOTween.Kill( this.gameObject.transform );
                transform.localScale = Vector3.one;
                // Pulses between scale 1.0 and 1.1 every half second until the next state change
                // kills it.
                this.gameObject.transform.DOScale( 1.1f, 0.5f ).SetLoops( -1, LoopType.Yoyo );
                couponText.gameObject.SetActive( false );
            break;
            case enSpotIconState.CLEARED:
                if( CheckCouponGet( spotIndex ) ){
                    button.interactable = true;
                    DOTween.Kill( this.gameObject.transform );
                    transform.localScale = Vector3.one;
                    this.gameObject.transform.DOScale( 1.05f, 0.5f ).SetLoops( -1, LoopType.Yoyo );
                    couponText.gameObject.SetActive( true );
                }else{
                    button.interactable = false;
                    DOTween.Kill( this.gameObject.transform );
                    transform.localScale = Vector3.one;
                    couponText.gameObject.SetActive( false );
                }
            break;
        }

        // The state's integer is padded to two digits, so a value of 2 loads GateIcon02.
        buttonImage.sprite = Resources.Load<Sprite>( string.Format( "Sprite/StageSelectScene/Gate/GateIcon{0:00}", (int)curState ) );

    }

    /// <summary>
    /// クーポンが取得できるゲート解放かを返す
    /// </summary>
    bool CheckCouponGet( int gateIndex ){
        // Coupons apply only in the Japan store and only to gate 1001. Every other gate or store
        // returns false.
        if( !YATAI.GET.DATA().IsJapanStore() ) return false;
        if( gateIndex != 1001 ) return false;
        return true;
    }

    /// <summary>
    /// タップされた時に呼ばれる
    /// </summary>
    public override void OnTapped(){

        if( curState == enSpotIconState.SELECTABLE ){
            StageSelectScene.GetInstance().OpenGatePopup( spotIndex );
        }
        else if( curState == enSpotIconState.CLEARED && CheckCouponGet( spotIndex ) ){
            CouponPopup.Create( null, spotIndex );
        }

        // The base handler runs after the state-specific action, whichever branch was taken.
        base.OnTapped();
    }
}
