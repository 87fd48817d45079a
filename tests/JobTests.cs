/*
 * Drives the example through its scenes the way a user would. Each test seeds PlayerPrefs, or
 * rooms and players through PhotonServer, then loads or starts the menu. It acts on named UI
 * objects with Do strings ("click", "type", "slide", "drag", "hover", "key") and steps frames and
 * time through Engine. Finally it asserts on labels, stored preferences and PhotonNetwork state.
 * The PlayerPrefs key strings used here ("Fx", "XP", "Player 1 Name" and so on) must match the
 * keys the menu code reads and writes, or these checks lose their meaning.
 */
using ExitGames.UtilityScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// One test a job, through the example's scenes as a user would work them.
public class JobTests : Game
{
    [Fact]
    public void MenuStartShowsStoredSettingsAGuestNameTheFirstTutorialAndTheConnection()
    {
        // The settings are stored before the first Load so the menu reads them at start; the 0
        // stored for Fx must come back as an unchecked toggle.
        PlayerPrefs.SetInt("Fx", 0);
        PlayerPrefs.SetInt("Difficulty", 3);
        Load();
        Assert.False(Get<Toggle>("soundFxToggle").isOn);
        Assert.Equal(3, Get<Slider>("difficultySldr").value);
        Assert.Equal("Connecting to Server...", Text("mainStatusLbl"));
        // One frame is enough for the connecting message to clear.
        Engine.Frame();
        Assert.Equal("", Text("mainStatusLbl"));
        // With no stored name the menu makes a GUEST name followed by digits, saves it under
        // "Name" and shows it on the main label.
        string guest = PlayerPrefs.GetString("Name");
        Assert.Matches("^GUEST[0-9]+$", guest);
        Assert.Equal(guest, Text("mainNameLbl"));
        Assert.NotNull(Find("tutorialPrefab(Clone)"));

        // A second load keeps the stored name and must not open the tutorial again.
        Load();
        Engine.Run(1);
        Assert.Equal(guest, Text("mainNameLbl"));
        Assert.Null(Find("tutorialPrefab(Clone)"));
    }

    [Fact]
    public void SoundAndMusicTogglesAreSavedAndTheMusicFades()
    {
        Start();
        // Turning sound effects off stores 0 under "Fx".
        Do("click soundFxToggle");
        Assert.Equal(0, PlayerPrefs.GetInt("Fx"));
        var music = Get<AudioSource>("backgroundMusicSource");
        // Half a second into the fade the volume sits between its ends, and one more second brings
        // it to 0; turning music back on restores full volume within 1.5 seconds.
        Do("click musicToggle", 0.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.InRange(music.volume, 0.1f, 0.9f);
        Engine.Run(1);
        Assert.Equal(0, music.volume);
        Do("click musicToggle", 1.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, music.volume);
    }

    [Fact]
    public void RateOpensTheStore()
    {
        Start();
        // The output of the rate click must carry a market details address.
        Assert.Contains("market://details?id=", Printed(() => Do("click ShowRatings")));
    }

    [Fact]
    public void ProfileShowsStoredStatsAndKeepsATrimmedName()
    {
        PlayerPrefs.SetInt("Wins", 3);
        PlayerPrefs.SetInt("Loses", 1);
        PlayerPrefs.SetInt("Win Streak", 2);
        Start();
        // Total games is wins plus losses, 3 + 1 = 4; the streak label is looked up as
        // winSteakStatLbl, as it is named in the scene.
        Do("click UpdateStats");
        Assert.Equal("Total Wins: 3", Text("totalWinsStatLbl"));
        Assert.Equal("Total Games: 4", Text("totalGamesStatLbl"));
        Assert.Equal("Win Streak: 2", Text("winSteakStatLbl"));

        // Leading and trailing spaces are dropped before the name is saved and shown on both name
        // labels.
        Do("type playerNameInf   Neo  ");
        Assert.Equal("Neo", PlayerPrefs.GetString("Name"));
        Assert.Equal("Neo", Text("mainNameLbl"));
        Assert.Equal("Neo", Text("proNameLbl"));
        // A name of only spaces is refused: the field goes back to the last name and the network
        // player name is unchanged.
        Do("type playerNameInf    ");
        Assert.Equal("Neo", Get<InputField>("playerNameInf").text);
        Assert.Equal("Neo", PhotonNetwork.playerName);
    }

    [Fact]
    public void FindMatchJoinsAPublicRoomOfFourOrMakesTheLobby()
    {
        // The third argument marks a room private, so only Ann's public Room1 can be matched and
        // Find Match joins it.
        PhotonServer.Create("Bob", "Lobby", true);
        PhotonServer.Create("Ann", "Room1", false);
        Start();
        Do("click findMatchBtn");
        Assert.Equal("Room1", PhotonNetwork.room.Name);
        Assert.Equal("Room1", Text("roomNameLbl"));

        Do("click LeaveGame");
        // With no public room left, Find Match makes its own room, named "Lobby " plus a suffix,
        // and the local player becomes master client.
        PhotonServer.Leave("Ann");
        Do("click findMatchBtn");
        Assert.StartsWith("Lobby ", PhotonNetwork.room.Name);
        Assert.True(PhotonNetwork.isMasterClient);
    }

    [Fact]
    public void CreateRoomMakesPublicAndPrivateRoomsAndRefusesABlankName()
    {
        Start();
        // The room is public unless privateTog is clicked, and the Private custom property records
        // which.
        Do("click createRoomBtn", 0.5f);
        Do("type roomNameInf My Room");
        Do("click CreateRoomBut", 0.5f);
        Assert.Equal("My Room", PhotonNetwork.room.Name);
        Assert.Equal(false, PhotonNetwork.room.CustomProperties["Private"]);
        Assert.Null(Find("createRoomPnl"));

        Do("click LeaveGame", 1);
        Do("click createRoomBtn", 0.5f);
        Do("click privateTog");
        Do("type roomNameInf Secret");
        Do("click CreateRoomBut");
        Assert.Equal("Secret", PhotonNetwork.room.Name);
        Assert.Equal(true, PhotonNetwork.room.CustomProperties["Private"]);

        Do("click LeaveGame", 1);
        Do("click createRoomBtn", 0.5f);
        // A name of only spaces is refused with a status message, and no room is joined.
        Do("type roomNameInf   ");
        Do("click CreateRoomBut");
        Assert.Equal("Couldn't Create Room!", Text("createStatusLbl"));
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void RoomListShowsPublicRoomsAPrivateOneByNameAndJoins()
    {
        PhotonServer.Create("Ann", "Alpha", false);
        PhotonServer.Create("Bob", "Beta", false);
        PhotonServer.Create("Cy", "Secret", true);
        Start();
        Do("click listRoomsBtn", 0.5f);
        // Private rooms stay out of the list until their exact name is typed in the search field.
        Assert.Equal(new[] { "Alpha", "Beta" }, RoomRows());
        Do("type searchInf Secret");
        Assert.Equal(new[] { "Secret" }, RoomRows());
        Do("click joinBut");
        Assert.Equal("Secret", PhotonNetwork.room.Name);
        // Joining Cy's room brings its player count to two.
        Assert.Equal(2, PhotonNetwork.room.PlayerCount);
    }

    [Fact]
    public void RoomShowsPlayersAndTheCountdownStartsTheGame()
    {
        // Storing 20 XP makes the level label read 2.
        PlayerPrefs.SetInt("XP", 20);
        Start();
        Do("click createRoomBtn", 0.5f);
        Do("type roomNameInf Room");
        Do("click CreateRoomBut");
        PhotonServer.Join("Ann", "Room");
        Engine.Run(0.1f);
        // Row 1 is the local player, and the row argument 2 picks Ann's row. With two players and
        // nobody ready, the countdown already shows 60.
        Assert.Equal("2/4 PLAYERS", Text("plrCountLbl"));
        Assert.Equal(PhotonNetwork.playerName, Text("plrNameLbl"));
        Assert.Equal("2", Text("plrLvlLbl"));
        Assert.Equal("START", Text("statusLbl"));
        Assert.Equal("Ann", Text("plrNameLbl", 2));
        Assert.Equal("STARTING IN 60", Text("countdownLbl"));

        // Once Ann is ready and the local player clicks ready, the countdown runs out. The master
        // then loads scene 1 within 7 seconds and makes the room invisible.
        PhotonServer.SetProperties("Ann", new Hashtable { { "Ready", true } });
        Engine.Run(0.1f);
        Assert.Equal("READY", Text("statusLbl", 2));
        Do("click readyImg");
        Assert.Equal("READY", Text("statusLbl"));
        RunUntil(() => Engine.SceneIndex == 1, 7);
        Assert.NotNull(Find("loadPnl"));
        Assert.False(PhotonNetwork.room.IsVisible);
    }

    [Fact]
    public void LeavingFadesTheRoomOutAndGoesBackToTheLobbyNotReady()
    {
        Start();
        Do("click findMatchBtn");
        PhotonServer.Join("Ann", PhotonNetwork.room.Name);
        PhotonServer.SetProperties("Ann", new Hashtable { { "Ready", true } });
        Do("click readyImg");
        // Ready is the local player's ready flag; with everyone ready, the countdown drops to 5.
        Assert.Equal(true, Ready);
        Assert.Equal("STARTING IN 5", Text("countdownLbl"));
        Do("click LeaveGame");
        // Leaving fades the room panel out over about a second, clears the ready flag and returns
        // to the lobby; the countdown that was running must not open the loading screen
        // afterwards.
        Assert.InRange(Get<CanvasGroup>("roomPnl").alpha, 0.1f, 0.9f);
        Engine.Run(1);
        Assert.Null(Find("roomPnl"));
        Assert.Equal(false, Ready);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal(ClientState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
        Engine.Run(6);
        Assert.Null(Find("loadPnl"));
    }

    [Fact]
    public void SoloSavesItsSettingsAndStartsOffline()
    {
        Start();
        // Each control saves at once: both slider values, and 0 for the timer once it is switched
        // off.
        Do("slide difficultySldr 2");
        Do("slide cpusSldr 3");
        Do("click timerToggle");
        Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
        Assert.Equal(3, PlayerPrefs.GetInt("CPUS"));
        Assert.Equal(0, PlayerPrefs.GetInt("Timer"));
        // Solo start loads scene 1 in offline mode and records "Solo" as the mode.
        Do("click soloStartBut");
        Assert.Equal(1, Engine.SceneIndex);
        Assert.True(PhotonNetwork.offlineMode);
        Assert.Equal("Solo", PlayerPrefs.GetString("Mode"));
    }

    [Fact]
    public void PassAndPlayShowsTheNameFieldsSavesTheNamesAndStarts()
    {
        Start();
        Assert.Null(Find("plr3Name"));
        // The player count slider shows name fields up to its value and saves the count.
        Do("slide plrCountSldr 3");
        Assert.NotNull(Find("plr3Name"));
        Assert.Null(Find("plr4Name"));
        Do("slide plrCountSldr 4");
        Assert.NotNull(Find("plr4Name"));
        Assert.Equal(4, PlayerPrefs.GetInt("Player Count"));

        Do("type plr1Name Ann");
        // A blank name field is refilled with the default "Player 2", and reloading the menu later
        // fills the fields from the saved names.
        Do("type plr2Name   ");
        Assert.Equal("Ann", PlayerPrefs.GetString("Player 1 Name"));
        Assert.Equal("Player 2", Get<InputField>("plr2Name").text);
        Do("click passStartBut");
        Assert.Equal(1, Engine.SceneIndex);
        Assert.Equal("Pass", PlayerPrefs.GetString("Mode"));

        Load();
        Assert.Equal("Ann", Get<InputField>("plr1Name").text);
        Assert.Equal("Ann", PlayerPrefs.GetString("Player 1 Name"));
    }

    [Fact]
    public void BackToTheMenuFromAnOfflineGameReconnects()
    {
        Start();
        Do("click soloStartBut", 1);
        // Returning to the menu from an offline game switches offline mode off, reconnects to the
        // lobby and keeps a single LoadingScreen.
        Load();
        Engine.Run(1);
        Assert.False(PhotonNetwork.offlineMode);
        Assert.True(PhotonNetwork.connected);
        Assert.Equal(ClientState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
        Assert.Null(Find("loadPnl"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadingScreen>());
    }

    [Fact]
    public void TutorialOpensOnDemand()
    {
        // A stored "Opened" value keeps the tutorial from opening by itself, so here it appears
        // only after the click.
        PlayerPrefs.SetString("Opened", "Opened");
        Start();
        Assert.Null(Find("tutorialPrefab(Clone)"));
        Do("click OpenTutorial", 0.1f);
        GameObject tutorial = Find("tutorialPrefab(Clone)");
        // The tutorial is placed under the Canvas and fades in over about a second.
        Assert.Equal(Find("Canvas").transform, tutorial.transform.parent);
        Assert.InRange(tutorial.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
        Engine.Run(1);
        Assert.Equal(1, tutorial.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void OneLoadingScreenFadesInAndOutAcrossLoadsAndAsksForOneBanner()
    {
        // Printed collects the output of the whole sequence, so banner requests from all three
        // loads can be counted together.
        string printed = Printed(() =>
        {
            Load();
            // The banner id is set on the first screen; the later loads must reuse that same
            // LoadingScreen, which is why exactly one banner line appears.
            Get<LoadingScreen>("Loading").bannerId = "banner-1";
            Engine.Run(0.1f);
            Assert.InRange(Get<CanvasGroup>("loadPnl").alpha, 0.1f, 0.9f);
            Engine.Run(1);
            Assert.Null(Find("loadPnl"));

            // Starting solo fades the loading panel in, and it stays at full alpha in scene 1.
            Do("click soloStartBut");
            Assert.Equal(1, Engine.SceneIndex);
            Assert.InRange(Get<CanvasGroup>("loadPnl").alpha, 0.1f, 0.9f);
            Engine.Run(1);
            Assert.Equal(1, Get<CanvasGroup>("loadPnl").alpha);

            Load();
            Engine.Run(1);
        });
        Assert.Null(Find("loadPnl"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadingScreen>());
        Assert.Single(printed.Split('\n'), l => l.StartsWith("Banner"));
        Assert.Contains("Banner banner-1 ", printed);
    }

    [Fact]
    public void ACardIsLiftedFollowsThePointerAndComesBack()
    {
        Load(1);
        GameObject card = Find("Card");
        Transform hand = card.transform.parent;
        // The probe's read delegate is sampled while the drag is in progress, and its result is
        // kept in seen.
        var probe = card.AddComponent<Probe>();
        probe.read = () => (card.transform.parent.gameObject.name, card.transform.position, card.GetComponent<CanvasGroup>().blocksRaycasts);
        Do("drag Card 500 400");
        // Mid-drag, the card sits under Table, follows the pointer and stops blocking raycasts so
        // targets beneath it can take the drop. After the drag it returns to the hand at (100,
        // 50), blocks raycasts again, and Player records it as last dragged.
        Assert.Equal(("Table", new Vector3(500, 400, 0), false), probe.seen);
        Assert.Equal(hand, card.transform.parent);
        Assert.Equal(new Vector3(100, 50, 0), card.transform.position);
        Assert.True(card.GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(card, Get<Player>("Player").lastDragged);

        // A drop target that takes the card reparents it before the drag ends.
        probe.read = () => { card.transform.SetParent(hand); return null; };
        // Because the card's parent is the hand again when the drag ends, the card keeps its
        // dropped position (500, 400) instead of snapping back.
        Do("drag Card 500 400");
        Assert.Equal(hand, card.transform.parent);
        Assert.Equal(new Vector3(500, 400, 0), card.transform.position);
        Assert.True(card.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void OnlySlotsAbove51AreDraggedAndTheyComeBack()
    {
        Load(1);
        foreach (GameObject card in new[] { Find("Slot52"), Find("Slot3") })
            card.AddComponent<Probe>().read = () => (card.transform.parent.gameObject.name, card.transform.position, DragHandler.cardBeingDragged);
        Do("drag Slot52 500 400");
        Do("drag Slot3 500 400");
        // Slot52 is lifted and cardBeingDragged holds 52. Slot3 is below the cut-off, so it stays
        // in Hand at (300, 50) and the index stays -1. After its drag, Slot52 returns to Hand at
        // (200, 50), and the index resets to -1.
        Assert.Equal(("Table", new Vector3(500, 400, 0), 52), Get<Probe>("Slot52").seen);
        Assert.Equal(("Hand", new Vector3(300, 50, 0), -1), Get<Probe>("Slot3").seen);
        Assert.Equal(new Vector3(200, 50, 0), Find("Slot52").transform.position);
        Assert.Equal("Hand", Find("Slot52").transform.parent.gameObject.name);
        Assert.Equal(-1, DragHandler.cardBeingDragged);
    }

    [Fact]
    public void AButtonInsideTheRoomListStopsScrollingWhilePressed()
    {
        PhotonServer.Create("Ann", "Alpha", false);
        Start();
        Do("click listRoomsBtn", 0.5f);
        var scroll = Get<ScrollRect>("roomListPnl");
        // The probe samples the ScrollRect while the button is pressed: scrolling is off then, and
        // it is back on after release.
        Find("joinBut").AddComponent<Probe>().read = () => scroll.enabled;
        Do("click joinBut");
        Assert.Equal(false, Get<Probe>("joinBut").seen);
        Assert.True(scroll.enabled);
    }

    [Fact]
    public void TextButtonsChangeColourUnderThePointer()
    {
        Start();
        // Hovering turns a text button black, and moving to another button restores the first one
        // to white.
        Do("hover ShowRatings");
        Assert.Equal(Color.black, Get<Text>("ShowRatings").color);
        Do("hover OpenTutorial");
        Assert.Equal(Color.white, Get<Text>("ShowRatings").color);
        Assert.Equal(Color.black, Get<Text>("OpenTutorial").color);
    }

    [Fact]
    public void EscapeQuits()
    {
        Start();
        Do("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ServerTimeShowsTheOffsetAndFetchReadsItAgain()
    {
        // 13 is the length of "Time Offset: ", so the remainder parses as the offset.
        int Offset() => int.Parse(Engine.GuiLines.Single(l => l.StartsWith("Time Offset: ")).Substring(13));
        PhotonServer.ClockOffset = 5000;
        Start();
        // The window of 20 either side absorbs small differences in the measured offset.
        Assert.InRange(Offset(), 4980, 5020);
        PhotonServer.ClockOffset = 9000;
        // A frame alone does not pick up a changed server clock; only fetch reads the offset
        // again.
        Engine.Frame();
        Assert.InRange(Offset(), 4980, 5020);
        Do("click fetch");
        Assert.InRange(Offset(), 8980, 9020);
    }

    [Fact]
    public void ConnectingStatusCountsDotsAndGoesOffInARoom()
    {
        Load();
        var lines = new HashSet<string>();
        // Over 75 frames the status line cycles through all four dotted connecting forms and
        // reaches the lobby status.
        for (int i = 0; i < 75; i++)
        {
            Engine.Frame();
            lines.UnionWith(Engine.GuiLines);
        }
        Assert.Superset(new HashSet<string> { "Connecting", "Connecting .", "Connecting . .", "Connecting . . .", "Status: JoinedLobby" }, lines);
        Do("click findMatchBtn");
        // Once the client is in a room, the connecting lines are no longer drawn.
        Assert.DoesNotContain(Engine.GuiLines, l => l.StartsWith("Connecting"));
    }

    [Fact]
    public void OneSupportLoggerIsKeptAcrossLoads()
    {
        Load();
        Engine.Frame();
        // After the first frame, exactly one support logger exists with traffic stats on;
        // reloading keeps that same object, named PunSupportLogger.
        SupportLogging logging = Assert.Single(UnityEngine.Object.FindObjectsOfType<SupportLogging>());
        Assert.True(logging.LogTrafficStats);
        Load();
        Engine.Run(0.1f);
        Assert.Same(logging, Assert.Single(UnityEngine.Object.FindObjectsOfType<SupportLogging>()));
        Assert.Equal("PunSupportLogger", logging.gameObject.name);
    }
}
