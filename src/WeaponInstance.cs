/*
 * Asset describing one weapon for a shop or loadout: its name, stats, icon, price and text, with a
 * Type category and a separate variant enum for energy weapons and for cannon weapons.
 */
using UnityEngine;
[System.Serializable]
[CreateAssetMenu(fileName = "Weapon Instance", menuName = "New Weapon")]
public class WeaponInstance : ScriptableObject
{
    public string WeaponName;

    public Type WeaponType;
    public EnergyWeapon EnergyWeaponType;
    public CannonWeapon CannonWeaponType;

    public float WeaponROF;
    public float WeaponDamage;
    public Sprite WeaponIcon;
    public int Cost;
    [Multiline(3)]
    public string WeaponDesc;

    public enum Type { Energy, Cannon };
    public enum EnergyWeapon { Plasma, Beam };
    public enum CannonWeapon { Cannon, ShotGun }
}
