using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// The gifts waiting in the mailbox.
	/// </summary>
	public class Pack_Gift : Packable
	{
		public List<GiftInfo> list = new List<GiftInfo>();
	}
}
