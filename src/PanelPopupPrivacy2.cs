/// <summary>
/// The privacy notice of Korea: the EU notice's answer with its own text.
/// </summary>
public class PanelPopupPrivacy2 : PanelPopupPrivacy1
{
	protected override string Term
	{
		get { return "Privacy_Notice2"; }
	}
}
