/*
 * Packable request carrying one int scheduleID and no other data.
 */
namespace NetworkCommon
{
	public class Pack_RequestUpdateHotdealCondition : Packable
	{
		public int scheduleID;
	}
}
