namespace YATAI
{
    // 資源の種類（Reward.index、Cost.type、テーブルのrewardtypeに数値で入る）
    public enum enResourceType
    {
        RUBY = 1,
        COIN = 2,       // 広告報酬のメッセージは index 2 をコインとして扱う
        EGGCOIN = 3,
    }

    // 報酬の種類
    public enum enRewardType
    {
        RESOURCE = 1,   // index は enResourceType
        PLAYITEM = 2,   // index はプレイアイテムのインデックス
    }

    // OSの種類
    public enum enOSType
    {
        AOS,
        IOS,
    }
}
