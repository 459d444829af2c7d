/*
 * Packable wrapper around one HotdealScedule, which is created at construction.
 */
namespace NetworkCommon
{
	public class Pack_ResultUpdateHotdealCondition : Packable
	{
		public HotdealScedule hotdealScedule = new HotdealScedule();
	}
}
