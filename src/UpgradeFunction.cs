using UnityEngine;

/*****
 * Upgradeの機能情報
 ******/

//機能情報
[System.Serializable]
public class UpgradeFunction
{
    //機能の発動する対象
    public enUpgradeFunctionType type;

    //機能の大きさ
    public int value;
}
