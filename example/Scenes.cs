// The host's part: builds scene 0 (the menu) and scene 1 (the table) in code, as Unity's inspector would have
// wired them. Each object is named after the field that holds it, or after the method its button calls.
using ExitGames.UtilityScripts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// This maps scene indices to builder methods. It must run before the first LoadScene, as Main
    /// does, so that loading 0 or 1 builds the menu or the table.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes[0] = BuildMenu;
        Engine.Scenes[1] = BuildTable;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local values, and a null
    /// parent makes the object a root. An object made inactive is left out of Program's show and
    /// Find, together with everything beneath it.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent) => Make<Text>(name, parent);

    /// <summary>
    /// Btn, Tog, Sld and Field each add exactly one listener, in place of the event entry an
    /// inspector would hold, and return the component so the caller can store it in a field.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction call)
    {
        Button b = Make<Button>(name, parent);
        b.onClick.AddListener(call);
        return b;
    }

    static Toggle Tog(string name, Transform parent, UnityAction<bool> call)
    {
        Toggle t = Make<Toggle>(name, parent);
        t.onValueChanged.AddListener(call);
        return t;
    }

    static Slider Sld(string name, Transform parent, UnityAction<float> call)
    {
        Slider s = Make<Slider>(name, parent);
        s.onValueChanged.AddListener(call);
        return s;
    }

    /// <summary>
    /// The listener goes on onEndEdit, which Program's type command invokes after setting the text.
    /// </summary>
    static InputField Field(string name, Transform parent, UnityAction<string> endEdit)
    {
        InputField f = Make<InputField>(name, parent);
        f.onEndEdit.AddListener(endEdit);
        return f;
    }

    /// <summary>
    /// Panels start inactive, so they stay out of show until something activates them, and each one
    /// carries a CanvasGroup.
    /// </summary>
    static Transform Panel(string name, Transform parent)
    {
        GameObject go = Make(name, parent, false);
        go.AddComponent<CanvasGroup>();
        return go.transform;
    }

    static void BuildMenu()
    {
        // The canvas root holds the LobbyManager with a PhotonView beside it. PhotonView.RPC looks
        // for [PunRPC] methods only among the components of its own object, so the two must share
        // that object.
        var canvas = new GameObject("Canvas");
        var lm = canvas.AddComponent<LobbyManager>();
        canvas.AddComponent<PhotonView>();
        Transform c = canvas.transform;
        lm.animTime = 4;
        // This is the same value that Program.Colour prints as green.
        lm.readyCol = new Color(0, 1, 0, 1);

        Transform main = Make("MainMenu", c).transform;
        lm.mainLvlLbl = Label("mainLvlLbl", main);
        lm.mainNameLbl = Label("mainNameLbl", main);
        lm.mainXpBarImg = Make<Image>("mainXpBarImg", main);
        lm.mainStatusLbl = Label("mainStatusLbl", main);
        // Listeners are method groups on lm, so each button calls that LobbyManager method with no
        // argument.
        lm.findMatchBtn = Btn("findMatchBtn", main, lm.JoinRandom);
        lm.createRoomBtn = Btn("createRoomBtn", main, lm.OpenCreatePnl);
        lm.listRoomsBtn = Btn("listRoomsBtn", main, lm.ListRoomBut);
        lm.crown = Make("crown", main);
        lm.singlePlayerImg = Make<Image>("singlePlayerImg", main);

        // The settings object is both a field of lm and the parent of the toggles and text buttons
        // below.
        lm.settingsDropDown = Make("settingsDropDown", c);
        Transform settings = lm.settingsDropDown.transform;
        lm.soundFxToggle = Tog("soundFxToggle", settings, lm.ToggleSoundFx);
        lm.musicToggle = Tog("musicToggle", settings, lm.ToggleMusic);
        TextButton("ShowRatings", settings, lm.ShowRatings);
        // onClick passes no argument, so a lambda supplies the true that OpenTutorial takes.
        TextButton("OpenTutorial", settings, () => lm.OpenTutorial(true));

        Transform room = Panel("roomPnl", c);
        lm.roomPnl = room.gameObject;
        lm.plrCountLbl = Label("plrCountLbl", room);
        lm.roomNameLbl = Label("roomNameLbl", room);
        lm.plrListObj = Make("plrListObj", room).transform;
        lm.countdownLbl = Label("countdownLbl", room);
        // Buttons such as LeaveGame are not kept in a field. They are named after the method they
        // call, which is the name click uses to find them.
        Btn("LeaveGame", room, lm.LeaveGame);

        Transform create = Panel("createRoomPnl", c);
        lm.createRoomPnl = create.gameObject;
        lm.roomNameInf = Make<InputField>("roomNameInf", create);
        lm.privateTog = Make<Toggle>("privateTog", create);
        lm.createStatusLbl = Label("createStatusLbl", create);
        Btn("CreateRoomBut", create, lm.CreateRoomBut);

        Transform list = Panel("roomListPnl", c);
        lm.roomListPnl = list.gameObject;
        list.gameObject.AddComponent<ScrollRect>();
        lm.roomListObj = Make("roomListObj", list).transform;
        lm.searchInf = Make<InputField>("searchInf", list);
        // The search text itself is discarded: every change to it calls UpdateRoomList.
        lm.searchInf.onValueChanged.AddListener(text => lm.UpdateRoomList());

        Transform profile = Make("Profile", c).transform;
        // The name is handled at the end of an edit, so "type playerNameInf Ann" calls SetName
        // with "Ann".
        lm.playerNameInf = Field("playerNameInf", profile, lm.SetName);
        lm.lvlStatLbl = Label("lvlStatLbl", profile);
        lm.winPCStatLbl = Label("winPCStatLbl", profile);
        lm.totalWinsStatLbl = Label("totalWinsStatLbl", profile);
        lm.winSteakStatLbl = Label("winSteakStatLbl", profile);
        lm.totalGamesStatLbl = Label("totalGamesStatLbl", profile);
        lm.proLvlLbl = Label("proLvlLbl", profile);
        lm.proNameLbl = Label("proNameLbl", profile);
        lm.proXpBarImg = Make<Image>("proXpBarImg", profile);
        Btn("UpdateStats", profile, lm.UpdateStats);

        lm.backgroundMusicSource = Make<AudioSource>("backgroundMusicSource", c);

        Transform solo = Make("SoloMode", c).transform;
        lm.difficultySldr = Sld("difficultySldr", solo, lm.ChangeDifficulty);
        lm.cpusSldr = Sld("cpusSldr", solo, lm.ChangeCPUS);
        lm.timerToggle = Tog("timerToggle", solo, lm.ChangeTimer);
        lm.soloStartBut = Btn("soloStartBut", solo, lm.SoloMode);

        Transform pass = Make("PassNPlay", c).transform;
        lm.plrCountSldr = Sld("plrCountSldr", pass, lm.ChangePlayerCount);
        lm.plr1Name = Field("plr1Name", pass, lm.ChangePlayer1Name);
        lm.plr2Name = Field("plr2Name", pass, lm.ChangePlayer2Name);
        lm.plr3Name = Field("plr3Name", pass, lm.ChangePlayer3Name);
        lm.plr4Name = Field("plr4Name", pass, lm.ChangePlayer4Name);
        lm.passStartBut = Btn("passStartBut", pass, lm.PassNPlayMode);

        // Prefabs is an inactive root, so the templates under it never appear in show or Find,
        // even though each one is made active.
        Transform prefabs = Make("Prefabs", null, false).transform;
        lm.tutorialPrefab = Make("tutorialPrefab", prefabs);
        lm.tutorialPrefab.AddComponent<CanvasGroup>();
        // The tutorial template carries a CanvasGroup and one label with fixed text.
        Label("tutorialText", lm.tutorialPrefab.transform).text = "How to play";

        var row = Make<PlayerInfoRef>("playerInfoPrefab", prefabs);
        lm.playerInfoPrefab = row.gameObject;
        row.plrNameLbl = Label("plrNameLbl", row.transform);
        row.plrLvlLbl = Label("plrLvlLbl", row.transform);
        row.statusLbl = Label("statusLbl", row.transform);
        row.readyImg = Make<Image>("readyImg", row.transform);
        // The Button on readyImg is made non-interactable, so show marks the ready image " not
        // interactable".
        row.readyImg.gameObject.AddComponent<Button>().interactable = false;

        var roomRow = Make<RoomInfoRef>("roomInfoPrefab", prefabs);
        lm.roomInfoPrefab = roomRow.gameObject;
        roomRow.plrCountLbl = Label("plrCountLbl", roomRow.transform);
        roomRow.roomNameLbl = Label("roomNameLbl", roomRow.transform);
        roomRow.joinBut = Make<Button>("joinBut", roomRow.transform);
        roomRow.joinBut.gameObject.AddComponent<ButtonInsideScrollList>();

        // Loading is a separate root tagged "Loading", with its LoadingScreen's crown and
        // CanvasGroup panel as children.
        var loading = new GameObject("Loading") { tag = "Loading" };
        var screen = loading.AddComponent<LoadingScreen>();
        screen.animTime = 2;
        screen.bannerId = "YOUR_BANNER_AD_UNIT_ID";
        screen.crown = Make("crown", loading.transform);
        screen.loadPnl = Make<CanvasGroup>("loadPnl", loading.transform);

        var network = new GameObject("Network");
        network.AddComponent<QuitOnEscapeOrBack>();
        network.AddComponent<SupportLogger>();
        // ShowStatusWhenConnecting draws with its skin's first custom style, so the skin is given
        // exactly one.
        network.AddComponent<ShowStatusWhenConnecting>().Skin = new GUISkin { customStyles = new[] { new GUIStyle() } };
        network.AddComponent<ServerTime>();
    }

    // A settings text button: its text turns from white to black under the pointer.
    static void TextButton(string name, Transform parent, UnityAction call)
    {
        Button b = Btn(name, parent, call);
        b.gameObject.AddComponent<TextButtonTransition>();
        Text text = b.GetComponent<Text>();
        // The button's text is its own name, so show prints it in quotes and click finds it by the
        // same word.
        text.text = name;
        // The text starts white, the colour it has while the pointer is away.
        text.color = Color.white;
    }

    static void BuildTable()
    {
        // Scene 1 is one root, Table, holding the Player and a Hand with one card and two slots.
        Transform table = new GameObject("Table").transform;
        var player = Make<Player>("Player", table);
        Transform hand = Make("Hand", table).transform;
        var card = Make<Card>("Card", hand);
        card.plr = player;
        // Positions are set so that show prints each one: the Card at 100,50 and the slots at
        // 200,50 and 300,50.
        card.transform.position = new Vector3(100, 50, 0);
        card.gameObject.AddComponent<CanvasGroup>();
        Slot("Slot52", hand, 52, new Vector3(200, 50, 0));
        Slot("Slot3", hand, 3, new Vector3(300, 50, 0));
    }

    /// <summary>
    /// Each slot is a DragHandler whose slot and cardId are both the given number, so Slot52 holds
    /// 52 in each. Like the card, it also gets a CanvasGroup.
    /// </summary>
    static void Slot(string name, Transform hand, int slot, Vector3 position)
    {
        var handler = Make<DragHandler>(name, hand);
        handler.slot = slot;
        handler.cardId = slot;
        handler.transform.position = position;
        handler.gameObject.AddComponent<CanvasGroup>();
    }
}
