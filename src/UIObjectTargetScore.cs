/*
 * Shows one target icon, loaded by resource name through the image loader, next to a point label,
 * or an empty-state marker instead. SetData clears the old icon and text before loading the new
 * ones.
 */
using UnityEngine;

public class UIObjectTargetScore : MonoBehaviour
{
    [SerializeField] private AssetImageLoader loaderTargetIcons;
    [SerializeField] private UILabel labelTargets;
    [SerializeField] private GameObject objTargetEmpty;

    private void Awake()
    {
    }

    public void SetData(string resourcesName, string point)
    {
        loaderTargetIcons.Clear(false);
        labelTargets.text = string.Empty;

        loaderTargetIcons.SetUIImage(ResourceManager.ObjType.TargetIcon, resourcesName, 2, false, false, 0);
        labelTargets.text = string.Format("{0}", point);
    }

    public void SetTargetEmpty(bool enabled)
    {
        this.objTargetEmpty.SetActive(enabled);
        // The point text is blanked whichever way the empty marker is switched.
        this.labelTargets.text = string.Empty;
    }
}
