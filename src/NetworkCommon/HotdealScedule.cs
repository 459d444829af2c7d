/*
 * Record pairing a long ID with an int scheduleID and its create and update DateTime values.
 */
using System;

namespace NetworkCommon
{
	public class HotdealScedule
	{
		public long ID;
		public int scheduleID;
		public DateTime updateDateTime;
		public DateTime createDateTime;
	}
}
