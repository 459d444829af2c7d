// Stand-in for the store billing plugin. It answers unpaid: a purchase fails, and its purchased
// list holds only what a test's own call (AddPurchased) put there. Callbacks run synchronously.
using System;
using System.Collections.Generic;

namespace Store
{
	public static class BillingStore
	{
		private static readonly List<StoreProduct> s_purchased = new List<StoreProduct>();

		public static void AddPurchased(string productId, string receipt, long purchaseKey)
		{
			s_purchased.Add(new StoreProduct { ProductId = productId, Receipt = receipt, PurchaseKey = purchaseKey });
		}

		public static void Reset()
		{
			s_purchased.Clear();
		}

		public static void QueryInventory(string[] productIds, Action<bool> onDone)
		{
			onDone(productIds != null);
		}

		public static List<StoreProduct> GetPurchased()
		{
			return new List<StoreProduct>(s_purchased);
		}

		public static void Purchase(string productId, Action<bool, StoreProduct, string> onDone)
		{
			onDone(false, null, "Payment not available");
		}

		public static void Consume(string productId, Action<bool, string> onDone)
		{
			int index = s_purchased.FindIndex(p => p.ProductId == productId);
			if (index >= 0)
				s_purchased.RemoveAt(index);
			onDone(index >= 0, productId);
		}
	}
}
