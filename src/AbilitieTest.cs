/*
 * Drives one ability bar from the keyboard: each press of N adds one point, capped at
 * maximumAbilitieOnePoints, and each press of M empties it. Every change is pushed straight to the
 * ProgressBar.
 */
using UnityEngine.UI;
using UnityEngine;

public class AbilitieTest : MonoBehaviour
{
    public ProgressBar abilitieOneBar;
    public int maximumAbilitieOnePoints = 3;
    public int currentAbilitieOnePoints;

    // Start is called before the first frame update
    void Start()
    {
        currentAbilitieOnePoints = maximumAbilitieOnePoints;
        // Only the slider value is set here; its maxValue stays as configured on the Slider.
        abilitieOneBar.setBar(maximumAbilitieOnePoints);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            AbilitieOneUp(1);
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            AbilitieOneUsed();
        }
    }

    /// <summary>
    /// Caps at the maximum: with max 3 and current 3, adding 1 gives 4 &gt; 3, so the points stay
    /// at 3.
    /// </summary>
    private void AbilitieOneUp(int abilitiesPointsUp)
    {
        if (currentAbilitieOnePoints + abilitiesPointsUp > maximumAbilitieOnePoints)
        {
            currentAbilitieOnePoints = maximumAbilitieOnePoints;
            abilitieOneBar.setBar(currentAbilitieOnePoints);
        }
        else
        {
            currentAbilitieOnePoints += abilitiesPointsUp;
            abilitieOneBar.setBar(currentAbilitieOnePoints);
        }
    }

    private void AbilitieOneUsed()
    {
        currentAbilitieOnePoints = 0;
        abilitieOneBar.setBar(currentAbilitieOnePoints);
    }
}
