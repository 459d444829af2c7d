using System;
using System.IO;
using GameServerStandIn;
using Nettention.Proud;
using NetworkCommon;
using Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Base of the test classes: a fresh engine world with PlayerPrefs in a new temp folder, the server
// stand-in (started on demand), logging in to it, and lookups in a view.
public class TestWorld : IDisposable
{
	protected readonly GameServer m_server = new GameServer();
	protected ServerPlayer m_player;
	protected LobbyPlayer m_lobby;
	private bool m_started;

	public TestWorld()
	{
		Host.Reset();
		UIPopupPanelManager.CloseAll();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	public virtual void Dispose()
	{
		Host.Reset();
		UIPopupPanelManager.CloseAll();
		if (m_started)
			m_server.Stop();
	}

	protected static Player LocalPlayer
	{
		get { return Singleton<UserManager>.Instance.LocalUser.playerData; }
	}

	// The shipped tables, as offline mode loads them.
	protected static void LoadTables()
	{
		bool loaded = false;
		Singleton<VersionManager>.Instance.LoadLocalResourceData(ok => loaded = ok);
		Assert.True(loaded);
	}

	protected void StartServer()
	{
		m_server.Start();
		m_started = true;
	}

	// The start as the example runs it: the server stand-in, no store purchase left from another test
	// (a Facebook login stays in its test's own data folder), and the scenes.
	protected void StartGame()
	{
		BillingStore.Reset();
		InAppManager.Instance.Clear();
		m_server.BuildVersion = VersionValues.BuildVersion;
		StartServer();
		UrlData.ServerUrl = m_server.HttpUrl;
		RegisterScenes();
	}

	protected static void RegisterScenes()
	{
		SceneManager.RegisterBuilder(Scenes.Logo, Scenes.BuildLogo);
		SceneManager.RegisterBuilder("Splash", Scenes.BuildSplash);
		SceneManager.RegisterBuilder("Main", Scenes.BuildMain);
		SceneManager.RegisterBuilder("InGame", Scenes.BuildInGame);
	}

	protected static bool Shown(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && go.activeInHierarchy;
	}

	protected static bool InScene(string name)
	{
		return SceneManager.GetActiveScene().name == name;
	}

	// From the logo scene, as the start loads it.
	protected static void Boot()
	{
		SceneManager.LoadScene(Scenes.Logo);
		Assert.True(Host.RunUntil(() => Shown("btnGuestLogin") && !Shown("objWait")), UIScreen.Print());
	}

	protected static void GuestToMain()
	{
		Boot();
		Assert.True(UIScreen.Click("btnGuestLogin"));
		Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
	}

	// Connects the frames to the game server and authorises as a new player.
	protected void Connect()
	{
		StartServer();
		Singleton<GameObjectNetworkFrame>.Instance.Init();
		Singleton<MatchNetworkFrame>.Instance.Init();
		SessionManager session = MonoSingleton<SessionManager>.Instance;
		bool connected = false;
		session.ConnectGameServer(GameServer.Address, (ushort)m_server.GamePort, () => connected = true, e => { });
		Assert.True(Host.RunUntil(() => connected));
		session.SendMessage(RmiID.RmiID_ToClient_VersionServer_Auth, new Pack_Authorization());
		Assert.True(Host.RunUntil(() => { lock (m_server.Lock) return m_server.Players.Count > 0; }));
		lock (m_server.Lock)
		{
			foreach (ServerPlayer player in m_server.Players.Values)
				m_player = player;
			m_lobby = m_server.GetLobby(m_player);
		}
	}

	// Front-server registration: the records go out together, the gift list follows them.
	protected void Regist()
	{
		LocalPlayer.ID = 0;
		MonoSingleton<SessionManager>.Instance.SendMessage(RmiID.RmiID_ToClient_FrontServerRegist, new Pack_FrontServerRegist { playerID = m_player.Id, guid = m_player.InstantKey });
		Assert.True(Host.RunUntil(() => LocalPlayer.ID == m_player.DatabaseID));
		Host.RunUntil(() => false, 20);
	}

	protected void Server(Action<LobbyPlayer> change)
	{
		lock (m_server.Lock)
			change(m_lobby);
	}

	protected static T Panel<T>(string name) where T : UIPopupPanel
	{
		return Singleton<PopupUI>.Instance.GetPanel<T>(name);
	}

	protected static T Open<T>(string name) where T : UIPopupPanel
	{
		T panel = Panel<T>(name);
		UIPopupPanelManager.PlayPopup(panel);
		return panel;
	}

	// The owner or an object under it of that name, shown or hidden.
	protected static GameObject Child(Component owner, string name)
	{
		foreach (Transform t in owner.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
				return t.gameObject;
		}
		throw new Exception("no child " + name);
	}

	protected static string Label(Component owner, string name)
	{
		return Child(owner, name).GetComponent<UILabel>().text;
	}

	protected static bool Shown(Component owner, string name)
	{
		return Child(owner, name).activeSelf;
	}

	protected static void Click(Component owner, string name)
	{
		Child(owner, name).SendMessage("OnClick");
	}
}
