/*
 * Runs the title screen. Start shows the title visuals, music and a looping parade of waiters,
 * hides the start button behind a loading indicator, then fades in and chains the version check,
 * Pmang+ initialization and guest login. A successful login stores member info and loads save data
 * from the server; a failed login or the editor path goes straight to EndLoading, which reveals
 * the start button. The start button leads to StageSelectScene, by way of a tutorial popup in
 * debug builds, where IMGUI buttons also edit save data.
 */
using DG.Tweening;
using PmangPlus.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TitleScene : SceneManager
{
    /// <summary>
    /// Cached by GetInstance; it stays null until a lookup finds a TitleScene in the loaded scene.
    /// </summary>
    static TitleScene __instance = null;

    public GameObject cautionObjects;
    public GameObject titleObjects;

    public Image startButtonImage;
    public Button startButton;      //ゲームスタート

    public Text startButtonText;
    public Text messageText;
    public ScaleAnimation animController;

    public Text versionText;

    public TitleAnimation titleAnimation;

	public List<GameObject> cautionList = new List<GameObject>();
    private enum enCautionIndex
    {
        SaveData= 0
    }

    /// <summary>
    /// Raised by each debug IMGUI button and cleared by ResetGUITap 0.1 s later; while it is
    /// raised, OnStartButton does nothing.
    /// </summary>
    bool tapGUI = false;    //複数回押されないように

    /// <summary>
    /// The step used by the Test popup choice; values below 1 are raised to 1.
    /// </summary>
    public int tutorialTestStep = 1;

    int cautionIndex = 0;
    /// <summary>
    /// Holds only the newest waiter sequence. Each callback replaces it, so killing it stops the
    /// whole chain.
    /// </summary>
    DG.Tweening.Sequence waiterAni;	//演者演出

    public static TitleScene GetInstance()
    {
        if (__instance == null)
        {
            // FindObjectOfType gives null when no TitleScene is found, so the next call searches
            // again.
            __instance = GameObject.FindObjectOfType(typeof(TitleScene)) as TitleScene;
        }
        return __instance;
    }

    bool initialize = false;

    #region 計測用
    /// <summary>
    /// True during login and server loading; Update adds frame time to loadingTime only while it is
    /// set.
    /// </summary>
    bool isCheckLoadingTime = false;
    long loadingTime = 0;

    public long GetLoadingTime() {
        return loadingTime;
    }
	#endregion

    protected override void Awake()
    {
        base.Awake();
        Application.targetFrameRate = YATAI.Common.FPSRate;
    }

    // Use this for initialization
	public void Start () {
        versionText.text = "Ver. " + YATAI.Common.APP_VERSION;

        cautionObjects.SetActive(false);

        titleObjects.SetActive (true);
        YATAI.Common.SetLanguageText( startButtonText, "Title_TapToStart");

        SoundManager.GetInstance().PlayBGM (BGMIndex.Title);

        animController.Init();
        animController.Play();

        StartWaiterAnimation();

        titleAnimation.StartAnimation();

        AppsFlyerEventSender.InitAppsFlyer();

        // The start button stays hidden until EndLoading, so it can't be pressed before login and
        // data loading finish.
        ShowStartButton(false);

        if(loadingIndicator != null)
        {
            loadingIndicator.gameObject.SetActive(true);
        }

        // The version check starts only after the fade-in completes, and its callback begins
        // login.
        StartFadeIn(StartVersionCheck);
	}

    public void StartVersionCheck() {
        VersionChecker.GetInstance().CheckVersion(LoginAndLoadData);
    }

    public void LoginAndLoadData() {
        Debug.Log ("★★★ Start PP Init ★★★");
        // Order matters: the plugin receives its app ID, key and settings before the guest login
        // request is sent.
        InitPmangPlus ();       //プロパティ初期設定

        Debug.Log ("★★★ Start PP Login ★★★");
        LoginPmangPlus();       //ログイン処理
    }

	void Update(){

        if (isCheckLoadingTime) {
            // Whole milliseconds are added per frame. Because the cast truncates, a 0.0167 s frame
            // adds 16.
            loadingTime += (long)(Time.deltaTime * 1000);
        }

        if (sendError && GoogleAnalyticsV4.instance != null)
        {
            // Logs the screen once, then clears the flag so later frames don't repeat it.
            GoogleAnalyticsV4.instance.LogScreen(sceneName);
            sendError = false;
        }
    }

	//▽ 演出
	private void StartWaiterAnimation()
	{
		//0.5秒から3.5秒のランダムな間隔をあけて
		waiterAni = DOTween.Sequence();
		// A fresh random gap of 0.5 to 3.5 seconds is drawn for each waiter.
		waiterAni.AppendInterval(UnityEngine.Random.Range(0.5f, 3.5f));
		waiterAni.AppendCallback(() => {
            // The integer overload of Random.Range excludes its maximum, giving indexes 1 to 8.
            Waiter waiter = Waiter.Create(UnityEngine.Random.Range(1, 9));  //8人ランダムで登場

            waiter.SetSortingOrder(30, "OverlayUI");
            waiter.DoTitleAnimation();

            // The chain restarts itself after each waiter, so the parade continues until waiterAni
            // is killed.
            StartWaiterAnimation();
        });
	}

    void OnGUI() {
        if (Debug.isDebugBuild) {

            // The other buttons are 50 px in the editor and 100 px on devices; the reset button is
            // 100 px in both.
            Rect resetButtonRect = YATAI.Common.IsUnityEditor() ? new Rect(10, 10, 100, 100) : new Rect(10, 10, 100, 100);
            Rect openButtonRect = YATAI.Common.IsUnityEditor() ? new Rect(130, 10, 50, 50) : new Rect(130, 10, 100, 100);
            Rect chefButtonRect = YATAI.Common.IsUnityEditor() ? new Rect(200, 10, 50, 50) : new Rect(250, 10, 100, 100);
            Rect clearButtonRect = YATAI.Common.IsUnityEditor() ? new Rect(130, 65, 50, 50) : new Rect(370, 10, 100, 100);

            if (GUI.Button(resetButtonRect, "Save\nReset")) {
                tapGUI = true;
                YATAI.GET.DATA().ResetSaveData();

                // Kills any running fade first, so a repeated reset restarts the message at full
                // opacity instead of letting an older tween hide it.
                DOTween.Kill(messageText);
                messageText.color = new Color(messageText.color.r, messageText.color.g, messageText.color.b, 1f);
                messageText.gameObject.SetActive(true);
                messageText.text = "Save Data Reset..";
                messageText.DOFade(0f, 3f).SetEase(Ease.InOutQuart).OnComplete(() => {
                    messageText.gameObject.SetActive(false);
                });

                // Clears tapGUI after 0.1 s; each debug button schedules this the same way.
                Invoke("ResetGUITap", 0.1f);
            }

            if (GUI.Button(openButtonRect, "All\nOPEN")) {
                tapGUI = true;
                YATAI.GET.DATA().AllSpotOpen();
                Invoke("ResetGUITap", 0.1f);
            }

            if (GUI.Button(chefButtonRect, "All\nCHEF")) {
                tapGUI = true;
                YATAI.GET.DATA().AllChefGet();
                Invoke("ResetGUITap", 0.1f);
            }

            if (GUI.Button(clearButtonRect, "All\nClear")) {
                tapGUI = true;
                YATAI.GET.DATA().AllClear();
                Invoke("ResetGUITap", 0.1f);
            }
        }
    }

	//▽ 各種ボタン動作設定
	#region OnButton関係
	public void OnStartButton(){

        //GUIをタップしたときはタイトルの挙動をやめる
        if (tapGUI) {
            return;
        }

        SoundManager.GetInstance().PlaySE(UISEIndex.Button);
	
        // Release builds go straight to stage select; debug builds first offer Test, Continue or
        // Skip for the tutorial.
        if (!Debug.isDebugBuild) {
            if (waiterAni != null) {
                // Every exit path in this region stops the waiter chain before changing scenes.
                waiterAni.Kill();
            }

            ChangeScene("StageSelectScene");
        }
        else {
            string message = "Restart Tutorial?";
            string[] buttonText = {"Test", "Continue", "Skip"};
            // Callbacks match the button labels by position.
            Action[] callbacks = {OnClickTestTutorial, OnClickContinueTutorial, OnClickSkipTutorial};

            CommonPopup.Create(message, buttonText, callbacks, "PopupUI", 10, true);
        }
    }

    //テストチュートリアル開始まで飛ばす
    public void OnClickTestTutorial() {
        TutorialManager tManager = TutorialManager.GetInstance();
        // Passing false, where Skip passes true, leaves the main-menu tutorials to be played.
        tManager.SaveAllMainMenuTutorial(false); //とりあえずメインメニューをやる

        if(tutorialTestStep < 1) {
            // For example, 0 or -3 becomes 1.
            tutorialTestStep = 1;   //ステップは1から
        }

        tManager.CurrentStep = tutorialTestStep;

        if (waiterAni != null) {
            waiterAni.Kill();
        }

        ChangeScene("StageSelectScene");
    }

    public void OnClickContinueTutorial() {
        if (waiterAni != null) {
            waiterAni.Kill();
        }

        ChangeScene("StageSelectScene");
    }

    //デバック用
    public void OnClickSkipTutorial(){
        TutorialManager tManager = TutorialManager.GetInstance();
        tManager.SaveAllMainMenuTutorial(true); //とりあえずメインメニューを飛ばす

        if (waiterAni != null) {
            waiterAni.Kill();
        }

        ChangeScene("StageSelectScene");
    }

    void ResetGUITap() {
        // CancelInvoke with no argument drops every other pending Invoke on this component. With
        // taps at 0 s and 0.05 s, tapGUI clears at 0.1 s and the 0.15 s timer never runs.
        CancelInvoke();
        tapGUI = false;
    }
    #endregion

    //▽ Pmang+SDK連携
    #region Pmamg+SDK連携

    /* 新規課金システム対応のログイン処理
     * プロパティファイルの内容を取り込みプロパティ作成
     * プロパティ作成のID, KEYをログイン処理に設定
     */
    private void InitPmangPlus() {
        // Builder values come from PmangPlusSettings; device ID sharing and IMEI use are turned
        // off, and analytics is turned on.
        var pb = new PropertyBuilder(PmangPlusSettings.PmangAppId, PmangPlusSettings.PmangAppKey, PmangPlusSettings.PmangAppSecret) //aes256key should be 32 bytes
            .TargetServer(PmangPlusSettings.TargetServer)
            .LogLevel(PmangPlusSettings.LogLevel)
            .AndroidGcmSenderId(PmangPlusSettings.GcmSenderId)
            .ShareUdid(false)
            .AndroidUseImei(false)
            .UseAnalytics(true);		// set true if need to use google analytics service

        pb.AndroidMarket(PmangPlusSettings.AndroidMarket)
            .AndroidScreenOrientation(PmangPlusSettings.AndroidScreenOrientation)
            .AndroidCsboardOrientation(PmangPlusSettings.AndroidCSBoardOrientation);

        // The whole configuration reaches the plugin as a single JSON string.
        PPPlugController.Instance.Initialize(pb.ToJSON());
    }

    private void LoginPmangPlus() {

        // The editor skips login entirely and unlocks the start button at once.
        if (YATAI.Common.IsUnityEditor()) {
            EndLoading();
            return;
        }

        isCheckLoadingTime = true;
        // Timing restarts from zero on each login attempt.
        loadingTime = 0;

        PPPlugController.Instance.SetAdvertisePolicyLocal (true, true);

        Debug.Log("★★★ Send Login.. ★★★");

        IAPManager.GetInstance().SetRetryCallbacks();

        //ゲスト
        PPPlugController.Instance.LoginByGamePlayIdGuest(new PPEventHandler(
            (string msg) => {	//成功

                Debug.Log("★★★ success login ★★★");

                PPLoginMemberInfo.SetPPIsLogin(true);

                // The success message is JSON; its parsed member fields feed the stored values
                // below.
                PmangPlusLoginResultJSON ppLogin = JsonUtility.FromJson<PmangPlusLoginResultJSON>(msg);

                //member_id をアプリ内で利用できるようにグローバル変数に入れて再利用
                PPLoginMemberInfo.SetPPMembarId(ppLogin.value.member.member_id);
                //access_token をアプリ内で利用できるようにグローバル変数に入れて再利用。
                PPLoginMemberInfo.SetPPAccessToken(ppLogin.value.access_token);
                //ユーザーのherewego 統一登録国家
                PPLoginMemberInfo.SetPPRegNation(ppLogin.value.member.reg_nation);

                PPLoginMemberInfo.SetIsGuestLogin(ppLogin.value.is_guest_login);
                PPLoginMemberInfo.SetPPConflictMemberID(ppLogin.value.conflict_member_id);

                Debug.Log("★★★★★★ guest login ★★★★★★ " + PPLoginMemberInfo.GetPPIsGuestLogin());
                Debug.Log("★★★★★★ member id ★★★★★★ " + PPLoginMemberInfo.GetPPMemberId());
                // The conflict ID is logged only when it isn't empty.
                if (PPLoginMemberInfo.GetPPConflictMemberID() != string.Empty) {
                    Debug.Log("★★★★★★ conflict member id ★★★★★★ " + PPLoginMemberInfo.GetPPConflictMemberID());
                }

                //お店を出す国家として設定
                YATAI.GET.DATA().SetStoreRegionCode(ppLogin.value.member.reg_nation);

                LogSender.AFLogLogin();
                LogSender.GALogLoadingTime(enCheckTimeTarget.PMANGPLUS_LOGIN, true, loadingTime);

                Debug.Log("★★★ load data from server ★★★");

                // isCheckLoadingTime stays true, so from here on loadingTime measures the server
                // save load instead of login.
                loadingTime = 0;

                // EndLoading is passed as the load's callback, so the start button waits for it.
                YATAI.GET.DATA().LoadSaveDataFromServer(EndLoading);
                IAPManager.GetInstance().RequestPriceInfo();
            },
            (string msg) => {	//失敗
                Debug.Log("★★★ failed login ★★★");

                PPLoginMemberInfo.SetPPIsLogin(false);//login(guest)fail

                PPUtils.Log("login fail: ", msg);

                // EndLoading stops the timer but leaves loadingTime unchanged, so the failure log
                // below still reports the login duration.
                EndLoading();
                LogSender.GALogLoadingTime(enCheckTimeTarget.PMANGPLUS_LOGIN, false, loadingTime);
            }
        ));

        //代理店ログイン
        LogSender.GALogRelogin();
    }

    public void EndLoading() {

        Debug.Log("★★★ End Loading ★★★" + " PPBuy:" + YATAI.GET.DATA().GetSaveData().DidPremiumPackageBuy());     //ここで課金済みかを探しておく

        // Stops the Update timer; loadingTime keeps its last value.
        isCheckLoadingTime = false;

        if(loadingIndicator != null)
        {
            loadingIndicator.gameObject.SetActive(false);
        }

        ShowStartButton(true);
    }

    public void ShowStartButton( bool flag ) {
        // The button and its image are always shown or hidden together.
        startButton.gameObject.SetActive( flag );
        startButtonImage.gameObject.SetActive( flag );
    }

    #endregion
}
