/*
 * Base asset for class abilities that keeps a charge count and a recharge countdown. Subclasses
 * implement cast; refreshAbility, called once per frame by the caster, counts TimeSinceLastUse
 * down and restores one charge when it drops below zero. currentCharges and timeSinceLastUse are
 * not serialized, so the caller sets the starting charges.
 */
using UnityEngine;

public abstract class Ability : ScriptableObject
{   
    //Ability Attributes
    [Header("Ability Description")]

    [Tooltip("Name of Ability")]
    [SerializeField]
    private string name;

    [Tooltip("A Description what the Ability does")]
    [SerializeField]
    [Multiline]
    private string description;

    [Tooltip("Class that can use Ability: Supporter (heal), Hunter (dmg) or Tank (AOE)")]
    public string classUsing;




    [Header("Ability Attributes")]

    [Tooltip("Cooldown/Rechargetime of the Ability in Seconds")]
    public float cooldown = 2f;

    [Tooltip("Abilitycharges, default: 1")]
    public int maxCharges = 1;

    private int currentCharges;

    public int CurrentCharges
    {
        get
        {
            return currentCharges;
        }set
        {
            currentCharges = value;
        }
    }

    private float timeSinceLastUse;

    public float TimeSinceLastUse
    {
        get
        {
            return timeSinceLastUse;
        }
        set
        {
            timeSinceLastUse = value;
        }
    }

    public abstract void cast(PlayerMovement playerMovement);

    /// <summary>
    /// Counts only while charges are below maxCharges. Example with maxCharges 3 and cooldown 2,
    /// all spent: each restored charge restarts the countdown at 2, so full again after about 6
    /// seconds.
    /// </summary>
    public void refreshAbility()
    {
        if(CurrentCharges != maxCharges)
        {
            TimeSinceLastUse-=Time.deltaTime;
            if(TimeSinceLastUse < 0)
            {
                if(maxCharges > 1)
                {
                    CurrentCharges++;
                    TimeSinceLastUse = cooldown;
                    return;
                }
                else
                {
                    // With a single charge the countdown parks at 0, and the full-charge check
                    // above stops further counting.
                    TimeSinceLastUse = 0;
                    CurrentCharges++;
                }
            }
        }
    }
}
