namespace NetworkCommon
{
	/// <summary>
	/// Result codes of the server's replies; Success, Succeed, ErrorNone and OK are the one success value.
	/// </summary>
	public enum ErrCode
	{
		Success = 0,
		Succeed = Success,
		ErrorNone = Success,
		OK = Success,
		ID_OR_Key_MisMatch,
		NotFound_Matched_Version_GameServer,
		AnotherUser_Auth_TryLater,
		Duplicated_Auth,
		AlreadyHaveItem,
		ReservedUseItem,
		IAP_Error_Already_Purchased_NonRepurchase_Product,
		IAP_Error_Not_Exist_InAppPurchaseInfo,
		Receipt_Verify_Duplicated,
		PeriodReward_Need_MoreTime,
		RankProperty_period_Changed,
		ProgressiveVideoAD_Error_Invalid_SequenceID,
		ProgressiveVideoAD_Error_Reset_SequenceID,
		ProgressiveVideoAD_Error_Aleady_Play_All_VideoAD,
		NotEnough_Money,
		NotExist_Item,
		Invalid_NickName,
	}
}
