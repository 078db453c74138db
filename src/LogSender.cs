/*
 * Builds analytics events and sends them to three sinks. GA events go through SendGALog to
 * GoogleAnalyticsV4, AF events go through SendAFLog to AppsFlyerEventSender, and more-game
 * tracking events go through SendMoreGameTrackingCode to PPPlugController. Every public method is
 * static and reads the player's current stage, coins, egg coins, stars and chefs at the moment of
 * the call through the private shortcut getters on YATAI.GET.DATA(). The value sent is therefore
 * the value at that instant, and when a caller logs before or after a balance changes decides what
 * is reported. GA methods pack indices into zero-padded action strings and bucketed labels built
 * by the String/Label helpers, while AF methods pack string key/value dictionaries. The only
 * shared state is the SHOW_DEBUG_LOG flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogSender {

    /// <summary>
    /// Read by all three senders, but it only decides whether a console echo is written; events are
    /// sent whether it is true or false.
    /// </summary>
    public static bool SHOW_DEBUG_LOG = true;

    /// <summary>
    /// Values for the action argument of GALogInHouseAds/AFLogInHouseAds; in the GA event the
    /// action becomes the prefix, so "Impression" with app 12 online yields action
    /// "Impression0012N".
    /// </summary>
    public const string INHOUSEADS_ACTION_IMPRESSION = "Impression";
    public const string INHOUSEADS_ACTION_DOWNLOAD = "Download";
    public const string INHOUSEADS_ACTION_WATCHMOVIE = "WatchMovie";

    /// <summary>
    /// Values for the actionString of the CK2Coupon loggers; CK2COUPON_ACTION_DOWNLOAD has the same
    /// value as INHOUSEADS_ACTION_DOWNLOAD, so the two are only told apart by the event they go
    /// into.
    /// </summary>
    public const string CK2COUPON_ACTION_COUPONGET = "CouponGet";
    public const string CK2COUPON_ACTION_DOWNLOAD = "Download";
    public const string CK2COUPON_ACTION_INPUTCOUPON = "InputCoupon";

    #region [GA_LOG]

    /// <summary>
    /// The event goes to GoogleAnalyticsV4 before the optional echo; int values from callers widen
    /// to long here.
    /// </summary>
    public static void SendGALog(string category, string action, string label, long value) {
        GoogleAnalyticsV4.instance.LogEvent(category, action, label, value);
        if (SHOW_DEBUG_LOG) Debug.Log(string.Format(" (-_-)v  GALog  [ {0} ]  [ {1} ]  [ {2} ]  [ {3} ]", category, action, label, value));
    }

    public static void GALogRelogin() {
        // Example: highest cleared stage 12 and 34567 coins give action "Coin_ReloginAt012", label
        // "COIN034000" and value 34567.
        SendGALog("Retention_Coin", "Coin_ReloginAt" + StageString( FinalStage() ), LabelCoin( CurCoin() ), CurCoin() );
    }

    /// <summary>
    /// Sends three StageClear events every time, plus two StageFirstClear events when repeatPlay is
    /// false; every action takes its stage from CurStage() at call time, so it must be called while
    /// the current play spot is still the cleared stage.
    /// </summary>
    public static void GALogStageClear(int star, int score, bool repeatPlay) {
        string category = "StageClear";
        SendGALog(category, "Score_StageClear" + StageString( CurStage() ), LabelScore( score ), score );
        SendGALog(category, "Star_StageClear" + StageString( CurStage() ), LabelStar(star), star );
        SendGALog(category, "Chef_UsedAtClear" + StageString( CurStage() ), LabelChef( CurChef() ), CurChef() );

        if( repeatPlay == false ) {
            category = "StageFirstClear";
            SendGALog(category, "Score_StageFirstClear" + StageString( CurStage() ), LabelScore( score ), score );
            SendGALog(category, "Star_StageFirstClear" + StageString( CurStage() ), LabelStar(star), star );
        }
    }

    /// <summary>
    /// Same pattern as GALogStageClear: two StageFailed events always, plus one
    /// StageFailedBeforeClear event when repeatPlay is false, each tagged with CurStage() at call
    /// time.
    /// </summary>
    public static void GALogStageFailed(int score, bool repeatPlay) {
        string category = "StageFailed";
        SendGALog(category, "Score_StageFailed" + StageString( CurStage() ), LabelScore( score ), score );
        SendGALog(category, "Chef_UsedAtFailed" + StageString( CurStage() ), LabelChef( CurChef() ), CurChef() );

        if( repeatPlay == false ) {
            category = "StageFailedBeforeClear";
            SendGALog(category, "Score_StageFailedBC" + StageString( CurStage() ), LabelScore( score ), score );
        }
    }

    /// <summary>
    /// The action encodes the target and the outcome, the label is empty and time is sent as given,
    /// in whatever unit the caller measured.
    /// </summary>
    public static void GALogLoadingTime(enCheckTimeTarget target, bool success, long time) {
        string action = null;
        switch(target) {
            case enCheckTimeTarget.PMANGPLUS_LOGIN : action = (success)? "Time_PPSuccess" : "Time_PPFailed";        break;
            case enCheckTimeTarget.GAMESERVER_DATALOAD : action = (success)? "Time_GameServerSuccess" : "Time_GameServerFailed";   break;
        }

        SendGALog("LoadingTime", action, string.Empty, time);
    }

    public static void GALogPlayNumber() {
        // The action carries the three-digit play count from YATAI.GET.DATA().playNumber; the
        // label and value carry the current stage.
        SendGALog("PlayNumber", "Stage_PlayNumber" + PlayNumberString(), LabelStage( CurStage() ), CurStage() );
    }

    public static void GALogChefSkillUsed() {
        SendGALog("ChefSkill_Stage", "Stage_ChefSkillUsed" + CurChefString(), LabelStage( CurStage() ), CurStage() );
    }

    public static void GALogItemUsed(int stageIndex, string usedItemString) {
        // An empty string sends nothing. Otherwise the string must parse as a long: "05" gives
        // label "ITEM05" and value 5, and a non-numeric string makes long.Parse throw before
        // anything is sent.
        if( usedItemString == string.Empty ) return;
        SendGALog("PlayItemUsed", "Item_UsedInAt" + StageString( stageIndex ), "ITEM" + usedItemString, long.Parse( usedItemString ) );
    }

    public static void GALogBuyUpgrade(int upgradeIndex, int upgradeLevel) {
        // Two events share the same upgrade suffix, for example index 2 at level 5 gives
        // "FStage_BuyUpgrade002L5"; the first is tagged with the highest cleared stage, the second
        // with the coin balance at call time.
        SendGALog("Upgrade_FStage", "FStage_BuyUpgrade" + UpgradeString( upgradeIndex, upgradeLevel ), LabelStage( FinalStage() ), FinalStage() );
        SendGALog("Upgrade_Coin", "Coin_BuyUpgrade" + UpgradeString( upgradeIndex, upgradeLevel ), LabelCoin( CurCoin() ), CurCoin() );
    }

    public static void GALogMissionClear(int missionIndex) {
        // missionIndex is padded to three digits, so mission 7 gives "FStage_MissionClear007".
        SendGALog("Mission_Fstage", "FStage_MissionClear" + string.Format("{0:000}",missionIndex), LabelStage( FinalStage() ), FinalStage() );
    }

    public static void GALogOpenGatePopup(int gateIndex) {
        // Gate 3 gives action "FStar_OpenGatePopup0003", with the player's total gained stars as
        // label and value.
        SendGALog("GatePopup_FStage", "FStar_OpenGatePopup" + GateString( gateIndex ), LabelStar(GainedStar()), GainedStar() );
    }

    public static void GALogGateCoinOpen(int gateIndex, int cost) {
        // The cost is used both as the bucketed label and as the raw value, so a cost of 1500
        // gives "COIN001000" and 1500.
        SendGALog("GateOpen_Coin", "Cost_GateCoinOpen" + GateString( gateIndex ), LabelCoin(cost), cost);
    }

    public static void GALogBuyGacha() {
        // The first action carries the unlocked-chef count and the second carries the egg-coin
        // balance, both read at call time, so whether they include this purchase depends on when
        // the caller logs.
        SendGALog("Gacha_FStage", "FStage_BuyGachaAt" + CurChefNumberString(), LabelStage( FinalStage() ), FinalStage() );
        SendGALog("Gacha_EggCoin", "EggCoin_BuyGacha", LabelCurEgg(), CurEgg() );
    }

    public static void GALogMoreGame(enMoreGameTarget target, int targetID, bool isOnline, bool fromRecommend) {
        // The category comes from fromRecommend, and for three of the four listed targets so does
        // the action prefix; the label is the highest cleared stage while the value is the coin
        // balance.
        string category = fromRecommend ? "Recommend" : "MoreGame";
        string action = null;
        switch(target) {
            case enMoreGameTarget.RECOMMEND_BUTTON : action = "Coin_RecoButton"; break;
            case enMoreGameTarget.MOVIE : action = fromRecommend ? "Coin_RecoMovie" : "Coin_MoreGameMovie"; break;
            case enMoreGameTarget.DOWNLOAD : action = fromRecommend ? "Coin_RecoDown" : "Coin_MoreGameDown"; break;
            // The EVSAVO_STORE case uses this action whether or not fromRecommend is set.
            case enMoreGameTarget.EVSAVO_STORE : action = "Coin_MoreGameEvsavo"; break;
        }
        string onlineState = isOnline ? "N" : "F";
        // Example: DOWNLOAD, targetID 42, online, not from recommend gives category "MoreGame" and
        // action "Coin_MoreGameDown0042N"; offline would end in "F".
        SendGALog(category, action + string.Format("{0:0000}",targetID) + onlineState, LabelStage( FinalStage() ), CurCoin() );
    }

    public static void GALogInHouseAds(int appID, string place, string action, bool isOnline) {
        string onlineState = isOnline ? "N" : "F";
        // place is sent verbatim as the label, and the value is fixed at 0.
        SendGALog("InHouseAds", action + string.Format("{0:0000}",appID) + onlineState, place, 0);
        
    }

    public static void GALogGetCat(enCatAdType type, int catIndex, int rewardAmount) {
        string action = null;
        switch( type ) {
            case enCatAdType.NONE : action = "Coin_GetCoinCat"; break;
            case enCatAdType.AD_EGG : action = "Egg_GetEggAdCat"; break;
            case enCatAdType.AD_COIN : action = "Coin_GetCoinAdCat"; break;
        }
        // catIndex is padded to two digits, so AD_COIN with cat 5 gives "Coin_GetCoinAdCat05";
        // rewardAmount is the value and the label is empty.
        SendGALog("TreasureCat", action + string.Format("{0:00}",catIndex), string.Empty, rewardAmount );
    }

    /// <summary>
    /// Chooses one event by ad unit, and for the popups also by entrance; combinations not listed
    /// send nothing. Each value is the current egg or coin balance, not the reward.
    /// </summary>
    public static void GALogGetADReward(YATAI.Reward reward , enAdsUnit unit, enLackPopupEntrance popupEntrance, int entranceIndex) {
        string category = "ADRewarded";

        switch( unit ) {
            case enAdsUnit.EGGBOX : 
                SendGALog(category, "Egg_ADEggCat", string.Empty, CurEgg() );
                break;

            case enAdsUnit.COINBOX :
                SendGALog(category, "Coin_ADCoinCat", string.Empty, CurCoin() );
                break;

            case enAdsUnit.EGGPOPUP :
                switch( popupEntrance ) {
                    case enLackPopupEntrance.EGGMENU : SendGALog(category, "Egg_ADEggMenu", LabelChefNumber(), CurEgg() ); break;
                    case enLackPopupEntrance.EGGDISPLAY : SendGALog(category, "Coin_ADEggDisplay", LabelStage( FinalStage() ), CurEgg() ); break;
                }
                break;

            case enAdsUnit.COINPOPUP:
                switch( popupEntrance ) {
                    case enLackPopupEntrance.PLAYITEM : SendGALog(category, "Coin_ADPlayItemCoin", LabelStage( entranceIndex ), CurCoin() ); break;
                    // LabelUpgrade is called without a level, so the level defaults to 0 and
                    // entranceIndex 4 gives "UPGRADE004L0".
                    case enLackPopupEntrance.UPGRADE : SendGALog(category, "Coin_ADUpdateCoin", LabelUpgrade( entranceIndex ), CurCoin() ); break;
                    case enLackPopupEntrance.GATE : SendGALog(category, "Coin_ADGateCoin", LabelGate( entranceIndex ), CurCoin() ); break;
                    case enLackPopupEntrance.COINDISPLAY : SendGALog(category, "Coin_ADCoinDisplay", LabelStage( FinalStage() ), CurCoin() ); break;
                }
                break;
        }
    }

    public static void GALogPPMenuOpen() {
        // The three PremiumPackage actions differ only in prefix; each carries the highest cleared
        // stage in the action and the coin balance as the value.
        SendGALog("PremiumPackage", "Coin_PPMenuOpenAt" + StageString( FinalStage() ), string.Empty, CurCoin() );
    }
    
    public static void GALogBuyPackage() {
        SendGALog("PremiumPackage", "Coin_BuyPackageAt" + StageString( FinalStage() ), string.Empty, CurCoin() );
    }

    public static void GALogClickPigBeforeBuy() {
        SendGALog("PremiumPackage", "Coin_ClickPigBeforeBuyAt" + StageString( FinalStage() ), string.Empty, CurCoin() );
    }

    public static void GALogGetPig(int pigIndex, YATAI.Reward reward ) {
        string action = null;
        // reward.index is read as a YATAI.enResourceType to pick the egg or coin prefix; pigIndex
        // is padded to two digits and the value is reward.amount.
        switch( (YATAI.enResourceType)reward.index ) {
            case YATAI.enResourceType.EGGCOIN : action = "Egg_GetEggPig"; break;
            case YATAI.enResourceType.COIN : action = "Coin_GetCoinPig"; break;
        }
        SendGALog("PremiumPackage", action + string.Format("{0:00}", pigIndex), string.Empty, reward.amount );
    }

    public static void GALogPPPurhcaseFailed(string errorString) {
        // The error text is sent as the label, unchanged.
        SendGALog("PPPurchaseFailed", "PPPurchaseFailed", errorString, 0 );
    }

    public static void GALogAdRequestFailed(int unitType, string errorString) {
        // unitType is padded to two digits, so 3 gives "AdRequestFailed03".
        SendGALog("AdRequestFailed", "AdRequestFailed" + string.Format( "{0:00}" , unitType ), errorString, 0 );
    }

    public static void GALogCK2Coupon(int placeIndex, string couponNumber, string actionString) {
        // Example: action "CouponGet" at place 3 gives "CK2Coupon_CouponGet_0003", with the coupon
        // number as the label.
        SendGALog("CK2Coupon", "CK2Coupon_" + actionString + string.Format("_{0:0000}",placeIndex), couponNumber, 0 );
    }

    #endregion


    #region [AF_LOG]

    /// <summary>
    /// Builds the echo with one line per dictionary entry in enumeration order, then forwards the
    /// same dictionary to AppsFlyerEventSender.
    /// </summary>
    public static void SendAFLog(string category, Dictionary<string, string> value) {
        if( SHOW_DEBUG_LOG ) {
            string debugString = " ┌(o_o)┘  AFLog  [ " + category + " ]\n";
            foreach(KeyValuePair<string, string> pair in value) {
                debugString += "      ● " + pair.Key + " : [ " + pair.Value + " ]\n";
            }
            Debug.Log( debugString );
        }
        
        AppsFlyerEventSender.SendTrackingEvent(category, value);
    }

    public static void AFLogLogin() {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("coin", CurCoin().ToString());
        data.Add("eggCoin", CurEgg().ToString());
        SendAFLog("Login",  data);
    }

    public static void AFLogStagePlay(bool isCleared, int score, int star, bool isRepeatPlay, List<int> useItems) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("stage", CurStage().ToString());
        data.Add("score", score.ToString());
        // A failed play reports "0" gained stars whatever star holds; finalStar is the running
        // total from GainedStar().
        data.Add("gainedStar", isCleared ? star.ToString() : "0");
        data.Add("finalStar", GainedStar().ToString());
        data.Add("repeatPlay", isRepeatPlay? "1" : "0");
        data.Add("chef", CurChef().ToString());
        string itemsString = string.Empty;
        // Item ids are joined with no separator, so [3, 1] becomes "31" and an empty list becomes
        // an empty string; a null list would throw here.
        foreach(int item in useItems) {
            itemsString += item.ToString();
        }
        data.Add("usedItem", itemsString );
        SendAFLog("StagePlay", data );
    }

    public static void AFLogGateOpen(int gateIndex, bool starOpen) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("gate", gateIndex.ToString());
        data.Add("finalStar", GainedStar().ToString());
        // preCoin is read at call time, so it is the balance before opening only if the caller
        // logs before paying.
        data.Add("starOpen", starOpen? "1" : "0");
        data.Add("preCoin", CurCoin().ToString());
        SendAFLog("GateOpen", data );
    }

    public static void AFLogEggGacha(int gainedChefIndex) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("preEggCoin", (CurEgg() + EggMenuDefine.EGGCOST).ToString() ); // 에그코인 소비후 전송이라 에그코인 비용을 보냄
        data.Add("chef", gainedChefIndex.ToString());
        // chefNumber is the count of unlocked chefs, which includes the chef just gained only if
        // it was unlocked before this call.
        data.Add("chefNumber", CurChefNumber().ToString() );
        SendAFLog("EggGacha", data );
    }

    public static void AFLogUpgrade(int upgradeIndex, int upgradeLevel) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("upgrade", upgradeIndex.ToString());
        data.Add("upgradeLevel", upgradeLevel.ToString());
        data.Add("preCoin", CurCoin().ToString());
        data.Add("chefNumber", CurChefNumber().ToString() );
        data.Add("eggCoin", CurEgg().ToString() );
        SendAFLog("Upgrade", data );
    }

    public static void AFLogMission(int missionIndex) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("mission", missionIndex.ToString());
        // Read at call time; the key name assumes the mission reward has already been added.
        data.Add("afterEggCoin", CurEgg().ToString());
        SendAFLog("Mission", data );
    }

    public static void AFLogMoreGame(enMoreGameTarget target, int appID, bool isOnline,  bool isRecommend) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        // Unlike the GA events, appID is sent unpadded.
        data.Add("game", appID.ToString() );
        data.Add("recommend", isRecommend? "1" : "0" );
        // EVSAVO_STORE has no mapping here, so for that target "target" is sent as null.
        string targetString = null;
        switch(target) {
            case enMoreGameTarget.RECOMMEND_BUTTON : targetString = "recommendbutton"; break;
            case enMoreGameTarget.MOVIE : targetString = "movie"; break;
            case enMoreGameTarget.DOWNLOAD : targetString = "link"; break;
        }
        // Added even when targetString is null.
        data.Add("target", targetString );
        data.Add("isOnline", isOnline? "1" : "0" );
        data.Add("coin", CurCoin().ToString() );
        data.Add("eggCoin", CurEgg().ToString() );
        SendAFLog("MoreGame" , data );
    }

    public static void AFLogInHouseAds(int appID, string place, string action, bool isOnline) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("place", place );
        data.Add("game", appID.ToString() );
        data.Add("isOnline", isOnline? "1" : "0" );
        data.Add("action", action );
        SendAFLog("InHouseAds" , data );
    }

    public static void AFLogTreasureCat(int catIndex, enCatAdType adType, YATAI.Reward reward) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("catIndex", catIndex.ToString() );
        // enCatAdType.NONE is reported as "normal"; every other value is reported as "ad".
        data.Add("type", adType == enCatAdType.NONE ? "normal" : "ad" );
        // The reward type is sent as its numeric index rather than a name.
        data.Add("rewardType", reward.index.ToString() );
        data.Add("rewardAmount", reward.amount.ToString() );
        SendAFLog("TreasureCat" , data );
    }

    /// <summary>
    /// Derives place and adPlacement from the unit and entrance; an entrance that doesn't match its
    /// popup leaves place null. isRequest chooses between a RequestAD and a WatchAD event.
    /// </summary>
    public static void AFLogWatchAD(bool isRequest ,enAdsUnit adUnit, enLackPopupEntrance popupEntrance, int entranceIndex, YATAI.Reward reward) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string placeString = null;
        string adPlacement = null;
        switch( adUnit ) {
            case enAdsUnit.COINBOX : placeString = "cat"; adPlacement = "CoinBox"; break;
            case enAdsUnit.EGGBOX : placeString = "cat"; adPlacement = "EggBox"; break;
            case enAdsUnit.EGGPOPUP :
                switch( popupEntrance ) {
                    case enLackPopupEntrance.EGGMENU : placeString = "eggmenu"; break;
                    case enLackPopupEntrance.EGGDISPLAY : placeString = "eggdisplay"; break;
                }
                adPlacement = "EggPopup";
                break;
            case enAdsUnit.COINPOPUP :
                switch( popupEntrance ) {
                    case enLackPopupEntrance.PLAYITEM : placeString = "playitem"; break;
                    case enLackPopupEntrance.UPGRADE : placeString = "upgrade"; break;
                    case enLackPopupEntrance.GATE : placeString = "gate"; break;
                    case enLackPopupEntrance.COINDISPLAY : placeString = "coindisplay"; break;
                }
                adPlacement = "CoinPopup";
                break;
        }
        data.Add("place", placeString );
        data.Add("adPlacement", adPlacement );
        data.Add("index", entranceIndex.ToString() );
        data.Add("preCoin", CurCoin().ToString() );
        data.Add("preEggCoin", CurEgg().ToString() );
        // reward may be null, for example on a request, and then both reward fields are empty
        // strings.
        data.Add("rewardType", (reward != null)? reward.index.ToString() : string.Empty );
        data.Add("rewardAmount", (reward != null)? reward.amount.ToString() : string.Empty );
        string eventName = isRequest? "RequestAD" : "WatchAD";
        SendAFLog(eventName, data );
    }

    public static void AFLogPremiumPackage(bool isRestore) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("isRestore", isRestore? "1" : "0" );
        data.Add("coin", CurCoin().ToString() );
        data.Add("eggCoin", CurEgg().ToString() );
        data.Add("finalStar", GainedStar().ToString() );
        data.Add("chefNumber", CurChefNumber().ToString() );
        SendAFLog("PremiumPackage" , data );
    }

    public static void AFLogPiggyBank(int pigIndex, YATAI.Reward reward) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("pigIndex", pigIndex.ToString() );
        data.Add("rewardType", reward.index.ToString() );
        data.Add("rewardAmount", reward.amount.ToString() );
        SendAFLog("PiggyBank" , data );
    }

    public static void AFLogCK2Coupon(int placeIndex, string couponNumber, string actionString) {
        Dictionary<string, string> data = new Dictionary<string, string>();
        // The place index is sent unpadded, unlike the four-digit form in the GA coupon event.
        data.Add("place", placeIndex.ToString() );
        data.Add("coupon", couponNumber);
        data.Add("action", actionString);
        SendAFLog("CK2Coupon" , data );
    }

    #endregion

    #region [TRACKING_CODE]

    // more game
    public static void SendMoreGameTrackingCode(string category, string action) {
        // Sends nothing, and writes no echo, unless YATAI.Common.IsPPLogined() is true.
        if(YATAI.Common.IsPPLogined() == false) return;
        if( SHOW_DEBUG_LOG ) {
            string debugString = " ★★★ >_< MORE GAME Tracking >>  [ " + category + " ]  [ " + action + " ] ";
            Debug.Log( debugString );
        }
        PmangPlus.Unity.PPPlugController.Instance.LogTrackingEvent(category, action);
    }

    public static void MGTrackingIMP() {
        // A fixed impression event that needs no slot data.
        SendMoreGameTrackingCode("MOREGAME_C", "IMP");
    }

    public static void MGTrackingDOWNLOAD(MoreGameSlot slot) {
        // Slots whose data isn't online data are skipped; the ids are not padded, so app 7 with
        // material 3 gives "MOREGAME_C_7_3".
        if(slot.GetData().IsOnlineData() == false)  return;
        string category = string.Format("MOREGAME_C_{0}_{1}", slot.GetData().GetAppId(), slot.GetData().GetMaterialId() );
        SendMoreGameTrackingCode(category, "DOWNLOAD");
    }

    public static void MGTrackingVIEWSTART(MoreGameSlot slot) {
        if(slot.GetData().IsOnlineData() == false)  return;
        // View events append the material category as a third id, for example "MOREGAME_C_7_3_1".
        string category = string.Format("MOREGAME_C_{0}_{1}_{2}", slot.GetData().GetAppId(), slot.GetData().GetMaterialId(), slot.GetData().GetMaterialCategory());
        SendMoreGameTrackingCode(category, "VIEW_START");
    }

    public static void MGTrackingVIEWEND(MoreGameSlot slot) {
        if(slot.GetData().IsOnlineData() == false)  return;
        string category = string.Format("MOREGAME_C_{0}_{1}_{2}", slot.GetData().GetAppId(), slot.GetData().GetMaterialId(), slot.GetData().GetMaterialCategory());
        SendMoreGameTrackingCode(category, "VIEW_END");
    }

    #endregion

    

    #region [SHORTCUT_FUNCTIONS]

    /// <summary>
    /// Every shortcut calls YATAI.GET.DATA() afresh; nothing is cached between events.
    /// </summary>
    private static int CurStage() {
        return YATAI.GET.DATA().GetCurPlaySpotIndex();
    }

    private static int FinalStage() {
        return YATAI.GET.DATA().GetSaveData().GetHighestClearStageIndex();
    }

    private static int CurCoin() {
        return YATAI.GET.DATA().GetCoin();
    }

    private static int CurEgg() {
        return YATAI.GET.DATA().GetEggCoin();
    }

    private static int GainedStar() {
        return YATAI.GET.DATA().GetGainedStar();
    }

    private static int CurChef() {
        return YATAI.GET.DATA().GetCurChef();
    }

    private static int CurChefNumber() {
        // The number of chefs in the unlocked list, not a chef index.
        return YATAI.GET.DATA().GetUnlockedChefList().Count;
    }

    private static string StageString(int stageIndex) {
        // "{0:000}" pads to at least three digits, so 7 becomes "007", while 1234 keeps all four
        // digits.
        return string.Format("{0:000}",stageIndex);
    }

    private static string ChefString(int chefIndex) {
        return string.Format("{0:000}",chefIndex);
    }

    private static string CoinFloorString(int coin) {
        // Floors to whole thousands: 12345 * 0.001f = 12.345, floored to 12, times 1000 gives
        // "012000"; 999 gives "000000", and a value of a million or more prints more than six
        // digits.
        return string.Format("{0:000000}", Mathf.FloorToInt( coin * 0.001f ) * 1000);
    }

    private static string ScoreFloorString(int score) {
        // Same bucketing as CoinFloorString, applied to scores.
        return string.Format("{0:000000}", Mathf.FloorToInt( score * 0.001f ) * 1000);
    }

    private static string StarString(int starNumber) {
        return string.Format("{0:000}", starNumber );
    }

    private static string UpgradeString(int upgradeIndex, int upgradeLevel) {
        // Only the index is padded, so index 2 at level 10 gives "002L10".
        return string.Format("{0:000}", upgradeIndex ) + "L" + upgradeLevel;
    }

    private static string GateString(int gateIndex) {
        // Gates use four digits, one more than stages and chefs.
        return string.Format("{0:0000}", gateIndex);
    }

    private static string CurEggString() {
        return string.Format("{0:000}", CurEgg() );
    }

    private static string CurChefString() {
        return string.Format("{0:000}", CurChef() );
    }

    private static string CurChefNumberString() {
        return string.Format("{0:000}", CurChefNumber() );
    }

    private static string PlayNumberString() {
        return string.Format("{0:000}", YATAI.GET.DATA().playNumber );
    }

    private static string LabelStage(int stageIndex) {
        // The Label helpers add an upper-case prefix to the padded or bucketed form, and the
        // result goes into a GA event's label.
        return "STAGE" + StageString(stageIndex);
    }

    private static string LabelChef(int chefIndex) {
        return "CHEF" + ChefString(chefIndex);
    }

    private static string LabelChefNumber() {
        return "CHEF" + CurChefNumberString();
    }

    private static string LabelCoin(int coin) {
        return "COIN" + CoinFloorString(coin);
    }

    private static string LabelScore(int score) {
        return "SCORE" + ScoreFloorString(score);
    }

    private static string LabelCurEgg() {
        return "EGGCOIN" + CurEggString();
    }

    private static string LabelStar(int star) {
        return "STAR" + StarString(star);
    }

    /// <summary>
    /// The default level of 0 lets a caller that has only an upgrade index still build a label.
    /// </summary>
    private static string LabelUpgrade(int upgradeIndex, int upgradeLevel = 0) {
        return "UPGRADE" + UpgradeString(upgradeIndex, upgradeLevel);
    }

    private static string LabelGate(int gateIndex) {
        return "GATE" + GateString(gateIndex);
    }

    #endregion

}
