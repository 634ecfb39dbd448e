/*
 * Spins its object about the z axis once per network tick and shows the frame id in a TextMesh. It
 * registers for post-simulate callbacks in Awake and unregisters in OnDestroy.
 */
using Photon.Pun;
using Photon.Pun.Simple;
using UnityEngine;


public class TickMover : MonoBehaviour, IOnPostSimulate
{
    private Vector3 rotationPerTick;
    private TextMesh tickText;
    void Awake()
    {
        NetMasterCallbacks.RegisterCallbackInterfaces(this, true, false);


        // Example: fixedDeltaTime 0.02 and sendEveryXTick 3 give 360 × 0.06 = 21.6 degrees per
        // tick.
        rotationPerTick = new Vector3(0f, 0f, 360f * (Time.fixedDeltaTime * TickEngineSettings.sendEveryXTick));
        tickText = GetComponentInChildren<TextMesh>();
        if (!tickText)
        {
            tickText = GetComponentInParent<TextMesh>();
        }
        if (tickText)
        {
            tickText.text = "";
        }
    }

    void OnDestroy()
    {
        NetMasterCallbacks.RegisterCallbackInterfaces(this, false, true);
    }

    public void OnPostSimulate(int frameId, int subFrameId, bool isNetTick)
    {
        // Sub-ticks are skipped so the turn matches the tick interval used above.
        if (!isNetTick) return;

        transform.eulerAngles -= rotationPerTick;

        if (tickText)
        {
            tickText.text = frameId.ToString();
        }
    }
}
