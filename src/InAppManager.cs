using System.Collections.Generic;
using GalnevexCommon;
using Store;

/// <summary>
/// The client's wrapper over store billing: inventory check, purchase, consume and the list of
/// purchases still waiting to be consumed. Results are reported through the static events.
/// </summary>
public class InAppManager
{
	public delegate void CheckInventoryCompleteEvent(bool result);
	public delegate void PurchaseCompleteEvent(bool result, PurchasedProductInfo data, string error, bool is_canceled);
	public delegate void ConsumeCompleteEvent(string product_id);

	public static event CheckInventoryCompleteEvent OnCheckInventoryCompleteEvent;
	public static event PurchaseCompleteEvent OnPurchaseCompleteEvent;
	public static event ConsumeCompleteEvent OnConsumeCompleteEvent;

	public class PurchasedProductInfo
	{
		public string productID;
		public string receipt;
		public long purchaseKey;
	}

	private static InAppManager s_instance;
	public static InAppManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new InAppManager();
			return s_instance;
		}
	}

	/// <summary>
	/// Product of the purchase in progress; its server reply consumes it.
	/// </summary>
	public string ActivatedProductID { get; private set; }

	private string[] m_productIds;

	public void Init(string[] productIds)
	{
		m_productIds = productIds;
		BillingStore.QueryInventory(productIds, result =>
		{
			if (OnCheckInventoryCompleteEvent != null)
				OnCheckInventoryCompleteEvent(result);
		});
	}

	public void Purchase(string productId)
	{
		ActivatedProductID = productId;
		BillingStore.Purchase(productId, (result, product, error) =>
		{
			if (!result)
				ActivatedProductID = null;
			if (OnPurchaseCompleteEvent != null)
				OnPurchaseCompleteEvent(result, ToInfo(product), error, false);
		});
	}

	/// <summary>
	/// Purchases of the shop's products that the store holds unconsumed.
	/// </summary>
	public List<PurchasedProductInfo> GetPurchasedList()
	{
		List<PurchasedProductInfo> list = new List<PurchasedProductInfo>();
		if (m_productIds == null)
			return list;
		foreach (StoreProduct product in BillingStore.GetPurchased())
		{
			if (System.Array.IndexOf(m_productIds, product.ProductId) >= 0)
				list.Add(ToInfo(product));
		}
		return list;
	}

	/// <summary>
	/// Reports the consumed product id, or null when the store had none to consume.
	/// </summary>
	public void ConsumeItem(string productId)
	{
		BillingStore.Consume(productId, (result, id) =>
		{
			if (id == ActivatedProductID)
				ActivatedProductID = null;
			if (OnConsumeCompleteEvent != null)
				OnConsumeCompleteEvent(result ? id : null);
		});
	}

	public eStoreType GetStoreType()
	{
		return eStoreType.GooglePlay;
	}

	public void Clear()
	{
		ActivatedProductID = null;
		m_productIds = null;
	}

	private static PurchasedProductInfo ToInfo(StoreProduct product)
	{
		if (product == null)
			return null;
		return new PurchasedProductInfo { productID = product.ProductId, receipt = product.Receipt, purchaseKey = product.PurchaseKey };
	}
}
