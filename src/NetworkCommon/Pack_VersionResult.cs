/*
 * Packable result with an ErrCode, an int resource version, and resource and asset URL strings.
 */
namespace NetworkCommon
{
	public class Pack_VersionResult : Packable
	{
		public ErrCode errCode;
		public int resVersion;
		public string resUrl;
		public string assetUrl;
	}
}
