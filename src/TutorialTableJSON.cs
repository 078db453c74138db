/*
 * Serializable shapes for tutorial master data: the table wraps a list of per-tutorial atoms,
 * which the TutorialTableData constructor copies out.
 */
using UnityEngine;
using System.Collections.Generic;

/*****
 * Tutorialマスタデータjson定義
 * 本クラスはエディトにてJSON⇔CS⇔バイナリの変換に使用される TutorialTableData.cs要編集
 ******/

//Tutorial単位
[System.Serializable]
public class TutorialTableJSONAtom
{
    public int index;
    public int checkvalue;
    public int pagenumber;
    public List<TutorialPageJSONAtom> pages;
}

//Tutorialテーブル
[System.Serializable]
public class TutorialTableJSON {
    public List<TutorialTableJSONAtom> tutorialdata;
}
