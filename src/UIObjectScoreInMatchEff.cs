/*
 * Writes the shoot-off distance, or "-" when the value is ushort.MaxValue, into a distance label
 * before the base effect runs; Clear empties that label.
 */
using UnityEngine;

public class UIObjectScoreInMatchEff : UIObjectOnOffEff
{
	[SerializeField]
	private UILabel labelDistance;

	public override void Activate(string name, int score, ushort data, bool is_x10)
	{
		if (this.labelDistance != null)
		{
			if (data != ushort.MaxValue)
			{
				this.labelDistance.text = $"{CommonDefines.GetShootoffDistance(data):F2}";
			}
			else
			{
				this.labelDistance.text = "-";
			}
		}
		base.Activate(name, score, data, is_x10);
	}

	public override void Clear()
	{
		this.labelDistance.text = string.Empty;
		base.Clear();
	}
}
