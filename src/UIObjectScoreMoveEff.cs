/*
 * Plays a score pop-up effect and can fly a sprite from that effect toward a destination. Each
 * Play variant first ends any effect still in flight (Clear plus the end callback). It then picks
 * the effect by score index or the time-out case, sets the sprite name from that index and records
 * the chosen transform as the flight start. Only PlayNoEffect calls OnEventUpdateScore, which
 * starts Move when the destination isn't the zero vector. Move lerps position and shrinks scale
 * over 0.1 seconds, then hides the sprite and invokes the callback given to Init.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIObjectScoreMoveEff : MonoBehaviour
{
	[SerializeField]
	private UISprite sprScoreEff;

	[SerializeField]
	private Transform transScoreEff;

	/// <summary>
	/// The Play methods index this array directly by score, so it needs an entry for every score
	/// passed in; PlayNoEffect uses the last entry for the x10 case.
	/// </summary>
	[SerializeField]
	private UIObjectOnOffEff[] scoreEff;

	[SerializeField]
	private UIObjectOnOffEff timeOutEff;

	[SerializeField]
	private UIObjectScoreEff comboEff;

	/// <summary>
	/// PlayCombo picks an entry by combo count: index 4 for five or more, 3 for four, 2 for three,
	/// 1 for two, and 0 only for a score of 10 with the x10 argument.
	/// </summary>
	private string[] SOUND_NAME = new string[]
	{
		"CountNumGreat",
		"CountNumPerfect",
		"CountNumAwesome",
		"CountNumFantastic",
		"CountNumunbelievable"
	};

	/// <summary>
	/// Non-null while an effect is in flight; every Play entry point checks it and ends the
	/// previous effect first.
	/// </summary>
	private Transform m_transTargetScore;

	private Action m_eventEnd;

	/// <summary>
	/// The zero vector stands for "no destination", and OnEventUpdateScore starts no movement for
	/// it.
	/// </summary>
	private Vector3 m_targetPos;

	public void Clear()
	{
		for (int i = 0; i < this.scoreEff.Length; i++)
		{
			this.scoreEff[i].Clear();
		}
		this.sprScoreEff.gameObject.SetActive(false);
		this.m_transTargetScore = null;
		// StopCoroutine by name only stops coroutines that were started by name, which matches how
		// Move is started.
		base.StopCoroutine("Move");
	}

	public void Init(Action eventEnd)
	{
		this.m_eventEnd = eventEnd;
	}

	public void Play(int score, CommonDefines.ScoreUpdateArgument arg, Vector3 dest, string name)
	{
		// Ending the previous effect here fires its end callback once before the new effect
		// begins.
		if (this.m_transTargetScore != null)
		{
			this.Clear();
			Utility.SafeInvoke(this.m_eventEnd);
		}
		this.m_targetPos = dest;
		int scoreIndex = 0;
		// A time-out uses index 0 for the sprite and the flight start, but activates timeOutEff
		// instead of a score effect.
		if (arg == CommonDefines.ScoreUpdateArgument.TimeOut)
		{
			scoreIndex = 0;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
			this.timeOutEff.Activate(name);
		}
		else
		{
			scoreIndex = score;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
			this.scoreEff[scoreIndex].Activate(name);
		}
		this.m_transTargetScore = this.scoreEff[scoreIndex].transform;
	}

	public void Play(int score, CommonDefines.ScoreUpdateArgument arg, string name, ushort data)
	{
		if (this.m_transTargetScore != null)
		{
			this.Clear();
			Utility.SafeInvoke(this.m_eventEnd);
		}
		// Setting the target to the zero vector means no flight can start after this variant.
		this.m_targetPos = default(Vector3);
		int scoreIndex = 0;
		if (arg == CommonDefines.ScoreUpdateArgument.TimeOut)
		{
			this.timeOutEff.Activate(0);
			scoreIndex = 0;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
		}
		else
		{
			scoreIndex = score;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
		}
		// The x10 flag comes from arg, so a time-out still activates scoreEff[0] with is_x10 set
		// to false.
		this.scoreEff[scoreIndex].Activate(name, score, data, arg == CommonDefines.ScoreUpdateArgument.X10);
		this.m_transTargetScore = this.scoreEff[scoreIndex].transform;
	}

	public void Play(int score, CommonDefines.ScoreUpdateArgument arg, Vector3 dest)
	{
		if (this.m_transTargetScore != null)
		{
			this.Clear();
			Utility.SafeInvoke(this.m_eventEnd);
		}
		this.m_targetPos = dest;
		int scoreIndex = 0;
		if (arg == CommonDefines.ScoreUpdateArgument.TimeOut)
		{
			this.timeOutEff.Activate(0);
			scoreIndex = 0;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
		}
		else
		{
			scoreIndex = score;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
		}
		this.scoreEff[scoreIndex].Activate(0);
		this.m_transTargetScore = this.scoreEff[scoreIndex].transform;
	}

	public void PlayCombo(int score, int combo, CommonDefines.ScoreUpdateArgument arg, Vector3 dest)
	{
		if (this.m_transTargetScore != null)
		{
			this.Clear();
			Utility.SafeInvoke(this.m_eventEnd);
		}
		this.m_targetPos = dest;
		if (arg == CommonDefines.ScoreUpdateArgument.TimeOut)
		{
			this.sprScoreEff.spriteName = "IngameNum0";
		}
		else if (arg == CommonDefines.ScoreUpdateArgument.X10)
		{
			this.sprScoreEff.spriteName = "IngameNum10";
		}
		else
		{
			this.sprScoreEff.spriteName = $"IngameNum{score}";
		}
		// Branches are checked from the highest combo down. With a combo below 2 and no score-10
		// x10 case, comboEff isn't activated, yet it still becomes the flight start.
		if (combo >= 5)
		{
			this.comboEff.Activate(this.SOUND_NAME[4], score);
		}
		else if (combo == 4)
		{
			this.comboEff.Activate(this.SOUND_NAME[3], score);
		}
		else if (combo == 3)
		{
			this.comboEff.Activate(this.SOUND_NAME[2], score);
		}
		else if (combo == 2)
		{
			this.comboEff.Activate(this.SOUND_NAME[1], score);
		}
		else if (score == 10 && arg == CommonDefines.ScoreUpdateArgument.X10)
		{
			this.comboEff.Activate(this.SOUND_NAME[0]);
		}
		this.m_transTargetScore = this.comboEff.transform;
	}

	public void PlayCombo(int score, int combo, CommonDefines.ScoreUpdateArgument arg, Vector3 dest, ushort data)
	{
		if (this.m_transTargetScore != null)
		{
			this.Clear();
			Utility.SafeInvoke(this.m_eventEnd);
		}
		this.m_targetPos = dest;
		if (arg == CommonDefines.ScoreUpdateArgument.TimeOut)
		{
			this.sprScoreEff.spriteName = "IngameNum0";
		}
		else if (arg == CommonDefines.ScoreUpdateArgument.X10)
		{
			this.sprScoreEff.spriteName = "IngameNum10";
		}
		else
		{
			this.sprScoreEff.spriteName = $"IngameNum{score}";
		}
		if (combo >= 5)
		{
			this.comboEff.Activate(this.SOUND_NAME[4], score, data, arg == CommonDefines.ScoreUpdateArgument.X10);
		}
		else if (combo == 4)
		{
			this.comboEff.Activate(this.SOUND_NAME[3], score, data, arg == CommonDefines.ScoreUpdateArgument.X10);
		}
		else if (combo == 3)
		{
			this.comboEff.Activate(this.SOUND_NAME[2], score, data, arg == CommonDefines.ScoreUpdateArgument.X10);
		}
		else if (combo == 2)
		{
			this.comboEff.Activate(this.SOUND_NAME[1], score, data, arg == CommonDefines.ScoreUpdateArgument.X10);
		}
		else if (score == 10 && arg == CommonDefines.ScoreUpdateArgument.X10)
		{
			this.comboEff.Activate(this.SOUND_NAME[0], score, data, arg == CommonDefines.ScoreUpdateArgument.X10);
		}
		this.m_transTargetScore = this.comboEff.transform;
	}

	public void PlayNoEffect(int score, CommonDefines.ScoreUpdateArgument arg, Vector3 dest)
	{
		if (this.m_transTargetScore != null)
		{
			this.Clear();
			Utility.SafeInvoke(this.m_eventEnd);
		}
		this.m_targetPos = dest;
		int scoreIndex = 0;
		switch (arg)
		{
		case CommonDefines.ScoreUpdateArgument.TimeOut:
			this.timeOutEff.Activate(0);
			scoreIndex = 0;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
			break;
		case CommonDefines.ScoreUpdateArgument.X10:
			// For x10 the last effect is the flight start; e.g. with 11 effects, index 10 pairs
			// with the sprite "IngameNum10".
			scoreIndex = this.scoreEff.Length - 1;
			this.sprScoreEff.spriteName = "IngameNum10";
			break;
		default:
			scoreIndex = score;
			this.sprScoreEff.spriteName = $"IngameNum{scoreIndex}";
			break;
		}
		this.m_transTargetScore = this.scoreEff[scoreIndex].transform;
		this.OnEventUpdateScore();
	}

	private void OnEventUpdateScore()
	{
		// Unity compares Vector3 values approximately, so a destination very close to the origin
		// also counts as none.
		if (this.m_targetPos != default(Vector3))
		{
			// Stopping before starting keeps a restart from leaving two Move coroutines driving
			// the same transform.
			base.StopCoroutine("Move");
			base.StartCoroutine("Move");
		}
	}

	private IEnumerator Move()
	{
		// With no start transform, the sprite is hidden and the callback fires at once, with no
		// movement.
		if (this.m_transTargetScore == null)
		{
			this.sprScoreEff.gameObject.SetActive(false);
			Utility.SafeInvoke(this.m_eventEnd);
		}
		else
		{
			Vector3 _start_pos = this.m_transTargetScore.position;
			this.sprScoreEff.gameObject.SetActive(true);
			// Timing uses the wall clock (DateTime), so the flight's speed doesn't depend on
			// Time.timeScale.
			DateTime _start_time = DateTime.Now;
			while (true)
			{
				// The rate is elapsed seconds times 10, so the flight lasts 0.1 s. E.g. after 0.05
				// s the rate is 0.5: the sprite is halfway there and its scale is 0.6.
				float _rate = (float)(DateTime.Now - _start_time).TotalSeconds * 10f;
				float _rate_value = Mathf.Min(1f, _rate);
				Vector3 _pos = _start_pos;
				_pos.x = Mathf.Lerp(_start_pos.x, this.m_targetPos.x, _rate_value);
				_pos.y = Mathf.Lerp(_start_pos.y, this.m_targetPos.y, _rate_value);
				_pos.z = Mathf.Lerp(_start_pos.z, this.m_targetPos.z, _rate_value);
				this.transScoreEff.position = _pos;
				Vector3 _scale = this.transScoreEff.localScale;
				// Only the x and y scale shrink, from 1 to 0.2; z keeps its current value.
				_scale.x = Mathf.Lerp(1f, 0.2f, _rate_value);
				_scale.y = _scale.x;
				this.transScoreEff.localScale = _scale;
				if (_rate >= 1f)
				{
					break;
				}
				yield return null;
			}
			this.sprScoreEff.gameObject.SetActive(false);
			// Cleared before the end callback, so a play chained from it starts clean.
			this.m_transTargetScore = null;
			Utility.SafeInvoke(this.m_eventEnd);
		}
	}
}
