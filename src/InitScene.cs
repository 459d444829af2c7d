// Server Connection 후 Check 필요한 data (dbid, item id, name.. etc) call 해서 데이터 설정
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using Nettention.Proud;
using NetworkCommon;
using System.Collections.Generic;
using Firebase.Messaging;

public class InitScene : MonoBehaviour, IMessageListener
{
	enum State
	{
		None,
		CheckMaintanence, // 점검 체크
		CheckVersion, // Local에 있는 정보와 서버정보 체크
		Connect, //서버에 있는 프론트 서버 정보를 받아옴(A, F, M... 종류에 따라 호출되는 명령코드 달라짐)
		CheckPatch,
		Patch,
		PatchEnd,

		LogIn,
		PrivacyPolicy,
		Load,
		CheckInApps,
		ProcessInAppItems,
		End,
		NextScene
	}

	[SerializeField]
	private TitleScript scriptTitle;
	/// <summary>
	/// 하단의 log 메시지를 표시할 부모
	/// </summary>
	[SerializeField]
	private Transform transLogParent;

	/// <summary>
	/// 로그를 남길 때 참조할 label.
	/// </summary>
	[SerializeField]
	private UILabel labelLogOrigin;

	private State m_nextState;
	private int m_check_vserver_count;
	private const int TRY_MAX_COUNT = 0; // try count for retry connect

	#region Re Purchase Process
	private bool m_isRePurchaseProcessing;
	private List<InAppManager.PurchasedProductInfo> m_listProducts;
	private Action m_actionProcessEnd;
	#endregion

	/// <summary>
	/// 네트워크 메시지 리스너
	/// </summary>
	public NetworkCommon.MessageListener Listener { get; private set; }

	#region Unity Flow
	private void Awake()
	{
		if (Singleton<GlobalData>.Instance.game_mode == CommonDefines.GameMode.Offline)
			return;

		Singleton<GlobalData>.Instance.game_mode = CommonDefines.GameMode.None;
	}

	// Use this for initialization
	private void Start ()
	{
        GoogleAnalytics.SendEvent(AnalyticsDefine.Category.User.ToString(), AnalyticsDefine.Action.StartGame.ToString(), Singleton<VersionManager>.Instance.GetBundleVersion());
        
		Init();
	}

	private void OnDestroy()
	{
		Singleton<VersionManager>.Instance.SetCallback(null);
		ReleaseListener();

		InAppManager.OnCheckInventoryCompleteEvent -= OnInvenCheckComplete;
		InAppManager.OnConsumeCompleteEvent -= OnInAppConsume;

		UIPopupPanelManager.CloseAll();
	}
	#endregion
	
	#region Init
	/// <summary>
	/// initialize game.
	/// </summary>
	private void Init()
	{
		if(Singleton<TableManager>.Instance_noneCreate != null)
		{
			Singleton<TableManager>.Instance.Clear();
		}

		Singleton<VersionManager>.Instance.SetCallback(scriptTitle.UpdateDownloadState);

		m_check_vserver_count = 0;

		UIPopupPanel pnl = Singleton<PopupUI>.Instance.GetPanel("Title");
		UIPopupPanelManager.Play(pnl);

		InAppManager.OnCheckInventoryCompleteEvent +=OnInvenCheckComplete;
		InAppManager.OnConsumeCompleteEvent += OnInAppConsume;

		InitListener();

		SetState(State.CheckMaintanence);
	}

	private void SetState(State next, float delay = 0f)
	{
		m_nextState = next;

		StartCoroutine(SetState(delay));
	}

	private IEnumerator SetState(float delay)
	{
		scriptTitle.Wait(true);
		scriptTitle.LoginBtn(false);

		yield return new WaitForSeconds(delay);

		switch (m_nextState) {
		
		case State.CheckMaintanence:
			{
				// 오프라인 모드 일때
				if (Singleton<GlobalData>.Instance.game_mode == CommonDefines.GameMode.Offline) {
					SetMaintenanceState(true);
				}
				else {
					string url = UrlData.GetMaintenanceUrl();
					if (!string.IsNullOrEmpty(url))
						MonoSingleton<WWWManager>.Instance.LoadWWWAsync(url, OnResCheckMaintenance);
					else
						SetMaintenanceState(false);
				}
			}
			break;
		case State.CheckVersion:
			#if UNITY_EDITOR
			Singleton<TableManager>.Instance.SaveUserSettingToPlayer();
			#endif

			scriptTitle.SetOfflineBtn();
			scriptTitle.OfflineBtn(true);

			if (Singleton<GlobalData>.Instance.game_mode == CommonDefines.GameMode.Offline) {
				scriptTitle.OfflineBtn(false);
				Singleton<GameObjectNetworkFrame>.Instance.Init();
				Singleton<MatchNetworkFrame>.Instance.Init();

				Singleton<VersionManager>.Instance.LoadLocalResourceData(success => {
					if (success)
					{
						MonoSingleton<ResourceManager>.Instance.Initialize();
						Singleton<UserManager>.Instance.LocalUser.playerData.ValidateItems();
						InAppManager.Instance.Clear();
						SetState(State.NextScene);
					}
					else
					{
						BasePhase.ProcessError("Error", "Can't Load Local Resources");
					}
				});
			}
			else {
				bool isSavedLiveUserChecked = Singleton<LocalData>.Instance.LoadBool(LocalData.DataType.IsLiveUser);
				if (isSavedLiveUserChecked) {
					// 라이브 서버 유저이면
					SetConnectState(false);
				}
				else
				{
					string url = UrlData.GetCheckReviewUrl();
					if (!string.IsNullOrEmpty(url)) {
						// 리뷰 서버인지 체크
						MonoSingleton<WWWManager>.Instance.LoadWWWAsync(url, OnResCheckVServer);
					}else
						SetConnectState(false);
				}
			}
			break;
		case State.Connect:
		
			// 서버에 있는 프론트 서버 정보 요청
			Singleton<GameObjectNetworkFrame>.Instance.Init();
			Singleton<MatchNetworkFrame>.Instance.Init();

			string user_url = UrlData.VServerURL(new KeyValuePair<string, int>());
			MonoSingleton<Authenticator>.Instance.RequestServerInfos(user_url);

			break;
		case State.Load:

			scriptTitle.Wait(true);
			scriptTitle.LoginBtn(false);
			scriptTitle.OfflineBtn(false);

			Singleton<GlobalData>.Instance.sagadata_download_complete = false;

			//====== Game Goliath
			if (null==GameGoliath.Instance)
			{

				string businessId = "YOUR_FACEBOOK_BUSINESS_ID";
				GameGoliath.facebookBusinessIdnr = businessId;

				// Access the Prefab in the Resources folder
				UnityEngine.Object MCGoliathObj = Resources.Load("Prefab/MCGoliathObject");

				// And instantiate it
				Instantiate(MCGoliathObj);
			}


			//====== Sub Ver Facebook
			GameGoliath.user_id = Singleton<UserManager>.Instance.LocalUser.ID.ToString();
			GameGoliath.sessionId = Authenticator.Instance_noneCreate.IntantGUIDKey;
			GameGoliath.facebookIdnr = Singleton<UserManager>.Instance.LocalUser.playerData.FBUserID;
			//==================

			MonoSingleton<ResourceManager>.Instance.Initialize();

			if (Singleton<GlobalData>.Instance.game_mode != CommonDefines.GameMode.Offline) {

				var usingLibraAbTest = Singleton<TableManager>.Instance.GetConfigValue<bool>("UsingLibraABKey");
				if(usingLibraAbTest)
					Singleton<LibraManager>.Instance.InitLibraData();

				var libraResults = Singleton<LibraManager>.Instance.GetResultData();
				Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyABTestGroupInfo(libraResults);
			}

			Singleton<EventScheduleManager>.Instance.Initialize();

			SetState(State.LogIn, 1f);

			break;
		case State.LogIn:
			Singleton<UserManager>.Instance.LocalUser.playerData.ValidateItems();
			SetState(State.PrivacyPolicy, 1f);

			break;
		case State.PrivacyPolicy:

			if (Singleton<GlobalData>.Instance.privacy_policy == 0)
			{
				if (CommonDefines.ShowPolicy() == 1)
				{
					PanelPopupPrivacy1 panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupPrivacy1>("PanelPopupPrivacy1");
                    UIPopupPanelManager.PlayPopup(panel);
				}
				else if (CommonDefines.ShowPolicy() == 2)
				{
					PanelPopupPrivacy2 panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupPrivacy2>("PanelPopupPrivacy2");
                    UIPopupPanelManager.PlayPopup(panel);
				}
				else
					SetState(State.CheckInApps);
			}
			else if (Singleton<GlobalData>.Instance.privacy_policy == 1 && Singleton<GlobalData>.Instance.ShowTargetAdPopupSession()) {

				PanelPopupTargetedAd panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
				panel.SetPopupContext("video_ad");
                UIPopupPanelManager.PlayPopup(panel);
			}
			else
				SetState(State.CheckInApps);

			break;
		case State.CheckInApps:

			TimeSpan t = DateTime.Now.Subtract(DateTime.UtcNow); // 지역 시간과 utc 타임과의 차이
			GCMManager.Setup(Singleton<UserManager>.Instance.LocalUser.ID.ToString(), Mathf.RoundToInt((float)t.TotalHours));
			
			var list = Singleton<TableManager>.Instance.GetInAppItems();
			if(list != null)
			{
				string[] productIds = new string[list.Count];
				for(int i = 0, max = list.Count; i < max; ++i)
				{
					productIds[i] = list[i].ProductID;
				}
				InAppManager.Instance.Init(productIds);
			}
            
			break;

		case State.ProcessInAppItems:

			bool result = CheckExistProductsToConsume(OnRePurchaseProcessEnd);
			if (!result)
				SetState(State.End);
			
			break;

		case State.End:
			SetState(State.NextScene);
			break;
		case State.NextScene:
            
			bool tutorial = Singleton<TutorialManager>.Instance.IsNeedPlayTutorial(TutorialManager.Type.Init);
			if (tutorial)
				SceneManager.LoadScene(CommonDefines.Scenes.Main.ToString(), LoadSceneMode.Additive);
			else
				SceneManager.LoadScene(CommonDefines.Scenes.Main.ToString());

			break;
		}
	}
	#endregion

	#region Customize Func.
	/// <summary>
	/// Set Maintenance state
	/// </summary>
	/// <param name="set_offline"></param>
	private void SetMaintenanceState(bool set_offline)
	{
		if (set_offline)
			Singleton<GlobalData>.Instance.game_mode = CommonDefines.GameMode.Offline;

		SetState(State.CheckVersion);
	}

	/// <summary>
	/// Set Connect State
	/// </summary>
	/// <param name="is_review_version"></param>
	private void SetConnectState(bool is_review_version)
	{
		UrlData.SetReviewServer(is_review_version);
		
		// 리뷰 서버가 아닐 경우에는 Localization Check 후, 서버 세팅
		if(VolatileMonoSingleton<LocalizationVersionChecker>.Instance_noneCreate != null) {
			VolatileMonoSingleton<LocalizationVersionChecker>.Instance_noneCreate.CheckLocalizationVersion();
		}
		
		SetState(State.Connect);

	}

	/// <summary>
	/// called after go through inapp item check process.
	/// </summary>
	private void OnRePurchaseProcessEnd()
	{
		SetState(State.End);
	}

	private void RetryFacebookLoginWhenError306(string errorCode)
	{
		Singleton<FacebookInterface>.Instance.Login();
	}
	#endregion

	#region Network Listener
	private void InitListener()
	{
		Listener = new MessageListener(this);
	}
	private void ReleaseListener()
	{
		if(Listener != null)
			Listener.RemoveListener();
	}

	/// <summary>
	/// 인증서버에서 인증 정보를 받음
	/// </summary>
	/// <param name="packet"></param>
	[ProtocolMethod(Protocol.ObserverAuthorizationResult, eMethodSequence.Second)]
	private void OnAuth(Pack_Authorization_Result packet)
	{
		if (packet.code == ErrCode.Success)
		{
			scriptTitle.OfflineBtn(false);
		}
	}

	/// <summary>
	/// 비디오 광고 정보를 받음
	/// </summary>
	/// <param name="packet"></param>
	[ProtocolMethod(Protocol.ClientNotifyProgressiveVideoADInfo, eMethodSequence.Second)]
	private void OnNotifyProgressiveVideoADInfo(Pack_NotifyProgressiveVideoADInfo packet)
	{
	}

	/// <summary>
	/// 정식 회원 등록 처리후
	/// </summary>
	/// <param name="packet"></param>
	[ProtocolMethod(Protocol.Auth_Reg, eMethodSequence.Second)]
	private void OnRegistResult(Pack_FrontServerRegistResult packet)
	{
		if (packet.code == ErrCode.Success)
		{
			Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.ALL);

			scriptTitle.Wait(false);

			string signed = PlayerPrefs.GetString("already_login");
			if (!string.IsNullOrEmpty(signed))
				Authenticator.Instance.ConnectPing(true);
			else
				scriptTitle.LoginBtn(true);

			StartCoroutine("LoginResult");
		}
	}
	#endregion

	#region InAppItems Check Process
	private void OnInvenCheckComplete(bool result)
	{
		if (result)
			SetState(State.ProcessInAppItems);
		else
			SetState(State.End);
	}
	#endregion


	/// <summary>
	/// check Result of maintenance url.
	/// </summary>
	/// <param name="data"></param>
	private void OnResCheckMaintenance(WWWManager.WWWObject data)
	{
		if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
		{
			m_check_vserver_count = 0;

			if (data.www.text == null || data.www.text.Length == 0)
				SetMaintenanceState(false);
			else
			{
				DateTime end_term;
				if(DateTime.TryParse(data.www.text, out end_term))
				{
					PanelPopupMaintenance pnl = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMaintenance>("PanelPopupMaintanence");
					pnl.Show(end_term, is_offline => {
						SetMaintenanceState(is_offline);
					});
				}
				else
					SetMaintenanceState(false);
			}
		}
		else
		{
			// 정상적으로 서버 체크 완료된 경우가 아니라면, 서버 체크에 실패한 것으로 간주.
			if(m_check_vserver_count >= TRY_MAX_COUNT)
			{
				MonoSingleton<WWWManager>.Instance.Clear(UrlData.GetMaintenanceUrl());
				m_check_vserver_count = 0;

				if(Singleton<GlobalData>.Instance.show_offlinepopup == false)
				{
					PanelPopupOfflineMode pnl = Singleton<PopupUI>.Instance.GetPanel<PanelPopupOfflineMode>("PanelPopupOfflineMode");
					UIPopupPanelManager.PlayPopup(pnl);
					pnl.SetHiddenLabel(".");
				}
			}
			else
				m_check_vserver_count++;
		}
	}

	/// <summary>
	/// Check Review Vserver service
	/// </summary>
	/// <param name="data"></param>
	private void OnResCheckVServer(WWWManager.WWWObject data)
	{
		if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
		{
			m_check_vserver_count = 0;

			bool isReviewVersion = false;

			string local_version = Singleton<VersionManager>.Instance.GetBundleVersion();
			string web_version = data.www.text;
			if (string.IsNullOrEmpty(local_version) == false &&
				string.IsNullOrEmpty(web_version) == false)
			{
				string[] localStrs = local_version.Split(new char[] { '.' });
				string[] webStrs = web_version.Split(new char[] { '.' });
				if (localStrs.Length == webStrs.Length)
				{
					isReviewVersion = true;
					for (int i = 0, max = localStrs.Length; i < max; ++i)
					{
						if (localStrs[i] != webStrs[i])
						{
							isReviewVersion = false;
							break;
						}
					}
				}
			}

			SetConnectState(isReviewVersion);
		}
		else
		{
			// 정상적으로 서버 체크 완료된 경우가 아니라면, 서버 체크에 실패한 것으로 간주.
			if (m_check_vserver_count >= TRY_MAX_COUNT)
			{
				MonoSingleton<WWWManager>.Instance.Clear(UrlData.GetCheckReviewUrl());
				m_check_vserver_count = 0;

				if(Singleton<GlobalData>.Instance.show_offlinepopup == false)
				{
					PanelPopupOfflineMode pnl = Singleton<PopupUI>.Instance.GetPanel<PanelPopupOfflineMode>("PanelPopupOfflineMode");
					UIPopupPanelManager.PlayPopup(pnl);
					pnl.SetHiddenLabel("..");
				}
			}
			else
				m_check_vserver_count++;
		}
	}

	/// <summary>
	/// Recv Restore purchase result
	/// </summary>
	/// <param name="packet"></param>
	[ProtocolMethod(Protocol.C2F_RestorePurchasedItemResult, eMethodSequence.Second)]
	private void OnRestorePurchaseItemResult(Pack_PurchaseItems packet)
	{
		SetConsumeProcess(packet.errCode);
	}

	/// <summary>
	/// 인앱 상품 체크후, consume 완료 된 경우.
	/// </summary>
	/// <param name="id"></param>
	private void OnInAppConsume(string id)
	{
		SetNextInappProduct(id);
	}

	/// <summary>
	/// 로그인 결과에서 문제 없을 경우 완료처리
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoginResult()
	{
		while (true)
		{
			string already_login = PlayerPrefs.GetString("already_login");
			if (string.IsNullOrEmpty(already_login) == false)
			{
				if(UrlData.ActiveServerIndex == (int)VserverInfo.MyVServer.Live)
					Singleton<LocalData>.Instance.SaveBool(LocalData.DataType.IsLiveUser, true);

				SetState(State.Load);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// 개인정보처리방침 update
	/// </summary>
	/// <param name="packet"></param>
	[ProtocolMethod(Protocol.TitleC2S_NotifyPrivacyPolicyUpdateResult, eMethodSequence.Second)]
	private void OnPrivacyPolicyUpdateResult(Pack_PrivacyPolicyUpdateResult packet)
	{
		if (packet.code == ErrCode.Success) {
			SetState(State.PrivacyPolicy);
		}
	}

	/// <summary>
	/// start data 미처리 상품이 있는지 체크 요청전 처리.
	/// </summary>
	/// <param name="action"></param>
	/// <returns></returns> 미처리 상품이 있었는지 여부 flag만 리턴, 상품이 있는 경우 경우 처리 완료 후 action call
	private bool CheckExistProductsToConsume(System.Action action)
	{
		m_listProducts = null;

		var products = InAppManager.Instance.GetPurchasedList();
		if (products.Count > 0) {
			m_listProducts = products;
			m_actionProcessEnd = action;
			StartCoroutine("RePurchaseProcess");
		}

		return m_listProducts != null;
	}

	/// <summary>
	/// In app item consume error 처리 로직
	/// </summary>
	/// <param name="error_code"></param>
	private void SetConsumeProcess(ErrCode error_code)
	{
		switch (error_code) {
			case NetworkCommon.ErrCode.IAP_Error_Already_Purchased_NonRepurchase_Product:
			case NetworkCommon.ErrCode.IAP_Error_Not_Exist_InAppPurchaseInfo:
			case NetworkCommon.ErrCode.Receipt_Verify_Duplicated:
			case NetworkCommon.ErrCode.ErrorNone:
			case NetworkCommon.ErrCode.AlreadyHaveItem:
				InAppManager.Instance.ConsumeItem(m_listProducts[0].productID);
				break;
			default:
				SetNextInappProduct(null);
				break;
		}
	}

	/// <summary>
	/// 미처리 상품 리스트 중 다음 상품을 처리
	/// </summary>
	/// <param name="product_id">consume> success 받은 product id. error 인경우는 null</param>
	private void SetNextInappProduct(string product_id)
	{
		if (m_listProducts != null && m_listProducts.Count > 0) {
			m_listProducts.RemoveAt(0);
		}

		m_isRePurchaseProcessing = false;
	}

	/// <summary>
	/// 미처리 상품 리스트 처리 중.
	/// </summary>
	/// <returns></returns>
	private IEnumerator RePurchaseProcess()
	{
		m_isRePurchaseProcessing = false;

		while (m_listProducts.Count > 0) {
			if (!m_isRePurchaseProcessing) {
				int table_id = Singleton<TableManager>.Instance.GetInAppItemID(m_listProducts[0].productID);
				if (table_id == 0)
					SetNextInappProduct(null);
				else {
					m_isRePurchaseProcessing = true;
					Singleton<GameObjectNetworkFrame>.Instance.RequestRestorePurchasedItem(table_id, m_listProducts[0].receipt, m_listProducts[0].purchaseKey);
				}
			}

			yield return null;
		}

		Utility.SafeInvoke(m_actionProcessEnd);
	}
}
