/*
 * Builds upgrade data from one JSON atom. It copies the function into a new object and indexes the
 * level entries by their lv value, keeping the same entry objects.
 */
using UnityEngine;
using System.Collections.Generic;

/*****
 * マスタデータのデータを定義
 * このクラスへの値のセットは必ずUpgradeTable.csで実行すること
 ******/

public class UpgradeTableData
{
    private UpgradeTableData() { }
    //コンストラクタでのみデータセット
    int upgradeIndex;   //全体での管理番号
    enUpgradeType type; //タイプ
    string name;     //テキストキー
    UpgradeFunction function;   //機能
    Dictionary<int, UpgradeLevelData> levelData;//次のレベルアップまでに必要なもの

    public UpgradeTableData(UpgradeTableJSONAtom jsonData) {
        upgradeIndex = jsonData.index;
        type = jsonData.type;
        name = jsonData.name;
        //function
        function = new UpgradeFunction();
        function.type = jsonData.function.type;
        function.value = jsonData.function.value;

        //LevelのDictionary作成
        levelData = new Dictionary<int, UpgradeLevelData>();
        foreach (UpgradeLevelData data in jsonData.leveldata) {
            // Dictionary.Add throws an ArgumentException when two entries share the same lv.
            levelData.Add(data.lv, data);
        }
    }
    //仕様順投入数インデックス
    public int GetIndex() { return upgradeIndex; }
    //タイプ
    public enUpgradeType GetUpgradeType() { return type; }
    //文字列
    public string GetNameKeyword() { return name; }
    //機能
    public UpgradeFunction GetFunction() { return function; }
    //指定レベルのデータを取得
    public UpgradeLevelData GetLevelData(int level) { return (levelData[level]); }
}
