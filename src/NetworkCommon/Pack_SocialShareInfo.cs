/*
 * Packable message combining an ESocialShareType, an int equip item ID and an
 * Enum_SingleRewardType value.
 */
using NetworkCommon;
using TableHeader;

namespace NetworkCommon
{
	public class Pack_SocialShareInfo : Packable
	{
		public CommonDefines.ESocialShareType eSocialShareType;

		public int i32EquipItemID;

		public Enum_SingleRewardType eChallengeRewardType;
	}
}
