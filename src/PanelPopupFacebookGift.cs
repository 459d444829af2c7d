/*
 * Popup asking the player to log in with Facebook or continue as a guest. Opening it stores the
 * server time in ticks in PlayerPrefs. The login button starts Facebook login and leaves the popup
 * open, while the guest button or escape closes it. A failed account attach result raises a
 * message popup showing the error code.
 */
using UnityEngine;
using NetworkCommon;
using Facebook.Unity;
using I2.Loc;

public class PanelPopupFacebookGift : UINetPopupPanel
{
    #region UNITY_IN_INSPECTOR
    [SerializeField]
    GameObject btnLoginFacebook;

    [SerializeField]
    GameObject btnPlayGuest;
    #endregion
    
    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();
        UIEventListener.Get(btnLoginFacebook).onClick = OnClickBtn;
        UIEventListener.Get(btnPlayGuest).onClick = OnClickBtn;
    }
    
    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);
        // Saved as a tick-count string under a fixed key, recording when the popup was last shown.
        PlayerPrefs.SetString("faceboook_login_popup", Singleton<GlobalData>.Instance.GetServerTime().Ticks.ToString());
        MonoSingleton<SoundManager>.Instance.PlaySE(AttachedSoundData.UI_POPUP);
    }

    protected override void OnOut()
    {
        base.OnOut();
    }

    protected override void OnEventEscape()
    {
        // Escape is treated as choosing the guest button, but only while that button is visible.
        if (btnPlayGuest.activeInHierarchy)
        {
            OnClickBtn(btnPlayGuest);
        }
    }

    #region EVENT_HANDLER
    private void OnClickBtn(GameObject btn)
    {
        MonoSingleton<SoundManager>.Instance.PlayBtnSE();
        if (btn == btnLoginFacebook)
        {
            Singleton<FacebookInterface>.Instance.Login();
        }
        else if (btn == btnPlayGuest)
        {
            Out();
        }
    }
    #endregion

    #region NETWORK
    [ProtocolMethod((Nettention.Proud.RmiID)1310, eMethodSequence.Second)]
    private void OnAccountAttachResult(Pack_AttachResult recv_packet)
    {
        // Only failures are handled here; a successful attach leaves this popup untouched.
        if (recv_packet.code != ErrCode.Success)
        {
            var pnMessage = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupNetMsg");
            pnMessage.SetData(CommonDefines.MessageType.OK, LocalizationManager.GetTermTranslation("MessageBox_FacebookLoginError"), string.Format(recv_packet.code.ToString()));
            UIPopupPanelManager.PlayTopPopup(pnMessage, 20);
            MonoSingleton<SoundManager>.Instance.PlayClip(AttachedSoundData.UI_NOTIFICATION);
        }
    }
    #endregion
}
