using UnityEngine.UI;
using UnityEngine;

public class ShieldTest : MonoBehaviour
{
    public ProgressBar shieldPointsBar;
    public Text shieldPointsText;
    public int maximumShieldPoints = 100;
    public int currentShieldPoints;

    // Start is called before the first frame update
    void Start()
    {
        currentShieldPoints = maximumShieldPoints;
        // Only the value is set here; the Slider's maxValue stays as configured in the scene.
        shieldPointsBar.setBar(maximumShieldPoints);
        shieldPointsText.text = "" + maximumShieldPoints;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            TakeShieldDamage(20);
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            HealShieldDamage(20);
        }
    }

    /// <summary>
    /// From 15 shield, 20 damage gives -5, so the first branch sets 0 instead of a negative value.
    /// </summary>
    private void TakeShieldDamage(int shieldDamage)
    {
        if (currentShieldPoints - shieldDamage <= 0)
        {
            currentShieldPoints = 0;
            shieldPointsBar.setBar(currentShieldPoints);
            shieldPointsText.text = "" + currentShieldPoints;
        }
        else
        {
            currentShieldPoints -= shieldDamage;
            shieldPointsBar.setBar(currentShieldPoints);
            shieldPointsText.text = "" + currentShieldPoints;
        }
    }

    /// <summary>
    /// From 95 shield, healing 20 gives 115 &gt; 100, so the value is capped at 100.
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
