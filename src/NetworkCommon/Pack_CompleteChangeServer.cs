/*
 * Packable message carrying only an EChangeServerType, the enum Pack_ChangeFrontServerInfo also
 * uses.
 */
namespace NetworkCommon
{
	public class Pack_CompleteChangeServer : Packable
	{
		public CommonDefines.EChangeServerType eChangeServerType;
	}
}
