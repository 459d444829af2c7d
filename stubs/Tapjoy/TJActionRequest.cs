// Stand-in for the offerwall SDK's action request: records that the game completed it.
namespace TapjoyUnity
{
	public class TJActionRequest
	{
		public bool IsCompleted { get; private set; }

		public void Completed()
		{
			IsCompleted = true;
		}
	}
}
