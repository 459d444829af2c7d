/// <summary>
/// HUD of the match played by sets for points.
/// </summary>
public class PanelInGamePvPSet : PanelInGamePvP
{
}
