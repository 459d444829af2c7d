/*
 * Decides by chance whether the AI opponent shows an emoticon for a game event, picks which one,
 * and gives a reply delay. Each event type has a percent rate, read once from the common config
 * table when the instance is created. GetEmoticon rolls against that event's rate, then picks
 * evenly from a fixed set of emoticon indices for that event, or returns -1. SetEmoticon switches
 * the whole feature off or on, and a user-level emoticon block overrides it.
 */
using UnityEngine;
using System;

/// <summary>
/// Holder grouping a position, a target object, a score index and a shot key; it has no behaviour
/// of its own.
/// </summary>
public class AIShootData
{
	public Vector3 pos;
	public TargetObject target_obj;
	public int score_index;
	public ushort shot_key;
}

public class AIManager : MonoSingleton<AIManager>
{
	public enum AI_EMOTICON_TYPE
	{
		NONE,
		LOW_WIND_AI,
		LOW_WIND_PLAYER,
		HIGH_WIND_AI,
		HIGH_WIND_PLAYER,
		SET_END_AI,
		SET_END_PLAYER,
		SET_END_DRAW,
		RETURN_EMOTICON,
		RESULT_AI,
		RESULT_PLAYER,
	}

	/// <summary>
	/// Each rate is parsed from the Value1 text of its common config row when the instance is
	/// created. The config table must therefore be loaded first, later table changes are not seen,
	/// and a non-integer value makes int.Parse throw.
	/// </summary>
	int  LOW_WIND_AI_RATE = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "LowWindAIRate").Value1);
	int  LOW_WIND_PLAYER_RATE = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "LowWindPlayerRate").Value1);
	int  HIGH_WIND_AI_RATE = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "HighWindAIRate").Value1);
	int  HIGH_WIND_PLAYER_RATE = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "HighWindPlayerRate").Value1);
	int  SET_END_AI_RATE = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "SetEendAIRate").Value1);
	int  SET_END_PLAYER_RATE = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "SetEndPlayerRate").Value1);
	int  SET_END_DRAW_RATE = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "SetEndDrawRate").Value1);
	int  RETURN_EMOTICON = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ReturnEmoticon").Value1);
	int  RESULT_AI = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ResultAI").Value1);
	int  RESULT_PLAYER = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ResultPlayer").Value1);

	/// <summary>
	/// Starts enabled; while false, GetEmoticon returns -1 before rolling any random numbers.
	/// </summary>
	private bool m_bEmoticon = true;

	public void SetEmoticon(bool enabled)
	{
		m_bEmoticon = enabled;
	}

	public int GetEmoticon(AI_EMOTICON_TYPE type)
	{
		// -1 means no emoticon. It is returned when the feature is off, when the user blocked
		// emoticons, when the roll fails, or for NONE, which has no case.
		int emoticon_index = -1;

		if (!m_bEmoticon)
			return emoticon_index;

        if (Singleton<UserManager>.Instance.IsBlockedEmoticon)
            return emoticon_index;

		switch (type)
		{
		case AI_EMOTICON_TYPE.LOW_WIND_AI:
			// Integer Random.Range excludes the top, so the roll is 0 to 99, and <= lets rate+1
			// values pass. A rate of 30 passes on 0..30, a 31 percent chance, and a rate of 0
			// still passes 1 time in 100.
			if (UnityEngine.Random.Range(0, 100) <= LOW_WIND_AI_RATE)
			{
				// Picks one of four equally likely indices: 0, 2, 4 or 5. The player-side cases
				// use other sets, such as 1, 3 or 4.
				int r = UnityEngine.Random.Range(0, 4);
				if (r == 0)			emoticon_index		= 0;
				else if (r == 1)	emoticon_index		= 2;
				else if (r == 2)	emoticon_index		= 4;
				else if (r == 3)	emoticon_index		= 5;
			}
			break;
		case AI_EMOTICON_TYPE.LOW_WIND_PLAYER:
			if (UnityEngine.Random.Range(0, 100) <= LOW_WIND_PLAYER_RATE)
			{
				int r = UnityEngine.Random.Range(0, 3);
				if (r == 0)			emoticon_index		= 1;
				else if (r == 1)	emoticon_index		= 3;
				else if (r == 2)	emoticon_index		= 4;
			}
			break;

		case AI_EMOTICON_TYPE.HIGH_WIND_AI:
			if (UnityEngine.Random.Range(0, 100) <= HIGH_WIND_AI_RATE)
			{
				int r = UnityEngine.Random.Range(0, 4);
				if (r == 0)			emoticon_index		= 0;
				else if (r == 1)	emoticon_index		= 2;
				else if (r == 2)	emoticon_index		= 4;
				else if (r == 3)	emoticon_index		= 5;
			}
			break;
		case AI_EMOTICON_TYPE.HIGH_WIND_PLAYER:
			if (UnityEngine.Random.Range(0, 100) <= HIGH_WIND_PLAYER_RATE)
			{
				int r = UnityEngine.Random.Range(0, 4);
				if (r == 0)			emoticon_index		= 1;
				else if (r == 1)	emoticon_index		= 2;
				else if (r == 2)	emoticon_index		= 3;
				else if (r == 3)	emoticon_index		= 4;
			}
			break;

		case AI_EMOTICON_TYPE.SET_END_AI:
			if (UnityEngine.Random.Range(0, 100) <= SET_END_AI_RATE)
			{
				int r = UnityEngine.Random.Range(0, 4);
				if (r == 0)			emoticon_index		= 0;
				else if (r == 1)	emoticon_index		= 2;
				else if (r == 2)	emoticon_index		= 4;
				else if (r == 3)	emoticon_index		= 5;
			}
			break;
		case AI_EMOTICON_TYPE.SET_END_PLAYER:
			if (UnityEngine.Random.Range(0, 100) <= SET_END_PLAYER_RATE)
			{
				int r = UnityEngine.Random.Range(0, 3);
				if (r == 0)			emoticon_index		= 1;
				else if (r == 1)	emoticon_index		= 3;
				else if (r == 2)	emoticon_index		= 4;
			}
			break;

		case AI_EMOTICON_TYPE.SET_END_DRAW:
			if (UnityEngine.Random.Range(0, 100) <= SET_END_DRAW_RATE)
			{
				// The draw and return cases can pick any of the six indices 0 to 5, each with a
				// one in six chance.
				int r = UnityEngine.Random.Range(0, 6);
				if (r == 0)			emoticon_index		= 0;
				else if (r == 1)	emoticon_index		= 1;
				else if (r == 2)	emoticon_index		= 2;
				else if (r == 3)	emoticon_index		= 3;
				else if (r == 4)	emoticon_index		= 4;
				else if (r == 5)	emoticon_index		= 5;
			}
			break;

		case AI_EMOTICON_TYPE.RETURN_EMOTICON:
			if (UnityEngine.Random.Range(0, 100) <= RETURN_EMOTICON)
			{
				int r = UnityEngine.Random.Range(0, 6);
				if (r == 0)			emoticon_index		= 0;
				else if (r == 1)	emoticon_index		= 1;
				else if (r == 2)	emoticon_index		= 2;
				else if (r == 3)	emoticon_index		= 3;
				else if (r == 4)	emoticon_index		= 4;
				else if (r == 5)	emoticon_index		= 5;
			}
			break;

		case AI_EMOTICON_TYPE.RESULT_AI:
			if (UnityEngine.Random.Range(0, 100) <= RESULT_AI)
			{
				int r = UnityEngine.Random.Range(0, 4);
				if (r == 0)			emoticon_index		= 0;
				else if (r == 1)	emoticon_index		= 1;
				else if (r == 2)	emoticon_index		= 4;
				else if (r == 3)	emoticon_index		= 5;
			}
			break;
		case AI_EMOTICON_TYPE.RESULT_PLAYER:
			if (UnityEngine.Random.Range(0, 100) <= RESULT_PLAYER)
			{
				int r = UnityEngine.Random.Range(0, 4);
				if (r == 0)			emoticon_index		= 1;
				else if (r == 1)	emoticon_index		= 3;
				else if (r == 2)	emoticon_index		= 4;
				else if (r == 3)	emoticon_index		= 5;
			}
			break;
		}

		return emoticon_index;
	}

	/// <summary>
	/// Float Random.Range includes both ends, so the delay is any value from 1 to 3 seconds.
	/// </summary>
	public float GetDelayTime()
	{
		return UnityEngine.Random.Range(1f, 3f);
	}
}
