using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Device vibration. With no device here, it records what it was told.
/// </summary>
public class HapticManager : Singleton<HapticManager>
{
	public enum Type
	{
		Impact_medium,
		Notification_error,
	}

	public bool IsInit { get; private set; }
	public List<Type> Played = new List<Type>();

	public void Init()
	{
		IsInit = true;
	}

	public void Play(Type type)
	{
		Played.Add(type);
	}
}
