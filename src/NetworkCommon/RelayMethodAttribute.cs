using System;

namespace NetworkCommon
{
	/// <summary>
	/// Marks a handler of a relay message between match players; it takes the sender id and the value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class RelayMethodAttribute : Attribute
	{
		public CommonDefines.RelayProtocol ID { get; private set; }

		public RelayMethodAttribute(CommonDefines.RelayProtocol id)
		{
			ID = id;
		}
	}
}
