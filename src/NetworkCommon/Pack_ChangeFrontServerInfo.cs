/*
 * Packable message giving a server IP string, an int port and an EChangeServerType.
 */
namespace NetworkCommon
{
	public class Pack_ChangeFrontServerInfo : Packable
	{
		public string strServerIP;
		public int i32ServerPort;
		public CommonDefines.EChangeServerType eChangeServerType;
	}
}
