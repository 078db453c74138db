/*
 * Holds one player's persistent progress: currencies, unlocked chefs, current and cleared
 * missions, opened spots with their stars and scores, upgrades, tutorial progress, ad and piggy
 * bank timestamps and coupons. The constructor builds a fresh game state and then fills the
 * current mission slots through AddNewMission, which draws from the mission table via
 * GetNextMissionIndex. Static game tables come from TableManager and YATAI.GET.TABLE(), so they
 * must be loaded before construction and before most methods run. ImportSaveDataFromExport merges
 * an exported SaveDataJson into this state, mostly keeping whichever side shows more progress.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    int coin                                    = 0;
    int ruby                                    = 0;
    int eggCoin                                 = 0;
    int selectedChefIndex                       = 0;
    /// <summary>
    /// Chef indices; UnlockChef keeps it free of duplicates.
    /// </summary>
    List<int> unlockedChefList                  = null;
    /// <summary>
    /// Missions in progress, capped at PlayDefine.CURRENT_MISSION_NUM by AddNewMission and by the
    /// import merge.
    /// </summary>
    List<MissionPlayData> curMissionList        = null;
    OptionData optionData                       = null;
    int tutorialCurrentStep                     = 1;
    bool saveDataCaution                        = true;
    List<int> clearedMissionList                = null;
    /// <summary>
    /// Keyed by spot index; a spot counts as opened once it has an entry here.
    /// </summary>
    Dictionary<int, SpotPlayData> openSpotList  = null;
    SpotPlayData lastPlayData                   = null;   
    bool isLastPlayDataApplied                  = false;
    Dictionary<int, UpgradeData> upgradeList    = null;
    List<int> perfectOrderList                  = null;
    int scoreModeBestScore                      = 0;
    List<int> clearedChellengeList              = null;
    bool tutorialChef                           = false;
    bool tutorialMission                        = false;
    bool tutorialEgg                            = false;
    bool tutorialShop                           = false;
    bool tutorialRecipe                         = false;
    int highestClearStageIndex                  = 0;
    private string skipAppVersion               = string.Empty;
    int saveCount                               = 0;
    bool installConfirm                         = false;
    DateTime lastTimeAdsRewardEgg;
    DateTime lastTimeAdsRewardCoin;
    bool premiumPackageBuy;
    /// <summary>
    /// One entry per piggy bank table key, built by InitLastTimePiggyBankGet.
    /// </summary>
    Dictionary<int, DateTime> lastTimePiggyBankGetList;
    Dictionary<string, string> couponList       = null;
    public SaveData()
    {
        ruby        = 0;

        // Starting coin and egg coin amounts differ between debug and release builds.
        coin        = YATAI.Common.IS_DEBUG_BUILD ? 990000 : 0;
        eggCoin     = YATAI.Common.IS_DEBUG_BUILD ? 300 : 7;
       
        // ANKO is unlocked and selected together, so a fresh save's selected chef is in the
        // unlocked list.
        unlockedChefList = new List<int>();
        unlockedChefList.Add((int)enChef.ANKO);
        selectedChefIndex = (int)enChef.ANKO;
       
        clearedMissionList = new List<int>();
        curMissionList = new List<MissionPlayData>();

        optionData = new OptionData();

        openSpotList = new Dictionary<int, SpotPlayData>();
        // The RESTAURANT spot starts open with zero stars and zero score.
        openSpotList.Add((int)enSpot.RESTAURANT, new SpotPlayData((int)enSpot.RESTAURANT, 0, 0));
        lastPlayData = null;

        upgradeList = new Dictionary<int, UpgradeData>();
        perfectOrderList = new List<int>();

        scoreModeBestScore = 0;
        clearedChellengeList = new List<int>();

        // Must run after clearedMissionList and curMissionList exist, since AddNewMission reads
        // both; if the table runs out of unused missions, AddNewMission returns null and fewer
        // slots get filled.
        for (int i=0; i<PlayDefine.CURRENT_MISSION_NUM; i++)
        {
            AddNewMission();
        }
        // Overrides the field initializer's 1 with the CHEF step.
        tutorialCurrentStep = (int)enTutorialStep.CHEF;
        tutorialChef = false;
        tutorialMission = false;
        tutorialEgg = false;
        tutorialShop = false;
        tutorialRecipe = false;
        saveDataCaution = true;

        highestClearStageIndex = 0;
        skipAppVersion = string.Empty;
        saveCount = 0;
        installConfirm = false;
        // Both ad reward times start at the same fixed past time that InitLastTimePiggyBankGet
        // uses for piggy banks.
        lastTimeAdsRewardEgg = Convert.ToDateTime("1975/12/23 06:00");
        lastTimeAdsRewardCoin = Convert.ToDateTime("1975/12/23 06:00");
        premiumPackageBuy = false;
        InitLastTimePiggyBankGet();
        couponList = new Dictionary<string, string>();
    }
    
    public int GetCoin() { return coin;}
    public int GetRuby() { return ruby;}
    public int GetEggCoin() { return eggCoin;}
    public int GetSelectedChefIndex() { return selectedChefIndex; }
    public void SetSelectedChefIndex(int index) { selectedChefIndex = index; }
    public List<int> GetUnlockedChefList() { return unlockedChefList; }
    public List<MissionPlayData> GetCurMissionList() { return curMissionList; }
    public SpotPlayData GetLastPlayData() { return lastPlayData; }
    public void SetLastPlayData(SpotPlayData newData) { lastPlayData = newData; }
    public bool IsLastPlayDataApplied() { return isLastPlayDataApplied; }
    public void SetLastPlayDataApplyFlag(bool value) { isLastPlayDataApplied = value; }
    public Dictionary<int, UpgradeData> GetUpgradeList() { return upgradeList; }
    public OptionData GetOptionData() { return optionData; }
    public void SetOptionData(OptionData newData) { optionData = newData; }
    public int GetScoreModeBestScore() { return scoreModeBestScore; }
    public List<int> GetClearedChallengeList() { return clearedChellengeList; }
    public int GetTutorialStep() { return tutorialCurrentStep; }
    public void SetTutorialStep(int value) { tutorialCurrentStep = value; }
    public bool IsTutorialChef() { return tutorialChef; }
    public void SetTutorialChef(bool value) { tutorialChef = value; }
    public bool IsTutorialMission() { return tutorialMission; }
    public void SetTutorialMission(bool value) { tutorialMission = value; }
    public bool IsTutorialEgg() { return tutorialEgg; }
    public void SetTutorialEgg(bool value) { tutorialEgg = value; }
    public bool IsTutorialShop() { return tutorialShop; }
    public void SetTutorialShop(bool value) { tutorialShop = value; }
    public bool IsTutorialRecipe() { return tutorialRecipe; }
    public void SetTutorialRecipe(bool value) { tutorialRecipe = value; }
    public bool ShowSaveDataCaution() { return saveDataCaution; }
    public void SetSaveDataCaution(bool value) { saveDataCaution = value; }
    public int GetHighestClearStageIndex() { return highestClearStageIndex; }
    public void SetHighestClearStageIndex(int value) { highestClearStageIndex = value; }
    public string GetSkipAppVersion() { return skipAppVersion; }
    public void SetSkipAppVersion(string value) { skipAppVersion = value; }
    public int GetSaveCount() { return saveCount; }
    public void SetSaveCount(int value) { saveCount = value; }
    public bool GetInstallConfirm() { return installConfirm; }
    public void SetInstallConfirm(bool value) { installConfirm = value; }
    public List<int> GetClearedMissionList() { return clearedMissionList; }
    public Dictionary<int, SpotPlayData> GetOpenSpotList() { return openSpotList; }
    public List<int> GetPerfectOrederList() { return perfectOrderList; }
    public DateTime GetLastTimeAdsRewardEgg() { return lastTimeAdsRewardEgg; }
    public void SetLastTimeAdsRewardEgg(DateTime newTime) { lastTimeAdsRewardEgg = newTime; }
    public DateTime GetLastTimeAdsRewardCoin() { return lastTimeAdsRewardCoin; }
    public void SetLastTimeAdsRewardCoin(DateTime newTime) { lastTimeAdsRewardCoin = newTime; }
    public bool DidPremiumPackageBuy() { return premiumPackageBuy; }
    /// <summary>
    /// A plain dictionary lookup first; if it throws (missing key or null dictionary), the list is
    /// rebuilt from the piggy bank table and the stored times are copied back over the defaults.
    /// Example: stored {1: t}, table {1, 2}, index 2: rebuild gives {1: default, 2: default}, the
    /// copy restores 1: t, and 2 returns the default. An index absent from the table throws again
    /// on the final lookup.
    /// </summary>
    public DateTime GetLastTimePiggyBankGet(int index)
    {
        try
        {
            return lastTimePiggyBankGetList[index];
        }
        catch(Exception)
        {
            // Banks missing from the stored list get the default time; the stored times stay.
            Dictionary<int, DateTime> storedList = lastTimePiggyBankGetList;
            InitLastTimePiggyBankGet();
            if (storedList != null)
                foreach (KeyValuePair<int, DateTime> pair in storedList)
                    lastTimePiggyBankGetList[pair.Key] = pair.Value;
            return lastTimePiggyBankGetList[index];
        }
    }
    /// <summary>
    /// The indexer adds a missing key or overwrites an existing one.
    /// </summary>
    public void SetLastTimePiggyBankGet(int index, DateTime newTime) { lastTimePiggyBankGetList[index] = newTime; }
    public Dictionary<int, DateTime> GetLastTimePiggyBankListAll() { return lastTimePiggyBankGetList; }
    
    public void AddRuby(int addAmount) { ruby += addAmount; }
    public void AddCoin(int addAmount) { coin += addAmount; }
    public void AddEggCoin(int addAmount) { eggCoin += addAmount; }
    /// <summary>
    /// Adds only if absent, so repeated unlocks leave one entry.
    /// </summary>
    public void UnlockChef(int chefIndex)
    {
        if (unlockedChefList.Contains(chefIndex))
            return;
        else
            unlockedChefList.Add(chefIndex);
    }
    /// <summary>
    /// Sums the gained stars of all opened spots, skipping GATE spots. Example: RESTAURANT with 3
    /// stars, a gate, and another spot with 2 stars gives 5. Each opened spot needs an entry in the
    /// spot table.
    /// </summary>
    public int GetGainedStar()
    {
        if (openSpotList.Count <= 0)
            return 0;
        int starSum = 0;
        foreach (KeyValuePair<int, SpotPlayData> pair in openSpotList) 
        {
            SpotTableData spotData = TableManager.GetInstance().GetSpotTableData(pair.Value.GetSpotIndex());
            if (spotData.GetSpotType() == enSpotType.GATE)
                continue; // GATE는 별 획득하는거 없음.
            starSum += pair.Value.GetGainedStar();
        }
        return starSum;
    }
    public SpotPlayData GetOpenSpotData(int spotIndex)
    {
        if (!openSpotList.ContainsKey(spotIndex))
            return null;
        else
            return openSpotList[spotIndex];
    }
    /// <summary>
    /// The spot must already be in openSpotList, since the indexer throws otherwise; the stored
    /// entry is updated in place with the given star and score.
    /// </summary>
    public void UpdatePlayData(SpotPlayData playData)
    {
        openSpotList[playData.GetSpotIndex()].UpdatePlayData(playData.GetGainedStar(), playData.GetScore());
    }
    /// <summary>
    /// Opening an already opened spot resets it to zero stars and zero score.
    /// </summary>
    public void AddOpenedSpotList(int spotIndex)
    {
        // update 정책에 따라 덮어쓰기로 결정.
        SpotPlayData newData = new SpotPlayData(spotIndex, 0, 0);
        if (!openSpotList.ContainsKey(spotIndex))
            openSpotList.Add(spotIndex, newData);
        else
            openSpotList[spotIndex] = newData;
    }

    /// <summary>
    /// Returns the first mission table key, in the dictionary's enumeration order, that is neither
    /// cleared nor already current. 0 means nothing is left, so AddNewMission treats a mission
    /// keyed 0 as none.
    /// </summary>
    public int GetNextMissionIndex() // 이 함수는 게임 진행 전에 실행되어야 하는 함수입니다.
    {
        // 아직 미클리어 미션중 curList에 없는 것을 반환
        foreach (KeyValuePair<int, MissionTableData> pair in TableManager.GetInstance().GetMissionTable())
        {
            int missionIndex = pair.Key;
            if (clearedMissionList.Contains(missionIndex))
                continue;
            // curMission에 있는 미션이라면 
            bool isInCurList = false;
            foreach (MissionPlayData data in curMissionList)
            {
                if (data.index == missionIndex)
                {
                    isInCurList = true;
                    break;
                }
            }
            if (!isInCurList)
                return missionIndex;
        }
        return 0;
    }
    /// <summary>
    /// Returns null when every slot is full or no mission is left; otherwise it builds the play
    /// data from the mission table entry and appends it.
    /// </summary>
    public MissionPlayData AddNewMission()
    {
        // curMissionList가 비어있는지 확인하여 리턴        
        if (curMissionList.Count >= PlayDefine.CURRENT_MISSION_NUM)
            return null;
        int missionIndex = GetNextMissionIndex();
        if (missionIndex == 0)
            return null;
        // curMissionList에 추가
        MissionTableData data = TableManager.GetInstance().GetMissionTableData(missionIndex);
        MissionPlayData newMission = new MissionPlayData(data);
        curMissionList.Add(newMission);
        return newMission;
    }
    /// <summary>
    /// Linear search of the current missions by mission index; null when not present.
    /// </summary>
    public MissionPlayData GetCurMission(int missionIndex)
    {
        foreach (MissionPlayData data in curMissionList)
        {
            if (data.index == missionIndex)
                return data;
        }
        return null;
    }
    /// <summary>
    /// Moves the mission from current to cleared and returns false if it is not current. It does
    /// not fill the freed slot; AddNewMission has to be called for that.
    /// </summary>
    public bool ClearMission(int missionIndex)
    {
        MissionPlayData data = GetCurMission(missionIndex);
        if (data == null)
        { 
            return false;
        }
        curMissionList.Remove(data);
        clearedMissionList.Add(missionIndex);
        return true;
    }
    
    public UpgradeData GetUpgradeData(int upgradeIndex)
    {
        if (!upgradeList.ContainsKey(upgradeIndex))
            return null;
        else
            return upgradeList[upgradeIndex];
    }
    public bool IsPerfectOrderKnown(int menuIndex)
    {
        return perfectOrderList.Contains(menuIndex);
    }
    /// <summary>
    /// Returns true only when the menu index is newly added, so callers can tell a first discovery
    /// from a repeat.
    /// </summary>
    public bool AddPerfectOrderKnownList(int menuIndex)
    {
        if (perfectOrderList.Contains(menuIndex))
            return false;
        perfectOrderList.Add(menuIndex);
        return true;
    }
    /// <summary>
    /// Only a strictly higher score replaces the best. Example: best 100, newBest 100 keeps 100 and
    /// returns false; 101 stores it and returns true.
    /// </summary>
    public bool UpdateScoreModeBestScore(int newBest)
    {
        if (newBest <= scoreModeBestScore)
            return false;
        scoreModeBestScore = newBest;
        return true;
    }
    public bool ClearChallenge(int challengeIndex)
    {
        clearedChellengeList.Add(challengeIndex);
        return true;
    }
    /// <summary>
    /// true unlocks every chef whose table type is PREMIUM; false removes those chefs from the
    /// unlocked list. selectedChefIndex is left as it is in both cases.
    /// </summary>
    public void SetPremiumPackageBuyFlag(bool flag)
    {
        premiumPackageBuy = flag;
        if (premiumPackageBuy)
        {
            Dictionary<int, ChefTableData> chefTable = YATAI.GET.TABLE().GetChefTable();
            foreach (var item in chefTable)
            {
                if (item.Value.GetChefType() == enChefType.PREMIUM)
                    UnlockChef(item.Key);
            }
        }
        else
        {
            Dictionary<int, ChefTableData> chefTable = YATAI.GET.TABLE().GetChefTable();
            foreach (var item in chefTable)
            {
                if (item.Value.GetChefType() == enChefType.PREMIUM && unlockedChefList.Contains(item.Key))
                    unlockedChefList.Remove(item.Key);
            }
        }
    }
    /// <summary>
    /// Replaces the whole dictionary with one default time per piggy bank table key, discarding
    /// earlier values. GetLastTimePiggyBankGet copies stored times back after calling this.
    /// </summary>
    public void InitLastTimePiggyBankGet()
    {
        lastTimePiggyBankGetList = new Dictionary<int, DateTime>();
        foreach (var item in YATAI.GET.TABLE().GetPiggyBankTable())
            lastTimePiggyBankGetList.Add(item.Key, Convert.ToDateTime("1975/12/23 06:00"));
    }
    /// <summary>
    /// Runs only while the step lies within CHEF..RUBY_SHOP. It walks forward from the current step
    /// and stops at the first step whose condition is unmet. The UPGRADE step needs upgrade data
    /// for the table's check value; every other step needs the check value's spot opened with at
    /// least one star. Example: at CHEF, if CHEF's spot has 2 stars and the next step's spot has 0,
    /// the step becomes CHEF + 1. If every condition holds, it ends at RUBY_SHOP + 1.
    /// </summary>
    public void AdjustTutorialStep()
    {
        // CHEF ~ RUBY_SHOP 까지.
        if (tutorialCurrentStep < (int)enTutorialStep.CHEF ||
            tutorialCurrentStep > (int)enTutorialStep.RUBY_SHOP)
            return;

        int index = tutorialCurrentStep;
        for (; index <= (int)enTutorialStep.RUBY_SHOP; index++)
        {
            int checkValue = YATAI.GET.TABLE().GetTutorialTableData(index).GetCheckValue();
            if (index == (int)enTutorialStep.UPGRADE)          // 업그레이드
            {
                UpgradeData data = YATAI.GET.DATA().GetSaveData().GetUpgradeData(checkValue);
                if (data == null)
                    break;
            }
            else                                               // 이외
            {
                SpotPlayData data = YATAI.GET.DATA().GetSaveData().GetOpenSpotData(checkValue);
                if (data == null)
                    break;
                else if (data.GetGainedStar() <= 0)
                    break;
            }
        }
        tutorialCurrentStep = index;
    }
    /// <summary>
    /// Creates the dictionary lazily when it is null, which can happen with data that lacks
    /// coupons, and reports no coupon. A null return means no coupon is stored for the keyword.
    /// </summary>
    public string GetCoupon(string keyword)
    {
        if (couponList == null)
        {
            couponList = new Dictionary<string, string>();
            return null;
        }
        if (couponList.ContainsKey(keyword))
            return couponList[keyword];
        return null;
    }
    /// <summary>
    /// Adds the keyword or overwrites its stored coupon number.
    /// </summary>
    public void SetCoupon(string keyword, string couponNumber)
    {
        if (couponList.ContainsKey(keyword))
            couponList[keyword] = couponNumber;
        else
            couponList.Add(keyword, couponNumber);
    }
    /// <summary>
    /// Opens every spot in the spot table that is not yet open, with zero stars and zero score;
    /// spots already open keep their data.
    /// </summary>
    public void AllOpen()
    {
        List<int> spotTableKeyList = new List<int>(YATAI.GET.TABLE().GetSpotTable().Keys);
        foreach (int spotIndex in spotTableKeyList)
        {
            if (!openSpotList.ContainsKey(spotIndex))
            {
                SpotPlayData playData = new SpotPlayData(spotIndex, 0, 0);
                openSpotList.Add(spotIndex, playData);
            }
        }

    }
    /// <summary>
    /// UnlockChef skips chefs already unlocked, so this only adds missing table chefs.
    /// </summary>
    public void AllChefGet()
    {
        List<int> chefTableKeyList = new List<int>(YATAI.GET.TABLE().GetChefTable().Keys);
        foreach (int chefIndex in chefTableKeyList)
            UnlockChef(chefIndex);
    }
    /// <summary>
    /// Sets every spot except VIP to 3 stars with a fixed score, opening it first if needed. It
    /// then raises every upgrade in the upgrade table to MAX_LEVEL and sets coin to a fixed amount.
    /// Missions, chefs and tutorial state are left untouched.
    /// </summary>
    public void AllClear()
    {
        List<int> spotTableKeyList = new List<int>(YATAI.GET.TABLE().GetSpotTable().Keys);
        foreach (int spotIndex in spotTableKeyList)
        {
            if (spotIndex == (int)(enSpot.VIP))
                continue;

            if (!openSpotList.ContainsKey(spotIndex))
            {
                SpotPlayData playData = new SpotPlayData(spotIndex, 3, 6666666);
                openSpotList.Add(spotIndex, playData);
            }
            else
            {
                openSpotList[spotIndex].UpdatePlayData(3, 6666666);
            }
        }
        List<int> upgradeTableKeyList = new List<int>(YATAI.GET.TABLE().GetUpgradeTable().Keys);
        foreach (int upgradeIndex in upgradeTableKeyList)
        {
            if (!upgradeList.ContainsKey(upgradeIndex))
            {
                UpgradeData playData = new UpgradeData(upgradeIndex, (int)enLevelUpgrade.MAX_LEVEL);
                upgradeList.Add(upgradeIndex, playData);
            }
            else
            {
                upgradeList[upgradeIndex].level = (int)enLevelUpgrade.MAX_LEVEL;
            }
        }
        coin = 66666666;
    }

    /// <summary>
    /// Merges an exported save field by field, mostly keeping the side with more progress. Coin,
    /// egg coin and save count are taken together, and only when the import's save count is higher;
    /// ruby is not touched. Each null local collection is created before it is compared.
    /// </summary>
    public void ImportSaveDataFromExport(SaveDataJson data)
    {
        if (saveCount < data.GetSaveCount())
        {
            coin = data.GetCoin();
            eggCoin = data.GetEggCoin();
            saveCount = data.GetSaveCount();
        }
        if (unlockedChefList == null)
            unlockedChefList = new List<int>();
        // The whole chef list is replaced when the import holds more chefs; it is not merged.
        if (unlockedChefList.Count < data.GetUnlockedChefList().Count)
            unlockedChefList = data.GetUnlockedChefList();
        
        if (clearedMissionList == null)
            clearedMissionList = new List<int>();
        // Cleared missions are unioned, but only when the import has at least as many as the local
        // list.
        if (clearedMissionList.Count <= data.GetClearedMissionList().Count)
        {
            foreach(int value in data.GetClearedMissionList())
            {
                if (!clearedMissionList.Contains(value))
                    clearedMissionList.Add(value);
            }
        }
        if (curMissionList == null)
            curMissionList = new List<MissionPlayData>();
        if (data.GetCurMissionList() != null)
        {
            // Imported current missions are added up to the slot cap, skipping any already cleared
            // or already current.
            foreach (MissionPlayData playData in data.GetCurMissionList())
            {
                if (curMissionList.Count >= PlayDefine.CURRENT_MISSION_NUM)
                    break;
                if (clearedMissionList.Contains(playData.index) || GetCurMission(playData.index) != null)
                    continue;
                curMissionList.Add(playData);
            }
        }
        // The bound is read once per pass, but i starts at the count, so this runs once per slot
        // missing before the loop starts. A null from AddNewMission just leaves that slot empty.
        for(int i = curMissionList.Count; i < PlayDefine.CURRENT_MISSION_NUM; i++)
            AddNewMission();
        
        if (openSpotList == null)
            openSpotList = new Dictionary<int, SpotPlayData>();
        // A spot known on both sides takes the imported star and score only when the imported star
        // count is higher. Example: local 2 stars and import 3 gives 3 with the imported score;
        // import 1 leaves local unchanged, even with a higher imported score. Spots only in the
        // import are added as they are.
        Dictionary<int, SpotPlayData> importDictionary = data.GetOpenSpotList();
        foreach (int key in data.GetOpenSpotList().Keys)
        {
            if (openSpotList.ContainsKey(key))
            {
                if (openSpotList[key].GetGainedStar() < importDictionary[key].GetGainedStar())
                {
                    
                    int star = importDictionary[key].GetGainedStar();
                    int score = importDictionary[key].GetScore();
                    openSpotList[key].UpdatePlayData(star, score);
                }
            }
            else
            {
                openSpotList.Add(key, importDictionary[key]);
            }
        }
        
        if (upgradeList == null)
            upgradeList = new Dictionary<int, UpgradeData>();
        // Upgrades keep the higher level; upgrades only in the import are added.
        Dictionary<int, UpgradeData> importUpgradeDic = data.GetUpgradList();
        foreach(int key in data.GetUpgradList().Keys)
        {
            if (upgradeList.ContainsKey(key))
            {
                if (upgradeList[key].level < importUpgradeDic[key].level)
                {
                    upgradeList[key].level = importUpgradeDic[key].level;
                }
            }
            else
            {
                upgradeList.Add(key, importUpgradeDic[key]);
            }
        }
        
        if (perfectOrderList == null)
            perfectOrderList = new List<int>();
        // Like the chef list, the perfect order list is replaced whole when the import's is
        // longer.
        if (perfectOrderList.Count < data.GetPerfectOrederList().Count)
            perfectOrderList = data.GetPerfectOrederList();

        // The tutorial step keeps the larger value, and each tutorial flag becomes true if either
        // side has it true.
        if (tutorialCurrentStep < data.GetTutorialCurrentStep()) tutorialCurrentStep = data.GetTutorialCurrentStep();
        if (!tutorialChef) tutorialChef = data.GetTutorialChef();
        if (!tutorialMission) tutorialMission = data.GetTutorialMission();
        if (!tutorialEgg) tutorialEgg = data.GetTutorialEgg();
        if (!tutorialShop) tutorialShop = data.GetTutorialShop();
        if (!tutorialRecipe) tutorialRecipe = data.GetTutorialRecipe();

        if (highestClearStageIndex < data.GetHighestClearStageIndex()) highestClearStageIndex = data.GetHighestClearStageIndex();

        // The ad reward times are always overwritten by the imported ones, whichever is later.
        SetLastTimeAdsRewardEgg(data.GetLastTimeAdsRewardEgg());
        SetLastTimeAdsRewardCoin(data.GetLastTimeAdsRewardCoin());
        // Imported piggy bank times overwrite local ones key by key, and keys missing locally are
        // added.
        if (lastTimePiggyBankGetList == null)
            InitLastTimePiggyBankGet();
        Dictionary<int, DateTime> importLastTimePiggyBankGetList = data.GetLastTimePiggyBankGetList();
        foreach (KeyValuePair<int, DateTime> pair in importLastTimePiggyBankGetList)
            SetLastTimePiggyBankGet(pair.Key, pair.Value);
        // Runs after the chef list merge, so the imported premium flag decides whether premium
        // chefs end up unlocked or removed.
        SetPremiumPackageBuyFlag(data.GetPremiumPackageBuy());
    }
}
