/// <summary>
/// Category and action names of the analytics events.
/// </summary>
public static class AnalyticsDefine
{
	public enum Category
	{
		User,
	}

	public enum Action
	{
		StartGame,
	}
}
