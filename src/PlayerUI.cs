/*
 * Per-player HUD that reads its values from other components and from Photon rather than holding
 * state of its own. Awake fills in the local player's nickname and the round timer. Start sizes
 * the health bar from the owning player's "PlayerHP" property, and Update then refreshes health,
 * both ammo texts and the timer every frame. Ammo is read from the WeaponSlot found under this
 * object's parent, and the ammo texts go blank whenever the held weapon is not a RangedWeapon.
 */
using UnityEngine.UI;
using UnityEngine;
using Photon.Pun;

public class PlayerUI : MonoBehaviour
{

    public GameObject Scoreboard;
    [Tooltip("Text um den Namen des Spielers anzeigen zu können.")]
    [SerializeField] private Text playerNameText;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerCharImage;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private ProgressBar healthPointsBar;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Text healthPointsText;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private ProgressBar shieldPointsBar;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Text shieldPointsText;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image abilitieEinsImage;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private ProgressBar abilitieEinsBar;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image abilitieZweiImage;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private ProgressBar abilitieZweiBar;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image abilitieDreiImage;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private ProgressBar abilitieDreiBar;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image abilitieVierImage;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private ProgressBar abilitieVierBar;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Text magazinMunitionText;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Text gesamtMunitionText;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerWaffe1Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerWaffe2Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerWaffe3Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerTeamMember1Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerTeamMember2Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerTeamMember3Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerTeamMember4Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image playerTeamMember5Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image enemyTeamMember1Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image enemyTeamMember2Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image enemyTeamMember3Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image enemyTeamMember4Image;
    [Tooltip("Bild um das Bild des Charackters anzeigen zu können.")]
    [SerializeField] private Image enemyTeamMember5Image;
    [Tooltip("Text um den Namen des Spielers anzeigen zu können.")]
    [SerializeField] private Text gameTimeText;

    /// <summary>
    /// Runs before Start, so the name and timer are filled in before the first frame; Timer needs a
    /// RoundManager already in the scene at this point.
    /// </summary>
    void Awake()
    {
        Spielername();
        Timer();   
    }

    void Start()
    {
        // HealthStartup runs before the first Health call, so the slider's maxValue matches full
        // health; Update then only moves the value.
        HealthStartup();
        MagazinAmmo();
        TotalAmmo();
    }

    // Update is called once per frame
    void Update()
    {
        // Values are polled every frame, so a change made elsewhere shows up within one frame.
        Health();
        MagazinAmmo();
        TotalAmmo();
        Timer();
        
    }

    private void Spielername()
    {
        // The name comes from the local client's player, whereas health is read for the player
        // that owns the parent PhotonView.
        playerNameText.text = PhotonNetwork.LocalPlayer.NickName;
    }

    private void Spielerbild()
    {
    }

    private void HealthStartup()
    {
        // Finds the PhotonView on this object or an ancestor, looks up its owner by actor number
        // and unboxes "PlayerHP". The cast needs the property stored as a float, since a boxed int
        // would throw InvalidCastException.
        healthPointsBar.setMaxBar((float)PhotonNetwork.CurrentRoom.GetPlayer(gameObject.GetComponentInParent<PhotonView>().OwnerActorNr).CustomProperties["PlayerHP"]);
    }

    private void Health()
    {
        // setBar only moves the value, which the Slider clamps to the maxValue set at startup,
        // while the text shows the raw number.
        healthPointsBar.setBar((float)PhotonNetwork.CurrentRoom.GetPlayer(gameObject.GetComponentInParent<PhotonView>().OwnerActorNr).CustomProperties["PlayerHP"]);
        healthPointsText.text = PhotonNetwork.CurrentRoom.GetPlayer(gameObject.GetComponentInParent<PhotonView>().OwnerActorNr).CustomProperties["PlayerHP"].ToString();
    }

    private void ShieldStartup()
    {
    }

    private void Shield()
    {
    }


    private void FaehigkeitEinsStartup()
    {
    }

    private void FaehigkeitEins()
    {
    }

    private void FaehigkeitZweiStartup()
    {
    }

    private void FaehigkeitZwei()
    {
    }

    private void FaehigkeitDreiStartup()
    {
    }

    private void FaehigkeitDrei()
    {
    }

    private void FaehigkeitVierStartup()
    {
    }

    private void FaehigkeitVier()
    {
    }

    private void MagazinAmmo()
    {
        // The catch takes any exception, so a missing slot, a null weapon and a melee weapon all
        // end the same way.
        try
        {
            // Looks the slot up under the parent on every call; if none is found, the next lines
            // throw and the catch blanks the text.
            WeaponSlot weaponSlotVonPlayer = gameObject.transform.parent.gameObject.GetComponentInChildren<WeaponSlot>();
            // as gives null for a non-ranged weapon, so reading CurrentAmmo then throws
            // NullReferenceException and lands in the catch.
            RangedWeapon waffe = weaponSlotVonPlayer.Weapon as RangedWeapon;
            
            // Both branches show CurrentAmmo of the slot's weapon; the disabled case only repeats
            // the lookup.
            if(weaponSlotVonPlayer.enabled == true)
            {
                magazinMunitionText.text = waffe.CurrentAmmo.ToString();
            }
            else
            {
                RangedWeapon waffe2 = gameObject.transform.parent.gameObject.GetComponentInChildren<WeaponSlot>().Weapon as RangedWeapon;
                magazinMunitionText.text = waffe2.CurrentAmmo.ToString();
            }
            
        }
        catch
        {
            magazinMunitionText.text = "";   //no ranged weapon in hand
        }
    }

    /// <summary>
    /// Same lookup and fallback as MagazinAmmo, but it shows the ammo field, the value
    /// RangedWeapon.Reload refills CurrentAmmo to, so the two texts read as current and refill
    /// amounts.
    /// </summary>
    private void TotalAmmo()
    {
        try
        {
            WeaponSlot weaponSlotVonPlayer = gameObject.transform.parent.gameObject.GetComponentInChildren<WeaponSlot>();
            RangedWeapon waffe = weaponSlotVonPlayer.Weapon as RangedWeapon;
            
            if (weaponSlotVonPlayer.enabled == true)
            {
                gesamtMunitionText.text = waffe.ammo.ToString();
            }
            else
            {
                RangedWeapon waffe2 = gameObject.transform.parent.gameObject.GetComponentInChildren<WeaponSlot>().Weapon as RangedWeapon;
                gesamtMunitionText.text = waffe2.ammo.ToString();
            }
        }
        catch
        {
            gesamtMunitionText.text = "";   //no ranged weapon in hand
        }
    }

    private void Waffe1()
    {
    }

    private void Waffe2()
    {
    }

    private void Waffe3()
    {
    }

    private void TeamMember1()
    {
    }

    private void TeamMember2()
    {
    }

    private void TeamMember3()
    {
    }

    private void TeamMember4()
    {
    }

    private void TeamMember5()
    {
    }

    private void EnemyMember1()
    {
    }

    private void EnemyMember2()
    {
    }

    private void EnemyMember3()
    {
    }

    private void EnemyMember4()
    {
    }

    private void EnemyMember5()
    {
    }

    /// <summary>
    /// Called from Awake and from every Update; FindObjectOfType searches the scene on each call,
    /// and the line throws if no RoundManager exists.
    /// </summary>
    private void Timer()
    {
        // The round's time left, as RoundManager's countdown text shows it.
        gameTimeText.text = FindObjectOfType<RoundManager>().countdownText.text;
    }
}
