// Stand-in for one client connection of the game server: reads frames on its own thread and hands them to the server.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Nettention.Proud;
using NetworkCommon;

namespace GameServerStandIn
{
	public class ServerSession
	{
		private readonly GameServer m_server;
		private readonly TcpClient m_tcp;
		private readonly NetworkStream m_stream;
		private readonly object m_sendLock = new object();

		public ServerPlayer Player;
		// The players a relay message is echoed to; null means the sender alone.
		public List<ServerSession> MatchPlayers;

		public ServerSession(GameServer server, TcpClient tcp)
		{
			m_server = server;
			m_tcp = tcp;
			m_tcp.NoDelay = true;
			m_stream = tcp.GetStream();
			Thread thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run()
		{
			try
			{
				RmiID id;
				Message msg;
				while (MessageFrame.Read(m_stream, out id, out msg))
					m_server.Handle(this, id, msg);
			}
			catch (Exception)
			{
			}
			Close();
		}

		public void Send(RmiID id, Packable packable)
		{
			Message msg = new Message();
			if (packable != null)
				PackableUtil.Write(msg, packable);
			Send(id, msg);
		}

		public void Send(RmiID id, Message msg)
		{
			try
			{
				lock (m_sendLock)
					MessageFrame.Write(m_stream, id, msg);
			}
			catch (Exception)
			{
			}
		}

		public void Close()
		{
			m_tcp.Close();
			m_server.Remove(this);
		}
	}
}
