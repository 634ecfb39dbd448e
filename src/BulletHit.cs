using Photon.Pun;
using UnityEngine;

/// <summary>
/// Sits on the player's camera, beside the bullets' ParticleSystem: a bullet that hits an enemy
/// target or a player applies the weapon in hand, as AbilityCollision does for the projectile.
/// </summary>
public class BulletHit : MonoBehaviour
{
    void OnParticleCollision(GameObject other)
    {
        WeaponSlot slot = transform.root.GetComponentInChildren<WeaponSlot>();
        if (slot == null || slot.Weapon == null)
        {
            return;
        }
        Weapon weapon = slot.Weapon;

        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.TakeDamage(weapon.damage);
        }
        // Only layers 10, 11 and 12 are players; they need PlayerMovement and PhotonView.
        else if (other.layer == 10 || other.layer == 11 || other.layer == 12)
        {
            int target = other.GetComponent<PhotonView>().OwnerActorNr;
            int shooter = slot.photonView.OwnerActorNr;
            object targetTeam = PhotonNetwork.CurrentRoom.GetPlayer(target).CustomProperties["Teamnr"];
            object shooterTeam = PhotonNetwork.CurrentRoom.GetPlayer(shooter).CustomProperties["Teamnr"];
            if (weapon.heals && Equals(targetTeam, shooterTeam))
            {
                other.GetComponent<PlayerMovement>().HealPlayerRPC(weapon.damage, target);
            }
            else
            {
                other.GetComponent<PlayerMovement>().TakeDamageRPC(weapon.damage, target);
            }
        }
    }
}
