/*
 * Holds one score event: the shooter id, points, hit position, target and flags. GetData fills
 * every field in one call.
 */
using UnityEngine;

public class ScoreUpdateData
{
    /// <summary>
    /// Identifies the shooter; GetData takes it as shooter.
    /// </summary>
    public System.Int64 shoot_id;
    public int score;
    public CommonDefines.ScoreUpdateArgument arg;
    public bool is_gained;
    public bool is_extratime;

    public Vector3 hit_pos;

    public TargetObject target_obj;

    public static ScoreUpdateData GetData(System.Int64 shooter, int gained_score, CommonDefines.ScoreUpdateArgument argument, bool gained, Vector3 hit_position, TargetObject target, bool is_extra)
    {
        return new ScoreUpdateData() { shoot_id = shooter, score = gained_score, arg = argument, is_gained = gained, hit_pos = hit_position, target_obj = target, is_extratime = is_extra };
    }
}
