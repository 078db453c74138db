/*****
 * 広告で使用する定数
 ******/
public class AdsManagerDefine
{
    // 資源不足ポップアップから広告を見た時の報酬
    public static readonly YATAI.Reward COINPOPUP_REWARD = new YATAI.Reward(YATAI.enRewardType.RESOURCE, (int)YATAI.enResourceType.COIN, 500);
    /// <summary>
    /// Five EGGCOIN per ad watched from the egg popup, beside the 500 COIN above; the resource type
    /// is cast to int for the Reward's second argument.
    /// </summary>
    public static readonly YATAI.Reward EGGPOPUP_REWARD = new YATAI.Reward(YATAI.enRewardType.RESOURCE, (int)YATAI.enResourceType.EGGCOIN, 5);
}
