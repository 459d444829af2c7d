namespace NetworkCommon
{
	/// <summary>
	/// Result of receiving one gift, named by its id.
	/// </summary>
	public class Pack_ResultRecvSocialGift : Packable
	{
		// 정상 수행 여부
		public ErrCode eErrCode;

		// 수신하려는 선물 UUID
		public long i64GiftID;
	}
}
