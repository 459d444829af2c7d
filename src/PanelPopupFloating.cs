/*
 * Shows a floating offline warning animation. SetData records the connection state but skips
 * offline reports while the tutorial flag is set. Play shows the warning and restarts its intro
 * only when it turns visible, and hides it once online.
 */
using UnityEngine;

public class PanelPopupFloating : UIPopupPanel
{
    #region UNITY_IN_INSPECTOR
    [SerializeField]
    Animation anim;
    #endregion
    bool m_isOffline = true;

    // Use this for initialization
    void Awake()
    {
        anim.gameObject.SetActive(false);
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);
        Play();
    }

    public void SetData(bool isOnline)
    {
        if (Singleton<TutorialManager>.Instance.IsSkipNetWarning && isOnline == false)
            return;
        
        m_isOffline = !isOnline;
    }

    public void Play()
    {
        // A warning that is already visible isn't restarted.
        if (m_isOffline && !anim.gameObject.activeSelf)
        {
            anim.gameObject.SetActive(true);
            AniUtility.ResetPlay(anim, "FloatingIntro");
        }
        else if(!m_isOffline)
        {
            anim.gameObject.SetActive(false);
        }
    }
}
