/*
 * Extends the PvP turn marker with a shoot-off marker and a distance label that counts up to the
 * field's maximum target distance. Activate shows the shoot-off marker and blanks the round label
 * only in extended mode. Two animation events on the turn clip drive the count-up. The start event
 * measures the time between the two events and starts a coroutine that counts upward. The end
 * event then sets the final value.
 */
using UnityEngine;
using System.Collections;

public class UIObjectTurnExtend : UIObjectTurnPvP
{
    [SerializeField] private GameObject objShootoff;
    [SerializeField] private UILabel labelDiatance;
    [SerializeField] private float fDistanceDisplaySpeed = 1.2f;

    /// <summary>
    /// Arrow갱신 + ShootOff 여부 조절하기 위함
    /// </summary>
    public override void Activate(int curr_arrow, int max_arrow, Player next_player, bool is_first_round_play)
    {
        base.Activate(curr_arrow, max_arrow, next_player, is_first_round_play);

        if (false == VolatileMonoSingleton<InGameManager>.Instance_noneCreate.IsExtendedMode())
        {
            if (null != objShootoff)
                objShootoff.SetActive(false);
        }
        else
        {
            if (null != objShootoff)
            {
                labelRound.text = string.Empty;
                objShootoff.SetActive(true);
            }
        }
    }


    #region AnimEvenet
    void OnDistanceAnimStart()
    {
        if (null == labelDiatance)
            return;

        float fAnimEndTime = 0.0f, fAnimStartTime = 0.0f;
        // Reads both event times from the clip itself, so the count-up spans the same stretch of
        // the animation; an event that is missing leaves its time at 0.
        AnimationEvent[] events = aniCtrl.clip.events;
        foreach (AnimationEvent evt in events)
        {
            if (0 == string.Compare(evt.functionName, "OnDistanceAnimStart"))
                fAnimStartTime = evt.time;
            else if (0 == string.Compare(evt.functionName, "OnDistanceAnimEnd"))
                fAnimEndTime = evt.time;
        }
        StartCoroutine(coDistanceDisplay(fAnimEndTime - fAnimStartTime));
    }
    void OnDistanceAnimEnd()
    {
        if (null != labelDiatance)
        {
            float fMax = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetMaxTargetDistance();
            labelDiatance.text = ((int)fMax).ToString() ;
        }
    }
    #endregion AnimEvenet

    IEnumerator coDistanceDisplay(float fDuration)
    {
        // A zero or negative span skips the count-up, as when the end event is missing and its
        // time stays 0.
        if (Mathf.Abs(float.Epsilon) >= fDuration)
            yield break;

        float maxZ = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetMaxTargetDistance();
        float fTime = Time.time, fRate = 0f;
        while(true)
        {
            // A speed above 1 finishes early: with a 1 s span and 1.2, the label reaches the
            // maximum after about 0.83 s.
            fRate = ( (Time.time - fTime ) / fDuration) * fDistanceDisplaySpeed;
            if(1.0f <= fRate)
            {
                // Once the rate reaches 1 the exact maximum is shown and the coroutine ends.
                labelDiatance.text = ((int)maxZ).ToString();
                yield break;
            }
            labelDiatance.text = ((int)(fRate * maxZ)).ToString();
            yield return null;
        }
    }
}
