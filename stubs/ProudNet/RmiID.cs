// Stand-in for Nettention.Proud's message id type (ProudNet replacement): the ids the client names.
namespace Nettention.Proud
{
	public enum RmiID
	{
		RmiID_ToClient_ReqToVersionServer_CheckVersion = 1001,
		RmiID_ToClient_VersionServer_Auth = 1002,
		RmiID_ToClient_FrontServerRegist = 1003,
		RmiID_ToClient_Network_ConnectionPingPong = 1004,
		RmiID_ToClient_Network_ConnectionPingRequest = 1005,
	}
}
