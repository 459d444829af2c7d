/// <summary>
/// The server groups, in the order of CommonDefines.ServerGroupString (UrlData.ActiveServerIndex).
/// </summary>
public static class VserverInfo
{
	public enum MyVServer
	{
		Dev,
		Dev2,
		QA1,
		QA2,
		Review,
		Live,
	}
}
