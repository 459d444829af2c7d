using System;
using Nettention.Proud;

namespace NetworkCommon
{
	/// <summary>
	/// Marks a message handler for one id; handlers of the same id run in sequence order.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ProtocolMethodAttribute : Attribute
	{
		public RmiID ID { get; private set; }
		public eMethodSequence Sequence { get; private set; }

		public ProtocolMethodAttribute(RmiID id, eMethodSequence sequence = eMethodSequence.First)
		{
			ID = id;
			Sequence = sequence;
		}

		public ProtocolMethodAttribute(int id, eMethodSequence sequence = eMethodSequence.First)
			: this((RmiID)id, sequence)
		{
		}
	}
}
