using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// First-purchase reward: stats and item amounts gained, and the items paid back.
	/// </summary>
	public class Pack_RecvFirstPurchaseRewardResult : Packable
	{
		public ErrCode errCode;
		public Dictionary<CommonDefines.EPlayerStat, int> updatePlayerStat = new Dictionary<CommonDefines.EPlayerStat, int>();
		public Dictionary<int, int> updateItemAmount = new Dictionary<int, int>();
		public List<ItemUpdateInfo> paybackInfos = new List<ItemUpdateInfo>();
	}
}
