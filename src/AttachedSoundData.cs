/// <summary>
/// Names of the sound clips, loaded from Resources/Sound/.
/// </summary>
public static class AttachedSoundData
{
	public const string BGM_LOBBY = "BGM_LOBBY";
	public const string BGM_LASTSET = "BGM_LASTSET";
	public const string SE_TITLE = "SE_TITLE";
	public const string UI_BUTTON = "UI_BUTTON";
	public const string UI_NOTIFICATION = "UI_NOTIFICATION";
	public const string UI_POPUP = "UI_POPUP";
	public const string UI_RECEIVE = "UI_RECEIVE";
	public const string UI_TURN_IN = "UI_TURN_IN";
}
