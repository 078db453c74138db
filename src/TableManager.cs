/*
 * Loads every game data table from JSON text assets under Resources/Table into dictionaries and
 * serves them through a singleton. Rows are keyed by the index each row reports, or by keyword for
 * the text table. GetInstance first looks for a TableManager already in the scene. Only when none
 * exists does it build a persistent object and call Initiate, which runs LoadAllTables once behind
 * the isTableLoaded flag. Row getters use the dictionary indexer, so an unknown key throws
 * KeyNotFoundException rather than returning null. GetText and GetChefSkillDescText turn keywords
 * into text for the language that DataManager currently reports.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A condition type paired with three integers; value starts as a three-element array of zeros.
/// </summary>
[System.Serializable]
public class ClearCondition
{
	public enClearCondiionType type;
	public int[] value = new int[3] {0,0,0};
}

public class TableManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton. Unity's overloaded == makes a destroyed component compare equal to null,
	/// so GetInstance searches again after the object is destroyed.
	/// </summary>
	static private TableManager __instance = null;

	/// <summary>
	/// Set only after every loader has finished, so if one loader throws, a later LoadAllTables
	/// call starts again from the text table.
	/// </summary>
	private bool isTableLoaded = false;

	/// <summary>
	/// The text table is the only one keyed by string (the row keyword); every other table is keyed
	/// by the integer its row data reports.
	/// </summary>
	private Dictionary<string, TextTableData> textTable = null;
	private Dictionary<int, ChefTableData> chefTable = null;
	private Dictionary<int, MenuTableData> menuTable = null;
	private Dictionary<int, IngredientTableData> ingTable = null;
	/// <summary>
	/// Holds both stage rows and gate rows, which share one key space.
	/// </summary>
	private Dictionary<int, SpotTableData> spotTable = null;
	private Dictionary<int, MissionTableData> missionTable = null;
	private Dictionary<int, ChallengeTableData> challengeTable = null;
	private Dictionary<int, WaveTableData> waveTable = null;
	private Dictionary<int, PlayOptionTableData> playOptionTable = null;
	private Dictionary<int, TrickTableData> trickTable = null;
	private Dictionary<int, UpgradeTableData> upgradeTable = null;
	private Dictionary<int, ChefSkillTableData> chefSkillTable = null;
	private Dictionary<int, PlayItemTableData> playItemTable = null;
	private Dictionary<int, TutorialTableData> tutorialTable = null;
	private Dictionary<int, MoreGameListData> moreGameTable = null;
	private Dictionary<int, PiggyBankTableData> piggyBankTable = null;
	private Dictionary<int, TreasureCatTableData> treasureCatTable = null;

	static public TableManager GetInstance()
	{
		if (__instance == null)
		{
			// A component found here is returned as it is; its tables are loaded only if Initiate
			// or LoadAllTables has already run on it.
			__instance = FindObjectOfType(typeof(TableManager)) as TableManager;
			if (__instance == null)
			{
				GameObject obj = new GameObject("TableManager");
				// Keeps the manager and its loaded tables alive across scene loads.
				DontDestroyOnLoad(obj);

				// Layer 2 is Unity's built-in Ignore Raycast layer.
				obj.layer = 2;
				__instance = obj.AddComponent<TableManager>();
				// Loading is synchronous, so a newly created instance already has every table
				// filled when GetInstance returns.
				__instance.Initiate();
			}
		}
		return __instance;
	}

	/// <summary>
	/// Returns the live dictionary, so a caller that edits it changes what every other caller sees.
	/// </summary>
	public Dictionary<int, ChefTableData> GetChefTable()
	{
		return chefTable;
	}

	public ChefTableData GetChefTableData(int chefIndex)
	{
		// Throws KeyNotFoundException if chefIndex is not a loaded row index; every single-row
		// getter below behaves the same way.
		return chefTable[chefIndex];
	}

	public Dictionary<int, MenuTableData> GetMenuTable()
	{
		return menuTable;
	}

	public IngredientTableData GetIngTableData(int ingIndex)
	{
		return ingTable[ingIndex];
	}

	public Dictionary<int, SpotTableData> GetSpotTable()
	{
		return spotTable;
	}

	public SpotTableData GetSpotTableData(int spotIndex)
	{
		return spotTable[spotIndex];
	}

	public Dictionary<int, MissionTableData> GetMissionTable()
	{
		return missionTable;
	}
	
	public MissionTableData GetMissionTableData(int missionIndex)
	{
		return missionTable[missionIndex];
	}

	public Dictionary<int, ChallengeTableData> GetChallengeTable()
	{
		return challengeTable;
	}

	public ChallengeTableData GetChallengeTableData(int challengeIndex)
	{
		return challengeTable[challengeIndex];
	}

	public WaveTableData GetWaveTableData(int waveIndex)
	{
		return waveTable[waveIndex];
	}

	public int GetWaveNumber()
	{
		// Counts rows; it does not return the highest index. With indexes 1, 2 and 5 it returns 3,
		// and 3 is not a valid key for GetWaveTableData.
		return waveTable.Count;
	}

	public Dictionary<int, PlayOptionTableData> GetPlayOptionTable()
	{
		return playOptionTable;
	}

	public PlayOptionTableData GetPlayOptionTableData(int optionIndex)
	{
		return playOptionTable[optionIndex];
	}

	public TrickTableData GetTrickTableData(int trickIndex)
	{
		return trickTable[trickIndex];
	}

	public Dictionary<int, UpgradeTableData> GetUpgradeTable()
	{
		return upgradeTable;
	}

	public UpgradeTableData GetUpgradeTableData(int upgradeIndex)
	{
		return upgradeTable[upgradeIndex];
	}

	public ChefSkillTableData GetChefSkillTableData(int chefSkillIndex)
	{
		return chefSkillTable[chefSkillIndex];
	}

	public PlayItemTableData GetPlayItemTableData(int itemIndex)
	{
		return playItemTable[itemIndex];
	}

	public TutorialTableData GetTutorialTableData(int tutorialIndex)
	{
		return tutorialTable[tutorialIndex];
	}

	public Dictionary<int, MoreGameListData> GetMoreGameTable()
	{
		return moreGameTable;
	}

	public MoreGameListData GetMoreGameTableData(int index)
	{
		return moreGameTable[index];
	}

	public Dictionary<int, PiggyBankTableData> GetPiggyBankTable()
	{
		return piggyBankTable;
	}

	public PiggyBankTableData GetPiggyBankData(int index)
	{
		return piggyBankTable[index];
	}

    public Dictionary<int, TreasureCatTableData> GetTreasureCatTable()
    {
        return treasureCatTable;
    }

    public TreasureCatTableData GetTreasureCatData(int index)
    {
        return treasureCatTable[index];
    }


    public void Initiate()
	{
		LoadAllTables();
	}

	public void LoadAllTables()
	{
		// Makes repeated calls cheap no-ops after the first complete load.
		if (isTableLoaded == true) return;

		// Tables load one after another in this fixed order; the first exception stops the rest
		// and leaves isTableLoaded false.
		LoadTextTable();
		LoadChefTable();
		LoadMenuTable();
		LoadIngredientTable();
		LoadSpotTable();
		LoadMissionTable();
		LoadChallengeTable();
		LoadWaveTable();
		LoadPlayOptionTable();
		LoadTrickTable();
		LoadUpgradeTable();
		LoadChefSkillTable();
		LoadPlayItemTable();
		LoadTutorialTable();
		LoadMoreGameTable();
		LoadPiggyBankTable();
        LoadTreasureCatTable();

        isTableLoaded = true;
	}

	private void LoadTextTable()
	{
		// Each loader empties its old dictionary and replaces it with a new one, so references
		// handed out earlier by the Get...Table methods are left empty.
		if (textTable != null) textTable.Clear();
		textTable = new Dictionary<string, TextTableData>();

		// Resources.Load returns null for a missing asset, so the ta.text read below would throw
		// NullReferenceException.
		TextAsset ta = Resources.Load<TextAsset>("Table/textlist");
		TextTableJSON json = JsonUtility.FromJson<TextTableJSON>(ta.text);

		foreach (TextTableJSONAtom jsonAtom in json.textdata)
		{
			// The languages are passed in this order, and that order sets the array slot that
			// GetText later reads with the enLanguageType value.
			TextTableData data = new TextTableData(jsonAtom.keyword,
				jsonAtom.en, 
				jsonAtom.ja, 
				jsonAtom.ko, 
				jsonAtom.zh_chs, 
				jsonAtom.zh_cht,
				jsonAtom.pt,
				jsonAtom.es,
				jsonAtom.ar_XA,
				jsonAtom.ru);

			// A duplicate keyword makes Add throw ArgumentException, which aborts the whole load.
			textTable.Add(data.GetKeyword(), data);
		}
	}

	public string GetText(string keyword)
	{
		// The language is read on every call, so a language change in DataManager applies to the
		// next lookup without reloading.
		enLanguageType type = DataManager.GetInstance().GetCurLanguageType();
		// Throws KeyNotFoundException when the keyword is not in the text list.
		return textTable[keyword].GetText(type);
	}

	private void LoadChefTable()
	{
		if (chefTable != null) chefTable.Clear();
		chefTable = new Dictionary<int, ChefTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/cheflist");
		ChefTableJSON json = JsonUtility.FromJson<ChefTableJSON>(ta.text);

		foreach (ChefTableJSONAtom jsonAtom in json.chefdata)
		{
			ChefTableData data = new ChefTableData(jsonAtom);
			chefTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadMenuTable()
	{
		if (menuTable != null) menuTable.Clear();
		menuTable = new Dictionary<int, MenuTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/menulist");
		MenuTableJSON json = JsonUtility.FromJson<MenuTableJSON>(ta.text);

		foreach (MenuTableJSONAtom jsonAtom in json.menudata)
		{
			MenuTableData data = new MenuTableData(jsonAtom);
			menuTable.Add(data.GetIndex(), data);
		}
	}

	public MenuTableData GetMenuTableData(int menuIndex)
	{
		return menuTable[menuIndex];
	}

	private void LoadIngredientTable()
	{
		if (ingTable != null) ingTable.Clear();
		ingTable = new Dictionary<int, IngredientTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/ingredientlist");
		IngredientTableJSON json = JsonUtility.FromJson<IngredientTableJSON>(ta.text);

		foreach (IngredientTableJSONAtom jsonAtom in json.ingredientdata)
		{
			IngredientTableData data = new IngredientTableData(jsonAtom);
			ingTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadSpotTable()
	{
		if (spotTable != null) spotTable.Clear();
		spotTable = new Dictionary<int, SpotTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/spotlist");
		SpotTableJSON json = JsonUtility.FromJson<SpotTableJSON>(ta.text);

		// Stages are added before gates; a gate whose spot index matches a stage's makes Add throw
		// ArgumentException.
		foreach (StageTableJSONAtom jsonAtom in json.spotdata.stages)
		{
			StageTableData data = new StageTableData(jsonAtom);
			spotTable.Add(data.GetSpotIndex(), data);
		}

		foreach (GateTableJSONAtom jsonAtom in json.spotdata.gates)
		{
			GateTableData data = new GateTableData(jsonAtom);
			spotTable.Add(data.GetSpotIndex(), data);
		}
	}

	private void LoadMissionTable()
	{
		if (missionTable != null) missionTable.Clear();
		missionTable = new Dictionary<int, MissionTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/missionlist");
		MissionTableJSON json = JsonUtility.FromJson<MissionTableJSON>(ta.text);

		foreach (MissionTableJSONAtom jsonAtom in json.missiondata)
		{
			MissionTableData data = new MissionTableData(jsonAtom);
			missionTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadChallengeTable()
	{
		if (challengeTable != null) challengeTable.Clear();
		challengeTable = new Dictionary<int, ChallengeTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/challengelist");
		ChallengeTableJSON json = JsonUtility.FromJson<ChallengeTableJSON>(ta.text);

		foreach (ChallengeTableJSONAtom jsonAtom in json.challengedata)
		{
			ChallengeTableData data = new ChallengeTableData(jsonAtom);
			challengeTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadWaveTable()
	{
		if (waveTable != null) waveTable.Clear();
		waveTable = new Dictionary<int, WaveTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/wavelist");
		WaveTableJSON json = JsonUtility.FromJson<WaveTableJSON>(ta.text);

		foreach (WaveTableJSONAtom jsonAtom in json.wavedata)
		{
			WaveTableData data = new WaveTableData(jsonAtom);
			waveTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadPlayOptionTable()
	{
		if (playOptionTable != null) playOptionTable.Clear();
		playOptionTable = new Dictionary<int, PlayOptionTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/playoptionlist");
		PlayOptionTableJSON json = JsonUtility.FromJson<PlayOptionTableJSON>(ta.text);

		foreach (PlayOptionTableJSONAtom jsonAtom in json.playoptiondata)
		{
			PlayOptionTableData data = new PlayOptionTableData(jsonAtom);
			playOptionTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadTrickTable()
	{
		if (trickTable != null) trickTable.Clear();
		trickTable = new Dictionary<int, TrickTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/tricklist");
		TrickTableJSON json = JsonUtility.FromJson<TrickTableJSON>(ta.text);

		foreach (TrickTableJSONAtom jsonAtom in json.trickdata)
		{
			TrickTableData data = new TrickTableData(jsonAtom);
			trickTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadUpgradeTable()
	{
		if (upgradeTable != null) upgradeTable.Clear();
		upgradeTable = new Dictionary<int, UpgradeTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/upgradelist");
		UpgradeTableJSON json = JsonUtility.FromJson<UpgradeTableJSON>(ta.text);

		foreach (UpgradeTableJSONAtom jsonAtom in json.upgradedata)
		{
			UpgradeTableData data = new UpgradeTableData(jsonAtom);
			upgradeTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadChefSkillTable()
	{
		if (chefSkillTable != null) chefSkillTable.Clear();
		chefSkillTable = new Dictionary<int, ChefSkillTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/chefskilllist");
		ChefSkillTableJSON json = JsonUtility.FromJson<ChefSkillTableJSON>(ta.text);

		foreach (ChefSkillTableJSONAtom jsonAtom in json.chefskilldata)
		{
			ChefSkillTableData data = new ChefSkillTableData(jsonAtom);
			chefSkillTable.Add(data.GetChefSkillIndex(), data);
		}
	}

	/// <summary>
	/// Builds a skill description by filling a localized format string that is chosen by the
	/// skill's function type. Skill index 0 returns a fixed text without touching the skill table.
	/// Optionally, line breaks are collapsed for single-line display.
	/// </summary>
	public string GetChefSkillDescText(int skillIndex, bool deleteCarrigeReturn = false)
	{
		if (skillIndex == 0) return GetText("ChefSkillFuncType000");

		ChefSkillTableData chefSkilldata = GetChefSkillTableData(skillIndex);
		ChefSkillFunction func = chefSkilldata.GetChefSkillFunction();

		// The type number is padded to three digits; for example, type 7 gives the key
		// ChefSkillFuncType007.
		string funcText = GetText(string.Format("ChefSkillFuncType{0:000}", (int)func.type));

		string resultDescText = string.Empty;
		// Function types with no case here leave the result as an empty string.
		switch (chefSkilldata.GetChefSkillFunction().type)
		{
			case enChefSkillFunctionType.AC_REDUCE_COOKINGTIME:
				// The placeholders are filled as {0} duration, {1} the localized dish-type name
				// from value1, and {2} value2. For example, value1 3 looks up
				// ChefSkillDesc_DishType003.
				resultDescText = string.Format(funcText, chefSkilldata.GetChefSkillDuration(), GetText(string.Format("ChefSkillDesc_DishType{0:000}", func.value1)), func.value2);
				break;
			case enChefSkillFunctionType.AC_ADD_EXTRASCORE_ALL:
				// English with value2 equal to 2 uses a separate key with a _double suffix, whose
				// format takes only the duration.
				if (DataManager.GetInstance().GetCurLanguageType() == enLanguageType.EN && func.value2 == 2)
				{
					resultDescText = string.Format(GetText(string.Format("ChefSkillFuncType{0:000}_double", (int)func.type)), chefSkilldata.GetChefSkillDuration());
				}
				else
				{
					resultDescText = string.Format(funcText, chefSkilldata.GetChefSkillDuration(), func.value2);
				}
				break;
			case enChefSkillFunctionType.AC_ADD_EXTRATIP:
				if (DataManager.GetInstance().GetCurLanguageType() == enLanguageType.EN && func.value2 == 2)
				{
					resultDescText = string.Format(GetText(string.Format("ChefSkillFuncType{0:000}_double", (int)func.type)), chefSkilldata.GetChefSkillDuration());
				}
				else
				{
					resultDescText = string.Format(funcText, chefSkilldata.GetChefSkillDuration(), func.value2);
				}
				break;
			case enChefSkillFunctionType.AC_SLOW_TIMEFLOW:
				// A value2 of 0 switches to a special format that takes only the duration.
				if (func.value2 == 0)
				{
					resultDescText = string.Format(GetText("ChefSkillFuncType004sp"), chefSkilldata.GetChefSkillDuration());
				}
				else
				{
					resultDescText = string.Format(funcText, chefSkilldata.GetChefSkillDuration(), func.value2);
				}
				break;
			case enChefSkillFunctionType.AC_AUTOCOOK_DRINK:
				resultDescText = string.Format(funcText, chefSkilldata.GetChefSkillDuration());
				break;
			case enChefSkillFunctionType.AC_AUTO_SERVICE:
				resultDescText = string.Format(funcText, chefSkilldata.GetChefSkillDuration());
				break;
			case enChefSkillFunctionType.PS_THROW_COIN:
				// The format string is used as it is; no placeholders are filled.
				resultDescText = funcText;
				break;
			case enChefSkillFunctionType.PS_GETBONUS_RECYCLEBIN:
				resultDescText = string.Format(funcText, func.value2);
				break;
			case enChefSkillFunctionType.PS_ADD_PLAYTIME_FROMRANK:
				// value1 picks a dish-rank name key, such as ChefSkillDesc_DishRank002 for 2.
				resultDescText = string.Format(funcText, GetText(string.Format("ChefSkillDesc_DishRank{0:000}", func.value1)), func.value2);
				break;
			case enChefSkillFunctionType.PS_GETBONUS_GRABINGREDIENT:
				// value1 is an ingredient index; its name keyword is translated through GetText,
				// and an unknown index throws.
				resultDescText = string.Format(funcText, GetText(GetIngTableData(func.value1).GetNameString()), func.value2);
				break;
			case enChefSkillFunctionType.PS_GETBONUS_GRABTRICK:
				// value1 is a trick index whose name keyword is translated in the same way.
				resultDescText = string.Format(funcText, GetText(GetTrickTableData(func.value1).GetNameKeyword()), func.value2);
				break;
			case enChefSkillFunctionType.PS_CHANGEPRICE_FROMINGREDIENT:
				resultDescText = string.Format(funcText, GetText(GetIngTableData(func.value1).GetNameString()), func.value2);
				break;
		}

		if(deleteCarrigeReturn == true)
		{
			// Korean replaces each line break with a space, while other languages join the lines
			// directly. For example, "A\nB" becomes "A B" in Korean and "AB" otherwise.
			string prefix = DataManager.GetInstance().GetCurLanguageType() == enLanguageType.KO ? " " : string.Empty;
			resultDescText = resultDescText.Replace("\n", prefix);
		}

		return resultDescText;
	}

	private void LoadPlayItemTable()
	{
		if (playItemTable != null) playItemTable.Clear();
		playItemTable = new Dictionary<int, PlayItemTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/itemlist");
		PlayItemTableJSON json = JsonUtility.FromJson<PlayItemTableJSON>(ta.text);

		foreach (PlayItemTableJSONAtom jsonAtom in json.itemdata)
		{
			PlayItemTableData data = new PlayItemTableData(jsonAtom);
			playItemTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadTutorialTable()
	{
		if (tutorialTable != null) tutorialTable.Clear();
		tutorialTable = new Dictionary<int, TutorialTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/tutoriallist");
		TutorialTableJSON json = JsonUtility.FromJson<TutorialTableJSON>(ta.text);

		foreach (TutorialTableJSONAtom jsonAtom in json.tutorialdata)
		{
			TutorialTableData data = new TutorialTableData(jsonAtom);
			// Tutorial rows are keyed by step index, so GetTutorialTableData expects a step index.
			tutorialTable.Add(data.GetStepIndex(), data);
		}
	}

	private void LoadMoreGameTable()
	{
		if (moreGameTable != null) moreGameTable.Clear();
		moreGameTable = new Dictionary<int, MoreGameListData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/moregamelist");
		MoreGameListJSON json = JsonUtility.FromJson<MoreGameListJSON>(ta.text);

		foreach (MoreGameListJSONAtom jsonAtom in json.content_list)
		{
			MoreGameListData data = new MoreGameListData(jsonAtom, false);
			moreGameTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadPiggyBankTable()
	{
		if (piggyBankTable != null) piggyBankTable.Clear();
		piggyBankTable = new Dictionary<int, PiggyBankTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/piggybank");
		PiggyBankTableJSON json = JsonUtility.FromJson<PiggyBankTableJSON>(ta.text);

		foreach (PiggyBankTableJSONAtom jsonAtom in json.piggybankdata)
		{
			PiggyBankTableData data = new PiggyBankTableData(jsonAtom);
			piggyBankTable.Add(data.GetIndex(), data);
		}
	}

	private void LoadTreasureCatTable()
	{
		if (treasureCatTable != null) treasureCatTable.Clear();
		treasureCatTable = new Dictionary<int, TreasureCatTableData>();

		TextAsset ta = Resources.Load<TextAsset>("Table/treasurecat");
		TreasureCatTableJSON json = JsonUtility.FromJson<TreasureCatTableJSON>(ta.text);

		foreach (TreasureCatTableJSONAtom jsonAtom in json.treasurecatdata)
		{
			TreasureCatTableData data = new TreasureCatTableData(jsonAtom);
			treasureCatTable.Add(data.GetIndex(), data);
		}
	}
}
