using System.Collections.Generic;
using UnityEngine;
using TableHeader;

/// <summary>
/// HUD of the match played by sets for points: besides the rows, the last hit's target with its
/// points and the marker of the set's scores so far.
/// </summary>
public class PanelInGamePvPSet : PanelInGamePvP
{
	[SerializeField] UIObjectTargetScore targetScore;
	[SerializeField] UIObjectScoreMarker scoreMarker;

	readonly List<ushort> m_setScores = new List<ushort>();

	protected override void PlayScore(ScoreUpdateData data)
	{
		if (ShotCount % ShotsPerSet == 0)
			m_setScores.Clear();
		base.PlayScore(data);
		m_setScores.Add((ushort)data.score);
		scoreMarker.SetData(m_setScores);
		TableHeader_PvPStageInfo_New3 stage = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, InGameManager.Instance_noneCreate.MatchInfo.pvpTableID);
		TableHeader_FieldResource field = Singleton<TableManager>.Instance.GetFieldShapeData(stage.FieldDataID);
		targetScore.SetData(field.EmblemIconName, data.score.ToString());
	}
}
