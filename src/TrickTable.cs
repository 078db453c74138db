/*
 * Holds one trick row as a JSON atom and as a read-only data object copied from it at
 * construction. The type field deserializes straight into enTrickType from the enum's integer
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrickTableJSONAtom
{
	public int index;
	public string name;
	public enTrickType type;
    public int npcindex;
    public float slowscale;
}

[System.Serializable]
public class TrickTableJSON
{
	public List<TrickTableJSONAtom> trickdata;
}

public class TrickTableData
{
	private int index;
	private string nameKeyword;
	private enTrickType trickType;
	private int npcIndex;
	private float slowScale;

	private TrickTableData() { }

	public TrickTableData(TrickTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		// This is a text-table keyword, not display text; TableManager passes it to GetText when
		// building skill descriptions.
		this.nameKeyword = jsonAtom.name;
		this.trickType = jsonAtom.type;
		this.npcIndex = jsonAtom.npcindex;
		this.slowScale = jsonAtom.slowscale;
	}

	public int GetIndex() { return this.index; }
	public string GetNameKeyword() { return this.nameKeyword; }
	public enTrickType GetTrickType() { return this.trickType; }
	public int GetNpcIndex() { return this.npcIndex; }
	public float GetSlowScale() { return this.slowScale; }
}
