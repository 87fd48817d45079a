// Stand-in for Photon's cloud (not PUN API): it keeps the rooms in this process, and lets other players ("peers",
// as other devices would) create, join and leave rooms and set their properties. The tests reset it.
using ExitGames.Client.Photon;

public static class PhotonServer
{
    // The server's clock runs this many milliseconds ahead of this machine's.
    public static int ClockOffset;
    internal static readonly List<Room> rooms = new List<Room>();
    static readonly Dictionary<string, PhotonPlayer> peers = new Dictionary<string, PhotonPlayer>();

    internal static int Clock => Environment.TickCount + ClockOffset;

    internal static Room Find(string name) => rooms.Find(r => r.Name == name);

    static PhotonPlayer Peer(string name)
    {
        if (!peers.TryGetValue(name, out PhotonPlayer p))
        {
            peers[name] = p = new PhotonPlayer { NickName = name };
            p.CustomProperties = new Hashtable { { "Lvl", 0 }, { "Ready", false }, { "In Game", false } };
        }
        return p;
    }

    // A room of four as the game makes them, public or private; false when the name is taken.
    public static bool Create(string peer, string room, bool isPrivate)
    {
        if (Find(room) != null) return false;
        Leave(peer);
        var made = new Room(room, new RoomOptions
        {
            MaxPlayers = 4,
            CustomRoomProperties = new Hashtable { { "Private", isPrivate } },
            CustomRoomPropertiesForLobby = new[] { "Private" }
        });
        rooms.Add(made);
        made.players.Add(Peer(peer));
        PhotonNetwork.Heard(made, null);
        return true;
    }

    // False when the room is missing, closed or full.
    public static bool Join(string peer, string room)
    {
        Room found = Find(room);
        if (found == null || !found.IsOpen || found.PlayerCount >= found.MaxPlayers) return false;
        Leave(peer);
        PhotonPlayer p = Peer(peer);
        found.players.Add(p);
        PhotonNetwork.Heard(found, b => b.OnPhotonPlayerConnected(p));
        return true;
    }

    public static void SetProperties(string peer, Hashtable properties) => PhotonNetwork.Changed(Peer(peer), properties);

    public static void Leave(string peer)
    {
        PhotonPlayer p = Peer(peer);
        Room left = rooms.Find(r => r.players.Contains(p));
        if (left == null) return;
        Remove(left, p);
        PhotonNetwork.Heard(left, b => b.OnPhotonPlayerDisconnected(p));
    }

    // An empty room is removed.
    internal static void Remove(Room room, PhotonPlayer player)
    {
        room.players.Remove(player);
        if (room.PlayerCount == 0) rooms.Remove(room);
    }

    public static void Reset()
    {
        rooms.Clear();
        peers.Clear();
        ClockOffset = 0;
        PhotonNetwork.Reset();
    }
}
