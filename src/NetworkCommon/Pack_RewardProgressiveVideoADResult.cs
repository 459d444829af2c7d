/*
 * Packable result pairing an ErrCode with an int SequenceID.
 */
namespace NetworkCommon
{
	public class Pack_RewardProgressiveVideoADResult : Packable
	{
		public ErrCode Code;
		public int SequenceID;
	}
}
