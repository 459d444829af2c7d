using System;

namespace NetworkCommon
{
	/// <summary>
	/// Sets how a handler receives its message (InternalBuffer: no argument, read Listener.InvokeMessage).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MethodParameterAttribute : Attribute
	{
		public ePackableArgumentType ArgumentType { get; private set; }

		public MethodParameterAttribute(ePackableArgumentType argumentType)
		{
			ArgumentType = argumentType;
		}
	}
}
