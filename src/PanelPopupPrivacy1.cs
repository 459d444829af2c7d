using UnityEngine;

/// <summary>
/// The privacy notice of EU countries. Agreeing sends privacy policy value 1; the targeted-ad
/// question follows.
/// </summary>
public class PanelPopupPrivacy1 : UIPopupPanel
{
	private const short AGREED = 1;

	[SerializeField]
	private UILabel labelMessage;
	[SerializeField]
	private GameObject btnAgree;

	private void Awake()
	{
		labelMessage.text = I2.Loc.LocalizationManager.GetTermTranslation("Privacy_Notice1");
		UIEventListener.Get(btnAgree).onClick = OnClickBtn;
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE();
		Out();
		Singleton<GameObjectNetworkFrame>.Instance.RequestPrivacyPolicyUpdate(AGREED);
	}
}
