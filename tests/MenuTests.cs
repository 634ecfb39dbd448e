/*
 * Exercises the menus from the main menu to a started match: each test builds a fresh scene with
 * Play.Session, drives it with click, type, set and wait commands plus room, join, leave and drop
 * commands that add rooms and players or cut the connection, then checks PhotonNetwork state,
 * active menus, texts, colors, audio and Screen or mixer values. Lobby is the shared prefix that
 * connects and submits the name Alice, With appends commands to such a prefix, and Rows reads each
 * child's Text in hierarchy order. One test runs the built program in its own process without
 * network access and reads its console output.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Main menu, settings, nickname, lobby, room and the match start, played through the start.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Ends with Alice in the lobby, the same commands EmptyUsernameOnlyWarnsAndANameJoinsTheLobby
    /// checks step by step.
    /// </summary>
    static readonly string[] Lobby = { "click Multiplayer", "wait 0.1", "type Username Alice", "click Submit", "wait 0.1" };
    /// <summary>
    /// Clicks an instantiated room row; every test using it expects the first listed room to be the
    /// one joined.
    /// </summary>
    const string FirstRow = "click \"RoomListing(Clone)\"";

    static string[] With(string[] first, params string[] more) => first.Concat(more).ToArray();
    static T Get<T>(string name) => Play.Find(name).GetComponent<T>();
    static bool Playing(string name) => Get<AudioSource>(name).isPlaying;
    static string[] Rows(string name) => Play.Find(name).transform.Cast<Transform>().Select(t => t.GetComponent<Text>().text).ToArray();

    [Fact]
    public void MainMenuConnectsGoesBackAndOpensItsMenus()
    {
        Play.Session("click Multiplayer");
        Assert.Matches("^Player[0-9]+$", PhotonNetwork.NickName);
        Assert.Equal(MasterManager.GameSettings.GameVersion, PhotonNetwork.GameVersion);
        Assert.Equal("Connecting...", Play.Text("LoadingText"));
        Assert.False(Get<Canvas>("LoadingScreen").enabled);
        Assert.True(Playing("UsernameVoice"));
        // The info line reads game version, server version, then address, region and client state
        // separated by bars.
        Assert.Equal("Game Version: v0.1\nServer Version: 2.0\nlocalhost:5055 | local | ConnectedToMasterServer", Play.Text("GameInfoText"));

        // Once disconnected, address and region are blank, which is why the state is preceded by
        // two empty fields.
        Play.Then("click MultiplayerBack");
        Assert.Equal("Disconnecting...", Play.Text("LoadingText"));
        Assert.EndsWith("|  | Disconnected", Play.Text("GameInfoText"));
        Assert.True(Play.Active("MainMenu") && !Play.Active("MultiplayerMenu"));

        Play.Then("click Singleplayer");
        Assert.True(Play.Active("SingleplayerMenu") && !Play.Active("MainMenu"));
        Play.Then("click SingleplayerBack", "click Settings");
        Assert.True(Play.Active("SettingsMenu") && !Play.Active("MainMenu"));
        Assert.Contains("(the game quit)", Play.Then("click SettingsBack", "click Exit"));
    }

    // The machine's network is taken away (a namespace without interfaces).
    [Fact]
    public void WithoutNetworkMultiplayerShowsError2AndConnectsNothing()
    {
        // unshare -n starts the program in a network namespace without interfaces, and the
        // commands go in through standard input.
        string dll = Path.Combine(System.AppContext.BaseDirectory, "Example.dll");
        ProcessStartInfo info = new ProcessStartInfo("unshare", "-n dotnet \"" + dll + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process start = Process.Start(info);
        start.StandardInput.Write("click Multiplayer\nwait 0.1\nshow InfoWindow\nshow Menus\nclick Close\nshow InfoWindow\n");
        // Closing input tells the program there are no more commands, so it can finish and
        // ReadToEnd returns.
        start.StandardInput.Close();
        string output = start.StandardOutput.ReadToEnd();
        start.WaitForExit();
        Assert.Contains("ErrorText: \"No connection\"", output);
        Assert.Contains("Multiplayer: image Button", output);
        Assert.Contains("|  | PeerCreated", output);
        Assert.DoesNotContain("MultiplayerMenu", output);
        // After Close the window is gone, so the last output line is the note that no active
        // InfoWindow exists.
        Assert.EndsWith("note: no active object named 'InfoWindow'", output.Trim());
    }

    [Fact]
    public void SettingsChangeScreenMouseAndMixer()
    {
        // Dropdown options mirror Screen.resolutions as width x height strings in the same order;
        // index 1 is expected to give 800x600 windowed.
        Play.Session("click Settings", "set Resolution 1");
        Assert.Equal(Screen.resolutions.Select(r => r.width + "x" + r.height), Get<Dropdown>("Resolution").options.Select(o => o.text));
        Assert.Equal((800, 600, false), (Screen.width, Screen.height, Screen.fullScreen));
        Play.Then("set Fullscreen on");
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        Play.Then("set Fullscreen off");
        Assert.Equal((640, 480, false), (Screen.width, Screen.height, Screen.fullScreen));

        SettingsManager settings = Get<SettingsManager>("SettingsManager");
        Play.Then("set MouseSensitivity 250", "set InvertMouse on");
        Assert.Equal((250f, -1), (settings.mouseSensitivity, settings.invertMouse));
        Play.Then("set InvertMouse off");
        Assert.Equal(1, settings.invertMouse);

        // With the slider minimum raised to -40, a -50 request falls below it, and the mixer's
        // music value is expected at -80 while master and SFX read back exactly what was set.
        Get<Slider>("MusicVolume").minValue = -40;
        Play.Then("set MasterVolume -20", "set SfxVolume -30", "set MusicVolume -50");
        UnityEngine.Audio.AudioMixer mixer = Get<SoundController>("SoundController").audioMixer;
        float[] volumes = new float[3];
        mixer.GetFloat("MasterExposed", out volumes[0]);
        mixer.GetFloat("SFXExposed", out volumes[1]);
        mixer.GetFloat("MusicExposed", out volumes[2]);
        Assert.Equal(new[] { -20f, -30f, -80f }, volumes);

        Get<Camera>("Main Camera").enabled = false;
        Play.Then("click SettingsBack");
        Assert.True(Play.Active("MainMenu") && !Play.Active("SettingsMenu"));
        // Leaving settings must switch the main camera back on even after it was disabled.
        Assert.True(Get<Camera>("Main Camera").enabled);
    }

    // Reached while connected (as an in-game settings menu would be): back also disconnects.
    [Fact]
    public void SettingsBackDisconnectsWhenConnected()
    {
        Play.Session(Lobby);
        // SceneObjects yields inactive objects too, so the menu can be switched on directly while
        // still connected in the lobby.
        Host.SceneObjects().First(o => o.name == "SettingsMenu").SetActive(true);
        Play.Then("click SettingsBack", "wait 0.1");
        Assert.EndsWith("Disconnected", Play.Text("GameInfoText"));
        Assert.True(Play.Active("MainMenu"));
    }

    [Fact]
    public void EmptyUsernameOnlyWarnsAndANameJoinsTheLobby()
    {
        // Submitting an empty name keeps the generated Player nickname, the connection and the
        // username screen, and only warns.
        Play.Session("click Multiplayer", "wait 0.1", "click Submit");
        Assert.True(Playing("ErrorSound"));
        Assert.Equal(("Please fill out the field", Color.red), (Play.Text("Placeholder"), Get<Text>("Placeholder").color));
        Assert.StartsWith("Player", PhotonNetwork.NickName);
        Assert.EndsWith("ConnectedToMasterServer", Play.Text("GameInfoText"));
        Assert.True(Play.Active("UsernameScreen") && !Play.Active("CreateOrJoinRoom"));

        Play.Then("type Username Alice", "click Submit", "wait 0.1");
        Assert.Equal(("Alice", "Saving username"), (PhotonNetwork.NickName, Play.Text("LoadingText")));
        Assert.Equal("Welcome Alice! Choose your Room!", Play.Text("WelcomeHeading"));
        Assert.True(Play.Active("CreateOrJoinRoom") && !Play.Active("UsernameScreen"));
        Assert.EndsWith("JoinedLobby", Play.Text("GameInfoText"));
        Assert.True(Playing("ConnectedToLobbyVoice"));
    }

    [Fact]
    public void CreateNeedsANameAndMakesAnOpenRoomOfPlayerAmount()
    {
        Play.Session(Lobby);
        // With no room name the button is not interactable and the click changes nothing.
        Assert.Contains("Create is not interactable", Play.Then("click Create"));
        Get<CreateRoomMenu>("CreateOrJoinRoom").playerAmount = CreateRoomMenu.playerAmountEnum.Spieler_4;
        Play.Then("type RoomName Arena", "click Create", "wait 0.1");
        Room room = PhotonNetwork.CurrentRoom;
        Assert.Equal(("Arena", 4, true, true), (room.Name, (int)room.MaxPlayers, room.IsOpen, room.IsVisible));
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.True(Play.Active("CurrentRoom") && Play.Active("StartMatch"));
    }

    [Fact]
    public void CreateJoinsAnExistingRoomAndNeedsAConnection()
    {
        // The added Arena holds Carol and Dave out of 4, so Create with that name joins it: 3
        // players, no creation log, and no start button for a non-master.
        Play.Session(With(Lobby, "room Arena 4 Carol Dave", "wait 0.1", "type RoomName Arena", "click Create", "wait 0.1"));
        Assert.Equal(3, PhotonNetwork.CurrentRoom.PlayerCount);
        Assert.DoesNotContain("Raum Arena erfolgreich erstellt", Host.Logs);
        Assert.True(Play.Active("CurrentRoom") && !Play.Active("StartMatch"));

        // After a server timeout, creating logs Not connected and leaves no room.
        Play.Then("click LeaveRoom", "drop ServerTimeout", "wait 0.1", "type RoomName Castle", "click Create", "wait 0.1");
        Assert.Contains("Not connected", Host.Logs);
        Assert.Null(PhotonNetwork.CurrentRoom);
    }

    [Fact]
    public void RoomListShowsJoinableRoomsOnceAndARowJoins()
    {
        Play.Session(With(Lobby, "room Arena 4 Carol Dave", "room Solo 1 Zed", "wait 0.1", "room Dojo 2 Erin", "wait 0.1"));
        // Rows read players/max | name; Solo is full at 1 of 1 and is left out, and Dojo added
        // after a later wait appears a single time.
        Assert.Equal(new[] { "2/4 | Arena", "1/2 | Dojo" }, Rows("RoomList"));
        Play.Then(FirstRow, "wait 0.1");
        Assert.Equal("Arena", PhotonNetwork.CurrentRoom.Name);
        Assert.True(Play.Active("CurrentRoom"));
        Assert.Equal(new[] { "Carol", "Dave", "Alice" }, Rows("PlayerRows"));
    }

    [Fact]
    public void PlayerRowsFollowJoinsAndLeavesAndTheCountTurnsGreenWhenFull()
    {
        Play.Session(With(Lobby, "type RoomName Arena", "click Create", "wait 0.1"));
        // A fresh room holds 2 by default, and the count stays red until it is full.
        Assert.Equal(("1/2 players", Color.red), (Play.Text("PlayerCount"), Get<Text>("PlayerCount").color));
        Play.Then("join Bob", "wait 0.1");
        Assert.Equal(new[] { "Alice", "Bob" }, Rows("PlayerRows"));
        Assert.Equal(("2/2 players", Color.green), (Play.Text("PlayerCount"), Get<Text>("PlayerCount").color));
        Play.Then("leave Bob", "wait 0.1", "join Carol", "wait 0.1");
        Assert.Equal(new[] { "Alice", "Carol" }, Rows("PlayerRows"));

        Play.Then("click LeaveRoom", "wait 0.1");
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.True(Play.Active("CreateOrJoinRoom") && !Play.Active("CurrentRoom"));
    }

    [Fact]
    public void StartNeedsAFullRoomThenSplitsTeamsByActorNumber()
    {
        Play.Session(Lobby);
        Get<CreateRoomMenu>("CreateOrJoinRoom").playerAmount = CreateRoomMenu.playerAmountEnum.Spieler_4;
        Play.Then("type RoomName Arena", "click Create", "wait 0.1", "join Bob", "join Carol", "wait 0.1", "click StartMatch");
        Assert.Equal("Not enough Players to start", Play.Text("StartInfo"));
        Assert.True(PhotonNetwork.CurrentRoom.IsOpen);

        Play.Then("join Dave", "wait 0.1", "click StartMatch");
        Room room = PhotonNetwork.CurrentRoom;
        Assert.False(room.IsOpen || room.IsVisible);
        // Actors 1 and 2 get team 1 and actors 3 and 4 team 2; Alice, actor 1, is told she is
        // defending.
        Assert.Equal(new[] { 1, 1, 2, 2 }, PhotonNetwork.PlayerList.Select(p => (int)p.CustomProperties["Teamnr"]));
        Assert.Equal("You're in Team: Defending", Play.Text("TeamInfo"));
        Assert.True(Play.Active("AbilityMenu") && !Play.Active("CurrentRoom") && !Play.Active("CreateOrJoinRoom"));
    }

    // Alice made a room (so she saw the start button), left it and joined a full room as actor 3.
    [Fact]
    public void StartClickOfANonMasterDoesNothing()
    {
        Play.Session(With(Lobby, "room Dojo 3 Erin Finn", "wait 0.1", "type RoomName Arena", "click Create", "wait 0.1",
            "click LeaveRoom", "wait 0.1", FirstRow, "wait 0.1", "click StartMatch", "wait 0.1"));
        // Erin and Finn hold actors 1 and 2, so Alice is 3; the room stays open since a
        // non-master's click started nothing.
        Assert.Equal((3, 3, true), (PhotonNetwork.LocalPlayer.ActorNumber, PhotonNetwork.CurrentRoom.PlayerCount, PhotonNetwork.CurrentRoom.IsOpen));
        Assert.True(Play.Active("CurrentRoom") && !Play.Active("AbilityMenu"));
    }

    [Fact]
    public void AloneInARoundLeavesToTheLobbyWithError1()
    {
        Play.Session(Play.IntoRound);
        Get<Camera>("Main Camera").enabled = false;
        // Bob leaving leaves Alice alone, so she is sent back to the lobby, the camera returns and
        // the state is Menu.
        Play.Then("wait 1", "leave Bob", "wait 0.1");
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.Equal("Alone in the room", Play.Text("ErrorText"));
        Assert.True(Play.Active("CreateOrJoinRoom"));
        Assert.True(Get<Camera>("Main Camera").enabled);
        Assert.Equal(GameController.GameState.Menu, GameController.instance.gameState);
    }

    [Theory]
    [InlineData(DisconnectCause.ExceptionOnConnect, "No connection")]
    [InlineData(DisconnectCause.ClientTimeout, "Connection timed out")]
    [InlineData(DisconnectCause.ServerTimeout, null)]
    public void DisconnectInARoundBacksToMenuWithItsError(DisconnectCause cause, string error)
    {
        Play.Session(Play.IntoRound);
        Play.Then("wait 1", "drop " + cause, "wait 0.1");
        Assert.Equal(GameController.GameState.Menu, GameController.instance.gameState);
        Assert.True(Playing("Soundtrack"));
        // A null error means the info window is inactive, so one assertion covers both outcomes;
        // only causes with a message land on the main menu.
        Assert.Equal(error, Play.Active("InfoWindow") ? Play.Text("ErrorText") : null);
        Assert.Equal(error != null, Play.Active("MainMenu"));
    }

    [Theory]
    [InlineData(LowFrameRate.SlowWhat.Server, false, 10)]
    [InlineData(LowFrameRate.SlowWhat.Server, true, 100)]
    [InlineData(LowFrameRate.SlowWhat.Client, false, 100)]
    [InlineData(LowFrameRate.SlowWhat.Client, true, 10)]
    [InlineData(LowFrameRate.SlowWhat.Both, true, 10)]
    public void LowFrameRateCapsOnJoining(LowFrameRate.SlowWhat slow, bool fromList, int fps)
    {
        Play.Session(With(Lobby, "room Dojo 2 Erin", "wait 0.1"));
        LowFrameRate low = Get<LowFrameRate>("LowFrameRate");
        (low.slowWhat, low.targetFrameRate) = (slow, 10);
        Play.Then(fromList ? FirstRow : "type RoomName Arena", fromList ? "wait 0.1" : "click Create", "wait 0.1");
        // Server caps at 10 when creating and Client when joining from the list; the other path
        // keeps 100, and Both caps a list join.
        Assert.Equal(fps, Application.targetFrameRate);
    }
}
