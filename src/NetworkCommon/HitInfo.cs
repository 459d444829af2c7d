namespace NetworkCommon
{
	/// <summary>
	/// One target hit by a shot and its points.
	/// </summary>
	public class HitInfo
	{
		public int targetId;
		public int point;
	}
}
