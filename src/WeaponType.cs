/*
 * Asset describing one weapon by slot and model. Type names the slot as primary, secondary or
 * tertiary, Weapon names the model, and the other fields give rate of fire, damage, icon, price
 * and description.
 */
using UnityEngine;
[System.Serializable]
[CreateAssetMenu(fileName = "Weapon Type", menuName = "New Weapon Type")]
public class WeaponType : ScriptableObject
{
    public string WeaponName;
    
    public Type WeaponTypeObject;
    public Weapon WeaponTypeName;

    public float WeaponROF;
    public float WeaponDamage;
    public Sprite WeaponIcon;
    public int Cost;
    public int TertiaryWeaponCapacity;
    [Multiline(3)]
    public string WeaponDesc;

    public enum Type { Primary, Secondary, Tertiary };
    public enum Weapon { PlasmaBolt, ParticleBlaster, PlasmaCutter, IonLaser, Vulcan, Ripper, ThermalCannon, RailGun, StandardMissile, StasisMissile, ThermalMissile, HeavyMissile }
}
