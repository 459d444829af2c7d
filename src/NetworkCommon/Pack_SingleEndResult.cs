namespace NetworkCommon
{
	/// <summary>
	/// End of a single play; flag is true when the stage was cleared.
	/// </summary>
	public class Pack_SingleEndResult : Packable
	{
		public bool flag;
	}
}
