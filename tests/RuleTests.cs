/*
 * Checks ability charge recharge and NetworkPrefab path building without a scene, advancing frames
 * through Host. Each test calls Host.Reset, and the assembly attribute runs the tests one after
 * another.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rules that need no scene: the ability recharge and the network prefab path.
/// </summary>
public class RuleTests
{
    // Runs frames and calls refreshAbility once a frame, as AbilityCast does.
    static void RefreshFor(Ability ability, float seconds)
    {
        float end = Time.time + seconds;
        // The 1 ms margin keeps drift in Time.time from running an extra frame past the end.
        while (Time.time < end - 0.001f)
        {
            Host.Frame();
            ability.refreshAbility();
        }
    }

    [Fact]
    public void OneChargeReturnsAfterCooldownAndTimerRestsAtZero()
    {
        Host.Reset();
        HealAbility ability = ScriptableObject.CreateInstance<HealAbility>();
        ability.cooldown = 1f;
        ability.CurrentCharges = 0;
        ability.TimeSinceLastUse = ability.cooldown;

        // Starting with no charges, none return at 0.9 seconds and one returns by 1.1 seconds. The
        // timer then stays at 0 and no second charge appears.
        RefreshFor(ability, 0.9f);
        Assert.Equal(0, ability.CurrentCharges);
        RefreshFor(ability, 0.2f);
        Assert.Equal(1, ability.CurrentCharges);
        Assert.Equal(0f, ability.TimeSinceLastUse);
        RefreshFor(ability, 1f);
        Assert.Equal(1, ability.CurrentCharges);
    }

    [Fact]
    public void SeveralChargesReturnOneCooldownApart()
    {
        Host.Reset();
        DmgAbiltiy ability = ScriptableObject.CreateInstance<DmgAbiltiy>();
        ability.cooldown = 1f;
        ability.maxCharges = 3;
        ability.CurrentCharges = 0;
        ability.TimeSinceLastUse = ability.cooldown;

        // With three maximum charges, each later second adds one charge, and the count stops at 3.
        RefreshFor(ability, 1.1f);
        Assert.Equal(1, ability.CurrentCharges);
        RefreshFor(ability, 1f);
        Assert.Equal(2, ability.CurrentCharges);
        RefreshFor(ability, 1f);
        Assert.Equal(3, ability.CurrentCharges);
        RefreshFor(ability, 2f);
        Assert.Equal(3, ability.CurrentCharges);
    }

    /// <summary>
    /// A path under Resources becomes the Resources-relative path without its extension, and any
    /// other path gives an empty string.
    /// </summary>
    [Theory]
    [InlineData("Assets/Resources/Prefabs/Player.prefab", "Prefabs/Player")]
    [InlineData("Assets/Prefabs/Player.prefab", "")]
    public void NetworkPrefabPathIsTheOneInsideResourcesWithoutExtension(string assetPath, string expected)
    {
        Host.Reset();
        GameObject prefab = new GameObject("Player");
        Assert.Equal(expected, new NetworkPrefab(prefab, assetPath).path);
    }
}
