/*
 * Drives scripted sessions through Play from the main menu into a round, either hosting or joining
 * Bob's room, and checks the results through HUD texts, sprites, the local player's custom
 * properties, scene objects and Host.Logs. Each test starts a fresh Play.Session from one of the
 * step arrays and continues with Play.Then, so later steps build on the state earlier ones left.
 * Round, countdown and bomb timers are checked by waiting in-game seconds and reading the
 * displayed text. Team swaps, damage, healing, death and the spectator screen are checked the same
 * way, and Rows reads the scoreboard names under a team panel.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Round flow through the start: class and weapon choice, spawn, round timer and rounds, damage,
/// death and the scoreboard.
/// </summary>
public class RoundFlowTests
{
    // Alice creates the room (actor 1, defender); the master starts the match.
    static readonly string[] AsHost = Play.IntoRound.Take(10).ToArray();

    // Alice joins Bob's room from the list (actor 2, attacker); Bob starts the match by his RPCs.
    static readonly string[] AsGuest =
    {
        "click Multiplayer", "wait 1", "type Username Alice", "click Submit", "room Arena 2 Bob", "wait 0.5",
        "click \"RoomListing(Clone)\"", "wait 0.5", "rpc 3 SetTeam", "rpc 3 EnableAbilityMenu",
    };

    /// <summary>
    /// Assert.Equal on this boxed value compares it with a boxed literal, so the expected value
    /// must have the stored type, such as 50f for PlayerHP and 2 for Teamnr.
    /// </summary>
    static object Mine(string key) => PhotonNetwork.LocalPlayer.CustomProperties[key];

    /// <summary>
    /// Gives the sprite name of the found object's Image, which is how portraits, emblems and
    /// avatars are checked.
    /// </summary>
    static string Sprite(string name) => Play.Find(name).GetComponent<Image>().sprite.name;

    /// <summary>
    /// Runs once as host (defender, spawning near z 20) and once as guest (attacker, near z -20).
    /// Each row gives the expected team text, emblem, Tank avatar, start voice and spawn z.
    /// </summary>
    [Theory]
    [InlineData(false, "Defending", "DefenderEmblem", "DefenderTank", "DefenderStartVoice", 20)]
    [InlineData(true, "Attacking", "AttackerEmblem", "AttackerTank", "AttackerStartVoice", -20)]
    public void ClassAndWeaponChoiceFollowTheTeamAndSpawnThere(bool guest, string team, string emblem, string avatar, string voice, float spawnZ)
    {
        Play.Session(guest ? AsGuest : AsHost);
        Assert.Equal("You're in Team: " + team, Play.Text("TeamInfo"));
        Assert.Equal(emblem, Sprite("TeamImage"));

        // After Hunter and then Tank are clicked, only Tank shows its selected portrait and the
        // other two keep their plain sprites.
        Play.Then("click \"Class Hunter\"", "click \"Class Tank\"");
        Assert.Equal(new[] { "SupporterPortrait", "HunterPortrait", "TankPortraitSelected" },
            new[] { "Class Supporter", "Class Hunter", "Class Tank" }.Select(Sprite));

        // The ability start stores the chosen class as the Ability property, closes the menu and
        // shows the team's Tank avatar with Hammer as the first weapon.
        Play.Then("click AbilityStart");
        Assert.Equal("Tank", Mine("Ability"));
        Assert.False(Play.Active("AbilityMenu"));
        Assert.Equal(avatar, Sprite("Avatar"));
        Assert.Equal("Hammer", Play.Text("Weapon1Name"));

        // The main menu soundtrack keeps playing through the ability start and only stops when the
        // weapon start is clicked.
        AudioSource music = GameObject.FindGameObjectWithTag("MainMenuSoundtrack").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Play.Then("click WeaponStart");
        Assert.False(music.isPlaying);
        Assert.Equal("Hammer", Mine("PrimaryWeapon"));
        Assert.Equal("Pistol", Mine("SecondaryWeapon"));
        Assert.Equal(GameController.GameState.Round, GameController.instance.gameState);
        Assert.False(Play.Active("WeaponMenu"));
        // The start voice is found in the VoiceManager dump that the show step returns.
        Assert.Contains(voice + ": sound playing", Play.Then("show VoiceManager"));
        // Spawn is checked with a tolerance of 2 units around x 0 and the row's z.
        Vector3 at = Play.Find("Name: Alice").transform.position;
        Assert.InRange(at.x, -2f, 2f);
        Assert.InRange(at.z, spawnZ - 2, spawnZ + 2);
    }

    [Fact]
    public void WeaponNameClickPicksPrimaryAndBackFallsToTheNewClassDefault()
    {
        // With no class clicked, the ability start uses Supporter, as the avatar and its two
        // weapons show.
        Play.Session(AsHost);
        Play.Then("click AbilityStart");
        Assert.Equal("DefenderSupporter", Sprite("Avatar"));
        Assert.Equal(new[] { "Healgun", "Shieldspear" }, new[] { Play.Text("Weapon1Name"), Play.Text("Weapon2Name") });

        // A pick, then back to another class: the start takes that class's default.
        Play.Then("click Weapon1Name", "click WeaponBack", "click \"Class Hunter\"", "click AbilityStart");
        Assert.Equal("DefenderHunter", Sprite("Avatar"));
        Assert.Equal("Lightspeed Bow", Play.Text("Weapon2Name"));
        Play.Then("click WeaponStart");
        Assert.Equal("Gunblade", Mine("PrimaryWeapon"));

        // A fresh session shows that clicking Weapon2Name makes that weapon the primary.
        Play.Session(AsHost);
        Play.Then("click \"Class Hunter\"", "click AbilityStart", "click Weapon2Name", "click WeaponStart");
        Assert.Equal("Lightspeed Bow", Mine("PrimaryWeapon"));
    }

    [Fact]
    public void CountdownWaitsForEveryPlayerThenStartsTheRound()
    {
        // Uses only the first 13 steps of IntoRound, so Bob is neither ready nor spawned, and no
        // respawn countdown shows even after a second.
        Play.Session(Play.IntoRound.Take(13).ToArray());
        Play.Then("wait 1");
        Assert.False(Play.Active("SpawnCountdown"));

        // Once Bob is ready and spawned, the countdown starts at 3 seconds with the round timer
        // hidden. After 4 seconds the countdown is gone and the round timer reads 01:59.
        Play.Then("rpc 2 ChangeReadyState", "spawn Bob Player 0 1 10");
        Assert.Equal("Respawn in 3 seconds", Play.Text("SpawnCountdown"));
        Assert.False(Play.Active("RoundTimer"));
        Play.Then("wait 4");
        Assert.False(Play.Active("SpawnCountdown"));
        Assert.Equal("01:59", Play.Text("RoundTimer"));
    }

    [Fact]
    public void UnknownTeamLogsAnErrorAndSpawnsNoPlayer()
    {
        Play.Session(AsHost);
        Play.Then("click AbilityStart");
        // A team number of 3 is written straight into the local properties between the two starts.
        // The weapon start then logs the error and creates no object tagged Player.
        PhotonNetwork.LocalPlayer.CustomProperties["Teamnr"] = 3;
        Play.Then("click WeaponStart", "wait 0.1");
        Assert.Contains("Error: The Teamnr of the player is not correct", Host.Logs);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
    }

    [Fact]
    public void RoundsSwapTeamsAndTheBombEndsTheLastRound()
    {
        Play.Session(Play.IntoRound);
        // With the full IntoRound, 62 seconds later the round timer reads 01:01, and one second on
        // it reads 01:00.
        Play.Then("wait 62");
        Assert.Equal("01:01", Play.Text("RoundTimer"));
        Play.Then("wait 1");
        Assert.Equal("01:00", Play.Text("RoundTimer"));

        Play.Then("wait 60");
        Assert.Equal("00:00", Play.Text("RoundTimer"));
        // After the timer hits 00:00, one more second and Bob's respawn start the next round with
        // teams swapped. Alice has Teamnr 2, Hunter, 50 HP and a spawn near z -20, and "Ende" is
        // not logged yet.
        Play.Then("wait 1", "spawn Bob Player 0 1 20");
        Assert.StartsWith("Respawn in", Play.Text("SpawnCountdown"));
        Assert.Equal(2, Mine("Teamnr"));
        Assert.Equal("Hunter", Mine("Ability"));
        Assert.Equal(50f, Mine("PlayerHP"));
        Assert.InRange(Play.Find("Name: Alice").transform.position.z, -22f, -18f);
        Assert.DoesNotContain("Ende", Host.Logs);
        // The scoreboard shows the swap: Bob under Defenders, Alice under Attackers.
        Play.Then("hold Tab");
        Assert.Equal(new[] { "Bob" }, Rows("Defenders"));
        Assert.Equal(new[] { "Alice" }, Rows("Attackers"));
        Play.Then("release Tab");

        // Now attacking: over the bomb to the bombsite, plant.
        Play.Then("wait 4", "hold W", "wait 0.6", "release W", "key E", "wait 2.1");
        // The plant starts the bomb timer, which reads 00:59 about a second later. When it reaches
        // 00:00 the round timer is hidden and "Ende" is logged.
        Assert.Equal("00:59", Play.Text("BombTimer"));
        Play.Then("wait 60");
        Assert.Equal("00:00", Play.Text("BombTimer"));
        Assert.False(Play.Active("RoundTimer"));
        Assert.Contains("Ende", Host.Logs);
    }

    [Fact]
    public void BombTimerIsClearedWhenTheOtherPlayersPlantIsDefused()
    {
        Play.Session(Play.IntoRound);
        // Bob's plant is simulated by RPCs, and one second later the bomb timer reads 00:58.
        Play.Then("wait 4", "rpc 2001 moveBombUp", "rpc 1 StartBombCountdown", "wait 1");
        Assert.Equal("00:58", Play.Text("BombTimer"));
        // Alice walks to the bomb, looks down and holds E for over 3 seconds to defuse it. The
        // bomb moves to (0, -5, 0) and its timer text is cleared.
        Play.Then("hold W", "wait 1", "release W", "mouse 0 -10", "hold E", "wait 3.2", "release E");
        Assert.Equal(new Vector3(0, -5, 0), Play.Find("Bomb").transform.position);
        Assert.Equal("", Play.Text("BombTimer"));
        string round = Play.Text("RoundTimer");
        // Three seconds later the bomb timer stays empty while the round timer keeps counting.
        Play.Then("wait 3");
        Assert.Equal("", Play.Text("BombTimer"));
        Assert.NotEqual(round, Play.Text("RoundTimer"));

        // The next round: the bomb lies at its start again, and Alice, now attacking, plants it.
        Play.Then("wait 118", "spawn Bob Player 0 1 20", "wait 1");
        // At the new round the bomb is back at its start, (0, 0.5, -16).
        Assert.Equal(new Vector3(0, 0.5f, -16), Play.Find("Bomb").transform.position);
        Play.Then("hold W", "wait 0.6", "release W", "key E", "wait 2.1");
        Assert.Equal("00:59", Play.Text("BombTimer"));
    }

    [Fact]
    public void DamageAndHealAreCheckedAndDeathOpensTheSpectatorScreen()
    {
        Play.Session(Play.IntoRound);
        // Damage of 20 takes Alice from 50 to 30 HP.
        Play.Then("wait 4", "rpc 1001 takeDamage 20 1");
        Assert.Equal("30", Play.Text("HUD/HealthText"));
        // A negative damage, a damage call with 7 as its second argument, and a negative heal each
        // leave HP at 30. A heal of 100 stops at the 50 maximum.
        Play.Then("rpc 1001 takeDamage -5 1", "rpc 1001 takeDamage 5 7", "rpc 1001 healPlayer -5 1");
        Assert.Equal(30f, Mine("PlayerHP"));
        Play.Then("rpc 1001 healPlayer 100 1");
        Assert.Equal(50f, Mine("PlayerHP"));

        // Lethal damage hides Alice's body, enables the death screen canvas and records actor 1 in
        // defendingDead.
        Play.Then("rpc 1001 takeDamage 50 1", "wait 0.1");
        Assert.False(Play.Active("Name: Alice/Body"));
        Assert.True(Play.Find("DeathScreen").GetComponent<Canvas>().enabled);
        Assert.Equal(new[] { 1 }, Object.FindObjectOfType<RoundManager>().defendingDead);
        // D and A cycle the spectated player. D moves to Bob and switches to his camera, D again
        // wraps back to Alice, and A steps back to Bob.
        Play.Then("key D");
        Assert.Equal("Bob", Play.Text("DeathNickname"));
        Assert.True(Play.Find("Name: Bob/PlayerCamera2").GetComponent<Camera>().enabled);
        Assert.False(Play.Find("PlayerCamera1").GetComponent<Camera>().enabled);
        Play.Then("key D");
        Assert.Equal("Alice", Play.Text("DeathNickname"));
        Play.Then("key A");
        Assert.Equal("Bob", Play.Text("DeathNickname"));
    }

    [Fact]
    public void AfterAnEarlierPlayerLeftTheGuestChoosesSpawnsFightsHealsAndDies()
    {
        // Alice joins as actor 3; Dave (actor 2) leaves, so she is second in a list of two.
        Play.Session("click Multiplayer", "wait 1", "type Username Alice", "click Submit", "room Arena 3 Bob Dave", "wait 0.5",
            "click \"RoomListing(Clone)\"", "wait 0.5", "leave Dave", "wait 0.1", "rpc 3 SetTeam", "rpc 3 EnableAbilityMenu");
        // Dave's leave puts Alice second in the list, so she is attacking.
        Assert.Equal("You're in Team: Attacking", Play.Text("TeamInfo"));
        Play.Then("click AbilityStart", "click WeaponStart", "rpc 2 ChangeReadyState", "wait 4");
        // With no class clicked, an attacking Supporter gets Shieldspear as primary.
        Assert.Equal("Shieldspear", Mine("PrimaryWeapon"));
        Transform alice = Play.Find("Name: Alice").transform;
        Assert.InRange(alice.position.z, -22f, -18f);
        Assert.Equal(PlayerMovement.Team.Attacking, alice.GetComponent<PlayerMovement>().team);
        // Key 2 switches to the secondary pistol, which shows a magazine of 12.
        Play.Then("key 2", "wait 0.1");
        Assert.Equal("12", Play.Text("HUD/MagazineAmmo"));

        // Bob, a defender, right in front: a burst of three pistol shots hurts him.
        Play.Then($"spawn Bob Player {alice.position.x} 1 {alice.position.z + 5}", "wait 0.1", "key Mouse0", "wait 0.5");
        // Bob drops from 50 to 14 HP, 12 for each of the three shots.
        Assert.Equal(14f, (float)PhotonNetwork.CurrentRoom.GetPlayer(1).CustomProperties["PlayerHP"]);

        Play.Then("rpc 3001 takeDamage 20 3");
        Assert.Equal("30", Play.Text("HUD/HealthText"));
        // After damage of 20, X brings Alice back to 50 HP.
        Play.Then("key X", "wait 0.1");
        Assert.Equal(50f, Mine("PlayerHP"));
        Play.Then("rpc 3001 takeDamage 50 3", "wait 0.1");
        Assert.True(Play.Find("DeathScreen").GetComponent<Canvas>().enabled);
        Assert.False(Play.Active("Name: Alice/Body"));
    }

    [Fact]
    public void AnotherPlayersDeathIsHisOwn()
    {
        Play.Session(Play.IntoRound);
        // Lethal damage sent to Bob's view neither opens Alice's death screen nor changes her HP.
        Play.Then("wait 4", "rpc 2001 takeDamage 50 2", "wait 0.1");
        Assert.False(Play.Find("DeathScreen").GetComponent<Canvas>().enabled);
        Assert.Equal("50", Play.Text("HUD/HealthText"));

        // Bob's client reports his death.
        Play.Then("rpc 2001 RemoveDeathPlayer", "rpc 2001 AddDeathPlayer 2");
        Assert.False(Play.Active("Name: Bob/Body"));
        Assert.Equal(new[] { 2 }, Object.FindObjectOfType<RoundManager>().attackingDead);
    }

    [Fact]
    public void CarriedBombDropsAtDeath()
    {
        Play.Session(AsGuest);
        Play.Then("click AbilityStart", "click WeaponStart");
        // Alice is placed at z -18 and walks onto the bomb. Carrying it moves the bomb to y -20,
        // and her lethal damage drops it back to y 0.5.
        Play.Find("Name: Alice").transform.position = new Vector3(0, 1, -18);
        Play.Then("hold W", "wait 0.3", "release W");
        Assert.Equal(-20f, Play.Find("Bomb").transform.position.y);
        Play.Then("rpc 2001 takeDamage 60 2");
        Assert.Equal(0.5f, Play.Find("Bomb").transform.position.y);
    }

    [Fact]
    public void TabShowsPlayersUnderTheirTeams()
    {
        Play.Session(Play.IntoRound);
        Play.Then("wait 4", "hold Tab");
        Assert.Equal(new[] { "Alice" }, Rows("Defenders"));
        Assert.Equal(new[] { "Bob" }, Rows("Attackers"));
        Play.Then("release Tab");
        // Releasing Tab hides the panel. Holding it again lists each player once, not twice.
        Assert.False(Play.Active("ScoreboardPanel"));
        Play.Then("hold Tab");
        Assert.Equal(new[] { "Alice" }, Rows("Defenders"));
    }

    /// <summary>
    /// Names of the ScoreboardPlayerListening rows under the team's panel, in child order.
    /// </summary>
    static string[] Rows(string team) =>
        Play.Find(team).GetComponentsInChildren<ScoreboardPlayerListening>().Select(r => r.Name.text).ToArray();
}
