/*
 * Keeps the player's ship, inventory, mission and weapon stats in a ScriptableObject asset so they
 * outlive any one scene. DefaultStats writes new-game values. ReSyncReferences caches components
 * from the Player object, and UpdatePlayerStats then copies live shield, hull, boost, credit and
 * fuel values from those components into the asset's fields. Call ReSyncReferences after Player is
 * assigned and before UpdatePlayerStats, or the cached components stay null and the non-respawn
 * branch of UpdatePlayerStats copies nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Player Manager", menuName = "Player Manager")]
public class PlayerManager : ScriptableObject
{
    /// <summary>
    /// Cached by ReSyncReferences. Each is null until then, or when Player lacks that component,
    /// and UpdatePlayerStats skips any that are null.
    /// </summary>
    private PlayerHealth PlayerHealthControl;
    private InventoryController InventoryControl;
    private PlayerWeaponController PlayerWeaponControl;
    private UpgradeBayController UpgradeBayControl;
    private PlayerWarpFuel PlayerFuelControl;
    private PlayerMissileFiringController PlayerMissileControl;

    /// <summary>
    /// Must be assigned before ReSyncReferences, which calls GetComponent on it.
    /// </summary>
    public GameObject Player;

    [Header("Player Ship/Inventory Stats")]
    [Space(10)]
    public int CurrentSelectedShipPlace;
    public float CurrentFuelAmount;
    [HideInInspector]
    public int OreAmount;
    public int CurrentCredits;

    public float CurrentShieldModuleBoostValue;

    public int CurrentShieldBoostsInInventory = 2;
    public int MaxAmountOfShieldBoostsToCarry = 5;

    public int CurrentFuelBoostsInInventory = 2;
    public int MaxAmountOfFuelBoostsToCarry = 5;

    public int CurrentCoolantBoostsInInventory = 2;
    public int MaxAmountOfCoolantBoostsToCarry = 5;

    public int CurrentMissilesInInventory = 10;
    public int CurrentMaxMissilesToCarry = 50;

    [Space(20)]
    [Header("Player Ship Loadout")]
    [Space(10)]
    [Header("Weapon Stats")]
    [Space(10)]
    public float CurrentEnergyROF = 0.1f;
    public float CurrentCannonROF = 0.1f;

    public float CurrentEnergyDamage = 1;
    public float CurrentCannonDamage = 1;
    public float CurrentMissileCapacity = 10;
    public float CurrentMissileModuleCapacityMax = 50;

    [Space(10)]
    [Header("Defensive Stats")]
    [Space(10)]
    public float CurrentShieldCapacity = 50;
    public float CurrentShieldModuleCapacityMax = 50;

    public float CurrentHullCapacity = 50;
    public float CurrentHullModuleCapacityMax = 50;

    [Space(10)]
    [Header("Engine Stats")]
    [Space(10)]
    public float CurrentEngineCapacity = 50;
    public float CurrentEngineModuleCapacityMax = 50;

    public int CurrentOpenMission;
    public int LastFinishedLevel;
    public List<string> CurrentObjectives = new List<string>();


    [Space(20)]
    [Header("Game Info")]
    [Space(10)]
    public bool NewGameStats = true;
    public bool Respawned;


    public void DefaultStats()
    {
        // Setting the flag here makes the reset below run on every call; it is cleared again at
        // the end of the block.
        NewGameStats = true;

        if (NewGameStats)
        {
            LastFinishedLevel = 0;

            CurrentEnergyDamage = 1;
            CurrentEnergyROF = 0.1f;

            CurrentCannonDamage = 1;
            CurrentCannonROF = 0.1f;

            CurrentShieldModuleCapacityMax = 50;
            CurrentHullModuleCapacityMax = 50;
            CurrentEngineModuleCapacityMax = 100;

            // Fuel is reset to 100, the same refill UpdatePlayerStats gives after a respawn.
            CurrentFuelAmount = 100;

            // Shield, hull and engine current capacities are not touched here; only the module
            // maxima are set.
            CurrentShieldBoostsInInventory = 2;
            MaxAmountOfShieldBoostsToCarry = 5;

            CurrentFuelBoostsInInventory = 2;
            MaxAmountOfFuelBoostsToCarry = 5;

            CurrentCoolantBoostsInInventory = 2;
            MaxAmountOfCoolantBoostsToCarry = 5;

            CurrentMissilesInInventory = 10;
            CurrentMaxMissilesToCarry = 50;

            CurrentCredits = 0;
            CurrentOpenMission = 0;
            CurrentSelectedShipPlace = 0;

            NewGameStats = false;
        }
    }

    public void ReSyncReferences()
    {
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        InventoryControl = Player.GetComponent<InventoryController>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
        PlayerMissileControl = Player.GetComponent<PlayerMissileFiringController>();
    }

    public void UpdatePlayerStats()
    {
        // After a respawn the live components are not read. Fuel goes back to 100, all three boost
        // counts to 0 and missiles to 10, while credits and the shield and hull values keep what
        // was last stored.
        if (Respawned)
        {
            CurrentFuelAmount = 100;
            CurrentShieldBoostsInInventory = 0;
            CurrentFuelBoostsInInventory = 0;
            CurrentCoolantBoostsInInventory = 0;
            CurrentMissilesInInventory = 10;
        }
        else
        {
            // Copies the current in-game values so they carry over to the next scene; each block
            // is skipped when its component was not found.
            if (PlayerHealthControl != null)
            {
                CurrentShieldCapacity = PlayerHealthControl.ShieldHealthValue;
                CurrentHullCapacity = PlayerHealthControl.HullHealthValue;
            }

            if (InventoryControl != null)
            {
                CurrentShieldBoostsInInventory = InventoryControl.ShieldBoostAmount;
                CurrentFuelBoostsInInventory = InventoryControl.FuelBoostAmount;
                CurrentCoolantBoostsInInventory = InventoryControl.CoolantBoostAmount;

                CurrentCredits = InventoryControl.PlayerCredits;
            }

            if (PlayerWeaponControl != null)
            {

            }

            if (PlayerFuelControl != null)
            {
                CurrentFuelAmount = PlayerFuelControl.FuelValue;
            }

            if (PlayerMissileControl != null)
            {

            }
        }
        // Respawned is cleared after one update, so the next call reads live values again.
        if (Respawned)
        {
            Respawned = false;
        }
    }
}
