/*
 * Reads piggy bank rows from the piggybankdata JSON list into PiggyBankTableData objects. These
 * copy each row's reward resource, reward range and cool time and expose them through getters.
 */
using System.Collections.Generic;
using YATAI;

[System.Serializable]
public class PiggyBankTableJSONAtom
{
	public int index;			//also names the scene object PiggyBankSpot<index>
	public enResourceType rewardtype;
	public int rewardmin;
	public int rewardmax;		//inclusive
	public float cooltime;		//seconds between two collections
}

[System.Serializable]
public class PiggyBankTableJSON
{
	public List<PiggyBankTableJSONAtom> piggybankdata;
}

public class PiggyBankTableData
{
	private int index;
	private enResourceType rewardType;
	private int rewardMin;
	private int rewardMax;
	private float coolTime;

	private PiggyBankTableData() { }

	public PiggyBankTableData(PiggyBankTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.rewardType = jsonAtom.rewardtype;
		this.rewardMin = jsonAtom.rewardmin;
		this.rewardMax = jsonAtom.rewardmax;
		this.coolTime = jsonAtom.cooltime;
	}

	public int GetIndex() { return this.index; }
	public enResourceType GetRewardType() { return this.rewardType; }
	public int GetRewardMin() { return this.rewardMin; }
	/// <summary>
	/// Both ends count, so min 10 and max 20 allow 11 amounts; a draw with Random.Range's exclusive
	/// int upper bound needs max + 1.
	/// </summary>
	public int GetRewardMax() { return this.rewardMax; }
	public float GetCoolTime() { return this.coolTime; }
}
