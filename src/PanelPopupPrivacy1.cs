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

	protected virtual string Term
	{
		get { return "Privacy_Notice1"; }
	}

	private void Awake()
	{
		labelMessage.text = I2.Loc.LocalizationManager.GetTermTranslation(Term);
		UIEventListener.Get(btnAgree).onClick = OnClickBtn;
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE();
		Out();
		Singleton<GameObjectNetworkFrame>.Instance.RequestPrivacyPolicyUpdate(AGREED);
	}
}
