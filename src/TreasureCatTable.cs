/*
 * Holds one treasure-cat reward row. The JSON atom carries raw integers, and the constructor
 * converts them into an object with read-only getters. The reward type and ad type are cast from
 * those integers to enums, and TableManager keys the rows by index.
 */
using YATAI;

[System.Serializable]
public class TreasureCatTableJSONAtom
{
    public int index;
    public int imageindex;
    public int rewardtype;
    public int rewardamount;
    public float ratio;
    public int adtype;          //enum
}

[System.Serializable]
public class TreasureCatTableJSON
{
    public System.Collections.Generic.List<TreasureCatTableJSONAtom> treasurecatdata;
}

public class TreasureCatTableData
{
    private int index;
    private int imageIndex;
    private enResourceType rewardType;
    private int rewardAmount;
    private float ratio;
    private enCatAdType adType;

    private TreasureCatTableData() { }

    public TreasureCatTableData(TreasureCatTableJSONAtom jsonAtom)
    {
        this.index = jsonAtom.index;
        this.imageIndex = jsonAtom.imageindex;
        // A C# enum cast does not validate; an integer with no matching member is kept as that raw
        // value.
        this.rewardType = (enResourceType)jsonAtom.rewardtype;
        this.rewardAmount = jsonAtom.rewardamount;
        this.ratio = jsonAtom.ratio;
        // The ad type comes from the adtype integer and goes through the same unchecked cast.
        this.adType = (enCatAdType)jsonAtom.adtype;
    }

    public int GetIndex()
    {
        return this.index;
    }

    public int GetImageIndex()
    {
        return this.imageIndex;
    }

    public enResourceType GetRewardType()
    {
        return this.rewardType;
    }

    public int GetRewardAmount()
    {
        return this.rewardAmount;
    }

    public float GetRatio()
    {
        return this.ratio;
    }
    public enCatAdType GetAdType()
    {
        return this.adType;
    }
}
