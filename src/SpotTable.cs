using System.Collections.Generic;
using YATAI;

//-------------------------------------------------------------------
// Spot table: stages and gates of the stage map, one key space (spot index)
//-------------------------------------------------------------------

/// <summary>
/// A stage carries the wave fields of WaveTableJSONAtom (index = spot index, clearcondition,
/// order1ratio, tricklist), so StageTableData reads them through WaveTableData.
/// </summary>
[System.Serializable]
public class StageTableJSONAtom : WaveTableJSONAtom
{
	public int linkedspot;		//the spot opened by clearing this one (0 = none)
	public List<int> menulist;	//menu indices served in this stage
	public float playtime;		//seconds
	public float guestspawntime;	//seconds
	public List<PlayItemInfo> playitemuse;	//play item slots of the stage popup (index 0 = empty slot)
	public List<Reward> firstreward;	//rewards of the first clear
	public List<Reward> repeatreward;	//rewards of every later clear
}

[System.Serializable]
public class GateTableJSONAtom
{
	public int index;
	public int linkedspot;
	public int starcost;	//total stars needed to open the gate
}

[System.Serializable]
public class SpotTableJSONData
{
	public List<StageTableJSONAtom> stages;
	public List<GateTableJSONAtom> gates;
}

[System.Serializable]
public class SpotTableJSON
{
	public SpotTableJSONData spotdata;
}

/// <summary>
/// One play item slot of a stage: which item and whether it is usable, free or locked there.
/// </summary>
[System.Serializable]
public class PlayItemInfo
{
	public int index;
	public enPlayItemUseFlag use;
}

public abstract class SpotTableData
{
	private int spotIndex;
	private enSpotType spotType;
	private int linkedSpot;

	protected SpotTableData(int _spotIndex, enSpotType _spotType, int _linkedSpot)
	{
		spotIndex = _spotIndex;
		spotType = _spotType;
		linkedSpot = _linkedSpot;
	}

	public int GetSpotIndex() { return spotIndex; }
	//The type follows from the list the spot came from (stages or gates).
	public enSpotType GetSpotType() { return spotType; }
	public int GetLinkedSpot() { return linkedSpot; }
}

public class StageTableData : SpotTableData
{
	private WaveTableData waveData;	//clear condition, order-1 ratio and trick list
	private List<int> menuList;
	private float playTime;
	private float guestSpawnTime;
	private List<PlayItemInfo> playItemUse;
	private List<Reward> firstRewardList;
	private List<Reward> repeatRewardList;

	public StageTableData(StageTableJSONAtom jsonAtom) : base(jsonAtom.index, enSpotType.STAGE, jsonAtom.linkedspot)
	{
		waveData = new WaveTableData(jsonAtom);
		menuList = jsonAtom.menulist;
		playTime = jsonAtom.playtime;
		guestSpawnTime = jsonAtom.guestspawntime;
		playItemUse = jsonAtom.playitemuse;
		firstRewardList = jsonAtom.firstreward;
		repeatRewardList = jsonAtom.repeatreward;
	}

	public List<int> GetMenuList() { return menuList; }
	public List<TrickInfo> GetTrickList() { return waveData.GetTrickList(); }
	public float GetPlayTime() { return playTime; }
	public ClearCondition GetClearCondition() { return waveData.GetClearCondition(); }
	public int GetOrder1Ratio() { return waveData.GetOrder1Ratio(); }
	public float GetGuestSpawnTime() { return guestSpawnTime; }
	public List<PlayItemInfo> GetPlayItemUse() { return playItemUse; }
	public List<Reward> GetFirstRewardList() { return firstRewardList; }
	public List<Reward> GetRepeatRewardList() { return repeatRewardList; }
}

public class GateTableData : SpotTableData
{
	private int starCost;

	public GateTableData(GateTableJSONAtom jsonAtom) : base(jsonAtom.index, enSpotType.GATE, jsonAtom.linkedspot)
	{
		starCost = jsonAtom.starcost;
	}

	public int GetStarCost() { return starCost; }
}
