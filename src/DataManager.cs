/*
 * Keeps the player's save data in one shared DataManager component through which other code reads
 * and changes it. GetInstance finds or creates the component, and on creation Initiate loads the
 * binary save file from the persistent data folder or starts a fresh SaveData. It then rebuilds
 * the cached UpgradeEffect and adjusts the tutorial step. Most mutating methods change SaveData
 * and, unless told not to, rewrite the whole file at once. The Send methods push JSON snapshots of
 * the save to a game server by coroutine, and LoadSaveDataFromServer pulls one back, merges it,
 * saves it and sends it again. The small serializable classes below hold option, spot, mission,
 * upgrade and piggy bank records.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

//---------------------------------------------------
//! @brief セーブデータを扱うシングルトンクラス
//---------------------------------------------------
public class DataManager : MonoBehaviour
{
	//---------------------------------------
	// 各データ
	//---------------------------------------
	private static DataManager __instance = null;

	public  bool repeatPlay = false;
	public int playNumber = 0;

	//各セーブデータ
	private SaveData saveData;

	//// BuyUpgradeでしちゃうとアプリ再起動で計算ができていないので再度計算できるようにする
	private UpgradeEffect upgradeEffect;




	/// <summary>
	/// Callback given to LoadSaveDataFromServer and invoked by both the success and the failure
	/// handler, so the caller continues either way. A second call before the first finishes
	/// replaces it.
	/// </summary>
	private Action endLoadingCallback;

	//一時的なデータ
	private int curPlaySpotIndex = 1; //現在プレイ中のスポットのインデックス 選択したスポットのranking_pageのみ
	/// <summary>
	/// Returned by reference from GetCurUseItems, so callers edit this very list. It lives only in
	/// memory and is never written to the save file.
	/// </summary>
	private List<int> curUseItems = new List<int>(); //現在使用中のアイテムのインデックス
	/// <summary>
	/// Held only in memory, not in SaveData. IsJapanStore compares it upper-cased against JP.
	/// </summary>
	private string storeRegionCode = "GO"; //ストア地域コード

	//---------------------------------------
	// SINGLETON
	//---------------------------------------
	// インスタンスを取得
	public static DataManager GetInstance()
	{
		// Lazy lookup: an existing DataManager in the loaded scenes is reused, and only if none
		// exists is a new one built.
		if (__instance == null)
		{
			// An instance found this way is returned as is; neither DontDestroyOnLoad nor Initiate
			// is applied to it here.
			__instance = FindObjectOfType(typeof(DataManager)) as DataManager;

			if (__instance == null)
			{
				GameObject gameObj = new GameObject("DataManager");
				// Keeps the manager and its loaded save alive across scene changes.
				DontDestroyOnLoad(gameObj);
				// Puts the object on the Ignore Raycast layer so physics raycasts skip it.
				gameObj.layer = LayerMask.NameToLayer("Ignore Raycast");
				// Initiate runs right after AddComponent and before GetInstance returns, so the
				// first caller already sees loaded save data.
				__instance = gameObj.AddComponent<DataManager>();

				//初期化
				__instance.Initiate();
			}
		}

		return __instance;
	}


	//---------------------------------------
	// 数値取得
	//---------------------------------------
	//! @brief 今回挑戦するスポットのインデックスを取得
	public int GetCurPlaySpotIndex() { return curPlaySpotIndex; }

	//! @brief 今回挑戦するスポットのインデックスを登録
	public void SetCurPlaySpotIndex(int index) { curPlaySpotIndex = index; }

	//! @brief 使用中のアイテムのインデックスリストを取得
	public List<int> GetCurUseItems() { return curUseItems; }

	//! @brief 強化のエフェクトクラスを取得
	public UpgradeEffect GetUpgradeEffect()
	{
		// Null until CalculateUpgradeEffect first runs; Initiate and the server load both call it.
		return upgradeEffect;
	}

	//! @brief セーブデータを直接取得 ! 直接取得時は保存が必要
	public SaveData GetSaveData() { return saveData; }

	//! @brief ルビーを取得
	public int GetRuby() { return saveData.GetRuby(); }

	//! @brief コインを取得
	public int GetCoin() { return saveData.GetCoin(); }

	//! @brief エッグコインを取得
	public int GetEggCoin() { return saveData.GetEggCoin(); }

	//! @brief 獲得済みスターの総数を取得
	public int GetGainedStar() { return saveData.GetGainedStar(); }

	//! @brief 現在選択しているシェフを取得
	public int GetCurChef() { return saveData.GetSelectedChefIndex(); }

	//! @brief 解除済みのシェフリストを取得
	public List<int> GetUnlockedChefList() { return saveData.GetUnlockedChefList(); }

	//! @brief 指定スポットのプレイ記録を取得
	public SpotPlayData GetSpotPlayData(int spotIndex) { return saveData.GetOpenSpotData(spotIndex); }

	//! @brief 現在進行中のミッションリストを取得
	public List<MissionPlayData> GetCurMissionList() { return saveData.GetCurMissionList(); }

	//! @brief 設定中の言語種類を取得
	public enLanguageType GetCurLanguageType() { return saveData.GetOptionData().lang; }
	
	//! @brief 設定中のBGM音量を取得
	public float GetCurBGMVolume() { return saveData.GetOptionData().bgmVolume; }
	
	//! @brief 設定中のSE音量を取得
	public float GetCurSEVolume() { return saveData.GetOptionData().fxVolume; }

	//! @brief 設定中の言語種類を登録
	public void SetCurLanguageType(enLanguageType newLang) { saveData.GetOptionData().lang = newLang; }
	
	//! @brief 設定中のBGM音量を登録
	public void SetCurBGMVolume(float newValue) { saveData.GetOptionData().bgmVolume = newValue; }
	
	//! @brief 設定中のSE音量を登録
	public void SetCurSEVolume(float newValue) { saveData.GetOptionData().fxVolume = newValue; }

	//! @brief 設定中のストアの国コードを取得
	public string GetStoreRegionCode() { return storeRegionCode; }

	//! @brief 設定中のストアの国コードを登録
	public void SetStoreRegionCode(string code) { storeRegionCode = code; }


	//---------------------------------------
	// 初期化 各種読み込み
	//---------------------------------------
	//! @brief 初期化
	public void Initiate()
	{
		// The save path is the persistent data folder joined with the save file name; LoadSaveData
		// and SaveSaveData build the same path.
		if (File.Exists(Application.persistentDataPath + string.Format("/{0}", SaveDataDefines.saveFileName)))
		{
			this.LoadSaveData();
		}
		else
		{
			saveData = new SaveData();
		}

		// Must follow the load, because the effect is computed from the upgrade list in the save
		// data just loaded or created.
		CalculateUpgradeEffect();

		// With true this writes the save at once, so a first launch creates the save file here.
		this.AdjustTutorialStep(true);
	}

	//! @brief セーブデータを読み込む
	public bool LoadSaveData()
	{
		BinaryFormatter bf = new BinaryFormatter();
		// File.Open sits outside the try, so an error opening the file passes to the caller, and
		// saveData keeps its old value because it is cleared only after the open.
		FileStream file = File.Open(Application.persistentDataPath + string.Format("/{0}", SaveDataDefines.saveFileName), FileMode.Open);
		saveData = null;
		try
		{
			// Only a successful deserialize and cast reaches the return true below; any exception
			// from either lands in the catch.
			saveData = (SaveData)bf.Deserialize(file);
		}
		catch (Exception)
		{
			// A save file that can't be read starts a new save, as on a new device.
			saveData = new SaveData();
			return false;
		}
		finally
		{
			// The finally also runs after the return in the catch, so the file is closed on both
			// paths.
			file.Close();
		}

		return true;
	}

	/// <summary>
	/// Starts an asynchronous fetch that returns at once. The result arrives later through
	/// SucceedLoadFromServer or FailedLoadFromServer.
	/// </summary>
	public void LoadSaveDataFromServer(Action callback)
	{
		endLoadingCallback = callback;

		Debug.Log("@@@@@@@@@@ to gameserver : request data @@@@@@@@@@");

		SaveDataJsonImporter importer = new SaveDataJsonImporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedLoadFromServer, FailedLoadFromServer);

		// The coroutine runs on this MonoBehaviour, so it stops if the DataManager object is
		// destroyed.
		StartCoroutine(importer.Import());
	}

	/// <summary>
	/// Order matters: the tutorial step is adjusted and saved, and the upgrade effect is recomputed
	/// from the merged data, before the callback runs, so the caller sees current values.
	/// </summary>
	private void SucceedLoadFromServer(WWW www, SaveDataJson data)
	{
		Debug.Log("@@@@@@@@@@ success get data from server @@@@@@@@@@");

		//セーブデータへ展開
		GetSaveData().ImportSaveDataFromExport(data);

		//ロード完了後にセーブデータを更新
		this.AdjustTutorialStep(true);

		//強化効果の計算
		YATAI.GET.DATA().CalculateUpgradeEffect();

		// Serialized only for the log line below.
		SaveDataJson json = new SaveDataJson(GetSaveData());
		string jsonstr = JsonUtility.ToJson(json);
		Debug.Log("Succeed to load data : " + jsonstr);

		// Sends the merged and adjusted state back, so the server also holds the result of the
		// merge.
		this.SendSaveDataToServer();

		if (endLoadingCallback != null)
		{
			endLoadingCallback();
		}
		// Logged after the callback. The boolean is true here and false in FailedLoadFromServer.
		LogSender.GALogLoadingTime(enCheckTimeTarget.GAMESERVER_DATALOAD, true, TitleScene.GetInstance().GetLoadingTime());
	}

	/// <summary>
	/// On failure the local save stays as it was loaded from disk, and nothing is saved or sent.
	/// </summary>
	private void FailedLoadFromServer(WWW www)
	{
		Debug.Log("@@@@@@@@@@ failed to load data from server @@@@@@@@@@ " + www.url + " : " + www.error);

		if (endLoadingCallback != null)
		{
			endLoadingCallback();
		}
		LogSender.GALogLoadingTime(enCheckTimeTarget.GAMESERVER_DATALOAD, false, TitleScene.GetInstance().GetLoadingTime());
	}

	//! @brief セーブデータを保存
	public void SaveSaveData()
	{
		// FileMode.Create truncates any existing file, so the whole SaveData is rewritten on every
		// save.
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open(Application.persistentDataPath + string.Format("/{0}", SaveDataDefines.saveFileName), FileMode.Create);
		try
		{
			bf.Serialize(file, saveData);
		}
		finally
		{
			// The file is closed even if serialization throws; the exception still reaches the
			// caller.
			file.Close();
		}
	}


	//---------------------------------------------------
	// サーバへのデータ送信
	//---------------------------------------------------
	public void SendSaveDataToServer()
	{
		// Each Send method builds a fresh exporter with the current server URL and token and
		// starts one coroutine. Calls don't wait for each other, and their results only reach the
		// two log handlers below.
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.Export(new SaveDataJson(this.GetSaveData())));
	}
	public void SendStageClear(List<SpotPlayData> spotList)
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.ExportStageClear(new SaveDataJson(this.GetSaveData()), spotList));
	}
	public void SendTutorialInfo()
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.ExportTutorialInfo(new SaveDataJson(this.GetSaveData())));
	}
	public void SendGateOpen(List<SpotPlayData> spotList)
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		// Unlike the other Send methods, this sends only the spot list, without a save snapshot.
		StartCoroutine(exporter.ExportGateOpen(spotList));
	}
	public void SendNewChef()
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.ExportNewChef(new SaveDataJson(this.GetSaveData())));
	}
	public void SendMissionInfo()
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.ExportMissionInfo(new SaveDataJson(this.GetSaveData())));
	}
	public void SendUpgradeInfo()
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.ExportUpgradeInfo(new SaveDataJson(this.GetSaveData())));
	}
	public void SendRecipeInfo()
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.ExportRecipeInfo(new SaveDataJson(this.GetSaveData())));
	}
	public void SendLastTimeAdsReward(enAdsUnit adUnit)
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);

		// Only the coin and egg ad units start a request; any other unit sends nothing.
		switch (adUnit)
		{
			case enAdsUnit.COINPOPUP:
				StartCoroutine(exporter.ExportLastTimeAdsRewardCoin(new SaveDataJson(this.GetSaveData())));
				break;
			case enAdsUnit.EGGPOPUP:
				StartCoroutine(exporter.ExportLastTimeAdsRewardEgg(new SaveDataJson(this.GetSaveData())));
				break;
			default:
				break;
		}
	}

	public void SendLastPiggyGetList()
	{
		SaveDataJsonExporter exporter = new SaveDataJsonExporter(GetGameServerURL(), PPLoginMemberInfo.GetPPAccessToken(), SucceedSendToServer, FailedSendToServer);
		StartCoroutine(exporter.ExportLastTimePiggyBankGetList(new SaveDataJson(this.GetSaveData())));
	}

	/// <summary>
	/// Both results are only logged; a failed send is not retried or queued.
	/// </summary>
	private void SucceedSendToServer(WWW www)
	{
		Debug.Log("Succeed to save data : " + www.text);
	}

	private void FailedSendToServer(WWW www)
	{
		Debug.Log("Failed to save data : " + www.error);
	}


	//--------------------------------------------------
	// ゲームデータ更新関連
	//--------------------------------------------------
	//! @brief シェフが解放済みかどうか
	public bool IsChefUnlocked(int chefIndex)
	{
		// Membership check on the list returned by SaveData, so a chef counts as unlocked once its
		// index is in that list.
		return saveData.GetUnlockedChefList().Contains(chefIndex);
	}
	//! @brief シェフの解放
	public void UnlockChef(int chefIndex)
	{
		//シェフを解放済みにする
		saveData.UnlockChef(chefIndex);

		//セーブ
		this.SaveSaveData();
	}

	//! @brief ルビーの増減
	public void AddRuby(int addAmount, bool save = true)
	{
		// addAmount may be negative, which is how PayCost spends.
		saveData.AddRuby(addAmount);
		// Passing false lets a caller batch several changes and write the file once.
		if (save == true)
		{
			this.SaveSaveData();
		}
	}

	//! @brief コインの増減
	public void AddCoin(int addAmount, bool save = true)
	{
		saveData.AddCoin(addAmount);
		if (save == true)
		{
			this.SaveSaveData();
		}
	}

	//! @brief エッグコインの増減
	public void AddEggCoin(int addAmount, bool save = true)
	{
		saveData.AddEggCoin(addAmount);
		if (save == true)
		{
			this.SaveSaveData();
		}
	}

	//! @brief スポットごとのプレイデータを更新
	public void UpdatePlayData(SpotPlayData spotPlayData, bool save = true)
	{
		saveData.UpdatePlayData(spotPlayData);
		if (save == true)
		{
			this.SaveSaveData();
		}

	}

	//! @brief 最後にプレイしたデータを更新する
	public void SetLastPlayData(SpotPlayData newData, bool save = true)
	{
		saveData.SetLastPlayData(newData);
		// The apply flag is reset to false each time a new last-play record is set.
		saveData.SetLastPlayDataApplyFlag(false);
		if (save)
		{
			this.SaveSaveData();
		}
	}

	//! @brief 既存のスポットを開放する場合
	public void AddOpenedSpotList(int spotIndex, bool save = true)
	{
		saveData.AddOpenedSpotList(spotIndex);
		if (save == true)
		{
			this.SaveSaveData();
		}
	}

	//! @brief ミッションを追加
	public MissionPlayData AddNewMission()
	{
		// A null result from SaveData means no mission was added, and then nothing is written.
		MissionPlayData newMission = saveData.AddNewMission();

		if (newMission != null)
		{
			this.SaveSaveData();
			return newMission;
		}
		return null;
	}

	//! @brief ミッションをクリアする
	public void ClearMission(int missionIndex)
	{
		// Writes only when SaveData reports true.
		if (saveData.ClearMission(missionIndex) == true)
		{
			this.SaveSaveData();
		}
	}

	//! @brief ミッションがクリアされているか
	public bool IsClearedMission()
	{
		// True as soon as any current mission has reached its target; an empty list gives false.
		foreach (MissionPlayData missionData in saveData.GetCurMissionList())
		{
			if (missionData.IsMissionCleared())
			{
				return true;
			}
		}
		return false;
	}

	// パーフェクトオーダーのリストを入れる(完成したメニュー)
	public void AddPerfectOrderKnownList(int menuIndex)
	{
		// Writes only when SaveData returns true for this menu index.
		if (this.GetSaveData().AddPerfectOrderKnownList(menuIndex))
		{
			this.SaveSaveData();
		}
	}

	//! @brief スコアモードのベストスコアを更新
	public void UpdateScoreModeBestScore(int newBest)
	{
		// Writes only when SaveData returns true for the new score.
		if (saveData.UpdateScoreModeBestScore(newBest))
		{
			this.SaveSaveData();
		}
	}

    public void ClearChallenge(int challengeIndex)
    {
		// Writes only when SaveData returns true for this challenge.
		if (saveData.ClearChallenge(challengeIndex))
		{
			this.SaveSaveData();
		}
	}

	public void GetReward(YATAI.Reward reward)
	{
		// Only RESOURCE rewards change balances here. The index is cast to a resource type and the
		// amount is added with the default save, so a RESOURCE reward with the COIN index and
		// amount 100 calls AddCoin(100) and writes the file.
		if (reward.type == YATAI.enRewardType.RESOURCE)
		{
			switch ((YATAI.enResourceType)reward.index)
			{
				case YATAI.enResourceType.RUBY:
					this.AddRuby(reward.amount);
					break;
				case YATAI.enResourceType.COIN:
					this.AddCoin(reward.amount);
					break;
				case YATAI.enResourceType.EGGCOIN:
					this.AddEggCoin(reward.amount);
					break;
				default:
					break;
			}
		}
		else if (reward.type == YATAI.enRewardType.PLAYITEM)
		{
		}
	}

	//! @brief コストが足りているかどうか
	public bool CheckCostEnough(YATAI.Cost cost, int amount)
	{
		// Starts at 0, so for an unlisted cost type the result is true only when amount is 0 or
		// less. With 50 coins held and amount 80, the check is 50 >= 80, which is false.
		int currentAmount = 0;
		switch (cost.type)
		{
			case YATAI.enResourceType.COIN:
				currentAmount = this.GetCoin();
				break;
			case YATAI.enResourceType.RUBY:
				currentAmount = this.GetRuby();
				break;
			case YATAI.enResourceType.EGGCOIN:
				currentAmount = this.GetEggCoin();
				break;
			default:
				break;
		}
		return (currentAmount >= amount);
	}

	//! @brief コストを支払う
	public void PayCost(YATAI.Cost cost, int amount, bool save = true)
	{
		switch (cost.type)
		{
			case YATAI.enResourceType.COIN:
				// Spending is adding the negated amount: 30 becomes -30. No balance check happens
				// here; CheckCostEnough is the separate check.
				this.AddCoin(amount * -1, save);
				break;
			case YATAI.enResourceType.RUBY:
				this.AddRuby(amount * -1, save);
				break;
			case YATAI.enResourceType.EGGCOIN:
				this.AddEggCoin(amount * -1, save);
				break;
			default:
				break;
		}
	}

	//! @brief 強化を購入する
	public void BuyUpgrade(int upgradeIndex, int upgradeLevel, bool save = true)
	{
		// upgradeLevel is the level being bought. Its level data supplies the cost paid here and
		// the effect value used later.
		UpgradeTableData tableData = YATAI.GET.TABLE().GetUpgradeTableData(upgradeIndex);
		UpgradeLevelData levelData = tableData.GetLevelData(upgradeLevel);

		// Payment happens before the record changes and uses the same save flag.
		this.PayCost(levelData.cost, levelData.cost.amount, save);

		UpgradeData existData = this.GetSaveData().GetUpgradeData(upgradeIndex);
		if (existData == null)
		{
			//新規
			existData = new UpgradeData(upgradeIndex, upgradeLevel);
			// The upgrade list is keyed by upgrade index, one record per upgrade.
			this.GetSaveData().GetUpgradeList().Add(upgradeIndex, existData);
		}
		else
		{
			//更新
			existData.level = upgradeLevel;
			// The entry is removed and re-added with the same object; its level was already
			// changed in place.
			this.GetSaveData().GetUpgradeList().Remove(upgradeIndex);
			this.GetSaveData().GetUpgradeList().Add(upgradeIndex, existData);
		}

		if (save)
		{
			this.SaveSaveData();
		}

		// Runs even when save is false, so the in-memory effect always matches the new level.
		this.CalculateUpgradeEffect();


	}

	//! @brief 強化の効果を計算する
	public void CalculateUpgradeEffect()
	{
		// The old object's two per-menu collections are cleared before it is replaced, so any
		// caller still holding it sees them empty.
		if (upgradeEffect != null)
		{
			upgradeEffect.menuPriceEffect.Clear();
			upgradeEffect.menuCooktimeEffect.Clear();
		}
		upgradeEffect = new UpgradeEffect();

		// Every saved upgrade contributes; an empty list leaves a default UpgradeEffect.
		foreach (KeyValuePair<int, UpgradeData> data in this.GetSaveData().GetUpgradeList())
		{

			//計算
			UpgradeTableData tableData = YATAI.GET.TABLE().GetUpgradeTableData(data.Value.index);
			UpgradeLevelData levelData = tableData.GetLevelData(data.Value.level);


			//全体値計算
			UpgradeFunction function = tableData.GetFunction();
			switch (function.type)
			{
				//料理時間をX%短縮
				case enUpgradeFunctionType.REDUCE_MENU_COOKING_TIME:
					// Additive across upgrades: two upgrades of this type with values 5 and 10
					// give 15.
					upgradeEffect.dishCookTimeReduce += levelData.value;
					break;
					//コンロ追加
				case enUpgradeFunctionType.ADD_COOKINGPLATE_NUM:
					// Assigned rather than added, so the last such upgrade visited sets the value.
					upgradeEffect.cookingPlateNumber = (int)levelData.value;
					break;
					//お客の待ち時間増加
				case enUpgradeFunctionType.INCREASE_GUEST_WAITING_TIME:
					upgradeEffect.guestWaitingTime += levelData.value;
					break;
					//チップとして得られるゴールドの倍率
				case enUpgradeFunctionType.INCREASE_GUEST_TIP:
					upgradeEffect.guestTipBonus += levelData.value;
					break;
					//タッチ時の延長時間加算
				case enUpgradeFunctionType.INCREASE_TOUCH_TIME:
					upgradeEffect.touchTimeBonus += levelData.value;
					break;
					//指定料理の値段をX%増加
				case enUpgradeFunctionType.INCREASE_MENU_PRICE:
					// Keyed by the function's own value, holding the level value for that entry.
					upgradeEffect.menuPriceEffect.Add(function.value, levelData.value);
					break;
					//指定のドリンク作成時間をX%短くする
				case enUpgradeFunctionType.REDUCE_DRINK_MAKING_TIME:
					upgradeEffect.menuCooktimeEffect.Add(function.value, levelData.value);
					break;
			}

			//便利なように取っておく
			if (data.Value.index == (int)enUpgradeIndex.IMPROVE_STOVE)
			{
				// This level is kept as is, apart from any function effect above. The counter,
				// chair and floor levels below work the same way.
				upgradeEffect.cookingPlateLevel = data.Value.level;
			}
			if (data.Value.index == (int)enUpgradeIndex.IMPROVE_COUNTER)
			{
				upgradeEffect.counterLevel = data.Value.level;
			}
			if (data.Value.index == (int)enUpgradeIndex.IMPROVE_CHAIR)
			{
				upgradeEffect.chairLevel = data.Value.level;
			}
			if (data.Value.index == (int)enUpgradeIndex.IMPROVE_FLOOR)
			{
				upgradeEffect.floorLevel = data.Value.level;
			}

		}

	}


	//! @brief すべてのシェフをゲットしているか
	public bool CheckNoMoreChef()
	{
		bool flag = true;

		// Starts true and becomes false at the first non-premium chef not yet unlocked. Premium
		// chefs are skipped, and an empty table gives true.
		foreach (KeyValuePair<int, ChefTableData> pair in TableManager.GetInstance().GetChefTable())
		{
			if (pair.Value.GetChefType() != enChefType.PREMIUM)
			{
				if (this.IsChefUnlocked(pair.Key) == false)
				{
					flag = false;
					break;
				}
			}
		}

		return flag;
	}

	//! @brief 指定の広告を見た時間を更新する
	public void SetLastTimeForAds(YATAI.enResourceType resourceType, DateTime newTime, bool save = true)
	{
		//見た広告リソースごとに入れる
		switch (resourceType)
		{
			// Only COIN and EGGCOIN record a time; other types change nothing but still save when
			// save is true.
			case YATAI.enResourceType.COIN:
				YATAI.GET.DATA().GetSaveData().SetLastTimeAdsRewardCoin(newTime);
				break;
			case YATAI.enResourceType.EGGCOIN:
				YATAI.GET.DATA().GetSaveData().SetLastTimeAdsRewardEgg(newTime);
				break;
			default:
				break;
		}
		if (save)
		{
			this.SaveSaveData();
		}
	}

	//! @brief プレミアムパッケージを購入した時にセットする
	public void SetPremiumPackageBuy()
	{
		//保存して完了
		saveData.SetPremiumPackageBuyFlag(true);
		// Always writes the file; there is no save flag here.
		this.SaveSaveData();
	}

	//! @brief 指定の貯金箱のオープンした時間を更新する
	public void SetLastTimeForPiggyBank(int pigIndex, DateTime newTime, bool save = true)
	{
		// pigIndex selects which piggy bank's open time is set.
		this.GetSaveData().SetLastTimePiggyBankGet(pigIndex, newTime);

		if (save)
		{
			this.SaveSaveData();
		}
	}

	public void AdjustTutorialStep(bool saveFlag = true)
	{
		// Initiate and SucceedLoadFromServer both call this with true, so both paths rewrite the
		// save file.
		this.GetSaveData().AdjustTutorialStep();
		if (saveFlag)
		{
			this.SaveSaveData();
		}
	}

    public bool IsJapanStore()
	{
		// Case is ignored only through ToUpper; any other code, including one with spaces, gives
		// false.
		if (storeRegionCode.ToUpper().Equals("JP"))
		{
			return true;
		}
		return false;
	}


	//DEBUG!!!

	//! @brief セーブデータを初期化する
	public void ResetSaveData()
	{
		// Replaces the whole save in memory and on disk; upgradeEffect is not recomputed here.
		saveData = new SaveData();
		this.SaveSaveData();
	}

	//! @brief チェック用の全穴開放
	public void AllSpotOpen()
	{
		// This and the two methods below change memory only; nothing reaches disk until some later
		// save.
		this.saveData.AllOpen();
	}

	//! @brief チェック用の全シェフ獲得
	public void AllChefGet()
	{
		this.saveData.AllChefGet();
	}

	//! @brief チェック用にクリア
	public void AllClear()
	{
		this.saveData.AllClear();
	}

	//! @brief サーバのURLを取得(VERSION置き換え)
	public string GetGameServerURL()
	{
		// Picks the develop or release template by the build flag, then fills its slot with the
		// app version with dots turned into hyphens, so version 1.2.3 becomes 1-2-3.
		string url = YATAI.Common.IS_DEBUG_BUILD ? SERVER_URL_DEVELOP : SERVER_URL_RELEASE;

		//バージョンを差し込む
		string ver = YATAI.Common.APP_VERSION.Replace('.', '-');
		url = string.Format(url, ver);

		return url;
	}

	//! @brief 課金検証サーバのURLを取得(VERSION置き換え)
	public string GetReceiptCheckURL()
	{
		// Uses the same version substitution as GetGameServerURL, on the receipt check templates.
		string url = YATAI.Common.IS_DEBUG_BUILD ? RECEIPTCHECK_URL_DEVELOP : RECEIPTCHECK_URL_RELEASE;

		//バージョンを差し込む
		string ver = YATAI.Common.APP_VERSION.Replace('.', '-');
		url = string.Format(url, ver);

		return url;
	}

    //---------------------------------------
    // URL
    //---------------------------------------
    //ゲーム内部処理用
    private const string SERVER_URL_RELEASE = "https://live.gamebackend.example/v{0}-gamedata";
    /// <summary>
    /// Each template has one {0} slot that string.Format fills with the version.
    /// </summary>
    private const string SERVER_URL_DEVELOP = "https://dev.gamebackend.example/v{0}-gamedata";

    //課金検証用
    private const string RECEIPTCHECK_URL_RELEASE = "https://live.gamebackend.example/v{0}-receipt";
    private const string RECEIPTCHECK_URL_DEVELOP = "https://dev.gamebackend.example/v{0}-receipt";

}

[Serializable]
public class OptionData
{
	public OptionData()
	{
		// In the editor the default is always English. On devices the system language picks the
		// default, and any unlisted language falls back to English.
		if (YATAI.Common.IsUnityEditor())
		{
			this.lang = enLanguageType.EN;
		}
		else
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Japanese:
					this.lang = enLanguageType.JA;
					break;
				case SystemLanguage.Korean:
					this.lang = enLanguageType.KO;
					break;
				case SystemLanguage.ChineseSimplified:
				// Both Chinese and ChineseSimplified map to simplified Chinese.
				case SystemLanguage.Chinese:
					this.lang = enLanguageType.ZH_CHS;
					break;
				case SystemLanguage.ChineseTraditional:
					this.lang = enLanguageType.ZH_CHT;
					break;
				case SystemLanguage.Portuguese:
					this.lang = enLanguageType.PT;
					break;
				case SystemLanguage.Spanish:
					this.lang = enLanguageType.ES;
					break;
				case SystemLanguage.Arabic:
					this.lang = enLanguageType.AR_XA;
					break;
				case SystemLanguage.Russian:
					this.lang = enLanguageType.RU;
					break;
				default:
					this.lang = enLanguageType.EN;
					break;

			}
		}
		// Both volumes start at 0.5.
		bgmVolume = 0.5f;
		fxVolume = 0.5f;
	}

	/// <summary>
	/// Auto-properties; BinaryFormatter stores their backing fields, so they are kept whenever an
	/// OptionData is serialized.
	/// </summary>
	public enLanguageType lang { get; set; }
	public float bgmVolume { get; set; }
	public float fxVolume { get; set; }
};


public class SaveDataDefines
{
	/// <summary>
	/// Read by Initiate, LoadSaveData and SaveSaveData to build the save path. It is a mutable
	/// static, so changing it redirects all three.
	/// </summary>
	public static string saveFileName = "system.inn";
}

//---------------------------------------------------------------------
//! @brief スポットの各プレイデータ
//---------------------------------------------------------------------
[Serializable]
public class SpotPlayData
{
	/// <summary>
	/// SerializeField lets Unity serializers such as JsonUtility see these private fields, while
	/// Serializable covers BinaryFormatter.
	/// </summary>
	[SerializeField]
	private int spotIndex;   //スポットのインデックス
	[SerializeField]
	private int gainedStar;  //獲得スター数
	[SerializeField]
	private int score;       //スコア

	public SpotPlayData(int _index, int _star, int _score)
	{
		spotIndex = _index;
		gainedStar = _star;
		score = _score;
	}

	public int GetSpotIndex() { return spotIndex; }
	public int GetGainedStar() { return gainedStar; }
	public int GetScore() { return score; }

	/// <summary>
	/// Each field independently keeps the larger of old and new. Stored 2 stars and 900 points,
	/// given 1 star and 1200, the result is 2 stars and 1200.
	/// </summary>
	public void UpdatePlayData(int star, int newScore)
	{
		//取得スターは上回っていた時だけアップデート
		gainedStar = gainedStar < star ? star : gainedStar;
		//スコアは上回っていた時だけアップデート
		score = score < newScore ? newScore : score;
	}
}

//---------------------------------------------------------
//! @brief RnKミッションのクリアデータ
//---------------------------------------------------------
[Serializable]
public class MissionPlayData
{
	//!ミッションインデックス
	[SerializeField]
	public int index;
	//!現在の値
	[SerializeField]
	public int value;

	private MissionPlayData()
	{
	}

	public MissionPlayData(MissionTableData tableData)
	{
		this.index = tableData.GetIndex();
		// A new mission starts with progress 0.
		this.value = 0;
	}

	//	ミッションをクリアしているか
	public bool IsMissionCleared()
	{
		MissionTableData table = TableManager.GetInstance().GetMissionTableData(this.index);
		// Cleared when value meets or passes the table target: with target 10, a value of 10 is
		// cleared and 9 is not.
		if (this.value >= table.GetValue())
		{
			return true;
		}
		return false;
	}
}

//-----------------------------------------------------------
// !@brief 強化の記録
//-----------------------------------------------------------
[Serializable]
public class UpgradeData
{
	[SerializeField]
	public int index;
	[SerializeField]
	public int level;

	private UpgradeData()
	{

	}

	/// <summary>
	/// index is the key used in the save's upgrade list, and level is the bought level looked up in
	/// the upgrade table.
	/// </summary>
	public UpgradeData(int _upgradeIndex, int _level)
	{
		this.index = _upgradeIndex;
		this.level = _level;
	}
}

//-----------------------------------------------------------
//!@brief 貯金箱1つ分のオープン時間
//-----------------------------------------------------------
[Serializable]
public class PiggyBankGetListSerializableEntry
{
	[SerializeField]
	public int index;
	[SerializeField]
	public long timestamp;

	private PiggyBankGetListSerializableEntry() { }

	/// <summary>
	/// Pairs a piggy bank index with its open time stored as a long.
	/// </summary>
	public PiggyBankGetListSerializableEntry(int _index, long _timestamp)
	{
		this.index = _index;
		this.timestamp = _timestamp;
	}

}
