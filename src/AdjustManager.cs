using System.Collections.Generic;

/// <summary>
/// Attribution reports: records each store revenue the client reports.
/// </summary>
public static class AdjustManager
{
	public class RevenueEvent
	{
		public double price;
		public string productId;
		public int count;
		public int level;
	}

	public static readonly List<RevenueEvent> Revenues = new List<RevenueEvent>();

	public static void Revenue(double price, string productId, int count, int level)
	{
		Revenues.Add(new RevenueEvent { price = price, productId = productId, count = count, level = level });
	}
}
