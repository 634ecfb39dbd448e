/*
 * Spins loadingIcon about its z axis at rotationSpeed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class RotateLoadingIcon : MonoBehaviour
{
    public float rotationSpeed = 50f;
    public GameObject loadingIcon;
    void Update()
    {
        loadingIcon.transform.Rotate(Vector3.back * rotationSpeed * Time.deltaTime);
    }
}
