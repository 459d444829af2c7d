// Stand-in for the game server's start-up replies: version check, authentication, front server
// registration and pings.
using System;
using Nettention.Proud;
using NetworkCommon;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		public int ResourceVersion = 1;
		private int m_nextDatabaseID = 1;

		private void AddStartHandlers()
		{
			On<Pack_CheckVersion>(RmiID.RmiID_ToClient_ReqToVersionServer_CheckVersion, (s, p) => new Pack_VersionResult
			{
				errCode = ErrCode.Success,
				resVersion = ResourceVersion,
				resUrl = TablesUrl,
				assetUrl = HttpUrl + "assets/",
			});
			On<Pack_Authorization>(RmiID.RmiID_ToClient_VersionServer_Auth, OnAuth);
			On<Pack_FrontServerRegist>(RmiID.RmiID_ToClient_FrontServerRegist, OnFrontServerRegist);
			On(RmiID.RmiID_ToClient_Network_ConnectionPingPong, (s, msg) => s.Send(RmiID.RmiID_ToClient_Network_ConnectionPingPong, new Message()));
		}

		// An empty id makes a new player; an id it does not know is taken with its key.
		private Packable OnAuth(ServerSession s, Pack_Authorization p)
		{
			ServerPlayer player;
			if (string.IsNullOrEmpty(p.id) || !Players.TryGetValue(p.id, out player))
			{
				int dbID = m_nextDatabaseID++;
				player = new ServerPlayer
				{
					Id = string.IsNullOrEmpty(p.id) ? "player" + dbID : p.id,
					Key = string.IsNullOrEmpty(p.key) ? Guid.NewGuid().ToString("N") : p.key,
					DatabaseID = dbID,
				};
				Players[player.Id] = player;
			}
			else if (player.Key != p.key)
				return new Pack_Authorization_Result { code = ErrCode.ID_OR_Key_MisMatch };

			player.InstantKey = Guid.NewGuid().ToString("N");
			s.Player = player;
			return new Pack_Authorization_Result
			{
				code = ErrCode.Success,
				id = player.Id,
				key = player.Key,
				instantGUIDKey = player.InstantKey,
				databaseID = player.DatabaseID,
				ip = Address,
				port = GamePort,
			};
		}

		private Packable OnFrontServerRegist(ServerSession s, Pack_FrontServerRegist p)
		{
			ServerPlayer player;
			if (!Players.TryGetValue(p.playerID ?? string.Empty, out player) || player.InstantKey != p.guid)
				return new Pack_FrontServerRegistResult { code = ErrCode.ID_OR_Key_MisMatch };
			s.Player = player;
			return new Pack_FrontServerRegistResult { code = ErrCode.Success, ticks = DateTime.UtcNow.Ticks };
		}
	}
}
