/*
 * Serializable shapes for upgrade master data: the table wraps a list of atoms, each holding its
 * function and per-level entries, which the UpgradeTableData constructor copies out.
 */
using UnityEngine;
using System.Collections.Generic;

/*****
 * マスターデータのJSONフォーマットを定義
 * 本クラスはエディトにてJSON⇔CS⇔バイナリの変換に使用される
 * 内包しているクラスのフィールドのクラスはUpgradeTableData.csに定義すること。
 ******/

//Upgrade単位
[System.Serializable]
public class UpgradeTableJSONAtom
{
    public int index;
    public enUpgradeType type;
    public string name;		//内容
    public UpgradeFunction function;	//機能
    public List<UpgradeLevelData> leveldata;	//レベル
}

//Upgradeテーブル
[System.Serializable]
public class UpgradeTableJSON {
    public List<UpgradeTableJSONAtom> upgradedata;
}
