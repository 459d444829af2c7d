/// <summary>
/// Connects the game client to the session server. Public Request and Send methods fill a pack
/// object and pass it, with a numeric message id, to SessionManager.SendMessage. Private handlers
/// tagged with ProtocolMethod ids take server messages and write the results into the singleton
/// managers and GlobalData. Init must run before any handler reads Listener, and it also subscribes
/// to the InAppManager purchase and consume events. Many requests raise the PACKET touch defence
/// before or after sending, and the handlers lower it when a reply arrives. A store purchase runs
/// from OnInAppPurchase through RequestPurchaseItem to ProcessPurchaseItem, which consumes the
/// product; OnInAppConsume then lowers the INAPP block.
/// </summary>
public class GameObjectNetworkFrame : Singleton<GameObjectNetworkFrame>, NetworkCommon.IMessageListener
{
	/// <summary>
	/// Time of the last rank-property request that was actually sent. It stays null until
	/// RequestRankProperties sends one, so the first call always goes through the throttle.
	/// </summary>
	private System.Nullable<System.DateTime> _lastRequestProperty;
	/// <summary>
	/// Minimum gap between two rank-property requests. TimeSpan(hours, minutes, seconds) makes this
	/// 10 seconds.
	/// </summary>
	private System.TimeSpan _defaultRequestPropertyTerm = new System.TimeSpan(0, 0, 10);

	/// <summary>
	/// Challenge ids as strings, split on commas from the preset row's ChallengeIds in
	/// OnRankProperties. It stays null until a preset row is found, and it keeps its old value when
	/// a later lookup finds no row.
	/// </summary>
	public string[] challenge_preset;
	/// <summary>
	/// OnPvpStageUserCountResult replaces this list with the packet's list instead of merging into
	/// it. It starts empty, so GetUserCount returns an empty list before the first reply.
	/// </summary>
	private System.Collections.Generic.List<NetworkCommon.MatchUserCountInfo> m_list_matchUserCountInfo = new System.Collections.Generic.List<NetworkCommon.MatchUserCountInfo>();
	/// <summary>
	/// Created once in Init. Handlers marked with the InternalBuffer parameter type take no
	/// argument and read the raw message from Listener.InvokeMessage instead.
	/// </summary>
	public NetworkCommon.MessageListener Listener
	{
		get;
		private set;
	}
	public void Init()
	{
		// This guard makes Init safe to call again. Without it, a second call would subscribe both
		// InAppManager handlers a second time, and each completed store purchase would then call
		// RequestPurchaseItem twice.
		if (this.Listener != null)
		{
			return;
		}
		this.Listener = new NetworkCommon.MessageListener(this);
		InAppManager.OnPurchaseCompleteEvent += new InAppManager.PurchaseCompleteEvent(this.OnInAppPurchase);
		InAppManager.OnConsumeCompleteEvent += new InAppManager.ConsumeCompleteEvent(this.OnInAppConsume);
	}
	public void RequestEquipItemChange(System.Collections.Generic.IEnumerable<int> tableIds)
	{
		NetworkCommon.Pack_ListInt32 pack_ListInt = new NetworkCommon.Pack_ListInt32();
		// The ids are copied into the pack's list here, so the caller's sequence is enumerated
		// once and can change after this call.
		pack_ListInt.list.AddRange(tableIds);
		// Raises the PACKET touch block before sending. OnEquipResult lowers it whatever error
		// code comes back.
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1403, pack_ListInt);
	}
	/// <summary>
	/// With a null or empty receipt only shopId is filled, and store type, receipt and client key
	/// keep the pack's defaults. With a receipt, all three store fields are sent. OnInAppPurchase
	/// calls this with the store receipt and purchase key.
	/// </summary>
	public void RequestPurchaseItem(int shopTableId, string receiptStr = "", long purchaseKey = 0L)
	{
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		NetworkCommon.Pack_Purchase pack_Purchase = new NetworkCommon.Pack_Purchase();
		pack_Purchase.shopId = shopTableId;
		if (!string.IsNullOrEmpty(receiptStr))
		{
			pack_Purchase.storeType = InAppManager.Instance.GetStoreType();
			pack_Purchase.receipt = receiptStr;
			pack_Purchase.clientKey = purchaseKey;
		}
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1400, pack_Purchase);
	}
	/// <summary>
	/// Differs from RequestPurchaseItem in three ways. It does nothing at all for a null or empty
	/// receipt, it always fills the store fields, and it raises no touch block. The handler tagged
	/// 1407 passes the reply to the same ProcessPurchaseItem that purchases use.
	/// </summary>
	public void RequestRestorePurchasedItem(int shopTableId, string receiptStr = "", long purchaseKey = 0L)
	{
		if (string.IsNullOrEmpty(receiptStr))
		{
			return;
		}
		NetworkCommon.Pack_Purchase pack_Purchase = new NetworkCommon.Pack_Purchase();
		pack_Purchase.shopId = shopTableId;
		pack_Purchase.storeType = InAppManager.Instance.GetStoreType();
		pack_Purchase.receipt = receiptStr;
		pack_Purchase.clientKey = purchaseKey;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1407, pack_Purchase);
	}
	public void RequestRecoverItem(int tableId)
	{
		// OnRecoverItemResult lowers this block without reading the packet's contents.
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		NetworkCommon.Pack_Int32 pack_Int = new NetworkCommon.Pack_Int32();
		pack_Int.integer = tableId;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1402, pack_Int);
	}
	public void RequestChangeNickName(string nickname)
	{
		// OnRecvChangeNickName lowers the PACKET block on any reply it receives, whatever the
		// error code.
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		NetworkCommon.Pack_String pack_String = new NetworkCommon.Pack_String();
		pack_String.str = nickname;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1304, pack_String);
	}
	/// <summary>
	/// The local player object fills its own fields straight from the raw message. No key lookup is
	/// made, because playerData is a single record and not a list.
	/// </summary>
	[NetworkCommon.ProtocolMethod(1301, NetworkCommon.eMethodSequence.First)]
	[NetworkCommon.MethodParameter(NetworkCommon.ePackableArgumentType.InternalBuffer)]
	private void OnLocalPlayerData()
	{
		Player localPlayer = Singleton<UserManager>.Instance.LocalUser.playerData;
		localPlayer.SetMessage(this.Listener.InvokeMessage);
	}
	[NetworkCommon.ProtocolMethod(1303, NetworkCommon.eMethodSequence.First)]
	[NetworkCommon.MethodParameter(NetworkCommon.ePackableArgumentType.InternalBuffer)]
	private void OnLocalPlayerPvPHistory()
	{
		// GetDefaultKey reads, from the raw buffer, the key that PlayHistory declares as its
		// default. The key is converted to long so it can be compared with the IDs already in the
		// list.
		long id = System.Convert.ToInt64(NetworkCommon.PackableUtil.GetDefaultKey(this.Listener.InvokeMessage, typeof(PlayHistory)));
		// Update or insert by ID. A history with the same ID is refilled in place, otherwise a new
		// one is appended. Repeated messages for one ID therefore never create duplicates, and
		// histories are not sorted, unlike items.
		PlayHistory playHistory = Singleton<UserManager>.Instance.LocalUser.Histories.Find((PlayHistory p) => p.ID == id);
		if (playHistory == null)
		{
			playHistory = new PlayHistory();
			Singleton<UserManager>.Instance.LocalUser.Histories.Add(playHistory);
		}
		playHistory.SetMessage(this.Listener.InvokeMessage);
	}
	[NetworkCommon.ProtocolMethod(1304, NetworkCommon.eMethodSequence.First)]
	[NetworkCommon.MethodParameter(NetworkCommon.ePackableArgumentType.InternalBuffer)]
	private void OnGameItem()
	{
		// Same update-or-insert by ID as the history handlers, using GameItem's default key.
		long id = System.Convert.ToInt64(NetworkCommon.PackableUtil.GetDefaultKey(this.Listener.InvokeMessage, typeof(GameItem)));
		GameItem gameItem = Singleton<UserManager>.Instance.LocalUser.Items.Find((GameItem p) => p.ID == id);
		if (gameItem == null)
		{
			gameItem = new GameItem();
			Singleton<UserManager>.Instance.LocalUser.Items.Add(gameItem);
		}
		// The list is sorted by TableID on every message, including updates to an item already in
		// it, once SetMessage has filled the item's fields.
		gameItem.SetMessage(this.Listener.InvokeMessage);
		Singleton<UserManager>.Instance.LocalUser.Items.Sort((GameItem left, GameItem right) => left.TableID.CompareTo(right.TableID));
	}
	[NetworkCommon.ProtocolMethod(1403, NetworkCommon.eMethodSequence.First)]
	private void OnEquipResult(NetworkCommon.Pack_ErrCode packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// On ErrorNone the equipped list is rebuilt from all owned items. On any other code the
		// block is still lowered above, but the local equipment stays as it was.
		if (packet.errCode == NetworkCommon.ErrCode.ErrorNone)
		{
			Singleton<UserManager>.Instance.LocalUser.playerData.MakeEquipGameList(Singleton<UserManager>.Instance.LocalUser.Items);
		}
	}
	[NetworkCommon.ProtocolMethod(1402, NetworkCommon.eMethodSequence.First)]
	private void OnRecoverItemResult(NetworkCommon.Pack_ErroCodeInt32 packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}
	[NetworkCommon.ProtocolMethod(1400, NetworkCommon.eMethodSequence.First)]
	private void OnPurchaseItemResult(NetworkCommon.Pack_PurchaseItems packet)
	{
		this.ProcessPurchaseItem(packet);
		// The error haptic fires after ProcessPurchaseItem has already lowered the blocks. Restore
		// replies go through the same processing but give no haptic.
		if (packet.errCode != NetworkCommon.ErrCode.ErrorNone)
		{
			Singleton<HapticManager>.Instance.Play(HapticManager.Type.Notification_error);
		}
	}
	[NetworkCommon.ProtocolMethod(1407, NetworkCommon.eMethodSequence.First)]
	private void OnRestorePurchaseItemResult(NetworkCommon.Pack_PurchaseItems packet)
	{
		this.ProcessPurchaseItem(packet);
	}
	/// <summary>
	/// Shared by purchase and restore replies. isActivatedProduct is true when this shop entry is the store
	/// product currently in progress. Only then is the store purchase consumed on success, or the
	/// in-app touch block released on failure.
	/// </summary>
	private void ProcessPurchaseItem(NetworkCommon.Pack_PurchaseItems packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// Looks up the shop row by the shop id that the reply carries. The same key is looked up
		// again further down for the hearts path.
		TableHeader.TableHeader_Store_New4 data = TableManager.GetData<TableHeader.TableHeader_Store_New4>(TableManager.TableType.Store_New4, packet.shopID);
		// If data is null, isActivatedProduct is false, so the store product is neither consumed nor unblocked
		// here.
		bool isActivatedProduct = data != null && data.ProductID == InAppManager.Instance.ActivatedProductID;
		if (packet.errCode == NetworkCommon.ErrCode.ErrorNone)
		{
			// Each updated item whose table row exists is passed to ChangeEquipItem. Ids without a
			// row are skipped silently, and an empty update list changes nothing.
			for (int i = 0, packetUpdateInfosCnt = packet.updateInfos.Count; i < packetUpdateInfosCnt; i++) {

				TableHeader.TableHeader_ItemBase dataInfo = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_ItemBase>(packet.updateInfos[i].tableId);
				if (dataInfo == null)
					continue;
				Singleton<UserManager>.Instance.LocalUser.playerData.ChangeEquipItem(dataInfo);
			}
			if (isActivatedProduct)
			{
				// Only the product in progress is consumed. OnInAppConsume, which is subscribed to
				// the consume-complete event, is what lowers the INAPP block on this path.
				InAppManager.Instance.ConsumeItem(data.ProductID);
			}
			if (NetworkCommon.StaticUtil.IsIAP(packet.shopID))
			{
				// Revenue is reported only for shop ids that IsIAP accepts. It uses the price
				// taken from the shop row and the player's current level.
				int level = Singleton<UserManager>.Instance.LocalUser.playerData.Level;
				AdjustManager.Revenue(NetworkCommon.StaticUtil.GetPrice(data), data.ProductID, 0, level);
			}
			TableHeader.TableHeader_Store_New4 productData = TableManager.GetData<TableHeader.TableHeader_Store_New4>(TableManager.TableType.Store_New4, packet.shopID);
			// The hearts path needs a row whose family is Hearts and a local saga save. If either
			// is missing, nothing more happens after the revenue step.
			if (productData != null)
			{
				TableHeader.Enum_ProductFamily productFamily = productData.ProductFamily;
				if (productFamily == TableHeader.Enum_ProductFamily.Hearts)
				{
					JSONSaga sagaDataInLocal = Singleton<GlobalData>.Instance.GetSagaDataInLocal();
					if (sagaDataInLocal != null)
					{
						TableHeader.TableHeader_CommonConfig staminaMaxConfig = TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ChallengeSaga_Stamina_Max");
						TableHeader.TableHeader_Store_New4 heartPack = TableManager.GetData<TableHeader.TableHeader_Store_New4>(TableManager.TableType.Store_New4, packet.shopID);
						// Worked example: stamina 3, pack Amount 5 and a Value1 of "5" give
						// stamina 8. That is at or over the max, so recovertime is reset to 0.
						// With stamina 3, Amount 5 and a max of 10, recovertime is left unchanged.
						sagaDataInLocal.stamina += heartPack.Amount;
						if (sagaDataInLocal.stamina >= int.Parse(staminaMaxConfig.Value1))
						{
							sagaDataInLocal.recovertime = 0L;
						}
						// Stamps the save with the current UTC tick count. It then saves locally
						// and sends the same object to the server with the player's session id.
						sagaDataInLocal.time = System.DateTime.UtcNow.Ticks;
						Singleton<GlobalData>.Instance.SaveSagaDataInLocal(sagaDataInLocal);
						MonoSingleton<WWWManager>.Instance.RequestUpdateSaga(Singleton<UserManager>.Instance.LocalUser.playerData.SessionID, sagaDataInLocal);
					}
				}
			}
		}
		else if (isActivatedProduct)
		{
			// On failure, the INAPP block is lowered only when the reply is for the product in
			// progress. The PACKET block was already lowered at the top for every reply.
			Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.INAPP);
		}
	}
	[NetworkCommon.ProtocolMethod(1500, NetworkCommon.eMethodSequence.First)]
	private void OnRewardEvents(NetworkCommon.Pack_RewardEvent packet)
	{
	}
	[NetworkCommon.ProtocolMethod(1501, NetworkCommon.eMethodSequence.First)]
	private void OnRewardGiftInfos(NetworkCommon.Pack_Gift packet)
	{
		NetworkCommon.Pack_Gift giftData = Singleton<GlobalData>.Instance.GiftData;
		{
			// Merges by gift id. A gift already stored is skipped, including one added earlier in
			// this same loop, so a gift repeated in the packet or across messages is kept once.
			// The lambda reads i safely because Exists runs it at once, while i still holds that
			// index.
			int i = 0, packetListCount = packet.list.Count;
			while (i < packetListCount)
			{
				if (!giftData.list.Exists((NetworkCommon.GiftInfo r) => r.id == packet.list[i].id))
				{
					giftData.list.Add(packet.list[i]);
				}
				i++;
			}
		}
	}
	public void RequestRecvPeriodReward(int tableId)
	{
		NetworkCommon.Pack_Int32 pack_Int = new NetworkCommon.Pack_Int32();
		pack_Int.integer = tableId;
		// The message goes out before the touch block is raised, the reverse of most requests
		// here. OnPeriodRewardResult lowers the PACKET block when its reply arrives.
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1501, pack_Int);
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}
	[NetworkCommon.ProtocolMethod(1503, NetworkCommon.eMethodSequence.First)]
	private void OnPeriodRewardList(NetworkCommon.Pack_PeriodRewardItem packet)
	{
		Singleton<PeriodRewardManager>.Instance.UpdateRewardTicks(packet);
	}
	[NetworkCommon.ProtocolMethod(1504, NetworkCommon.eMethodSequence.First)]
	private void OnPeriodRewardResult(NetworkCommon.Pack_PeriodResult packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}
	public void RequestRecvGift(long giftID)
	{
		// Like RequestRecvPeriodReward, this sends first and raises the PACKET block after.
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1500, new NetworkCommon.Pack_Int64
		{
			bigInt = giftID
		});
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}
	[NetworkCommon.ProtocolMethod(1502, NetworkCommon.eMethodSequence.First)]
	private void OnRecvGiftResult(NetworkCommon.Pack_RewardItems packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// The gift is removed by the reward id in the reply, without checking any error code.
		Singleton<GlobalData>.Instance.RemoveGift(packet.rewardID);
	}
	[NetworkCommon.ProtocolMethod(1305, NetworkCommon.eMethodSequence.First)]
	private void OnRecvChangeNickName(NetworkCommon.Pack_ErrCode packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}
	[NetworkCommon.ProtocolMethod(1306, NetworkCommon.eMethodSequence.First)]
	[NetworkCommon.MethodParameter(NetworkCommon.ePackableArgumentType.InternalBuffer)]
	private void OnSingleHistory()
	{
		// Same update-or-insert by ID as for PvP histories, using SingleHistory's list.
		long id = System.Convert.ToInt64(NetworkCommon.PackableUtil.GetDefaultKey(this.Listener.InvokeMessage, typeof(SingleHistory)));
		SingleHistory singleHistory = Singleton<UserManager>.Instance.LocalUser.SingleHistories.Find((SingleHistory p) => p.ID == id);
		if (singleHistory == null)
		{
			singleHistory = new SingleHistory();
			Singleton<UserManager>.Instance.LocalUser.SingleHistories.Add(singleHistory);
		}
		singleHistory.SetMessage(this.Listener.InvokeMessage);
	}
	public void SendSingleStart(TableHeader.Enum_SinglePlayType singleType, int id, int index)
	{
		NetworkCommon.Pack_SingleStart pack_SingleStart = new NetworkCommon.Pack_SingleStart();
		pack_SingleStart.type = (int)singleType;
		pack_SingleStart.id = id;
		pack_SingleStart.index = index;
		// Stores the player's current level in pre_level before the start message is sent.
		// SendSingleStartForFree does the same and differs only in its message id, 1907.
		Singleton<GlobalData>.Instance.pre_level = Singleton<UserManager>.Instance.LocalUser.playerData.Level;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1900, pack_SingleStart);
	}
	public void SendSingleStartForFree(TableHeader.Enum_SinglePlayType singleType, int id, int index)
	{
		NetworkCommon.Pack_SingleStart pack_SingleStart = new NetworkCommon.Pack_SingleStart();
		pack_SingleStart.type = (int)singleType;
		pack_SingleStart.id = id;
		pack_SingleStart.index = index;
		Singleton<GlobalData>.Instance.pre_level = Singleton<UserManager>.Instance.LocalUser.playerData.Level;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1907, pack_SingleStart);
	}
	[NetworkCommon.ProtocolMethod(1900, NetworkCommon.eMethodSequence.First)]
	private void OnSingleStartResult(NetworkCommon.Pack_ErrCode packet)
	{
		// A period change triggers a rank-property refresh. RequestRankProperties may skip that
		// refresh if a request went out within the last 10 seconds.
		if (packet.errCode == NetworkCommon.ErrCode.RankProperty_period_Changed)
		{
			this.RequestRankProperties();
		}
	}
	public void SendSingleEnd(bool isClear)
	{
		// The clear result travels as the pack's flag. OnSingleEndResult ignores its reply packet.
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1902, new NetworkCommon.Pack_SingleEndResult
		{
			flag = isClear
		});
	}
	[NetworkCommon.ProtocolMethod(1902, NetworkCommon.eMethodSequence.First)]
	private void OnSingleEndResult(NetworkCommon.Pack_SingleResult packet)
	{
	}
	public void SendSagaStart()
	{
		// The saga start and end messages, SendSagaStart and SendSagaEnd, carry no payload; a null
		// pack is sent.
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1903, null);
	}
	[NetworkCommon.ProtocolMethod(1903, NetworkCommon.eMethodSequence.First)]
	private void OnSagaStartResult()
	{
	}
	public void SendSagaEnd()
	{
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1904, null);
	}
	[NetworkCommon.ProtocolMethod(1904, NetworkCommon.eMethodSequence.First)]
	private void OnSagaEndResult()
	{
	}
	public void SendSagaStartVer2()
	{
		NetworkCommon.Pack_SAGAStartVer2 pack_SAGAStartVer = new NetworkCommon.Pack_SAGAStartVer2();
		pack_SAGAStartVer.i32StageID = Singleton<GlobalData>.Instance.selected_stage_index;
		// The stage is the stage index selected in GlobalData. The heart count is the local saga
		// stamina, turned into an int by parsing its string form.
		pack_SAGAStartVer.i32HeartCnt = int.Parse(Singleton<GlobalData>.Instance.GetSagaDataInLocal().stamina.ToString());
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1905, pack_SAGAStartVer);
	}
	public void SendSagaEndVer2(TableHeader.Enum_SingleRewardType eRewardType)
	{
		NetworkCommon.Pack_SAGAEndVer2 pack_SAGAEndVer = new NetworkCommon.Pack_SAGAEndVer2();
		// Only the reward type is sent. No stage or stamina goes with the Ver2 end message.
		pack_SAGAEndVer.eRewardType = eRewardType;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1906, pack_SAGAEndVer);
	}
	[NetworkCommon.ProtocolMethod(1703, NetworkCommon.eMethodSequence.First)]
	private void OnSAGAStartResultWithVideoAd(NetworkCommon.Pack_ErrCode packet)
	{
	}
	/// <summary>
	/// Throttle trace: the first call sends and stamps t=0. A call at t=5 s fails the test (0+10 is
	/// not before 5), sends nothing and returns false. A call at t=11 s passes, sends and stamps
	/// again. The return value tells the caller whether a request went out.
	/// </summary>
	public bool RequestRankProperties()
	{
		System.DateTime utcNow = System.DateTime.UtcNow;
		bool result = false;
		System.Nullable<System.DateTime> lastRequestProperty = this._lastRequestProperty;
		// The test is a strict less-than, so a call exactly 10 seconds after the last send is
		// still refused.
		if (!lastRequestProperty.HasValue || lastRequestProperty.GetValueOrDefault() + this._defaultRequestPropertyTerm < utcNow)
		{
			result = true;
		}
		if (result)
		{
			MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(2500, null);
			// The timestamp is set when the request is sent, not when a reply comes. A lost reply
			// therefore still blocks new requests for the full 10 seconds.
			this._lastRequestProperty = new System.Nullable<System.DateTime>(utcNow);
		}
		return result;
	}
	[NetworkCommon.ProtocolMethod(2500, NetworkCommon.eMethodSequence.First)]
	private void OnRankProperties(NetworkCommon.Pack_RankProperty packet)
	{
		// Both ErrorNone and RankProperty_period_Changed apply the new property, preset and
		// availability flag. Any other code leaves all three unchanged.
		if (packet.errCode == NetworkCommon.ErrCode.ErrorNone || packet.errCode == NetworkCommon.ErrCode.RankProperty_period_Changed)
		{
			Singleton<RankingManager>.Instance.SetRankProperty(packet.nowProperty);
			TableHeader.TableHeader_ChallengePreset data = TableManager.GetData<TableHeader.TableHeader_ChallengePreset>(TableManager.TableType.ChallengePreset, packet.presetID);
			if (data != null)
			{
				// Example: ChallengeIds "3,7,12" gives {"3","7","12"}. Split keeps empty entries,
				// so "3,,7" gives three entries, the middle one empty.
				this.challenge_preset = data.ChallengeIds.Split(new char[]
				{
					','
				});
			}
			// OnRankPropertyUpdateAvailableInfo also writes this flag on its own, and whichever
			// message arrives last wins.
			Singleton<GlobalData>.Instance.IsAvailableRankInThisVersion = packet.isAvailableInThisVersion;
		}
	}
	[NetworkCommon.ProtocolMethod(2503, NetworkCommon.eMethodSequence.First)]
	private void OnRankPropertyUpdateAvailableInfo(NetworkCommon.Pack_Bool packet)
	{
		Singleton<GlobalData>.Instance.IsAvailableRankInThisVersion = packet.flag;
	}
	public void RequestPeriodRankRecord(TableHeader.Enum_RankingType type, int period)
	{
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(2501, new NetworkCommon.Pack_RankInfo
		{
			rankType = type,
			periodNumber = period
		});
	}
	[NetworkCommon.ProtocolMethod(2501, NetworkCommon.eMethodSequence.First)]
	private void OnRankRecords(NetworkCommon.Pack_RankRecord packet)
	{
		if (packet.code == NetworkCommon.ErrCode.ErrorNone)
		{
			// The whole list is stored for its rank type first. Then the local user's row, matched
			// by SessionID against LocalUser.ID, becomes the player's own item. If the user is not
			// in the list, the previous own item stays.
			Singleton<RankingManager>.Instance.SetRankData(packet.rankType, packet.list);
			long session_id = Singleton<UserManager>.Instance.LocalUser.ID;
			RankUserItem rankUserItem = packet.list.Find((RankUserItem r) =>
			{
				return r.SessionID == session_id;
			});
			if (rankUserItem != null)
			{
				Singleton<RankingManager>.Instance.SetMyItem(rankUserItem);
			}
		}
	}
	public void RequestStamina()
	{
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1306, null);
	}
	[NetworkCommon.ProtocolMethod(1308, NetworkCommon.eMethodSequence.First)]
	private void OnResultStamina(NetworkCommon.Pack_ErrCode packet)
	{
		// The request_stamina flag is cleared on any reply, whatever its error code.
		Singleton<GlobalData>.Instance.request_stamina = false;
	}
	public void RequestMyRankRecord()
	{
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(2502, null);
	}
	[NetworkCommon.ProtocolMethod(2502, NetworkCommon.eMethodSequence.First)]
	private void OnMyRecord(NetworkCommon.Pack_MyRecord packet)
	{
		// Sets the player's own rank item straight from the record reply, separately from the row
		// found in OnRankRecords.
		Singleton<RankingManager>.Instance.SetMyItem(packet.list);
	}
	public void RequestAttachFacebook(string fbid, string fbToken, string fbNick)
	{
		NetworkCommon.Pack_AttachAndVerifyFacebook pack_AttachAndVerifyFacebook = new NetworkCommon.Pack_AttachAndVerifyFacebook();
		pack_AttachAndVerifyFacebook.userid = fbid;
		pack_AttachAndVerifyFacebook.token = fbToken;
		pack_AttachAndVerifyFacebook.nickname = fbNick;
		// This sends id, token and nickname. RequestAttachFacebookVer2 adds the family name and
		// uses message id 1308.
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1307, pack_AttachAndVerifyFacebook);
	}
	public void RequestAttachFacebookVer2(string fbid, string fbToken, string fbNick, string fbLastName)
	{
		NetworkCommon.Pack_AttachAndVerifyFacebookVer2 pack_AttachAndVerifyFacebookVer = new NetworkCommon.Pack_AttachAndVerifyFacebookVer2();
		pack_AttachAndVerifyFacebookVer.userid = fbid;
		pack_AttachAndVerifyFacebookVer.token = fbToken;
		pack_AttachAndVerifyFacebookVer.nickname = fbNick;
		pack_AttachAndVerifyFacebookVer.familyName = fbLastName;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1308, pack_AttachAndVerifyFacebookVer);
	}
	[NetworkCommon.ProtocolMethod(1310, NetworkCommon.eMethodSequence.First)]
	private void OnAccountAttachResult(NetworkCommon.Pack_AttachResult packet)
	{
		// Only a successful attach stores anything. The player id and key are saved, then the
		// platform and login prefs, and ResetApplication runs last. On any other code the current
		// account stays in use.
		if (packet.code == NetworkCommon.ErrCode.ErrorNone)
		{
			Singleton<LocalData>.Instance.SaveString(LocalData.DataType.PlayerID, packet.id.ToString());
			Singleton<LocalData>.Instance.SaveString(LocalData.DataType.PlayerKey, packet.guidKey);
			UnityEngine.PlayerPrefs.SetString("platform", "facebook");
			UnityEngine.PlayerPrefs.SetString("already_login", "true");
			BasePhase.ResetApplication();
		}
	}
	public void RequestRoulette(TableHeader.Enum_RouletteType request)
	{
		NetworkCommon.Pack_RequestRoulette pack_RequestRoulette = new NetworkCommon.Pack_RequestRoulette();
		pack_RequestRoulette.requestType = request;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1406, pack_RequestRoulette);
		// Every request sends 1406 first. For FreeRoulette, a 1409 message follows only when the
		// VideoAd_FreeSpin cooldown has run out, that is, zero or negative ticks. Other roulette
		// types send only 1406.
		if (request == TableHeader.Enum_RouletteType.FreeRoulette && Singleton<PeriodRewardManager>.Instance.GetCooldownTime(PeriodRewardManager.RewardType.VideoAd_FreeSpin, 0).Ticks <= 0L)
		{
			NetworkCommon.Pack_RequestInitializeFreeRouletteVideoAd pack_RequestInitializeFreeRouletteVideoAd = new NetworkCommon.Pack_RequestInitializeFreeRouletteVideoAd();
			pack_RequestInitializeFreeRouletteVideoAd.requestType = request;
			MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1409, pack_RequestInitializeFreeRouletteVideoAd);
		}
	}
	public void RequestRouletteWithVideoAD(TableHeader.Enum_RouletteType request)
	{
		NetworkCommon.Pack_RequestRoulette pack_RequestRoulette = new NetworkCommon.Pack_RequestRoulette();
		pack_RequestRoulette.requestType = request;
		// Same pack as RequestRoulette but sent as 1408. No cooldown check is made and no second
		// message is sent.
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1408, pack_RequestRoulette);
	}
	[NetworkCommon.ProtocolMethod(1406, NetworkCommon.eMethodSequence.First)]
	private void OnResultRoulette(NetworkCommon.Pack_ResultRoulette packet)
	{
	}
	[NetworkCommon.ProtocolMethod(1311, NetworkCommon.eMethodSequence.First)]
	private void OnDisconnectedNotify(NetworkCommon.Pack_ErrCode packet)
	{
		// Only Duplicated_Auth is handled; all other codes are ignored. The teardown clears the
		// session, tells the authenticator, stops the ping, and then shows a quit popup with
		// localized title and message.
		if (packet.errCode == NetworkCommon.ErrCode.Duplicated_Auth)
		{
			MonoSingleton<NetworkCommon.SessionManager>.Instance.Clear();
			MonoSingleton<Authenticator>.Instance.DisconnectNotify();
			MonoSingleton<Authenticator>.Instance.StopPing();
			string title = I2.Loc.LocalizationManager.GetTermTranslation("Noti_LoginoverlappedTitle");
			string message = I2.Loc.LocalizationManager.GetTermTranslation("Noti_LoginOverlapped");
			BasePhase.PopupQuit(CommonDefines.MessageType.OK, title, message);
		}
	}
	/// <summary>
	/// Store result callback. On success the store productID is mapped to a shop id; 0 or less
	/// means no shop entry, and nothing is sent. On failure the INAPP block is lowered. A cancel
	/// ends there, while other failures also play an error haptic and show a popup.
	/// </summary>
	private void OnInAppPurchase(bool result, InAppManager.PurchasedProductInfo data, string error, bool is_canceled)
	{
		if (result)
		{
			int inAppItemID = Singleton<TableManager>.Instance.GetInAppItemID(data.productID);
			if (inAppItemID > 0)
			{
				// The call goes through the singleton instance rather than this.
				Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(inAppItemID, data.receipt, data.purchaseKey);
			}
		}
		else
		{
			Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.INAPP);
			if (!is_canceled)
			{
				Singleton<HapticManager>.Instance.Play(HapticManager.Type.Notification_error);
				PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
				panel.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_PurchaseError"), null);
				UIPopupPanelManager.PlayPopup(panel);
			}
		}
	}
	private void OnInAppConsume(string product_id)
	{
		// The product id is not read. Any consume completion lowers the INAPP block.
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.INAPP);
	}
	public void RequestPvPUserCount(bool force = false)
	{
		// The request carries no payload. The counts come back through OnPvpStageUserCountResult
		// and are read with GetUserCount.
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(2010, null);
	}
	public System.Collections.Generic.List<NetworkCommon.MatchUserCountInfo> GetUserCount()
	{
		// Returns the field itself. Because the handler replaces the list instead of filling it, a
		// reference a caller kept goes stale after the next reply.
		return this.m_list_matchUserCountInfo;
	}
	[NetworkCommon.ProtocolMethod(2015, NetworkCommon.eMethodSequence.First)]
	private void OnPvpStageUserCountResult(NetworkCommon.Pack_MatchUserCount packet)
	{
		this.m_list_matchUserCountInfo = packet.lists;
	}
	[NetworkCommon.ProtocolMethod(1408, NetworkCommon.eMethodSequence.First)]
	private void OnNotifyPurchaseInfo(NetworkCommon.Pack_NotifyPurchaseInfo packet)
	{
		Singleton<UserManager>.Instance.UpdatePurchaseInfo(packet);
	}
	public void RequestNotifyExtendCheckPingTime(bool bExtend)
	{
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3000, new NetworkCommon.Pack_Bool
		{
			flag = bExtend
		});
	}
	public void RequestUpdateUserConfig(CommonDefines.EUserConfigType type, int data)
	{
		NetworkCommon.Pack_UpdateUserConfigInfo pack_UpdateUserConfigInfo = new NetworkCommon.Pack_UpdateUserConfigInfo();
		pack_UpdateUserConfigInfo.eUserConfigType = type;
		pack_UpdateUserConfigInfo.i32Value = data;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3509, pack_UpdateUserConfigInfo);
	}
	[NetworkCommon.ProtocolMethod(3510, NetworkCommon.eMethodSequence.First)]
	private void OnNotifyUserConfigInfo(NetworkCommon.Pack_UserConfigInfo packet)
	{
		foreach (System.Collections.Generic.KeyValuePair<CommonDefines.EUserConfigType, int> current in packet.DicUserConfigInfo)
		{
			// Only two config keys are saved locally. A value of 1 means true, and any other
			// value, such as 0 or 2, means false. All other keys are ignored.
			if (current.Key == CommonDefines.EUserConfigType.EnableOnlineStateWhenFriendsNotifyMe)
			{
				bool showMyOnline = (current.Value == 1) ? true : false;
				Singleton<LocalData>.Instance.SaveBool(LocalData.DataType.ShowMyOnline, showMyOnline);
			}
			else if (current.Key == CommonDefines.EUserConfigType.EnableNotifySocialFriendOnlineState)
			{
				bool notiFriendOnline = (current.Value == 1) ? true : false;
				Singleton<LocalData>.Instance.SaveBool(LocalData.DataType.NotiFriendOnline, notiFriendOnline);
			}
		}
	}
	public void RequestNotifySocialFriends(System.Collections.Generic.List<string> list)
	{
		NetworkCommon.Pack_ListString arg = new NetworkCommon.Pack_ListString
		{
			listString = list
		};
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3500, arg);
	}
	[NetworkCommon.ProtocolMethod(3508, NetworkCommon.eMethodSequence.First)]
	private void OnSocialFriendInfo(NetworkCommon.Pack_SocialFriendInfo packet)
	{
		int i = 0, packetListSocialCnt = packet.listSocialFriendInfo.Count;
		while (i < packetListSocialCnt)
		{
			NetworkCommon.SocialFriendInfo socialFriendInfo = packet.listSocialFriendInfo[i];
			// A login event is added only when the notify flag is set and the front session id is
			// positive. Every friend, notified or not, is updated with page 0.
			if (socialFriendInfo.bIsNotify && socialFriendInfo.i64FrontSessionID > 0L)
			{
				Singleton<FriendVsManager>.Instance.AddLoginEvent(socialFriendInfo.strFBUserID, true);
			}
			Singleton<FriendVsManager>.Instance.UpdateAkFriendList(socialFriendInfo, 0);
			i++;
		}
		// All friend data is synced once, after the loop. The mode-select panel refreshes its
		// online count only when the panel returned by GetPanel tests true.
		Singleton<FriendVsManager>.Instance.SyncAllFriendData();
		PanelModeSelect panel = Singleton<PopupUI>.Instance.GetPanel<PanelModeSelect>("PanelModeSelect");
		if (panel)
		{
			panel.UpdateOnlineCount();
		}
	}
	[NetworkCommon.ProtocolMethod(3503, NetworkCommon.eMethodSequence.First)]
	private void OnNotifyRegistedFriendBattleInfo(NetworkCommon.Pack_RegistedFriendBattleInfo packet)
	{
		Singleton<FriendVsManager>.Instance.UpdateInfos(packet.listRegistedFriendBattleInfo);
	}
	[NetworkCommon.ProtocolMethod(3509, NetworkCommon.eMethodSequence.First)]
	private void OnRequestChangeFrontServer(NetworkCommon.Pack_ChangeFrontServerInfo packet)
	{
		Singleton<FriendVsManager>.Instance.SetTargetServerInfo(packet);
	}
	public void RequestCompleteChangeFrontServer(CommonDefines.EChangeServerType type)
	{
		NetworkCommon.Pack_CompleteChangeServer pack_CompleteChangeServer = new NetworkCommon.Pack_CompleteChangeServer();
		pack_CompleteChangeServer.eChangeServerType = type;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3508, pack_CompleteChangeServer);
	}
	public void RequestFriendsInfoInPage(short page)
	{
		// Pages start at 1. Zero or a negative page is dropped without sending anything.
		if (page <= 0)
		{
			return;
		}
		NetworkCommon.Pack_Int16 arg = new NetworkCommon.Pack_Int16
		{
			i16Value = page
		};
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3501, arg);
	}
	public void RequestInviteSocialFriendReq(System.Collections.Generic.List<NetworkCommon.InviteSocialFriendInfo> list)
	{
		NetworkCommon.Pack_InviteSocialFriendInfo pack_InviteSocialFriendInfo = new NetworkCommon.Pack_InviteSocialFriendInfo();
		pack_InviteSocialFriendInfo.listSocialFriendInfo = list;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3511, pack_InviteSocialFriendInfo);
	}
	[NetworkCommon.ProtocolMethod(3500, NetworkCommon.eMethodSequence.First)]
	private void OnRequestSocialFriendInfoInPage(NetworkCommon.Pack_SocialFriendInfoInPage packet)
	{
		if (packet.eErrCode == NetworkCommon.ErrCode.ErrorNone)
		{
			int i = 0, packetListSocialFriendInCnt = packet.listSocialFriendInfo.Count;
			while (i < packetListSocialFriendInCnt) { 
				// Friends are stored under the page number the reply carries, not the one that was
				// requested. Nothing is stored unless the code is ErrorNone.
				Singleton<FriendVsManager>.Instance.UpdateAkFriendList(packet.listSocialFriendInfo[i], packet.i16PageNum);
				i++;
			}
		}
	}
	public void RequestShareFacebook(CommonDefines.ESocialShareType social_type, int equipment_id = 0, TableHeader.Enum_SingleRewardType reward_type = TableHeader.Enum_SingleRewardType.None)
	{
		// A FacebookShareRewardLimitPerDay of 0 turns sharing off, and no message is sent.
		if (Singleton<TableManager>.Instance.GetConfigValue<int>("FacebookShareRewardLimitPerDay") == 0)
		{
			return;
		}
		NetworkCommon.Pack_SocialShareInfo pack_SocialShareInfo = new NetworkCommon.Pack_SocialShareInfo();
		pack_SocialShareInfo.eSocialShareType = social_type;
		// The equipment id is set only when positive, and the reward type only when it is not
		// None. Otherwise those fields keep the pack's defaults.
		if (equipment_id > 0)
		{
			pack_SocialShareInfo.i32EquipItemID = equipment_id;
		}
		if (reward_type != TableHeader.Enum_SingleRewardType.None)
		{
			pack_SocialShareInfo.eChallengeRewardType = reward_type;
		}
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3510, pack_SocialShareInfo);
	}
	[NetworkCommon.ProtocolMethod(3513, NetworkCommon.eMethodSequence.First)]
	private void OnUserPeriodicSocialCountInfo(NetworkCommon.Pack_UserPeriodicSocialCountInfo packet)
	{
		Singleton<GlobalData>.Instance.AddSocialCount(packet.listUserPeriodicSocialCountInfo);
	}
	[NetworkCommon.ProtocolMethod(3515, NetworkCommon.eMethodSequence.First)]
	private void OnShareFacebookAck(NetworkCommon.Pack_ErrCode packet)
	{
	}
	[NetworkCommon.ProtocolMethod(3512, NetworkCommon.eMethodSequence.First)]
	private void OnUserSocialHistoryInfo(NetworkCommon.Pack_UserSocialHistoryInfo packet)
	{
		Singleton<GlobalData>.Instance.AddSocialHistory(packet.listUserSocialHistoryInfo);
	}
	[NetworkCommon.ProtocolMethod(3514, NetworkCommon.eMethodSequence.First)]
	private void OnUserSocialGiftInfo(NetworkCommon.Pack_UserSocialGiftInfo packet)
	{
		Singleton<GlobalData>.Instance.AddSocialGiftInfo(packet.listUserSocialGiftInfo);
	}
	public void RequestGiftChipToSocialFriend(System.Collections.Generic.List<string> list)
	{
		NetworkCommon.Pack_ListString pack_ListString = new NetworkCommon.Pack_ListString();
		pack_ListString.listString = list;
		// Raises the PACKET block. OnGiftChipToSocialFriend lowers it on any reply, and
		// OnRequestChipToSocialFriend does the same for the request-chip message.
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3512, pack_ListString);
	}
	[NetworkCommon.ProtocolMethod(3517, NetworkCommon.eMethodSequence.First)]
	private void OnGiftChipToSocialFriend(NetworkCommon.Pack_ErrCode packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}
	public void RequestRequestChipToSocialFriend(System.Collections.Generic.List<string> list)
	{
		NetworkCommon.Pack_ListString pack_ListString = new NetworkCommon.Pack_ListString();
		pack_ListString.listString = list;
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3513, pack_ListString);
	}
	[NetworkCommon.ProtocolMethod(3518, NetworkCommon.eMethodSequence.First)]
	private void OnRequestChipToSocialFriend(NetworkCommon.Pack_ErrCode packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}

	public void RequestRecvSocialGift(long id)
	{
		NetworkCommon.Pack_Int64 pack_Int = new NetworkCommon.Pack_Int64();
		pack_Int.bigInt = id;
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3514, pack_Int);
	}
	[NetworkCommon.ProtocolMethod(3519, NetworkCommon.eMethodSequence.First)]
	private void OnRecvSocialGift(NetworkCommon.Pack_ResultRecvSocialGift packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// The gift is removed locally before the error check, so a failed receive also removes it.
		// The error enum's name is then used as a localization term, and a popup appears only when
		// that term has a non-empty translation.
		Singleton<GlobalData>.Instance.RemoveSocialGift(packet.i64GiftID);
		if (packet.eErrCode != NetworkCommon.ErrCode.ErrorNone)
		{
			string translation = I2.Loc.LocalizationManager.GetTermTranslation(packet.eErrCode.ToString());
			if (!string.IsNullOrEmpty(translation))
			{
				PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
				panel.SetData(CommonDefines.MessageType.OK, translation, null);
				UIPopupPanelManager.PlayPopup(panel);
			}
		}
	}
	[NetworkCommon.ProtocolMethod(3516, NetworkCommon.eMethodSequence.First)]
	private void OnRequestInviteSocialFriendAck(NetworkCommon.Pack_ErrCode packet)
	{
	}
	public void RequestNotifyABTestGroupInfo(System.Collections.Generic.Dictionary<string, int> data)
	{
		NetworkCommon.Pack_ABTestGroupInfo pack_ABTestGroupInfo = new NetworkCommon.Pack_ABTestGroupInfo();
		// Copies each entry of the caller's dictionary into the pack's dictionary, so later
		// changes by the caller are not sent.
		System.Collections.Generic.Dictionary<string, int>.Enumerator enumerator = data.GetEnumerator();
		while (enumerator.MoveNext())
		{
			System.Collections.Generic.KeyValuePair<string, int> current = enumerator.Current;
			pack_ABTestGroupInfo.DicABTestGroupInfo.Add(current.Key, current.Value);
		}
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3515, pack_ABTestGroupInfo);
	}
	public void RequestRecieveFirstPurchaseReward()
	{
		NetworkCommon.Pack_Bool pack_Bool = new NetworkCommon.Pack_Bool();
		pack_Bool.flag = true;
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1502, pack_Bool);
	}
	[NetworkCommon.ProtocolMethod(1506, NetworkCommon.eMethodSequence.First)]
	private void OnNotifyFirstPurchaseReward(NetworkCommon.Pack_Bool packet)
	{
		Singleton<GlobalData>.Instance.HaveFristPurchaseReward = packet.flag;
	}
	[NetworkCommon.ProtocolMethod(1505, NetworkCommon.eMethodSequence.First)]
	private void OnRequestRecieveFirstPurchaseReward(NetworkCommon.Pack_RecvFirstPurchaseRewardResult packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// The first-purchase reward flag is cleared only on success. OnNotifyFirstPurchaseReward
		// can set it again from a server message.
		if (packet.errCode == NetworkCommon.ErrCode.ErrorNone)
		{
			Singleton<GlobalData>.Instance.HaveFristPurchaseReward = false;
		}
	}
	public void RequestHotdealConditionUpdate(int id)
	{
		// When IsHotdealSchedule(id) is true, nothing is sent.
		if (Singleton<UserManager>.Instance.IsHotdealSchedule(id))
		{
			return;
		}
		NetworkCommon.Pack_RequestUpdateHotdealCondition pack_RequestUpdateHotdealCondition = new NetworkCommon.Pack_RequestUpdateHotdealCondition();
		pack_RequestUpdateHotdealCondition.scheduleID = id;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1600, pack_RequestUpdateHotdealCondition);
	}
	[NetworkCommon.ProtocolMethod(1601, NetworkCommon.eMethodSequence.First)]
	private void OnResultHotdealConditionUpdate(NetworkCommon.Pack_ResultUpdateHotdealCondition packet)
	{
		// Handles one schedule from an update reply. OnNotifyHotdealConditions passes a whole list
		// to UpdateHotdealSchedule.
		Singleton<UserManager>.Instance.UpdateHotdealSchedule(packet.hotdealScedule);
	}
	[NetworkCommon.ProtocolMethod(1600, NetworkCommon.eMethodSequence.First)]
	private void OnNotifyHotdealConditions(NetworkCommon.Pack_HotdealConditionInfo packet)
	{
		Singleton<UserManager>.Instance.UpdateHotdealSchedule(packet.hotdealSceduleList);
	}
	[NetworkCommon.ProtocolMethod(1701, NetworkCommon.eMethodSequence.First)]
	private void OnNotifyVideoAdInfo(NetworkCommon.Pack_NotifyVideoAdInfo packet)
	{
		int i = 0;
		int count = packet.videoAdInfoList.Count;
		// Each video-ad entry updates its own reward tick, one at a time, in packet order.
		while (i < count)
		{
			NetworkCommon.VideoAd videoAd = packet.videoAdInfoList[i];
			Singleton<PeriodRewardManager>.Instance.UpdateRewardTick(videoAd);
			i++;
		}
	}
	[NetworkCommon.ProtocolMethod(1702, NetworkCommon.eMethodSequence.First)]
	private void OnPeriodRewardResult(NetworkCommon.Pack_VideoAdUpdateResult packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// Lowers the PACKET block and updates the single video-ad tick that the reply carries.
		Singleton<PeriodRewardManager>.Instance.UpdateRewardTick(packet.videoAd);
	}
	[NetworkCommon.ProtocolMethod(2023, NetworkCommon.eMethodSequence.First)]
	private void OnNotifyProgressiveVideoADInfo(NetworkCommon.Pack_NotifyProgressiveVideoADInfo packet)
	{
		Singleton<GlobalData>.Instance.SetProgressiveVideoADInfo(packet);
	}
	public void NotifyRefreshProgressiveVideoADInfo()
	{
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3518, null);
	}
	public void RequestRewardProgressiveVideoAD(int sequence_id)
	{
		// Raises the PACKET block. OnRewardProgressiveVideoADResult lowers it whatever the result.
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		NetworkCommon.Pack_RewardProgressiveVideoAD pack_RewardProgressiveVideoAD = new NetworkCommon.Pack_RewardProgressiveVideoAD();
		pack_RewardProgressiveVideoAD.SequenceID = sequence_id;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3517, pack_RewardProgressiveVideoAD);
	}
	[NetworkCommon.ProtocolMethod(2024, NetworkCommon.eMethodSequence.First)]
	private void OnRewardProgressiveVideoADResult(NetworkCommon.Pack_RewardProgressiveVideoADResult packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
	}
	public void RequestServerGroup()
	{
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1410, null);
	}
	[NetworkCommon.ProtocolMethod(1704, NetworkCommon.eMethodSequence.First)]
	private void OnServerGroupResult(NetworkCommon.Pack_String packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// The server group string is matched against ServerGroupString entries 0 to 5 in order.
		// Entries 0 and 1 both select DEV. A string that matches none leaves Tapjoy unset.
		if (packet.str == CommonDefines.ServerGroupString[0])
		{
			TapjoyManager.Instance.SetTapjoy(TapjoyManager.serverType.DEV);
		}
		else if (packet.str == CommonDefines.ServerGroupString[1])
		{
			TapjoyManager.Instance.SetTapjoy(TapjoyManager.serverType.DEV);
		}
		else if (packet.str == CommonDefines.ServerGroupString[2])
		{
			TapjoyManager.Instance.SetTapjoy(TapjoyManager.serverType.BP_QA);
		}
		else if (packet.str == CommonDefines.ServerGroupString[3])
		{
			TapjoyManager.Instance.SetTapjoy(TapjoyManager.serverType.MC_QA);
		}
		else if (packet.str == CommonDefines.ServerGroupString[4])
		{
			TapjoyManager.Instance.SetTapjoy(TapjoyManager.serverType.REVIEW);
		}
		else if (packet.str == CommonDefines.ServerGroupString[5])
		{
			TapjoyManager.Instance.SetTapjoy(TapjoyManager.serverType.LIVE);
		}
	}
	public void RequestNotifyClickOfferwall()
	{
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(3516, null);
	}
	[NetworkCommon.ProtocolMethod(1312, NetworkCommon.eMethodSequence.First)]
	private void OnPrivacyPolicyNotify(NetworkCommon.Pack_PrivacyPolicyNotify packet)
	{
		// The policy value is stored first. Only then are both ad managers initialised and SetGDPR
		// called.
		Singleton<GlobalData>.Instance.privacy_policy = packet.optionValue;
		UnityAdsManager.Instance.Init();
		UnityInterstitialManager.Instance.Init();
		UnityAdsManager.Instance.SetGDPR();
	}
	public void RequestPrivacyPolicyUpdate(short optionValue)
	{
		Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		NetworkCommon.Pack_PrivacyPolicyUpdateRequest pack_PrivacyPolicyUpdateRequest = new NetworkCommon.Pack_PrivacyPolicyUpdateRequest();
		pack_PrivacyPolicyUpdateRequest.updateOptionValue = optionValue;
		MonoSingleton<NetworkCommon.SessionManager>.Instance.SendMessage(1309, pack_PrivacyPolicyUpdateRequest);
	}
	[NetworkCommon.ProtocolMethod(1313, NetworkCommon.eMethodSequence.First)]
	private void OnPrivacyPolicyUpdateResult(NetworkCommon.Pack_PrivacyPolicyUpdateResult packet)
	{
		Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.PACKET);
		// Only success stores the new value and calls SetGDPR again; the ad managers are not
		// initialised again here.
		if (packet.code == NetworkCommon.ErrCode.ErrorNone)
		{
			Singleton<GlobalData>.Instance.privacy_policy = packet.updateOptionValue;
			UnityAdsManager.Instance.SetGDPR();
		}
	}
}
