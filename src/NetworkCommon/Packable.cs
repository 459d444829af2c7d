namespace NetworkCommon
{
	/// <summary>
	/// Base of message bodies; PackableUtil writes and reads their public fields in declaration order.
	/// </summary>
	public abstract class Packable
	{
	}
}
