using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GameServerStandIn;
using NetworkCommon;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: runs the client against the server stand-in on 127.0.0.1 (none with --no-server),
/// prints the screen whenever it changes and clicks the buttons named on standard input. End of
/// input ends it once the screen has settled.
/// </summary>
public static class Program
{
	private const int SETTLE_FRAMES = 300;
	private const int AFTER_INPUT_FRAMES = 3000;
	private const int WAIT_FRAMES = 5000;
	private const int MAX_FRAMES = 200000;
	// A drag moves the touch over this many frames.
	private const int DRAG_FRAMES = 5;
	private static readonly Vector2 TOUCH_START = new Vector2(360f, 640f);

	private static string s_screen = string.Empty;
	private static string s_scene = string.Empty;

	public static int Main(string[] args)
	{
		bool noServer = Array.IndexOf(args, "--no-server") >= 0 || Environment.GetEnvironmentVariable("EXAMPLE_NO_SERVER") == "1";
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example");
		Directory.CreateDirectory(Application.persistentDataPath);

		GameServer server = null;
		if (!noServer)
		{
			server = new GameServer();
			server.BuildVersion = VersionValues.BuildVersion;
			// The Facebook stand-in's friends who play: Ann online, Ben away.
			server.SocialPlayers["900101"] = new SocialFriendInfo { strFBUserID = "900101", i64UserID = 900101, strNickName = "Ann", i32Level = 3, i64FrontSessionID = 1, strBuildVersion = VersionValues.BuildVersion, i32Revision = int.Parse(VersionValues.ResourceVersion) };
			server.SocialPlayers["900102"] = new SocialFriendInfo { strFBUserID = "900102", i64UserID = 900102, strNickName = "Ben", i32Level = 2, strBuildVersion = VersionValues.BuildVersion, i32Revision = int.Parse(VersionValues.ResourceVersion) };
			server.Start();
			UrlData.ServerUrl = server.HttpUrl;
		}
		else
			UrlData.ServerUrl = "http://127.0.0.1:9/";

		SceneManager.RegisterBuilder(Scenes.Logo, Scenes.BuildLogo);
		SceneManager.RegisterBuilder(CommonDefines.Scenes.Splash.ToString(), Scenes.BuildSplash);
		SceneManager.RegisterBuilder(CommonDefines.Scenes.Main.ToString(), Scenes.BuildMain);
		SceneManager.RegisterBuilder(CommonDefines.Scenes.InGame.ToString(), Scenes.BuildInGame);
		SceneManager.LoadScene(Scenes.Logo);

		BlockingCollection<string> input = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				input.Add(line.Trim());
			input.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		string pending = null;
		int waited = 0;
		int unchanged = 0;
		int afterInput = 0;
		// The touches of the frames to come, one frame each.
		Queue<Touch[]> touches = new Queue<Touch[]>();
		Vector2 touchPos = TOUCH_START;
		for (int frame = 0; frame < MAX_FRAMES && !Application.HasQuit; ++frame)
		{
			if (touches.Count > 0)
				Input.SetTouches(touches.Dequeue());
			Host.Step();
			Thread.Sleep(1);
			unchanged = PrintIfChanged() ? 0 : unchanged + 1;

			if (pending == null && input.TryTake(out pending) && pending.Length == 0)
				pending = null;
			// The device's network going and coming back.
			if (pending == "network off" || pending == "network on")
			{
				Application.internetReachability = pending == "network off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				Console.WriteLine("> " + pending);
				pending = null;
				unchanged = 0;
			}
			// A drag waits for the game to take touches (the player's shot), then moves the touch and
			// holds it; a release lifts it.
			string[] words = pending != null ? pending.Split(' ') : new string[0];
			if (words.Length == 3 && words[0] == "drag" && DragProcessor.IsActivated && touches.Count == 0)
			{
				Vector2 delta = new Vector2(float.Parse(words[1]), float.Parse(words[2])) / DRAG_FRAMES;
				touchPos = TOUCH_START;
				touches.Enqueue(new[] { new Touch { position = touchPos, phase = TouchPhase.Began } });
				for (int i = 0; i < DRAG_FRAMES; ++i)
				{
					touchPos += delta;
					touches.Enqueue(new[] { new Touch { position = touchPos, deltaPosition = delta, phase = TouchPhase.Moved } });
				}
				touches.Enqueue(new[] { new Touch { position = touchPos, phase = TouchPhase.Stationary } });
				Console.WriteLine("> " + pending);
				pending = null;
			}
			else if (pending == "release" && touches.Count == 0)
			{
				touches.Enqueue(new[] { new Touch { position = touchPos, phase = TouchPhase.Ended } });
				touches.Enqueue(new Touch[0]);
				Console.WriteLine("> " + pending);
				pending = null;
			}
			else if (pending == "tap" && touches.Count == 0)
			{
				// A touch of the screen away from any button.
				Console.WriteLine(UIScreen.Tap() ? "> tap" : "> tap: nothing takes it");
				pending = null;
			}
			else if (pending != null && words[0] != "drag" && pending != "release" && pending != "tap")
			{
				// A button not shown yet is waited for, as a player waits for it.
				if (UIScreen.Click(pending))
				{
					Console.WriteLine("> " + pending);
					pending = null;
					waited = 0;
				}
				else if (++waited > WAIT_FRAMES)
				{
					Console.WriteLine("> " + pending + ": no such button");
					pending = null;
					waited = 0;
				}
			}
			else if (pending == null && input.IsCompleted && (unchanged >= SETTLE_FRAMES || ++afterInput >= AFTER_INPUT_FRAMES))
				break;
		}
		if (Application.HasQuit)
			Console.WriteLine("(the application quit)");

		// Saved as the engine does when the application ends.
		PlayerPrefs.Save();
		if (server != null)
			server.Stop();
		return 0;
	}

	private static bool PrintIfChanged()
	{
		string scene = SceneManager.GetActiveScene().name;
		string screen = UIScreen.Print();
		if (scene == s_scene && screen == s_screen)
			return false;
		if (scene != s_scene)
			Console.WriteLine("== scene " + scene + " ==");
		if (screen != s_screen)
			Console.WriteLine(screen);
		s_scene = scene;
		s_screen = screen;
		return true;
	}
}
