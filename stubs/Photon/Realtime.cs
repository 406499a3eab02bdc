// Stand-in for Photon Realtime's matchmaking types (Player, RoomInfo, Room, RoomOptions, TypedLobby,
// ClientState, DisconnectCause, ILobbyCallbacks). The rooms and players live in the in-process server
// that PhotonNetwork keeps (see PhotonNetwork.cs); these classes only hold their values.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    /// <summary>A player in a room: the local one or a remote one a test added.</summary>
    public class Player
    {
        internal Room room;
        internal int playerNumber = -1;

        internal Player(int actorNumber, string nickName, string userId)
        {
            ActorNumber = actorNumber;
            NickName = nickName;
            UserId = userId;
            CustomProperties = new Hashtable();
        }

        /// <summary>Number of the player in its room; -1 while the player is in no room.</summary>
        public int ActorNumber { get; internal set; }

        public string NickName { get; internal set; }

        public string UserId { get; internal set; }

        public Hashtable CustomProperties { get; internal set; }

        public bool IsMasterClient => room != null && room.masterClientId == ActorNumber && room.Players.ContainsKey(ActorNumber);

        /// <summary>The player with that actor number in this player's room, or null.</summary>
        public Player Get(int id)
        {
            if (room == null)
            {
                return null;
            }
            Player player;
            return room.Players.TryGetValue(id, out player) ? player : null;
        }
    }

    /// <summary>A room as the lobby lists it: only the custom properties listed for the lobby.</summary>
    public class RoomInfo
    {
        internal int listedPlayerCount;

        public string Name { get; internal set; }

        public virtual int PlayerCount => listedPlayerCount;

        /// <summary>0 means no limit.</summary>
        public int MaxPlayers { get; internal set; }

        public bool IsOpen { get; internal set; }

        public Hashtable CustomProperties { get; internal set; }

        /// <summary>True in a lobby update for a room that closed or is hidden.</summary>
        public bool RemovedFromList { get; internal set; }
    }

    /// <summary>A room on the in-process server, with its players.</summary>
    public class Room : RoomInfo
    {
        internal bool isVisible;
        internal string[] propertiesListedInLobby;
        internal int nextActorNumber = 1;
        internal int masterClientId;
        // What the room's players left in its cache for a client that joins later: their objects,
        // then their buffered RPCs, each in the order it was sent.
        internal readonly List<System.Action> instantiations = new List<System.Action>();
        internal readonly List<System.Action> bufferedRpcs = new List<System.Action>();

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();

        public override int PlayerCount => Players.Count;

        internal bool IsFull => MaxPlayers > 0 && Players.Count >= MaxPlayers;

        internal RoomInfo ToLobbyInfo()
        {
            var listed = new Hashtable();
            foreach (string key in propertiesListedInLobby ?? new string[0])
            {
                if (CustomProperties.ContainsKey(key))
                {
                    listed[key] = CustomProperties[key];
                }
            }
            return new RoomInfo
            {
                Name = Name,
                listedPlayerCount = Players.Count,
                MaxPlayers = MaxPlayers,
                IsOpen = IsOpen,
                CustomProperties = listed
            };
        }

        /// <summary>Adds a player with the next actor number and the lowest free player number.</summary>
        internal void AddPlayer(Player player)
        {
            player.ActorNumber = nextActorNumber++;
            player.room = this;
            int number = 0;
            while (Players.Values.Any(p => p.playerNumber == number))
            {
                number++;
            }
            player.playerNumber = number;
            Players.Add(player.ActorNumber, player);
            if (!Players.ContainsKey(masterClientId))
            {
                masterClientId = player.ActorNumber;
            }
        }

        /// <summary>Removes a player; returns true when the master client changed.</summary>
        internal bool RemovePlayer(Player player)
        {
            Players.Remove(player.ActorNumber);
            player.room = null;
            player.playerNumber = -1;
            if (player.ActorNumber != masterClientId || Players.Count == 0)
            {
                return false;
            }
            masterClientId = Players.Keys.Min();
            return true;
        }
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
        public int PlayerTtl;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public enum ClientState
    {
        PeerCreated,
        ConnectingToMasterServer,
        ConnectedToMasterServer,
        JoinedLobby,
        Joined,
        Disconnected
    }

    public enum DisconnectCause
    {
        None,
        ExceptionOnConnect,
        DisconnectByClientLogic
    }

    public interface ILobbyCallbacks
    {
    }
}
