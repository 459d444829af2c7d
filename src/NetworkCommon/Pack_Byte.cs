/*
 * Packable wrapper around a single byte value held in tinyInt.
 */
namespace NetworkCommon
{
	public class Pack_Byte : Packable
	{
		public byte tinyInt;
	}
}
