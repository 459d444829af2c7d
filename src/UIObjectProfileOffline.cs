/*
 * Offline profile header with cash, chip and stamina buttons that play a click sound. It shows the
 * stamina count against the configured maximum and a recovery countdown formatted as a single time
 * unit.
 */
using UnityEngine;
using TableHeader;
using System;

public class UIObjectProfileOffline : UIObjectProfileRecord
{
	[SerializeField] private GameObject btnCash;
	[SerializeField] private GameObject btnChip;
	[SerializeField] private GameObject btnStamina;

	[SerializeField] private UILabel labelStamina;
	[SerializeField] private UILabel labelStaminaRecoverTime;
	[SerializeField] private GameObject objStaminaRecoverTime;

	protected override void OnAwake()
	{
		base.OnAwake();

		// 버튼 연결
		if(btnCash != null) UIEventListener.Get(btnCash).onClick = OnClickBtn;
		if(btnChip != null) UIEventListener.Get(btnChip).onClick = OnClickBtn;
		if(btnStamina != null) UIEventListener.Get(btnStamina).onClick = OnClickBtn;
	}

	/// <summary>
	/// Does not call base.SetData, so name and photo are not set here. It hides the countdown once
	/// stamina reaches Stamina_Max but never shows it; SetStaminaTimer does that.
	/// </summary>
	public override void SetData(UserData data)
	{
		// 하트
		if(labelStamina != null)
		{
			TableHeader_CommonConfig dataStamina = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "Stamina_Max");

			labelStamina.text = string.Format("{0}/{1}", data.playerData.GetDisplayStamina(), dataStamina.Value1);
			if(data.playerData.Stamina >= int.Parse(dataStamina.Value1))
			{
				objStaminaRecoverTime.SetActive(false);
			}
		}
	}

	public void SetStaminaTimer(bool enabled, System.TimeSpan staminaTime = new System.TimeSpan())
	{
		objStaminaRecoverTime.SetActive(enabled);
		if(enabled)
		{
			// Only the largest non-zero component is shown: 1h 20m gives 1H, 20m 30s gives 20M,
			// and 45s gives 45S.
			if(staminaTime.Hours > 0)
			{
				labelStaminaRecoverTime.text = string.Format("{0}H", staminaTime.Hours);
			}
			else if(staminaTime.Minutes > 0)
			{
				labelStaminaRecoverTime.text = string.Format("{0}M", staminaTime.Minutes);
			}
			else
			{
				labelStaminaRecoverTime.text = string.Format("{0}S", staminaTime.Seconds);
			}
		}
	}

	public override void Clear ()
	{
	}

	void OnClickBtn(GameObject obj)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE();

		if(obj == btnCash)
		{
		}
		else if(obj == btnChip)
		{
		}
		else if(obj == btnStamina)
		{
		}
	}
}
