/*
 * Packable map from EUserConfigType to int that holds at most one value per type and starts empty.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_UserConfigInfo : Packable
	{
		public Dictionary<CommonDefines.EUserConfigType, int> DicUserConfigInfo = new Dictionary<CommonDefines.EUserConfigType, int>();
	}
}
