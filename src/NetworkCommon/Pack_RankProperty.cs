using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// Current ranking periods, the challenge preset and whether ranking is open to this build.
	/// </summary>
	public class Pack_RankProperty : Packable
	{
		public ErrCode errCode;
		public List<RankProperty> nowProperty = new List<RankProperty>();
		public int presetID;
		public bool isAvailableInThisVersion;
	}
}
