/*
 * Packable request carrying one Enum_RouletteType value from TableHeader.
 */
using NetworkCommon;
using TableHeader;

namespace NetworkCommon
{
	public class Pack_RequestInitializeFreeRouletteVideoAd : Packable
	{
		public Enum_RouletteType requestType;
	}

}
