namespace NetworkCommon
{
	/// <summary>
	/// One 64-bit value, e.g. a gift or session id.
	/// </summary>
	public class Pack_Int64 : Packable
	{
		public long bigInt;
	}
}
