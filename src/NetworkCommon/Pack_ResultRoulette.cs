/*
 * Packable result pairing an ErrCode with an int rewardId.
 */
namespace NetworkCommon
{
	public class Pack_ResultRoulette : Packable
	{
		public ErrCode code;
		public int rewardId;
	}
}
