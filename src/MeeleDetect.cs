/*
 * Acts as the hit box for a melee attack: once the attacker has enlarged the BoxCollider and set
 * active, Update starts one timed coroutine while the game is in Round or PostRound. During the
 * attack the trigger deals dmg to the first object it touches on layer 10, 11 or 12. When the
 * timer ends, the coroutine disables the collider, restores the box saved in Start and re-arms for
 * the next attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class MeeleDetect : MonoBehaviour
{

    [Tooltip("BoxCollider to detect Enemys")]
    public BoxCollider boxCollider;

    /**
     * whether Meele Weapon is Active or not
     */
    [HideInInspector]
    public bool active = false;

    private float attackDuration = 1f;
    private bool firstObjectHit = true;
    private float dmg;
    private Vector3 center, size;   //the box before an attack grows it
    private bool animating;   //one PlayMeeleAnimation for each attack

    public float AttackDuration { set => attackDuration = value; }
    public float Dmg { set => dmg = value; }

    private void Start()
    {
        // Saved before any attack grows the box, so the coroutine can restore the resting shape
        // afterwards.
        center = boxCollider.center;
        size = boxCollider.size;
    }

    private void Update()
    {
        if(GameController.instance.gameState.Equals(GameController.GameState.Round) || GameController.instance.gameState.Equals(GameController.GameState.PostRound))
        {
            if (active && !animating)
            {
                animating = true;
                StartCoroutine(PlayMeeleAnimation());
            }
        }
        
    }


    private void OnTriggerEnter(Collider other)
    {
        
        if (other.gameObject.layer == 10
            || other.gameObject.layer == 11
            || other.gameObject.layer == 12)
        {
            // Only one hit counts per attack; the flag is set back to true when the coroutine
            // ends.
            if (firstObjectHit)
            {
                firstObjectHit = false;
                other.gameObject.GetComponentInParent<PlayerMovement>().TakeDamageRPC(dmg, other.gameObject.GetPhotonView().OwnerActorNr);

            }
                

        }

    }


    /**
    *Enables the Boxcollider when attacking, disables it when not
    */
    public IEnumerator PlayMeeleAnimation()
    {
        yield return new WaitForSeconds(attackDuration);
        boxCollider.enabled = false;
        boxCollider.center = center;
        boxCollider.size = size;
        firstObjectHit = true;
        active = false;
        animating = false;
    }

}
