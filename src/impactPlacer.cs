/*
 * Replaces the colliding object with a ground plane carrying an EnvDmgScript. The plane's settings
 * are copied from GameController.instance.Data at impact and it is set as timed; the colliding
 * object is destroyed afterwards.
 */
using UnityEngine;

public class impactPlacer : MonoBehaviour
{
    [Tooltip("Object beeing Spawned")]
    public GameObject plane;

    [Tooltip("Layer on which a plane can be created")]
    public LayerMask groundLayer;

    EnvDmgScript script;
    GameController.AOEDataC aoeData;
    private void OnCollisionEnter(Collision collision) 
    {   
            // A face turned up (a floor or a gentle slope) takes the area; a wall or a ceiling takes
            // the raycast path.
            if(collision.contacts[0].normal.y > 0.5f )
            {  
            // normal.y is the cosine of the surface tilt, so 0.5 admits slopes up to 60 degrees.
            GameObject go = Instantiate(plane, collision.GetContact(0).point, new Quaternion());
            script = go.GetComponent<EnvDmgScript>();
            // Raised 0.1 so the plane does not sit inside the surface it lands on.
            go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y +0.1f, go.transform.position.z);
            // Data is read at impact, not at throw, so another cast before landing changes what
            // this area gets.
            aoeData = GameController.instance.Data;
                script.dmg = aoeData.Dmg;
                script.damageTickRate = aoeData.DamageTickRate;
                script.damage = aoeData.Damage;
                script.slow = aoeData.Slow;
                script.slowFactor = aoeData.SlowFactor;
                script.timed = true;
                script.activeTime =  aoeData.ActiveTime;
            Destroy(gameObject);
            }
            else
            {
                RaycastHit hit;
                // The ray starts at the contact point, so a wall hit finds the floor below it;
                // with no ground under it, no plane is made, but the object is still destroyed.
                if (Physics.Raycast(collision.GetContact(0).point, Vector3.down, out hit, Mathf.Infinity, groundLayer))
                {   
                    GameObject go = Instantiate(plane, collision.GetContact(0).point, new Quaternion());
                    script = go.GetComponent<EnvDmgScript>();
                    // The plane keeps the contact's x and z but takes the floor height plus 0.01.
                    go.transform.position = new Vector3(go.transform.position.x, hit.point.y +0.01f, go.transform.position.z);
                    aoeData = GameController.instance.Data;
                    script.dmg = aoeData.Dmg;
                    script.damageTickRate = aoeData.DamageTickRate;
                    script.damage = aoeData.Damage;
                    script.slow = aoeData.Slow;
                    script.slowFactor = aoeData.SlowFactor;
                    script.timed = true;
                    script.activeTime = aoeData.ActiveTime;
                }
                Destroy(gameObject);
            }
    }

}
