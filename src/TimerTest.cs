using UnityEngine.UI;
using UnityEngine;

public class TimerTest : MonoBehaviour
{
    public float timeRemaining = 600;
    public bool timeIsRunning;
    public Text timerText;

    void DisplayTime(float timeToDisplay) /* Only added the +1, so the time is not showing 0 seconds at the end */
    {
        timeToDisplay += 1;

        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);

        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    // Start is called before the first frame update
    void Start()
    {
        timeIsRunning = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (timeRemaining > 0)
        {
            timeRemaining -= Time.deltaTime;
            DisplayTime(timeRemaining);
        }
        else
        {
            Debug.Log("Time has run out!");
            timeRemaining = 0;
            timeIsRunning = false;
        }
    }
}
