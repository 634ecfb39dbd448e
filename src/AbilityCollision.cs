using UnityEngine;

public class AbilityCollision : MonoBehaviour
{
    DmgAbiltiy dmgAbiltiy;
    // Start is called before the first frame update
    void Start()
    {
        // The grandparent must carry an AbilityCast with a chosen ability. Only the Hunter's
        // classUsing enables hits.
        if(gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<AbilityCast>().ChosenAbility.classUsing.Equals("Hunter"))
        {
            dmgAbiltiy = (DmgAbiltiy)gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<AbilityCast>().ChosenAbility;
        }
    }

    void OnParticleCollision(GameObject other)
    {   
        if(dmgAbiltiy != null)
        {
            // Only layers 10, 11 and 12 take damage. Objects on them need PlayerMovement and
            // PhotonView.
            if (other.layer == 10 || other.layer == 11 || other.layer == 12)
            {
                other.GetComponent<PlayerMovement>().TakeDamageRPC(dmgAbiltiy.damage, other.GetComponent<Photon.Pun.PhotonView>().OwnerActorNr);
            }
        }

    }

}
