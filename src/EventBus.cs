/*
 * Static, string-keyed publish/subscribe registry. Subscribe adds a callback to an event's list
 * unless it is already there. UnSubscribe removes it. Trigger calls every callback for that name
 * with one object argument; unknown names do nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Oblerio
{

	public class EventBus {
		private static Dictionary<string, List<Action<object>>> subscriptions = new Dictionary<string, List<Action<object>>>();

		public static void Subscribe(string event_name, Action<object> func) {
			List<Action<object>> funcs;
			if(subscriptions.ContainsKey(event_name)) {
				funcs = subscriptions[event_name];
			} else {
				subscriptions.Add(event_name, funcs = new List<Action<object>>());
			}

			if(!funcs.Contains(func)) funcs.Add(func);
		}

		public static void UnSubscribe(string event_name, Action<object> func) {
			if(!subscriptions.ContainsKey(event_name)) {
				return;
			}

			var funcs = subscriptions[event_name];
			if(funcs.Contains(func)) funcs.Remove(func);
		}
		
		public static void Trigger (string event_name, object obj) {
			if(!subscriptions.ContainsKey(event_name)) return;

			var funcs = subscriptions[event_name];
			// Loops over a copy so callbacks can subscribe or unsubscribe during dispatch without
			// breaking the loop.
			foreach(var f in funcs.ToArray()) f(obj);
		}
	}	
}
