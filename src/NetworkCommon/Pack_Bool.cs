namespace NetworkCommon
{
	/// <summary>
	/// One flag.
	/// </summary>
	public class Pack_Bool : Packable
	{
		public bool flag;
	}
}
