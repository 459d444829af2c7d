using System;
using System.Reflection;

namespace NetworkCommon
{
	/// <summary>
	/// A cached message handler: the method, its parameter types, its sequence and whether it reads
	/// the raw message.
	/// </summary>
	public class MethodForm
	{
		public MethodInfo Method;
		public Type[] ParameterTypes;
		public eMethodSequence Sequence;
		public bool InternalBuffer;

		public MethodForm(MethodInfo method, eMethodSequence sequence)
		{
			Method = method;
			Sequence = sequence;
			ParameterTypes = Array.ConvertAll(method.GetParameters(), p => p.ParameterType);
			MethodParameterAttribute param = method.GetCustomAttribute<MethodParameterAttribute>();
			InternalBuffer = ParameterTypes.Length == 0 || (param != null && param.ArgumentType == ePackableArgumentType.InternalBuffer);
		}
	}
}
