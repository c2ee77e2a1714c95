/*
 * Holds one copy of the player's ship, inventory, loadout and progress stats that persists across
 * scene loads. Awake keeps the first instance as PlayerStats, destroys later duplicates and resets
 * the defaults. Start and ReSyncReferences find the current scene's health, inventory, weapon and
 * fuel components. UpdatePlayerStats then copies live values from those components, or, right
 * after a respawn, resets fuel, ore, boosts and missiles instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatsManager : MonoBehaviour
{
    /// <summary>
    /// Static handle to the instance that Awake keeps.
    /// </summary>
    public static PlayerStatsManager PlayerStats;
    private PlayerHealth PlayerHealthControl;
    private InventoryController InventoryControl;
    private PlayerWeaponController PlayerWeaponControl;
    private UpgradeBayController UpgradeBayControl;
    private PlayerWarpFuel PlayerFuelControl;

    [Header("Player Ship/Inventory Stats")]
    [Space(10)]
    public List<GameObject> PlayerShipPrefabsToSpawn = new List<GameObject>();
    public GameObject ShipToSpawn;
    public int CurrentSelectedShipPlace;
    public float CurrentFuelAmount;
    [HideInInspector]
    public int OreAmount;
    public int CurrentShieldBoostsInInventory,MaxAmountOfShieldBoostsToCarry,CurrentFuelBoostsInInventory,MaxAmountOfFuelBoostsToCarry,
    CurrentCoolantBoostsInInventory,MaxAmountOfCoolantBoostsToCarry,CurrentMissilesInInventory,CurrentMaxMissilesToCarry;
    public int CurrentCredits;

    [Space(20)]
    [Header("Player Ship Loadout")]
    [Space(10)]
    [Header("Weapon Stats")]
    [Space(10)]
    public float CurrentEnergyROF;
    public float CurrentCannonROF,CurrentEnergyDamage,CurrentCannonDamage,CurrentMissileCapacity,CurrentMissileModuleCapacityMax;

    [Space(10)]
    [Header("Defensive Stats")]
    [Space(10)]
    public float CurrentShieldCapacity;
    public float CurrentShieldModuleCapacityMax,CurrentShieldModuleBoostValue,CurrentHullCapacity,CurrentHullModuleCapacityMax;

    [Space(10)]
    [Header("Engine Stats")]
    [Space(10)]
    public float CurrentEngineCapacity;
    public float CurrentEngineModuleCapacityMax;
    [Space(20)]
    [Header("Game Info")]
    [Space(10)]
    public bool NewGameStats = true;
    public int CurrentOpenMission,LastFinishedLevel;
    public List<string> CurrentObjectives = new List<string>();
    public bool Respawned;

    void Awake()
    {
        if(PlayerStats == null)
        {
            PlayerStats = this;
        }
        else if(PlayerStats != this)
        {
            Destroy(gameObject);
        }
        // DontDestroyOnLoad and DefaultStats still run on a duplicate, but they affect only that
        // instance's own fields, not the kept one.
        DontDestroyOnLoad(gameObject);

        DefaultStats(); 
    }

    /// <summary>
    /// Because the flag is set just before the check, every call resets all the listed stats, and
    /// the flag ends false.
    /// </summary>
    public void DefaultStats()
    {
        NewGameStats = true;
        if(NewGameStats)
        {
            LastFinishedLevel = 0;
            CurrentEnergyDamage = 1;
            CurrentEnergyROF = 0.1f;
            CurrentCannonDamage = 1;
            CurrentCannonROF = 0.1f;
            CurrentShieldModuleCapacityMax = 100;
            CurrentHullModuleCapacityMax = 100;
            CurrentEngineModuleCapacityMax = 150f;
            CurrentFuelAmount = 100;
            OreAmount = 0;
            CurrentShieldBoostsInInventory = 2;
            MaxAmountOfShieldBoostsToCarry = 5;
            CurrentFuelBoostsInInventory = 2;
            MaxAmountOfFuelBoostsToCarry = 5;
            CurrentCoolantBoostsInInventory = 2;
            MaxAmountOfCoolantBoostsToCarry = 5;
            // Ten missiles carried against a carry limit of 50.
            CurrentMissilesInInventory = 10;
            CurrentMaxMissilesToCarry = 50;
            CurrentCredits = 0;
            CurrentOpenMission = 0;
            CurrentSelectedShipPlace = 0;
            NewGameStats = false;
        }
    }

    /// <summary>
    /// FindObjectOfType returns the first match or null; the null checks in UpdatePlayerStats allow
    /// for missing ones.
    /// </summary>
    void Start()
    {
        PlayerHealthControl = FindObjectOfType<PlayerHealth>();
        InventoryControl = FindObjectOfType<InventoryController>();
        PlayerWeaponControl = FindObjectOfType<PlayerWeaponController>();
        PlayerFuelControl = FindObjectOfType<PlayerWarpFuel>();
        Respawned = false;
    }

    /// <summary>
    /// References found in Start belong to the scene that was loaded at that time; this refreshes
    /// them for the current scene, and should run before UpdatePlayerStats.
    /// </summary>
    public void ReSyncReferences()
    {
        PlayerHealthControl = FindObjectOfType<PlayerHealth>();
        InventoryControl = FindObjectOfType<InventoryController>();
        PlayerWeaponControl = FindObjectOfType<PlayerWeaponController>();
        PlayerFuelControl = FindObjectOfType<PlayerWarpFuel>();
    }

    public void UpdatePlayerStats()
    {
        // A respawn sets fuel to 100, ore to 0, missiles to 10 and all boosts to 0, instead of
        // reading the live components.
        if(Respawned)
        {
            CurrentFuelAmount = 100;
            OreAmount = 0;
            CurrentShieldBoostsInInventory = 0;
            CurrentFuelBoostsInInventory = 0;
            CurrentCoolantBoostsInInventory = 0;
            CurrentMissilesInInventory = 10;
        }
        else
        {
            // A component that was not found is skipped, so its stored value stays from the last
            // update.
            if(PlayerHealthControl != null)
            {
                CurrentShieldCapacity = PlayerHealthControl.ShieldHealthValue;
                CurrentHullCapacity = PlayerHealthControl.HullHealthValue;
            }
            if(InventoryControl != null)
            {
                CurrentShieldBoostsInInventory = InventoryControl.ShieldBoostAmount;
                CurrentFuelBoostsInInventory = InventoryControl.FuelBoostAmount;
                CurrentCoolantBoostsInInventory = InventoryControl.CoolantBoostAmount;
                CurrentCredits = InventoryControl.PlayerCredits;
            }
            if(PlayerFuelControl != null)
            {
                CurrentFuelAmount = PlayerFuelControl.FuelValue;
            }
        }
        // Cleared after one use, so only the first update after a respawn applies the reset.
        if(Respawned)
        {
            Respawned = false;
        }
    }
}
