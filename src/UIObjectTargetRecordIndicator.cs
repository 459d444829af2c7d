/*
 * Plots hit marks on a round target indicator and shows the current arrow count as a colored
 * fraction. The hit marks are pooled sprites cloned from a template. Awaken prebuilds three clones
 * into the queue. AddHit dequeues one, or creates another when the queue is empty, then places it
 * and moves it to the activated list. Clear hides every activated sprite and returns it to the
 * queue, so each clone sits in exactly one of the two collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIObjectTargetRecordIndicator : UIObjectTargetIndicator
{
    [SerializeField] private UILabel labelCurrArrow;
    [SerializeField] private UISprite sprCurrArrow;
    [SerializeField] private GameObject objHitRecord;

    /// <summary>
    /// Radius in local units that a rate of 1 maps to; AddHit multiplies rate_x and rate_y by it.
    /// </summary>
    const float TARGET_RADIUS = 66;

    private Queue<UISprite> m_queueRecords = new Queue<UISprite>();
    private List<UISprite> m_listActivated = new List<UISprite>();

    protected override void Awaken()
    {
        if (objHitRecord != null)
        {
            for (int i = 0; i < 3; ++i)
            {
                CreateRecord();
            }
        }
    }

    private GameObject CreateRecord()
    {
        GameObject clone = GameObject.Instantiate(objHitRecord);
        clone.SetActive(false);

        Transform t = clone.transform;
        t.parent = this.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        clone.layer = objHitRecord.layer;

        // The clone is queued hidden and only becomes visible when AddHit takes it.
        this.m_queueRecords.Enqueue(clone.GetComponent<UISprite>());
        return clone;
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Clear()
    {
        base.Clear();
        ClearRecords();
    }

    private void ClearRecords()
    {
        // Each activated sprite goes back to the queue hidden, so later hits reuse it instead of
        // instantiating again.
        for (int i = 0, max = m_listActivated.Count; i < max; ++i)
        {
            m_listActivated[i].gameObject.SetActive(false);
            m_queueRecords.Enqueue(m_listActivated[i]);
        }
        m_listActivated.Clear();
    }

    public override void AddHit(bool my_team, float rate_x, float rate_y)
    {
        UISprite target = GetNewRecord();
        if (target == null) return;

        Vector3 target_pos = target.transform.localPosition;
        // The offset is divided by the sprite's own local scale, e.g. rate_x 0.5 with scale x 1
        // gives x = 33, and with scale x 2 gives 16.5.
        target_pos.x = (rate_x * TARGET_RADIUS) / target.transform.localScale.x;
        target_pos.y = (rate_y * TARGET_RADIUS) / target.transform.localScale.y;
        target.transform.localPosition = target_pos;

        // The sprite name picks the dot for the local team or for the enemy.
        target.spriteName = my_team ? "PointDotMe" : "PointDotEnemy";
        target.gameObject.SetActive(true);
        m_listActivated.Add(target);
    }

    private UISprite GetNewRecord()
    {
        if (m_queueRecords.Count == 0)
        {
            CreateRecord();
        }
        return m_queueRecords.Dequeue();
    }

    public override void UpdateData(int fire_count, int total_count, PlayRule.RoundInfo roundInfo, Player next_player)
    {
        if (labelCurrArrow == null) return;
        if (total_count > 0)
        {
            labelCurrArrow.text = string.Format("{0}/{1}", fire_count, total_count);

            // The color depends on the fired count: one color above 2, another at exactly 2, and a
            // third for 0 or 1.
            if(fire_count > 2)
                labelCurrArrow.color = new Color32(8, 47, 114, 255);
            else if (fire_count == 2)
                labelCurrArrow.color = new Color32(227, 98, 42, 255);
            else
                labelCurrArrow.color = new Color32(184, 4, 0, 255);
        }
        else
        {
            // A total of 0 or less blanks the label instead of showing a fraction.
            labelCurrArrow.text = string.Empty;
        }
    }
}
