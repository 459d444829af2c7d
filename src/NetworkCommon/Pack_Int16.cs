namespace NetworkCommon
{
	/// <summary>
	/// One 16-bit value, e.g. a friend page number.
	/// </summary>
	public class Pack_Int16 : Packable
	{
		public short i16Value;
	}
}
