using UnityEngine;




/**
 * A weapon has a maximum damage 
 */
public abstract class Weapon : ScriptableObject
{

    /// <summary>
    /// Class Attributes
    /// </summary>

    [Header("Weapon Attributes")]

    [Tooltip("Name of Weapon")]
    public string name;

    [Tooltip("Damage/ heal each shoot/hit does to Enemy hit")]
    public float damage = 15f;

    [Tooltip("Multiplier for the Gundamage for a Headshot (Range not included)")]
    public float headshotMultiplier = 1f;

    [Tooltip("Multiplier for the Gundamage for a Limpshot (Range not included)")]
    public float limpsPeneltieMultiplier = 1f;

    [Tooltip("Time it takes to swap to this Weapon")]
    public float swapSpeed = 1f;

    [Tooltip("Does the weapon heal Allies")]
    public bool heals;



    private float nextTimeToFire;
    private float currentAmmo;
    private bool ableToShoot = true;
    private string type;


    /// <summary>
    /// Get and Set Methods
    /// </summary>
    /// 
    public bool AbleToShoot { get => ableToShoot; set => ableToShoot = value; }
    public float NextTimeToFire { get => nextTimeToFire; set => nextTimeToFire = value; }
    public float CurrentAmmo { get => currentAmmo; set => currentAmmo = value; }
    public string Type { get => type; set => type = value; }



    /// <summary>
    /// Sets the Type of this Weapon (Melee or Projectile)
    /// </summary>
    public abstract void setType();

}
