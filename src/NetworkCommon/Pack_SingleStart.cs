namespace NetworkCommon
{
	/// <summary>
	/// Start of a single play: play type, stage id and stage index.
	/// </summary>
	public class Pack_SingleStart : Packable
	{
		public int type;
		public int id;
		public int index;
	}
}
