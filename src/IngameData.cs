/// <summary>
/// What the HUD is loaded with at the start of a game.
/// </summary>
public class IngameData
{
	public CommonDefines.PlayRules rule_type;
	public CommonDefines.TutorialType tuto_type = CommonDefines.TutorialType.None;
	public int max_round;
	public int fire_per_turn;
}
