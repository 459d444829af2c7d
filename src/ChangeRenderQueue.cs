using UnityEngine;

/// <summary>
/// Sets one render queue on this object and its direct children, once in Start.
/// </summary>
public class ChangeRenderQueue : MonoBehaviour
{
    [SerializeField]
    bool applyChild = true;
    /// <summary>
    /// 3100 is above the standard transparent queue of 3000, so these draw after default
    /// transparent materials.
    /// </summary>
    public int queueNum = 3100;

    void Start()
    {
        ApplyRenderQueue(queueNum);
    }

    /// <summary>
    /// 부모와 자식을 포함, render queue를 조절
    /// </summary>
    /// <param name="render_queue"></param>
    public void ApplyRenderQueue(int render_queue)
    {
        SetRenderQueue(gameObject, render_queue);

        if (applyChild)
        {
            Transform t = transform;
            // Only direct children are visited; grandchildren keep their queue.
            for (int i = 0, cnt = t.childCount; i < cnt; i++)
            {
                SetRenderQueue(t.GetChild(i).gameObject, render_queue);
            }
        }
    }

    /// <summary>
    /// 재질에서 render queue 변경
    /// </summary>
    /// <param name="target"></param>
    /// <param name="queue"></param>
    void SetRenderQueue(GameObject target, int queue)
    {
        if (target == null || target.GetComponent<Renderer>() == null)
            return;

        // Renderer.material makes a per-renderer material instance, so shared materials are left
        // unchanged.
        target.GetComponent<Renderer>().material.renderQueue = queue;
    }
}
