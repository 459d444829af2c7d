/*
 * Drives popup panels kept under a root made by Scenes.MakeRoot. PopupUI.GetPanel finds panels by
 * name or loads them, and UIPopupPanelManager plays them either as the scene panel or as stacked
 * popups. The tests check focus, depth, touch blocking, the network banners and the message and
 * item popups, using UIScreen clicks and printed text. Host.Step advances one frame wherever a
 * close takes effect only a frame later.
 */
using UnityEngine;
using Xunit;

public class PopupTests : TestWorld
{
	/// <summary>
	/// Each test gets its own root. Scene panels and loaded panels are parented to it.
	/// </summary>
	private readonly GameObject m_root;

	public PopupTests()
	{
		m_root = Scenes.MakeRoot();
	}

	/// <summary>
	/// The panel is created already under the root, so GetPanel finds it by name. UIPanel is added
	/// because the tests read depth from it.
	/// </summary>
	private UIPopupPanel AddScenePanel(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = m_root.transform;
		go.AddComponent<UIPanel>();
		return go.AddComponent<UIPopupPanel>();
	}

	[Fact]
	public void GetPanelFindsScenePanelAndLoadsMissingOne()
	{
		UIPopupPanel title = AddScenePanel("Title");

		// A panel already under the root is returned as is. PanelPopupMessage is not under the
		// root yet, so it is loaded, parented to the root and left inactive; a second call returns
		// that same instance, and an empty name yields null.
		Assert.Same(title, Singleton<PopupUI>.Instance.GetPanel("Title"));
		PanelPopupMessage msg = Panel<PanelPopupMessage>("PanelPopupMessage");
		Assert.NotNull(msg);
		Assert.Same(m_root.transform, msg.transform.parent);
		Assert.False(msg.gameObject.activeSelf);
		Assert.Same(msg, Singleton<PopupUI>.Instance.GetPanel("PanelPopupMessage"));
		Assert.Null(Singleton<PopupUI>.Instance.GetPanel(""));
	}

	[Fact]
	public void InOutAndOutNowRaiseEventsAndStop()
	{
		UIPopupPanel panel = Singleton<PopupUI>.Instance.GetPanel("PanelPopupMessage");
		int ins = 0, outs = 0, stops = 0;
		panel.eventIn += () => ins++;
		panel.eventOut += () => outs++;
		panel.eventStopPanel += () => stops++;

		panel.In();
		Assert.True(panel.IsIn);
		// With no out animation, the panel stops as it goes out.
		panel.Out();
		Assert.False(panel.IsIn);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(1, stops);

		panel.In();
		panel.OutNow();
		Assert.False(panel.gameObject.activeSelf);
		// ins is 2 from the two In calls. outs is 1 because OutNow raises no eventOut. stops is 2
		// because Out and OutNow both stop the panel.
		Assert.Equal(new[] { 2, 1, 2 }, new[] { ins, outs, stops });

		// Out on a stopped panel leaves no out state to the next In.
		panel.Out();
		panel.In();
		Assert.True(panel.IsStopAnimation);
	}

	[Fact]
	public void ClosingTopPopupGivesFocusBack()
	{
		UIPopupPanel title = AddScenePanel("Title");
		UIPopupPanel msg = Singleton<PopupUI>.Instance.GetPanel("PanelPopupMessage");
		UIPopupPanel item = Singleton<PopupUI>.Instance.GetPanel("PanelPopupGetItem");

		// Play sets the scene panel. Each PlayPopup stacks above the one before, takes focus from
		// those below and gets a higher depth.
		UIPopupPanelManager.Play(title);
		UIPopupPanelManager.PlayPopup(msg);
		UIPopupPanelManager.PlayPopup(item);
		Assert.False(title.IsFocus);
		Assert.False(msg.IsFocus);
		Assert.True(item.GetComponent<UIPanel>().depth > msg.GetComponent<UIPanel>().depth);

		// After Out, focus returns to the popup below only after one frame. OutNow hands focus
		// back to title at once.
		item.Out();
		Host.Step();
		Assert.True(msg.IsFocus);
		Assert.False(title.IsFocus);
		msg.OutNow();
		Assert.True(title.IsFocus);

		// PlayTopPopup with 2 keeps msg above item, even though item is played later.
		UIPopupPanelManager.PlayTopPopup(msg, 2);
		UIPopupPanelManager.PlayPopup(item);
		Assert.True(msg.GetComponent<UIPanel>().depth > item.GetComponent<UIPanel>().depth);
	}

	[Fact]
	public void TouchBlockStaysWhileAnyReasonIsSet()
	{
		UIPopupPanel title = AddScenePanel("Title");
		UIPopupPanelManager.Play(title);
		GameObject button = new GameObject("btnOK");
		button.transform.parent = title.transform;
		int clicks = 0;
		UIEventListener.Get(button).onClick = go => clicks++;
		PopupUI popupUI = Singleton<PopupUI>.Instance;
		// Two reasons are set. The loading panel stays in until both are stopped.
		popupUI.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		popupUI.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.CONNECTION);
		UIPopupPanel loading = popupUI.GetPanel("PanelLoading");
		Assert.True(loading.IsIn);
		// The block takes the touches of the panels beneath it.
		Assert.False(UIScreen.Click("btnOK"));

		popupUI.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		Assert.True(loading.IsIn);
		popupUI.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.CONNECTION);
		Assert.False(loading.IsIn);
		// Once the block is down, the click reaches btnOK and is counted once.
		Assert.True(UIScreen.Click("btnOK"));
		Assert.Equal(1, clicks);

		// With no reason left, restoring shows nothing.
		popupUI.RestoreTouchDefence();
		Assert.False(loading.IsIn);
	}

	[Fact]
	public void OfflineShowsBannerAndOnlineHidesIt()
	{
		Singleton<PopupUI>.Instance.NetworkOffline();
		PanelPopupFloating banner = Panel<PanelPopupFloating>("PanelPopUpFloating");
		GameObject anim = banner.GetComponentInChildren<Animation>(true).gameObject;
		Assert.True(banner.IsIn);
		Assert.True(anim.activeSelf);

		Singleton<PopupUI>.Instance.NetworkOnline();
		Assert.True(banner.IsIn);
		Assert.False(anim.activeSelf);

		// The banner already in is replayed, not opened again.
		Singleton<PopupUI>.Instance.NetworkOffline();
		Assert.True(anim.activeSelf);
		// The in-game banner stays out. NetworkOffline only uses PanelPopUpFloating.
		Assert.False(Singleton<PopupUI>.Instance.GetPanel("PanelPopUpfloatingIngame").IsIn);
	}

	[Fact]
	public void MessageButtonsRunTheirCallbackOnClose()
	{
		PanelPopupMessage msg = Panel<PanelPopupMessage>("PanelPopupMessage");
		int ok = 0, cancel = 0;
		// The OK type hides btnCancel, so clicking it returns false. The OK callback runs only
		// after the close, one Host.Step after the click.
		msg.SetData(CommonDefines.MessageType.OK, "Body text", () => ok++);
		UIPopupPanelManager.PlayPopup(msg);
		Assert.Contains("Body text", UIScreen.Print());
		Assert.False(UIScreen.Click("btnCancel"));

		Assert.True(UIScreen.Click("btnOK"));
		Host.Step();
		Assert.Equal(1, ok);
		Assert.False(msg.IsIn);

		// The OKCANCEL overload also takes a title. Cancel runs its own callback and leaves ok at
		// 1.
		msg.SetData(CommonDefines.MessageType.OKCANCEL, "Title", "Sure?", () => ok++, () => cancel++);
		UIPopupPanelManager.PlayPopup(msg);
		Assert.True(UIScreen.Click("btnCancel"));
		Host.Step();
		Assert.Equal(new[] { 1, 1 }, new[] { ok, cancel });
	}

	[Fact]
	public void GetItemShowsWhatItIsGiven()
	{
		PanelPopupGetItem popup = Panel<PanelPopupGetItem>("PanelPopupGetItem");
		// Chip with 1500 is expected to print as Chips and x1,500, with a thousands separator.
		popup.SetData(CommonDefines.EPlayerStat.Chip, 1500);
		popup.SetTitle("Reward");
		UIPopupPanelManager.PlayPopup(popup);

		string screen = UIScreen.Print();
		Assert.Contains("Reward", screen);
		Assert.Contains("Chips", screen);
		Assert.Contains("x1,500", screen);

		Assert.True(UIScreen.Click("btnClose"));
		Host.Step();
		Assert.False(popup.IsIn);
	}
}
