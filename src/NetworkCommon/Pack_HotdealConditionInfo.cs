/*
 * Packable list of HotdealScedule records, created as an empty list.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_HotdealConditionInfo : Packable
	{
		public List<HotdealScedule> hotdealSceduleList = new List<HotdealScedule>();
	}
}
