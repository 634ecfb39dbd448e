/*
 * Drives the health bar from the keyboard: K deals 20 damage and L heals 20. currentHealthPoints
 * is kept between 0 and maximumHealthPoints, and after each change it is mirrored into both the
 * ProgressBar and the Text.
 */
using UnityEngine.UI;
using UnityEngine;

public class HealthTest : MonoBehaviour
{
    public ProgressBar healthPointsBar;
    public Text healthPointsText;
    public int maximumHealthPoints = 100;
    public int currentHealthPoints;

    // Start is called before the first frame update
    void Start()
    {
        currentHealthPoints = maximumHealthPoints;
        healthPointsBar.setBar(maximumHealthPoints);
        healthPointsText.text = "" + maximumHealthPoints;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            TakeDamage(20);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            HealDamage(20);
        }
    }

    /// <summary>
    /// Clamps at zero: from 10 health, 20 damage gives -10, which takes the first branch and sets
    /// 0; landing exactly on 0 takes it too.
    /// </summary>
    private void TakeDamage(int damagePoints)
    {
        if (currentHealthPoints - damagePoints <= 0)
        {
            currentHealthPoints = 0;
            healthPointsBar.setBar(currentHealthPoints);
            healthPointsText.text = "" + currentHealthPoints;
        }
        else
        {
            currentHealthPoints -= damagePoints;
            healthPointsBar.setBar(currentHealthPoints);
            healthPointsText.text = "" + currentHealthPoints;
        }
    }

    /// <summary>
    /// Clamps at the maximum: from 90 health, healing 20 gives 110 &gt; 100, so health is set to
    /// 100 rather than 110.
    /// </summary>
    private void HealDamage(int healPoints)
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
}
