/*
 * Owns one ProudNet client at a time, first to the version server and then to the game server. It
 * turns the client's callbacks into NetworkEvent notices and into calls on MessageListener.
 * Outgoing bodies are packed with PackableUtil, and relay messages get a protocol and sender
 * header first. Incoming messages pass through OnReceived, which either dispatches them at once or
 * queues them. Update drains that queue, reports reachability changes and pumps the client with
 * FrameMove.
 */
using System;
using System.Collections.Generic;
using Interface.Event;
using Nettention.Proud;
using UnityEngine;

namespace NetworkCommon
{
	/// <summary>
	/// The one connection to the version server, then the game server. Received messages are handed
	/// to the listeners in Update, on the engine's frame.
	/// </summary>
	public class SessionManager : MonoSingleton<SessionManager>
	{
		public enum eSessionState
		{
			None,
			VersionServer,
			GameServer,
			Connected,
			Disconnected,
		}

		/// <summary>
		/// Id of relay messages: [int32 RelayProtocol][int64 sender id][value]. The server echoes them
		/// to the players of the match.
		/// </summary>
		public const RmiID RmiRelay = (RmiID)9000;

		public EventHandler<NetworkStateEventArgs> NetworkEvent;

		private NetClient m_client;
		private ClientProxy m_proxy;
		private eSessionState m_state = eSessionState.None;
		private bool m_offline;
		/// <summary>
		/// A first-in, first-out queue of messages received while a scene loads. It survives
		/// reconnects, and only Clear empties it.
		/// </summary>
		private readonly List<KeyValuePair<RmiID, Message>> m_held = new List<KeyValuePair<RmiID, Message>>();

		protected override void OnAwake()
		{
			base.OnAwake();
			DontDestroyOnLoad(gameObject);
		}

		public void ConnectVersionServer(string ip, ushort port, Action onConnected, Action<ErrorInfo> onFail)
		{
			Connect(ip, port, eSessionState.VersionServer, onConnected, onFail);
		}

		public void ConnectGameServer(string ip, ushort port, Action onConnected, Action<ErrorInfo> onFail)
		{
			Connect(ip, port, eSessionState.GameServer, onConnected, onFail);
		}

		private void Connect(string ip, ushort port, eSessionState state, Action onConnected, Action<ErrorInfo> onFail)
		{
			// Moving to another server drops the current connection without a Disconnected event.
			Disconnect();
			m_state = state;
			NetClient client = new NetClient();
			// A non-null info means the join failed. The state becomes Disconnected and only
			// onFail hears of it; no NetworkEvent is raised.
			client.JoinServerCompleteHandler = info =>
			{
				if (info != null)
				{
					m_state = eSessionState.Disconnected;
					if (onFail != null)
						onFail(info);
					return;
				}
				RaiseEvent(NetworkState.Connected);
				if (onConnected != null)
					onConnected();
			};
			client.LeaveServerHandler = info =>
			{
				m_state = eSessionState.Disconnected;
				RaiseEvent(NetworkState.Disconnected);
			};
			client.ReceivedMessageHandler = OnReceived;
			// The proxy is given every RmiID value.
			m_proxy = new ClientProxy((RmiID[])Enum.GetValues(typeof(RmiID)));
			client.AttachProxy(m_proxy);
			m_client = client;
			client.Connect(ip, port);
		}

		// Messages that come while a scene loads wait for its objects, in order.
		private void OnReceived(RmiID id, Message msg)
		{
			// Once anything is held, later messages queue behind it too. This keeps any message
			// from overtaking an earlier one after loading ends.
			if (Application.isLoadingLevel || m_held.Count > 0)
				m_held.Add(new KeyValuePair<RmiID, Message>(id, msg));
			else
				Dispatch(id, msg);
		}

		private void Dispatch(RmiID id, Message msg)
		{
			if (id == RmiRelay)
				MessageListener.DispatchRelay(msg);
			else
				MessageListener.Dispatch(id, msg);
		}

		private void RaiseEvent(NetworkState state)
		{
			if (NetworkEvent != null)
				NetworkEvent(this, new NetworkStateEventArgs { NetState = state });
		}

		public void SetSessionState(eSessionState state)
		{
			m_state = state;
		}

		public bool IsConnected()
		{
			return m_client != null && m_client.IsConnected;
		}

		public void SendMessage(RmiID id)
		{
			// Sends the id with an empty body.
			SendMessage(id, null);
		}

		public void SendMessage(int id, Packable packable)
		{
			SendMessage((RmiID)id, packable);
		}

		public void SendMessage(RmiID id, Packable packable)
		{
			Message msg = new Message();
			if (packable != null)
				PackableUtil.Write(msg, packable);
			Send(id, msg);
		}

		public void SendRelayMessage(CommonDefines.RelayProtocol protocol, long id, object value)
		{
			Message msg = new Message();
			// The layout follows RmiRelay: the protocol as int32, the sender id as int64, then the
			// value packed by its runtime type.
			msg.Write((int)protocol);
			msg.Write(id);
			PackableUtil.Write(msg, value);
			Send(RmiRelay, msg);
		}

		private void Send(RmiID id, Message msg)
		{
			// Messages are not kept for later. A send with no live connection is logged and lost.
			if (!IsConnected())
			{
				Debug.LogWarning("Not connected; dropped message " + id);
				return;
			}
			m_proxy.SendMessage(id, msg);
		}

		private void Disconnect()
		{
			if (m_client != null)
				m_client.Disconnect();
			// Cleared even when no client exists, so IsConnected reports false right afterwards.
			m_client = null;
			m_proxy = null;
		}

		public void Clear()
		{
			Disconnect();
			m_held.Clear();
			m_state = eSessionState.None;
		}

		void Update()
		{
			// The device losing its network reports Offline, getting it back Online.
			bool offline = Application.internetReachability == NetworkReachability.NotReachable;
			if (offline != m_offline)
			{
				m_offline = offline;
				RaiseEvent(offline ? NetworkState.Offline : NetworkState.Online);
			}
			// Held messages go out before FrameMove, so they come ahead of anything received this
			// frame. Draining stops again if a new load has begun.
			while (m_held.Count > 0 && !Application.isLoadingLevel)
			{
				KeyValuePair<RmiID, Message> held = m_held[0];
				m_held.RemoveAt(0);
				Dispatch(held.Key, held.Value);
			}
			if (m_client != null)
				m_client.FrameMove();
		}

		void OnDestroy()
		{
			Disconnect();
		}
	}
}
