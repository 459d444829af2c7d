/// <summary>
/// HUD of single play, stage or saga as SetRule tells it.
/// </summary>
public class PanelInGameStage : PanelInGameCommon
{
}
