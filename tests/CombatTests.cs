/*
 * Drives whole rounds through Play's scripted commands (click, type, hold, release, key, mouse,
 * wait, rpc, spawn, set) and checks the results on players, HUD text, the bomb and the training
 * targets. Play.Session starts a session from a list of lines and Play.Then continues the same
 * session, so every test opens with Session or Round before any Then. HP reads a player's
 * "PlayerHP" property, Alice and Bomb look their objects up again on each read, and Round builds
 * the standard start. Alice is actor 2 only in the sessions built from Attacker.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

/// <summary>
/// Round jobs through the start: movement and camera, weapons, abilities, the bomb, the HUD, the
/// in-game menu and the training targets. Alice is actor 1 unless she joins Bob's room.
/// </summary>
public class CombatTests
{
    // Alice joins Bob's room second, so she attacks; Bob starts the match and gets ready.
    static readonly string[] Attacker =
    {
        "click Multiplayer", "wait 1", "type Username Alice", "click Submit", "room Arena 2 Bob", "wait 0.5",
        "click \"RoomListing(Clone)\"", "wait 0.5", "rpc 3 SetTeam", "rpc 3 EnableAbilityMenu", "click AbilityStart",
        "click WeaponStart", "rpc 2 ChangeReadyState", "wait 4",
    };

    // Play.IntoRound with Alice's class, lines before her WeaponStart, Bob at bob; then 4 s into the round.
    static void Round(string cls = "Hunter", string bob = "0 1 10", params string[] before)
    {
        // Plain substring replacement on every line: Round("Tank") turns each "Hunter" into
        // "Tank", and a bob of "0 1 -25" replaces each "0 1 10".
        List<string> lines = Play.IntoRound.Select(l => l.Replace("Hunter", cls).Replace("0 1 10", bob)).ToList();
        // IndexOf returns -1 when no line is exactly "click WeaponStart", and InsertRange then
        // throws, so IntoRound must contain that line; Round(..., "click Weapon2") picks the
        // second weapon before the start.
        lines.InsertRange(lines.IndexOf("click WeaponStart"), before);
        Play.Session(lines.Append("wait 4").ToArray());
    }

    /// <summary>
    /// Index actor - 1 relies on actor numbers counting up from 1 in join order; the stored value
    /// must be a boxed float for the unboxing cast.
    /// </summary>
    static float HP(int actor) => (float)PhotonNetwork.PlayerList[actor - 1].CustomProperties["PlayerHP"];

    /// <summary>
    /// Looked up again on every read, so after a later Round in the same test it finds the new
    /// session's Alice.
    /// </summary>
    static Transform Alice => Play.Find("Name: Alice").transform;

    /// <summary>
    /// Returns a copy of the position at the moment of reading; later movement of the bomb does not
    /// change an earlier value.
    /// </summary>
    static Vector3 Bomb => Play.Find("Bomb").transform.position;

    [Fact]
    public void OnlyTheOwnPlayerWalksSprintsJumpsCrouchesAndLooks()
    {
        Round();
        Transform alice = Alice, camera = alice.GetChild(1), body = alice.GetChild(0);
        float z = alice.position.z, yaw = alice.eulerAngles.y;
        Play.Then("hold S", "wait 1", "release S");
        // S for 1 s moves her about 12 along +z; with LeftShift half the time covers the same
        // distance, so sprinting doubles the speed.
        Assert.InRange(alice.position.z - z, 11.5f, 12.5f);
        z = alice.position.z;
        Play.Then("hold LeftShift", "hold S", "wait 0.5", "release S", "release LeftShift");
        Assert.InRange(alice.position.z - z, 11.5f, 12.5f);
        Play.Then("key Space", "wait 0.3");
        Assert.True(alice.position.y > 2.5f);
        Play.Then("wait 1.5", "hold LeftControl");
        // After landing, the feet are back at height 1, and crouching scales the body's height to
        // 0.75.
        Assert.Equal(1f, alice.position.y, 2);
        Assert.Equal(0.75f, body.localScale.y);
        Play.Then("release LeftControl");
        Assert.Equal(1f, body.localScale.y);
        Play.Then("mouse 10 0", "mouse 0 10");
        // Each mouse unit turns 2 degrees: 10 sideways adds 20 to the yaw, 10 up pitches to 340
        // (-20), and -1000 stops at 90.
        Assert.Equal(yaw + 20, alice.eulerAngles.y, 1);
        Assert.Equal(340f, camera.localRotation.eulerAngles.x, 1);
        Play.Then("mouse 0 -1000");
        Assert.Equal(90f, camera.localRotation.eulerAngles.x, 1);
        // Bob's copy stays at z 10 while Alice's input moves only her own player.
        Assert.Equal(10f, Play.Find("Name: Bob").transform.position.z);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void InvertedMouseSettingPitchesTheOtherWay()
    {
        Play.Session("click Settings", "set InvertMouse on", "click SettingsBack");
        // The inverted setting chosen in the menu still holds for the round started afterwards in
        // the same session, so 10 up gives +20.
        Play.Then(Play.IntoRound);
        Play.Then("wait 4", "mouse 0 10");
        Assert.Equal(20f, Alice.GetChild(1).localRotation.eulerAngles.x, 1);
    }

    [Fact]
    public void GunbladePelletsRecoilFireRateSwapToBurstPistolAndReload()
    {
        Round();
        // The second click 0.2 s later falls inside the fire-rate wait: one shot takes the
        // magazine from 6 to 5 and Bob from 50 to 2.
        Play.Then("key Mouse0", "wait 0.2", "key Mouse0", "wait 0.1");
        Assert.Equal(2f, HP(2));
        Assert.Equal("5", Play.Text("HUD/MagazineAmmo"));
        Assert.InRange(Alice.GetChild(1).localRotation.eulerAngles.x, 359f, 359.99f);
        // A swap in the middle of a reload leaves both slots usable.
        Play.Then("rpc 2001 healPlayer 50 2", "key R", "key 2", "wait 0.1");
        Assert.Equal("12", Play.Text("HUD/MagazineAmmo"));
        Play.Then("key Mouse0", "wait 0.5");
        Assert.Equal("9", Play.Text("HUD/MagazineAmmo"));
        Assert.Equal(14f, HP(2));
        Play.Then("rpc 2001 healPlayer 50 2", "key 1", "key Mouse0", "wait 0.1");
        Assert.Equal("4", Play.Text("HUD/MagazineAmmo"));
        Assert.Equal(2f, HP(2));
        // The gunblade reload finishes within 2.1 s and refills the magazine to 6.
        Play.Then("key R", "wait 2.1");
        Assert.Equal("6", Play.Text("HUD/MagazineAmmo"));
        // While the recoil lasts the mouse pitches as far as without it.
        Play.Then("key Mouse0", "mouse 0 -10");
        // Recoil still acting does not eat the mouse input: -10 gives about 20 degrees, as it does
        // without recoil.
        Assert.InRange(Alice.GetChild(1).localRotation.eulerAngles.x, 18f, 21f);
    }

    [Fact]
    public void AutomaticHealgunHealsATeammateAndReloadsWhenEmpty()
    {
        // Take(11) stops after "click AbilityStart", and the replacement makes the room line hold
        // three players, Bob and Carol.
        Play.Session(Attacker.Take(11).Select(l => l.Replace("2 Bob", "3 Bob Carol")).ToArray());
        Play.Then("click Weapon1", "click WeaponStart", "rpc 2 ChangeReadyState", "rpc 2 ChangeReadyState", "wait 4");
        Play.Then("spawn Carol Player -1.2 1 -15", "rpc 2001 takeDamage 30 2", "key Mouse0", "wait 0.1");
        // From 20 after 30 damage, one healgun shot brings actor 2 to 30, i.e. 10 per shot.
        Assert.Equal(30f, HP(2));
        Play.Then("hold Mouse0", "wait 3.2");
        // Holding fire for 3.2 s stops at 50, and emptying the magazine starts the reload logged
        // as "Reload".
        Assert.Equal(50f, HP(2));
        Assert.Contains("Reload", Host.Logs);
        Play.Then("release Mouse0", "wait 2");
        Assert.Equal("30", Play.Text("HUD/MagazineAmmo"));
    }

    [Fact]
    public void BowZoomsWhileAimingAndZoomsBack()
    {
        Round("Hunter", "0 1 10", "click Weapon2");
        Camera camera = Alice.GetChild(1).GetComponent<Camera>();
        Play.Then("hold Mouse1", "wait 1");
        // While the right button is held the field of view narrows to 30; released, it returns to
        // 60 and a single arrow takes Bob from 50 to 10.
        Assert.Equal(30f, camera.fieldOfView, 1);
        Play.Then("release Mouse1", "wait 1", "key Mouse0", "wait 0.1");
        Assert.Equal(60f, camera.fieldOfView, 1);
        Assert.Equal(10f, HP(2));
    }

    [Fact]
    public void HammerHitsThePlayerInFrontOncePerAttackEveryTime()
    {
        Round("Tank");
        Play.Then("hold W", "wait 1", "release W");
        for (int i = 0; i < 4; i++)
        {
            Play.Then("rpc 2001 healPlayer 50 2", "key Mouse0", "wait 0.2", "key Mouse0", "wait 1.4");
            // Two clicks 0.2 s apart still hit only once: each attack takes 35 of Bob's 50.
            Assert.Equal(15f, HP(2));
        }

        // An attack at the end of the last one's cooldown lasts its whole time: walking into Bob late in it hits.
        Play.Then("hold S", "wait 0.6", "release S", "rpc 2001 healPlayer 50 2", "key Mouse0", "wait 1.5", "key Mouse0", "hold W", "wait 0.7", "release W");
        Assert.Equal(15f, HP(2));
    }

    [Fact]
    public void HunterProjectileHurtsWhileChargesLastAndRecharges()
    {
        Round();
        Play.Then("key X", "wait 0.2", "key X", "wait 0.2");
        // Of the two presses only one hits for 20 (50 to 30); after 4 s the charge is back and a
        // further hit leaves 10.
        Assert.Equal(30f, HP(2));
        Play.Then("wait 4", "key X", "wait 0.2");
        Assert.Equal(10f, HP(2));
    }

    [Fact]
    public void SupporterHealsOnlyBelowFullHealthElseRefundsTheCharge()
    {
        Round("Supporter");
        Play.Then("key X");
        // Pressed at full health, the heal only logs the player's 50 HP instead of healing.
        Assert.Contains("Error: Player: Alice / HP: 50", Host.Logs);
        Play.Then("rpc 1001 takeDamage 30 1", "key X", "wait 0.1", "rpc 1001 takeDamage 10 1", "key X");
        Assert.Equal(35f, HP(1));
    }

    [Fact]
    public void TankSphereOnAPlayerLandsBelowAndItsAreaDamagesUntilItExpires()
    {
        Round("Tank");
        Play.Then("key X", "wait 0.7");
        Vector3 area = Play.Find("AOEArea(Clone)").transform.position;
        // Cast at Bob, the area lands below him on the ground, at z 10.5 and height 0.01.
        Assert.Equal(10.5f, area.z, 2);
        Assert.Equal(0.01f, area.y, 2);
        Play.Then("wait 1.1");
        Assert.Equal(40f, HP(2));
        Play.Then("wait 4.5");
        // Over the following 4.5 s the area takes Bob from 40 to 10, and then it is switched off.
        Assert.Equal(10f, HP(2));
        Assert.False(Play.Active("AOEArea(Clone)"));

        // Bob's cast of the same ability leaves Alice's recharged charge alone.
        Play.Then("wait 2.5", "rpc 2001 castAOE", "key X", "wait 0.1");
        // Both casts place their own impactPlacer, so Bob's cast did not use up Alice's charge.
        Assert.Equal(2, Object.FindObjectsOfType<impactPlacer>().Length);
    }

    [Fact]
    public void TankAreaReleasesWhoLeavesWhileBobStaysAndEveryoneWhenItExpires()
    {
        Round("Tank");
        Play.Then("key X", "wait 0.7", "hold W", "wait 0.5", "release W", "hold S", "wait 1", "release S");
        float z = Alice.position.z;
        Play.Then("hold S", "wait 0.5", "release S");
        // 5.5 to 6.5 in 0.5 s is the normal 12 per second: she is not slowed after leaving the
        // area.
        Assert.InRange(Alice.position.z - z, 5.5f, 6.5f);
        Play.Then("hold W", "wait 1.6", "release W", "wait 2");
        z = Alice.position.z;
        Play.Then("hold S", "wait 0.5", "release S");
        Assert.InRange(Alice.position.z - z, 5.5f, 6.5f);
    }

    [Fact]
    public void TankAreaOnTheGroundSlowsWhoIsInside()
    {
        Round("Tank");
        Play.Then("mouse 0 -100", "key X", "wait 0.2");
        Assert.Equal(0.1f, Play.Find("AOEArea(Clone)").transform.position.y, 2);
        float z = Alice.position.z;
        Play.Then("hold S", "wait 0.5");
        // Inside the area she covers only 2.5 to 3.5 in 0.5 s; once out, 4.5 to 6.5 again.
        Assert.InRange(Alice.position.z - z, 2.5f, 3.5f);
        z = Alice.position.z;
        Play.Then("wait 0.5");
        Assert.InRange(Alice.position.z - z, 4.5f, 6.5f);
    }

    [Fact]
    public void AttackerCannotDefuseButCarriesDropsAndPlantsFrozen()
    {
        Play.Session(Attacker);
        Play.Then("hold D", "wait 0.12", "release D", "hold W", "wait 0.1", "release W", "mouse 0 -10", "hold E", "wait 3.1", "release E");
        // Holding E for 3.1 s as attacker leaves the bomb where it starts, at z -16.
        Assert.Equal(-16f, Bomb.z);
        Play.Then("mouse 0 10", "hold W", "wait 0.2", "release W", "key E", "hold W", "wait 0.2", "release W");
        // A carried bomb is kept out of sight at height -20; Q drops it at height 0.5, 2 ahead of
        // Alice along z.
        Assert.Equal(-20f, Bomb.y);
        Play.Then("key Q");
        Assert.Equal(0.5f, Bomb.y);
        Assert.Equal(Alice.position.z + 2, Bomb.z, 1);
        Play.Then("hold W", "wait 0.4", "release W", "key 2", "key E", "hold W", "key Mouse0", "wait 1");
        Vector3 at = Alice.position;
        Assert.Equal(-20f, Bomb.y);
        // While planting, fire does nothing (the magazine stays 12) and W does not move her; after
        // about 2.1 s the bomb is planted 2 ahead of where she stood.
        Assert.Equal("12", Play.Text("HUD/MagazineAmmo"));
        Assert.False(GameController.instance.planted);
        Play.Then("wait 1.1");
        Assert.True(GameController.instance.planted);
        Assert.Equal(at.z + 2, Bomb.z, 1);
        Play.Then("key Mouse0", "wait 0.5");
        Assert.NotEqual(at.z, Alice.position.z);
        Assert.Equal("9", Play.Text("HUD/MagazineAmmo"));

        // Bob defuses on his client: his RPC moves the bomb here too.
        Play.Then("spawn Bob Player 0 1 20", "rpc 1001 defuseBomb");
        // Bob's defuse RPC puts the bomb at (0, -5, 0).
        Assert.Equal(new Vector3(0, -5, 0), Bomb);
    }

    [Fact]
    public void DefenderNeitherCarriesNorPlantsButDefusesLookingAtTheBomb()
    {
        Round("Hunter", "0 1 -25");
        Play.Then("hold W", "wait 3.05", "release W", "hold S", "wait 0.5", "release S", "key E", "wait 2.1");
        // A defender pressing E next to the dropped bomb neither picks it up nor plants it.
        Assert.Equal(new Vector3(0, 0.5f, -16), Bomb);
        Assert.False(GameController.instance.planted);
        Round();
        Play.Then("hold W", "wait 1", "release W", "rpc 2001 moveBombDown", "rpc 2001 moveBombUp", "mouse 0 -10");
        Play.Then("hold E", "key Mouse0", "wait 1");
        Assert.Equal(8f, Bomb.z);
        // Holding E on the planted bomb blocks the shot (magazine stays 6), and about 3.1 s of
        // holding defuses it.
        Assert.Equal("6", Play.Text("HUD/MagazineAmmo"));
        Play.Then("wait 2.1");
        Assert.Equal(new Vector3(0, -5, 0), Bomb);
    }

    [Fact]
    public void HudShowsOnlyTheOwnPlayerWithHealthAmmoAndTime()
    {
        Round();
        // Bob's player has no HUD of its own.
        Assert.Null(Play.Find("Name: Bob/HUD"));
        Play.Then("rpc 1001 takeDamage 20 1", "rpc 1001 healPlayer 5 1", "key Mouse0", "wait 0.1");
        // 50 - 20 + 5 = 35, shown both as text and as the health bar's value.
        Assert.Equal("35", Play.Text("HUD/HealthText"));
        Assert.Equal(35f, Play.Find("HUD/HealthBar").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal("5", Play.Text("HUD/MagazineAmmo"));
        Assert.Equal("6", Play.Text("HUD/TotalAmmo"));
        Play.Then("key 2", "wait 0.1");
        // TotalAmmo shows the selected weapon's reserve: 6 for the first slot, 12 after key 2.
        Assert.Equal("12", Play.Text("HUD/TotalAmmo"));
        Assert.Equal(Play.Text("RoundTimer"), Play.Text("HUD/GameTime"));
    }

    [Fact]
    public void MenuFreezesTheOwnPlayerAndReleasesItWhenClosed()
    {
        // Bob's copy exists before Alice's, so the first one found is not hers.
        Play.Session(Play.IntoRound.Take(12).Concat(new[] { "spawn Bob Player 0 1 10", "click WeaponStart", "rpc 2 ChangeReadyState", "wait 4" }).ToArray());
        Vector3 at = Alice.position;
        float yaw = Alice.eulerAngles.y;
        // With the menu open, held W, mouse and fire all do nothing and the cursor is only
        // confined.
        Play.Then("key Escape", "hold W", "mouse 10 0", "key Mouse0", "wait 0.5");
        Assert.True(Play.Active("IngameMenu"));
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.Equal(at, Alice.position);
        Assert.Equal(yaw, Alice.eulerAngles.y);
        Assert.Equal(50f, HP(2));
        Play.Then("key Escape", "wait 0.5");
        Assert.False(Play.Active("IngameMenu"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // The W held since the menu opened moves her again once it closes.
        Assert.NotEqual(at, Alice.position);
    }

    [Fact]
    public void TargetDiesAtZeroAndReturnsWithFullHealth()
    {
        Round();
        Enemy[] targets = Object.FindObjectsOfType<Enemy>();
        // Two shots 0.6 s apart, 48 each, empty a target's 50 HP; the dead target is hidden and
        // returns about 2 s later at full health.
        Assert.Equal(3, targets.Length);
        Play.Then("hold A", "wait 0.2", "release A", "hold W", "wait 1.6", "release W", "mouse -46 0", "key Mouse0", "wait 0.6", "key Mouse0", "wait 0.1");
        Enemy hit = targets.Single(t => t.dead);
        Assert.False(hit.gameObject.activeSelf);
        Play.Then("wait 2.1");
        Assert.True(hit.gameObject.activeSelf);
        Assert.Equal(50f, hit.currentHealth);
    }

    [Theory]
    [InlineData(4, false)]
    [InlineData(5, true)]
    public void WarnsOnlyWhenMoreTargetsAreAskedThanSpawns(int asked, bool warns)
    {
        Play.Session();
        EnemySpawn scene = Object.FindObjectOfType<EnemySpawn>();
        EnemySpawn more = new GameObject("More").AddComponent<EnemySpawn>();
        // Shares the scene's spawn points, so both spawners draw from the same four places.
        more.spawns = scene.spawns;
        more.prefab = scene.prefab;
        more.numberOfEnemys = asked;
        Play.Then("wait 0.1");
        Assert.Equal(warns, Host.Logs.Contains("Number of Enemys zu Hoch, zu wenige Spawns"));
        // Scene spawner's 3 plus at most 4 from the new one: asking 5 still gives 4, and only that
        // case warns.
        Assert.Equal(3 + 4, Object.FindObjectsOfType<Enemy>().Length);
    }
}
