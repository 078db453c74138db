/*
 * Holds the play option table in the same shape as the play item table: serializable JSON rows are
 * copied into read-only PlayOptionTableData objects. Each object pairs an option type with one
 * integer, and what that integer means depends on the type.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayOptionTableJSONAtom
{
	public int index;
	public enPlayOptionType type;
	public int value;	//a menu index for ADD_MENU / ADD_DRINK, otherwise a number
}

[System.Serializable]
public class PlayOptionTableJSON
{
	public List<PlayOptionTableJSONAtom> playoptiondata;
}

public class PlayOptionTableData
{
	private int index;
	private enPlayOptionType optionType;
	private int optionValue;

	private PlayOptionTableData() { }

	public PlayOptionTableData(PlayOptionTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.optionType = jsonAtom.type;
		this.optionValue = jsonAtom.value;
	}

	public int GetIndex() { return this.index; }
	public enPlayOptionType GetOptionType() { return this.optionType; }
	public int GetOptionValue() { return this.optionValue; }
}
