/*
 * Scene component that keeps a serialized reference to the MasterManager asset.
 */
using UnityEngine;

public class SingletonReferences : MonoBehaviour
{
    [SerializeField]
    private MasterManager masterManager;
}
