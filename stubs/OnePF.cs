// Stand-in for the OpenIAB in-app store plugin (not a rebuild): only what src/ calls; nothing is ever paid here.
using System;
using UnityEngine;

namespace OnePF {
	public static class OpenIAB {
		public static Action<string> purchaseSucceededEvent;
		public static Action<string, string> purchaseFailedEvent;

		public static void purchaseProduct(string sku) {
			Debug.Log("OpenIAB purchaseProduct " + sku + ": not paid");
			if (purchaseFailedEvent != null) purchaseFailedEvent(sku, "not paid");
		}
	}
}
