using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// The hits of one shot by a player.
	/// </summary>
	public class Pack_HitSync : Packable
	{
		public long sessionID;
		public List<HitInfo> hitList = new List<HitInfo>();
	}
}
