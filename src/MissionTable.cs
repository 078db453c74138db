/*
 * Carries mission rows from the missiondata JSON list into MissionTableData objects. These copy
 * each row's index, type, target amount, qualifier and reward and return them through getters.
 */
using System.Collections.Generic;

[System.Serializable]
public class MissionTableJSONAtom
{
	public int index;			//0 is reserved for "no mission"
	public enMissionType type;
	public int value;			//target amount
	public int missionvalue;	//qualifier: the dish rank for DISH_RANK, the menu index for MAKE_DISH / MAKE_DRINK
	public YATAI.Reward reward;
}

[System.Serializable]
public class MissionTableJSON
{
	public List<MissionTableJSONAtom> missiondata;
}

public class MissionTableData
{
	private int index;
	private enMissionType missionType;
	private int value;
	private int missionValue;
	private YATAI.Reward reward;

	private MissionTableData() { }

	public MissionTableData(MissionTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.missionType = jsonAtom.type;
		this.value = jsonAtom.value;
		this.missionValue = jsonAtom.missionvalue;
		this.reward = jsonAtom.reward;
	}

	public int GetIndex() { return this.index; }
	public enMissionType GetMissionType() { return this.missionType; }
	public int GetValue() { return this.value; }
	/// <summary>
	/// A MAKE_DISH row keeps the menu index here and the count to make in GetValue; the atom's note
	/// names no qualifier for SCORE, GUEST_CLEAR or TIP.
	/// </summary>
	public int GetMissionValue() { return this.missionValue; }
	public YATAI.Reward GetReward() { return this.reward; }
}
