/*
 * Converts SaveData to and from a flat serializable form. The SaveData constructor copies every
 * value: it turns the spot and upgrade dictionaries into lists of their values, and turns the
 * piggy bank dictionary and DateTimes into Unix seconds. On each call the getters rebuild
 * dictionaries keyed by each element's own index, and turn timestamps back into local DateTimes.
 * The list getters return the stored lists themselves, so changing a returned list changes this
 * object. The parameterless constructor leaves the initialised empty lists and zeros for a
 * deserialiser to fill.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The JSON form of SaveData exchanged with the game server. JsonUtility reads and writes only the
/// public fields, so their names are the server's JSON keys (the same keys SaveDataJsonExporter
/// sends one by one). Dictionaries and DateTimes cannot be serialised, so they are kept as lists
/// and timestamps, and the getters turn them back.
/// </summary>
[Serializable]
public class SaveDataJson
{
    public int saveCount;
    public int coin;
    public int eggCoin;
    public List<int> unlockedChefList = new List<int>();
    public List<int> clearedMissionList = new List<int>();
    public List<MissionPlayData> curMissionList = new List<MissionPlayData>();
    public List<SpotPlayData> openSpotList = new List<SpotPlayData>();
    public List<UpgradeData> upgradeList = new List<UpgradeData>();
    public List<int> perfectOrderList = new List<int>();
    public int scoreModeBestScore;
    public List<int> clearedChellengeList = new List<int>();
    public int tutorialCurrentStep;
    public bool tutorialChef;
    public bool tutorialMission;
    public bool tutorialEgg;
    public bool tutorialShop;
    public bool tutorialRecipe;
    public int highestClearStageIndex;

    //! UNIX時間(秒, UTC)
    public long lastTimeAdsRewardEgg;
    public long lastTimeAdsRewardCoin;
    public List<PiggyBankGetListSerializableEntry> lastTimePiggyBankGetList = new List<PiggyBankGetListSerializableEntry>();

    /// <summary>
    /// Read from the server's answer only; the server sets it after a receipt check, never from
    /// what the app uploads.
    /// </summary>
    public bool premiumPackageBuy;

    /// <summary>
    /// The epoch is marked Utc, so subtracting a UTC time from it gives seconds since 1970-01-01
    /// UTC.
    /// </summary>
    static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Leaves every list empty but non-null, every number zero and every flag false.
    /// </summary>
    public SaveDataJson()
    {
    }

    public SaveDataJson(SaveData saveData)
    {
        saveCount = saveData.GetSaveCount();
        coin = saveData.GetCoin();
        eggCoin = saveData.GetEggCoin();
        // Each list here is a new list object, so adding to or removing from saveData's lists
        // later does not change this one.
        unlockedChefList = new List<int>(saveData.GetUnlockedChefList());
        clearedMissionList = new List<int>(saveData.GetClearedMissionList());
        curMissionList = new List<MissionPlayData>(saveData.GetCurMissionList());
        // Only the dictionary values are kept, and GetOpenSpotList rebuilds the keys from each
        // SpotPlayData's spot index.
        openSpotList = new List<SpotPlayData>(saveData.GetOpenSpotList().Values);
        upgradeList = new List<UpgradeData>(saveData.GetUpgradeList().Values);
        perfectOrderList = new List<int>(saveData.GetPerfectOrederList());
        scoreModeBestScore = saveData.GetScoreModeBestScore();
        clearedChellengeList = new List<int>(saveData.GetClearedChallengeList());
        tutorialCurrentStep = saveData.GetTutorialStep();
        tutorialChef = saveData.IsTutorialChef();
        tutorialMission = saveData.IsTutorialMission();
        tutorialEgg = saveData.IsTutorialEgg();
        tutorialShop = saveData.IsTutorialShop();
        tutorialRecipe = saveData.IsTutorialRecipe();
        highestClearStageIndex = saveData.GetHighestClearStageIndex();
        lastTimeAdsRewardEgg = ToTimestamp(saveData.GetLastTimeAdsRewardEgg());
        lastTimeAdsRewardCoin = ToTimestamp(saveData.GetLastTimeAdsRewardCoin());
        // Each piggy bank pair becomes one entry holding the key as index and the time as Unix
        // seconds, appended to the list that starts empty.
        foreach (KeyValuePair<int, DateTime> pair in saveData.GetLastTimePiggyBankListAll())
            lastTimePiggyBankGetList.Add(new PiggyBankGetListSerializableEntry(pair.Key, ToTimestamp(pair.Value)));
        premiumPackageBuy = saveData.DidPremiumPackageBuy();
    }

    public int GetSaveCount() { return saveCount; }
    public int GetCoin() { return coin; }
    public int GetEggCoin() { return eggCoin; }
    public List<int> GetUnlockedChefList() { return unlockedChefList; }
    public List<int> GetClearedMissionList() { return clearedMissionList; }
    public List<MissionPlayData> GetCurMissionList() { return curMissionList; }
    public List<int> GetPerfectOrederList() { return perfectOrderList; }
    public int GetScoreModeBestScore() { return scoreModeBestScore; }
    public List<int> GetClearedChellengeList() { return clearedChellengeList; }
    public int GetTutorialCurrentStep() { return tutorialCurrentStep; }
    public bool GetTutorialChef() { return tutorialChef; }
    public bool GetTutorialMission() { return tutorialMission; }
    public bool GetTutorialEgg() { return tutorialEgg; }
    public bool GetTutorialShop() { return tutorialShop; }
    public bool GetTutorialRecipe() { return tutorialRecipe; }
    public int GetHighestClearStageIndex() { return highestClearStageIndex; }
    public bool GetPremiumPackageBuy() { return premiumPackageBuy; }

    /// <summary>
    /// These return the stored lists, not copies or dictionaries.
    /// </summary>
    public List<SpotPlayData> GetOpenSpotListArray() { return openSpotList; }
    public List<UpgradeData> GetUpgradListArray() { return upgradeList; }
    public List<PiggyBankGetListSerializableEntry> GetLastTimePiggyBankGetListArray() { return lastTimePiggyBankGetList; }

    //! @brief スポットのインデックスをキーにしたプレイ記録
    public Dictionary<int, SpotPlayData> GetOpenSpotList()
    {
        // Entries sharing a spot index collapse to the last one in list order, and an empty list
        // gives an empty dictionary.
        Dictionary<int, SpotPlayData> result = new Dictionary<int, SpotPlayData>();
        foreach (SpotPlayData data in openSpotList)
            result[data.GetSpotIndex()] = data;
        return result;
    }

    //! @brief 強化のインデックスをキーにした強化記録
    public Dictionary<int, UpgradeData> GetUpgradList()
    {
        // Keyed by UpgradeData.index; for a duplicate index the later entry wins.
        Dictionary<int, UpgradeData> result = new Dictionary<int, UpgradeData>();
        foreach (UpgradeData data in upgradeList)
            result[data.index] = data;
        return result;
    }

    //! @brief 貯金箱のインデックスをキーにした最後の取得時間
    public Dictionary<int, DateTime> GetLastTimePiggyBankGetList()
    {
        // Each call builds a new dictionary and converts every timestamp to local time.
        Dictionary<int, DateTime> result = new Dictionary<int, DateTime>();
        foreach (PiggyBankGetListSerializableEntry entry in lastTimePiggyBankGetList)
            result[entry.index] = FromTimestamp(entry.timestamp);
        return result;
    }

    /// <summary>
    /// A zero timestamp comes back as 1970-01-01 00:00 UTC shown in local time.
    /// </summary>
    public DateTime GetLastTimeAdsRewardEgg() { return FromTimestamp(lastTimeAdsRewardEgg); }
    public DateTime GetLastTimeAdsRewardCoin() { return FromTimestamp(lastTimeAdsRewardCoin); }
    public long GetLastTimeAdsRewardEggTimestamp() { return lastTimeAdsRewardEgg; }
    public long GetLastTimeAdsRewardCoinTimestamp() { return lastTimeAdsRewardCoin; }

    /// <summary>
    /// SaveData keeps local times; the server keeps seconds since 1970-01-01 UTC.
    /// </summary>
    static long ToTimestamp(DateTime time)
    {
        // ToUniversalTime treats a Local or Unspecified time as local, and the cast drops
        // fractions: 12.9 seconds after the epoch is stored as 12.
        return (long)(time.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
    }

    static DateTime FromTimestamp(long timestamp)
    {
        // AddSeconds yields a UTC time that is then shown in local time, e.g. 3600 gives
        // 1970-01-01 01:00 UTC. A round trip through ToTimestamp keeps the instant except for
        // dropped fractional seconds.
        return UNIX_EPOCH.AddSeconds(timestamp).ToLocalTime();
    }
}
