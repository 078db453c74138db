/*
 * A serializable per-level upgrade entry; UpgradeTableData keys its level dictionary by lv.
 */
using UnityEngine;

/*****
 * Upgradeの各レベルのデータ
 ******/

//Upgradeのレベルデータ
[System.Serializable]
public class UpgradeLevelData
{
    public int lv;
    public float value;
    public YATAI.Cost cost;
    public int needstage;	//このレベルになるために必要なステージ
}
