/*
 * Carries chef rows from the chefdata JSON list into ChefTableData objects. The constructor copies
 * every atom field into a private field and the getters hand them back. The private parameterless
 * constructor leaves an atom as the only way to build one.
 */
using System.Collections.Generic;

[System.Serializable]
public class ChefTableJSONAtom
{
	public int index;
	public string name;			//text table keyword
	public enChefType type;
	public float height;		//factor on the chef's top marker height
	public int activeskill;		//chef skill index, 0 = none
	public int passiveskill;	//chef skill index, 0 = none
}

[System.Serializable]
public class ChefTableJSON
{
	public List<ChefTableJSONAtom> chefdata;
}

public class ChefTableData
{
	private int index;
	private string nameKeyword;
	private enChefType chefType;
	private float height;
	private int activeSkillIndex;
	private int passiveSkillIndex;

	private ChefTableData() { }

	public ChefTableData(ChefTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.nameKeyword = jsonAtom.name;
		this.chefType = jsonAtom.type;
		this.height = jsonAtom.height;
		this.activeSkillIndex = jsonAtom.activeskill;
		this.passiveSkillIndex = jsonAtom.passiveskill;
	}

	public int GetIndex() { return this.index; }
	public string GetName() { return this.nameKeyword; }
	public enChefType GetChefType() { return this.chefType; }
	public float GetHeight() { return this.height; }
	/// <summary>
	/// Returns 0 for a chef without an active skill, and 0 is no chef skill index; the passive
	/// getter below works the same way.
	/// </summary>
	public int GetActiveSkillIndex() { return this.activeSkillIndex; }
	public int GetPassiveSkillIndex() { return this.passiveSkillIndex; }
}
