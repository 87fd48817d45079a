// Stand-in for Photon PUN's client (PhotonNetwork), written from what the game's scripts call. It talks to the
// in-process PhotonServer; what the server answers reaches the PunBehaviours as callbacks in the next frame.
using ExitGames.Client.Photon;
using Photon;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    static ClientState state;
    static bool offline;
    static int clockOffset;
    static readonly List<Action> queue = new List<Action>();

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static Room room { get; private set; }
    public static bool automaticallySyncScene;

    public static ClientState connectionStateDetailed => state;
    public static bool connected => offline || state >= ClientState.JoinedLobby;
    public static bool connectedAndReady => connected;
    public static bool inRoom => room != null;
    public static bool isMasterClient => room != null && room.players[0] == player;
    public static PhotonPlayer[] playerList => room?.players.ToArray() ?? new PhotonPlayer[0];
    public static int ServerTimestamp => Environment.TickCount + clockOffset;

    public static string playerName
    {
        get => player.NickName;
        set => player.NickName = value;
    }

    // Connected without a server; the local room lasts only while offline.
    public static bool offlineMode
    {
        get => offline;
        set
        {
            if (offline && !value)
            {
                room = null;
                state = ClientState.Disconnected;
            }
            offline = value;
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        state = ClientState.Connecting;
        queue.Add(() =>
        {
            if (state != ClientState.Connecting) return;
            state = ClientState.JoinedLobby;
            FetchServerTimestamp();
            Call(b => b.OnJoinedLobby(), b => b.OnReceivedRoomListUpdate());
        });
        return true;
    }

    public static bool Reconnect() => ConnectUsingSettings(null);

    public static void FetchServerTimestamp() => clockOffset = PhotonServer.Clock - Environment.TickCount;

    public static void Disconnect()
    {
        if (room != null) PhotonServer.Remove(room, player);
        room = null;
        state = ClientState.Disconnected;
        Later(b => b.OnDisconnectedFromPhoton());
    }

    // Only offline play calls this: the room is made here, not on the server.
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // Unlike PUN, where JoinOrCreateRoom joins an existing room of that name, this stub never
        // joins one and always makes a new room.
        Enter(new Room(roomName, roomOptions ?? new RoomOptions()), b => b.OnCreatedRoom(), b => b.OnJoinedRoom());
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (PhotonServer.Find(roomName) != null)
        {
            Later(b => b.OnPhotonCreateRoomFailed(new object[] { (short)1, "A room named " + roomName + " exists." }));
            return false;
        }
        // A null roomOptions throws here, unlike PUN, which falls back to default options.
        var created = new Room(roomName, roomOptions);
        PhotonServer.rooms.Add(created);
        Enter(created, b => b.OnCreatedRoom(), b => b.OnJoinedRoom());
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        Room found = PhotonServer.Find(roomName);
        if (found == null || !found.IsOpen || found.PlayerCount >= found.MaxPlayers)
        {
            Later(b => b.OnPhotonJoinRoomFailed(new object[] { (short)2, "Room " + roomName + " is missing, closed or full." }));
            return false;
        }
        Enter(found, b => b.OnJoinedRoom());
        return true;
    }

    // The first open, visible room with space, of that size (0: any), whose lobby properties hold every pair.
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        // A null expectedCustomRoomProperties throws here, unlike PUN, where null means no
        // property filter.
        Room found = PhotonServer.rooms.Find(r => r.IsOpen && r.IsVisible && r.PlayerCount < r.MaxPlayers
            && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
            && expectedCustomRoomProperties.All(p => Equals(r.Listing().CustomProperties[p.Key], p.Value)));
        if (found == null)
        {
            Later(b => b.OnPhotonRandomJoinFailed(new object[] { (short)3, "No match found." }));
            return false;
        }
        Enter(found, b => b.OnJoinedRoom());
        return true;
    }

    static void Enter(Room entered, params Action<PunBehaviour>[] callbacks)
    {
        entered.players.Add(player);
        room = entered;
        state = ClientState.Joined;
        Later(callbacks);
    }

    // Back in the lobby after OnLeftRoom, unless offline.
    public static bool LeaveRoom()
    {
        if (room == null) return false;
        PhotonServer.Remove(room, player);
        room = null;
        if (offline)
        {
            state = ClientState.Disconnected;
            Later(b => b.OnLeftRoom());
        }
        else
        {
            state = ClientState.JoinedLobby;
            Later(b => b.OnLeftRoom(), b => b.OnJoinedLobby(), b => b.OnReceivedRoomListUpdate());
        }
        return true;
    }

    public static bool SetPlayerCustomProperties(Hashtable customProperties)
    {
        Changed(player, customProperties);
        return true;
    }

    public static RoomInfo[] GetRoomList() => state == ClientState.JoinedLobby
        ? PhotonServer.rooms.Where(r => r.IsVisible).Select(r => r.Listing()).ToArray()
        : new RoomInfo[0];

    public static void LoadLevel(int levelNumber) => SceneManager.LoadScene(levelNumber);

    // Merges a player's properties; in this client's room the change is heard.
    internal static void Changed(PhotonPlayer who, Hashtable properties)
    {
        foreach (KeyValuePair<object, object> p in properties) who.CustomProperties[p.Key] = p.Value;
        if (room != null && room.players.Contains(who)) Later(b => b.OnPhotonPlayerPropertiesChanged(new object[] { who, properties }));
    }

    // What another player did to a room: heard in that room, or as a new room list in the lobby.
    internal static void Heard(Room changed, Action<PunBehaviour> inRoom)
    {
        if (room != null && room == changed) Later(inRoom);
        else if (state == ClientState.JoinedLobby) Later(b => b.OnReceivedRoomListUpdate());
    }

    static void Later(params Action<PunBehaviour>[] callbacks) => queue.Add(() => Call(callbacks));

    static void Call(params Action<PunBehaviour>[] callbacks)
    {
        foreach (Action<PunBehaviour> callback in callbacks)
            foreach (PunBehaviour b in UnityEngine.Object.FindObjectsOfType<PunBehaviour>()) callback(b);
    }

    // The engine's frame delivers what was queued before it.
    internal static void Dispatch()
    {
        Action[] due = queue.ToArray();
        queue.Clear();
        foreach (Action a in due) a();
    }

    internal static void Reset()
    {
        queue.Clear();
        player = new PhotonPlayer();
        room = null;
        state = ClientState.PeerCreated;
        offline = false;
        clockOffset = 0;
        automaticallySyncScene = false;
    }
}
