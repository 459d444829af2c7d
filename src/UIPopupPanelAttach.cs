using UnityEngine;

/// <summary>
/// Net popup whose parts (such as the item bar "ItemBarMain") are children found by name.
/// </summary>
public class UIPopupPanelAttach : UINetPopupPanel
{
	protected T GetAttachedScript<T>(string objName) where T : Component
	{
		Transform[] listChild = _transform.GetComponentsInChildren<Transform>(true);
		for (int i = 0, count = listChild.Length; i < count; ++i)
		{
			if (listChild[i].name == objName)
				return listChild[i].GetComponent<T>();
		}
		return null;
	}
}
