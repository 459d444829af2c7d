/// <summary>
/// HUD of the bingo match.
/// </summary>
public class PanelInGamePvPBingo : PanelInGamePvP
{
}
