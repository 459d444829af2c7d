/// <summary>
/// HUD of the random-field matches, classic or race.
/// </summary>
public class PanelInGamePvPRandom : PanelInGamePvP
{
}
