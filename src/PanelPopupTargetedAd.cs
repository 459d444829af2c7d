using UnityEngine;

/// <summary>
/// Asks whether ads may be targeted: yes sends privacy policy value 2, no sends 3. The context
/// ("video_ad" or "offerwall") tells the popup that asked which action the answer resumes.
/// </summary>
public class PanelPopupTargetedAd : UIPopupPanel
{
	private const short CONSENT = 2;
	private const short REFUSED = 3;

	[SerializeField]
	private UILabel labelMessage;
	[SerializeField]
	private GameObject btnYes;
	[SerializeField]
	private GameObject btnNo;

	private void Awake()
	{
		labelMessage.text = I2.Loc.LocalizationManager.GetTermTranslation("Privacy_TargetedAd");
		UIEventListener.Get(btnYes).onClick = OnClickBtn;
		UIEventListener.Get(btnNo).onClick = OnClickBtn;
	}

	public void SetPopupContext(string context)
	{
		Singleton<GlobalData>.Instance.show_policy_type = context == "offerwall" ? GlobalData.ShowPolicyType.Offerwall : GlobalData.ShowPolicyType.Ad;
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE();
		Out();
		Singleton<GameObjectNetworkFrame>.Instance.RequestPrivacyPolicyUpdate(btn == btnYes ? CONSENT : REFUSED);
	}
}
