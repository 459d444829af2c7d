/// <summary>
/// HUD of the tutorial games: the common HUD with the lesson's hint shown.
/// </summary>
public class PanelInGameTutorialNew : PanelInGameCommon
{
	public void TutoMultiTouch()
	{
		ShowHint("Tutorial_MultiTouch");
	}

	public void TutoAimSensitivity()
	{
		ShowHint("Tutorial_AimSensitivity");
	}

	public void TutoControl()
	{
		ShowHint("Tutorial_Control");
	}

	void ShowHint(string term)
	{
		labelNoti.text = I2.Loc.LocalizationManager.GetTermTranslation(term);
		labelNoti.gameObject.SetActive(true);
	}
}
