using System.Collections.Generic;

//機能情報
[System.Serializable]
public class ChefSkillFunction
{
	public enChefSkillFunctionType type;
	/// <summary>
	/// The target: a menu type (0 = every menu), a cook rank, an ingredient index or a trick index,
	/// depending on type.
	/// </summary>
	public int value1;
	/// <summary>
	/// The amount: a multiplier, a score or a number of seconds, depending on type.
	/// </summary>
	public float value2;
}

[System.Serializable]
public class ChefSkillTableJSONAtom
{
	public int index;
	public string name;			//text table keyword
	public enChefSkillType type;
	public float duration;		//seconds an active skill lasts
	public ChefSkillFunction function;
}

[System.Serializable]
public class ChefSkillTableJSON
{
	public List<ChefSkillTableJSONAtom> chefskilldata;
}

public class ChefSkillTableData
{
	private int index;
	private string nameKeyword;
	private enChefSkillType skillType;
	private float duration;
	private ChefSkillFunction function;

	private ChefSkillTableData() { }

	public ChefSkillTableData(ChefSkillTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.nameKeyword = jsonAtom.name;
		this.skillType = jsonAtom.type;
		this.duration = jsonAtom.duration;
		this.function = jsonAtom.function;
	}

	public int GetChefSkillIndex() { return this.index; }
	public string GetChefSkillName() { return this.nameKeyword; }
	public enChefSkillType GetChefSkillType() { return this.skillType; }
	public float GetChefSkillDuration() { return this.duration; }
	public ChefSkillFunction GetChefSkillFunction() { return this.function; }
}
