/*
 * Keeps a list of ushort scores and mirrors it onto a fixed row of labels, blanking the labels
 * past the end of the list. Clear also resets the content's local position and scale. SetEnabled
 * toggles a selection object, and PlayAnimation plays the default clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIObjectScoreMarker : MonoBehaviour
{
	[SerializeField]
	private UILabel[] labelScores;

	[SerializeField]
	private GameObject objSelect;

	[SerializeField]
	private Animation aniSelf;

	[SerializeField]
	private GameObject objContent;

	private List<ushort> _list = new List<ushort>();

	public void SetData(List<ushort> list)
	{
		// The values are copied into the private list, so later changes to the caller's list don't
		// reach GetData. Entries past the label count are kept but not shown.
		this._list.Clear();
		this._list.AddRange(list);
		int i = 0;
		int labelCount = this.labelScores.Length;
		while (i < labelCount)
		{
			if (i < list.Count)
			{
				this.labelScores[i].text = list[i].ToString();
			}
			else
			{
				this.labelScores[i].text = string.Empty;
			}
			i++;
		}
	}

	public List<ushort> GetData()
	{
		return this._list;
	}

	public void Clear()
	{
		this._list.Clear();
		int i = 0;
		int labelCount = this.labelScores.Length;
		while (i < labelCount)
		{
			this.labelScores[i].text = string.Empty;
			i++;
		}
		this.objContent.transform.localPosition = Vector3.zero;
		this.objContent.transform.localScale = Vector3.one;
	}

	public void SetEnabled(bool enabled)
	{
		this.objSelect.SetActive(enabled);
	}

	public float PlayAnimation()
	{
		return AniUtility.SafePlay(this.aniSelf, this.aniSelf.clip.name);
	}
}
