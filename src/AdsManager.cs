/*
 * Runs one rewarded-video ad request at a time through the AdMob rewarded-video plugin and turns
 * its outcome into an in-game reward. RequestAd stores the request, blocks taps, stops background
 * music and asks the plugin to load. The plugin event handlers only write nextState or the reward,
 * and Update acts on each change of state: it shows an error popup on LOADERROR and finishes on
 * DONE. Both paths end in DoneAllAdProcess, which grants the reward, stores the cooldown that
 * GetAdsCoolTime reads, runs the caller's callback and returns both states to NONE.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// NONE is the only state in which RequestAd accepts a request; Update does nothing for LOADING
    /// and SHOWING, while LOADERROR and DONE trigger work there.
    /// </summary>
    public enum enState
    {
        NONE,
        LOADING,
        LOADERROR,
        SHOWING,
        DONE,
    }

    //-- singleton
    private static AdsManager __instance = null;

    //-- Ad Info
    enState curState = enState.NONE;
    /// <summary>
    /// Written by RequestAd and the plugin event handlers; curState only catches up inside Update,
    /// so a difference between the two marks a pending transition.
    /// </summary>
    enState nextState = enState.NONE;
    bool isEventHandlersSet = false;
    TapBlocker tapBlocker = null;
    /// <summary>
    /// Set by RequestAd and cleared by ResetAllInfo; SetReward and SetCoolTime both switch on the
    /// unit, so it must still hold the request when the close event is handled.
    /// </summary>
    enAdsUnit requestedAdUnit = enAdsUnit.NONE;
    int requestedAdUnitArg = 0;
    /// <summary>
    /// The caller's completion action, invoked by DoneAllAdProcess on every outcome: a reward, no
    /// reward, or a confirmed error popup.
    /// </summary>
    System.Action updateCallback = null;

    //-- Reward
    YATAI.Reward adReward = null;

    //-- Error String
    string errorString;

    //-- GA Log Info
    enLackPopupEntrance popupEntrance = enLackPopupEntrance.UNKNOWN;
    int entranceIndex = 0;

    /// <summary>
    /// Get Instance
    /// </summary>
    public static AdsManager GetInstance()
    {
        // Lazily resolves the singleton: an AdsManager already in the scene is returned as found,
        // otherwise a new persistent object is built, and Initiate is called here only for that
        // new one.
        if (__instance == null)
        {
            __instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;
            if (__instance == null)
            {
                GameObject go = new GameObject("AdsManager");
                DontDestroyOnLoad(go);
                go.layer = LayerMask.NameToLayer("Ignore Raycast");
                __instance = go.AddComponent<AdsManager>();
                __instance.Initiate();
            }
        }
        return __instance;
    }
    //--

    /// <summary>
    /// Initiate
    /// </summary>
    public void Initiate()
    {
        /// AdMob Event Initiate
        if (isEventHandlersSet == false)
        {
            RewardBasedVideoAd.Instance.OnAdLoaded += OnAdLoaded;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad += OnAdLoadFailed;
            RewardBasedVideoAd.Instance.OnAdRewarded += OnAdRewarded;
            RewardBasedVideoAd.Instance.OnAdClosed += OnAdClosed;
            isEventHandlersSet = true;
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
        //-- 상태가 변경되지 않았으면 리턴
        if (curState == nextState)
            return;

        //-- 변경시
        switch (nextState)
        {
            //-- 광고로딩 실패
            case enState.LOADERROR:
                // On the error path curState stays LOADERROR until the popup's confirm button runs
                // DoneAllAdProcess, so RequestAd rejects new requests in the meantime.
                ShowErrorPopup();
                break;
            //-- 완료됨
            case enState.DONE:
                DoneAllAdProcess();
                break;
            default:
                break;
        }

        // Runs after the switch, so when DoneAllAdProcess has already reset nextState to NONE this
        // copies NONE and the manager ends idle; for LOADING and SHOWING it only records the
        // state.
        curState = nextState;
    }

    /// <summary>
    /// 리워드 비디오 광고 요청 가능 여부
    /// 인터넷, 에디터 상태를 체크해서 불가능하면 false를 리턴한다.
    /// </summary>
    public bool CanRequestAds()
    {
        // 네트워크 연결 되어 있지 않으면 false
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;

        //-- 에디터가 아닌 경우만 요청 가능
        if (YATAI.Common.IsUnityEditor() == true)
            return false;

        return true;
    }

    /// <summary>
    /// 요청정보 리셋
    /// </summary>
    void ResetAllInfo()
    {
        Debug.Log("★★★ ResetAllInfo.. " + System.DateTime.Now);

        // Clears only the request data; curState, nextState and the tap blocker are left
        // untouched, so state is managed by the callers.
        requestedAdUnit = enAdsUnit.NONE;
        requestedAdUnitArg = 0;
        updateCallback = null;

        adReward = null;

        popupEntrance = enLackPopupEntrance.UNKNOWN;
        entranceIndex = 0;

        errorString = null;
    }

    /// <summary>
    /// 광고 TapBlocker 생성
    /// </summary>
    void MakeTapBlocker()
    {
        if (tapBlocker == null)
        {
            GameObject go = Instantiate(Resources.Load("Prefab/Common/UI/TapBlocker")) as GameObject;
            tapBlocker = go.GetComponent<TapBlocker>();
        }
        SoundManager.GetInstance().StopBGM();
    }

    void KillTapBlocker()
    {
        if (tapBlocker != null)
        {
            tapBlocker.SetKill();
        }
        SoundManager.GetInstance().RestartBGM();
    }

    /// <summary>
    /// 남은 쿨타임초 리턴 
    /// </summary>
    public double GetAdsCoolTime(YATAI.enResourceType resourceType)
    {
        // Both resource types use a 7200-second cooldown counted from their last rewarded time,
        // and any other type reports none. Example: a reward 1800 s ago leaves 7200 - 1800 = 5400
        // s; one 9000 s ago gives -1800, which is clamped to 0.
        System.DateTime lastRewardedTime;

        double coolTimeSec;

        switch (resourceType)
        {
            case YATAI.enResourceType.EGGCOIN:
                lastRewardedTime = YATAI.GET.DATA().GetSaveData().GetLastTimeAdsRewardEgg();
                coolTimeSec = 7200;
                break;
            case YATAI.enResourceType.COIN:
                lastRewardedTime = YATAI.GET.DATA().GetSaveData().GetLastTimeAdsRewardCoin();
                coolTimeSec = 7200;
                break;
            default:
                return 0;
        }

        //-- 지난시간
        System.TimeSpan timeBetween = System.DateTime.Now - lastRewardedTime;
        double passedSec = timeBetween.TotalSeconds;
        double remained = coolTimeSec - passedSec;

        //-- 남은시간이 0보다 작으면 0리턴
        if (remained <= 0f)
            return 0;

        return remained;
    }

    /// <summary>
    /// 광고 유닛 정보
    /// </summary>
    public string GetUnitID(enAdsUnit unit)
    {
        // The ID depends on both unit and OS; an OS other than AOS or IOS leaves unitName null for
        // a known unit, and an unknown unit returns null directly.
        string unitName = null;

        YATAI.enOSType osType = YATAI.Common.GetOSType();
        switch (unit)
        {
            case enAdsUnit.EGGPOPUP:
                if (osType == YATAI.enOSType.AOS)
                {
                    unitName = "YOUR_ADMOB_EGGPOPUP_ANDROID_UNIT_ID";
                }
                else if (osType == YATAI.enOSType.IOS)
                {
                    unitName = "YOUR_ADMOB_EGGPOPUP_IOS_UNIT_ID";
                }
                break;
            case enAdsUnit.COINPOPUP:
                if (osType == YATAI.enOSType.AOS)
                {
                    unitName = "YOUR_ADMOB_COINPOPUP_ANDROID_UNIT_ID";
                }
                else if (osType == YATAI.enOSType.IOS)
                {
                    unitName = "YOUR_ADMOB_COINPOPUP_IOS_UNIT_ID";
                }
                break;
            case enAdsUnit.EGGBOX:
                if (osType == YATAI.enOSType.AOS)
                {
                    unitName = "YOUR_ADMOB_EGGBOX_ANDROID_UNIT_ID";
                }
                else if (osType == YATAI.enOSType.IOS)
                {
                    unitName = "YOUR_ADMOB_EGGBOX_IOS_UNIT_ID";
                }
                break;
            case enAdsUnit.COINBOX:
                if (osType == YATAI.enOSType.AOS)
                {
                    unitName = "YOUR_ADMOB_COINBOX_ANDROID_UNIT_ID";
                }
                else if (osType == YATAI.enOSType.IOS)
                {
                    unitName = "YOUR_ADMOB_COINBOX_IOS_UNIT_ID";
                }
                break;
            default:
                return null;
        }

        return unitName;
    }

    /// <summary>
    /// 광고 요청
    /// </summary>
    public void RequestAd(enAdsUnit unit, System.Action callback, int catIndex = 0, enLackPopupEntrance _popupEntrance = enLackPopupEntrance.UNKNOWN, int _entranceIndex = 0)
    {
        //-- 이미 요청중이면 리턴
        if (curState != AdsManager.enState.NONE)
            return;

        //-- Unit 이 none이면 리턴
        if (unit == enAdsUnit.NONE)
            return;

        // Only nextState moves here; curState stays NONE until the next Update runs.
        nextState = AdsManager.enState.LOADING;

        //-- 광고 요청중 관련 정보 초기화
        ResetAllInfo();

        //-- 광고 요청된 값 세팅
        updateCallback = callback;
        requestedAdUnit = unit;
        requestedAdUnitArg = catIndex;

        popupEntrance= _popupEntrance;
        entranceIndex = _entranceIndex;

        //-- 탭블락
        MakeTapBlocker();

        //-- AdMob 쪽에 요청
        string requestUnit = GetUnitID(unit);
        AdRequest.Builder adRequestBuilder = new AdRequest.Builder();
        AdRequest request = adRequestBuilder.Build();
        RewardBasedVideoAd.Instance.LoadAd(request, requestUnit);

        // adReward is null here because ResetAllInfo just cleared it; this call passes true, while
        // DoneAllAdProcess sends false together with the granted reward.
        LogSender.AFLogWatchAD(true, requestedAdUnit,popupEntrance,entranceIndex,adReward);
    }

    /// <summary>
    /// 광고본 후 리워드 SET
    /// </summary>
    public void SetReward()
    {
        // Called from OnAdRewarded; the reward comes from the game's own data, not from the
        // plugin's Reward argument, and any unit not listed leaves adReward null, so
        // DoneAllAdProcess grants nothing.
        Debug.Log("★★★ SET REWRARD " + requestedAdUnit);
        switch (requestedAdUnit)
        {
            case enAdsUnit.COINPOPUP:
                adReward = AdsManagerDefine.COINPOPUP_REWARD;
                break;
            case enAdsUnit.EGGPOPUP:
                adReward = AdsManagerDefine.EGGPOPUP_REWARD;
                break;
            case enAdsUnit.EGGBOX:
            case enAdsUnit.COINBOX:
                //-- 재료 획득
                TreasureCatTableData treasureCat = YATAI.GET.TABLE().GetTreasureCatData(requestedAdUnitArg);
                // For box units requestedAdUnitArg is the treasure cat index passed as
                // catIndex.
                adReward = new YATAI.Reward(YATAI.enRewardType.RESOURCE, (int)treasureCat.GetRewardType(), treasureCat.GetRewardAmount());
                break;

        }
    }

    /// <summary>
    /// 쿨타임 세팅
    /// </summary>
    void SetCoolTime()
    {
        // Only the two popup units start a cooldown, and box units are granted without one; the
        // timestamp stored here is what GetAdsCoolTime later subtracts from the current time.
        switch (requestedAdUnit)
        {
            case enAdsUnit.COINPOPUP:
                YATAI.GET.DATA().SetLastTimeForAds(YATAI.enResourceType.COIN, System.DateTime.Now, true);
                YATAI.GET.DATA().SendLastTimeAdsReward(requestedAdUnit);
                break;
            case enAdsUnit.EGGPOPUP:
                YATAI.GET.DATA().SetLastTimeForAds(YATAI.enResourceType.EGGCOIN, System.DateTime.Now, true);
                YATAI.GET.DATA().SendLastTimeAdsReward(requestedAdUnit);
                break;
        }
    }

    /// <summary>
    /// Error 팝업 생성
    /// </summary>
    void ShowErrorPopup()
    {
        KillTapBlocker();

        LogSender.GALogAdRequestFailed((int)requestedAdUnit, errorString);

        // The confirm button is wired to DoneAllAdProcess, so closing the popup finishes the
        // request and fires the caller's callback with no reward.
        var priList = new System.Action[] { DoneAllAdProcess };
        var strList = new string[] { YATAI.GET.TABLE().GetText("CommonConfirm") };
        ErrorPopup.Create(YATAI.GET.TABLE().GetText("ErrorMessage"), errorString, strList, priList);
    }

    //-- 광고요청 프로세스 DONE
    void DoneAllAdProcess()
    {
        KillTapBlocker();

        // adReward is non-null only if OnAdRewarded ran for this request; an ad closed without
        // that event, or a load error, goes straight to the callback.
        if (adReward != null)
        {
            LogSender.AFLogWatchAD(false, requestedAdUnit, popupEntrance, entranceIndex, adReward); 
            LogSender.GALogGetADReward(adReward, requestedAdUnit, popupEntrance, entranceIndex);

            // A coin reward selects the coin message; any other index shows the egg message.
            string msgString = (adReward.index == (int)YATAI.enResourceType.COIN) ? "GotAdsRewardCoin" : "GotAdsRewardEgg";
            var strList = new string[] { YATAI.GET.TABLE().GetText("CommonConfirm") };

            CommonPopup.Create(string.Format(YATAI.GET.TABLE().GetText(msgString), adReward.amount), strList, null);
            YATAI.GET.DATA().GetReward(adReward);

            //-- 쿨타임 세팅
            SetCoolTime();
        }

        // The callback runs before the states return to NONE, so a RequestAd made from inside it
        // is rejected by the curState guard.
        if(updateCallback != null)
            updateCallback();

        curState = AdsManager.enState.NONE;
        nextState = AdsManager.enState.NONE;
        // Cleared last so that the logging, popup and callback above still see the request's data.
        ResetAllInfo();
    }

    //--------------------------- AdMob Event

    //-- 광고 로딩 완료
    public void OnAdLoaded(object sender, System.EventArgs args)
    {
        // Plays at once when the plugin confirms the ad is ready; otherwise the load is treated as
        // an error with a fixed message.
        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            //-- 광고 Play
            RewardBasedVideoAd.Instance.Show();
            nextState = enState.SHOWING;
        }
        else
        {
            errorString = "[TELLAVEL] ad loading is delayed";
            nextState = enState.LOADERROR;
        }
    }

    //-- 광고 로딩 실패
    public void OnAdLoadFailed(object sender, System.EventArgs arg)
    {
        // The plugin raises this event with AdFailedToLoadEventArgs, so the cast recovers the
        // failure message that the error popup and the log display.
        AdFailedToLoadEventArgs failedArg = (AdFailedToLoadEventArgs)arg;
        errorString = failedArg.Message;

        Debug.Log("★★★ Admob Ad Load Failed.... " + failedArg.Message);
        nextState = enState.LOADERROR;
    }

    //-- 광고 Rewarded
    public void OnAdRewarded(object sender, Reward reward)
    {
        // The plugin's own type and amount are only logged; the granted reward is chosen by
        // SetReward.
        if(reward != null)
            Debug.Log("★★★ Admob Rewarded.. " + reward.Type + " " + reward.Amount);

        //-- 리워드
        SetReward();
    }

    //-- 광고 보기 완료
    public void OnAdClosed(object sender, System.EventArgs arg)
    {
        Debug.Log("★★★ Admob OnAdClosed.. " + System.DateTime.Now);

        if (adReward != null)
        {
            Debug.Log("★★★ REWRARD GET " + adReward.index + "  " + adReward.amount);
        }

        // Closing always ends the request through Update; whether a reward was earned depends on
        // adReward alone.
        nextState = AdsManager.enState.DONE;
    }
}
