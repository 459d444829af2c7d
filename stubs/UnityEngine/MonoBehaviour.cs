// Stand-in for the engine's MonoBehaviour: script base with coroutines and Invoke on the simulated clock.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Host.CallMethod(this, methodName, value, true) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Host.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(c => ReferenceEquals(c.m_owner, this) && c.m_method == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.StopCoroutines(c => ReferenceEquals(c.m_owner, this) && c.m_root == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Host.StopCoroutines(c => ReferenceEquals(c, routine));
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(c => ReferenceEquals(c.m_owner, this));
		}

		public void Invoke(string methodName, float time)
		{
			Host.s_invokes.Add(new Host.InvokeEntry { owner = this, method = methodName, at = Time.time + time, repeat = -1f });
		}

		public void CancelInvoke(string methodName)
		{
			Host.s_invokes.RemoveAll(e => ReferenceEquals(e.owner, this) && e.method == methodName);
		}
	}
}
