/*
 * Packable result carrying an ErrCode, a long id and a guidKey string.
 */
namespace NetworkCommon
{
	public class Pack_AttachResult : Packable
	{
		public ErrCode code;
		public long id;
		public string guidKey;
	}
}
