/*
 * Holds a list of cameras and a list of names behind settable properties, with no logic of its
 * own; both start as empty lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathCameraNameList : MonoBehaviour
{
    private List<Camera> cameras = new List<Camera>();
    public List<Camera> Cameras
    {
        get
        {
            return cameras;
        }
        set
        {
            cameras = value;
        }
    }
    private List<string> names = new List<string>();

    public List<string> Names
    {
         get
        {
            return names;
        }
        set
        {
            names = value;
        }
    }
}
