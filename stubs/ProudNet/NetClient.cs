// Stand-in for Nettention.Proud.NetClient: a TCP client; frames are received on a background thread
// and handed to the handlers, with connect and disconnect events, by FrameMove on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
	public class NetClient
	{
		public Action<ErrorInfo> JoinServerCompleteHandler;	// null info means connected
		public Action<ErrorInfo> LeaveServerHandler;
		public Action<RmiID, Message> ReceivedMessageHandler;

		private TcpClient m_tcp;
		private NetworkStream m_stream;
		private volatile bool m_connected;
		private volatile bool m_closing;
		private readonly object m_sendLock = new object();
		private readonly ConcurrentQueue<Action> m_events = new ConcurrentQueue<Action>();

		public bool IsConnected { get { return m_connected; } }

		public void AttachProxy(RmiProxy proxy)
		{
			proxy.m_core = this;
		}

		public void Connect(string serverIp, int serverPort)
		{
			m_tcp = new TcpClient();
			m_tcp.NoDelay = true;
			TcpClient tcp = m_tcp;
			Thread thread = new Thread(() => Run(tcp, serverIp, serverPort));
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run(TcpClient tcp, string ip, int port)
		{
			try
			{
				tcp.Connect(ip, port);
				m_stream = tcp.GetStream();
				m_connected = true;
			}
			catch (Exception e)
			{
				if (!m_closing)
					m_events.Enqueue(() => JoinServerCompleteHandler?.Invoke(new ErrorInfo(e.Message)));
				return;
			}
			m_events.Enqueue(() => JoinServerCompleteHandler?.Invoke(null));

			string reason = "Server closed the connection";
			try
			{
				RmiID id;
				Message msg;
				while (MessageFrame.Read(m_stream, out id, out msg))
				{
					RmiID rid = id;
					Message rmsg = msg;
					m_events.Enqueue(() => ReceivedMessageHandler?.Invoke(rid, rmsg));
				}
			}
			catch (Exception e)
			{
				reason = e.Message;
			}
			m_connected = false;
			if (!m_closing)
				m_events.Enqueue(() => LeaveServerHandler?.Invoke(new ErrorInfo(reason)));
		}

		public bool Send(RmiID id, Message msg)
		{
			if (!m_connected)
				return false;
			try
			{
				lock (m_sendLock)
					MessageFrame.Write(m_stream, id, msg);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// Runs the queued events and received messages; the caller's frame drives this.
		public void FrameMove()
		{
			Action action;
			while (!m_closing && m_events.TryDequeue(out action))
				action();
		}

		// A local disconnect raises no events.
		public void Disconnect()
		{
			m_closing = true;
			m_connected = false;
			if (m_tcp != null)
				m_tcp.Close();
		}
	}
}
