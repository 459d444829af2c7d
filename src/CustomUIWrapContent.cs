using UnityEngine;

/// <summary>
/// Recycled list rows: each child row is handed to onInitializeItem with the index of the item it
/// shows; rows past the item count are hidden. The rows are not dragged here, so they always show
/// the list from its first item.
/// </summary>
public class CustomUIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public OnInitializeItem onInitializeItem;

	/// <summary>
	/// Back to the top of the list with a new item count.
	/// </summary>
	public void ResetContents(int count = 0)
	{
		RefreshContents(count);
	}

	/// <summary>
	/// A new item count; every shown row is filled again.
	/// </summary>
	public void RefreshContents(int count)
	{
		for (int i = 0, size = transform.childCount; i < size; i++)
		{
			GameObject row = transform.GetChild(i).gameObject;
			row.SetActive(i < count);
			if (i < count && onInitializeItem != null)
				onInitializeItem(row, i, i);
		}
	}
}
