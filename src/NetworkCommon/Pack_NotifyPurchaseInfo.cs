/*
 * Packable message with an int purchase amount and a list of int shop IDs.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_NotifyPurchaseInfo : Packable
	{
		public int i32PurchaseAmount;
		public List<int> listPurchasedNonRepurchaseShopID = new List<int>();
	}
}
