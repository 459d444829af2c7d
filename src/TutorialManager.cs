using UnityEngine;

/// <summary>
/// Which tutorials the player still has to play; a completed one is saved in PlayerPrefs.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
	public enum Type
	{
		Init,
		IngameConsumableItem1,
		IngameConsumableItem2,
	}

	/// <summary>
	/// Set while a tutorial runs, so network warnings and touch blocks stay hidden.
	/// </summary>
	public bool IsSkipNetWarning { get; set; }

	public bool IsNeedPlayTutorial(Type type)
	{
		// The first-run tutorial scene is not part of this build, so Init never needs one.
		if (type == Type.Init)
			return false;
		return PlayerPrefs.GetInt(Key(type), 0) == 0;
	}

	public void CompleteTutorial(Type type)
	{
		PlayerPrefs.SetInt(Key(type), 1);
	}

	private static string Key(Type type)
	{
		return "Tutorial_" + type;
	}
}
