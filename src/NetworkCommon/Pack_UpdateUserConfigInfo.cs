/*
 * Packable message pairing one EUserConfigType with an int value.
 */
namespace NetworkCommon
{
	public class Pack_UpdateUserConfigInfo : Packable
	{
		public CommonDefines.EUserConfigType eUserConfigType;
		public int i32Value;
	}
}
