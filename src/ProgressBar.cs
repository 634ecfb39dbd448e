/*
 * Wraps a UI Slider: setMaxBar sets its maxValue and fills it, while setBar moves only the value.
 */
using UnityEngine.UI;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public Slider progressBar;

    public void setMaxBar(float amount)
    {
        progressBar.maxValue = amount;
        progressBar.value = amount;
    }

    public void setBar(float amount)
    {
        progressBar.value = amount;
    }
}
