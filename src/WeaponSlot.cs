/*
 * Drives one weapon slot of a networked player. Start reads the weapon name from the owner's room
 * properties, looks it up in WeaponHolder's list, and fills a ranged weapon's ammo and camera.
 * Update acts only on the owner's client during Round or PostRound. There a swap key activates
 * weapon_2 and deactivates this slot; otherwise input drives ranged firing and reloading, or melee
 * attacks. The reloading and bursting flags keep the Reload and Burst coroutines from overlapping
 * with each other or with normal fire.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;

/// <summary>
/// The player's weapon in hand. Each of the two slots holds the weapon named by the owner's
/// "PrimaryWeapon" or "SecondaryWeapon" property; the slot in hand is the active one, and keys 1
/// and 2 swap them. enabled is left to Bomb, BombDefuse and IngameSettings, which freeze it.
/// </summary>
public class WeaponSlot : MonoBehaviourPunCallbacks
{
    [Tooltip("The other slot of this player")]
    public WeaponSlot weapon_2;

    [Tooltip("True on the primary slot, false on the secondary")]
    public bool primary = true;

    [Tooltip("The player's camera object")]
    public GameObject fpsCamera;

    /// <summary>
    /// This stays null when no asset matches the name, and Update then does nothing.
    /// </summary>
    private Weapon weapon;
    private bool reloading;
    private bool bursting;

    public Weapon Weapon
    {
        get { return weapon; }
    }

    void Start()
    {
        int owner = photonView.OwnerActorNr;
        string weaponName = (string)PhotonNetwork.CurrentRoom.GetPlayer(owner).CustomProperties[primary ? "PrimaryWeapon" : "SecondaryWeapon"];
        weapon = WeaponHolder.weaponHolder.weapons.Find(w => w.name == weaponName);
        if (weapon == null)
        {
            return;
        }
        weapon.setType();
        RangedWeapon ranged = weapon as RangedWeapon;
        if (ranged != null)
        {
            ranged.FpsCam = fpsCamera.GetComponent<Camera>();
            // Each slot starts with a full magazine.
            ranged.CurrentAmmo = ranged.ammo;
            ranged.AbleToShoot = true;
        }
    }

    void Update()
    {
        // Only the owning client reads input. Copies on other clients stay idle.
        if (weapon == null || !photonView.IsMine)
        {
            return;
        }
        if (!(GameController.instance.gameState.Equals(GameController.GameState.Round)
            || GameController.instance.gameState.Equals(GameController.GameState.PostRound)))
        {
            return;
        }

        // Each slot listens only for the other slot's key, so pressing the key of the slot already
        // in hand does nothing.
        if ((primary && Input.GetKeyDown(KeyCode.Alpha2)) || (!primary && Input.GetKeyDown(KeyCode.Alpha1)))
        {
            // Deactivating stops a reload or burst under way; the slot must not stay locked by it.
            reloading = false;
            bursting = false;
            weapon.AbleToShoot = true;
            weapon_2.gameObject.SetActive(true);
            gameObject.SetActive(false);
            return;
        }

        RangedWeapon ranged = weapon as RangedWeapon;
        if (ranged != null)
        {
            UseRanged(ranged);
        }
        else
        {
            MeeleWeapon meele = (MeeleWeapon)weapon;
            // The attack timer runs down every frame, pressed or not.
            meele.TimeSinceLastAttack -= Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                meele.attack(fpsCamera);
            }
        }
    }

    private void UseRanged(RangedWeapon ranged)
    {
        // The base field of view comes from CameraControle. Ads zooms from it, and resetCam
        // returns to it.
        float fieldOfView = fpsCamera.GetComponentInParent<CameraControle>().fieldOfView;
        if (ranged.aimAble && Input.GetKey(KeyCode.Mouse1))
        {
            ranged.Ads(ranged.FpsCam, fieldOfView);
        }
        else
        {
            ranged.resetCam(fieldOfView);
        }

        if (reloading)
        {
            return;
        }
        // An empty magazine reloads by itself. The reloading check above keeps a second Reload
        // from starting.
        if (ranged.CurrentAmmo <= 0 || Input.GetKeyDown(KeyCode.R))
        {
            StartCoroutine(Reload(ranged));
            return;
        }
        // Reloading is checked before this gate, so R works even while firing is blocked.
        if (!ranged.AbleToShoot || bursting || Time.time < ranged.NextTimeToFire)
        {
            return;
        }

        if (ranged.firemode == RangedWeapon.Firemode.Automatic && Input.GetKey(KeyCode.Mouse0))
        {
            Fire(ranged);
        }
        else if (ranged.firemode == RangedWeapon.Firemode.Semi && Input.GetKeyDown(KeyCode.Mouse0))
        {
            Fire(ranged);
        }
        else if (ranged.firemode == RangedWeapon.Firemode.Burst && Input.GetKeyDown(KeyCode.Mouse0))
        {
            StartCoroutine(Burst(ranged));
        }
    }

    private void Fire(RangedWeapon ranged)
    {
        // A fireRate of 10 spaces shots 0.1 s apart.
        ranged.NextTimeToFire = Time.time + 1f / ranged.fireRate;
        ranged.Shoot();
        ranged.CurrentAmmo--;
    }

    // burstShots shots spread over burstTime, but never faster than fireRate allows.
    private IEnumerator Burst(RangedWeapon ranged)
    {
        bursting = true;
        // The burst ends early when the magazine empties.
        for (int i = 0; i < ranged.burstShots && ranged.CurrentAmmo > 0; i++)
        {
            Fire(ranged);
            // With burstShots 3, burstTime 0.3 and fireRate 5, the wait is Max(0.1, 0.2) = 0.2 s.
            yield return new WaitForSeconds(Mathf.Max(ranged.burstTime / ranged.burstShots, 1f / ranged.fireRate));
        }
        bursting = false;
    }

    private IEnumerator Reload(RangedWeapon ranged)
    {
        reloading = true;
        ranged.AbleToShoot = false;
        // Control returns here only after the weapon's own reload coroutine finishes.
        yield return StartCoroutine(ranged.Reload());
        ranged.AbleToShoot = true;
        reloading = false;
    }
}
