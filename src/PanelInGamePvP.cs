using UnityEngine;

/// <summary>
/// Base of the HUDs of games against another player: the rival's turn banner (with shoot-off) and
/// the emoticons each side sends.
/// </summary>
public class PanelInGamePvP : PanelInGameCommon
{
	const float EMOTICON_TIME = 2f;

	[SerializeField] UIObjectTurnExtend turnPvP;
	[SerializeField] UISprite sprEmoticonMe;
	[SerializeField] UISprite sprEmoticonRival;

	protected override UIObjectTurn Turn
	{
		get { return turnPvP; }
	}

	public void PlayEmoticon(long id, TableHeader.Enum_Emoticon emoticon)
	{
		bool me = id == Singleton<UserManager>.Instance.LocalUser.playerData.SessionID;
		Show(me ? sprEmoticonMe : sprEmoticonRival, emoticon);
	}

	// The AI is always the rival.
	public void PlayAIEmoticon(TableHeader.Enum_Emoticon emoticon)
	{
		Show(sprEmoticonRival, emoticon);
	}

	void Show(UISprite sprite, TableHeader.Enum_Emoticon emoticon)
	{
		sprite.spriteName = "Emoticon_" + emoticon;
		sprite.gameObject.SetActive(true);
		CancelInvoke("HideEmoticons");
		Invoke("HideEmoticons", EMOTICON_TIME);
	}

	void HideEmoticons()
	{
		sprEmoticonMe.gameObject.SetActive(false);
		sprEmoticonRival.gameObject.SetActive(false);
	}
}
