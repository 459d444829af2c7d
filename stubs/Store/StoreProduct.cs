// Stand-in for the billing plugin's purchase record: product, receipt and the client's key.
namespace Store
{
	public class StoreProduct
	{
		public string ProductId;
		public string Receipt;
		public long PurchaseKey;
	}
}
