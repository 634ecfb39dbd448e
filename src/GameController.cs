/*
 * Holds the single scene-wide instance that other scripts read through GameController.instance. It
 * keeps the round state, the planted flag, and tuning values for movement, gravity, planting,
 * defusing and enemy respawns. Awake keeps the first instance and destroys the whole GameObject of
 * any later one. It also stores a set of area-effect settings exposed through Data.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    [Header("Gameflow Attributes")]
    public bool planted = false;


    //World attributes
    [Header("World Attributes")]
    [Tooltip("Gravity Applied on Player (Earth = -9.81)")]
    public float gravity = -9.81f;

    //Player attributes
    [Header("Player Attributes")]
    [Tooltip("Generel Movingspeed")]
    public float playerSpeed = 12f;
    [Tooltip("The Multiplier for Sprinting")]
    public float sprintMultiplie = 1f;
    public float jumpHeight = 3f;
    [Tooltip("Time it takes to Plant the Bomb in Seconds")]
    public float plantDuration = 2f;
    [Tooltip("Time it takes to Defuse")]
    public float defuseTime = 3f;

    //Testing attributes
    [Header("Testing Attributes")]
    [Tooltip("Time it takes between Death and Respawn (only Enemys)")]
    public float respawnTimer = 2f;

    [Header("Cursor")]
    public Texture2D cursor;

    /// <summary>
    /// Starts in Menu; the Update methods of Bomb, BombDefuse and EnvDmgScript act only in Round or
    /// PostRound.
    /// </summary>
    public GameState gameState = GameState.Menu;


    public enum GameState
    {
        Menu,
        Round,
        PostRound
    }

    public AOEDataC Data { get => data; set => data = value; }

    private AOEDataC data;

    /// <summary>
    /// Mirrors EnvDmgScript's damage, slow and time settings, plus Force.
    /// </summary>
    public struct AOEDataC
    {
        public float Force;
        public float ActiveTime;

        public bool Dmg;
        public float DamageTickRate;
        public float Damage;

        public bool Slow;
        public float SlowFactor;

        public AOEDataC(float force, float activeTime, bool dmg, float damageTickRate, float damage, bool slow, float slowFactor)
        {
            Force = force;
            ActiveTime = activeTime;
            Dmg = dmg;
            DamageTickRate = damageTickRate;
            Damage = damage;
            Slow = slow;
            SlowFactor = slowFactor;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            //Setzt aktuelle Instanz
            instance = this;
        }
        else if (instance != null)
        {
            // Removes the entire GameObject, not just this component.
            Destroy(this.gameObject);
        }
    }

    private void Update()
    {
    }
}
