namespace NetworkCommon
{
	/// <summary>
	/// Where a relayed shot was aimed.
	/// </summary>
	public class ShootData
	{
		public float x;
		public float y;
		public float z;
	}
}
