/*
 * Packable message mapping string keys to int values, starting as an empty dictionary.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_ABTestGroupInfo : Packable
	{
		public	Dictionary<string, int>	DicABTestGroupInfo	= new Dictionary<string, int>();
	}
}
