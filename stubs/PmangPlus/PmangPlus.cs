// Stand-in for the PmangPlus Unity SDK (namespace PmangPlus.Unity: the publisher's sign-in, billing and tracking): logs what
// it is asked and answers through the game's PPEventHandler callbacks a moment later on the frame loop, as the SDK's answers
// come from the device. Guest login succeeds with an id kept in a file of this device, and fails while the internet is not
// reachable; billing has no prices and answers unpaid unless a test calls StandInReportPurchase.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace PmangPlus.Unity
{
    // The app's values in the SDK's settings asset. The SDK's own types for the choices are unknown (they only pass from
    // here to PropertyBuilder), so they are the strings the start-up properties hold.
    public static class PmangPlusSettings
    {
        public static string PmangAppId = "STANDIN_APP_ID";
        public static string PmangAppKey = "STANDIN_APP_KEY";
        public static string PmangAppSecret = "STANDIN_APP_SECRET";
        public static string GcmSenderId = "STANDIN_GCM_SENDER_ID";
        public static string TargetServer = "SANDBOX";
        public static string LogLevel = "DEBUG";
        public static string AndroidMarket = "GOOGLE";
        public static string AndroidScreenOrientation = "PORTRAIT";
        public static string AndroidCSBoardOrientation = "PORTRAIT";
    }

    // Builds the JSON of the SDK's start-up properties.
    public class PropertyBuilder
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public PropertyBuilder(string appId, string appKey, string appSecret)
        {
            properties["appId"] = appId;
            properties["appKey"] = appKey;
            properties["appSecret"] = appSecret;
        }

        PropertyBuilder Set(string key, object value)
        {
            properties[key] = value;
            return this;
        }

        public PropertyBuilder TargetServer(string v) { return Set("targetServer", v); }
        public PropertyBuilder LogLevel(string v) { return Set("logLevel", v); }
        public PropertyBuilder AndroidGcmSenderId(string v) { return Set("androidGcmSenderId", v); }
        public PropertyBuilder ShareUdid(bool v) { return Set("shareUdid", v); }
        public PropertyBuilder AndroidUseImei(bool v) { return Set("androidUseImei", v); }
        public PropertyBuilder UseAnalytics(bool v) { return Set("useAnalytics", v); }
        public PropertyBuilder AndroidMarket(string v) { return Set("androidMarket", v); }
        public PropertyBuilder AndroidScreenOrientation(string v) { return Set("androidScreenOrientation", v); }
        public PropertyBuilder AndroidCsboardOrientation(string v) { return Set("androidCsboardOrientation", v); }

        public string ToJSON()
        {
            return JsonConvert.SerializeObject(properties);
        }
    }

    // The game's pair of callbacks for one request; each gets the SDK's answer as a JSON string.
    public class PPEventHandler
    {
        readonly Action<string> success;
        readonly Action<string> failure;

        public PPEventHandler(Action<string> success, Action<string> failure)
        {
            this.success = success;
            this.failure = failure;
        }

        internal void Answer(bool succeeded, object value)
        {
            string json = JsonConvert.SerializeObject(new { value = value });
            Debug.Log("[PmangPlus] answer " + (succeeded ? "success " : "failure ") + json);
            (succeeded ? success : failure).Invoke(json);
        }
    }

    public static class PPUtils
    {
        public static void Log(string a, string b)
        {
            Debug.Log("[PmangPlus] " + a + b);
        }
    }

    public class PPPlugController
    {
        // Region (reg_nation) of the signed-in member, in the two-letter form the game compares ("JP").
        public static string StandInRegion = "JP";
        // Seconds of unscaled time before an answer arrives.
        const float AnswerSeconds = 0.1f;

        static PPPlugController instance;
        static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();
        static readonly List<string> paidProducts = new List<string>();
        static int transactionCount;

        public static PPPlugController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PPPlugController();
                }
                return instance;
            }
        }

        // Raised by the SDK for a purchase left unfinished in an earlier session; the stand-in has none.
        public event Action<string> OnRetryPurchase;

        static PPPlugController()
        {
            Host.FrameUpdate += Tick;
            // A reset drops the controller (with the destroyed game's handlers), pending answers and the paid products.
            Host.Resetting += () =>
            {
                instance = null;
                pending.Clear();
                paidProducts.Clear();
            };
        }

        // Test hook, never called by the game: the store has been paid for productId, so the next Purchase of it
        // succeeds and a restore finds it.
        public static void StandInReportPurchase(string productId)
        {
            Debug.Log("[PmangPlus] (test) product paid: " + productId);
            if (!paidProducts.Contains(productId))
            {
                paidProducts.Add(productId);
            }
        }

        public void Initialize(string propertiesJson)
        {
            Debug.Log("[PmangPlus] Initialize " + propertiesJson);
        }

        public void SetAdvertisePolicyLocal(bool a, bool b)
        {
            Debug.Log("[PmangPlus] SetAdvertisePolicyLocal " + a + " " + b);
        }

        public void LoginByGamePlayIdGuest(PPEventHandler handler)
        {
            Debug.Log("[PmangPlus] LoginByGamePlayIdGuest");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // The sign-in service can't be reached: the login fails.
                Later(handler, false, new { result_msg = "network not reachable" });
                return;
            }
            string id = DeviceId();
            Later(handler, true, new
            {
                member = new { member_id = id.Substring(0, 16), reg_nation = StandInRegion },
                access_token = "standin-token-" + id,
                is_guest_login = true,
                conflict_member_id = ""
            });
        }

        // A random id made once for this device and kept in a file of Application.persistentDataPath.
        static string DeviceId()
        {
            string path = Path.Combine(Application.persistentDataPath, "pmangplus-guest-id.txt");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(path, Guid.NewGuid().ToString("N"));
            }
            return File.ReadAllText(path).Trim();
        }

        public void GetPriceLocalization(string[] productIds, PPEventHandler handler)
        {
            Debug.Log("[PmangPlus] GetPriceLocalization " + string.Join(", ", productIds));
            Later(handler, false, new { result_msg = "price information is not available (stand-in)" });
        }

        public void Purchase(string productId, PPEventHandler handler)
        {
            Debug.Log("[PmangPlus] Purchase " + productId);
            if (paidProducts.Contains(productId))
            {
                Later(handler, true, Receipt(productId));
            }
            else
            {
                Later(handler, false, new { result_msg = "purchase not completed (stand-in)" });
            }
        }

        public void RestoreCompletedPurchases(PPEventHandler handler)
        {
            Debug.Log("[PmangPlus] RestoreCompletedPurchases");
            if (paidProducts.Count > 0)
            {
                Later(handler, true, new { restore_count = paidProducts.Count });
            }
            else
            {
                Later(handler, false, new { result_msg = "no purchase to restore (stand-in)" });
            }
        }

        // Reports each paid product through the handler's success callback.
        public void RestoreAllTransaction(PPEventHandler handler)
        {
            Debug.Log("[PmangPlus] RestoreAllTransaction");
            foreach (string productId in paidProducts)
            {
                Later(handler, true, Receipt(productId));
            }
        }

        public void FinishPurchase(string receiptId, string payId, PPEventHandler handler)
        {
            Debug.Log("[PmangPlus] FinishPurchase " + receiptId + " " + payId);
        }

        public void LogTrackingEvent(string category, string action)
        {
            Debug.Log("[PmangPlus] LogTrackingEvent " + category + " " + action);
        }

        public void OpenCustomerCenter()
        {
            Debug.Log("[PmangPlus] OpenCustomerCenter");
        }

        static object Receipt(string productId)
        {
            transactionCount++;
            return new
            {
                transaction_id = "standin-transaction-" + transactionCount,
                pay_id = "standin-pay-" + transactionCount,
                store_product_id = productId,
                developer_payload = "standin-receipt-" + productId,
                purchase_token = "standin-token-" + productId + "-" + transactionCount
            };
        }

        static void Later(PPEventHandler handler, bool succeeded, object value)
        {
            pending.Add(new KeyValuePair<float, Action>(Time.unscaledTime + AnswerSeconds, () => handler.Answer(succeeded, value)));
        }

        static void Tick()
        {
            List<KeyValuePair<float, Action>> due = pending.FindAll(p => p.Key <= Time.unscaledTime);
            pending.RemoveAll(p => p.Key <= Time.unscaledTime);
            foreach (KeyValuePair<float, Action> p in due)
            {
                p.Value();
            }
        }
    }
}
