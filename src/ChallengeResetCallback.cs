/// <summary>
/// Called when the player closes the challenge reset pop-up after a completed reset.
/// </summary>
public delegate void ChallengeResetCallback();
