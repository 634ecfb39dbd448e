/*
 * Ability asset that fires one particle as a projectile: cast spends a charge, enables the
 * particle system on the player's child 1, child 0, and emits one particle; damage is public.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Abilitys / Damaging", fileName = "New Damage")]
public class DmgAbiltiy : Ability
{   
    [Header("Projectile Attributes")]

    [Tooltip("Damage on Collision with Enemy")]
    public float damage = 20;

    [Tooltip("Speed at which the Projectile Travels")]
    [SerializeField]
    private float speed = 200;

    ParticleSystem pS;
    public override void cast(PlayerMovement playerMovement)
    {
        CurrentCharges--;
        TimeSinceLastUse = cooldown;

        playerMovement.gameObject.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        pS = playerMovement.gameObject.transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>();
        // Speed is applied on every cast, so editing speed on the asset changes the next shot.
        pS.startSpeed = speed;
        pS.Emit(1);

    }

}
