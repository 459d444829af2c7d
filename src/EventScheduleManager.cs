/// <summary>
/// Timed events of the lobby. Set up once the tables are loaded.
/// </summary>
public class EventScheduleManager : Singleton<EventScheduleManager>
{
	public bool IsInitialized { get; private set; }

	public void Initialize()
	{
		IsInitialized = true;
	}
}
