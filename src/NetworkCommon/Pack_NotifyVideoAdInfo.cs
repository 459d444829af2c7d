/*
 * Packable list of VideoAd entries, each a table ID and an update time.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_NotifyVideoAdInfo : Packable
	{
		public List<VideoAd> videoAdInfoList = new List<VideoAd>();
	}
}
