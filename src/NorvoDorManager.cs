/// <summary>
/// Reports the steps of a tutorial (its name, step and value) to the analytics.
/// </summary>
public class NorvoDorManager : Singleton<NorvoDorManager>
{
	public void EventTutorial(string name, int step, int value)
	{
		GoogleAnalytics.SendEvent("Tutorial", name, string.Format("{0}:{1}", step, value));
	}
}
