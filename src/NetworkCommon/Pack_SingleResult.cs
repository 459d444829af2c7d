/*
 * Packable result with an ErrCode and long start and end tick counts.
 */
namespace NetworkCommon
{
	public class Pack_SingleResult : Packable
	{
		public ErrCode errCode;
		public long startTicks;
		public long endTicks;
	}
}
