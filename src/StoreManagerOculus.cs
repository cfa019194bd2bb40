/*
 * Removes itself in Awake (the component, not its GameObject). Its three store operations throw
 * NotImplementedException if called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace Oblerio {
	public class StoreManagerOculus : StoreManager {
		void Awake() {
			GameObject.Destroy(this);
		}
		
		public override SkuInfo GetSkuInfo(string sku) {
			throw new NotImplementedException();
		}
		
		public override bool IsBuyed(string sku) {
			throw new NotImplementedException();
		}
		
		public override void Purchase(string sku, string payload, Action<bool,string> callback) {
			throw new NotImplementedException();
		}
	}
}
