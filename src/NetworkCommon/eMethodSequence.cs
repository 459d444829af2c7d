namespace NetworkCommon
{
	/// <summary>
	/// Order in which the handlers of one message id run, across all listeners.
	/// </summary>
	public enum eMethodSequence
	{
		First,
		Second,
		Third,
		Fourth,
		Fifth,
		Sixth,
	}
}
