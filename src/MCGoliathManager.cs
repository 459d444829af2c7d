/// <summary>
/// Marketing events of the player. This build reports nowhere: it keeps what it is told.
/// </summary>
public class MCGoliathManager : Singleton<MCGoliathManager>
{
	public string UserEmail { get; private set; }

	// Friends the player has invited.
	public int InvitedFriends { get; private set; }

	public void EventInviteFriend(int count)
	{
		InvitedFriends += count;
	}

	public void SetUserEmail(string email)
	{
		UserEmail = email;
	}

	// The last video ad event: "type action goods amount".
	public string LastVideoADEvent { get; private set; }

	public void EventVideoAD(PeriodRewardManager.RewardType type, string action, TableHeader.Enum_GoodsType goods, int amount)
	{
		LastVideoADEvent = string.Format("{0} {1} {2} {3}", type, action, goods, amount);
	}
}
