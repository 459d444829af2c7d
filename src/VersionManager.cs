using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Versions of this build, and the game tables: downloaded from the server's resource address
/// (&lt;resUrl&gt;/&lt;TableType&gt;.json) or read from the ones shipped in Resources/Tables.
/// </summary>
public class VersionManager : Singleton<VersionManager>
{
	public enum VersionType
	{
		NONE,
		DOWNLOADING,
		LOADING,
		FINISHED,
		FAILED,
	}

	private Action<VersionType, float> m_callback;

	public string GetBundleVersion()
	{
		return VersionValues.BuildVersion;
	}

	public string GetResourceVersion()
	{
		return VersionValues.ResourceVersion;
	}

	/// <summary>
	/// Told the state and the progress (0 to 1) of a table load.
	/// </summary>
	public void SetCallback(Action<VersionType, float> callback)
	{
		m_callback = callback;
	}

	/// <summary>
	/// Downloads every table from resUrl (assetUrl names the asset bundles, which this build does not
	/// use), then loads them; the callback gets false as soon as one fails.
	/// </summary>
	public void LoadResourceData(string resUrl, string assetUrl, Action<bool> callback)
	{
		StartCoroutine(DownloadTables(resUrl, callback));
	}

	private IEnumerator DownloadTables(string resUrl, Action<bool> callback)
	{
		Array types = Enum.GetValues(typeof(TableManager.TableType));
		Dictionary<TableManager.TableType, string> texts = new Dictionary<TableManager.TableType, string>();
		Utility.SafeInvoke(m_callback, VersionType.DOWNLOADING, 0f);
		foreach (TableManager.TableType type in types)
		{
			string url = string.Format("{0}/{1}.json", (resUrl ?? string.Empty).TrimEnd('/'), type);
			WWWManager.WWWObject result = null;
			MonoSingleton<WWWManager>.Instance.LoadWWWAsync(url, data => result = data);
			while (result == null)
				yield return null;

			MonoSingleton<WWWManager>.Instance.Clear(url);
			if (!MonoSingleton<WWWManager>.Instance.IsSuccess(result))
			{
				Finish(false, callback);
				yield break;
			}
			texts[type] = result.www.text;
			Utility.SafeInvoke(m_callback, VersionType.DOWNLOADING, (float)texts.Count / types.Length);
		}
		Finish(LoadTables(texts), callback);
	}

	/// <summary>
	/// Loads the tables shipped with the build.
	/// </summary>
	public void LoadLocalResourceData(Action<bool> callback)
	{
		Dictionary<TableManager.TableType, string> texts = new Dictionary<TableManager.TableType, string>();
		foreach (TableManager.TableType type in Enum.GetValues(typeof(TableManager.TableType)))
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables", type + ".json");
			if (!File.Exists(path))
			{
				Finish(false, callback);
				return;
			}
			texts[type] = File.ReadAllText(path);
		}
		Finish(LoadTables(texts), callback);
	}

	private bool LoadTables(Dictionary<TableManager.TableType, string> texts)
	{
		Utility.SafeInvoke(m_callback, VersionType.LOADING, 1f);
		Singleton<TableManager>.Instance.Clear();
		foreach (KeyValuePair<TableManager.TableType, string> pair in texts)
		{
			if (!Singleton<TableManager>.Instance.LoadTable(pair.Key, pair.Value))
				return false;
		}
		return true;
	}

	private void Finish(bool success, Action<bool> callback)
	{
		Utility.SafeInvoke(m_callback, success ? VersionType.FINISHED : VersionType.FAILED, 1f);
		Utility.SafeInvoke(callback, success);
	}
}
