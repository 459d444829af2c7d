/*
 * Packable wrapper around one VideoAd, which is created at construction.
 */
namespace NetworkCommon
{
	public class Pack_VideoAdUpdateResult : Packable
	{
		public VideoAd videoAd = new VideoAd();
	}
}
