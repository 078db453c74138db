/*****
 * アップグレードで使用する定数
 ******/
public class UpgradeDefines
{
    /// <summary>
    /// The upgrade level cap; as a const, the value 3 is compiled into each use.
    /// </summary>
    public const int UPGRADE_LEVEL_MAX = 3;	//Upgradeの最大値
}
