// Stand-in for Nettention.Proud.HostID: the peer a message goes to.
namespace Nettention.Proud
{
	public enum HostID
	{
		HostID_Server = 1,
	}
}
