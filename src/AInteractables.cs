/*
 * Abstract base for objects a player can use: subclasses decide whether the object is in focus and
 * what using it does, with a range, a layer mask and a settable TimeOnUse value kept here.
 */
using UnityEngine;

public abstract class AInteractables : MonoBehaviour
{   

    [Tooltip("Range at which Object can be used")]
    public float interactionRange = 3f;


    public LayerMask interactableMask;

    private float timeOnUse = 0f;
    public float TimeOnUse
    {
        get
        {
            return timeOnUse;
        }
        set
        {
            timeOnUse = value;
        }
    }

    //check if obejct is in fov of player
    public abstract bool focusObject();


    public abstract void interact();

}
