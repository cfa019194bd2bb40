/*
 * Implements StoreManager on the OpenIAB billing plugin. Start maps the SKUs and initialises
 * OpenIAB, and results come back as OpenIABEventManager events hooked in OnEnable. Billing support
 * triggers an inventory query; success stores the Inventory and reports billing ready, while
 * failures retry every three seconds. Purchase stores one callback and starts the buy half a
 * second later. The success or failure event then validates the result, answers the callback once
 * and clears it. Each step is reported through AnalyticsApi.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using OnePF;

using SimpleJSON;

namespace Oblerio {
	public class StoreManagerOpenIAB : StoreManager {
		/// <summary>
		/// Null until the first successful inventory query, so IsBuyed and GetSkuInfo return false
		/// and null until then.
		/// </summary>
		Inventory Inventory;
		/// <summary>
		/// Device serials for which a GoogleVR purchase without an order id counts as valid.
		/// </summary>
		List<string> serials;
		/// <summary>
		/// Only one purchase callback is held; a second Purchase made before a result arrives
		/// replaces the first.
		/// </summary>
		Action<bool,string> PurchaseCallback;
		public StoreManagerOpenIAB() {
			serials = new List<string>();
			serials.Add("NX510J");
			serials.Add("9885a6304f30544534");
		}
		public override bool IsBuyed(string sku) {
			if (Inventory == null) {
				Debug.Log("StoreManagerOpenIAB.IsBuyed | "+sku+" | Inventory == null");
				return false;
			}
			Purchase purchase = Inventory.GetPurchase(sku);
			if (purchase == null) {
				Debug.Log("StoreManagerOpenIAB.IsBuyed | "+sku+" | purchase == null");
				return false;
			}
			return IsValid(purchase);
		}
		bool IsValid(Purchase purchase) {
			if (purchase == null) {
				return false;
			}
			// Only GoogleVR builds check the order id; every other build accepts any non-null
			// purchase. A 24-character id starting with "GPA.", such as
			// "GPA.1234-5678-9012-34567", passes. A non-empty id of any other shape fails, and an
			// empty one depends on the device serial.
			switch (PlatformInfo.BuildType) {
				case BuildType.GoogleVR: {
					Debug.Log("StoreManagerOpenIAB.IsValid | "+purchase.OriginalJson);
					if (string.IsNullOrEmpty(purchase.OrderId)) {
						return serials.Contains(DeviceInfo.SERIAL);
					} else if(purchase.OrderId.Length != 24) {
						return false;
					} else {
						return purchase.OrderId.Substring(0,4) == "GPA.";
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Copies the description and prices from the loaded inventory. Returns null if there is no
		/// inventory yet or the SKU is unknown.
		/// </summary>
		public override SkuInfo GetSkuInfo(string sku_str) {
			if (Inventory == null) {
				return null;
			}
			SkuDetails sku = Inventory.GetSkuDetails(sku_str);
			if (sku == null) {
				return null;
			}
			return new SkuInfo {
				SKU = sku_str,
				Description = sku.Description,
				Price = sku.Price,
				PriceValue = sku.PriceValue
			};
		}
		/// <summary>
		/// OpenIAB events are static, so handlers are added here and removed in OnDisable to stop
		/// calls into a disabled or destroyed component. Both lists must stay in step.
		/// </summary>
		void OnEnable() {
			OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
		void OnDisable() {
			OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}
		void Start() {
			init_open_iab();
		}
		void init_open_iab() {
			foreach (var sku in StoreManager.SKUs) {
				OpenIAB.mapSku(sku, OpenIAB_Android.STORE_GOOGLE, sku);
				OpenIAB.mapSku(sku, OpenIAB_Android.STORE_AMAZON, sku);
				// Samsung ids get a group prefix, so "level_002" maps to
				// "SAMSUNG_ITEM_GROUP_ID/level_002". Every other store uses the SKU unchanged.
				OpenIAB.mapSku(sku, OpenIAB_Android.STORE_SAMSUNG, "SAMSUNG_ITEM_GROUP_ID/"+sku);
				OpenIAB.mapSku(sku, OpenIAB_iOS.STORE, sku);
				OpenIAB.mapSku(sku, OpenIAB_WP8.STORE, sku);
			}
			var options = new Options();
			// Inventory isn't fetched during init; it is queried after billingSupportedEvent.
			options.checkInventory = false;
			options.checkInventoryTimeoutMs = 20000;
			options.discoveryTimeoutMs = 10000;
			options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
			options.prefferedStoreNames = new string[] {OpenIAB_Android.STORE_GOOGLE};
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			// build-in store billing key
			options.storeKeys = new Dictionary<string, string>() {
				{OpenIAB_Android.STORE_GOOGLE, "GOOGLE_PLAY_LICENSE_KEY"},
			};
			OpenIAB.init(options);
		}
		void billingSupportedEvent() {
			// Billing support alone doesn't mark billing ready; that waits for the inventory
			// query.
			AnalyticsApi.LogEvent(gameObject.name, "oiab.billingSupported");
			OpenIAB.queryInventory(StoreManager.SKUs);
		}
		void billingNotSupportedEvent(string error) {
			AnalyticsApi.LogEvent(gameObject.name, "oiab.billingNotSupported", new string[] {"error", error});
			ExecOnBillingReadyCallbacks(false);
		}
		/// <summary>
		/// Called by name through Invoke, so renaming it breaks the retries without a compile
		/// error.
		/// </summary>
		void requeryInventory() {
			OpenIAB.queryInventory(StoreManager.SKUs);
		}
		/// <summary>
		/// Every successful query, including the one after a purchase, reruns
		/// ExecOnBillingReadyCallbacks with true. A null inventory is logged and retried after
		/// three seconds.
		/// </summary>
		void queryInventorySucceededEvent (Inventory inventory) {
			if (inventory != null) {
				Inventory = inventory;
				foreach (var sku in Inventory.GetAllOwnedSkus()) {
					Debug.Log(sku+" | "+"true");
				}
				foreach (var p in Inventory.GetAllPurchases()) {
					Debug.Log(p.Sku+" - "+p.OrderId);
				}
				AnalyticsApi.LogEvent(gameObject.name, "oiab.queryInventorySucceeded", InventoryToJSON(inventory));
				ExecOnBillingReadyCallbacks(true);
			} else {
				AnalyticsApi.LogEvent(gameObject.name, "oiab.queryInventorySucceeded", new string[] {"inventory", "NULL"});
				Invoke("requeryInventory", 3f);
			}
		}
		/// <summary>
		/// Retries forever at three-second intervals, and callbacks waiting in OnBillingReady stay
		/// pending meanwhile.
		/// </summary>
		void queryInventoryFailedEvent (string error) {
			AnalyticsApi.LogEvent(gameObject.name, "oiab.queryInventoryFailed", new string[] {"error", error});
			Invoke("requeryInventory", 3f);
		}
		void consumePurchaseSucceededEvent (Purchase purchase) {
			AnalyticsApi.LogEvent(gameObject.name, "oiab.consumePurchaseSucceeded", PurchaseToJSON(purchase));
		}
		void consumePurchaseFailedEvent (string error) {
			AnalyticsApi.LogEvent(gameObject.name, "oiab.consumePurchaseFailed", new string[] {"error", error});
		}
		public override void Purchase(string sku, string payload, Action<bool,string> callback) {
			AnalyticsApi.LogEvent(gameObject.name, "oiab.purchase", new string[] {"sku", sku, "payload", payload});
			PurchaseCallback = callback;
			StartCoroutine(Purchase(sku, payload));
		}
		/// <summary>
		/// Delays the store call by half a second, so it runs on a later frame than Purchase.
		/// </summary>
		IEnumerator Purchase(string sku, string payload) {
			Debug.Log("StoreManagerOpenIAB.Purchase(1) | "+sku);
			yield return new WaitForSeconds(0.5f);
			OpenIAB.purchaseProduct(sku, payload);
			Debug.Log("StoreManagerOpenIAB.Purchase(2) | "+sku);
		}
		void purchaseSucceededEvent(Purchase purchase) {
			Debug.Log("StoreManagerOpenIAB.purchaseSucceededEvent | "+purchase.Sku+" | "+purchase.OrderId);
			JSONClass tmp = new JSONClass();
			tmp["device"] = DeviceInfo.Value;
			tmp["purchase"] = PurchaseToJSON(purchase);
			AnalyticsApi.LogEvent(gameObject.name, "oiab.purchaseSucceeded", tmp);
			// Refreshes Inventory so that IsBuyed sees the new purchase once the query returns.
			OpenIAB.queryInventory(StoreManager.SKUs);
			// A purchase the store reports as successful is still passed to the caller as false
			// when IsValid rejects it, and that case is also logged as BlockPurchase.
			bool verified = IsValid(purchase);
			if (!verified) {
				AnalyticsApi.LogEvent(gameObject.name, "BlockPurchase", new string[] {"sku", purchase.Sku, "purchase", purchase.OrderId});
			}
			if (PurchaseCallback != null) {
				PurchaseCallback(verified, null);
				PurchaseCallback = null;
			}
		}
		void purchaseFailedEvent(int errorCode, string errorMessage) {
			Debug.Log("StoreManagerOpenIAB.purchaseFailedEvent | "+errorCode+" | "+errorMessage);
			AnalyticsApi.LogEvent(gameObject.name, "oiab.purchaseFailed", new string[] {"errorCode", errorCode.ToString(), "errorMessage", errorMessage});
			// The callback gets false with the store's error message, then is cleared so it fires
			// only once.
			if (PurchaseCallback != null) {
				PurchaseCallback(false, errorMessage);
				PurchaseCallback = null;
			}
		}
		/// <summary>
		/// Expects a non-null purchase. PurchaseTime and PurchaseState are stored as their ToString
		/// text.
		/// </summary>
		public static JSONNode PurchaseToJSON(Purchase purchase) {
			JSONClass tmp = new JSONClass();
			tmp["ItemType"]       = purchase.ItemType;
			tmp["OrderId"]        = purchase.OrderId;
			tmp["PackageName"]    = purchase.PackageName;
			tmp["Sku"]            = purchase.Sku;
			tmp["PurchaseTime"]   = purchase.PurchaseTime.ToString();
			tmp["PurchaseState"]  = purchase.PurchaseState.ToString();
			tmp["DeveloperPayload"] = purchase.DeveloperPayload;
			tmp["Token"]          = purchase.Token;
			tmp["OriginalJson"]   = purchase.OriginalJson;
			tmp["Signature"]      = purchase.Signature;
			tmp["AppstoreName"]   = purchase.AppstoreName;
			tmp["Receipt"]        = purchase.Receipt;
			return tmp;
		}
		public static JSONNode SkuDetailsToJSON(SkuDetails sku) {
			JSONClass tmp = new JSONClass();
			tmp["CurrencyCode"]  = sku.CurrencyCode;
			tmp["Description"]   = sku.Description;
			tmp["ItemType"]      = sku.ItemType;
			tmp["Json"]          = sku.Json;
			tmp["Price"]         = sku.Price;
			tmp["PriceValue"]      = sku.PriceValue;
			tmp["Sku"]           = sku.Sku;
			tmp["Title"]         = sku.Title;
			tmp["Type"]          = sku.Type;			
			return tmp;
		}
		/// <summary>
		/// Produces OwnedSkus as an array of strings, and AvailableSkus and Purchases as arrays of
		/// objects built by the two converters above.
		/// </summary>
		public static JSONNode InventoryToJSON(Inventory inventory) {
			JSONClass tmp = new JSONClass();
			JSONNode node;
			node = tmp["OwnedSkus"] = new JSONArray();
			List<string> ownedSkus = inventory.GetAllOwnedSkus();
			foreach (var ownedSku in ownedSkus) {
				node.Add(new JSONData(ownedSku));
			}
			node = tmp["AvailableSkus"] = new JSONArray();
			List<SkuDetails> availableSkus = inventory.GetAllAvailableSkus();
			foreach (var availableSku in availableSkus) {
				node.Add(SkuDetailsToJSON(availableSku));
			}
			node = tmp["Purchases"] = new JSONArray();
			List<Purchase> purchases = inventory.GetAllPurchases();
			foreach (var purchase in purchases) {
				node.Add(PurchaseToJSON(purchase));
			}
			return tmp;
		}
	}
}
