/*
 * Plays the full IntoRound script and checks the room log, two players and the Round state. It
 * then checks the respawn countdown, the round timer, the HUD name and health, and that
 * HUD/GameTime follows the round timer.
 */
using Photon.Pun;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: from the main menu into a running round with two players.
/// </summary>
public class StartTests
{
    [Fact]
    public void MainMenuToRunningRoundWithTwoPlayers()
    {
        Play.Session(Play.IntoRound);
        Assert.Contains("Raum Arena erfolgreich erstellt", Host.Logs);
        Assert.Equal(2, PhotonNetwork.CurrentRoom.PlayerCount);
        Assert.Equal(GameController.GameState.Round, GameController.instance.gameState);

        Play.Then("wait 1");
        Assert.StartsWith("Respawn in", Play.Text("SpawnCountdown"));

        Play.Then("wait 3");
        Assert.Equal("01:59", Play.Text("RoundTimer"));
        Assert.Equal("Alice", Play.Text("HUD/PlayerName"));
        Assert.Equal("50", Play.Text("HUD/HealthText"));
        // Two more seconds take the round timer from 01:59 to 01:57, and GameTime shows the same
        // after another 0.1 seconds.
        Play.Then("wait 2");
        Assert.Equal("01:57", Play.Text("RoundTimer"));
        Play.Then("wait 0.1");
        Assert.Equal("01:57", Play.Text("HUD/GameTime"));
    }
}
