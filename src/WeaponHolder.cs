using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the ability and weapon assets of the game; reached through the static weaponHolder.
/// </summary>
public class WeaponHolder : MonoBehaviour
{
    public static WeaponHolder weaponHolder;

    public List<Ability> Abilitys = new List<Ability>();
    public List<Weapon> weapons = new List<Weapon>();

    void Awake()
    {
        weaponHolder = this;
    }
}
