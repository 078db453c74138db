/*
 * Runs one stage play session as a three-state machine. Start sets up the core game, localizes the
 * intro sprites, enters START, and starts the BGM and fade-in, and Update ticks the current state
 * every frame. START plays the intro and then either hands off to a tutorial or enters PLAY. PLAY
 * advances the core game each frame until it reports the play is over, then enters RESULT. RESULT
 * shows the clear or failure popup and logs the outcome, and after a delay a tap calls
 * ExitPlayScene, which saves the play data and picks the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StagePlayScene : SceneManager {

    private StateMachine<enStagePlayState> FSM = new StateMachine<enStagePlayState>();

    //シングルトン対応
    private static StagePlayScene __instance = null;
    public static StagePlayScene GetInstance(){
        // Looked up in the scene on first use and then cached.
        if( null == __instance ) __instance = FindObjectOfType( typeof( StagePlayScene ) ) as StagePlayScene;
        return __instance;
    }

    /// <summary>
    /// 現在のステートを取得
    /// </summary>
    /// <returns></returns>
    public enStagePlayState GetCurState(){
        return FSM.GetCurState().GetState();
    }

    // START演出オブジェクト
    public GameObject startText;
    public SpriteRenderer tapToContinueText;
    public ChefSkillDisplay chefSkillDisplay;

    public void Start(){
        // The START intro reads the chef, item icons and stage data from the core game, so setup
        // comes before the state machine starts.
        YATAI.GET.COREGAME().Setup( enPlayMode.STAGE );
        // CSVから取得した値を各テキスト・スプライト表示に反映させる-------------------------------

        // START演出の文字を日本語に指す。
        if( YATAI.GET.DATA().GetCurLanguageType() == enLanguageType.JA){ //日本語の場合
            // Only Japanese swaps the sprites, and any other language keeps the ones already on
            // the renderers.
            startText.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/CoreGame/TextImage/StartText_JP"); // CSVから取得した値を自動的にレンダラーが別のスプライトを反映
            tapToContinueText.sprite = Resources.Load<Sprite>("Sprite/CoreGame/TextImage/TapToContinueText_JP");
        }

        //--------------------------------------------------------------------------------------
        FSM.SetInitState(new STARTState(this));
        SoundManager.GetInstance().PlayBGM( BGMIndex.Game );
        StartFadeIn();
		
		// 規定回数に応じて広告の抽選を行う
		MoreGameManager.GetInstance().DecreaseRecommendAppearCount();

    }

    private void Update(){
        FSM.UpdateState();
    }

    /// <summary>
    /// A retire skips saving the last play data. Routing is checked in order: a retire or zero
    /// stars goes back to stage select even on the last stage. Otherwise a spot index equal to
    /// allStageCount goes to the all-clear scene, a repeat play returns to stage select, and a
    /// first clear may show an in-house ad first.
    /// </summary>
    public void ExitPlayScene( bool retire = false ){

        // プレイデータ更新
        if( !retire ){
            int _spotIndex = YATAI.GET.DATA().GetCurPlaySpotIndex();
            int _clearStar = YATAI.GET.COREGAME().GetCurClearStar();
            int _score = YATAI.GET.COREGAME().GetCurScore();
            YATAI.GET.DATA().SetLastPlayData( new SpotPlayData( _spotIndex, _clearStar, _score ) );
        }

        // リタイアもしくは、星を獲得できなかった場合は、ステージ選択へ
        if( retire || YATAI.GET.COREGAME().GetCurClearStar() == 0 ){
            ReturnToStageSelectScene();
        }
        // 最終面の場合は、全ステージクリアシーンへ
        else if( YATAI.Common.allStageCount == YATAI.GET.DATA().GetCurPlaySpotIndex() ){
            ChangeScene("AllStagesClearScene");
        }
        // リピートプレイの場合は、ステージ選択へ
        else if( YATAI.GET.DATA().repeatPlay ){
            ReturnToStageSelectScene();
        }else{
            // ステージクリアシーンのアド対応
            var moreGame = MoreGameManager.GetInstance().CheckInHouseAds( "stageclear", YATAI.GET.DATA().GetCurPlaySpotIndex() );
            // ReturnToStageSelectScene is passed to the interstitial. With no ad, the scene
            // changes at once.
            if( moreGame != null ) InterstitialPopup.Create( moreGame, ReturnToStageSelectScene, 0.0f );
            else ReturnToStageSelectScene();
        }
    }

    public void ReturnToStageSelectScene() {
        ChangeScene( "StageSelectScene" );
    }

    #region ステート

    /// <summary>
    /// ステートを変化
    /// </summary>
    public void ChangeState(){
        // Public way into PLAY. When STARTState starts a tutorial it stays in START and does not
        // enter PLAY itself.
        FSM.ChangeState( new PLAYState( this ) );
    }

    /// <summary>
    /// STARTステート
    /// おもに演出を担当
    /// </summary>
    public class STARTState : BaseState<enStagePlayState> {

        StagePlayScene owner;

        public STARTState( StagePlayScene _owner ){
            owner = _owner;
            state = enStagePlayState.START;
        }

        //===========================================================================================
        public override void EnterState() {
            owner.startText.SetActive( true );
            SpriteRenderer startTextSr = owner.startText.GetComponent<SpriteRenderer>();
            Chef chef = YATAI.GET.COREGAME().GetChef();

            // シーケンスで順番に演出を再生
            Sequence seq1 = DOTween.Sequence();

            // Timeline from entry: item icons appear at 0.85 s, the skill display starts at once,
            // and the START text slides to x 0 from 0.5 s to 1.5 s.
            seq1.AppendInterval( 0.85f );
            seq1.AppendCallback( () => {
                YATAI.GET.COREGAME().ShowPlayItemIcons();
            } );
            owner.chefSkillDisplay.gameObject.SetActive( true );
            owner.chefSkillDisplay.SetChef( YATAI.GET.DATA().GetCurChef() );
            owner.chefSkillDisplay.StartAnimation();

            Sequence seq = DOTween.Sequence();

            // ちょっと待ちます
            seq.AppendInterval( 0.5f );
            // STARTテキスト移動開始
            seq.Append( owner.startText.transform.DOMoveX(0f, 1f).SetEase(Ease.OutElastic) );
            // Around 1.5 s the chef walks to refChefPos over 1.5 s and then idles. The item icons
            // move 0.35 s later, and the text shakes while settling to scale 0.95 for 1.8 s.
            seq.AppendCallback( () => {
                chef.StartAnimation( ChefAniName.WALK[1], true, 1.0f, true );
                chef.transform.DOMove(YATAI.GET.COREGAME().refChefPos.transform.position, 1.5f ).OnComplete( () => {
                    chef.StartAnimation( ChefAniName.IDLE[1], true, 1.0f, true );
                } );
                // ちょっと待ちます
                Sequence seqPlayItem = DOTween.Sequence();
                seqPlayItem.AppendInterval( 0.35f );
                seqPlayItem.AppendCallback( () => {
                    YATAI.GET.COREGAME().MovePlayItemIcons();
                } );

                // 振動演出開始
                Sequence seq2 = DOTween.Sequence();
                seq2.Append( owner.startText.transform.DOScale( 0.95f, 1.8f ).SetEase( Ease.OutElastic ) );
                // Inserted at time 0 so the shake runs alongside the scale rather than after it.
                seq2.Insert( 0.0f, owner.startText.transform.DOShakePosition( 1.8f, 0.075f, 100, 90.0f ) );

                // 演出終わりに、ちょいテキスト拡大&透過
                seq2.AppendCallback( () => {
                    owner.chefSkillDisplay.DisappearAnimation();
                    // The text bursts to 10x while fading out over 0.15 s, so the intro ends about
                    // 3.45 s after entry.
                    Sequence effectSeq = DOTween.Sequence();
                    effectSeq.Append( owner.startText.transform.DOScale( 10f, 0.15f ) );
                    effectSeq.Insert( 0.0f, startTextSr.DOFade( 0.0f, 0.15f ) );
                    effectSeq.AppendCallback( () => {

                        // ここまでSTART演出
                        YATAI.GET.DATA().AdjustTutorialStep();
                        // スポット位置によりチュートリアル再生
                        List<int> playTutorial = new List<int>(){ 2, 3, 4, 6, 7, 8, 9 };
                        int tutorialStep = TutorialManager.GetInstance().CurrentStep;
                        int spotId = YATAI.GET.COREGAME().GetStageData().GetSpotIndex();
                        // A tutorial starts only when the current step is in the list and that
                        // step's check value equals this stage's spot. Any other case enters PLAY
                        // directly.
                        if( playTutorial.Contains( tutorialStep ) && 
                            YATAI.GET.TABLE().GetTutorialTableData( tutorialStep ).GetCheckValue() == spotId ){ // 対象のスポットに入った場合
                            TutorialManager.GetInstance().StartTutorial();
                        }else{
                            owner.FSM.ChangeState( new PLAYState( owner ) );
                        }
                    } );
                } );
            } );
        }


        public override void ExitState(){
            // The START text is destroyed here, so this state cannot be entered again in the same
            // scene.
            Destroy( owner.startText.gameObject );
        }


        public override void UpdateState(){
        }
    }

    /// <summary>
    /// プレイ中ステート
    /// </summary>
    public class PLAYState : BaseState<enStagePlayState> {

        StagePlayScene owner;

        public PLAYState( StagePlayScene _owner ){
            owner = _owner;
            state = enStagePlayState.PLAY;
        }

        public override void EnterState() {
            // StartPlay here and EndPlay in ExitState bracket the play.
            YATAI.GET.COREGAME().StartPlay();
        }


        public override void ExitState(){
            YATAI.GET.COREGAME().EndPlay();
        }


        /// <summary>
        /// UpdatePlay returns false once play is over, and the switch to RESULT then happens in
        /// that same frame.
        /// </summary>
        public override void UpdateState(){

            // プレイ状態更新
            bool _isPlaying = YATAI.GET.COREGAME().UpdatePlay();

            // クリア
            if( !_isPlaying ){
                // クリア用演出ステートへ
                owner.FSM.ChangeState( new RESULTState( owner ) );
                return;
            }
        }
    }

    /// <summary>
    /// 結果ステート
    /// </summary>
    public class RESULTState : BaseState<enStagePlayState> {

        StagePlayScene owner;

        public RESULTState( StagePlayScene _owner ){
            owner = _owner;
            state = enStagePlayState.RESULT;
        }

        public override void EnterState() {
            // Clear conditions are evaluated first because the star count below depends on them.
            // Any star above zero counts as a win.
            YATAI.GET.COREGAME().CheckClearCondition();
            bool playerWins = true;
            if( YATAI.GET.COREGAME().GetCurClearStar() > 0 ){
                ResultPopupClear.Create();
            }else{
                ResultPopupFailed.Create();
                playerWins = false;
            }

            // 数秒経過後、タップできるようになる
            owner.tapToContinueText.gameObject.SetActive( false );
            // The tap prompt stays hidden until the coroutine reveals it five seconds later.
            owner.StartCoroutine( DelayCoroutine() );

            // log生成
            int score = YATAI.GET.COREGAME().GetCurScore();
            int starCount = YATAI.GET.COREGAME().GetCurClearStar();
            bool repeatPlay = YATAI.GET.DATA().repeatPlay;
            if( playerWins ){
                LogSender.GALogStageClear( starCount, score, repeatPlay );
            }else{
                LogSender.GALogStageFailed( score, repeatPlay );
            }
            LogSender.AFLogStagePlay( playerWins, score, starCount, repeatPlay, YATAI.GET.DATA().GetCurUseItems() );
        }

        /// <summary>
        /// Per-instance flag that stays false until DelayCoroutine finishes its wait, so earlier
        /// taps are ignored.
        /// </summary>
        bool readyToTap = false;
        IEnumerator DelayCoroutine(){

            readyToTap = false;

            yield return new WaitForSeconds( 5.0f );

            owner.tapToContinueText.gameObject.SetActive( true );
            owner.tapToContinueText.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );

            Sequence tap = DOTween.Sequence();
            tap.Append( owner.tapToContinueText.DOFade( 1.0f, 0.5f ) );
            tap.Insert( 0f, owner.tapToContinueText.transform.DOScale( 0.7f, 0.5f ) );
            // Fades in while scaling to 0.7 over 0.5 s, then yoyos forever.
            tap.SetLoops( -1, LoopType.Yoyo );

            readyToTap = true;
        }

        public override void ExitState(){
        }


        public override void UpdateState(){
            // Reacts to a mouse-button release, checked every frame.
            if( Input.GetMouseButtonUp( 0 ) ){
                if( !readyToTap ){ return; }
                SoundManager.GetInstance().PlaySE( UISEIndex.Button );
                StagePlayScene.GetInstance().ExitPlayScene();
                // Cleared after exiting so later taps do not call ExitPlayScene again.
                readyToTap = false;
            }
        }
    }

    #endregion

    //外部からOSのBackキーが呼ばれる時の処理
    public override void OnAndroidBackKeyDown(){

        //ゲーム進行中の一時停止中は、一時停止を解除する
        YATAI.GET.COREGAME().ResumeByAndroidBackKey();

    }

}
