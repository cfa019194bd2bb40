// Stand-in for the OpenIAB billing plugin (namespace OnePF). It answers unpaid: init reports billing
// supported, the inventory lists the queried SKUs at the stand-in's list price and owns nothing, and
// every purchase and consume fails with an error. Events are raised at once, from the calling frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_AMAZON = "com.amazon.apps";
        public const string STORE_SAMSUNG = "com.samsung.apps";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public static class OpenIAB_WP8
    {
        public const string STORE = "wp8";
    }

    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING,
        VERIFY_SKIP
    }

    public enum SearchStrategy
    {
        INSTALLER,
        BEST_FIT,
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public bool checkInventory = true;
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames = new string[0];
        public SearchStrategy storeSearchStrategy;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class Purchase
    {
        public string ItemType { get; private set; }
        public string OrderId { get; private set; }
        public string PackageName { get; private set; }
        public string Sku { get; private set; }
        public long PurchaseTime { get; private set; }
        public int PurchaseState { get; private set; }
        public string DeveloperPayload { get; private set; }
        public string Token { get; private set; }
        public string OriginalJson { get; private set; }
        public string Signature { get; private set; }
        public string AppstoreName { get; private set; }
        public string Receipt { get; private set; }
    }

    public class SkuDetails
    {
        public string ItemType { get; internal set; }
        public string Sku { get; internal set; }
        public string Type { get; internal set; }
        public string Price { get; internal set; }
        public string Title { get; internal set; }
        public string Description { get; internal set; }
        public string Json { get; internal set; }
        public string CurrencyCode { get; internal set; }
        public string PriceValue { get; internal set; }
    }

    public class Inventory
    {
        readonly Dictionary<string, SkuDetails> skus = new Dictionary<string, SkuDetails>();

        internal void Add(SkuDetails details)
        {
            skus[details.Sku] = details;
        }

        public SkuDetails GetSkuDetails(string sku)
        {
            SkuDetails details;
            return skus.TryGetValue(sku, out details) ? details : null;
        }

        public List<SkuDetails> GetAllAvailableSkus()
        {
            return new List<SkuDetails>(skus.Values);
        }

        // The unpaid store owns nothing.
        public Purchase GetPurchase(string sku)
        {
            return null;
        }

        public List<string> GetAllOwnedSkus()
        {
            return new List<string>();
        }

        public List<Purchase> GetAllPurchases()
        {
            return new List<Purchase>();
        }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void QueryInventorySucceeded(Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
        internal static void QueryInventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }
        internal static void PurchaseFailed(int code, string error) { purchaseFailedEvent?.Invoke(code, error); }
        internal static void ConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
    }

    public static class OpenIAB
    {
        // OpenIAB's "billing unavailable" response code, given to every purchase.
        const int BILLING_UNAVAILABLE = 3;
        // The stand-in store's list price for every SKU.
        const string LIST_PRICE = "0.99";
        const string CURRENCY = "USD";

        static Options options;
        static readonly Dictionary<string, Dictionary<string, string>> store_skus = new Dictionary<string, Dictionary<string, string>>();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Dictionary<string, string> map;
            if (!store_skus.TryGetValue(storeName, out map))
                store_skus[storeName] = map = new Dictionary<string, string>();
            map[sku] = storeSku;
        }

        /// <summary>
        /// The real plugin connects to a store and may answer with billingNotSupportedEvent; this
        /// stub never raises that event and checks none of the options it keeps.
        /// </summary>
        public static void init(Options options)
        {
            OpenIAB.options = options;
            Debug.Log("[OpenIAB stand-in] init: billing supported, purchases are not taken");
            OpenIABEventManager.BillingSupported();
        }

        /// <summary>
        /// Each queried SKU gets details built here, with the SKU itself as title and description,
        /// where the real plugin fills them from the store's own listing.
        /// </summary>
        public static void queryInventory(string[] skus)
        {
            if (options == null)
            {
                OpenIABEventManager.QueryInventoryFailed("billing is not initialized");
                return;
            }
            var inventory = new Inventory();
            foreach (var sku in skus)
            {
                string store_sku = StoreSku(sku);
                inventory.Add(new SkuDetails
                {
                    ItemType = "inapp",
                    Type = "inapp",
                    Sku = sku,
                    Title = sku,
                    Description = sku,
                    Price = LIST_PRICE + " " + CURRENCY,
                    PriceValue = LIST_PRICE,
                    CurrencyCode = CURRENCY,
                    Json = "{\"productId\":\"" + store_sku + "\",\"price\":\"" + LIST_PRICE + " " + CURRENCY + "\"}"
                });
            }
            OpenIABEventManager.QueryInventorySucceeded(inventory);
        }

        /// <summary>
        /// The real plugin opens the store's purchase flow and can raise purchaseSucceededEvent;
        /// here that event is never raised, and the mapped store SKU only appears in the log line.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            Debug.Log("[OpenIAB stand-in] purchase of " + StoreSku(sku) + " refused");
            OpenIABEventManager.PurchaseFailed(BILLING_UNAVAILABLE, "Purchase of " + sku + " failed: the stand-in store takes no payment");
        }

        public static void consumeProduct(Purchase purchase)
        {
            OpenIABEventManager.ConsumePurchaseFailed("Item not owned: " + purchase.Sku);
        }

        // The SKU under the first preferred store's mapping, or the SKU itself.
        static string StoreSku(string sku)
        {
            Dictionary<string, string> map;
            string store_sku;
            if (options != null && options.prefferedStoreNames != null && options.prefferedStoreNames.Length > 0
                && store_skus.TryGetValue(options.prefferedStoreNames[0], out map) && map.TryGetValue(sku, out store_sku))
                return store_sku;
            return sku;
        }
    }
}
