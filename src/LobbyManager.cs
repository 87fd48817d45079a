/****************************************************************
 * Name : LobbyManager
 * Type : Class
 *
 * Desc : The lobby manager is in control of the logic for the
 * main menu. 
 *
 * Date : 02-26-2025
 * 
 ***************************************************************/

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using ExitGames.Client.Photon;

using Random = UnityEngine.Random;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class LobbyManager : Photon.PunBehaviour
{
    [Header("Main Menu")]
    /* Reference to the level text on the main menu */
    public Text mainLvlLbl;
    /* Reference to the name text on the main menu */
    public Text mainNameLbl;
    /* Reference to the xp bar on the main menu */
    public Image mainXpBarImg;
    /* Reference to the status text on the main menu */
    public Text mainStatusLbl;
    /* Reference to the settings dropdown menu */
    public GameObject settingsDropDown;
    /* Reference to the Find Match button on the main menu */
    public Button findMatchBtn;
    /* Reference to the Create Room button on the main menu */
    public Button createRoomBtn;
    /* Reference to the List Rooms button on the main menu */
    public Button listRoomsBtn;
    /* Reference to the crown effect on the main menu */
    public GameObject crown;
    /* Reference to the singleplayer choice in the main menu */
    public Image singlePlayerImg;

    /* The version information for the current game */
    private static string VERSION = "1.6";

    [Space]
    [Header("In Room")]
    public GameObject roomPnl;
    /* Reference to the player count label in the room */
    public Text plrCountLbl;
    /* Reference to the room name label in the room */
    public Text roomNameLbl;
    /* Reference to the player list in the room */
    public Transform plrListObj;
    /* Reference to the countdown text box */
    public Text countdownLbl;
    /* The colour cue to say that the player is ready */
    public Color readyCol;

    [Space]
    [Header("Create Room")]
    public GameObject createRoomPnl;
    /* Reference to the input box for the room name */
    public InputField roomNameInf;
    /* Reference to the private room toggle */
    public Toggle privateTog;
    /* Reference to the status text box */
    public Text createStatusLbl;

    [Space]
    [Header("Room List")]
    public GameObject roomListPnl;
    /* Reference to the room list object to fill with public rooms */
    public Transform roomListObj;
    /* Reference to the search field */
    public InputField searchInf;

    [Space]
    [Header("Profile")]
    /* Reference to the input box for the player name */
    public InputField playerNameInf;
    /* Reference to the level stat text box */
    public Text lvlStatLbl;
    /* Reference to the win percentage stat text box */
    public Text winPCStatLbl;
    /* Reference to the total wins stat text box */
    public Text totalWinsStatLbl;
    /* Reference to the win streak stat text box */
    public Text winSteakStatLbl;
    /* Reference to the total games stat text box */
    public Text totalGamesStatLbl;
    /* Reference to the level label in the profile */
    public Text proLvlLbl;
    /* Reference to the name label in the profile */
    public Text proNameLbl;
    /* Reference to the xp image in the profile */
    public Image proXpBarImg;

    [Space]
    [Header("Audio Settings")]
    /* Reference to the background music audio source */
    public AudioSource backgroundMusicSource;
    /* Reference to the sound fx toggle */
    public Toggle soundFxToggle;
    /* Reference to the music toggle */
    public Toggle musicToggle;

    [Space]
    [Header("Tutorial")]
    /* Reference to the the tutorial prefab */
    public GameObject tutorialPrefab;

    [Space]
    [Header("Prefabs")]
    /* The prefab for each player info to be instantiated and setup*/
    public GameObject playerInfoPrefab;
    /* The prefab for each room to be instantiated and setup in the room list */
    public GameObject roomInfoPrefab;

    [Space]
    [Header("Solo Mode")]
    /* Reference for the difficulty slider */
    public Slider difficultySldr;
    /* Reference to the amount of cpus slider */
    public Slider cpusSldr;
    /* Reference to the timer toggle */
    public Toggle timerToggle;
    /* Reference to the start button for the solo mode */
    public Button soloStartBut;

    [Space]
    [Header("Pass N Play")]
    /* Reference to the player count slider */
    public Slider plrCountSldr;
    /* Reference to the player names */
    public InputField plr1Name, plr2Name, plr3Name, plr4Name;
    /* Reference to the start button for the pass n play mode */
    public Button passStartBut;

    [Space]
    [Header("Other")]
    /* How fast to fade between the main menu, room, etc */
    public float animTime;

    /* If the countdown to start the are counting */
    private bool counting;
    /* How long until starting */
    private int count;
    /* The coroutine for the Singleplayer fading */
    private Coroutine fading;
    /* The coroutine used to fade out the music */
    private Coroutine musicFade;
    /* How long until the game starts when enough players are ready, and when not */
    public int startDelay = 5, autoStart = 60;

    /****************************************************************
     * Name : ToggleSoundFx
     * Type : Method
     *
     * Desc : Toggles the sound FX on or off
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - on mean "on" or "off"
     *
     * Return: void
     ***/
    public void ToggleSoundFx(bool on)
    {
        if (on)
        {
            PlayerPrefs.SetInt("Fx", 1);
            
            // Setting isOn to the value it already has raises no change event, so calling this
            // from the toggle's own event does not loop.
            soundFxToggle.isOn = true;
        }
        else
        {
            PlayerPrefs.SetInt("Fx", 0);
            soundFxToggle.isOn = false;
        }
    }

    /****************************************************************
     * Name : ToggleMusic
     * Type : Method
     *
     * Desc : toggles the music on or off
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - on means on or off
     *
     * Return: void 
     ***/
    public void ToggleMusic(bool on)
    {
        if (on)
        {
            PlayerPrefs.SetInt("Music", 1);

            musicToggle.isOn = true;

            // Stops the fade in progress first so a fade-in and a fade-out never run together.
            if (musicFade != null) StopCoroutine(musicFade);
            musicFade = StartCoroutine(FadeInMusic());
        }
        else
        {
            PlayerPrefs.SetInt("Music", 0);
            
            musicToggle.isOn = false;
            
            if (musicFade != null) StopCoroutine(musicFade);
            musicFade = StartCoroutine(FadeOutMusic());
        }
    }

    /****************************************************************
     * Name : ShowRatings  
     * Type : Method
     *
     * Desc : Opens the app store to rate the app
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public void ShowRatings()
    {
        Application.OpenURL("market://details?id=com.examplestudio.KingsCorner");
    }
   
    /****************************************************************
     * Name : OnPhotonPlayerDisconnected
     * Type : Method
     *
     * Desc : called from photon when a player disconnects
     * from the room.
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - otherPlayer is the player that disconnected
     *
     * Return: void
     ***/
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        UpdatePlayerList();
    }

    /****************************************************************
     * Name : OnPhotonPlayerConnected
     * Type : Method
     *
     * Desc : called from photon when a player connects
     * to the room.
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - otherPlayer is the player that connected
     *
     * Return: void
     ***/
    public override void OnPhotonPlayerConnected(PhotonPlayer otherPlayer)
    {
        UpdatePlayerList();
    }

    /****************************************************************
     * Name : UpdatePlayerList
     * Type : Method
     *
     * Desc : Updates the player list with the current players in the
     * room.
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A 
     *
     * Return: void
     ***/
    void UpdatePlayerList()
    {
        // The list is rebuilt from scratch on every join, leave or property change. This is also
        // why the ready button gets only one listener per rebuild: each row is a new instance.
        foreach (Transform child in plrListObj)
        {
            Destroy(child.gameObject);
        }

        int ready = 0;
        bool inGame = false;
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            GameObject plrInfo = Instantiate(playerInfoPrefab);
            plrInfo.transform.SetParent(plrListObj, false);

            PlayerInfoRef plrInfoRef = plrInfo.GetComponentInChildren<PlayerInfoRef>();

            plrInfoRef.plrNameLbl.text = player.NickName;
            // These casts expect every player to already carry "Lvl", "Ready" and "In Game". They
            // are set when the scene loads and again on joining or leaving a room.
            plrInfoRef.plrLvlLbl.text = ((int)player.CustomProperties["Lvl"]).ToString();

            if ((bool)player.CustomProperties["Ready"])
            {
                plrInfoRef.readyImg.color = readyCol;
                plrInfoRef.statusLbl.text = "READY";
                ready++;
            }
            else
            {
                plrInfoRef.readyImg.color = Color.red;
                plrInfoRef.statusLbl.text = "START";
            }

            // "In Game" overrides the ready display. If it is true for anyone, inGame blocks both
            // countdown branches below.
            bool playerInGame = (bool)player.CustomProperties["In Game"];
            inGame = playerInGame || inGame;
            if (playerInGame)
            {
                plrInfoRef.readyImg.color = Color.red;
                plrInfoRef.statusLbl.text = "IN GAME";
            }

            //only the local player can toggle their own ready status
            if (player == PhotonNetwork.player)
            {
                Button readyBut = plrInfoRef.readyImg.gameObject.GetComponent<Button>();
                readyBut.onClick.AddListener(() => ToggleReady());
                readyBut.interactable = true;
                // Moves the local player's row to the top of the list.
                plrInfo.transform.SetAsFirstSibling();
            }
        }

        // The divisor 4 matches MaxPlayers in CreateRoom and the expected room size in JoinRandom.
        plrCountLbl.text = PhotonNetwork.playerList.Length.ToString() + "/4 PLAYERS";

        // The match starts early once at least half the players, rounded up, are ready and there
        // are at least two of them, and nobody is still in a game. For example, 3 players need
        // ceil(1.5) = 2 ready and 4 players need 2, but 2 players need both, since one ready
        // player never counts.
        if(ready >= Mathf.CeilToInt(PhotonNetwork.playerList.Length / 2f) && ready > 1 && !inGame)
        {
            // A countdown that is already running keeps going, but it is cut down to startDelay if
            // it was still on the longer autoStart wait.
            if(!counting)
            {
                counting = true;
                count = startDelay;
                Countdown();
            }    
            else if(count > startDelay)
            {
                count = startDelay;
            }
        }    
        else if(PhotonNetwork.playerList.Length > 1 && !inGame)
        {
            if (!counting)
            {
                counting = true;
                count = autoStart;
                Countdown();
            }
            else if (count <= startDelay)
            {
                count = autoStart;
            }
        }
        else
        {
            // A single player, or anyone still in a game, stops the countdown. CancelInvoke drops
            // the pending Countdown call so the label stays empty.
            counting = false;
            CancelInvoke();
            countdownLbl.text = string.Empty;
        }

        // Only the master client broadcasts its count, so every client's timer follows one value
        // instead of each running its own.
        if(PhotonNetwork.isMasterClient)
        {
            photonView.RPC("SetCountdown", PhotonTargets.All, count);
        }
    }

    /****************************************************************
     * Name : SetCountdown
     * Type : Method
     *
     * Desc : Rpc that sets the countdown time, to be called
     * by master client after changing the time. 
     *
     * Date : 02-23-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - int time
     *
     * Return: void
     ***/
    [PunRPC]
    void SetCountdown(int time)
    {
        count = time;
    }

    /****************************************************************
     * Name : ToggleReady
     * Type : Method
     *
     * Desc : Toggles the ready status for the current player
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    void ToggleReady()
    {
        //not allowed to change the ready status during the last seconds of the countdown
        if (count > startDelay || !counting)
        {
            Hashtable cusPro = new Hashtable();
            // "Lvl" is sent again with "Ready". The new value comes from the stored flag, so one
            // call flips it, and OnPhotonPlayerPropertiesChanged then rebuilds the list.
            cusPro.Add("Lvl", GetLvl());
            cusPro.Add("Ready", !(bool)PhotonNetwork.player.CustomProperties["Ready"]);
            PhotonNetwork.SetPlayerCustomProperties(cusPro);
        }
    }

    /****************************************************************
     * Name : OpenCreatePnl
     * Type : Method
     *
     * Desc : Opens the create room panel
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public void OpenCreatePnl()
    {
        if (PhotonNetwork.connectedAndReady)
        {
            CrossFadeOn(createRoomPnl.GetComponent<CanvasGroup>());
            createStatusLbl.text = string.Empty;
        }
    }

    /****************************************************************
     * Name : OnPhotonPlayerPropertiesChanged
     * Type : Method
     *
     * Desc : Overriden method for photon callbacks that gets called
     * when the players property is changed within the room (custom
     * properties)
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - playerAndUpdatedProps are the player and his changed properties
     *
     * Return: void
     ***/
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        UpdatePlayerList();
    }

    /****************************************************************
     * Name : Offline
     * Type : Method
     *
     * Desc : Disconnects the Client from the server and joins a room
     * offline.
     *
     * Date : 02-27-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     * 
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    void Offline()
    {
        // Offline mode is set after Disconnect so OnDisconnectedFromPhoton sees it and does not
        // reconnect. JoinOrCreateRoom then creates a local room, and OnCreatedRoom starts the game
        // straight away.
        PhotonNetwork.Disconnect();
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.JoinOrCreateRoom("Offline", null, TypedLobby.Default);
    }

    /****************************************************************
     * Name : SoloMode
     * Type : Method
     *
     * Desc : Sets up the game for SoloMode and starts offline.
     *
     * Date : 02-24-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public void SoloMode()
    {
        soloStartBut.interactable = false;
        // The game scene reads "Mode" to choose solo or pass-and-play. The start button is
        // disabled so a second press cannot start another offline join.
        PlayerPrefs.SetString("Mode", "Solo");

        Offline();
    }

    /****************************************************************
     * Name : PassNPlayMode
     * Type : Method
     *
     * Desc : Sets up the game for PassNPlay and starts offline.
     *
     * Date : 02-24-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public void PassNPlayMode()
    {
        passStartBut.interactable = false;
        PlayerPrefs.SetString("Mode", "Pass");
        
        Offline();
    }

    /****************************************************************
     * Name : OnDisconnectedFromPhoton
     * Type : Method
     *
     * Desc : called by photon when the client gets disconnected
     *
     * Date : 02-23-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public override void OnDisconnectedFromPhoton()
    {
        // This reconnects only for online play. When Offline caused the disconnect, the client
        // stays offline.
        if (!PhotonNetwork.offlineMode)
        {
            PhotonNetwork.ConnectUsingSettings(VERSION);
        }
            
        mainStatusLbl.text = "Connecting to Server...";

        // The singleplayer icon pulses while connecting, and OnJoinedLobby stops it. A pulse left
        // from an earlier call is stopped first, so only one runs.
        if (fading != null) StopCoroutine(fading);
        fading = StartCoroutine(FadeInOut(singlePlayerImg));
    }

    /****************************************************************
     * Name : OnEnable
     * Type : Method
     *
     * Desc : called when the component gets enabled
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    /****************************************************************
     * Name : OnDisable
     * Type : Method
     *
     * Desc : called when the component gets disabled
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /****************************************************************
     * Name : OnLevelFinishedLoading
     * Type : Method
     *
     * Desc : Gets called by a subscription of the Unity Engines 
     * Callbacks for when a scene is loaded.
     *
     * Date : 02-23-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // An object tagged "Loading" with a LoadingScreen must exist in the scene, or this line
        // throws.
        GameObject.FindGameObjectWithTag("Loading").GetComponent<LoadingScreen>().Close();

        Input.multiTouchEnabled = false;

        StartCoroutine(Tilt(crown));

        // Stored settings are replayed through the same setters the UI uses, so the widgets and
        // PlayerPrefs agree. Sound, music, timer and difficulty default to 1, and the player count
        // defaults to 2. An empty name brings back the stored pass-and-play name, or "Player N".
        ToggleSoundFx(PlayerPrefs.GetInt("Fx", 1) == 1);
        ToggleMusic(PlayerPrefs.GetInt("Music", 1) == 1);

        ChangeDifficulty(PlayerPrefs.GetInt("Difficulty", 1));
        ChangeCPUS(PlayerPrefs.GetInt("CPUS", 1));
        ChangeTimer(PlayerPrefs.GetInt("Timer", 1) == 1);

        ChangePlayerCount(PlayerPrefs.GetInt("Player Count", 2));
        ChangePlayer1Name(string.Empty);
        ChangePlayer2Name(string.Empty);
        ChangePlayer3Name(string.Empty);
        ChangePlayer4Name(string.Empty);

        PhotonNetwork.automaticallySyncScene = true;

        UpdateMainMenuProfile();

        // These three keys must exist before UpdatePlayerList reads them, so all of them are set
        // before any room is joined.
        Hashtable cusPro = new Hashtable();
        cusPro.Add("Lvl", GetLvl());
        cusPro.Add("Ready", false);
        cusPro.Add("In Game", false);
        PhotonNetwork.SetPlayerCustomProperties(cusPro);

        // The tutorial opens only the first time, when the "Opened" key does not exist yet.
        if(!PlayerPrefs.HasKey("Opened"))
        {
            OpenTutorial(false);
            PlayerPrefs.SetString("Opened", "Opened");
        }

        // Coming back from an offline game leaves offline mode on. It is switched off here and the
        // client reconnects to the server.
        if(PhotonNetwork.offlineMode)
        {
            PhotonNetwork.offlineMode = false;
            PhotonNetwork.Reconnect();
        }    
        else
        {
            // The menu can load while still connected or even inside a room. Calling these
            // handlers directly rebuilds the status text and room panel.
            if (!PhotonNetwork.connected)
            {
                OnDisconnectedFromPhoton();
            }

            if (PhotonNetwork.inRoom)
            {
                OnJoinedRoom();
            }
        } 
    }

    public void OpenTutorial(bool arrow)
    {
        GameObject canv = Instantiate(tutorialPrefab, transform);
        RectTransform trans = canv.GetComponent<RectTransform>();
        // The tutorial is stretched to fill this object's rect, whatever the prefab's saved
        // layout.
        trans.localRotation = Quaternion.identity;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        trans.anchorMin = Vector2.zero;
        trans.anchorMax = Vector2.one;
        trans.anchoredPosition = Vector2.zero;
        trans.sizeDelta = Vector2.one;

        CrossFadeOn(canv.GetComponent<CanvasGroup>());
    }

    /****************************************************************
     * Name : OnReceivedRoomListUpdate
     * Type : Method
     *
     * Desc : Gets called by photon when the lobby gets an update
     * about the rooms avaliable.
     *
     * Date : 12-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - N/A
     ***/
    public override void OnReceivedRoomListUpdate()
    {
        UpdateRoomList();
    }

    /****************************************************************
     * Name : UpdateRoomList
     * Type : Method
     *
     * Desc : Refills the room list with the public rooms matching
     * the search, or a private room whose exact name was searched.
     *
     * Date : 12-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - N/A
     ***/
    public void UpdateRoomList()
    {
        foreach(Transform child in roomListObj)
        {
            Destroy(child.gameObject);
        }

        // The "Private" cast works only because CreateRoom lists it in
        // CustomRoomPropertiesForLobby. Without that, lobby RoomInfo would not carry the key.
        foreach (RoomInfo rm in PhotonNetwork.GetRoomList())
        {
            string val = searchInf.text.Trim();
            // An empty search lists only public rooms. A search lists public rooms whose name
            // contains the text, and a private room only when its full name matches exactly. The
            // match is case-sensitive.
            if (val == string.Empty)
            {
                if(!(bool)rm.CustomProperties["Private"])
                    SetUpRoomInfo(rm);
            }
            else if (rm.Name.Contains(val))
            {
                if (!(bool)rm.CustomProperties["Private"])
                    SetUpRoomInfo(rm);
                else if (rm.Name == val)
                    SetUpRoomInfo(rm);

            }
        }
    }

    /****************************************************************
     * Name : SetUpRoomInfo
     * Type : Method
     *
     * Desc : Instantiates a prefab for each room info and adds a 
     * event to the join button to join the room.
     *
     * Date : 12-25-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - rm is the room info that should get set up
     ***/
    void SetUpRoomInfo(RoomInfo rm)
    {
        GameObject rmInfo = Instantiate(roomInfoPrefab);
        rmInfo.transform.SetParent(roomListObj, false);

        RoomInfoRef rmInfoRef = rmInfo.GetComponent<RoomInfoRef>();

        rmInfoRef.plrCountLbl.text = rm.PlayerCount.ToString() + "/" + rm.MaxPlayers.ToString();
        rmInfoRef.roomNameLbl.text = rm.Name;
        // The lambda captures rm, so each button joins the room it was built for.
        rmInfoRef.joinBut.onClick.AddListener(() => JoinRoom(rm.Name));
    }

    /****************************************************************
     * Name : JoinRoom
     * Type : Method
     *
     * Desc : Joins a room from the room list.
     *
     * Date : 12-25-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - rom is the room name of the room that should get joined
     ***/
    void JoinRoom(string rom)
    {
        PhotonNetwork.JoinRoom(rom);
    }

    /****************************************************************
     * Name : UpdateStats
     * Type : Method
     *
     * Desc : updates the stats that are shown on the lobby
     *
     * Date : 10-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - N/A
     ***/
    public void UpdateStats()
    {
        float totalWins = PlayerPrefs.GetInt("Wins", 0);
        float loses = PlayerPrefs.GetInt("Loses", 0);

        totalWinsStatLbl.text = "Total Wins: " + totalWins.ToString();
        totalGamesStatLbl.text = "Total Games: " + (totalWins + loses).ToString();
        winSteakStatLbl.text = "Win Streak: " + PlayerPrefs.GetInt("Win Streak", 0).ToString();
        // With no losses the rate shows 100%, even with zero games. Otherwise it is wins over
        // total games, rounded. For example, 3 wins and 1 loss gives 75%.
        if(loses == 0)
            winPCStatLbl.text = "Winrate: 100%";
        else
            winPCStatLbl.text = "Winrate: " + (Mathf.RoundToInt(totalWins / (totalWins + loses) * 100f)).ToString() + " % ";

        lvlStatLbl.text = "Level: " + GetLvl().ToString();

        playerNameInf.text = PhotonNetwork.playerName;

        proNameLbl.text = PhotonNetwork.playerName;
        // Same fill rule as the main menu XP bar.
        proXpBarImg.fillAmount = PlayerPrefs.GetInt("XP", 0) / ((GetLvl() + 1) * 10f);
        proLvlLbl.text = GetLvl().ToString();
    }

    public override void OnJoinedLobby()
    {
        mainStatusLbl.text = string.Empty;

        ResetSingleplayerIcon();
    }

    public void UpdateMainMenuProfile()
    {
        mainLvlLbl.text = GetLvl().ToString();

        if (PlayerPrefs.HasKey("Name"))
        {
            PhotonNetwork.playerName = PlayerPrefs.GetString("Name");
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so the number is 1 to 99999. It is
            // saved so the same guest name comes back next time.
            PhotonNetwork.playerName = "GUEST" + Random.Range(1, 100000);
            PlayerPrefs.SetString("Name", PhotonNetwork.playerName);
        }

        mainNameLbl.text = PhotonNetwork.playerName;
        // The bar fills XP over (level + 1) * 10. For example, 37 XP gives 37 / 40 = 0.925.
        mainXpBarImg.fillAmount = PlayerPrefs.GetInt("XP", 0) / ((GetLvl() + 1) * 10f);
    }

    /****************************************************************
     * Name : GetLvl
     * Type : Method
     *
     * Desc : returns the current level as an int
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: int
     ***/
    int GetLvl()
    {
        // The level is XP divided by 10, rounded down. For example, 37 XP gives level 3.
        return Mathf.FloorToInt(PlayerPrefs.GetInt("XP", 0) / 10f);
    }

    /****************************************************************
     * Name : OnJoinedRoom
     * Type : Method
     *
     * Desc : Overriden method for photon callbacks that gets called
     * when the local player joined the room
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public override void OnJoinedRoom()
    {
        mainStatusLbl.text = string.Empty;

        // In offline mode the room panel is not shown, because that room only exists to start a
        // local game.
        if (!PhotonNetwork.offlineMode)
        {
            Hashtable cusPro = new Hashtable();
            // Resets ready on entry so an old state does not count toward the new room's start.
            cusPro.Add("Ready", false);
            PhotonNetwork.SetPlayerCustomProperties(cusPro);

            roomNameLbl.text = PhotonNetwork.room.Name;
            UpdatePlayerList();
            roomPnl.SetActive(true);
            CrossFadeOff(roomListPnl.GetComponent<CanvasGroup>());
        }
    }

    /****************************************************************
     * Name : SetName
     * Type : Method
     *
     * Desc : Sets the player name to the given name (empty means
     * it resets to previous value)
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - nam is the name to be set
     *
     * Return: void
     ***/
    public void SetName(string nam)
    {
        nam = nam.Trim();
        // A blank name is not applied, and the field goes back to the current name.
        if(nam == string.Empty)
        {
            playerNameInf.text = PhotonNetwork.playerName;
        }    
        else
        {
            PhotonNetwork.playerName = nam;
            PlayerPrefs.SetString("Name", nam);
            UpdateMainMenuProfile();
        }

        proNameLbl.text = PhotonNetwork.playerName;
    }

    /****************************************************************
     * Name : JoinRandom
     * Type : Method
     *
     * Desc : Calls the photon method to join a random lobby to find a game.
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public void JoinRandom()
    {
        if (PhotonNetwork.connectedAndReady)
        {
            // The filter and the size of 4 match the properties CreateRoom sets, so random
            // matchmaking only finds public rooms.
            Hashtable roomProps = new Hashtable();
            roomProps.Add("Private", false);
            PhotonNetwork.JoinRandomRoom(roomProps, 4);
            mainStatusLbl.text = "Connecting...";
        }
    }

    /****************************************************************
     * Name : LeaveGame
     * Type : Method
     *
     * Desc : Calls the photon method to leave the room.
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public void LeaveGame()
    {
        PhotonNetwork.LeaveRoom();
    }

    /****************************************************************
     * Name : OnLeftRoom
     * Type : Method
     *
     * Desc : Overriden method Photon calls when the local player leaves
     * a room.
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public override void OnLeftRoom()
    {
        // Clears offline mode, the countdown and ready state so the next room starts from a
        // not-ready player and a countdown left running cannot open the loading screen in the menu.
        PhotonNetwork.offlineMode = false;
        counting = false;
        CancelInvoke();
        CrossFadeOff(roomPnl.GetComponent<CanvasGroup>());
        Hashtable cusPro = new Hashtable();
        cusPro.Add("Lvl", GetLvl());
        cusPro.Add("Ready", false);
        PhotonNetwork.SetPlayerCustomProperties(cusPro);
    }

    /****************************************************************
     * Name : Countdown
     * Type : Method
     *
     * Desc : Counts down from the current count until zero
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    void Countdown()
    {
        // Runs once a second through Invoke while counting is true. Clearing counting or calling
        // CancelInvoke ends the chain.
        if (counting)
        {
            // The value is shown before it is decremented, so the label reads 0 on the last tick.
            // The clamp keeps a negative count from being shown.
            countdownLbl.text = "STARTING IN " + Mathf.Clamp(count, 0, 999).ToString();

            count--;
            // The count reaches -1 one second after "STARTING IN 0" was shown. Every client opens
            // its loading screen and fades the music, but only the master loads the scene.
            if (count == -1)
            {
                GameObject.FindGameObjectWithTag("Loading").GetComponent<LoadingScreen>().Open();
                //switch to game scene once complete

                if (musicFade != null) StopCoroutine(musicFade);
                musicFade = StartCoroutine(FadeOutMusic());

                CancelInvoke("Countdown");

                // The other clients follow the master into the scene because
                // automaticallySyncScene is set when the menu loads.
                if (PhotonNetwork.isMasterClient)
                    StartGame();
            }
            else
            {
                Invoke("Countdown", 1f);
            }
        }
    }
    
    /****************************************************************
     * Name : StartGame
     * Type : Method
     *
     * Desc : Loads the scene so that the game can start
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    void StartGame()
    {
        // Hiding the room takes it out of the room list, so it no longer shows up to new players
        // once the game starts.
        PhotonNetwork.room.IsVisible = false;
        PhotonNetwork.LoadLevel(1);
    }

    /****************************************************************
     * Name : OnCreatedRoom
     * Type : Method
     *
     * Desc : Overridden method that gets called when creating a Room
     *
     * Date : 02-26-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - N/A
     *
     * Return: void
     ***/
    public override void OnCreatedRoom()
    {
        // In offline mode creating the room is the last step before play, so the game scene loads
        // at once.
        if (PhotonNetwork.offlineMode)
        {
            GameObject.FindGameObjectWithTag("Loading").GetComponent<LoadingScreen>().Open();
            StartGame();
        }

        CrossFadeOff(createRoomPnl.GetComponent<CanvasGroup>());
        createStatusLbl.text = string.Empty;
    }

    /****************************************************************
     * Name : CreateRoomBut
     * Type : Method
     *
     * Desc : Calls actual create method.
     *
     * Date : 12-25-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - N/A
     ***/
    public void CreateRoomBut()
    {
        if (PhotonNetwork.connectedAndReady)
        {
            CreateRoom(roomNameInf.text.Trim(), privateTog.isOn);
        }
    }

    /****************************************************************
     * Name : ListRoomBut
     * Type : Method
     *
     * Desc : opens the room list panel when connected
     *
     * Date : 12-25-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - N/A
     ***/
    public void ListRoomBut()
    {
        if (PhotonNetwork.connectedAndReady)
        {
            CrossFadeOn(roomListPnl.GetComponent<CanvasGroup>());
        }
    }

    /****************************************************************
     * Name : CreateRoom
     * Type : Method
     *
     * Desc : Creating an online room using photon methods and
     * sets the room options for the room (4 people, starting visible)
     *
     * Date : 12-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - nam is the name of the room
     * - priv is if the room is private
     ***/
    void CreateRoom(string nam, bool priv)
    {
        if (nam != string.Empty)
        {
            RoomOptions rOptions = new RoomOptions
            {
                MaxPlayers = 4,
                IsVisible = true,
                IsOpen = true,
                CustomRoomProperties = new Hashtable() { { "Private", priv } },
                CustomRoomPropertiesForLobby = new string[] { "Private" }
            };

            createStatusLbl.text = "Creating...";
            PhotonNetwork.CreateRoom(nam, rOptions, TypedLobby.Default);
        }
        else
        {
            // An empty name goes through the failure handler so the same error text is shown as
            // for a server-side failure.
            OnPhotonCreateRoomFailed(null);
        }
    }

    /****************************************************************
     * Name : OnPhotonCreateRoomFailed
     * Type : Method
     *
     * Desc : Gets called by photon when creating a room failed. Is
     * solely used for displaying the status for creating a room on
     * the lobby.
     *
     * Date : 12-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - codeAndMsg are used by photon to display the failure
     ***/
    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        createStatusLbl.text = "Couldn't Create Room!";
    }

    /****************************************************************
     * Name : OnPhotonRandomJoinFailed
     * Type : Method
     *
     * Desc : Gets called by photon when joining a random room
     * failed. Is solely creating a room to join if there is no room
     * to join.
     *
     * Date : 12-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - codeAndMsg are used by photon to give a reason for failure
     ***/
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // When no public room is free, one named "Lobby" and a number from 1 to 99999 is created
        // for others to find, so a room left under one name cannot block matchmaking.
        CreateRoom("Lobby " + Random.Range(1, 100000), false);
    }

    /****************************************************************
     * Name : OnPhotonJoinRoomFailed
     * Type : Method
     *
     * Desc : Gets called by photon when joining a room failed.
     *
     * Date : 12-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - codeAndMsg are used by photon to give a reason for failure
     ***/
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {

    }

    /****************************************************************
     * Name : ChangeDifficulty
     * Type : Method
     *
     * Desc : Sets the difficulty to the inputted difficulty
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - diff is the difficulty to set to
     *
     * Return: void
     ***/
    public void ChangeDifficulty(float diff)
    {
        // The slider value is truncated to an int before it is stored.
        PlayerPrefs.SetInt("Difficulty", (int)diff);
        difficultySldr.value = (int)diff;
    }

    /****************************************************************
     * Name : ChangeCPUS
     * Type : Method
     *
     * Desc : Sets the amount of CPUS to the inputted amount
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - amount is the amount of cpus to be set to
     *
     * Return: void
     ***/
    public void ChangeCPUS(float amount)
    {
        PlayerPrefs.SetInt("CPUS", (int)amount);
        cpusSldr.value = (int)amount;
    }

    /****************************************************************
     * Name : ChangeTimer
     * Type : Method
     *
     * Desc : Sets the timer on or off
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - on is on or off
     *
     * Return: void
     ***/
    public void ChangeTimer(bool on)
    {
        timerToggle.isOn = on;
        if (on)
        {
            PlayerPrefs.SetInt("Timer", 1);
        }    
        else
        {
            PlayerPrefs.SetInt("Timer", 0);
        }
    }

    /****************************************************************
     * Name : ChangePlayerCount
     * Type : Method
     *
     * Desc : Sets the amount of players into the lobby.
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - amnt is the amount to set to
     *
     * Return: void
     ***/
    public void ChangePlayerCount(float amnt)
    {
        int amount = (int)amnt;
        // Only 2 to 4 change which name fields are shown. Any other value leaves them as they are,
        // but it is still saved.
        switch (amount)
        {
            case 2:
                plr3Name.gameObject.SetActive(false);
                plr4Name.gameObject.SetActive(false);
                break;
            case 3:
                plr3Name.gameObject.SetActive(true);
                plr4Name.gameObject.SetActive(false);
                break;
            case 4:
                plr3Name.gameObject.SetActive(true);
                plr4Name.gameObject.SetActive(true);
                break;
        }
        PlayerPrefs.SetInt("Player Count", amount);
        plrCountSldr.value = amnt;
    }

    /****************************************************************
     * Name : ChangePlayer1Name
     * Type : Method
     *
     * Desc : Sets the value of the name for player 1
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - name is the name to set to
     *
     * Return: void
     ***/
    public void ChangePlayer1Name(string name)
    {
        name = name.Trim();
        // A blank entry falls back to the stored name, or "Player 1" if none was ever saved.
        if (name == string.Empty)
        {
            name = PlayerPrefs.GetString("Player 1 Name", "Player 1");
        }
            
        PlayerPrefs.SetString("Player 1 Name", name);
        plr1Name.text = name;
    }

    /****************************************************************
     * Name : ChangePlayer2Name
     * Type : Method
     *
     * Desc : Sets the value of the name for player 2
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - name is the name to set to
     *
     * Return: void
     ***/
    public void ChangePlayer2Name(string name)
    {
        name = name.Trim();
        if (name == string.Empty)
        {
            name = PlayerPrefs.GetString("Player 2 Name", "Player 2");
        }
            
        PlayerPrefs.SetString("Player 2 Name", name);
        plr2Name.text = name;
    }

    /****************************************************************
     * Name : ChangePlayer3Name
     * Type : Method
     *
     * Desc : Sets the value of the name for player 3
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - name is the name to set to
     *
     * Return: void
     ***/
    public void ChangePlayer3Name(string name)
    {
        name = name.Trim();
        if (name == string.Empty)
        {
            name = PlayerPrefs.GetString("Player 3 Name", "Player 3");
        }
            
        PlayerPrefs.SetString("Player 3 Name", name);
        plr3Name.text = name;
    }

    /****************************************************************
     * Name : ChangePlayer4Name
     * Type : Method
     *
     * Desc : Sets the value of the name for player 4
     *
     * Date : 02-25-2025
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - name is the name to set to
     *
     * Return: void
     ***/
    public void ChangePlayer4Name(string name)
    {
        name = name.Trim();
        if (name == string.Empty)
        {
            name = PlayerPrefs.GetString("Player 4 Name", "Player 4");
        }
            
        PlayerPrefs.SetString("Player 4 Name", name);
        plr4Name.text = name;
    }

    /****************************************************************
     * Name : CrossFadeOn
     * Type : Method
     *
     * Desc : Starts a coroutine to cross fade on a ui group
     *
     * Date : 12-23-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - obj is the object that should fade on
     ***/
    public void CrossFadeOn(CanvasGroup obj)
    {
        // The object is turned on before alpha is zeroed so the fade starts from invisible.
        obj.gameObject.SetActive(true);
        obj.alpha = 0.0f;

        StartCoroutine(FadeAlphaUp(obj));
    }

    /****************************************************************
     * Name : CrossFadeOff
     * Type : Method
     *
     * Desc : Takes the canvas group of a panel in the scene and does
     * a cross fade off the panel - sets full alpha back
     *
     * Date : 12-22-2024
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Param:
     * - obj is the object that should fade off
     ***/
    public void CrossFadeOff(CanvasGroup obj)
    {
        // Starts from full alpha whatever the current value is. FadeAlphaDown turns the object off
        // at the end.
        obj.alpha = 1.0f;

        StartCoroutine(FadeAlphaDown(obj));
    }

    /***************************************************************
     *  Name : FadeAlphaUp
     *  Type : Coroutine
     *  
     *  Desc : Coroutine that makes the ui group fade
     *  on to full visibility - shows the menu
     *  
     *  Date : 12-22-2024
     *   
     *  Modf : (mm-dd-yyyy)
     *  Auth : N/A
     *  Desc : N/A 
     *  
     *  Param: 
     *  - obj is the object that should fade on
     */
    IEnumerator FadeAlphaUp(CanvasGroup obj)
    {
        // Waits one frame, then raises alpha by animTime per second and restarts itself until
        // alpha is clamped to 1. For example, animTime 4 gives a quarter-second fade.
        yield return new WaitForSeconds(0.0f);

        obj.alpha = Mathf.Clamp(obj.alpha + Time.deltaTime * animTime, 0.0f, 1.0f);

        if (obj.alpha != 1)
            StartCoroutine(FadeAlphaUp(obj));
    }

    /***************************************************************
     *  Name : FadeAlphaDown
     *  Type : Coroutine
     *  
     *  Desc : Coroutine that makes the ui group fade 
     *  off to hide visibility - hides the menu
     *  
     *  Date : 12-22-2024
     *   
     *  Modf : (mm-dd-yyyy)
     *  Auth : N/A
     *  Desc : N/A 
     *  
     *  Param: 
     *  - obj is the object that should fade off
     */
    IEnumerator FadeAlphaDown(CanvasGroup obj)
    {
        yield return new WaitForSeconds(0.0f);

        obj.alpha = Mathf.Clamp(obj.alpha - Time.deltaTime * animTime, 0.0f, 1.0f);

        // At zero the panel is turned off and its alpha goes back to 1.
        if (obj.alpha == 0)
        {
            obj.alpha = 1.0f;
            obj.gameObject.SetActive(false);
        }
        else
            StartCoroutine(FadeAlphaDown(obj));
    }

    IEnumerator Tilt(GameObject obj)
    {
        yield return new WaitForSeconds(0);

        // Rocks the crown up to 2 degrees either way. It restarts itself every frame with no end.
        obj.transform.rotation = Quaternion.Euler(0, 0, Mathf.Sin(Time.time) * 2);

        StartCoroutine(Tilt(obj));
    }

    IEnumerator FadeInOut(Image obj)
    {
        yield return new WaitForSeconds(0);

        float amount = Mathf.Abs(Mathf.Sin(Time.time * 1.25f));

        // |sin| runs 0 to 1, so the icon scales between 0.9 and 1 and its alpha between 0.5 and 1.
        obj.transform.localScale = Vector3.one - Vector3.one * amount * 0.1f;

        Color col = obj.color;
        col.a = 1 - amount * 0.5f;
        obj.color = col;

        // Keeps fading pointed at the newest step so ResetSingleplayerIcon can stop the chain.
        fading = StartCoroutine(FadeInOut(obj));
    }

    IEnumerator FadeOutMusic()
    {
        yield return new WaitForSeconds(0);

        // AudioSource volume is clamped to 0 to 1, so the volume reaches exactly 0 and the chain
        // stops.
        if (backgroundMusicSource.volume != 0)
        {
            backgroundMusicSource.volume -= Time.deltaTime;
            // Each step starts the next coroutine and stores it, so musicFade always points at the
            // running step for StopCoroutine.
            musicFade = StartCoroutine(FadeOutMusic());
        }    
    }

    IEnumerator FadeInMusic()
    {
        yield return new WaitForSeconds(0);

        // Volume rises by one unit per second and is clamped at 1, which ends the chain.
        if (backgroundMusicSource.volume != 1)
        {
            backgroundMusicSource.volume += Time.deltaTime;
            musicFade = StartCoroutine(FadeInMusic());
        }
    }

    void ResetSingleplayerIcon()
    {
        singlePlayerImg.transform.localScale = Vector3.one;
        Color col = singlePlayerImg.color;
        col.a = 1;
        singlePlayerImg.color = col;
        // The icon is set back to full size and alpha, because stopping the coroutine would
        // otherwise leave it mid-pulse.
        if (fading != null) StopCoroutine(fading);
    }
}
