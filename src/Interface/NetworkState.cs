namespace Interface.Event
{
	/// <summary>
	/// Connection state changes reported by SessionManager.NetworkEvent.
	/// </summary>
	public enum NetworkState
	{
		Connected,
		Disconnected,
		Offline,
		Online,
	}
}
