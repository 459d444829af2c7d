/*
 * Drives a profile header that shows cash, chip, experience, a heart count and a ticket count,
 * with buttons that open shop or stamina popups. A bit mask set through SetVisualSet decides which
 * root objects are shown. SetVisualSet calls SetNetMode first, which picks the online or offline
 * variant of each profile root the mask selects. SetData fills the labels from a UserData and
 * configuration table rows. The two SetStaminaTimer overloads drive the recovery countdowns
 * separately. SetBlock sets a flag that makes button clicks do nothing until the next SetData
 * clears it.
 */
using UnityEngine;
using TableHeader;
using System;

public class UIObjectProfile : UIObjectProfileRecord
{
	/// <summary>
	/// Each single member is its own power of two, so members can be OR-combined and
	/// IsApplyVisualAttrib can test the combined sets bit by bit. For example, TicketSet is
	/// 2|32|16|8 = 58, which shows the short profile, cash, chip and ticket roots but not Profile
	/// or Stamina.
	/// </summary>
	public enum VisualSet
	{
		Profile = 1,
		ProfileShort = 2,
		Stamina = 4,
		Ticket = 8,
		Chip = 16,
		Cash = 32,

		DefaultSet = Profile | Cash | Chip,
		TicketSet = ProfileShort | Cash | Chip | Ticket,		// 방정식 포에버 프로필,티켓
        StaminaSet = ProfileShort | Cash | Chip | Stamina,		// 이어하기 랭킹 프로필,하트
    }

    [SerializeField] private UILabel labelCash;
	[SerializeField] private UILabel labelChip;
	[SerializeField] private UILabel labelExp;
	[SerializeField] private UISprite sprExpGauge;

	[SerializeField] private GameObject btnCash;
	[SerializeField] private GameObject btnChip;

	[SerializeField] private UILabel labelHeart;
	[SerializeField] private UILabel labelHeartRecoverTime;
	[SerializeField] private UILabel labelTicket;
	[SerializeField] private UILabel labelTicketRecoverTime;
	[SerializeField] private GameObject objHeartRecoverTime;
	[SerializeField] private GameObject objTicketRecoverTime;


	[SerializeField] private GameObject btnHeart;
	[SerializeField] private GameObject btnTicket;

    [SerializeField] private UIObjectProfileRecord scriptProfileSub = null;

    /// <summary>
    /// Index 0 is the online variant and index 1 the offline one. SetNetMode reads both indices
    /// whenever the matching bit is set, so the array then needs at least two entries.
    /// </summary>
    [SerializeField] private GameObject[] objProfileRoot = null;
    [SerializeField] private GameObject[] objProfileShortRoot = null;

	[SerializeField] private GameObject objStaminaRoot;
	[SerializeField] private GameObject objTicketRoot;
	[SerializeField] private GameObject objChipRoot;
	[SerializeField] private GameObject objCashRoot;

	[SerializeField] private GameObject objOffline;

	/// <summary>
	/// Bit mask of VisualSet values, replaced whole by SetVisualSet.
	/// </summary>
	int m_visualSet;
    /// <summary>
    /// When true, OnClickBtn returns before any sound or popup. SetBlock sets it and SetData resets
    /// it to false.
    /// </summary>
    bool m_block;
    /// <summary>
    /// Last mode given to SetNetMode, kept so SetVisualSet can reapply it after the mask changes.
    /// </summary>
    bool m_isOnline = true;

    protected override void OnAwake()
	{
		base.OnAwake();

		// Until SetVisualSet is called, the mask is Profile|Cash|Chip = 1+32+16 = 49.
		m_visualSet = (int)VisualSet.DefaultSet;

        m_isOnline = true;

		// 버튼 연결
		if(btnCash != null) UIEventListener.Get(btnCash).onClick = OnClickBtn;
		// All four buttons share OnClickBtn, which tells them apart by comparing the clicked
		// object with each button field.
		if(btnChip != null) UIEventListener.Get(btnChip).onClick = OnClickBtn;
		if(btnHeart != null) UIEventListener.Get(btnHeart).onClick = OnClickBtn;
		if(btnTicket != null) UIEventListener.Get(btnTicket).onClick = OnClickBtn;
	}

    /// <summary>
    /// Shows the online or offline variant of each profile root the mask selects and hides both
    /// variants of any root it excludes. When both Profile and ProfileShort bits are set, the
    /// Profile block runs last, so it decides objOffline. Going offline also writes a dash into the
    /// chip and cash labels. Going online leaves them as they are until SetData fills them.
    /// </summary>
    public void SetNetMode(bool is_online)
    {
        m_isOnline = is_online;

        if(IsApplyVisualAttrib(VisualSet.ProfileShort))
        {
            objProfileShortRoot[0].SetActive(is_online);
            // Index 1 follows index 0's own active state, so the two variants end up opposite each
            // other.
            objProfileShortRoot[1].SetActive(!objProfileShortRoot[0].activeSelf);

            objOffline.SetActive(!objProfileShortRoot[0].activeSelf);
        }
        else
        {
            for(int i = 0, size = objProfileShortRoot.Length; i < size; ++i)
            {
                objProfileShortRoot[i].SetActive(false);
            }
        }

        if (IsApplyVisualAttrib(VisualSet.Profile))
        {
            objProfileRoot[0].SetActive(is_online);
            objProfileRoot[1].SetActive(!objProfileRoot[0].activeSelf);

            objOffline.SetActive(!objProfileRoot[0].activeSelf);
        }
        else
        {
            for (int i = 0, size = objProfileRoot.Length; i < size; ++i)
            {
                objProfileRoot[i].SetActive(false);
            }
        }


        if (is_online == false)
        {
            labelChip.text = "-";
            labelCash.text = "-";
        }
    }

    /// <summary>
    /// Replaces the whole mask, then reapplies the stored net mode so the profile roots match the
    /// new bits. Only after that are the ticket, stamina, chip and cash roots toggled one by one.
    /// </summary>
    public void SetVisualSet(VisualSet type)
	{
		m_visualSet = (int)type;

        SetNetMode(m_isOnline);

        objTicketRoot.SetActive(IsApplyVisualAttrib(VisualSet.Ticket));
		objStaminaRoot.SetActive(IsApplyVisualAttrib(VisualSet.Stamina));
		objChipRoot.SetActive(IsApplyVisualAttrib(VisualSet.Chip));
		objCashRoot.SetActive(IsApplyVisualAttrib(VisualSet.Cash));
	}

	bool IsApplyVisualAttrib(VisualSet type)
	{
		// A non-zero AND means the bit is present. With StaminaSet (2|32|16|4 = 54), testing
		// Ticket (8) gives 0, so it returns false.
		return (m_visualSet & (int)type) > 0;
	}

	/// <summary>
	/// Returns early on null data without touching any label. Otherwise it clears the click block
	/// and forwards the data to the sub-profile. It fills each label only when that label is
	/// assigned, and shows a dash for cash, chip and ticket when playerData is null.
	/// </summary>
	public override void SetData(UserData data)
	{
		if(data == null) return;

		base.SetData(data);

        m_block = false;

        if (scriptProfileSub != null)
        {
            scriptProfileSub.SetData(data);
        }

		if(labelCash != null)
		{
			if(data.playerData != null) labelCash.text = data.playerData.GetDisplayCash();
			else labelCash.text = "-";
		}

		if(labelChip != null)
		{
			if(data.playerData != null) labelChip.text = data.playerData.GetDisplayChip();
			else labelChip.text = "-";
		}

        // Heart 개편, 스태미나
		if(labelHeart != null)
		{
			// If the config row is missing, the maximum stays at int.MaxValue, so the full-stamina
			// branch below is not reached. int.Parse throws if Value1 is not an integer.
			int maxStamina = int.MaxValue;
			TableHeader_CommonConfig dataHeart = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ChallengeSaga_Stamina_Max");

			if(dataHeart != null)
			{
				maxStamina = int.Parse(dataHeart.Value1);
			}

            // The heart count comes from locally saved saga data, not from playerData. With no
            // local data, the label shows the maximum and the countdown is hidden.
            JSONSaga localData = Singleton<GlobalData>.Instance.GetSagaDataInLocal();
            if (localData != null)
            {
                labelHeart.text = string.Format("{0}", localData.stamina);
                if (localData.stamina <= 0)
                {
                }
                else if (localData.stamina >= maxStamina)
                {
                    objHeartRecoverTime.SetActive(false);
                }
            }
            else
            {
                labelHeart.text = string.Format("{0}", maxStamina);
                objHeartRecoverTime.SetActive(false);
            }
        }

        if (labelTicket != null)
        {
			if(data.playerData == null)
			{
				labelTicket.text = "-";
				objTicketRecoverTime.SetActive(false);
			}
			else
			{
				int maxStamina = int.MaxValue;
				TableHeader_CommonConfig dataHeart = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "Stamina_Max");

				if(dataHeart != null)
				{
					maxStamina = int.Parse(dataHeart.Value1);
				}

				// Above the maximum only the count is shown. At or below it, the label reads
				// count/max, for example 3/5 when the display value is 3 and the row holds 5.
				if(data.playerData.Stamina > maxStamina)
					labelTicket.text = string.Format("{0}", data.playerData.GetDisplayStamina());
				else
					labelTicket.text = string.Format("{0}/{1}", data.playerData.GetDisplayStamina(), maxStamina);

				// The ticket countdown object is shown only while stamina is below the maximum.
				// Its text is written separately by SetStaminaTimer.
				if (data.playerData.Stamina >= maxStamina)
				{
					objTicketRecoverTime.SetActive(false);
				}
				else
				{
					objTicketRecoverTime.SetActive(true);
				}
			}
		}

		if(labelExp != null)
		{
			float fExpGaugeRatio = 0.0f;
			if(data.playerData != null)
			{
				TableHeader_UserLevel current = TableManager.GetData<TableHeader_UserLevel>(TableManager.TableType.UserLevel, data.playerData.Level);
				TableHeader_UserLevel next = TableManager.GetData<TableHeader_UserLevel>(TableManager.TableType.UserLevel, data.playerData.Level + 1);
				// Progress within the current level: with RequireExp 100 for this level and 300
				// for the next, Exp 250 gives (250-100)/(300-100) = 0.75, shown as 75%. If either
				// level row is missing, the ratio stays 0.
				if(current != null && next != null)
					fExpGaugeRatio = (float)(data.playerData.Exp - current.RequireExp) / (float)(next.RequireExp - current.RequireExp);
			}

			labelExp.text = string.Format("{0}%", (int)(fExpGaugeRatio * 100.0f));
			// The gauge is scaled along x only, and Mathf.Max keeps that scale from going below 0.
			sprExpGauge.transform.localScale = new Vector3(Mathf.Max(fExpGaugeRatio, 0.0f), 1.0f, 1.0f);
		}
	}

	/// <summary>
	/// Shows or hides both countdowns together, using one remaining time formatted by GetEndinTime.
	/// When disabled, the labels keep their old text.
	/// </summary>
	public void SetStaminaTimer(bool enabled, System.TimeSpan staminaTime = new System.TimeSpan())
	{
		if(objHeartRecoverTime != null)
		{
			objHeartRecoverTime.SetActive(enabled);
			if(enabled)
			{
				labelHeartRecoverTime.text = Singleton<GlobalData>.Instance.GetEndinTime(staminaTime);
			}
		}

		if(objTicketRecoverTime != null)
		{
			objTicketRecoverTime.SetActive(enabled);
			if(enabled)
			{
				labelTicketRecoverTime.text = Singleton<GlobalData>.Instance.GetEndinTime(staminaTime);
			}
		}
	}

	/// <summary>
	/// Computes both countdowns from configuration and saved recovery times, each shown only when
	/// its saved time is positive and its count is below the configured maximum. For the heart,
	/// remaining = cycle - (UtcNow - recovertime) in ticks, so a 30-minute cycle with 10 minutes
	/// elapsed leaves 20 minutes. The heart cycle key switches to the _b row when the test group is
	/// 1 or 3.
	/// </summary>
	public void SetStaminaTimer()
	{
		if(objHeartRecoverTime != null)
		{
			TableHeader_CommonConfig Stamina_Max = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ChallengeSaga_Stamina_Max");
			TableHeader_CommonConfig Heart_Recharge_Time = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ChallengeSaga_Stamina_Cycle_Time");
			if (LibraManager.Instance.GetChallengeHeartTestGroup() == 1 || LibraManager.Instance.GetChallengeHeartTestGroup() == 3)			// 하트 개편 실험.
			{
				Heart_Recharge_Time = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ChallengeSaga_Stamina_Cycle_Time_b");
			}
			JSONSaga localData = Singleton<GlobalData>.Instance.GetSagaDataInLocal();
			if(localData != null)
            {
				// 하트 칼슘 오류 체크
				if (localData.recovertime > 0 && localData.stamina < int.Parse(Stamina_Max.Value1))
				{
					System.TimeSpan Heart_Recharge_Time_Span = NetworkCommon.StaticUtil.StringToTimeSpan(Heart_Recharge_Time.Value1);
					System.TimeSpan diffTime = new System.TimeSpan(Heart_Recharge_Time_Span.Ticks - (DateTime.UtcNow.Ticks - localData.recovertime));

					objHeartRecoverTime.SetActive(true);
					labelHeartRecoverTime.text = Singleton<GlobalData>.Instance.GetEndinTime(diffTime);
				}
				else
                {
					objHeartRecoverTime.SetActive(false);
				}
			}
		}

		if(objTicketRecoverTime != null)
		{
			Player playerData = UserManager.Instance_noneCreate.LocalUser.playerData;
			TableHeader_CommonConfig Stamina_Cycle_Time = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "Stamina_Cycle_Time");
			System.TimeSpan Stamina_Cycle_Time_Span = NetworkCommon.StaticUtil.StringToTimeSpan(Stamina_Cycle_Time.Value1);
			// The ticket side measures elapsed time against the server time and
			// playerData.StaminaTime rather than UtcNow.
			System.TimeSpan diffTime = new System.TimeSpan(Stamina_Cycle_Time_Span.Ticks - (Singleton<GlobalData>.Instance.GetServerTime().Ticks - playerData.StaminaTime.Ticks));

			TableHeader_CommonConfig Stamina_Max = TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "Stamina_Max");
			if(playerData.StaminaTime.Ticks > 0 && playerData.Stamina < int.Parse(Stamina_Max.Value1))
			{
				labelTicketRecoverTime.text = Singleton<GlobalData>.Instance.GetEndinTime(diffTime);
				objTicketRecoverTime.SetActive(true);
			}
			else
			{
				objTicketRecoverTime.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Runs the base clear, clears the sub-profile, and blanks cash and chip text. Other labels and
	/// m_block are left as they are.
	/// </summary>
	public override void Clear ()
	{
		base.Clear();

        if (scriptProfileSub != null) scriptProfileSub.Clear();

        if (labelCash != null) labelCash.text = string.Empty;
		if(labelChip != null) labelChip.text = string.Empty;
	}

	public void SetBlock(bool enabled)
    {
        m_block = enabled;
    }

	/// <summary>
	/// Plays the button sound, then routes by the clicked object. Cash, chip and ticket open the
	/// shop panel on their own category. The heart button opens the heart shop category in net
	/// play. Otherwise it opens the stamina popup, but only when that popup's store item is
	/// purchasable.
	/// </summary>
	void OnClickBtn(GameObject obj)
	{
        if (m_block)
            return;

		MonoSingleton<SoundManager>.Instance.PlayBtnSE();

		if(obj == btnCash)
		{
			PanelPopupShop panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShop>("PanelShopBack");
			panel.Show(Enum_ShopCategoryType.Cash, true);
		}
		else if(obj == btnChip)
		{
			PanelPopupShop panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShop>("PanelShopBack");
			panel.Show(Enum_ShopCategoryType.Chip, true);
		}
		else if(obj == btnHeart)
		{
			if(Singleton<GlobalData>.Instance.IsNetPlay())
			{
				PanelPopupShop panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShop>("PanelShopBack");
				panel.Show(Enum_ShopCategoryType.Heart, true);
			}
			else
			{
				int popupStoreID = PanelPopupStamina.GetStoreID();
				if(UserManager.Instance.IsPurchasable(popupStoreID))
				{
					PanelPopupStamina popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupStamina>("PanelPopupStamina");
					UIPopupPanelManager.PlayPopup(popup);
				}
			}
		}
		else if(obj == btnTicket)
		{
			PanelPopupShop panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShop>("PanelShopBack");
			panel.Show(Enum_ShopCategoryType.Stamina, true);
		}
	}


}
