using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Nettention.Proud;
using UnityEngine;

namespace NetworkCommon
{
	/// <summary>
	/// The handlers of one owner. Registered while listening; a message runs every registered handler
	/// for its id, all listeners together, in eMethodSequence order.
	/// </summary>
	public class MessageListener
	{
		private static List<MessageListener> s_listeners = new List<MessageListener>();

		private object m_owner;
		private Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> m_methods;
		private Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> m_relayMethods;

		/// <summary>
		/// The message being handled, positioned at its body while a handler runs.
		/// </summary>
		public Message InvokeMessage { get; private set; }

		public MessageListener(object owner)
		{
			m_owner = owner;
			Type type = owner.GetType();
			if (!ClientMethodFormCache.GetMethodsForm(type, out m_methods, out m_relayMethods))
			{
				ReadMethods(type, out m_methods, out m_relayMethods);
				ClientMethodFormCache.AddMethodsForm(type, m_methods, m_relayMethods);
				ClientMethodFormCache.GetMethodsForm(type, out m_methods, out m_relayMethods);
			}
			AddListener();
		}

		private static void ReadMethods(Type type, out Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> methods, out Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> relayMethods)
		{
			methods = new Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>>();
			relayMethods = new Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					ProtocolMethodAttribute protocol = method.GetCustomAttribute<ProtocolMethodAttribute>();
					if (protocol != null)
						AddForm(methods, protocol.ID, new MethodForm(method, protocol.Sequence));
					RelayMethodAttribute relay = method.GetCustomAttribute<RelayMethodAttribute>();
					if (relay != null)
						AddForm(relayMethods, (RmiID)(int)relay.ID, new MethodForm(method, eMethodSequence.First));
				}
			}
		}

		private static void AddForm(Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> forms, RmiID id, MethodForm form)
		{
			SortedDictionary<eMethodSequence, MethodForm> bySequence;
			if (!forms.TryGetValue(id, out bySequence))
				forms.Add(id, bySequence = new SortedDictionary<eMethodSequence, MethodForm>());
			// A derived class's handler is met first and keeps its slot.
			if (!bySequence.ContainsKey(form.Sequence))
				bySequence.Add(form.Sequence, form);
		}

		public void AddListener()
		{
			if (!s_listeners.Contains(this))
				s_listeners.Add(this);
		}

		public void RemoveListener()
		{
			s_listeners.Remove(this);
		}

		// Listeners whose engine object was destroyed are dropped.
		private static List<MessageListener> LiveListeners()
		{
			s_listeners.RemoveAll(l => l.m_owner is UnityEngine.Object && (UnityEngine.Object)l.m_owner == null);
			return s_listeners.ToList();
		}

		/// <summary>
		/// Runs the handlers of a received message; returns how many ran.
		/// </summary>
		public static int Dispatch(RmiID id, Message msg)
		{
			int body = msg.ReadOffset;
			var calls = new List<KeyValuePair<MessageListener, MethodForm>>();
			foreach (MessageListener listener in LiveListeners())
			{
				SortedDictionary<eMethodSequence, MethodForm> forms;
				if (listener.m_methods.TryGetValue(id, out forms))
					calls.AddRange(forms.Values.Select(f => new KeyValuePair<MessageListener, MethodForm>(listener, f)));
			}
			foreach (var call in calls.OrderBy(c => c.Value.Sequence))
			{
				MethodForm form = call.Value;
				call.Key.Invoke(form, msg, body, m => form.InternalBuffer ? null : new object[] { PackableUtil.ReadValue(m, form.ParameterTypes[0]) });
			}
			return calls.Count;
		}

		/// <summary>
		/// Runs the relay handlers: the message holds the relay id, the sender id and the value.
		/// </summary>
		public static int DispatchRelay(Message msg)
		{
			RmiID id = (RmiID)msg.ReadInt32();
			int body = msg.ReadOffset;
			int count = 0;
			foreach (MessageListener listener in LiveListeners())
			{
				SortedDictionary<eMethodSequence, MethodForm> forms;
				if (!listener.m_relayMethods.TryGetValue(id, out forms))
					continue;
				foreach (MethodForm form in forms.Values)
				{
					listener.Invoke(form, msg, body, m => form.ParameterTypes.Select(t => PackableUtil.ReadValue(m, t)).ToArray());
					++count;
				}
			}
			return count;
		}

		// Like the engine's callbacks, a failing handler is logged and the others still run.
		private void Invoke(MethodForm form, Message msg, int body, Func<Message, object[]> readArgs)
		{
			InvokeMessage = msg;
			try
			{
				msg.ReadOffset = body;
				object[] args = readArgs(msg);
				msg.ReadOffset = body;
				form.Method.Invoke(m_owner, args);
			}
			catch (Exception e)
			{
				Debug.LogError(form.Method.Name + ": " + ((e as TargetInvocationException)?.InnerException ?? e));
			}
			finally
			{
				InvokeMessage = null;
			}
		}
	}
}
