/*****
 * PmangPlusの課金関連コールバックのメッセージ(JsonUtilityで読む)
 ******/

/// <summary>
/// Purchase success, also sent for each restored transaction and for a retried purchase:
/// {"value":{"transaction_id":"..","pay_id":"..","store_product_id":"..","developer_payload":"..","purchase_token":".."}}
/// </summary>
[System.Serializable]
public class PPlusPurchase_SuccessResultJSON
{
    [System.Serializable]
    public class Value
    {
        public string transaction_id = string.Empty;
        public string pay_id = string.Empty;
        public string store_product_id = string.Empty;
        public string developer_payload = string.Empty;
        public string purchase_token = string.Empty;
    }

    public Value value = new Value();
}

/// <summary>
/// Purchase or restore failure: {"value":{"result_msg":".."}}
/// </summary>
[System.Serializable]
public class PPlusPurchase_FailedResultJSON
{
    [System.Serializable]
    public class Value
    {
        public string result_msg = string.Empty;
    }

    public Value value = new Value();
}

/// <summary>
/// Price lookup failure: {"value":{"result_msg":".."}}
/// </summary>
[System.Serializable]
public class PPlusPriceInfo_FailedResultJSON
{
    [System.Serializable]
    public class Value
    {
        public string result_msg = string.Empty;
    }

    public Value value = new Value();
}

/// <summary>
/// Restore query success; restore_count purchases follow through RestoreAllTransaction:
/// {"value":{"restore_count":1}}
/// </summary>
[System.Serializable]
public class PPlusPurchaseRestoreCompleted_SuccessResultJSON
{
    [System.Serializable]
    public class Value
    {
        public int restore_count;
    }

    public Value value = new Value();
}
