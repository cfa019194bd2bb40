/*
 * Defines the store contract: SKU details, ownership checks and purchases, backed by static
 * billing-readiness flags. Callers register through OnBillingReady. Subclasses call
 * ExecOnBillingReadyCallbacks once billing setup resolves, which flushes the queued callbacks.
 * Registrations made after that are answered at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio {
	public class SkuInfo {
		public string SKU;
		public string Description;
		public string Price;
		public string PriceValue;
	}
	public abstract class StoreManager : MonoBehaviour {
		public static string[] SKUs = new string[] { "level_002", "level_002_001_002", "level_002_002_002", "level_002_003_001", "level_002_003_002" };
		public static bool BillingReady = false;
		public static bool BillingSupported = false;
		/// <summary>
		/// Reports true when any SKU in SKUs is owned, and calls back synchronously.
		/// </summary>
		public void IsVrMissionsUnlocked(Action<bool> callback) {
			var ret = false;
			foreach (var SKU in SKUs) {
				if (IsBuyed(SKU)) {
					ret = true;
					break;
				}
			}
			callback(ret);
		}
		public void OnBillingReady(Action<bool> callback) {
			if (BillingReady) {
				callback(BillingSupported);
			} else {
				OnBillingReadyCallbacks.Add(callback);
			}
		}
		List<Action<bool>> OnBillingReadyCallbacks = new List<Action<bool>>();
		/// <summary>
		/// May run more than once. Each call updates the flags and fires only the callbacks queued
		/// since the last call.
		/// </summary>
		protected void ExecOnBillingReadyCallbacks(bool supported) {
			BillingReady = true;
			BillingSupported = supported;
			foreach (var callback in OnBillingReadyCallbacks) {
				callback(supported);
			}
			OnBillingReadyCallbacks.Clear();
		}
		public abstract SkuInfo GetSkuInfo(string sku);
		public abstract bool IsBuyed(string sku);
		public abstract void Purchase(string sku, string payload, Action<bool,string> callback);
	}
}
