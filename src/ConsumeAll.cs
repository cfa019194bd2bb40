using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

namespace Oblerio
{
	/// <summary>
	/// 	Example of getting player inventory after initialization.
	/// 	Demonstrate usage of "GetAllPurchases" method.
	/// </summary>
	public class ConsumeAll : MonoBehaviour
	{
		/// <summary>
		/// Registers event handlers and initializes billing.
		/// </summary>
		private void Start()
		{
			Debug.Log("Start...");
			OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

			init_open_iab();
		}

		void init_open_iab ()
		{
			foreach (string sku in StoreManager.SKUs) {
				OpenIAB.mapSku(sku, OpenIAB_Android.STORE_GOOGLE, sku);
				OpenIAB.mapSku(sku, OpenIAB_Android.STORE_AMAZON, sku);
				OpenIAB.mapSku(sku, OpenIAB_Android.STORE_SAMSUNG, "YOUR_SAMSUNG_ITEM_GROUP_ID/" + sku);
				OpenIAB.mapSku(sku, OpenIAB_iOS.STORE, sku);
				OpenIAB.mapSku(sku, OpenIAB_WP8.STORE, sku);
			}

			Options options = new Options();
			options.checkInventory = false;
			//prevents crash if 'Unable to find a valid signature' 
			options.checkInventoryTimeoutMs = 1000 * 20;
			options.discoveryTimeoutMs = 1000 * 10;
			options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
			options.prefferedStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE };
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			
			string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

			Dictionary<string, string> storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, publicKey } };
			
			options.storeKeys = storeKeys;
			
			OpenIAB.init(options);
		}

		/// <summary>
		/// At this point billing is supported and we can do actions.
		/// </summary>
		private void billingSupportedEvent()
		{
			Debug.Log("billing Supported");
			OpenIAB.queryInventory(StoreManager.SKUs);
		}

		/// <summary>
		/// Consumes every purchase the player owns.
		/// </summary>
		/// <param name="inventory">Inventory.</param>
		private void queryInventorySucceededEvent(Inventory inventory)
		{
			var list = inventory.GetAllPurchases();
			Debug.Log("purchases: " + list.Count);
			foreach (var p in list) {
				Debug.Log("owned: " + p.Sku);
				OpenIAB.consumeProduct(p);
			}
		}
		private void consumePurchaseSucceededEvent(Purchase purchase)
		{
			Debug.Log("consumed: " + purchase.Sku);
		}

		private void consumePurchaseFailedEvent(string error)
		{
			Debug.Log("failed: " + error);
		}
	}
}
