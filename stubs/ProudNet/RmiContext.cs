// Stand-in for Nettention.Proud.RmiContext: how a message is sent (the TCP replacement is always reliable).
namespace Nettention.Proud
{
	public class RmiContext
	{
		public static readonly RmiContext ReliableSend = new RmiContext();
	}
}
