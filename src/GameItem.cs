using Nettention.Proud;

/// <summary>
/// An item a player holds: its table id and how many uses (durable points) are left.
/// </summary>
public class GameItem
{
	public long ID;
	public int TableID;
	public int DurablePoint;

	public void SetMessage(Message msg)
	{
		NetworkCommon.PackableUtil.Read(msg, this);
	}

	/// <summary>
	/// Stands for an item the rival equips, known only by its table id.
	/// </summary>
	public void MakeCompetitorDummy(int tableID)
	{
		ID = 0;
		TableID = tableID;
		DurablePoint = 1;
	}
}
