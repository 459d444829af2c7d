namespace NetworkCommon
{
	/// <summary>
	/// How a handler gets its message: a Packable argument, or nothing and Listener.InvokeMessage.
	/// </summary>
	public enum ePackableArgumentType
	{
		Packable,
		InternalBuffer,
	}
}
