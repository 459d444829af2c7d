// Stand-in for the game server: version server and game server on 127.0.0.1 over the ProudNet
// replacement's framing, and an HTTP side with the server list, maintenance and review texts and tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Nettention.Proud;
using NetworkCommon;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		public const string Address = "127.0.0.1";

		public string BuildVersion = "1.0.0";
		public string MaintenanceText = string.Empty;
		public string ReviewText = string.Empty;
		public string TablesPath = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables");

		public int VersionPort { get; private set; }
		public int GamePort { get; private set; }
		public int HttpPort { get; private set; }
		public string HttpUrl { get { return "http://" + Address + ":" + HttpPort + "/"; } }
		public string TablesUrl { get { return HttpUrl + "Tables/"; } }

		// Handlers run one at a time under this lock, so the state needs no other locking.
		public readonly object Lock = new object();
		public readonly Dictionary<string, ServerPlayer> Players = new Dictionary<string, ServerPlayer>();

		private readonly Dictionary<RmiID, Action<ServerSession, Message>> m_handlers = new Dictionary<RmiID, Action<ServerSession, Message>>();
		private readonly List<ServerSession> m_sessions = new List<ServerSession>();
		private TcpListener m_version;
		private TcpListener m_game;
		private HttpListener m_http;

		public GameServer()
		{
			On(SessionManager.RmiRelay, OnRelay);
			AddStartHandlers();
			AddAccountHandlers();
			AddLobbyHandlers();
			AddMatchHandlers();
			AddSocialHandlers();
		}

		/// <summary>
		/// Handles a request id with the raw message.
		/// </summary>
		public void On(RmiID id, Action<ServerSession, Message> handler)
		{
			m_handlers[id] = handler;
		}

		/// <summary>
		/// Handles a request id with its body read as T; a non-null result is the reply under the same id.
		/// </summary>
		public void On<T>(RmiID id, Func<ServerSession, T, Packable> handler)
		{
			On(id, (s, msg) =>
			{
				Packable reply = handler(s, PackableUtil.Read<T>(msg));
				if (reply != null)
					s.Send(id, reply);
			});
		}

		public void Start()
		{
			m_version = Listen();
			m_game = Listen();
			VersionPort = ((IPEndPoint)m_version.LocalEndpoint).Port;
			GamePort = ((IPEndPoint)m_game.LocalEndpoint).Port;
			StartHttp();
		}

		private TcpListener Listen()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Thread thread = new Thread(() => Accept(listener));
			thread.IsBackground = true;
			thread.Start();
			return listener;
		}

		private void Accept(TcpListener listener)
		{
			try
			{
				while (true)
				{
					TcpClient tcp = listener.AcceptTcpClient();
					lock (Lock)
						m_sessions.Add(new ServerSession(this, tcp));
				}
			}
			catch (Exception)
			{
			}
		}

		internal void Handle(ServerSession session, RmiID id, Message msg)
		{
			lock (Lock)
			{
				Action<ServerSession, Message> handler;
				if (m_handlers.TryGetValue(id, out handler))
					handler(session, msg);
				else
					Console.WriteLine("GameServer: no handler for " + id);
			}
		}

		internal void Remove(ServerSession session)
		{
			lock (Lock)
				m_sessions.Remove(session);
		}

		// Echoes a relay message to the players of the sender's match; a match played here reads it.
		private void OnRelay(ServerSession s, Message msg)
		{
			foreach (ServerSession target in s.MatchPlayers ?? new List<ServerSession> { s })
				target.Send(SessionManager.RmiRelay, new Message(msg.ToArray()));
			MatchState match;
			if (m_matches.TryGetValue(s, out match))
				OnMatchRelay(s, match, msg);
		}

		private void StartHttp()
		{
			for (int tries = 0; m_http == null; ++tries)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				HttpListener http = new HttpListener();
				http.Prefixes.Add(HttpUrl);
				try
				{
					http.Start();
					m_http = http;
				}
				catch (HttpListenerException)
				{
					if (tries > 10)
						throw;
				}
			}
			Thread thread = new Thread(ServeHttp);
			thread.IsBackground = true;
			thread.Start();
		}

		private void ServeHttp()
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = m_http.GetContext();
					byte[] body = GetHttp(context.Request.Url.AbsolutePath);
					context.Response.StatusCode = body != null ? 200 : 404;
					if (body != null)
						context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
			catch (Exception)
			{
			}
		}

		private byte[] GetHttp(string path)
		{
			switch (path)
			{
				case "/serverlist":
					return Encoding.Unicode.GetBytes(BuildVersion + ":" + Address + ":" + VersionPort);
				case "/maintenance":
					return Encoding.UTF8.GetBytes(MaintenanceText);
				case "/review":
					return Encoding.UTF8.GetBytes(ReviewText);
			}
			if (path.StartsWith("/Tables/"))
			{
				string file = Path.Combine(TablesPath, Path.GetFileName(path));
				if (File.Exists(file))
					return File.ReadAllBytes(file);
			}
			return null;
		}

		public void Stop()
		{
			m_version.Stop();
			m_game.Stop();
			m_http.Close();
			lock (Lock)
			{
				foreach (ServerSession session in m_sessions.ToArray())
					session.Close();
			}
		}
	}
}
