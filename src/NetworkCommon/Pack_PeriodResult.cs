/*
 * Packable result pairing an ErrCode with the int requestTableID.
 */
namespace NetworkCommon
{
	public class Pack_PeriodResult : Packable
	{
		public ErrCode errCode;
		public int requestTableID;
	}
}
