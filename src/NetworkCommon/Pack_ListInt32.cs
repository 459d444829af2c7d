using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// A list of integers, e.g. the equipped item table ids.
	/// </summary>
	public class Pack_ListInt32 : Packable
	{
		public List<int> list = new List<int>();
	}
}
