/*
 * Keeps two aim tuning profiles, ORG and NEW, stored as JSON in PlayerPrefs under separate keys.
 * The constructor loads both, creating and saving defaults when absent, and then selects NEW.
 * aimData refers to the selected profile object, and AimController.LoadAimData copies its values.
 */
using UnityEngine;
using System;

/// <summary>
/// Serializable so that JsonUtility can write and read its public fields.
/// </summary>
[Serializable]
public class AimData
{
	public float xRotValue = 0.009f;
    public float yRotValue = 0.009f;
    public float pullMulX = 0.5f;
	public float pullMulY;
    public float touchTimeMul = 0.15f;
    public float smoothDampAngleVelX = 0.2f;
    public float smoothDampAngleXSmoothTime = 0.035f;
    public float smoothDampAngleVelY = 0.1f;
    public float smoothDampAngleYSmoothTime = 0.035f;
    public float fatigueStepCheckIntervalTime = 1.5f;
    public float fatigueApplyIntervalTime = 1f;
    public float fatigueStepTime1 = 3f;
    public float fatigueStepTime2 = 10f;
    public float fatigueStepTime3 = 20f;
    public float fatigueStep0ValueMin = 1f;
    public float fatigueStep0ValueMax = 1f;
    public float fatigueStep1ValueMin = 1.2f;
    public float fatigueStep1ValueMax = 1.4f;
    public float fatigueStep2ValueMin = 1.4f;
    public float fatigueStep2ValueMax = 1.6f;
    public float fatigueStep3ValueMin = 1.6f;
    public float fatigueStep3ValueMax = 1.8f;
    public float ctrl1RotXMin = -10;
    public float ctrl1RotXMax = 4;
    public float ctrl1RotYMin = -15;
    public float ctrl1RotYMax = 15;
}

public class AimHelper : Singleton<AimHelper>
{
	const string KEY = "aimInfo";
	const string KEY_NEW = "aimInfo_new";

	public static string str_ext_motion = "_B";
	public enum Type
	{
		ORG = 0,
		NEW = 1,
	}

	public AimData aimData;
	public Type type;
	AimData aimTypeOrg;
	AimData aimTypeNew;

	public AimHelper()
	{
		Load();
		// Load leaves aimData on ORG, and this call moves it to NEW.
		ChangeType(Type.NEW);
	}

	public void Save()
	{
		string json = JsonUtility.ToJson(aimTypeOrg);
		PlayerPrefs.SetString(KEY, json);

		json = JsonUtility.ToJson(aimTypeNew);
		PlayerPrefs.SetString(KEY_NEW, json);
	}

	public void Load()
	{
		string json = PlayerPrefs.GetString(KEY, "none");
		// A stored value of exactly "none" is treated the same as a missing key.
		if (0 != json.CompareTo("none"))
		{
			aimTypeOrg = JsonUtility.FromJson<AimData>(json);
		}
		else
		{
			aimTypeOrg = new AimData();
		}

		json = PlayerPrefs.GetString(KEY_NEW, "none");
		if (0 != json.CompareTo("none"))
		{
			aimTypeNew = JsonUtility.FromJson<AimData>(json);
		}
		else
		{
			aimTypeNew = new AimData();
			// NEW defaults use lower sensitivities, no horizontal pull multiplier and a smaller
			// touch time multiplier.
			aimTypeNew.xRotValue = 0.005f;
			aimTypeNew.yRotValue = 0.005f;
			aimTypeNew.pullMulX = 0;
			aimTypeNew.touchTimeMul = 0.1f;
		}
		// Both profiles are written back, so defaults created on first run are persisted at once.
		Save();
		aimData = aimTypeOrg;
	}

	public void ChangeType(Type _type)
	{
		// A value other than ORG or NEW leaves aimData unchanged but is still recorded in type.
		if (Type.ORG == _type)
		{
			aimData = aimTypeOrg;
		}
		else if (Type.NEW == _type)
		{
			aimData = aimTypeNew;
		}

		type = _type;
	}

	public void Reset()
	{
		// aimData still points to the replaced object until ChangeType is called again.
		aimTypeOrg = new AimData();
		aimTypeNew = new AimData();
		aimTypeNew.xRotValue = 0.005f;
		aimTypeNew.yRotValue = 0.005f;
		aimTypeNew.pullMulX = 0;
		aimTypeNew.touchTimeMul = 0.1f;

		Save();
	}
}
