/*
 * Fills one friend-list row from a FriendVsManager.VsFriendData and handles its challenge and
 * invite buttons. SetData stores the record, and UpdateData rebuilds the row. Friends with
 * IsAKFriend get a level, either a chip count or a win/loss score, online or last-seen text, and
 * challenge buttons gated by version checks and IsRequestReady. Other friends get only a name and
 * an invite button. Challenging opens the stage-select popup, whose callback stamps a new request
 * time. Inviting sends a Facebook app request; on success it reports the invite to the server,
 * stamps the request time and redraws the row.
 */
using UnityEngine;

public class UIObjectVsFriendData : MonoBehaviour 
{
	[SerializeField] private GameObject objOnline;
	[SerializeField] private UILabel labelName;
	[SerializeField] private GameObject objOfflineIcon;
	[SerializeField] private UILabel labelCoin;
	[SerializeField] private UILabel labelLevel;
	[SerializeField] private GameObject goLevel;
	[SerializeField] private GameObject goCoin;
    [SerializeField] private GameObject BtnChallengeOn;
	[SerializeField] private GameObject BtnChallengeOff;
    [SerializeField] private GameObject BtnNotAble;

    [SerializeField] private GameObject BtnInvite;
	[SerializeField] private UITexture texPhoto;

	//점수, 무승부 
	[SerializeField] private GameObject goScore;
	[SerializeField] private UILabel labelWinning;
	[SerializeField] private UILabel labelMyScore;
	[SerializeField] private UILabel labelFriendScore;
	[SerializeField] private UILabel labelOffline;
    [SerializeField] private GameObject BtnInviteOff;

    /// <summary>
    /// Null until SetData is called; while it is unset, UpdateData returns early and GetID returns
    /// null.
    /// </summary>
    FriendVsManager.VsFriendData m_friendData = null;


	enum eScore
	{
		eNone, 	//승, 패가 없음 초기 값 
		eTied, 	//무승부
		eLose, 	//패 
		eWin,	//승
	}

	void Awake()
	{
		// Only these two buttons get click handlers here; the off, not-able and invite-off buttons
		// only reflect state.
		UIEventListener.Get(BtnChallengeOn).onClick = OnClickBtn;
		UIEventListener.Get(BtnInvite).onClick = OnClickBtn;
	}

	public void SetData(FriendVsManager.VsFriendData friendData)
	{
		m_friendData = friendData;

        UpdateData();
	}

	public string GetID()
	{
		if (m_friendData == null)
			return null;
		
		return m_friendData.strFBUserID;
	}


	/// <summary>
	/// Compares iWinCnt with iLoseCnt: 0/0 gives eNone, 3/3 gives eTied, 5/2 gives eWin and 1/4
	/// gives eLose.
	/// </summary>
	private eScore ScoreType()
	{
		if(m_friendData.iWinCnt == 0 && m_friendData.iLoseCnt == 0)
		{
			// 승, 패 초기 값임. 
			return eScore.eNone;
		}

		if(m_friendData.iWinCnt == m_friendData.iLoseCnt)
		{
			//무승부
			return eScore.eTied;
		}
		else
		{
			if(m_friendData.iWinCnt > m_friendData.iLoseCnt)
			{
				//승
				return eScore.eWin;
			}
			else if(m_friendData.iWinCnt < m_friendData.iLoseCnt)
			{
				//패
				return eScore.eLose;
			}
		}

		return eScore.eNone;
	}

	private void ShowLoginInfo()
	{
		if(m_friendData.IsOnline == false)
		{
			string strInfo = string.Empty;
			// This is the gap between server time and the last login, in ticks; for example, a
			// login 30 hours ago gives a TotalHours of 30.
			System.TimeSpan curTimeGap = new System.TimeSpan(Singleton<GlobalData>.Instance.GetServerTime().Ticks - m_friendData.LastLoginTicks);

			//로그인 한 기록이 있는지 체크. 
			if(m_friendData.LastLoginTicks > 0L)
			{
				// The buckets are: up to 12 h shows whole hours (5.8 h shows 5); 12–24 h, 24–48 h,
				// 168–336 h and beyond 336 h each use a fixed term; 48–168 h shows whole days (100
				// h shows 4).
				if(curTimeGap.TotalHours <= 12)
				{
					int hours = (int)curTimeGap.TotalHours;
					strInfo = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendLastSeen01"), hours.ToString());
				}
				else if(12 < curTimeGap.TotalHours && curTimeGap.TotalHours <= 24)
				{
					strInfo = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendLastSeen02");
				}
				else if(24 < curTimeGap.TotalHours && curTimeGap.TotalHours <= 48)
				{
					strInfo = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendLastSeen03");
				}
				else if(48 < curTimeGap.TotalHours && curTimeGap.TotalHours <= 168)
				{
					int days = (int)curTimeGap.TotalDays;
					strInfo = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendLastSeen04"), days.ToString());
				}
				else if(168 < curTimeGap.TotalHours && curTimeGap.TotalHours <= 336)
				{
					strInfo = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendLastSeen05");
				}
				else if(336 < curTimeGap.TotalHours)
				{
					strInfo = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendLastSeen06");
				}
				else
				{
					strInfo = string.Empty;
				}
			}
			else
			{
				// A LastLoginTicks of zero or less means no login is recorded, so the label is
				// blank.
				strInfo = string.Empty;
			}
			
			labelOffline.text = strInfo;
		}
	}

	private void ShowScore()
	{
		/// 승패 정보 셋팅. 
		if(m_friendData.iWinCnt == 0 && m_friendData.iLoseCnt == 0)
		{
			// With no matches played, both score labels stay blank instead of showing 0.
			labelMyScore.text = string.Empty;
			labelFriendScore.text = string.Empty;
		}
		else
		{
			// iWinCnt fills the viewer's score label and iLoseCnt fills the friend's, so the
			// counts are read from the viewer's side.
			labelMyScore.text = m_friendData.iWinCnt.ToString();
			labelFriendScore.text = m_friendData.iLoseCnt.ToString();
		}

		//승패 정보에 따른 텍스트 셋팅. 
		eScore type = ScoreType();
		if(type == eScore.eNone)
		{
			labelWinning.text = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendListNoMatches");
		}
		else if(type == eScore.eWin)
		{
			labelWinning.text = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendListWinning");
		}
		else if(type == eScore.eLose)
		{
			labelWinning.text = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendListBeating");
		}
		else if(type == eScore.eTied)
		{
			labelWinning.text = I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendListTied");
		}
	}

	private bool IsScoreMode()
	{
		//음수면 점수 정보가 있기 때문에 점수를 표시하는 모드임. 
		if(m_friendData.WinningChips < 0) 
		{
			// Zero or positive WinningChips selects coin mode instead, where UpdateData shows the
			// chip count.
			return true;
		}

		return false;
	}

	public void UpdateData()
	{
		if(m_friendData == null)
			return;
		
		// Without a texture, the photo object is hidden, but its earlier mainTexture is left in
		// place.
		if(m_friendData.tex != null)
		{
			texPhoto.gameObject.SetActive(true);
			texPhoto.mainTexture = m_friendData.tex;
		}
		else
		{
			texPhoto.gameObject.SetActive(false);
		}

		if (m_friendData.IsAKFriend == true)
        {
            // BtnInvite is hidden at the end of this branch too, so no invite control shows for
            // these friends.
            BtnInviteOff.SetActive(false);

            //레벨 보여주기. 
            labelLevel.text = m_friendData.Level.ToString();

			// 코인과 승패를 표시해 줄 모드인지 체크. 
			//  승패
			if(IsScoreMode())
			{
				goCoin.SetActive(false);
				goScore.SetActive(true);

				// 승패 보여주기. 
				ShowScore();
			}
			else
			{
				goCoin.SetActive(true);
				goScore.SetActive(false);

				// 사용자가 사용한 코인을 표시. 
				if(m_friendData.WinningChips > 0)
				{
					// In coin mode WinningChips is never negative, so this path only maps 0 to
					// "0"; 250 shows as "250".
					labelCoin.text = m_friendData.WinningChips.ToString();
				}
				else
				{
					labelCoin.text = "0";
				}
			}

			//이름 보여주기.
            labelName.text = m_friendData.strNickName;

			//UI처리 
			goLevel.SetActive(true);
			// These are defaults before the online check; the online branch turns the offline icon
			// off and the online marker on.
			objOfflineIcon.SetActive(true);
			BtnNotAble.SetActive(false);

			// 기본 값으로 초기화. 
			objOnline.SetActive(false);

			//온라인 오프라인 처리.
			if(m_friendData.IsOnline == true)
			{
				// Online friends need both IsEqualRevision and IsEqualBuildVersion to be
				// challenged, while offline friends below need only IsEqualBuildVersion.
				objOnline.SetActive(true);
				objOfflineIcon.SetActive(false);

				//클라이언트 버전, 프로토콜 버전 체크. 
				if(m_friendData.IsEqualRevision && m_friendData.IsEqualBuildVersion)
				{
					//요청 가능 체크. 
					if(m_friendData.IsRequestReady())
					{
						BtnChallengeOn.SetActive(true);	
						BtnChallengeOff.SetActive(false);	
					}
					else
					{
						BtnChallengeOn.SetActive(false);	
						BtnChallengeOff.SetActive(true);	
					}
				}
				else
				{
					// On a version mismatch, BtnNotAble replaces both challenge buttons.
					BtnNotAble.SetActive(true);
					BtnChallengeOn.SetActive(false);	
					BtnChallengeOff.SetActive(false);	
				}
			}
			else
			{
				//마지막 로그인 정보를 표시해줄 모드인지 체크함. 승패를 표시하느냐 안하느냐의 차이임. 
				if(IsScoreMode())
				{
					//마지막 접속 정보를 보여주기. 
					ShowLoginInfo();
				}
				else
				{
					// Coin-mode rows show a fixed offline text instead of a last-seen time.
					labelOffline.text = I2.Loc.LocalizationManager.GetTermTranslation("Offline_Top_Text");
				}

				//클라이언트 버전 체크. 
				if(m_friendData.IsEqualBuildVersion)
				{
					//요청 가능 체크. 
					if(m_friendData.IsRequestReady())
					{
						BtnChallengeOn.SetActive(true);	
						BtnChallengeOff.SetActive(false);	
					}
					else
					{
						BtnChallengeOn.SetActive(false);	
						BtnChallengeOff.SetActive(true);	
					}
				}
				else
				{
					BtnNotAble.SetActive(true);
					BtnChallengeOn.SetActive(false);	
					BtnChallengeOff.SetActive(false);	
				}
			}

			// The invite button is shown only for friends outside IsAKFriend.
			if(BtnInvite.activeSelf == true) BtnInvite.SetActive(false);
		}
		else
		{
			//이름 보여주기.
			labelName.text = m_friendData.strNickName;

			// Rows for friends outside IsAKFriend hide level, chips, score, online state and every
			// challenge button, leaving the name and one invite control.
			if(objOfflineIcon.activeSelf == true) objOfflineIcon.SetActive(false);
			if(goCoin.activeSelf == true) goCoin.SetActive(false);
			if(goLevel.activeSelf == true) goLevel.SetActive(false);
			if(goScore.activeSelf == true) goScore.SetActive(false);


			//UI처리 
			BtnChallengeOn.SetActive(false);	
			BtnChallengeOff.SetActive(false);
			objOnline.SetActive(false);
			objOfflineIcon.SetActive(false);
            BtnNotAble.SetActive(false);

            //초대 가능하면 초대 버튼을 표시함. 
            if (m_friendData.IsRequestReady())
			{
				// BtnInviteOff has no click handler, so an invite can only be sent while
				// IsRequestReady is true.
				BtnInvite.SetActive(true);
				BtnInviteOff.SetActive(false);
			}
			else
			{
				BtnInvite.SetActive(false);
				BtnInviteOff.SetActive(true);
			}
		}
	}

	public void Clear()
	{
		// Only the widget's texture reference is dropped; m_friendData and its tex are kept.
		if(texPhoto.mainTexture != null)
		{
			texPhoto.mainTexture = null;
		}
	}
		
	void OnClickBtn(GameObject obj)
	{
		if(obj == BtnChallengeOn)
		{
			// A challenge needs loaded data and a friend with IsAKFriend; the popup's callback
			// receives a user id and ignores ids other than this row's.
			if(m_friendData != null && m_friendData.IsAKFriend == true)
			{
				Singleton<FriendVsManager>.Instance.ShowStageSelectPopup(m_friendData.strFBUserID, m_friendData.strNickName, UpdateDataForChallengeResetTime);
			}
		}
		else if(obj == BtnInvite)
		{
			//초대 보내기. 
			string msg = I2.Loc.LocalizationManager.GetTermTranslation("Invite_FacebookMsg");
			// An empty or missing message term stops the invite before any request is made.
			if(string.IsNullOrEmpty(msg))return;

			Singleton<FacebookInterface>.Instance.RequestInvitation(
				OnCallbackInvite, 
				m_friendData.strFBUserID, 
				msg);
		}
	}

	private void OnCallbackInvite(bool success, Facebook.Unity.IAppRequestResult result)
	{
		if(success)
		{
            // A successful call without a RequestID takes the else path and shows an OK message
            // naming the friend.
            if (string.IsNullOrEmpty(result.RequestID) == false)
            {
                var friendList = new System.Collections.Generic.List<NetworkCommon.InviteSocialFriendInfo>();
                var toUserID = string.Empty;
                // Only the last id in result.To is kept as the recipient.
                foreach (string id in result.To)
                {
                    toUserID = id;
                }

                // 서버에 요청.
                var CamPlay = new NetworkCommon.InviteSocialFriendInfo();
                CamPlay.strFriendFBID = toUserID;
                CamPlay.strFriendNickName = m_friendData.strNickName;
                friendList.Add(CamPlay);

                // The server is sent one invited friend, with the Facebook id taken from the
                // result and the nickname taken from this row.
                Singleton<GameObjectNetworkFrame>.Instance.RequestInviteSocialFriendReq(friendList);

                //시간 정보 갱신. 
                SetRequestTime();

                // UI 상태 갱신 해줌. 
                UpdateData();

				//미션 이벤트
				Singleton<MCGoliathManager>.Instance.EventInviteFriend(1);
            }
            else
            {
                // 요청 실패 
                PanelPopupMessage popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
                popup.SetData(CommonDefines.MessageType.OK, string.Format(I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_InviteQuiesceInfo"), m_friendData.strNickName));
                UIPopupPanelManager.PlayPopup(popup);
            }
		}

		// This runs on success and failure alike, passing this same callback to CancelInvitation.
		Singleton<FacebookInterface>.Instance.CancelInvitation(OnCallbackInvite);
	}

	private void SetRequestTime()
	{
		// Reads the duration string from config, converts it with StringToTimeSpan, and sets
		// RequstResetTick to server time plus that span; for example, a 10-minute duration moves
		// it 6,000,000,000 ticks ahead.
		string strResetTime = Singleton<TableManager>.Instance.GetConfigValue<string>("FriendFloatingPopUp_Duration");
		long resetRequest = NetworkCommon.StaticUtil.StringToTimeSpan(strResetTime).Ticks;
		m_friendData.RequstResetTick = Singleton<GlobalData>.Instance.GetServerTime().Ticks + resetRequest;
	}

	//FriendVSManager에서 강제로 버튼들을 refresh 시킬 경우 사용한다. 
	public void ResetRequestTime()
	{
		// Unlike the challenge path, this redraws the whole row through UpdateData.
		m_friendData.RequstResetTick = 0;
		UpdateData();
	}

	//Challenger 버튼을 누른 경우에는 객체 자체를 refresh 시키지 않고 시간만 리셋 시켜줌. 
	private void UpdateDataForChallengeResetTime(string strFBUserID)
	{
		// The popup callback can carry another friend's id, and only the matching row updates.
		if(strFBUserID != m_friendData.strFBUserID)
			return;
		
		//시간 정보 갱신. 
		SetRequestTime();
    
		// off 로 바꿔준다. 
		BtnChallengeOff.SetActive(true);
		// Buttons are set directly instead of through UpdateData, so the rest of the row stays as
		// it was.
		BtnChallengeOn.SetActive(false);
        BtnNotAble.SetActive(false);
        BtnInviteOff.SetActive(false);

        //즉시 요청 시간 갱신 함수 호출 시켜줌. 
        Singleton<FriendVsManager>.Instance.UpdateFriendRequestTime(strFBUserID, m_friendData.RequstResetTick);
	}
}
