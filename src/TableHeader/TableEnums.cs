/*
 * Enumerations of the JSON tables; TableManager reads them by member name, so a renamed member
 * breaks rows that spell the old name.
 */
namespace TableHeader
{
	// The kinds the tables and messages name.

	public enum Enum_GoodsType
	{
		None,
		Chip,
		Cash,
	}

	public enum Enum_ItemType
	{
		None,
		Chip,
		Cash,
		Heart,
		Stamina,
		/// <summary>
		/// Bow and Arrow are the only equipment kinds; Player.ChangeEquipItem keeps one of each.
		/// </summary>
		Bow,
		Arrow,
		Consume,
	}

	public enum Enum_ProductFamily
	{
		None,
		Chips,
		Cash,
		Hearts,
		Stamina,
		Equipment,
		Consume,
	}

	public enum Enum_ShopCategoryType
	{
		None,
		Chip,
		Cash,
		Heart,
		Stamina,
		Item,
	}

	public enum Enum_ConsumeItemState
	{
		None,
		/// <summary>
		/// Player.UseItem removes Reserve, which then reads back as None.
		/// </summary>
		Reserve,
	}

	public enum Enum_PlayHistoryType
	{
		None,
		ScoreCount,
		Rush,
		Bingo,
	}

	public enum Enum_RankingType
	{
		None,
		Challenge,
		WinningChipsMyLeague,
	}

	public enum Enum_RouletteType
	{
		None,
		FreeRoulette,
		ChipRoulette,
	}

	public enum Enum_SinglePlayType
	{
		None,
		Challenge,
		Saga,
	}

	public enum Enum_SingleRewardType
	{
		None,
		Clear,
		AllClear,
	}

	public enum Enum_Emoticon
	{
		Hello,
		Good,
		Sorry,
		Oops,
		Wow,
		Angry,
	}
}
