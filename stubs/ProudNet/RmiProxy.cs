// Stand-in for Nettention.Proud.RmiProxy: sends a message through the NetClient it is attached to.
namespace Nettention.Proud
{
	public abstract class RmiProxy
	{
		public bool enableNotifySendByProxy = true;
		internal NetClient m_core;

		public abstract RmiID[] GetRmiIDList();

		public bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
		{
			if (m_core == null)
				return false;
			return m_core.Send(rmiID, msg);
		}
	}
}
