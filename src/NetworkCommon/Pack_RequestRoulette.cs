/*
 * Packable request carrying one TableHeader.Enum_RouletteType value in requestType.
 */
namespace NetworkCommon
{
	public class Pack_RequestRoulette : Packable
	{
		public TableHeader.Enum_RouletteType requestType;
	}

}
