/*
 * Ability asset that heals its caster: cast spends a charge, then compares the owner's PlayerHP
 * room property with playerMovement.playerHealth. If lower, a heal RPC for amount is sent;
 * otherwise an error is logged and the charge and cooldown are handed back.
 */
using UnityEngine;
using Photon.Pun;


[CreateAssetMenu (menuName = "Abilitys / Healing", fileName = "New Heal")]
public class HealAbility : Ability
{   
    [Header("Heal Attributes")]

    [Tooltip("Time that it takes to apply the Amount")]
    [SerializeField]
    private float timeToHeal = 5;

    [Tooltip("Amount which gets Healed over time")]
    [SerializeField]
    private float amount = 25;

    private float timeHealing;

    // Ability Casting
    public override void cast(PlayerMovement playerMovement)
    {
        void heal(){
            // PlayerHP is unboxed as float, so it must be stored as a float or this line throws.
            if((float)PhotonNetwork.CurrentRoom.GetPlayer(playerMovement.gameObject.GetComponent<PhotonView>().OwnerActorNr).CustomProperties["PlayerHP"] < playerMovement.playerHealth)
            {
                playerMovement.HealPlayerRPC(amount, playerMovement.gameObject.GetComponent<PhotonView>().OwnerActorNr);
            }
            else
            {
                Debug.LogError("Player: "+PhotonNetwork.CurrentRoom.GetPlayer(playerMovement.gameObject.GetComponent<PhotonView>().OwnerActorNr).NickName+" / HP: "+PhotonNetwork.CurrentRoom.GetPlayer(playerMovement.gameObject.GetComponent<PhotonView>().OwnerActorNr).CustomProperties["PlayerHP"]);
                // Example: with 1 of 1 charges, cast drops to 0 and sets the cooldown; at full
                // health this restores 1 charge and a 0 countdown, so the ability is ready at
                // once.
                CurrentCharges++;
                TimeSinceLastUse = 0;
            }
        }
        CurrentCharges--;
        TimeSinceLastUse = cooldown;
        heal();   
    }
}
