/*
 * Uploads parts of the player's save data to a server as JSON. The constructor stores the
 * endpoint, a token and two callbacks. Each Export coroutine builds a body, posts it through
 * ExportInternal and waits for the response, then calls success on a null error or failure
 * otherwise. Export sends the whole SaveDataJson, while the others send selected fields. Six of
 * them also raise the stored save count and save it locally before posting. Every export on one
 * instance reports through the same pair of callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SaveDataJsonExporter : MonoBehaviour {
	string url = "";
	string token = "";

	/// <summary>
	/// Stored once by the constructor and called by every export; a null callback leaves that
	/// outcome unreported.
	/// </summary>
	System.Action<WWW> success = null;
	System.Action<WWW> failure = null;

	/// <summary>
	/// Both callbacks are optional; a null one is skipped.
	/// </summary>
	public SaveDataJsonExporter(string _url, string _token, System.Action<WWW> _success = null, System.Action<WWW> _failure = null){

		url = _url;
		token = _token;
		success = _success;
		failure = _failure;
	}

	/// <summary>
	/// Shared by every export: sets the JSON content type, sends token under the X-PMANG-TOKEN
	/// header and posts the UTF-8 bytes of json to url. The returned WWW is already in flight, and
	/// callers yield on it.
	/// </summary>
	WWW ExportInternal(string json)
	{
		Dictionary<string,string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		headers.Add("X-PMANG-TOKEN", token);

		Debug.Log("json = " + json);
		byte[] pData = Encoding.UTF8.GetBytes(json);

		// Because a body is passed, WWW sends a POST rather than a GET.
		WWW www = new WWW(url, pData, headers);

		return www;
	}

	/// <summary>
	/// Sends all of data at once, using Unity's JsonUtility instead of the hand-built JSONObject
	/// bodies the other exports use.
	/// </summary>
	public IEnumerator Export(SaveDataJson data)
	{
		// ToJson writes the public and serialized fields of SaveDataJson, so the whole object
		// becomes the body.
		string json = JsonUtility.ToJson(data);

		WWW www = ExportInternal(json);

		// Yielding the WWW from a coroutine resumes once the request finishes, so error and text
		// are ready below.
		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
		 
	}

	/// <summary>
	/// Sends coin with an incremented save count. The count is data's count plus one, written to
	/// the shared save data and saved locally before the request. With a count of 7, the stored
	/// count becomes 8 and 8 is sent.
	/// </summary>
	public IEnumerator ExportCoin(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("coin", data.GetCoin());
		// This happens before the request, so the new count stays saved even if failure is called.
		YATAI.GET.DATA().GetSaveData().SetSaveCount (data.GetSaveCount () + 1);
		YATAI.GET.DATA().SaveSaveData();
		// Read back from the shared save data rather than from data, so this is the value just
		// stored.
		j.AddField ("saveCount", YATAI.GET.DATA().GetSaveData().GetSaveCount());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Same as ExportCoin but for eggCoin, with the same save count step.
	/// </summary>
	public IEnumerator ExportEggCoin(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("eggCoin", data.GetEggCoin());
		// Same order as ExportCoin: increment, save locally, then read the stored count into the
		// body.
		YATAI.GET.DATA().GetSaveData().SetSaveCount (data.GetSaveCount () + 1);
		YATAI.GET.DATA().SaveSaveData();
		j.AddField ("saveCount", YATAI.GET.DATA().GetSaveData().GetSaveCount());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends unlockedChefList as a flat array of ints.
	/// </summary>
	public IEnumerator ExportUnlockedChefList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("unlockedChefList", arr);

		// Values are added in the order the list yields them.
		foreach (int unlockedChef in data.GetUnlockedChefList()) {
			arr.Add (unlockedChef);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Each current mission becomes an object with its index and value fields.
	/// </summary>
	public IEnumerator ExportCurMissionList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("curMissionList", arr);

		foreach (MissionPlayData mpd in data.GetCurMissionList()) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("index", mpd.index);
			entry_j.AddField ("value", mpd.value);
			arr.Add (entry_j);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends clearedMissionList as a flat array of ints.
	/// </summary>
	public IEnumerator ExportClearedMissionList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("clearedMissionList", arr);

		foreach (int clearedMission in data.GetClearedMissionList()) {
			arr.Add (clearedMission);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Each spot in data's open spot list becomes an object with spotIndex, gainedStar and score.
	/// </summary>
	public IEnumerator ExportOpenSpotList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("openSpotList", arr);

		// GetOpenSpotListArray supplies the spots here, whereas ExportStageClear and
		// ExportGateOpen take the spot list as an argument.
		foreach (SpotPlayData spd in data.GetOpenSpotListArray()) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("spotIndex", spd.GetSpotIndex());
			entry_j.AddField ("gainedStar", spd.GetGainedStar());
			entry_j.AddField ("score", spd.GetScore());
			arr.Add (entry_j);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Each upgrade becomes an object with index and level, under the key upgradeList.
	/// </summary>
	public IEnumerator ExportUpgradList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("upgradeList", arr);

		foreach (UpgradeData upgradeData in data.GetUpgradListArray()) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("index", upgradeData.index);
			entry_j.AddField ("level", upgradeData.level);
			arr.Add (entry_j);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends perfectOrderList as a flat array of ints; ExportRecipeInfo builds the same body.
	/// </summary>
	public IEnumerator ExportPerfectOrederList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("perfectOrderList", arr);

		foreach (int perfectOrder in data.GetPerfectOrederList()) {
			arr.Add (perfectOrder);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends the single field scoreModeBestScore and leaves the save count alone.
	/// </summary>
	public IEnumerator ExportScoreModeBestScore(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("scoreModeBestScore", data.GetScoreModeBestScore());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends clearedChellengeList as a flat array of ints, keeping that key spelling.
	/// </summary>
	public IEnumerator ExportClearedChellengeList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("clearedChellengeList", arr);

		foreach (int clearedChellenge in data.GetClearedChellengeList()) {
			arr.Add (clearedChellenge);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends tutorialCurrentStep alone; ExportTutorialInfo sends it together with the other five
	/// tutorial fields.
	/// </summary>
	public IEnumerator ExportTutorialCurrentStep(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("tutorialCurrentStep", data.GetTutorialCurrentStep());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Like the other single tutorial exports, sends one field and no save count.
	/// </summary>
	public IEnumerator ExportTutorialChef(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("tutorialChef", data.GetTutorialChef());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	public IEnumerator ExportTutorialMission(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("tutorialMission", data.GetTutorialMission());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	public IEnumerator ExportTutorialEgg(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("tutorialEgg", data.GetTutorialEgg());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	public IEnumerator ExportTutorialShop(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("tutorialShop", data.GetTutorialShop());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	public IEnumerator ExportTutorialRecipe(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("tutorialRecipe", data.GetTutorialRecipe());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends highestClearStageIndex as a single field with no save count change.
	/// </summary>
	public IEnumerator ExportHighestClearStageIndex(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("highestClearStageIndex", data.GetHighestClearStageIndex());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Combines stage clear results in one request. openSpotList is built from the spotList
	/// argument, not from data, and coin, eggCoin, an incremented saveCount and curMissionList
	/// follow.
	/// </summary>
	public IEnumerator ExportStageClear(SaveDataJson data, List<SpotPlayData> spotList)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);

		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		JSONObject arr2 = new JSONObject (JSONObject.Type.ARRAY);

		// Spot entries use the same three fields as ExportOpenSpotList.
		j.AddField ("openSpotList", arr);
		foreach (SpotPlayData spd in spotList) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("spotIndex", spd.GetSpotIndex());
			entry_j.AddField ("gainedStar", spd.GetGainedStar());
			entry_j.AddField ("score", spd.GetScore());
			arr.Add (entry_j);
		}

		// coin and eggCoin come from data, not from the shared save data.
		j.AddField ("coin", data.GetCoin());
		j.AddField ("eggCoin", data.GetEggCoin());

		// Same save count step as ExportCoin: stored and saved locally before the request, so a
		// count of 3 in data is sent as 4.
		YATAI.GET.DATA().GetSaveData().SetSaveCount (data.GetSaveCount () + 1);
		YATAI.GET.DATA().SaveSaveData();
		j.AddField ("saveCount", YATAI.GET.DATA().GetSaveData().GetSaveCount());

		// Mission entries match ExportCurMissionList's index and value objects.
		j.AddField ("curMissionList", arr2);
		foreach (MissionPlayData mpd in data.GetCurMissionList()) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("index", mpd.index);
			entry_j.AddField ("value", mpd.value);
			arr2.Add (entry_j);
		}
			
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends all six tutorial fields in one body, with the same keys the single tutorial exports
	/// use.
	/// </summary>
	public IEnumerator ExportTutorialInfo(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);

		j.AddField ("tutorialCurrentStep", data.GetTutorialCurrentStep());
		j.AddField ("tutorialChef", data.GetTutorialChef());
		j.AddField ("tutorialMission", data.GetTutorialMission());
		j.AddField ("tutorialEgg", data.GetTutorialEgg());
		j.AddField ("tutorialShop", data.GetTutorialShop());
		j.AddField ("tutorialRecipe", data.GetTutorialRecipe());

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends only openSpotList, built from spotList; it takes no SaveDataJson and does not touch
	/// the save count.
	/// </summary>
	public IEnumerator ExportGateOpen(List<SpotPlayData> spotList)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);

		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);

		j.AddField ("openSpotList", arr);
		foreach (SpotPlayData spd in spotList) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("spotIndex", spd.GetSpotIndex());
			entry_j.AddField ("gainedStar", spd.GetGainedStar());
			entry_j.AddField ("score", spd.GetScore());
			arr.Add (entry_j);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends unlockedChefList together with eggCoin and an incremented saveCount.
	/// </summary>
	public IEnumerator ExportNewChef(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("unlockedChefList", arr);

		foreach (int unlockedChef in data.GetUnlockedChefList()) {
			arr.Add (unlockedChef);
		}

		// The eggCoin and saveCount fields follow the chef list; saveCount is incremented and
		// saved first, as in ExportCoin.
		j.AddField ("eggCoin", data.GetEggCoin());
		YATAI.GET.DATA().GetSaveData().SetSaveCount (data.GetSaveCount () + 1);
		YATAI.GET.DATA().SaveSaveData();
		j.AddField ("saveCount", YATAI.GET.DATA().GetSaveData().GetSaveCount());

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends both mission lists, eggCoin and an incremented saveCount. arr holds cleared mission
	/// ints and arr2 holds current mission objects.
	/// </summary>
	public IEnumerator ExportMissionInfo(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		JSONObject arr2 = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("clearedMissionList", arr);

		foreach (int clearedMission in data.GetClearedMissionList()) {
			arr.Add (clearedMission);
		}

		j.AddField ("curMissionList", arr2);

		foreach (MissionPlayData mpd in data.GetCurMissionList()) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("index", mpd.index);
			entry_j.AddField ("value", mpd.value);
			arr2.Add (entry_j);
		}

		// With data's count at 10, the stored count becomes 11 and 11 is sent.
		j.AddField ("eggCoin", data.GetEggCoin());
		YATAI.GET.DATA().GetSaveData().SetSaveCount (data.GetSaveCount () + 1);
		YATAI.GET.DATA().SaveSaveData();
		j.AddField ("saveCount", YATAI.GET.DATA().GetSaveData().GetSaveCount());

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends upgradeList with coin and an incremented saveCount, built like ExportUpgradList plus
	/// the ExportCoin fields.
	/// </summary>
	public IEnumerator ExportUpgradeInfo(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("upgradeList", arr);

		foreach (UpgradeData ud in data.GetUpgradListArray()) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("index", ud.index);
			entry_j.AddField ("level", ud.level);
			arr.Add (entry_j);
		}

		// coin comes from data; saveCount goes through the same increment and local save as
		// ExportCoin.
		j.AddField ("coin", data.GetCoin());
		YATAI.GET.DATA().GetSaveData().SetSaveCount (data.GetSaveCount () + 1);
		YATAI.GET.DATA().SaveSaveData();
		j.AddField ("saveCount", YATAI.GET.DATA().GetSaveData().GetSaveCount());

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// The body is identical to ExportPerfectOrederList: only perfectOrderList is sent.
	/// </summary>
	public IEnumerator ExportRecipeInfo(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("perfectOrderList", arr);

		foreach (int perfectOrder in data.GetPerfectOrederList()) {
			arr.Add (perfectOrder);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Sends the value returned by GetLastTimeAdsRewardEggTimestamp under the key
	/// lastTimeAdsRewardEgg.
	/// </summary>
	public IEnumerator ExportLastTimeAdsRewardEgg(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("lastTimeAdsRewardEgg", data.GetLastTimeAdsRewardEggTimestamp());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Coin counterpart of ExportLastTimeAdsRewardEgg, sent under lastTimeAdsRewardCoin.
	/// </summary>
	public IEnumerator ExportLastTimeAdsRewardCoin(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("lastTimeAdsRewardCoin", data.GetLastTimeAdsRewardCoinTimestamp());
		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}

	/// <summary>
	/// Each entry from GetLastTimePiggyBankGetListArray becomes an object with index and timestamp.
	/// </summary>
	public IEnumerator ExportLastTimePiggyBankGetList(SaveDataJson data)
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject arr = new JSONObject (JSONObject.Type.ARRAY);
		j.AddField ("lastTimePiggyBankGetList", arr);

		foreach (PiggyBankGetListSerializableEntry piggyBankData in data.GetLastTimePiggyBankGetListArray()) {
			JSONObject entry_j = new JSONObject (JSONObject.Type.OBJECT);
			entry_j.AddField ("index", piggyBankData.index);
			entry_j.AddField ("timestamp", piggyBankData.timestamp);
			arr.Add (entry_j);
		}

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		// As in every export here, success and failure receive the WWW itself, so any reading of
		// text or error is left to the callbacks.
		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}
}
