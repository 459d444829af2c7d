/*
 * Null-tolerant extensions for legacy Animation components. SafePlay resolves a state name,
 * falling back to the default clip, and plays it through ResetPlay. ResetPlay rewinds, samples the
 * first frame, stops, and plays again. Reset does the same but leaves the clip stopped.
 * KeepEndFrame poses the default clip at its last frame.
 */
using UnityEngine;
using System.Collections;

public static class AniUtility
{
	public static float SafePlay(this Animation anictrl, string ani_name)
	{
		if (anictrl == null)
			return 0f;

		// If no state is named ani_name, the default clip's name is used; with neither, SafePlay
		// plays nothing and returns 0.
		string clip_name = null;
		if (anictrl.clip != null)
			clip_name = anictrl.clip.name;

		System.Collections.IEnumerator iter = anictrl.GetEnumerator();
		while (iter.MoveNext())
		{
			AnimationState anistate = (AnimationState)iter.Current;
			if (anistate.name == ani_name)
			{
				clip_name = ani_name;
				break;
			}
		}

		if (string.IsNullOrEmpty(clip_name))
			return 0f;

		anictrl.ResetPlay(clip_name);
		// The result is the chosen state's length in seconds, for example 1.5 for a 1.5-second
		// clip.
		return anictrl[clip_name].length;
	}

	public static void SafeStop(this Animation anictrl)
	{
		if (anictrl == null)
			return;

		anictrl.Stop();
	}

	public static string GetPlayingAniClipName(this Animation anictrl)
	{
		if (anictrl == null)
			return string.Empty;

		System.Collections.IEnumerator iter = anictrl.GetEnumerator();
		while (iter.MoveNext())
		{
			AnimationState anistate = (AnimationState)iter.Current;
			if (anictrl.IsPlaying(anistate.name))
				return anistate.name;
		}

		return string.Empty;
	}

	public static void Reset(this Animation anictrl)
	{
		if (anictrl == null)
			return;

		anictrl.Rewind();
		anictrl.Play();
		anictrl.Sample();
		anictrl.Stop();
	}

	public static void Reset(this Animation anictrl, string ani_name)
	{
		if (anictrl == null)
			return;

		anictrl.Rewind(ani_name);
		anictrl.Play(ani_name);
		anictrl.Sample();
		anictrl.Stop();
	}

	public static void ResetPlay(this Animation anictrl, string ani_name)
	{
		if (anictrl == null)
			return;

		anictrl.Rewind(ani_name);
		anictrl.Play(ani_name);
		anictrl.Sample();
		anictrl.Stop();
		anictrl.Play(ani_name);
		// The final value is AlwaysAnimate, so the clip keeps animating even while its renderers
		// are off-screen.
		anictrl.cullingType = AnimationCullingType.BasedOnRenderers;
		anictrl.cullingType = AnimationCullingType.AlwaysAnimate;
	}

	public static void ResetPlay(this Animation anictrl)
	{
		if (anictrl == null || anictrl.clip == null)
			return;

		string ani_name = anictrl.clip.name;
		if (CommonDefines.IsEmptyString(ani_name))
			return;

		anictrl.ResetPlay(ani_name);
	}

	public static void KeepEndFrame(this Animation anictrl)
	{
		if (anictrl == null || anictrl.clip == null)
			return;

		string ani_name = anictrl.clip.name;
		if (CommonDefines.IsEmptyString(ani_name))
			return;

		// Setting time to the clip length and sampling poses the last frame without playing the
		// clip.
		anictrl[ani_name].time = anictrl[ani_name].length;
		anictrl.Sample();
	}
}
