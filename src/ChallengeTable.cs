/*
 * Carries challenge rows from the challengedata JSON list into ChallengeTableData objects, which
 * keep only each row's index behind a getter.
 */
using System.Collections.Generic;

[System.Serializable]
public class ChallengeTableJSONAtom
{
	public int index;
}

[System.Serializable]
public class ChallengeTableJSON
{
	public List<ChallengeTableJSONAtom> challengedata;
}

public class ChallengeTableData
{
	private int index;

	private ChallengeTableData() { }

	public ChallengeTableData(ChallengeTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
	}

	public int GetIndex() { return this.index; }
}
