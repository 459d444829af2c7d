/*
 * Stores device settings as PlayerPrefs strings, each under its DataType member name, so renaming
 * a member loses what was saved under it; bools and floats go through the string pair.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Values kept on the device (PlayerPrefs), one key a DataType, stored as text.
/// </summary>
public class LocalData : Singleton<LocalData>
{
	public enum DataType
	{
		PlayerID,
		PlayerKey,
		IsLiveUser,
		AimControl_DPI,
		NotiFriendOnline,
		ShowMyOnline,
		TotalPlayTime,
		tutorial_ingame_Item1,
		tutorial_ingame_Item2,
		SagaData,
	}

	public string LoadString(DataType type, string defaultValue = "")
	{
		return PlayerPrefs.GetString(type.ToString(), defaultValue);
	}

	public void SaveString(DataType type, string value)
	{
		PlayerPrefs.SetString(type.ToString(), value);
	}

	public bool LoadBool(DataType type, bool defaultValue = false)
	{
		// Only a stored "1" reads true; a missing key yields the default.
		return LoadString(type, defaultValue ? "1" : "0") == "1";
	}

	public void SaveBool(DataType type, bool value)
	{
		SaveString(type, value ? "1" : "0");
	}

	public float LoadFloat(DataType type, float defaultValue)
	{
		float value;
		// The invariant culture keeps "0.5" readable on any locale; empty or unparsable text
		// returns defaultValue.
		return float.TryParse(LoadString(type), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public void SaveFloat(DataType type, float value)
	{
		SaveString(type, value.ToString(CultureInfo.InvariantCulture));
	}
}
