namespace GalnevexCommon
{
	/// <summary>
	/// Store a purchase was made in; sent with the receipt so the server knows how to verify it.
	/// </summary>
	public enum eStoreType
	{
		None,
		GooglePlay,
		AppStore,
	}
}
