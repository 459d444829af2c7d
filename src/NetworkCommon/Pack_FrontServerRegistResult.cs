/*
 * Packable reply pairing an ErrCode with a long tick count.
 */
namespace NetworkCommon
{
	public class Pack_FrontServerRegistResult : Packable
	{
		public long ticks;
		public ErrCode code;
	}
}
