using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// Result of a shop purchase or restore, with the items it changed.
	/// </summary>
	public class Pack_PurchaseItems : Packable
	{
		public ErrCode errCode;
		public int shopID;
		public List<ItemUpdateInfo> updateInfos = new List<ItemUpdateInfo>();
	}
}
