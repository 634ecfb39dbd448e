using UnityEngine;



/**
*A melee weapon has a maximum damage, weaponspeed (attacks per second) and a maximum range
*/
[CreateAssetMenu(menuName = "Weapon / Meele", fileName = "new MeeleWeapon")]
public class MeeleWeapon : Weapon
{

    /// <summary>
    /// Class Attributes
    /// </summary>
    /// 

    [Header("Meele Attributes")]

    [Tooltip("Range of this Weapon")]
    public float range = 3f;

    [Tooltip("Speed of this Weapon")]
    public float weaponSpeed = 1.5f;

    [Tooltip("Time in which the Attack is Performed (AnimationLength)")]
    public float attackDuration = 1f;


    private float timeSinceLastAttack;

    /// <summary>
    /// Get and Set Methods
    /// </summary>
    /// 

    public float TimeSinceLastAttack { get => timeSinceLastAttack; set => timeSinceLastAttack = value; }





    /// <summary>
    /// Sets the Type of this Weapon (Meele,Ranged)
    /// </summary>
    public override void setType()
    {
        Type = "Meele";
    }


    /**
     * Method for attackig with a melee weapon
     * Will change the Size and Center of the Boxcollider and activates it for the attackduration of the weapon
     */
    public void attack(GameObject camera)
    {
        if (timeSinceLastAttack <= 0f)
        {
            GameObject meeleObj = camera.transform.parent.gameObject.GetComponentInChildren<MeeleDetect>().gameObject;
            MeeleDetect meele = meeleObj.GetComponent<MeeleDetect>();

            BoxCollider boxCollider = meeleObj.GetComponent<BoxCollider>();

            if (!meele.active)
            {
                //position of the boxcollider
                boxCollider.center = new Vector3(0, 0, boxCollider.center.z+range*0.2f);
                boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y, boxCollider.size.z+ range * 0.2f);

                meele.AttackDuration = attackDuration;
                meele.Dmg = damage;

                boxCollider.enabled = true;

                meele.active = true;
            }

            timeSinceLastAttack = weaponSpeed;
        }



            
    }

}
