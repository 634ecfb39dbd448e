/*
 * Tracks a player's shield and health and mirrors both into bars and texts. Damage goes to the
 * shield while shieldActive is set and to health once it is cleared, and healing is capped at each
 * maximum. A maximum shield of 0 starts with the shield off, so from the start all damage goes to
 * health.
 */
using UnityEngine.UI;
using UnityEngine;

public class ShieldAndHealthScript : MonoBehaviour
{
    public ProgressBar healthPointsBar;
    public Text healthPointsText;
    public float maximumHealthPoints = 100f;
    public float currentHealthPoints;
    public ProgressBar shieldPointsBar;
    public Text shieldPointsText;
    public float maximumShieldPoints = 100f;
    public float currentShieldPoints;
    public bool shieldActive;

    // Start is called before the first frame update
    void Start()
    {
        currentHealthPoints = maximumHealthPoints;
        // setMaxBar sizes the slider to the maximum, so later setBar values map onto that range.
        healthPointsBar.setMaxBar(maximumHealthPoints);
        healthPointsText.text = "" + maximumHealthPoints;

        if (maximumShieldPoints == 0)
        {
            shieldActive = false;
        }
        else
        {
            shieldActive = true;
        }

        currentShieldPoints = maximumShieldPoints;
        shieldPointsBar.setMaxBar(maximumShieldPoints);
        shieldPointsText.text = "" + maximumShieldPoints;
    }

    // Update is called once per frame
    void Update()
    {
    }

    // Decrease shield and health points (called by enemy attack function)

    public void TakeDamage(float damagePoints)
    {
        // With shield 30 and damage 50, 30 - 50 <= 0, so the shield drops to 0 and turns off; the
        // extra 20 is not passed on to health. Damage exactly equal to the shield also lands here.
        if (currentShieldPoints - damagePoints <= 0 && shieldActive) /* Shield is eliminated completely */
        {
            currentShieldPoints = 0;
            shieldPointsBar.setBar(currentShieldPoints);
            shieldPointsText.text = "" + currentShieldPoints;
            shieldActive = false;
        }
        else if (currentShieldPoints - damagePoints >= 0 && shieldActive) /* Shield gets damaged only */
        {
            // Reached only with the shield still on and larger than the damage, e.g. 80 shield and
            // 20 damage leaves 60.
            currentShieldPoints -= damagePoints;
            shieldPointsBar.setBar(currentShieldPoints);
            shieldPointsText.text = "" + currentShieldPoints;
        }
        else if (currentHealthPoints - damagePoints <= 0 && !shieldActive) /* Health gets eliminated and player dies */
        {
            // With the shield off, health at or below the damage is set to 0, and further damage
            // keeps it at 0.
            currentHealthPoints = 0;
            healthPointsBar.setBar(currentHealthPoints);
            healthPointsText.text = "" + currentHealthPoints;
        }
        else /* Health gets damaged only */
        {
            currentHealthPoints -= damagePoints;
            healthPointsBar.setBar(currentHealthPoints);
            healthPointsText.text = "" + currentHealthPoints;
        }
    }

    // Heal only through abilities and Green Beam
    public void HealDamage(float healPoints)
    {
        if (currentHealthPoints + healPoints > maximumHealthPoints)
        {
            currentHealthPoints = maximumHealthPoints;
            healthPointsBar.setBar(currentHealthPoints);
            healthPointsText.text = "" + currentHealthPoints;
        }
        else
        {
            currentHealthPoints += healPoints;
            healthPointsBar.setBar(currentHealthPoints);
            healthPointsText.text = "" + currentHealthPoints;
        }
    }

    /// <summary>
    /// Caps at maximumShieldPoints, e.g. 90 + 20 becomes 100. shieldActive is left as it is, so
    /// this call does not change where TakeDamage sends damage.
    /// </summary>
    private void HealShieldDamage(int shieldHeal)
    {
        if (currentShieldPoints + shieldHeal > maximumShieldPoints)
        {
            currentShieldPoints = maximumShieldPoints;
            shieldPointsBar.setBar(currentShieldPoints);
            shieldPointsText.text = "" + currentShieldPoints;
        }
        else
        {
            currentShieldPoints += shieldHeal;
            shieldPointsBar.setBar(currentShieldPoints);
            shieldPointsText.text = "" + currentShieldPoints;
        }
    }


}
