/*
 * Runs in-app purchases and restores through the PmangPlus plugin, using one MonoBehaviour that
 * survives scene loads. DoPurchase or DoRestore blocks taps and sets nextState to SEND. Plugin
 * callbacks store the transaction's fields and start a coroutine that checks the receipt with the
 * game server. Its success or failure sets nextState to DONE or ERROR. Update acts only when
 * nextState differs from curState: it grants the package or rubies and finishes the purchase, or
 * shows an error popup, and then returns both states to NONE and clears the transaction fields.
 * Prices start as defaults and are refreshed from the store, except on AOS.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    // Singleton
    private static IAPManager __instance = null;

    // State
    private enum enState
    {
        /// <summary>
        /// NONE means idle, and DoPurchase only starts a request from this state.
        /// </summary>
        NONE,
        SEND,
        CHECKRECEIPT,
        ERROR,
        DONE
    }

    // Member Variable
    private enState curState;
    /// <summary>
    /// Callbacks write the wanted state here, and Update compares it with curState each frame, so
    /// DONE and ERROR are handled inside Update once per change.
    /// </summary>
    private enState nextState;
    /// <summary>
    /// The shop popup passed to DoPurchase or DoRestore, closed after a successful purchase.
    /// </summary>
    private BasePopup buyMenu;
    private TapBlocker tapBlocker;

    private bool isRestore;

    private string receiptID;
    private string payID;
    private string receivedIapID;
    private string payLoad;
    private string purchaseToken;
    /// <summary>
    /// Restored transactions still expected, taken from the restore-complete reply and counted down
    /// per restored premium package.
    /// </summary>
    private int needRestoreCount;

    private string errorString;

    /// <summary>
    /// Set after the first successful price reply, so RequestPriceInfo asks the store only once.
    /// </summary>
    private bool isUpdatedPriceInfo;
    private Dictionary<enIAPGoodsType, string> priceList;

    // Constructor, Initiator
    public static IAPManager GetInstance()
    {
        if (__instance == null)
        {
            // An IAPManager already in the scene is reused before a new object is created.
            __instance = GameObject.FindObjectOfType(typeof(IAPManager)) as IAPManager;
            if (__instance == null)
            {
                GameObject tmpObj = new GameObject("IAPManager");
                DontDestroyOnLoad(tmpObj);

                // Ignore Raycast layer
                tmpObj.layer = 2;

                __instance = tmpObj.AddComponent<IAPManager>();
                // AddComponent already ran Awake, which calls Initiate, so this second call
                // rebuilds the same defaults.
                __instance.Initiate();
            }
        }
        return __instance;
    }

    public void Awake()
    {
        Initiate();
        DontDestroyOnLoad(this.gameObject);
    }

    public void SetRetryCallbacks()
    {
        Debug.Log(">>★★★★★★ Set Retry Purchase Callback ★★★★★★");
        // Each call adds one more handler, so calling it twice runs OnRetryPurchase twice per
        // retry.
        PmangPlus.Unity.PPPlugController.Instance.OnRetryPurchase += OnRetryPurchase;
    }

    public void Initiate()
    {
        // 가격은 기본값으로 지정.
        // 모바일판은 스토어에서 받아와 자동으로 갱신됩니다.
        priceList = new Dictionary<enIAPGoodsType, string>();
        // This is the only default entry, so GetPrice returns null for every ruby type.
        priceList.Add(enIAPGoodsType.PREMIUM_PACKAGE, "$1.99");
        isUpdatedPriceInfo = false;
        ResetAllData();
    }

    /// <summary>
    /// Returns null for types between the premium package and RUBY_10, and for the premium package
    /// on an OS that is neither AOS nor IOS. For example, if RUBY_AMOUNT[1] were 50, RUBY_10 + 1
    /// gives "ruby50.aos" on AOS and "ruby50" elsewhere. An offset past the array's end throws.
    /// </summary>
    public string GetIapID(enIAPGoodsType goodsType)
    {
        string iapID = null;
        YATAI.enOSType os = YATAI.Common.GetOSType();
        if (goodsType == enIAPGoodsType.PREMIUM_PACKAGE)
        {
            if (os == YATAI.enOSType.AOS)
            {
                iapID = "com.neowizgames.game.go.cookpanic.premiumpackage.aos";
            }
            else if (os == YATAI.enOSType.IOS)
            {
                iapID = "com.neowizgames.game.go.cookpanic.premiumpackage";
            }
        }
        else if (goodsType >= enIAPGoodsType.RUBY_10)
        {
            // A ruby slot's product is named by its amount.
            iapID = "ruby" + ShopMenuDefine.RUBY_AMOUNT[goodsType - enIAPGoodsType.RUBY_10] + ((os == YATAI.enOSType.AOS) ? ".aos" : "");
        }

        return iapID;
    }

    public string GetPrice(enIAPGoodsType type)
    {
        if (priceList.ContainsKey(type))
            return priceList[type];
        else
            return null;
    }

    /// <summary>
    /// Only RequestPriceInfo checks this, and DoPurchase and DoRestore do not call it.
    /// </summary>
    public bool CanPurchase()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if (YATAI.Common.IsUnityEditor())
        {
            return false;
        }

        if (!YATAI.Common.IsPPLogined())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Clears only per-transaction data; the states, buyMenu, the blocker and prices are kept.
    /// </summary>
    private void ResetAllData()
    {
        receiptID = null;
        payID = null;
        receivedIapID = null;
        payLoad = null;
        purchaseToken = null;
        needRestoreCount = 0;

        isRestore = false;

        errorString = null;
    }

    private void MakeTapBlocker()
    {
        if (tapBlocker == null)
        {
            // The prefab is loaded and instantiated only while no blocker is held, so repeated
            // calls reuse one blocker.
            tapBlocker = (Instantiate(Resources.Load("Prefab/Common/UI/TapBlocker")) as GameObject).GetComponent<TapBlocker>();
        }

        // BGM stays stopped until KillTapBlocker restarts it.
        SoundManager.GetInstance().StopBGM();
    }

    private void KillTapBlocker()
    {
        if (tapBlocker != null)
        {
            tapBlocker.SetKill();
        }

        SoundManager.GetInstance().RestartBGM();
    }

    public void Update()
    {
        // CHECKRECEIPT and NONE match no case below, so for them only curState is updated.
        if (curState == nextState)
        {
            return;
        }

        switch (nextState)
        {
        case enState.SEND:
            // 요청을 보낸 경우, 화면을 막아둡니다.
            if (tapBlocker == null)
            {
                // DoPurchase and DoRestore already made the blocker, so this is skipped for them,
                // and BGM is not stopped a second time.
                MakeTapBlocker();
            }
            break;
        case enState.DONE:
            DoProcessSuccess();
            break;
        case enState.ERROR:
            DoProcessFailed();
            break;
        }

        // The handlers change nextState themselves, so this copy leaves Update idle after NONE or
        // SEND until a callback changes nextState again.
        curState = nextState;
    }

    // End
    private void DoProcessSuccess()
    {
        // Only the premium package id or a ruby slot's id for the current OS grants anything; any
        // other product id still closes the blocker and resets.
        if (string.Equals(receivedIapID, GetIapID(enIAPGoodsType.PREMIUM_PACKAGE)))
        {
            LogSender.AFLogPremiumPackage(isRestore);
            LogSender.GALogBuyPackage();
            YATAI.GET.DATA().SetPremiumPackageBuy();

            Debug.Log(">>★★★★★★ Send Finish Purchase ★★★★★★ " + receiptID + " " + payID);
            // This is called for each restored premium transaction, before the count is checked.
            PmangPlus.Unity.PPPlugController.Instance.FinishPurchase(receiptID, payID, null);

            // Each restored transaction comes back through this path; only the last one, when the
            // count reaches zero, shows the popup. With a count of 3, the first two return early and
            // wait in SEND for the next transaction and its receipt check.
            if (isRestore)
            {
                needRestoreCount--;
                if (needRestoreCount > 0)
                {
                    // 팝업을 띄우지 않는다.
                    nextState = enState.SEND;
                    return;
                }
            }
            // The shop closes only when the popup's confirm button is pressed, whereas a ruby
            // purchase closes it at once.
            System.Action[] confirmActions = 
            {
                () => { if (buyMenu != null) buyMenu.ClosePopup(); }
            };

            string contentKey = (isRestore) ? "RestoreSuccess" : "PremiumPackageBought";
            CommonPopup.Create(YATAI.GET.TABLE().GetText(contentKey),
                               new string[1]{YATAI.GET.TABLE().GetText("CommonConfirm")},
                               confirmActions,
                               "PopupUI",
                               40,
                               true
                              );
        }
        else
        {
            // A ruby slot's product adds that slot's rubies and closes the shop.
            for (int i = 0; i < ShopMenuDefine.RUBY_AMOUNT.Length; i++)
            {
                if (string.Equals(receivedIapID, GetIapID(enIAPGoodsType.RUBY_10 + i)))
                {
                    // The amount comes from the same index that built the matching id, so slot 2
                    // grants RUBY_AMOUNT[2] rubies.
                    YATAI.GET.DATA().AddRuby(ShopMenuDefine.RUBY_AMOUNT[i]);
                    PmangPlus.Unity.PPPlugController.Instance.FinishPurchase(receiptID, payID, null);
                    if (buyMenu != null) buyMenu.ClosePopup();
                }
            }
        }

        // Both branches end here, and returning to NONE lets DoPurchase accept a new request.
        KillTapBlocker();

        curState = enState.NONE;
        nextState = enState.NONE;

        // This also clears isRestore, so the next request starts as a plain purchase.
        ResetAllData();
    }

    // Cancel or Error
    private void DoProcessFailed()
    {
        KillTapBlocker();

        // 오류 팝업을 띄웁니다.
        string titleKey = (isRestore) ? "RestoreFailed" : "PurchaseFailed";
        ErrorPopup.Create(YATAI.GET.TABLE().GetText(titleKey),
                          errorString,
                          new string[1]{YATAI.GET.TABLE().GetText("CommonConfirm")},
                          null,
                          "PopupUI",
                          40);

        // errorString holds the plugin's result message or a message with a "[CheckReceipt]" or
        // "[RestoreCom]" prefix.
        LogSender.GALogPPPurhcaseFailed(errorString);

        // After this reset DoPurchase works again; DoRestore never checks state.
        curState = enState.NONE;
        nextState = enState.NONE;

        ResetAllData();
    }

    /// <summary>
    /// Returns early when purchasing is not possible, when prices are already updated, or on AOS,
    /// and asks only for the premium package's price.
    /// </summary>
    public void RequestPriceInfo()
    {
        if (CanPurchase() == false)
        {
            return;
        }
        if (isUpdatedPriceInfo)
        {
            return;
        }
        if (YATAI.Common.GetOSType() == YATAI.enOSType.AOS)
        {
            return;
        }

        Debug.Log("[IAP]>>★★★★★★ Send Price Info ★★★★★★");

        PmangPlus.Unity.PPPlugController.Instance.GetPriceLocalization(new string[]{GetIapID(enIAPGoodsType.PREMIUM_PACKAGE)},
                                                                       new PmangPlus.Unity.PPEventHandler(OnSuccessPriceInfo, OnFailedPriceInfo)
                                                                      );
    }

    public void OnSuccessPriceInfo(string msg)
    {
        Debug.Log("[IAP]>>★★★★★★ OnSuccessPriceInfo ★★★★★★");
        // The reply needs value.store_nation and value.price, a map from product id to price text,
        // and only the premium package entry is stored.
        JSONObject recv = new JSONObject(msg);
        JSONObject value = recv.GetField("value");
        string countryCode = value.GetField("store_nation").str.ToUpper();
        Dictionary<string, string> priceDict = value.GetField("price").ToDictionary();

        foreach (var kv in priceDict)
        {
            if (kv.Key.Equals(GetIapID(enIAPGoodsType.PREMIUM_PACKAGE)))
            {
                priceList[enIAPGoodsType.PREMIUM_PACKAGE] = kv.Value;
                Debug.Log("[IAP]>>★★★ update Premium Package Price Info " + countryCode + " " + kv.Value);
            }
        }

        // This is set even when no id matched, so a later call does not ask again.
        isUpdatedPriceInfo = true;
        YATAI.GET.DATA().SetStoreRegionCode(countryCode.ToUpper());
    }

    public void OnFailedPriceInfo(string msg)
    {
        // Only logs, and isUpdatedPriceInfo stays false, so a later RequestPriceInfo asks again.
        var failMsg = JsonUtility.FromJson<PPlusPriceInfo_FailedResultJSON>(msg);
        Debug.Log("[IAP]>>★★★★★★ OnFailedPriceInfo ★★★★★★ " + failMsg.value.result_msg);
    }

    public void DoPurchase(enIAPGoodsType goodsType, object menu)
    {
        if (curState != enState.NONE)
        {
            return;
        }

        ResetAllData();

        // This cast throws if menu is not a BasePopup; null passes and skips the close calls
        // later.
        buyMenu = (BasePopup)menu;
        MakeTapBlocker();

        Debug.Log("[IAP]>>★★★★★★ Send Purchase ★★★★★★");

        PmangPlus.Unity.PPPlugController.Instance.Purchase(GetIapID(goodsType),
                                                           new PmangPlus.Unity.PPEventHandler(OnSuccessPurchase, OnFailedPurchase)
                                                          );

        // Update then sees SEND differ from NONE, but the blocker already exists.
        nextState = enState.SEND;
    }

    /// <summary>
    /// Unlike DoPurchase, this runs in any state and clears the fields of any transaction already
    /// running.
    /// </summary>
    public void DoRestore(object menu)
    {
        ResetAllData();
        isRestore = true;

        buyMenu = (BasePopup)menu;
        MakeTapBlocker();

        Debug.Log("[IAP]>>★★★★★★ Send Restore ★★★★★★");

        PmangPlus.Unity.PPPlugController.Instance.RestoreCompletedPurchases(new PmangPlus.Unity.PPEventHandler(OnSuccessRestoreComplete, OnFailedRestoreComplete));
        nextState = enState.SEND;
    }

    private void CheckReceiptFromGameServer()
    {
        Debug.Log("[IAP]>>★★★★★★ Check Receipt Purchase ★★★★★★");

        var exporter = new PreminumPackageExporter(YATAI.GET.DATA().GetReceiptCheckURL(),
                                                   PPLoginMemberInfo.GetPPAccessToken(),
                                                   payLoad,
                                                   purchaseToken,
                                                   OnCheckReceiptSucceed,
                                                   OnCheckReceiptFailed);

        StartCoroutine(exporter.Export());
        // Only curState changes; while nextState is still SEND, the next Update copies SEND back
        // into curState.
        curState = enState.CHECKRECEIPT;
    }

    /// <summary>
    /// It also handles each restored transaction, so new and restored purchases go through the same
    /// receipt check and DoProcessSuccess.
    /// </summary>
    public void OnSuccessPurchase(string msg)
    {
        Debug.Log("[IAP]>>★★★★★★ OnSuccessPurchase ★★★★★★");
        var recvMsg = JsonUtility.FromJson<PPlusPurchase_SuccessResultJSON>(msg);
        receiptID = recvMsg.value.transaction_id;
        payID = recvMsg.value.pay_id;
        receivedIapID = recvMsg.value.store_product_id;
        payLoad = recvMsg.value.developer_payload;
        purchaseToken = recvMsg.value.purchase_token;
        CheckReceiptFromGameServer();
    }

    public void OnRetryPurchase(string msg)
    {
        Debug.Log("[IAP]>>★★★★★★ OnRetryPurchase ★★★★★★");
        // This marks a transaction as running, so DoPurchase refuses new requests and
        // OnFailedPurchase accepts a failure; no tap blocker is made here.
        curState = enState.SEND;
        OnSuccessPurchase(msg);
    }

    public void OnFailedPurchase(string msg)
    {
        Debug.Log("[IAP]>>★★★★★★ OnFailedPurchase ★★★★★★ " + msg);
        // Failures are dropped unless curState is SEND, for example while CHECKRECEIPT holds
        // before the next Update.
        if (curState != enState.SEND)
        {
            return;
        }

        var recvMsg = JsonUtility.FromJson<PPlusPurchase_FailedResultJSON>(msg);
        errorString = recvMsg.value.result_msg;
        nextState = enState.ERROR;
    }

    private void OnCheckReceiptSucceed(WWW www, SaveDataJson data)
    {
        Debug.Log("[IAP]>>★★★★★★ OnCheckReceiptSucceed ★★★★★★ ");

        // The server's save data is only rebuilt and logged here, and nothing in this method
        // applies it.
        if (YATAI.Common.IS_DEBUG_BUILD)
        {
            SaveData sd = new SaveData();
            sd.ImportSaveDataFromExport(data);
            SaveDataJson sdj = new SaveDataJson(sd);
            string json = JsonUtility.ToJson(sdj);
            Debug.Log(json);
        }
        nextState = enState.DONE;
    }
    
    private void OnCheckReceiptFailed(WWW www)
    {
        Debug.Log("[IAP]>>★★★★★★ OnCheckReceiptFailed ★★★★★★ "
                  + "\n   To: > " + www.url
                  + "\n   Error: > " + www.error
                 );

        // The prefix tells receipt-check failures apart from plugin failures in the popup and the
        // log.
        errorString = "[CheckReceipt]" + www.error;
        nextState = enState.ERROR;
    }

    public void OnSuccessRestoreComplete(string msg)
    {
        Debug.Log("[IAP]>>★★★★★★ OnCheckReceiptSucceed ★★★★★★ ");
        var recvMsg = JsonUtility.FromJson<PPlusPurchaseRestoreCompleted_SuccessResultJSON>(msg);
        // With a count of 0, the first restored premium package lowers it to -1, which is not
        // above zero, so the popup shows.
        needRestoreCount = recvMsg.value.restore_count;

        Debug.Log("[IAP]>>★★★★★★ send restore all transanction ★★★★★★ ");
        // Each restored transaction comes back through OnSuccessPurchase, and each failure through
        // OnFailedPurchase.
        PmangPlus.Unity.PPPlugController.Instance.RestoreAllTransaction(new PmangPlus.Unity.PPEventHandler(OnSuccessPurchase, OnFailedPurchase));
    }

    public void OnFailedRestoreComplete(string msg)
    {
        Debug.Log("[IAP]>>★★★★★★ OnFailedRestoreComplete ★★★★★★ " + msg);
        var recvMsg = JsonUtility.FromJson<PPlusPurchase_FailedResultJSON>(msg);
        // The prefix marks a failed restore-complete step in the popup and the log.
        errorString = "[RestoreCom]" + recvMsg.value.result_msg;
        nextState = enState.ERROR;
    }
}
