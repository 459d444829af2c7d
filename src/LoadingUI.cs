/*
 * Popup panel with one label whose text SetMessage replaces.
 */
using UnityEngine;

public class LoadingUI : UIPopupPanel
{
    [SerializeField]
    private UILabel message;

    public void SetMessage(string str)
    {
        message.text = str;
    }
}
