/*
 * Holds the play item table: the serializable JSON classes describe the rows, and each row is
 * copied field by field into a read-only PlayItemTableData. The row's PlayItemFunction object is
 * kept by reference rather than cloned, so the row and the data share it.
 */
using System.Collections.Generic;

//機能情報
[System.Serializable]
public class PlayItemFunction
{
	public enPlayItemFunctionType type;
	/// <summary>
	/// Seconds for ADD_PLAY_TIME, a percentage for ADD_SCORE, a number of guards for
	/// PROTECT_FROM_TRICK.
	/// </summary>
	public int value;
}

[System.Serializable]
public class PlayItemTableJSONAtom
{
	public int index;
	public string desc;		//text table keyword
	public YATAI.Cost cost;
	public PlayItemFunction function;
}

[System.Serializable]
public class PlayItemTableJSON
{
	public List<PlayItemTableJSONAtom> itemdata;
}

public class PlayItemTableData
{
	private int index;
	private string descKeyword;
	private YATAI.Cost cost;
	private PlayItemFunction function;

	/// <summary>
	/// The private parameterless constructor means every instance is built from a JSON row.
	/// </summary>
	private PlayItemTableData() { }

	public PlayItemTableData(PlayItemTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.descKeyword = jsonAtom.desc;
		this.cost = jsonAtom.cost;
		this.function = jsonAtom.function;
	}

	public int GetIndex() { return this.index; }
	public string GetPlayItemDescString() { return this.descKeyword; }
	public YATAI.Cost GetCost() { return this.cost; }
	public PlayItemFunction GetFunction() { return this.function; }
}
