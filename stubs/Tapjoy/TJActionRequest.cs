// Stand-in for the offerwall SDK's action request: the game reports it completed.
namespace TapjoyUnity
{
	public class TJActionRequest
	{
		public void Completed()
		{
		}
	}
}
