/*
 * Ability asset that throws an area sphere. cast only spends a charge and starts the cooldown;
 * castAOE spawns the sphere, launches it forward at the set force and stores the area settings in
 * GameController.instance.Data, where impactPlacer reads them on impact.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Abilitys / AOE", fileName = "New AOE")]
public class AoeAbilty : Ability
{
    [Header("Visual Attributes")]
    [Tooltip("Object beeing thrown by player")]
    public GameObject sphere;

    [Tooltip("The Force the Object is beeing thrown")]
    [SerializeField]
    private float force = 50;
	
    [Header("Damage Attributes")]
    [Tooltip("Does the Area deal Damage")]
    [SerializeField]
    private bool dmg = true;

    [Tooltip("Time between Damageticks in Seconds")]
    [SerializeField]
    private float damageTickRate = 5;

    [Tooltip("Damage applied to Player")]
    [SerializeField]
    private float damage = 5;

    [Header("Slow Attributes")]
    [Tooltip("Does the Area slow the Players")]
    [SerializeField]
    private bool slow = false;

    [Range(0f,1f)]
    [Tooltip("the procedual slow factor")]
    [SerializeField]
    private float slowFactor = 0.5f;


    [Header("Time Attributes")]
    [Tooltip("Time the Area stays active")]
    [SerializeField]
    private float activeTime = 3;


    private PlayerMovement pM;

    // Ability Casting
    public override void cast(PlayerMovement playerMovement)
    {
        // Only on the caster's client, so other players' casts leave this client's charge alone.
        CurrentCharges--;
        TimeSinceLastUse = cooldown;
    }


    /// <summary>
    /// Runs on every client through the RPC; the charge is spent in cast, on the caster's client.
    /// </summary>
    public void castAOE(PlayerMovement playerMovement)
    {
        // pM holds the most recent caster; castAOE passes in the player that fired.
        pM = playerMovement;

        // Spawns at child 0 of the player's child 1, with child 1's rotation, so the sphere flies
        // along that child's forward axis; the player object must keep this child order.
        GameObject sp = Instantiate(sphere, pM.gameObject.transform.GetChild(1).transform.GetChild(0).transform.position, pM.gameObject.transform.GetChild(1).transform.rotation);
        Rigidbody rb = sp.GetComponent<Rigidbody>();
        rb.velocity = sp.transform.forward * force;
        // Data is one shared slot, so whichever cast ran last decides the settings any sphere
        // reads when it lands.
        GameController.instance.Data = new GameController.AOEDataC(force,activeTime,dmg,damageTickRate,damage,slow,slowFactor);
        
    }

}
