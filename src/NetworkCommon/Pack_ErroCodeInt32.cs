namespace NetworkCommon
{
	/// <summary>
	/// A result code with one integer (the item table id it concerns).
	/// </summary>
	public class Pack_ErroCodeInt32 : Packable
	{
		public ErrCode errCode;
		public int integer;
	}
}
