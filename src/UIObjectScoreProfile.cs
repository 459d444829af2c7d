/*
 * Shows per-round scores and a total, with a cursor object moved along x to the active round.
 * Awake blanks the round labels and records the cursor's starting local position. ActivateRound
 * offsets that start by set_count times CursorWidth, and UpdateScore writes one round and the
 * total.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIObjectScoreProfile : MonoBehaviour
{
	[SerializeField]
	private UILabel labellTotalScore;

	[SerializeField]
	private UILabel[] labelScores;

	[SerializeField]
	private GameObject objActive;

	private Player m_activatedPlayer;

	private Vector3 m_initCursorPos;

	public float CursorWidth = 40f;

	private void Awake()
	{
		for (int i = 0; i < this.labelScores.Length; i++)
		{
			this.labelScores[i].text = string.Empty;
		}
		this.m_initCursorPos = this.objActive.transform.localPosition;
	}

	public void Load(Player data, int max_round)
	{
		this.labellTotalScore.text = "0";
		// Blanks labels from index max_round-1 onward; e.g. max_round 3 clears index 2 and up and
		// leaves indices 0 and 1 as they are.
		for (int i = max_round - 1; i < this.labelScores.Length; i++)
		{
			this.labelScores[i].text = string.Empty;
		}
	}

	public void Clear()
	{
		this.labellTotalScore.text = string.Empty;
		for (int i = 0; i < this.labelScores.Length; i++)
		{
			this.labelScores[i].text = string.Empty;
		}
		this.objActive.SetActive(false);
	}

	public void ActivateRound(byte set_count, int round_score)
	{
		this.labelScores[set_count].text = round_score.ToString();
		Vector3 localPosition = this.objActive.transform.localPosition;
		// E.g. set_count 2 with a CursorWidth of 40 puts the cursor 80 units right of its start.
		localPosition.x = this.m_initCursorPos.x + set_count * this.CursorWidth;
		this.objActive.transform.localPosition = localPosition;
		this.objActive.SetActive(true);
	}

	public void InactivateRound()
	{
		this.objActive.SetActive(false);
	}

	public void UpdateScore(byte set_num, int round_score, int total_score)
	{
		// Round numbers past the label array are ignored here, while ActivateRound indexes the
		// array directly.
		if (set_num >= this.labelScores.Length)
		{
			return;
		}
		this.labelScores[set_num].text = round_score.ToString();
		this.labellTotalScore.text = total_score.ToString();
	}
}
