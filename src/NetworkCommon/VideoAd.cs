/*
 * Record pairing an int tableID with an update DateTime.
 */
using System;

namespace NetworkCommon
{
	public class VideoAd
	{
		public int tableID;
		public DateTime updateDateTime;
	}
}
