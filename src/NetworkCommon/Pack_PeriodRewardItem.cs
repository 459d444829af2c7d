/*
 * Packable list of PeriodRewardItem entries, created as an empty list.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_PeriodRewardItem : Packable
	{
		public List<PeriodRewardItem> list = new List<PeriodRewardItem>();
	}
}
