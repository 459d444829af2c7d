/*
 * Shows the turn marker with a round number or arrow count, plays its animation and a turn-in
 * sound. Both Activate overloads set the label, then call SetActivate. SetActivate enables the
 * object, replays the animation from the start and calls the OnAniTurnIn hook. An animation event
 * calls OnAnimEvent, which forwards to the overridable OnAniTurnOut hook.
 */
using UnityEngine;

public class UIObjectTurn : MonoBehaviour
{
    [SerializeField] protected UILabel labelRound;
    [SerializeField] protected Animation aniCtrl;

    protected const string TURN_ANI_NAME = "TurnMark";

	public virtual void SetData(UserData data)
    {
        labelRound.text = string.Empty;
    }

    public virtual void Activate(PlayRule.RoundInfo roundInfo, Player next_player, bool is_first_round_play)
    {
        // The displayed round is set_count plus one, so set_count 0 shows as 1.
        int round_idx = roundInfo.set_count + 1;
        labelRound.text = round_idx.ToString();

        SetActivate(roundInfo, next_player);
    }

    public virtual void Activate(int curr_arrow, int max_arrow, Player next_player, bool is_first_round_play)
    {
        labelRound.text = string.Format("{0}/{1}", curr_arrow, max_arrow);

        SetActivate(null, null);
    }

    public virtual void Clear()
    {
        this.gameObject.SetActive(false);
    }

    protected void SetActivate(PlayRule.RoundInfo roundInfo, Player next_player)
    {
        this.gameObject.SetActive(true);

        // Resetting before play restarts the marker animation even when it is already running.
        AniUtility.ResetPlay(aniCtrl, TURN_ANI_NAME);

        OnAniTurnIn();
    }

    protected virtual void OnAniTurnIn()
    {
        MonoSingleton<SoundManager>.Instance.PlaySE(AttachedSoundData.UI_TURN_IN);
    }

    protected virtual void OnAniTurnOut()
    {

    }

    /// <summary>
    /// Public target for the animation event; subclasses change OnAniTurnOut instead.
    /// </summary>
    public void OnAnimEvent()
    {
        OnAniTurnOut();
    }
}
