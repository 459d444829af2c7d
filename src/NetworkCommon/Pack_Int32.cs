namespace NetworkCommon
{
	/// <summary>
	/// One integer, e.g. a table id.
	/// </summary>
	public class Pack_Int32 : Packable
	{
		public int integer;
	}
}
