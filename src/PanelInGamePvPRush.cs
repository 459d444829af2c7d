/// <summary>
/// HUD of the shooting race match.
/// </summary>
public class PanelInGamePvPRush : PanelInGamePvP
{
}
