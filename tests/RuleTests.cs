/*
 * Checks the rules the menu jobs rest on: when the room countdown starts, drops or stops, which
 * client loads the game, how room search matches names, and how stats turn into win rate, level
 * and XP bar fill. Each test seeds PhotonServer or PlayerPrefs, acts through Do and reads labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The rules that the jobs rest on, related cases together.
public class RuleTests : Game
{
    [Fact]
    public void CountdownThresholdsAndTheLastFiveSeconds()
    {
        Start();
        Do("click findMatchBtn");
        // A player alone in a room has no countdown.
        Assert.Equal("", Text("countdownLbl"));

        PhotonServer.Join("Ann", PhotonNetwork.room.Name);
        PhotonServer.SetProperties("Ann", new Hashtable { { "Ready", true } });
        Engine.Run(0.1f);
        // Another ready player starts the countdown at 60; the local player's ready cuts it to 5
        // within about a second, and a second click leaves the player ready.
        Assert.Equal("STARTING IN 60", Text("countdownLbl"));

        Do("click readyImg");
        RunUntil(() => Text("countdownLbl") != "STARTING IN 60", 1.1f);
        Assert.Equal("STARTING IN 5", Text("countdownLbl"));
        Do("click readyImg");
        Assert.Equal(true, Ready);

        // A player flagged "In Game" shows IN GAME in row 3 and stops the countdown, so nothing
        // loads even after 6 seconds. Once Bob leaves, the 5-second countdown returns.
        PhotonServer.SetProperties("Bob", new Hashtable { { "In Game", true } });
        PhotonServer.Join("Bob", PhotonNetwork.room.Name);
        Engine.Run(0.1f);
        Assert.Equal("", Text("countdownLbl"));
        Assert.Equal("IN GAME", Text("statusLbl", 3));
        Engine.Run(6);
        Assert.Null(Find("loadPnl"));

        PhotonServer.Leave("Bob");
        Engine.Run(0.1f);
        Assert.Equal("STARTING IN 5", Text("countdownLbl"));
    }

    [Fact]
    public void CountdownEndOnAGuestOpensTheLoadingScreenAndFadesTheMusicButOnlyTheMasterLoads()
    {
        // Ann made the room, so this client is a guest. When the countdown ends here, the loading
        // screen shows and the music falls silent, but the scene stays at 0 and the room stays
        // visible.
        PhotonServer.Create("Ann", "Room", false);
        PhotonServer.Join("Bob", "Room");
        PhotonServer.SetProperties("Ann", new Hashtable { { "Ready", true } });
        PhotonServer.SetProperties("Bob", new Hashtable { { "Ready", true } });
        Start();
        Do("click findMatchBtn");
        Assert.Equal(PhotonNetwork.playerName, Text("plrNameLbl"));
        Assert.Equal("STARTING IN 5", Text("countdownLbl"));
        Engine.Run(6.5f);
        Assert.NotNull(Find("loadPnl"));
        Assert.Equal(0, Get<AudioSource>("backgroundMusicSource").volume);
        Assert.Equal(0, Engine.SceneIndex);
        Assert.True(PhotonNetwork.room.IsVisible);
    }

    [Fact]
    public void RoomSearchMatchesPartOfPublicNamesAndWholePrivateNamesWithCase()
    {
        PhotonServer.Create("Ann", "Alpha", false);
        PhotonServer.Create("Cy", "Secret", true);
        Start();
        Do("click listRoomsBtn", 0.5f);
        // Public names match any part of the name, case-sensitively: "lph" finds Alpha but "alpha"
        // does not. A private room needs its whole name with matching case.
        Do("type searchInf lph");
        Assert.Equal(new[] { "Alpha" }, RoomRows());
        Do("type searchInf Sec");
        Assert.Empty(RoomRows());
        Do("type searchInf alpha");
        Assert.Empty(RoomRows());
        Do("type searchInf secret");
        Assert.Empty(RoomRows());
    }

    [Fact]
    public void WinRateLevelAndXpFill()
    {
        // 37 XP gives level 3 with the bar 0.925 full; before any wins or losses are set, the win
        // rate reads 100%.
        PlayerPrefs.SetInt("XP", 37);
        Start();
        Assert.Equal("3", Text("mainLvlLbl"));
        Assert.Equal(0.925f, Get<Image>("mainXpBarImg").fillAmount, 0.001f);
        Do("click UpdateStats");
        Assert.Equal("Winrate: 100%", Text("winPCStatLbl"));
        Assert.Equal("Level: 3", Text("lvlStatLbl"));
        Assert.Equal(0.925f, Get<Image>("proXpBarImg").fillAmount, 0.001f);

        // 3 wins out of 4 games gives 75, shown in the spaced "75 % " form.
        PlayerPrefs.SetInt("Wins", 3);
        PlayerPrefs.SetInt("Loses", 1);
        Do("click UpdateStats");
        Assert.Equal("Winrate: 75 % ", Text("winPCStatLbl"));
    }
}
