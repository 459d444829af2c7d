using System.Collections.Generic;

/// <summary>
/// A player in play (the local one or the rival): their data, items and records.
/// </summary>
public class UserData
{
	public Player playerData = new Player();
	public List<GameItem> Items = new List<GameItem>();
	public List<PlayHistory> Histories = new List<PlayHistory>();
	public List<SingleHistory> SingleHistories = new List<SingleHistory>();

	/// <summary>
	/// The player's session id.
	/// </summary>
	public long ID
	{
		get { return playerData.SessionID; }
	}
}
