using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * A ranged weapon has a maximum damage, firerate (fires per second), Ammo a maximum range and a projectile with speed.
 */
[CreateAssetMenu(menuName = "Weapon / Range", fileName = "new RangeWeapon")]
public class RangedWeapon : Weapon
{

    /// <summary>
    /// Class Attributes
    /// </summary>
    /// 


    [Header("Ranged Attributes")]

    [Tooltip("Speed at which the Projetile Travels")]
    [SerializeField] private float projectileSpeed = 200f;


    [Tooltip("Ammo which is held by a full magazine")]
    public int ammo;

    [Tooltip("Time it takes to reload a Gun")]
    public float reloadSpeed = 2.5f;


    [Header("Firemode Attributes")]

    [Tooltip("The Higher the Firerate, the higher the Damageoutput")]
    public float fireRate = 5f;

    [Tooltip("Bullets shot by one burst")]
    public int burstShots = 3;

    [Tooltip("Time it takes to fire all Burstshots")]
    public float burstTime = 1f;

    public Firemode firemode;

    [Tooltip("Time it takes to aim down sight")]
    public float aDSTime = 0.2f;

    [Tooltip("Zoom while Aiming")]
    [Range(1, 2)]
    [SerializeField] private float zoom = 1f;

    [Header("Sniper Attributes")]
    [Tooltip("Can this Weapon be aimed down Sight")]
    public bool aimAble = false;

    [Header("Shotgun Attributes")]

    [Tooltip("Is this Weapon a Shotgun")]
    [SerializeField] private bool shotgun = false;

    [Tooltip("Pallets the Shots at once")]
    [SerializeField] private int numberOfBullets = 1;

    [Header("Recoil Attributes")]

    [Tooltip("Tendency on which Side the weapon pulls")]
    [Range(-5f, 5f)]
    [SerializeField] private float sideRecoil;

    [Tooltip("Amount the weapon kicks upwards")]
    [SerializeField] private float upRecoil;

    [Tooltip("Time it takes to get to startposition")]
    [SerializeField] private float resetTime;


    //relevant for the recoil calculation
    private float lastShot;

    
    private Camera fpsCam;

    private Text ammoText;
    private ParticleSystem particleSystem;

    private float rangeMultiplier = 1f;
    private float dmgMultiplier = 1f;


    public enum Firemode
    {
        Automatic,
        Semi,
        Burst
    }


    /// <summary>
    /// Get and Set Methods
    /// </summary>

    public float RangeMultiplier { get => rangeMultiplier; set => rangeMultiplier = value; }
    public float DmgMultiplier { get => dmgMultiplier; set => dmgMultiplier = value; }
    public Camera FpsCam { get => fpsCam; set => fpsCam = value; }
    public Text AmmoText { get => ammoText; set => ammoText = value; }




    /// <summary>
    /// Sets the Type of this Weapon (Meele,Ranged)
    /// </summary>
    public override void setType()
    {
        lastShot = sideRecoil;
        Type = "Ranged";
    }


    /**
     * Method for shooting bullets as well as the recoil calculation and camera movement
     */
    public void Shoot()
    {
        
        particleSystem = fpsCam.gameObject.transform.GetComponentInChildren<ParticleSystem>();
        var ShapeModule = particleSystem.shape;

        fpsCam.gameObject.GetComponentInParent<CameraControle>().AddRecoil(upRecoil/5f,  calculatRecoil(sideRecoil)/5f);


        fpsCam.gameObject.GetComponentInParent<CameraControle>().ResetTime = resetTime;


        if (!shotgun)
        {
                
            particleSystem.startSpeed = projectileSpeed;
            particleSystem.Emit(1);
                
            
        }
        else
        {
            ShapeModule.enabled = true;
            particleSystem.startSpeed = 200f; //Gute Weite für Shotgun
            particleSystem.Emit(numberOfBullets);
            ShapeModule.enabled = false;
        }
        

    }



    /**
     * Method for automatic Reload. This Method Starts the reload Courutine and resets the current Ammount of Ammunition.
     */
    public IEnumerator Reload()
    {
        Debug.Log("Reload");
        
        yield return new WaitForSeconds(reloadSpeed);
        
        CurrentAmmo = ammo;

    }



    /**
     * Method for aiming down sight. It gradually zooms the camera to a certain level.
     */
    public void Ads(Camera fpsCamera, float targetFoV)
    {
       
        if (fpsCam.fieldOfView > targetFoV / zoom)
        {
            fpsCam.fieldOfView = Mathf.Lerp(fpsCam.fieldOfView, targetFoV / zoom, aDSTime);
        }
        
    }



    /**
     * Back from aiming down sight, one step a call; WeaponSlot calls it every frame while not aiming.
     */
    public void resetCam(float targetFoV)
    {
        fpsCam.fieldOfView = Mathf.Lerp(fpsCam.fieldOfView, targetFoV, aDSTime);
    }

    /**
     * Calculates the sideways recoil
     */
    private float calculatRecoil(float sideRecoil)
    {

        float recoil;
        
        recoil = Random.Range(lastShot, lastShot + sideRecoil);
        
        
        lastShot = recoil / 3;
        return recoil;
    }

}
