using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads over WWW, one request per address: a finished download is kept (and handed again to
/// later callers) until Clear.
/// </summary>
public class WWWManager : MonoSingleton<WWWManager>
{
	public class WWWObject
	{
		public WWW www;
		public string path;
	}

	private Dictionary<string, WWWObject> m_loads = new Dictionary<string, WWWObject>();

	public void LoadWWWAsync(string url, Action<WWWObject> callback)
	{
		WWWObject data;
		if (!m_loads.TryGetValue(url, out data))
		{
			data = new WWWObject { www = new WWW(url), path = url };
			m_loads.Add(url, data);
		}
		StartCoroutine(WaitDone(data, callback));
	}

	private IEnumerator WaitDone(WWWObject data, Action<WWWObject> callback)
	{
		while (!data.www.isDone)
			yield return null;
		Utility.SafeInvoke(callback, data);
	}

	public bool IsSuccess(WWWObject data)
	{
		return data != null && data.www != null && data.www.isDone && string.IsNullOrEmpty(data.www.error);
	}

	public bool IsExist(string url)
	{
		return url != null && m_loads.ContainsKey(url);
	}

	public void Clear(string url)
	{
		if (url != null)
			m_loads.Remove(url);
	}

	/// <summary>
	/// Posts the player's saga stamina to the web server; nothing waits for the answer.
	/// </summary>
	public void RequestUpdateSaga(long sessionID, JSONSaga saga)
	{
		string url = UrlData.GetUpdateSagaUrl(sessionID, saga);
		if (!string.IsNullOrEmpty(url))
			LoadWWWAsync(url, data => Clear(data.path));
	}
}
