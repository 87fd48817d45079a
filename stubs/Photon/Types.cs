// Stand-in for Photon PUN's types (Photon, ExitGames.Client.Photon), written from what the game's scripts call.
using System.Reflection;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    // A missing key gives null.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    // PhotonNetwork calls these on every active PunBehaviour, a frame after what caused them.
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby() { }
        public virtual void OnReceivedRoomListUpdate() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All }

public class PhotonView : UnityEngine.MonoBehaviour
{
    // This process holds the only view, so "All" is this object: its [PunRPC] method of that name is called.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour b in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == methodName && m.IsDefined(typeof(PunRPC))) m.Invoke(b, parameters);
    }
}

public class PhotonPlayer
{
    public string NickName = "";
    public Hashtable CustomProperties = new Hashtable();
}

public class RoomInfo
{
    public string Name { get; }
    public virtual int PlayerCount { get; }
    public byte MaxPlayers { get; }
    public Hashtable CustomProperties { get; }

    internal RoomInfo(string name, int playerCount, byte maxPlayers, Hashtable customProperties)
    {
        Name = name;
        PlayerCount = playerCount;
        MaxPlayers = maxPlayers;
        CustomProperties = customProperties;
    }
}

// The first player in the list is the master.
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    readonly string[] lobbyKeys;

    internal Room(string name, RoomOptions options) : base(name, 0, options.MaxPlayers, options.CustomRoomProperties)
    {
        IsVisible = options.IsVisible;
        IsOpen = options.IsOpen;
        lobbyKeys = options.CustomRoomPropertiesForLobby;
    }

    public bool IsVisible { get; set; }
    public bool IsOpen { get; set; }
    public override int PlayerCount => players.Count;

    // How the lobby sees the room: only the properties named for the lobby.
    internal RoomInfo Listing()
    {
        var shown = new Hashtable();
        foreach (string key in lobbyKeys.Where(CustomProperties.ContainsKey)) shown[key] = CustomProperties[key];
        return new RoomInfo(Name, PlayerCount, MaxPlayers, shown);
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
    public Hashtable CustomRoomProperties = new Hashtable();
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public enum ClientState { PeerCreated, Disconnected, Connecting, JoinedLobby, Joined }

// PUN's logger of connection and traffic statistics; here it only holds its setting.
public class SupportLogging : UnityEngine.MonoBehaviour
{
    public bool LogTrafficStats;
}
