/*
 * Owns the in-game HUD for one match. Load takes the common panel plus one panel chosen by
 * tutorial type or play rule, and hooks the press handler and the wind-change event. Play then
 * shows the panels, and Clear unhooks both handlers, hides the panels and drops them. Most other
 * methods forward to the chosen panel or to UIEffectManager.Instance, so they expect Load to have
 * run and Clear not yet. Wind values reach the effect manager only between ReadyToShot and
 * ShotInputEnd.
 */
using UnityEngine;
using I2.Loc;

public class InGameUI : VolatileMonoSingleton<InGameUI>
{
    /// <summary>
    /// Shared HUD panel whose GameObject receives press input; Load sets it and Clear clears it.
    /// </summary>
    private UIPopupPanel scriptGameUICommon = null;
    /// <summary>
    /// Mode-specific panel that most forwarding methods call into.
    /// </summary>
    private PanelInGameCommon scriptGameUI = null;

    /// <summary>
    /// Mirrors the press state on the common panel's input area; it is false after Load and after
    /// Clear.
    /// </summary>
    public bool IsValidDragging { get; private set; }

    protected override void OnAwaken()
    {
        base.OnAwaken();

        // Resets the static PopupState whenever a new instance wakes.
        PopupState = 0;
    }

    public void Load(IngameData data, float check_round_time, bool apply_extra_score_voice)
    {
        UIPopupPanel commonui = Singleton<PopupUI>.Instance.GetPanel<UIPopupPanel>("IngameCommon");
        GameObject popupObj = commonui.gameObject;

        scriptGameUICommon = commonui;
        // Binds the effect manager to the common panel's object; Clear releases it through
        // ClearInstance.
        UIEffectManager.LoadInstance(popupObj);

        IsValidDragging = false;
        UIEventListener.Get(popupObj).onPress = OnInputAreaPress;

        // A tutorial takes priority over the play rule. MultiTouch and AimSensitivity get their
        // own sequences, and any other tutorial type gets the control tutorial.
        if (data.tuto_type != CommonDefines.TutorialType.None)
        {
            var play_tut = Singleton<PopupUI>.Instance.GetPanel<PanelInGameTutorialNew>("IngameTutorialNew");
            if (data.tuto_type == CommonDefines.TutorialType.MultiTouch)
            {
                play_tut.TutoMultiTouch();
            }
            else if (data.tuto_type == CommonDefines.TutorialType.AimSensitivity)
            {
                play_tut.TutoAimSensitivity();
            }
            else
            {
                play_tut.TutoControl();
            }
            scriptGameUI = play_tut;
        }
        else
        {
            // Stage and Saga share one panel and differ only in the rule passed to SetRule, and
            // the two random-match rules also share one panel. MatchPoints, ShootingRace and
            // random matches get no SetRule call.
            switch (data.rule_type)
            {
                case CommonDefines.PlayRules.Stage:
                    var stageui = Singleton<PopupUI>.Instance.GetPanel<PanelInGameStage>("InGameStage");
                    scriptGameUI = stageui;
                    scriptGameUI.SetRule(CommonDefines.PlayRules.Stage);
                    break;
                case CommonDefines.PlayRules.Saga:
                    stageui = Singleton<PopupUI>.Instance.GetPanel<PanelInGameStage>("InGameStage");
                    scriptGameUI = stageui;
                    scriptGameUI.SetRule(CommonDefines.PlayRules.Saga);
                    break;
                case CommonDefines.PlayRules.Bingo:
                    var pvpbingoui = Singleton<PopupUI>.Instance.GetPanel<PanelInGamePvPBingo>("InGamePvPBingo");
                    scriptGameUI = pvpbingoui;
                    scriptGameUI.SetRule(CommonDefines.PlayRules.Bingo);
                    break;
                case CommonDefines.PlayRules.MatchPoints:
                    var pvpui = Singleton<PopupUI>.Instance.GetPanel<PanelInGamePvPSet>("InGamePvPSet");
                    scriptGameUI = pvpui;
                    break;
                case CommonDefines.PlayRules.ShootingRace:
                    var rushui = Singleton<PopupUI>.Instance.GetPanel<PanelInGamePvPRush>("IngamePvpRush");
                    scriptGameUI = rushui;
                    break;
                case CommonDefines.PlayRules.RandomMatch_Classic:
                case CommonDefines.PlayRules.RandomMatch_Rush:
                    var randomui = Singleton<PopupUI>.Instance.GetPanel<PanelInGamePvPRandom>("IngamePvpRandom");
                    scriptGameUI = randomui;
                    break;
            }
            // Only non-tutorial panels get their notifications reset.
            scriptGameUI.SetNotiReset();
        }

        // Both branches end here, passing the round count, shots per turn and timing options.
        scriptGameUI.SetData(data.max_round, data.fire_per_turn, check_round_time, apply_extra_score_voice);
        // 바람처리
        EventManager.SetChangeWind(OnWindChange, true);
    }

    public void Play()
    {
        // Each panel is played only if it is not already in, so a second call to Play does not
        // replay it.
        if (scriptGameUICommon != null && !scriptGameUICommon.IsIn)
            UIPopupPanelManager.PlayPopup(scriptGameUICommon);
        if (scriptGameUI != null && !scriptGameUI.IsIn)
            UIPopupPanelManager.PlayPopup(scriptGameUI);

        scriptGameUI.SetProfileData();
        // Sends the None level, which clears any timeout warning left from earlier play.
        EventManager.ExecuteEvent_TimeoutWarning(CommonDefines.TimeoutWarningLevel.None);
    }

    public void UpdateEnvs(int max_fire_count)
    {
        scriptGameUI.UpdateEnv(max_fire_count);
    }

    public void Clear()
    {
        // Removes the handler that Load registered with true.
        EventManager.SetChangeWind(OnWindChange, false);

        // BGM is stopped only if a sound manager already exists.
        if (MonoSingleton<SoundManager>.Instance_noneCreate != null)
        {
            if (MonoSingleton<SoundManager>.Instance.IsPlayBGM())
            {
                MonoSingleton<SoundManager>.Instance.StopBGM();
            }
        }

        IsValidDragging = false;
        m_bShowWindData = false;
        // Zeroing the last wind makes the first non-zero wind after the next ReadyToShot get
        // pushed.
        m_currWindPower = Vector3.zero;

        if (scriptGameUICommon != null)
        {
            // Detaches the press handler before the panel goes out.
            UIEventListener.Get(scriptGameUICommon.gameObject).onPress = null;
            scriptGameUICommon.Out();
            scriptGameUICommon = null;
        }

        if (scriptGameUI != null)
        {
            scriptGameUI.Out();
            scriptGameUI = null;
        }

        UIEffectManager.ClearInstance();
    }

    /// <summary>
    /// Type 1 plays the last-set BGM, and every other value stops any BGM that is playing. Nothing
    /// happens without a sound manager.
    /// </summary>
    public void PlayModeBGM(int type)
    {
        if (MonoSingleton<SoundManager>.Instance_noneCreate == null)
            return;

        switch (type)
        {
            case 1://pvp factor
                MonoSingleton<SoundManager>.Instance.PlayBGM(AttachedSoundData.BGM_LASTSET);
                break;
            default:
                if (MonoSingleton<SoundManager>.Instance.IsPlayBGM())
                {
                    MonoSingleton<SoundManager>.Instance.StopBGM();
                }
                break;
        }
    }

    public void Activate(PlayRule.RoundInfo roundInfo, Player next_player)
    {
        scriptGameUI.ActivateData(roundInfo, next_player);
    }

    public void ShowScope(Transform trans)
    {
        // Play data is reset only when a transform is given; the effect manager receives the value
        // either way, null included.
        if (trans != null)
        {
            scriptGameUI.ResetPlayData();
        }
        if (UIEffectManager.Instance != null)
        {
            UIEffectManager.Instance.ShowScope(trans);
        }
    }

    /// <summary>
    /// Static, so every instance shares it; OnAwaken sets it to 0.
    /// </summary>
    public static int PopupState = 0;

    public bool CheckShootCancel()
    {
        // Without an effect manager, no cancel is reported.
        if (UIEffectManager.Instance == null)
            return false;
        return UIEffectManager.Instance.BtnPullCancel.IsCancelActivated;
    }

    public void ResetAiming()
    {
        if (UIEffectManager.Instance == null)
            return;
        UIEffectManager.Instance.BtnPullCancel.Clear();
    }

    public void ReadyToShot()
    {
        UIEffectManager.Instance.ReadyToShot();
        scriptGameUI.ReadyToShot();

        m_bShowWindData = true; // 바람 정보 표출 시작
    }

    public void ShotInputEnd()
    {
        // Stops wind updates until the next ReadyToShot.
        m_bShowWindData = false;
    }

    public void UpdateTimer(float time, float rate, bool is_turn)
    {
        scriptGameUI.UpdateTime(time, rate, is_turn);
        UIEffectManager.Instance.UpdateTime(time, rate, is_turn);
    }

    public void SetItemButtonClear()
    {
        scriptGameUI.SetItemButtonClear();
    }

    public void SetArrowCount()
    {
        scriptGameUI.SetArrowCount();
    }

    public void ReadyToShootGauge(Vector3 aim_pos)
    {
        UIEffectManager.Instance.ReadyToShoot(aim_pos);
    }

    void OnInputAreaPress(GameObject obj, bool pressed)
    {
        // A drag counts as valid only while the area is pressed; release sets it back to false.
        IsValidDragging = pressed;
        scriptGameUI.SetInputed(pressed);

        UIEffectManager.Instance.SetPressUI(pressed);
    }

    public void PlayEmoticon(long id, int emoticon_value)
    {
        // Emoticons play only when the mode panel is a PanelInGamePvP that is currently in; the
        // int is cast directly to the emoticon enum.
        PanelInGamePvP panel_pvp = scriptGameUI as PanelInGamePvP;
        if (panel_pvp == null || !panel_pvp.IsIn)
            return;

        panel_pvp.PlayEmoticon(id, (TableHeader.Enum_Emoticon)emoticon_value);
    }
    public void PlayAIEmoticon(int emoticon_value)
    {
        PanelInGamePvP panel_pvp = scriptGameUI as PanelInGamePvP;
        if (panel_pvp == null || !panel_pvp.IsIn)
            return;

        panel_pvp.PlayAIEmoticon((TableHeader.Enum_Emoticon)emoticon_value);
    }


    // 바람
    bool m_bShowWindData = false;
    /// <summary>
    /// Last wind pushed to the effect manager, used to skip repeated values.
    /// </summary>
    Vector3 m_currWindPower = Vector3.zero;

    /// <summary>
    /// Example: after ReadyToShot, wind (1,0,0) is pushed, a second (1,0,0) is ignored, and (2,0,0)
    /// is pushed. Before ReadyToShot or after ShotInputEnd, nothing is pushed and the stored value
    /// stays the same.
    /// </summary>
    void OnWindChange(Vector3 wind_power)
    {
        if (m_bShowWindData && m_currWindPower != wind_power)
        {
            m_currWindPower = wind_power;
            UIEffectManager.Instance.UpdateWind(wind_power);
        }
    }

    public void ChallengeStart()
    {
        scriptGameUI.PlayStageIntro();
    }

    public void ShowLastItem(TableHeader.Enum_ItemType type)
    {
        scriptGameUI.ShowLastItem(type);
    }
}
