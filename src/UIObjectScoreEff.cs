/*
 * Shows a score effect with either a numeric score label or an x10 indicator, plus an optional
 * sub-score label holding a shoot-off distance. Each Activate overload sets which of these objects
 * are visible and what text they carry, then hands on to the matching base overload. Clear hides
 * every one of these objects and empties the sub-score text before the base reset runs.
 */
using UnityEngine;

public class UIObjectScoreEff : UIObjectOnOffEff
{
	[SerializeField]
	private UILabel labelScore;

	[SerializeField]
	private GameObject objScoreLabel;

	[SerializeField]
	private GameObject objScoreX10;

	[SerializeField]
	private UILabel labelSubScore;

	[SerializeField]
	private GameObject objSubScore;

	public override void Activate(int score)
	{
		if (this.labelScore != null)
		{
			this.labelScore.text = score.ToString();
		}
		if (this.labelSubScore != null)
		{
			this.labelSubScore.text = string.Empty;
		}
		if (this.objSubScore != null)
		{
			this.objSubScore.SetActive(false);
		}
		base.Activate(score);
	}

	public override void Activate(string name, int score)
	{
		// Unlike the int-only overload, this one uses objScoreLabel and objScoreX10 without null
		// checks, so both must be assigned in the scene.
		this.objScoreLabel.SetActive(true);
		this.objScoreX10.SetActive(false);
		if (this.labelScore != null)
		{
			this.labelScore.text = score.ToString();
		}
		if (this.labelSubScore != null)
		{
			this.labelSubScore.text = string.Empty;
		}
		if (this.objSubScore != null)
		{
			this.objSubScore.SetActive(false);
		}
		base.Activate(name, score);
	}

	public override void Activate(string name)
	{
		this.objScoreLabel.SetActive(false);
		this.objScoreX10.SetActive(true);
		if (this.objSubScore != null)
		{
			this.objSubScore.SetActive(false);
		}
		base.Activate(name);
	}

	public override void Activate(string name, int score, ushort data, bool is_x10)
	{
		if (is_x10)
		{
			this.objScoreLabel.SetActive(false);
			this.objScoreX10.SetActive(true);
		}
		else
		{
			this.objScoreLabel.SetActive(true);
			this.objScoreX10.SetActive(false);
			if (this.labelScore != null)
			{
				this.labelScore.text = score.ToString();
			}
		}
		if (this.labelSubScore != null)
		{
			// ushort.MaxValue marks "no distance" and shows "-"; any other value, e.g. 0, goes
			// through CommonDefines.GetShootoffDistance and prints with two decimals.
			if (data != ushort.MaxValue)
			{
				this.labelSubScore.text = $"{CommonDefines.GetShootoffDistance(data):F2}";
			}
			else
			{
				this.labelSubScore.text = "-";
			}
		}
		if (this.objSubScore != null)
		{
			// Turning the object off and then on restarts it even if it was already active, so its
			// enable handling runs again on every activation.
			this.objSubScore.SetActive(false);
			this.objSubScore.SetActive(true);
		}
		base.Activate(name, score, data, is_x10);
	}

	public override void Clear()
	{
		if (this.objScoreLabel != null)
		{
			this.objScoreLabel.SetActive(false);
		}
		if (this.objScoreX10 != null)
		{
			this.objScoreX10.SetActive(false);
		}
		if (this.objSubScore != null)
		{
			this.objSubScore.SetActive(false);
		}
		if (this.labelSubScore != null)
		{
			this.labelSubScore.text = string.Empty;
		}
		base.Clear();
	}

	private void AnimEvent()
	{
	}
}
