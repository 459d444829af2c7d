namespace NetworkCommon
{
	/// <summary>
	/// An owner of message handlers.
	/// </summary>
	public interface IMessageListener
	{
		MessageListener Listener { get; }
	}
}
