/*
 * Exercises the message layer. PackableUtil writes objects into a Message and reads them back.
 * MessageListener routes a dispatched RmiID to the attributed methods of every registered owner.
 * SessionManager carries requests and relay messages to the server that StartServer runs, with
 * Host.RunUntil pumping until the replies arrive. A listener is registered as soon as it is
 * constructed, and the static Dispatch reaches all registered listeners. For that reason each test
 * that creates a listener removes it before it ends.
 */
using System;
using System.Collections.Generic;
using GameServerStandIn;
using Nettention.Proud;
using NetworkCommon;
using UnityEngine;
using Xunit;

public class MessagingTests : TestWorld
{
	/// <summary>
	/// Kind has a short as its underlying type, and B is 300, which is above the byte range. The
	/// round trip of kind therefore checks a value wider than one byte.
	/// </summary>
	public enum Kind : short { A = 1, B = 300 }

	/// <summary>
	/// Inner is a plain class with no Packable base. It is still carried as a nested field, as a
	/// list element and as a relay argument.
	/// </summary>
	public class Inner
	{
		public int x;
		public string s;
	}

	/// <summary>
	/// AllKinds holds one field of each type the round-trip test covers. The nul field stays null
	/// and list holds a null element, so the test can check that nulls survive.
	/// </summary>
	public class AllKinds : Packable
	{
		public bool b;
		public byte by;
		public short sh;
		public ushort us;
		public int i;
		public uint ui;
		public long l;
		public float f;
		public double d;
		public string str;
		public string nul;
		public DateTime date;
		public Kind kind;
		public int[] arr;
		public List<string> list;
		public Dictionary<Kind, long> dic;
		public Inner inner;
		public List<Inner> inners;
	}

	/// <summary>
	/// Record is not Packable, yet it goes through PackableUtil. GetDefaultKey with typeof(Record)
	/// is expected to yield ID, even though name and values come before it.
	/// </summary>
	public class Record
	{
		public string name;
		public List<int> values;
		public long ID;
	}

	[Fact]
	public void PackableRoundTripKeepsEveryKindOfField()
	{
		// Values sit at the edges of their types: 200 and 65000 are beyond the signed ranges,
		// 4000000000 is beyond int, and there is long.MinValue and a non-ASCII string. A wrong
		// width or sign would show up.
		AllKinds src = new AllKinds
		{
			b = true, by = 200, sh = -3, us = 65000, i = -123456, ui = 4000000000, l = long.MinValue, f = 1.5f, d = -2.25,
			str = "héllo", nul = null, date = new DateTime(2020, 5, 6, 7, 8, 9), kind = Kind.B,
			arr = new[] { 1, 2, 3 }, list = new List<string> { "a", null }, dic = new Dictionary<Kind, long> { { Kind.A, 5 } },
			inner = new Inner { x = 9, s = "in" }, inners = new List<Inner> { new Inner { x = 1 } },
		};
		Message msg = new Message();
		PackableUtil.Write(msg, src);
		AllKinds dst = PackableUtil.Read<AllKinds>(msg);

		// ReadOffset equal to Length shows that Read consumed exactly the bytes Write produced.
		Assert.Equal(msg.Length, msg.ReadOffset);
		Assert.True(dst.b);
		// Each expected literal is cast to its field's exact type, because boxed equality fails
		// across types: a boxed (short)-3 never equals a boxed int -3.
		Assert.Equal(new object[] { (byte)200, (short)-3, (ushort)65000, -123456, 4000000000u, long.MinValue, 1.5f, -2.25 },
			new object[] { dst.by, dst.sh, dst.us, dst.i, dst.ui, dst.l, dst.f, dst.d });
		Assert.Equal("héllo", dst.str);
		Assert.Null(dst.nul);
		Assert.Equal(src.date, dst.date);
		Assert.Equal(Kind.B, dst.kind);
		Assert.Equal(src.arr, dst.arr);
		// The comparison is element by element, so the null second entry must come back as null.
		Assert.Equal(src.list, dst.list);
		Assert.Equal(5, dst.dic[Kind.A]);
		Assert.Equal("in", dst.inner.s);
		Assert.Equal(1, dst.inners[0].x);
	}

	[Fact]
	public void GetDefaultKeyReadsTheIdWithoutMovingThePosition()
	{
		Message msg = new Message();
		PackableUtil.Write(msg, new Record { name = "r", values = new List<int> { 4, 5 }, ID = 77 });
		// An offset of 0 after the peek means the following Read still starts at the first byte of
		// the object, which the values check confirms.
		Assert.Equal(77L, PackableUtil.GetDefaultKey(msg, typeof(Record)));
		Assert.Equal(0, msg.ReadOffset);
		Record target = new Record();
		PackableUtil.Read(msg, target);
		Assert.Equal(new List<int> { 4, 5 }, target.values);
	}

	/// <summary>
	/// Both owner classes use this id, so all three handlers below answer the same RmiID.
	/// </summary>
	const int OrderId = 60001;

	class SecondOwner
	{
		public List<string> Log;
		public MessageListener Listener;
		public SecondOwner(List<string> log) { Log = log; Listener = new MessageListener(this); }
		/// <summary>
		/// This owner is registered before FirstOwner in the ordering test, but Second makes it run
		/// after FirstOwner's handler that has no sequence given.
		/// </summary>
		[ProtocolMethod(OrderId, eMethodSequence.Second)]
		void OnSecond(Record r) { Log.Add("second " + r.ID); }
	}

	class FirstOwner
	{
		public List<string> Log;
		public MessageListener Listener;
		public FirstOwner(List<string> log) { Log = log; Listener = new MessageListener(this); }
		/// <summary>
		/// No sequence is given here. The ordering test expects this default to run before Second
		/// and Third.
		/// </summary>
		[ProtocolMethod(OrderId)]
		void OnFirst(Record r) { Log.Add("first " + r.name); }
		/// <summary>
		/// With InternalBuffer the method takes no arguments and reads the raw Message from
		/// Listener.InvokeMessage. The ordering test finds that property null after dispatch.
		/// </summary>
		[ProtocolMethod(OrderId, eMethodSequence.Third)]
		[MethodParameter(ePackableArgumentType.InternalBuffer)]
		void OnRaw()
		{
			// GetDefaultKey leaves the offset alone, so the Read that follows still decodes the
			// whole Record. For RecordMessage the key is 3.
			Log.Add("raw " + PackableUtil.GetDefaultKey(Listener.InvokeMessage, typeof(Record)));
			PackableUtil.Read<Record>(Listener.InvokeMessage);
		}
	}

	/// <summary>
	/// A fresh message is built for each dispatch because reading moves the offset.
	/// </summary>
	static Message RecordMessage()
	{
		Message msg = new Message();
		PackableUtil.Write(msg, new Record { name = "n", ID = 3 });
		return msg;
	}

	[Fact]
	public void HandlersOfOneIdRunInSequenceAcrossListeners()
	{
		List<string> log = new List<string>();
		SecondOwner second = new SecondOwner(log);
		FirstOwner first = new FirstOwner(log);
		try
		{
			// The owners are created in reverse sequence order, so the log order comes from
			// eMethodSequence, not from registration. The entries are first (name n), second (ID
			// 3) and raw (key 3).
			MessageListener.Dispatch((RmiID)OrderId, RecordMessage());
			Assert.Equal(new[] { "first n", "second 3", "raw 3" }, log);
			Assert.Null(first.Listener.InvokeMessage);
		}
		finally
		{
			second.Listener.RemoveListener();
			first.Listener.RemoveListener();
		}
	}

	[Fact]
	public void RemoveListenerStopsDeliveryUntilAddListener()
	{
		List<string> log = new List<string>();
		SecondOwner owner = new SecondOwner(log);
		// Construction registered this owner, so removing it here leaves the first dispatch with
		// no receiver.
		owner.Listener.RemoveListener();
		MessageListener.Dispatch((RmiID)OrderId, RecordMessage());
		Assert.Empty(log);

		owner.Listener.AddListener();
		MessageListener.Dispatch((RmiID)OrderId, RecordMessage());
		owner.Listener.RemoveListener();
		Assert.Equal(new[] { "second 3" }, log);
	}

	/// <summary>
	/// The relay handler takes the id and the value as separate arguments, matching the two values
	/// passed to SendRelayMessage.
	/// </summary>
	class NetOwner
	{
		public Pack_VersionResult Version;
		public long RelayId;
		public Inner RelayValue;
		public MessageListener Listener;
		public NetOwner() { Listener = new MessageListener(this); }
		[ProtocolMethod(RmiID.RmiID_ToClient_ReqToVersionServer_CheckVersion)]
		void OnVersion(Pack_VersionResult p) { Version = p; }
		[RelayMethod(CommonDefines.RelayProtocol.OnFire)]
		void OnFire(long id, Inner value) { RelayId = id; RelayValue = value; }
	}

	[Fact]
	public void SessionManagerTalksToTheServerStandIn()
	{
		StartServer();
		// The owner is created before any request, so its handlers are registered before replies
		// can arrive.
		NetOwner owner = new NetOwner();
		try
		{
			SessionManager session = MonoSingleton<SessionManager>.Instance;
			List<Interface.Event.NetworkState> events = new List<Interface.Event.NetworkState>();
			// Each NetworkState is collected, so the test can check that Connected is raised
			// exactly once.
			session.NetworkEvent = (sender, e) => events.Add(e.NetState);
			bool connected = false;
			session.ConnectVersionServer(GameServer.Address, (ushort)m_server.VersionPort, () => connected = true, info => { });
			Assert.True(Host.RunUntil(() => connected));
			Assert.Equal(new[] { Interface.Event.NetworkState.Connected }, events);

			// The send uses the same RmiID that OnVersion listens on, and the reply comes back to
			// that handler.
			session.SendMessage(RmiID.RmiID_ToClient_ReqToVersionServer_CheckVersion, new Pack_CheckVersion { buildVersion = "1.0.0", resourceVersion = "1" });
			Assert.True(Host.RunUntil(() => owner.Version != null));
			Assert.Equal(ErrCode.Success, owner.Version.errCode);
			Assert.Equal(m_server.TablesUrl, owner.Version.resUrl);

			// Relay goes through the server and comes back to the match players (here the sender).
			session.SendRelayMessage(CommonDefines.RelayProtocol.OnFire, 7, new Inner { x = 12, s = "shot" });
			Assert.True(Host.RunUntil(() => owner.RelayValue != null));
			Assert.Equal(7, owner.RelayId);
			Assert.Equal("shot", owner.RelayValue.s);
		}
		finally
		{
			owner.Listener.RemoveListener();
			// The shared singleton is cleared whether or not the test passed.
			MonoSingleton<SessionManager>.Instance.Clear();
		}
	}

	[Fact]
	public void RefusedConnectionCallsOnFail()
	{
		// Port 0 makes the system pick a free port. Stopping the listener right away leaves a port
		// with nothing listening, so the connection is refused.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		ushort port = (ushort)((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();

		ErrorInfo error = null;
		bool connected = false;
		// RunUntil waits for the failure callback. Both connected and IsConnected must stay false.
		MonoSingleton<SessionManager>.Instance.ConnectGameServer(GameServer.Address, port, () => connected = true, info => error = info);
		Assert.True(Host.RunUntil(() => error != null));
		Assert.False(connected);
		Assert.False(MonoSingleton<SessionManager>.Instance.IsConnected());
	}
}
