/*
 * On start, puts fixed sprites into the Image components of the object's first two children;
 * weaponImages needs at least six entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class Images : MonoBehaviour
{
    public Sprite[] weaponImages;
    private GameObject weapon1;
    private GameObject weapon2;

    private void Start()
    {
        weapon1 = transform.GetChild(0).gameObject;
        weapon2 = transform.GetChild(1).gameObject;

        weapon1.GetComponent<Image>().sprite = weaponImages[5];
        weapon2.GetComponent<Image>().sprite = weaponImages[0];
    }
}
