/*
 * Stores the player's station boost, missile and credit counts as public fields, with no behaviour
 * of its own.
 */
using UnityEngine;

public class PlayerStationInventory : MonoBehaviour {

    public int ShieldBoostAmount;
    public int FuelBoostAmount;
    public int CoolantBoostAmount;
    public int MissileAmount;
    public int PlayerCredits;

    void Start() {
        
    }

    
    void Update() {
        
    }
}
