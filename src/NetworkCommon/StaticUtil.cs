using System;
using System.Globalization;
using TableHeader;

namespace NetworkCommon
{
	/// <summary>
	/// Helpers shared with the server: shop prices and time spans written in the tables.
	/// </summary>
	public static class StaticUtil
	{
		/// <summary>
		/// True for a shop entry sold through the store (it has a product id).
		/// </summary>
		public static bool IsIAP(int shopID)
		{
			TableHeader_Store_New4 data = TableManager.GetData<TableHeader_Store_New4>(TableManager.TableType.Store_New4, shopID);
			return data != null && !string.IsNullOrEmpty(data.ProductID);
		}

		public static double GetPrice(TableHeader_Store_New4 data)
		{
			return data.Price;
		}

		/// <summary>
		/// "hh:mm:ss" or "d.hh:mm:ss"; zero when empty or not a time span.
		/// </summary>
		public static TimeSpan StringToTimeSpan(string text)
		{
			TimeSpan span;
			if (string.IsNullOrEmpty(text) || !TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out span))
				return TimeSpan.Zero;
			return span;
		}
	}
}
