using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// A list of strings, e.g. friends' facebook ids.
	/// </summary>
	public class Pack_ListString : Packable
	{
		public List<string> listString = new List<string>();
	}
}
