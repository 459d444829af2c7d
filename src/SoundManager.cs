using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the background music and the sound effects named in AttachedSoundData, loaded from
/// Resources/Sound/ once each.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
	const string SoundPath = "Sound/";

	AudioSource m_sourceBGM;
	AudioSource m_sourceSE;
	AudioSource m_sourceClip;
	Dictionary<string, AudioClip> m_dicClip = new Dictionary<string, AudioClip>();

	public AudioSource GetSourceBGM
	{
		get { return m_sourceBGM; }
	}

	protected override void OnAwake()
	{
		m_sourceBGM = gameObject.AddComponent<AudioSource>();
		m_sourceBGM.loop = true;
		m_sourceSE = gameObject.AddComponent<AudioSource>();
		m_sourceClip = gameObject.AddComponent<AudioSource>();
	}

	AudioClip GetClip(string clipName)
	{
		AudioClip clip;
		if (m_dicClip.TryGetValue(clipName, out clip) == false)
		{
			clip = Resources.Load(SoundPath + clipName) as AudioClip;
			m_dicClip.Add(clipName, clip);
		}
		return clip;
	}

	public void PlayBGM(string clipName, float volume = 1f)
	{
		m_sourceBGM.volume = volume;

		// The same music already playing goes on without restarting.
		AudioClip clip = GetClip(clipName);
		if (m_sourceBGM.isPlaying && m_sourceBGM.clip == clip)
			return;

		m_sourceBGM.clip = clip;
		m_sourceBGM.Play();
	}

	public void StopBGM()
	{
		m_sourceBGM.Stop();
	}

	public bool IsPlayBGM()
	{
		return m_sourceBGM.isPlaying;
	}

	// Effects overlap one another.
	public void PlaySE(string clipName)
	{
		AudioClip clip = GetClip(clipName);
		if (clip != null)
			m_sourceSE.PlayOneShot(clip);
	}

	// A notice clip replaces the one still playing.
	public void PlayClip(string clipName)
	{
		m_sourceClip.clip = GetClip(clipName);
		m_sourceClip.Play();
	}

	// Every button plays the same click.
	public void PlayBtnSE(GameObject btn = null)
	{
		PlaySE(AttachedSoundData.UI_BUTTON);
	}
}
