/*
 * Asset holding one shield's shop data, which ShieldButton copies into its fields and shows in the
 * shop.
 */
using UnityEngine;
[System.Serializable]
[CreateAssetMenu(fileName = "Shield Instance", menuName = "New Shield")]
public class ShieldInstance : ScriptableObject
{
    public string ShieldName;
    public float ShieldCapactiy;
    public float ShieldRechargeRate;
    public Sprite ShieldIcon;
    public int Cost;
    [Multiline(3)]
    public string ShieldDesc;
}
