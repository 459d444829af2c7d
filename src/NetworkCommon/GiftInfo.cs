namespace NetworkCommon
{
	/// <summary>
	/// A gift in the mailbox.
	/// </summary>
	public class GiftInfo
	{
		public long id;
	}
}
