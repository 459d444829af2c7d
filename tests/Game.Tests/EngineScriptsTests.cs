using System.Collections.Generic;
using System.Reflection;
using NetworkCommon;
using UnityEngine;
using Xunit;

public class EngineScriptsTests : TestWorld
{
	public class Runner : MonoBehaviour
	{
	}

	public class Receiver : MonoBehaviour
	{
		public int hits;

		/// <summary>
		/// Private and parameterless, so it is reached only by SendMessage with its name; hits
		/// counts each delivery.
		/// </summary>
		void OnHit()
		{
			hits++;
		}
	}

	[Fact]
	public void BezierAndCatmullFollowTheCurveAndClampT()
	{
		Vector3 a = new Vector3(0, 0, 0), b = new Vector3(1, 2, 0), c = new Vector3(2, 0, 0), d = new Vector3(3, 2, 0);
		Bezier bezier = new Bezier(a, b, c);
		// At t = 0.5 the quadratic curve gives 0.25a + 0.5b + 0.25c = (0 + 0.5 + 0.5, 0 + 1 + 0,
		// 0) = (1, 1, 0), and a t outside 0 to 1 clamps to the end points.
		Assert.Equal(new Vector3(1, 1, 0), bezier.GetPointAtTime(0.5f));
		Assert.Equal(a, bezier.GetPointAtTime(-2f));
		Assert.Equal(c, bezier.GetPointAtTime(5f));

		Catmull catmull = new Catmull(a, b, c, d);
		// The midpoint between b and c matches uniform Catmull-Rom: x = 0.5(2 + 2·0.5 + 0 + 0) =
		// 1.5 and y = 0.5(4 + 0 − 12·0.25 + 8·0.125) = 1.
		Assert.Equal(new Vector3(1.5f, 1f, 0), catmull.GetPointAtTime(0.5f));
		Assert.Equal(b, catmull.GetPointAtTime(-1f));
		Vector3 target = new Vector3(5, 5, 0);
		// Passing a point replaces the end, so t = 1 afterwards also lands on target instead of c.
		Assert.Equal(target, catmull.GetPointAtTime(target, 3f));
		Assert.Equal(target, catmull.GetPointAtTime(1f));
	}

	[Fact]
	public void HitInfoCountsAsUsedOnlyWhenBothFieldsAreCleared()
	{
		HitInfo hit = new HitInfo { targetId = 3, point = 0 };
		Assert.False(hit.IsDataUsed());
		hit.ClearUsedData();
		Assert.True(hit.IsDataUsed());
	}

	[Fact]
	public void AimHelperPresetsChangeSaveLoadAndReset()
	{
		AimHelper aim = AimHelper.Instance;
		Assert.Equal(AimHelper.Type.NEW, aim.type);
		Assert.Equal(0.005f, aim.aimData.xRotValue);
		aim.ChangeType(AimHelper.Type.ORG);
		Assert.Equal(0.009f, aim.aimData.xRotValue);
		Assert.Contains("0.009", PlayerPrefs.GetString("aimInfo"));

		aim.aimData.xRotValue = 0.5f;
		aim.Save();
		// persistentDataPath is carried across Host.Reset so that the fresh AimHelper reads from
		// where Save wrote.
		string path = Application.persistentDataPath;
		Host.Reset();
		Application.persistentDataPath = path;
		AimHelper loaded = AimHelper.Instance;
		Assert.NotSame(aim, loaded);
		loaded.ChangeType(AimHelper.Type.ORG);
		Assert.Equal(0.5f, loaded.aimData.xRotValue);

		// Reset leaves the values in use alone; only the next ChangeType brings back the preset
		// defaults, 0.009 for ORG and a touchTimeMul of 0.1 for NEW.
		loaded.Reset();
		Assert.Equal(0.5f, loaded.aimData.xRotValue);
		loaded.ChangeType(AimHelper.Type.ORG);
		Assert.Equal(0.009f, loaded.aimData.xRotValue);
		loaded.ChangeType(AimHelper.Type.NEW);
		Assert.Equal(0.1f, loaded.aimData.touchTimeMul);
	}

	[Fact]
	public void AniUtilityPlaysAClipAndResetsIt()
	{
		Animation anim = new GameObject("ani").AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "Open", length = 0.5f };
		Assert.Equal(0.5f, anim.SafePlay("Missing"));
		Assert.True(anim.IsPlaying("Open"));
		Assert.Equal("Open", anim.GetPlayingAniClipName());
		anim.AddClip(new AnimationClip { name = "Wide", length = 1f }, "Wide");
		Assert.Equal(1f, anim.SafePlay("Wide"));
		Assert.False(anim.IsPlaying("Open"));
		for (int i = 0; i < 40; i++)
			Host.Step();
		Assert.False(anim.isPlaying);

		anim.Reset("Open");
		Assert.False(anim.isPlaying);
		anim.KeepEndFrame();
		Assert.Equal(0.5f, anim["Open"].time);
		// Called as an extension on a null Animation, SafePlay returns 0 instead of throwing.
		Assert.Equal(0f, ((Animation)null).SafePlay("Open"));
	}

	[Fact]
	public void AnimationPlayIgnoreTimeScaleRunsWhileTimeStands()
	{
		GameObject go = new GameObject("ani");
		Animation anim = go.AddComponent<Animation>();
		anim["Show"].clip.length = 0.5f;
		Runner runner = go.AddComponent<Runner>();
		// With a time scale of 0, only playback that ignores scaled time can advance; Time.time
		// staying 0 shows that the clip ended on unscaled time.
		Time.timeScale = 0f;
		bool done = false;
		runner.StartCoroutine(anim.Play("Show", true, () => done = true));
		Assert.True(anim.IsPlaying("Show"));
		Host.Step();
		Assert.False(done);
		Assert.True(Host.RunUntil(() => done, 30));
		Assert.Equal(0f, Time.time);

		bool called = false;
		// With false the clip follows scaled time, so while time stands still one step neither
		// ends it nor calls back.
		runner.StartCoroutine(anim.Play("Idle", false, () => called = true));
		Host.Step();
		Assert.True(anim.IsPlaying("Idle"));
		Assert.False(called);
		// On scaled time the callback follows the clip's end; with none the clip plays too.
		Time.timeScale = 1f;
		Assert.True(Host.RunUntil(() => called, 60));
		runner.StartCoroutine(anim.Play("Show", false, null));
		Assert.True(anim.IsPlaying("Show"));
	}

	[Fact]
	public void EventTransfersForwardTheirCall()
	{
		GameObject target = new GameObject("target");
		Receiver receiver = target.AddComponent<Receiver>();
		GameObject source = new GameObject("source");
		AnimationEventTransfer single = source.AddComponent<AnimationEventTransfer>();
		single.goDest = target;
		single.strEventFunction = "OnHit";
		source.SendMessage("AnimEvent");
		Assert.Equal(1, receiver.hits);

		AniEventTransfer many = new GameObject("many").AddComponent<AniEventTransfer>();
		// The second target has no OnHit. The count rising by one shows that the send reaches the
		// first target and passes the other without an exception.
		many.goDest = new[] { target, new GameObject("deaf") };
		many.strEventFunction = "OnHit";
		many.SendMessage("AnimEvent");
		Assert.Equal(2, receiver.hits);

		AnimEventTransfer named = new GameObject("named").AddComponent<AnimEventTransfer>();
		named.goDest = target;
		Animation anim = named.gameObject.AddComponent<Animation>();
		// The event's string parameter names the function that OnAnimEvent calls on goDest once
		// playback passes 0.1 seconds within the ten steps.
		anim.clip.AddEvent(new AnimationEvent { functionName = "OnAnimEvent", time = 0.1f, stringParameter = "OnHit" });
		anim.Play();
		for (int i = 0; i < 10; i++)
			Host.Step();
		Assert.Equal(3, receiver.hits);
	}

	[Fact]
	public void ChangeRenderQueueSetsTheObjectAndItsDirectChildren()
	{
		GameObject root = new GameObject("root");
		Renderer rootRenderer = root.AddComponent<Renderer>();
		GameObject child = new GameObject("child");
		child.transform.parent = root.transform;
		Renderer childRenderer = child.AddComponent<Renderer>();
		GameObject grandchild = new GameObject("grandchild");
		grandchild.transform.parent = child.transform;
		Renderer grandRenderer = grandchild.AddComponent<Renderer>();
		new GameObject("bare").transform.parent = root.transform;

		root.AddComponent<ChangeRenderQueue>();
		Host.Step();
		// One step applies 3100 to the root and its direct child, while the grandchild keeps 2000.
		Assert.Equal(3100, rootRenderer.material.renderQueue);
		Assert.Equal(3100, childRenderer.material.renderQueue);
		Assert.Equal(2000, grandRenderer.material.renderQueue);
	}

	[Fact]
	public void ScoreMarkerKeepsACopyOfItsScoresAndClears()
	{
		UIObjectScoreMarker marker = new GameObject("marker").AddComponent<UIObjectScoreMarker>();
		UILabel[] labels = { new GameObject("l0").AddComponent<UILabel>(), new GameObject("l1").AddComponent<UILabel>() };
		typeof(UIObjectScoreMarker).GetField("labelScores", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(marker, labels);

		List<ushort> scores = new List<ushort> { 10, 9, 8 };
		marker.SetData(scores);
		// Adding to the list after SetData leaves the marker's scores unchanged, so the marker
		// keeps a copy.
		scores.Add(7);
		Assert.Equal(new ushort[] { 10, 9, 8 }, marker.GetData());
		Assert.Equal("10", labels[0].text);

		marker.SetData(new List<ushort> { 7 });
		Assert.Equal("7", labels[0].text);
		Assert.Equal("", labels[1].text);

		Transform content = marker.transform.Find("objContent");
		content.localPosition = new Vector3(4, 5, 6);
		content.localScale = Vector3.zero;
		marker.Clear();
		Assert.Empty(marker.GetData());
		Assert.Equal("", labels[0].text);
		Assert.Equal(Vector3.zero, content.localPosition);
		Assert.Equal(Vector3.one, content.localScale);
	}

	[Fact]
	public void LogoSceneKeepsTheFirstRunTimeAndMovesOnOnce()
	{
		int loads = 0;
		UnityEngine.SceneManagement.SceneManager.RegisterBuilder("Splash", () => loads++);
		new GameObject("Logo").AddComponent<GalnevexBiScript>();
		Host.Step(0.1f);
		string first = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.TotalPlayTime);
		Assert.False(string.IsNullOrEmpty(first));
		Assert.Equal(0, loads);

		// By 0.25 seconds plus a step, the logo has loaded Splash once. A second logo loads it
		// again but leaves the stored first run time as it was.
		Host.Step(0.15f);
		Host.Step();
		Assert.Equal(1, loads);
		new GameObject("Logo").AddComponent<GalnevexBiScript>();
		for (int i = 0; i < 20; ++i)
			Host.Step(0.1f);
		Assert.Equal(2, loads);
		Assert.Equal(first, Singleton<LocalData>.Instance.LoadString(LocalData.DataType.TotalPlayTime));
	}
}
