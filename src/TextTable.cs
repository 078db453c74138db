/*
 * Defines the JSON shape of a text-list row and the object that stores one keyword's translations.
 * The translations sit in a nine-slot array whose position is the integer value of enLanguageType.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------------
// 잡다한 텍스트 테이블 매니저
//-------------------------------------------------------------------
[System.Serializable]
public class TextTableJSONAtom
{
    public string keyword;
    public string en;
    public string ja;
    public string ko;
    public string zh_chs;
    public string zh_cht;
    public string pt;
    public string es;
    public string ar_XA;
    public string ru;
}

[System.Serializable]
public class TextTableJSON
{
    public List<TextTableJSONAtom> textdata;
}

public class TextTableData
{
    private string keyword;
    public string[] text;

	private TextTableData() { }
    /// <summary>
    /// The strings are copied in argument order into slots 0 to 8. Fewer than nine leave the
    /// remaining slots null, and more than nine throw IndexOutOfRangeException.
    /// </summary>
    public TextTableData(string _keyword, params string[] _text)
    {
		keyword = _keyword;
		text = new string[9];
		int i = 0;
		foreach (string entry in _text)
		{
			text[i] = entry;
			i++;
		}
    }

	public string GetKeyword()
	{
		return keyword;
	}

	public string GetText(enLanguageType type)
	{
		// The enum value is used directly as the array index, so it must lie between 0 and 8.
		return text[(int)type];
	}

	/// <summary>
	/// The language field names in the same order as the slots of text.
	/// </summary>
	public static string[] langField = new string[] { "en","ja","ko","zh_chs","zh_cht","pt","es","ar_XA","ru" };
}
