/*
 * Checks the scene's HUD test objects by building a fresh scene with Play.Session, feeding it
 * commands, and reading results back as slider values, Text contents, Z rotations, components and
 * the host's captured logs. State carries from Session into later Play.Then calls, which is how
 * the timer, icon and tick tests measure change across waits. Bar, Z and Part each find an object
 * by name and read one value or component from it.
 */
using System.Text.RegularExpressions;
using Photon.Pun;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The HUD test scripts and helpers in the scene's HudTest object.
/// </summary>
public class HudTests
{
    static float Bar(string name) => Play.Find(name).GetComponent<Slider>().value;

    static float Z(string name) => Play.Find(name).transform.eulerAngles.z;

    static T Part<T>(string name) => Play.Find(name).GetComponent<T>();

    // Keys K/L, I/O, N/M: bar and text move by 20 (abilities by 1) and stay within 0..max.
    [Theory]
    [InlineData("K K K K K K L", "TestHealth", 20)]
    [InlineData("K L L", "TestHealth", 100)]
    [InlineData("I I I I I I O", "TestShield", 20)]
    [InlineData("I O O", "TestShield", 100)]
    [InlineData("M N N", "TestAbility", 2)]
    public void TestBarsFollowTheirKeysWithinRange(string keys, string bar, float expected)
    {
        // Each letter becomes a "key X" command in one fresh session; six K presses of 20 pin
        // health at the 0 floor from any start up to 120, so the last L leaves 20, and "K L L"
        // ends at the 100 ceiling.
        Play.Session(System.Array.ConvertAll(keys.Split(' '), k => "key " + k));
        Assert.Equal(expected, Bar(bar + "Bar"));
        if (bar != "TestAbility")
        {
            Assert.Equal(expected.ToString(), Play.Text(bar + "Text"));
        }
    }

    [Fact]
    public void DamageWearsShieldThenHealthAndHealStopsAtMaximum()
    {
        Play.Session();
        ShieldAndHealthScript both = Part<ShieldAndHealthScript>("ShieldAndHealth");
        Assert.Equal("100", Play.Text("BothShieldText"));
        Assert.Equal("100", Play.Text("BothHealthText"));
        both.TakeDamage(30);
        Assert.Equal("70", Play.Text("BothShieldText"));
        // 80 against the 70 shield left empties it, yet health is expected to stay 100, so the
        // extra 10 does not pass through.
        both.TakeDamage(80);
        Assert.Equal(0f, Bar("BothShieldBar"));
        Assert.Equal(100f, Bar("BothHealthBar"));
        both.TakeDamage(25);
        Assert.Equal("75", Play.Text("BothHealthText"));
        both.TakeDamage(100);
        Assert.Equal("0", Play.Text("BothHealthText"));
        both.HealDamage(40);
        Assert.Equal(40f, Bar("BothHealthBar"));
        // 40 plus 90 would be 130; healing caps both text and bar at 100.
        both.HealDamage(90);
        Assert.Equal("100", Play.Text("BothHealthText"));
        Assert.Equal(100f, Bar("BothHealthBar"));
    }

    [Fact]
    public void TimerCountsDownWithOneSecondAddedAndStopsAtZero()
    {
        Play.Session("wait 1");
        Assert.Equal("29:59", Play.Text("TimerTest"));
        // Writing timeRemaining skips ahead: 0.5 s later 0.8 s remain, which the added second
        // shows as 00:01, and the run-out message must not be logged yet.
        Part<TimerTest>("TimerTest").timeRemaining = 1.3f;
        Play.Then("wait 0.5");
        Assert.Equal("00:01", Play.Text("TimerTest"));
        Assert.DoesNotContain("Time has run out!", Host.Logs);
        Play.Then("wait 1");
        Assert.Equal("00:00", Play.Text("TimerTest"));
        Assert.Contains("Time has run out!", Host.Logs);
    }

    [Fact]
    public void AmmoGridPutsTenRoundsInFourColumnsOfCellSize()
    {
        Play.Session();
        // With four columns and 10 by 20 cells, index 5 sits in row 1, column 1 at (10, 20) and
        // index 9 in row 2, column 1 at (10, 40).
        RectTransform fifth = Part<RectTransform>("Round5"), last = Part<RectTransform>("Round9");
        Assert.Equal((10f, 20f), (fifth.anchoredPosition.x, fifth.anchoredPosition.y));
        Assert.Equal((10f, 40f), (last.anchoredPosition.x, last.anchoredPosition.y));
        Assert.Equal((10f, 20f), (last.sizeDelta.x, last.sizeDelta.y));
    }

    [Fact]
    public void WeaponImagesAndPreviewShowTheirSprites()
    {
        string shown = Play.Session("show HudTest");
        Assert.Contains("WeaponImage1: image PistolIcon", shown);
        Assert.Contains("WeaponImage2: image HealgunIcon", shown);
        Assert.Contains("PreviewSprite: sprite none", shown);
        JennyEinstieg preview = Part<JennyEinstieg>("WeaponPreview");
        preview.images[0].name = preview.images[1].name = "sdfsdfsdf";
        Assert.Contains("PreviewSprite: sprite PistolIcon", Play.Then("wait 0.02", "show WeaponPreview"));
    }

    [Fact]
    public void LoadingIconTurnsFiftyDegreesASecond()
    {
        Play.Session();
        float before = Z("LoadingIcon");
        Play.Then("wait 1");
        // Adding 360 before the remainder keeps the difference positive across the wrap; a
        // positive result means Z decreases, 50 degrees in one second to two decimals.
        Assert.Equal(50f, (before - Z("LoadingIcon") + 360f) % 360f, 2);
    }

    [Fact]
    public void MenuButtonsAndNicknameFieldPlayTheirSounds()
    {
        string shown = Play.Session("click Multiplayer", "show Menus");
        Assert.Contains("ClickSound: sound playing", shown);
        Assert.Contains("InputClickSound: sound stopped", shown);
        Assert.Contains("InputClickSound: sound playing", Play.Then("wait 1", "click Username", "show Menus"));
    }

    // A net tick is three fixed steps: 21.6 degrees a tick, so three seconds (50 ticks) are three turns.
    [Fact]
    public void TickMoverTurnsOnceASecondInNetTicksAndShowsTheFrame()
    {
        Play.Session("wait 1");
        float start = Z("TickMover");
        int frame = int.Parse(Part<TextMesh>("TickText").text);
        Play.Then("wait 0.06");
        Assert.Equal(21.6f, (start - Z("TickMover") + 360f) % 360f, 1);
        Assert.Equal((frame + 1).ToString(), Part<TextMesh>("TickText").text);
        // Three more seconds make 51 ticks: 51 × 21.6 = 1101.6, three turns plus 21.6, so the
        // angle difference is unchanged while the frame is up by 51.
        Play.Then("wait 3");
        Assert.Equal(21.6f, (start - Z("TickMover") + 360f) % 360f, 1);
        Assert.Equal((frame + 51).ToString(), Part<TextMesh>("TickText").text);
    }

    [Fact]
    public void MultiplayerGivesNumberedNicknameAndLocalPlayerHasManagersTable()
    {
        Play.Session("click Multiplayer");
        Match nick = Regex.Match(PhotonNetwork.NickName, @"^Player(\d+)$");
        Assert.True(nick.Success && int.Parse(nick.Groups[1].Value) <= 9998, PhotonNetwork.NickName);
        Hashtable table = Part<CustomPropertiesManager>("CustomPropertiesManager").CustomProperties;
        // Same instance, not an equal copy, so later writes through the manager are the local
        // player's properties.
        Assert.Same(table, PhotonNetwork.LocalPlayer.CustomProperties);
        // IntoRound minus its first command, since Multiplayer was already clicked; the setup
        // renames the player Alice and fills PrimaryWeapon in that same table.
        Play.Then(Play.IntoRound[1..]);
        Assert.Equal("Alice", PhotonNetwork.NickName);
        Assert.NotNull(table["PrimaryWeapon"]);
    }
}
