namespace NetworkCommon
{
	/// <summary>
	/// End of a saga stage with the reward kind chosen.
	/// </summary>
	public class Pack_SAGAEndVer2 : Packable
	{
		public TableHeader.Enum_SingleRewardType eRewardType;
	}
}
