using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A/B test groups. This build asks no A/B service: a player's group is drawn once and kept in
/// PlayerPrefs, and the results are reported to the server by InitScene.
/// </summary>
public class LibraManager : Singleton<LibraManager>
{
	private const string CHALLENGE_HEART = "ChallengeHeart";
	private const int GROUP_COUNT = 4;

	private Dictionary<string, int> m_results = new Dictionary<string, int>();

	public void InitLibraData()
	{
		string key = "Libra_" + CHALLENGE_HEART;
		if (!PlayerPrefs.HasKey(key))
			PlayerPrefs.SetInt(key, Random.Range(1, GROUP_COUNT + 1));
		m_results[CHALLENGE_HEART] = PlayerPrefs.GetInt(key);
	}

	public Dictionary<string, int> GetResultData()
	{
		return m_results;
	}

	// 0 before InitLibraData.
	public int GetChallengeHeartTestGroup()
	{
		int group;
		return m_results.TryGetValue(CHALLENGE_HEART, out group) ? group : 0;
	}
}
