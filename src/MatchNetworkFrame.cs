/*
 * Connects the client's match flow to the server. Outgoing requests build a Pack_* payload and
 * send it through the SessionManager singleton with an RmiID. Incoming messages arrive at methods
 * tagged ProtocolMethod or RelayMethod. Each handler reads its packet and updates shared state in
 * UserManager (local and rival users), InGameManager, FriendVsManager or GlobalData. Init must run
 * before messages arrive, because the competitor handlers read the raw message from Listener. A
 * friend battle runs in four steps: request, reply by the requested user, final reply by the
 * requester, then start.
 */
using UnityEngine;

using Nettention.Proud;
using NetworkCommon;
using System;

public class MatchNetworkFrame : Singleton<MatchNetworkFrame>, IMessageListener
{
    /// <summary>
    /// Message ids shared with the server. Some numbers are used by a sent request and a handled
    /// notice at once: 2007, 2020, 3504, 3505, 3506 and 3507 each carry two names. The 14xx ids and
    /// 3502 name a request and its handler under one id.
    /// </summary>
    const RmiID RmiUseItem = (RmiID)1401;
    const RmiID RmiItemAutoRecover = (RmiID)1404;
    const RmiID RmiUseItemCancel = (RmiID)1405;
    const RmiID RmiMatchEnter = (RmiID)2000;
    const RmiID RmiCompetitorData = (RmiID)2002;
    const RmiID RmiMatchInfo = (RmiID)2003;
    const RmiID RmiMatchStart = (RmiID)2004;
    const RmiID RmiPlayerLeave = (RmiID)2005;
    const RmiID RmiFire = (RmiID)2006;
    const RmiID RmiMatchEnd = (RmiID)2007;
    const RmiID RmiVerifyConnectionReply = (RmiID)2007;
    const RmiID RmiRematch = (RmiID)2008;
    const RmiID RmiVerifyConnection = (RmiID)2009;
    const RmiID RmiTimeOutPenalty = (RmiID)2010;
    const RmiID RmiCompetitorPvPHistory = (RmiID)2011;
    const RmiID RmiCompetitorEquipChanged = (RmiID)2013;
    const RmiID RmiRoundSync = (RmiID)2014;
    const RmiID RmiNotifyRandomStageField = (RmiID)2016;
    const RmiID RmiNotifyBingoStageField = (RmiID)2020;
    const RmiID RmiSelectBingoBlock = (RmiID)2020;
    const RmiID RmiNotifyBingoBlockInfo = (RmiID)2021;
    const RmiID RmiNotifyOpponentBingoBlockInfo = (RmiID)2022;
    const RmiID RmiMatchRequest = (RmiID)2100;
    const RmiID RmiFriendBattleError = (RmiID)3501;
    const RmiID RmiRequestFriendBattle = (RmiID)3502;
    const RmiID RmiAcceptFriendBattle = (RmiID)3503;
    const RmiID RmiRefusedByRequestedUser = (RmiID)3504;
    const RmiID RmiFinalAcceptFriendBattle = (RmiID)3504;
    const RmiID RmiRefuseFriendBattle = (RmiID)3505;
    const RmiID RmiRefusedByRequester = (RmiID)3505;
    const RmiID RmiAcceptedByRequestedUser = (RmiID)3506;
    const RmiID RmiFinalRefuseFriendBattle = (RmiID)3506;
    const RmiID RmiFinalAcceptedFriendBattle = (RmiID)3507;
    const RmiID RmiStartFriendBattle = (RmiID)3507;

    public NetworkCommon.MessageListener Listener { get; private set; }
    /// <summary>
    /// Init can be called more than once. Later calls return here, so the first MessageListener
    /// stays in place.
    /// </summary>
    public void Init()
    {
        if( Listener != null )
            return;

        Listener = new NetworkCommon.MessageListener( this );
    }

    #region Item
    public void RequestUseItem(int tableId)
    {
        // The server's answer comes back on the same id and is handled by OnUseItemResult.
        MonoSingleton<SessionManager>.Instance.SendMessage(RmiUseItem, new Pack_Int32() { integer = tableId });
    }
    #endregion

    #region in match server
    [ProtocolMethod( RmiVerifyConnection)]
    void OnVerifyConnection()
    {
        // Answers the server's connection check with an empty payload on RmiVerifyConnectionReply.
        MonoSingleton<SessionManager>.Instance.SendMessage(RmiVerifyConnectionReply, null);
    }

    [ProtocolMethod( RmiRematch )]
    void OnRematchResult(Pack_ErrCode packet)
    {
    }
    [ProtocolMethod( RmiMatchEnter )]
    void OnMatchEnter(Pack_ErrCode packet)
    {
        // The match scene loads before the match notices that follow are handled.
        if (packet.errCode == ErrCode.Succeed)
            UnityEngine.SceneManagement.SceneManager.LoadScene(CommonDefines.Scenes.InGame.ToString());
    }

    /// <summary>
    /// InternalBuffer means the handler takes no packet argument. It reads the raw message through
    /// Listener.InvokeMessage, which throws if Init has not run.
    /// </summary>
    [MethodParameter(ePackableArgumentType.InternalBuffer)]
    [ProtocolMethod(RmiCompetitorData)]
    void OnCompetitorData()
    {
        // server game data 
        var user = Singleton<UserManager>.Instance.RivalUser;
        Player player = user.playerData;
        // Fills the rival's player data from the raw message, including the EquipIdList read
        // below.
        player.SetMessage(Listener.InvokeMessage);

        // 보유 캐릭터 중 장착한 캐릭터.
        foreach( var e in player.EquipIdList )
        {
            // Only equip ids arrive, so a placeholder GameItem is built for each one. Items is not
            // cleared first here, unlike in OnCompetitorEquipChanged, so entries already in the
            // list remain.
            GameItem dummy = new GameItem();
            dummy.MakeCompetitorDummy( e );
            user.Items.Add( dummy );
        }
        // Sorts ascending by TableID before the equip list is built. For example, ids 30, 10, 20
        // become 10, 20, 30.
        user.Items.Sort((left, right) => left.TableID.CompareTo(right.TableID));
        // 실제 사용하는 실제 이미지는 sortie 의 리스트를 사용한다.
        player.MakeEquipGameList(user.Items);
    }

    [MethodParameter(ePackableArgumentType.InternalBuffer)]
    [ProtocolMethod(RmiCompetitorPvPHistory)]
    void OnCompetitorPvPHistory()
    {
        // Reads the history key from the raw message and converts it to long so it can be compared
        // with PlayHistory.ID.
        long id = Convert.ToInt64( PackableUtil.GetDefaultKey( Listener.InvokeMessage, typeof( PlayHistory ) ) );
        PlayHistory history = Singleton<UserManager>.Instance.RivalUser.Histories.Find( p => p.ID == id );

        // Works as an upsert. A history with the same ID is updated in place; otherwise a new one
        // is appended and then filled by SetMessage.
        if( history == null )
        {
            history = new PlayHistory();
            Singleton<UserManager>.Instance.RivalUser.Histories.Add( history );
        }

        history.SetMessage( Listener.InvokeMessage );
    }

    [ProtocolMethod(RmiPlayerLeave)]
    void OnPlayerLeave(Pack_Int64 data)
    {
        // The Int64 payload is not read. The handler marks the opponent as out and clears the
        // local display chip.
        InGameManager.Instance_noneCreate.SetPlayerOut();
        Singleton<UserManager>.Instance.LocalUser.playerData.ClearDisplayChip();
    }
    [ProtocolMethod( RmiMatchInfo ) ]
    void MatchInfo(Pack_MatchInfo packet)
    {
        InGameManager.Instance_noneCreate.SetMatchInfo(packet);
    }
    [ProtocolMethod( RmiNotifyBingoBlockInfo)]
    void OnNotifyBingoBlockInfo(Pack_NotifyBingoBlockInfo packet)
    {
        InGameManager.Instance_noneCreate.SetBingoBlockInfo(packet);
    }
    /// <summary>
    /// The chosen block offset goes out on RmiSelectBingoBlock.
    /// </summary>
    public void RequestBingoBlockSelect(int offset)
    {
        Pack_SelectBingoBlockRequest packer = new Pack_SelectBingoBlockRequest();
        packer.selectBlockOffset = offset;
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiSelectBingoBlock, packer );
    }
    [ProtocolMethod(RmiNotifyOpponentBingoBlockInfo)]
    void OnNotifyOpponentBingoBlockInfo(Pack_NotifyOpponentBingoBlockInfo packet)
    {
    }
    [ProtocolMethod(RmiNotifyBingoStageField)]
    void OnNotifyBingoStageField(Pack_MatchRandomStageField packet)
    {
        // The bingo and random stage-field notices use the same packet type, and both go to
        // SetMatchRandomInfo.
        InGameManager.Instance_noneCreate.SetMatchRandomInfo(packet);
    }
    [ProtocolMethod( RmiNotifyRandomStageField )]
    void OnNotifyRandomStageField(Pack_MatchRandomStageField packet)
    {
        InGameManager.Instance_noneCreate.SetMatchRandomInfo(packet);
    }
    [ProtocolMethod( RmiMatchStart )]
    void OnMatchStart()
    {
        // Match start carries no payload, and the starting team index is always set to 0.
        InGameManager.Instance_noneCreate.SetStartTeamIndex(0);
    }
    [ProtocolMethod( RmiMatchEnd )]
    void OnMatchEnd(Pack_MatchEnd data)
    {
        // Rank properties are requested only when the server sets needPropertyUpdate. The request
        // is made before the game-end state is applied.
        if (data.needPropertyUpdate)
        {
            GameObjectNetworkFrame.Instance.RequestRankProperties();
        }


        Singleton<UserManager>.Instance.LocalUser.playerData.ClearDisplayChip();
        InGameManager.Instance_noneCreate.SetGameEnd(data);
    }

    [ProtocolMethod( RmiFire )]
    void OnShoot(Pack_HitSync data)
    {
        // This is the only handler that checks the in-game manager for null. The other in-game
        // handlers assume it exists.
        if( InGameManager.Instance_noneCreate != null )
        {
            InGameManager.Instance_noneCreate.SetFireEvent(data);
        }
    }
    [ProtocolMethod( RmiTimeOutPenalty )]
    void OnPenalty(Pack_TimeOutPenalty data)
    {
        InGameManager.Instance_noneCreate.SetPenaltyEvent(data);
    }
    [ProtocolMethod( RmiUseItem, eMethodSequence.First )]
    private void OnUseItemResult(Pack_UseItem packet)
    {
        // Handles three outcomes. On success, the item is applied through the player data of the
        // user found by sessionID, so the sender can be either player; if that user has no item
        // with the table id, nothing happens. ReservedUseItem marks the item Reserve. Any other
        // code is ignored.
        if(packet.errCode == ErrCode.Succeed)
        {
            var data = Singleton<UserManager>.Instance.GetUserData( packet.sessionID );
            GameItem item = data.Items.Find( r => r.TableID == packet.tableID );
            if (item != null)
            {
                data.playerData.UseItem(item);
            }
        }
        else if(packet.errCode == ErrCode.ReservedUseItem)
        {
            var data = Singleton<UserManager>.Instance.GetPlayerData( packet.sessionID );
            data.SetConsumeItemState( packet.tableID, TableHeader.Enum_ConsumeItemState.Reserve );
        }
        else
        {

        }
    }
    [ProtocolMethod(RmiCompetitorEquipChanged)]
    private void OnCompetitorEquipChanged()
    {
        // 장착 아이템이 변경되었음.
        // 별도의 데이터가 전달되지 않았으니 장착 ID 로 대응되는 데이터를
        // 새로 생성한다.

        var user = Singleton<UserManager>.Instance.RivalUser;
        // No item data comes with this notice. The rival's items are therefore cleared and rebuilt
        // as placeholders from the current EquipIdList, then sorted by TableID and turned into the
        // equip list.
        user.Items.Clear();
        foreach( var e in user.playerData.EquipIdList)
        {
            GameItem dummy = new GameItem();
            dummy.MakeCompetitorDummy( e );
            user.Items.Add( dummy );
        }

        user.Items.Sort((left, right) => left.TableID.CompareTo(right.TableID));
        user.playerData.MakeEquipGameList(user.Items);
    }

    [ProtocolMethod( RmiRoundSync)]
    void OnRoundSync()
    {
        // Round sync carries no payload and moves the game to the ready-to-shoot state.
        InGameManager.Instance_noneCreate.ProcessReadyToShot();
    }
    #endregion

    #region in server game instance
    [RelayMethod(CommonDefines.RelayProtocol.OnPull)]
    void OnPull(long id,  bool is_pull)
    {
        // Relay handlers receive the sender's id along with the relayed values.
        InGameManager.Instance_noneCreate.ProcessPull(id, is_pull);
    }
    [RelayMethod(CommonDefines.RelayProtocol.OnFire)]
    void OnFire(long id, ShootData data)
    {
        InGameManager.Instance_noneCreate.SetFire(id, data);
    }
    #region Emoticon
    public void RequestPlayEmoticon(long id, int value)
    {
        // Emoticons are sent over the OnNextShot relay protocol, with id and value as the
        // arguments.
        MonoSingleton<SessionManager>.Instance.SendRelayMessage(CommonDefines.RelayProtocol.OnNextShot, id, value);
    }
    [RelayMethod( CommonDefines.RelayProtocol.OnNextShot )]
    void OnEmoticon(long id, int emoticon_value)
    {
    }
    #endregion
    #endregion

    #region last processing
    public void RequestUseItemCancel(int tableId)
    {
        // On success, OnUseItemCancelResult sets the item's state back to None, undoing the
        // Reserve state set in OnUseItemResult.
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiUseItemCancel, new Pack_Int32() { integer = tableId } );
    }
    [ProtocolMethod(RmiUseItemCancel)]
    private void OnUseItemCancelResult(Pack_UseItem packet)
    {
        // Non-success codes leave the consume state as it was.
        if( packet.errCode == ErrCode.Succeed )
        {
            var data = Singleton<UserManager>.Instance.GetPlayerData( packet.sessionID );
            data.SetConsumeItemState( packet.tableID, TableHeader.Enum_ConsumeItemState.None );
        }
    }
    #endregion

    #region Auto_Recover
    public void RequestItemAutoRecoverUpdate(int tableid, bool isAuto)
    {
        Pack_ItemUpdate packer = new Pack_ItemUpdate();
        packer.tableId = tableid;
        // The flag carries isAuto to the server for this table id.
        packer.flag = isAuto;

        MonoSingleton<SessionManager>.Instance.SendMessage( RmiItemAutoRecover, packer );
    }
    [ProtocolMethod(RmiItemAutoRecover)]
    void OnItemAutoRecover(Pack_ErroCodeInt32 packet)
    {
        if( packet.errCode == ErrCode.Succeed )
        {
            // On success, the local equip list is rebuilt from the current Items. The Int32 value
            // in the packet is not read.
            Singleton<UserManager>.Instance.LocalUser.playerData.MakeEquipGameList(Singleton<UserManager>.Instance.LocalUser.Items);
        }
        else
        {

        }
    }
    #endregion Auto_Recover

    #region FriendBattle
    /// <summary>
    /// Friend battle step one: the requester names the friend's FB id and the stage.
    /// </summary>
    public void RequestFriendBattle(string fbid, int stage_id)
    {
        Pack_RequestFriendBattle packer = new Pack_RequestFriendBattle();
        packer.strRequestedUserFBID = fbid;
        packer.i32StageID = stage_id;
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiRequestFriendBattle, packer );
    }
    [ProtocolMethod( RmiFriendBattleError )]
    void OnErrorFriendBattle(Pack_ErrCode packet)
    {
        // 서버가 죽거나 상대가 없을 경우.
        // 매칭 서버는 연결되어 있는데 상대가 없다(없는이유, stop or 타이밍에 의해 없는것)
    }
    [ProtocolMethod( RmiRequestFriendBattle)]
    void OnRequestedFriendBattle(Pack_RequestedFriendBattleInfo packet)
    {
        // An incoming request is queued with FriendVsManager as a fight event.
        Singleton<FriendVsManager>.Instance.AddFightEvent(packet.cRequestedFriendBattleInfo, true);
    }
    /// <summary>
    /// Step two: the requested user accepts, echoing the requester's id, FB id and stage.
    /// </summary>
    public void RequestReplyFriendBattle(long id, string fb_id, int target_stage_id)
    {
        Pack_AcceptFriendBattleInfo packer = new Pack_AcceptFriendBattleInfo();
        packer.i64RequesterID = id;
        packer.strRequesterFBID = fb_id;
        packer.i32StageID = target_stage_id;
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiAcceptFriendBattle, packer );
    }
    /// <summary>
    /// The requested user refuses with RmiRefuseFriendBattle, naming the opponent by id and FB id.
    /// </summary>
    public void RequestCancelFriendBattleByRequestedUser(long opponent_id, string opponent_fb_id)
    {
        Pack_RefuseFriendBattleInfo packer = new Pack_RefuseFriendBattleInfo();
        packer.i64OpponentUserID = opponent_id;
        packer.strOpponentUserFBID = opponent_fb_id;
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiRefuseFriendBattle, packer );
    }
    [ProtocolMethod( RmiRefusedByRequestedUser)]
    void OnRefusedFriendBattleByRequestedUser(Pack_String packet)
    {
        // The second argument tells which side refused: false here for the requested user, true in
        // OnRefusedFriendBattleByRequester.
        Singleton<FriendVsManager>.Instance.AddRefusalEvent(packet.str, false);
    }
    [ProtocolMethod( RmiAcceptedByRequestedUser)]
    void OnAcceptedFriendBattleByRequestedUser(Pack_AcceptedFriendBattleInfo packet)
    {
        // The requester learns of the acceptance and gets a final-reply event with the requested
        // user's id, FB id and stage.
        Singleton<FriendVsManager>.Instance.AddFinalReplyEvent(packet.i64RequestedUserID, packet.strRequestedUserFBID, packet.i32StageID, true);
    }
    /// <summary>
    /// Step three: the requester confirms on RmiFinalAcceptFriendBattle.
    /// </summary>
    public void RequestFinalReplyFriendBattle(long id, string fb_id, int stage_id)
    {
        Pack_FinalAcceptFriendBattleInfo packer = new Pack_FinalAcceptFriendBattleInfo();
        packer.strRequestedUserFBID = fb_id;
        packer.i64RequestedUserID = id;
        packer.i32StageID = stage_id;
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiFinalAcceptFriendBattle, packer );
    }
    /// <summary>
    /// The requester backs out on RmiFinalRefuseFriendBattle, reusing the refusal packet.
    /// </summary>
    public void RequestCancelFriendBattleByRequester(long id, string fb_id)
    {
        Pack_RefuseFriendBattleInfo packer = new Pack_RefuseFriendBattleInfo();
        packer.strOpponentUserFBID = fb_id;
        packer.i64OpponentUserID = id;
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiFinalRefuseFriendBattle, packer );
    }
    [ProtocolMethod( RmiRefusedByRequester)]
    void OnRefusedFriendBattleByRequester(Pack_String packet)
    {
        Singleton<FriendVsManager>.Instance.AddRefusalEvent(packet.str, true);
    }
    [ProtocolMethod( RmiFinalAcceptedFriendBattle)]
    void OnFinalAcceptedFriendBattle(Pack_FinalAcceptedFriendBattle packet)
    {


        // The stage id selects the table: bingo is checked first, then random, and anything else
        // reads PvPStageInfo_New3. An id for which IsBingoStage is true always reads the bingo
        // table. Each branch copies the reward chip, rent fee, entry fee and stage id into
        // GlobalData only when a row is found; otherwise GlobalData is left unchanged.
        if(TableManager.IsBingoStage( packet.i32StageID ))
        {
            var data = TableManager.GetData<TableHeader.TableHeader_BingoStageData>( 
                TableManager.TableType.BingoStageData, packet.i32StageID );
            if(data != null)
            {
                Singleton<GlobalData>.Instance.reward_chip = TableManager.GetRewardChip( data );
                Singleton<GlobalData>.Instance.rent_fee = TableManager.GetRentFee( data );
                Singleton<GlobalData>.Instance.entry_fee = TableManager.GetEntryFee( data );
                Singleton<GlobalData>.Instance.selected_pvp_id = packet.i32StageID;
            }
        }
        else if( TableManager.IsRandomStage(packet.i32StageID) )
        {
            var data = TableManager.GetData<TableHeader.TableHeader_RandomStageData>(
                TableManager.TableType.RandomStageData, packet.i32StageID);
            if( data != null )
            {
                Singleton<GlobalData>.Instance.reward_chip = TableManager.GetRewardChip( data );
                Singleton<GlobalData>.Instance.rent_fee = TableManager.GetRentFee( data );
                Singleton<GlobalData>.Instance.entry_fee = TableManager.GetEntryFee( data );
                Singleton<GlobalData>.Instance.selected_pvp_id = packet.i32StageID;
            }
        }
        else
        {
            var data = TableManager.GetData<TableHeader.TableHeader_PvPStageInfo_New3>(
                TableManager.TableType.PvPStageInfo_New3, packet.i32StageID);
            if( data != null )
            {
                Singleton<GlobalData>.Instance.reward_chip = TableManager.GetRewardChip( data );
                Singleton<GlobalData>.Instance.rent_fee = TableManager.GetRentFee( data );
                Singleton<GlobalData>.Instance.entry_fee = TableManager.GetEntryFee( data );
                Singleton<GlobalData>.Instance.selected_pvp_id = packet.i32StageID;
            }
        }
    }
    /// <summary>
    /// Step four: the battle is started with the requester's id and FB id.
    /// </summary>
    public void RequestStartFriendBattle(long id, string fb_id)
    {
        Pack_StartFriendBattleInfo packer = new Pack_StartFriendBattleInfo();
        packer.strRequesterFBID = fb_id;
        packer.i64RequesterID = id;
        MonoSingleton<SessionManager>.Instance.SendMessage( RmiStartFriendBattle, packer );
    }
    #endregion FriendBattle

    #region FreeBattle
    public void RequestStartFreeBattle(int id)
    {
        // A free battle skips the friend exchange and sends only the PvP table id as a match
        // request.
        Pack_MatchRequest packer = new Pack_MatchRequest();
        packer.pvpTableID = id;
        MonoSingleton<SessionManager>.Instance.SendMessage(RmiMatchRequest, packer);
    }
    #endregion
}
