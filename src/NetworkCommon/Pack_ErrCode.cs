namespace NetworkCommon
{
	/// <summary>
	/// A bare result code.
	/// </summary>
	public class Pack_ErrCode : Packable
	{
		public ErrCode errCode;
	}
}
