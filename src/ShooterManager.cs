using UnityEngine;

/// <summary>
/// Finds the archer of a player among the shooters under it.
/// </summary>
public class ShooterManager : VolatileMonoSingleton<ShooterManager>
{
	public Shooter GetShooter(Player player)
	{
		foreach (Shooter shooter in GetComponentsInChildren<Shooter>(true))
		{
			if (shooter.SessionID == player.SessionID)
				return shooter;
		}
		return null;
	}
}
