/*
 * Event data carrying one NetworkState value to connection-state listeners.
 */
namespace Interface.Event
{
	public class NetworkStateEventArgs : System.EventArgs
	{
		public NetworkState NetState { get; set; }
	}
}
