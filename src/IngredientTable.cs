/*
 * Wraps ingredient table rows: each atom from the ingredientdata list becomes an
 * IngredientTableData holding the index and the text table keyword for its name. Both values are
 * read back through getters.
 */
using System.Collections.Generic;

[System.Serializable]
public class IngredientTableJSONAtom
{
	public int index;
	public string name;		//text table keyword
}

[System.Serializable]
public class IngredientTableJSON
{
	public List<IngredientTableJSONAtom> ingredientdata;
}

public class IngredientTableData
{
	private int index;
	private string nameKeyword;

	private IngredientTableData() { }

	public IngredientTableData(IngredientTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.nameKeyword = jsonAtom.name;
	}

	public int GetIndex() { return this.index; }
	public string GetNameString() { return this.nameKeyword; }
}
