/// <summary>
/// The saga (challenge) stamina kept on the device: the hearts, when recovery started (UTC ticks,
/// 0 when full) and when it was saved (UTC ticks).
/// </summary>
public class JSONSaga
{
	public int stamina;
	public long recovertime;
	public long time;
}
