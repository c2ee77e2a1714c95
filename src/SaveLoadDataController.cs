using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Reads and writes the player's items, credits, last finished level and ship stats as JSON in
/// PlayerData.json under Application.persistentDataPath (GameData keeps its binary save in PlayerData.dat).
/// </summary>
public class SaveLoadDataController : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake runs, because GetPlayerRefs reads its components there.
    /// </summary>
    public GameObject Player;

    private ShipMovement PlayerControl;
    private InventoryController PlayerInventoryControl;
    private PlayerHealth PlayerHealthControl;
    private PlayerWeaponController PlayerWeaponControl;
    private PlayerWarpFuel PlayerFuelControl;

    /// <summary>
    /// Copied into the save file and replaced on load, so it only persists through SavePlayerData.
    /// </summary>
    public int LastLevelFinished;

    private void Awake()
    {
        //Get player references
        GetPlayerRefs();
    }

    //Saves the player's data
    public void SavePlayerData()
    {
        //Creates a new file
        StreamWriter file = File.CreateText(Application.persistentDataPath + "/PlayerData.json");
        //Creats a new PlayerDataSaved object
        PlayerDataSaved data = new PlayerDataSaved();

        //Sets all of the values in the PlayerDataSaved object to be saved to the values in GameData
        //Items
        data.FuelBoosts = PlayerInventoryControl.FuelBoostAmount;
        data.ShieldBoosts = PlayerInventoryControl.ShieldBoostAmount;
        data.CoolantBoosts = PlayerInventoryControl.CoolantBoostAmount;
        data.Missiles = PlayerInventoryControl.CurrentMissiles;

        //Credits and level finished
        data.Credits = PlayerInventoryControl.PlayerCredits;
        // File.CreateText truncates any earlier save, so each save replaces the whole file.
        data.LastLevelFinished = LastLevelFinished;

        //Ship stats, applied again by LoadPlayerData
        data.ShipMaxSpeed = PlayerControl.MaxFlySpeed;
        data.ShipShieldCapacity = PlayerHealthControl.PlayerShieldHealthMax;
        data.ShipHullCapacity = PlayerHealthControl.PlayerHullHealthMax;
        data.EnergyWeaponROF = PlayerWeaponControl.CurrentEnergyROF;
        data.CannonWeaponROF = PlayerWeaponControl.CurrentCannonROF;
        data.EnergyWeaponDamage = PlayerWeaponControl.EnergyDamage;
        data.CannonWeaponDamage = PlayerWeaponControl.CannonDamage;

        //Serialize this into JSON data
        file.Write(JsonUtility.ToJson(data));
        //Close the file
        file.Close();

        // If ToJson or Write throws, Close is skipped and the file stays open.
        Debug.Log("Saved Data");
    }

    //Get references for saving / loading
    private void GetPlayerRefs()
    {
        // Each GetComponent returns null when the Player lacks that component, and the later save
        // or load then throws on first use.
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        PlayerControl = Player.GetComponent<ShipMovement>();
        PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
    }

    //Loads the player's data
    public void LoadPlayerData()
    {
        //Makes sure the file exists before continuing
        if (File.Exists(Application.persistentDataPath + "/PlayerData.json"))
        {
            //Opens the file
            StreamReader file = File.OpenText(Application.persistentDataPath + "/PlayerData.json");
            //Reads the JSON data into a PlayerDataSaved object
            PlayerDataSaved data = JsonUtility.FromJson<PlayerDataSaved>(file.ReadToEnd());
            //Closes the file
            file.Close();

            //Saves the Ship Vauies into GameData
            //Transform
            PlayerControl.MaxFlySpeed = data.ShipMaxSpeed;
            //Shield and Hull
            PlayerHealthControl.PlayerShieldHealthMax = data.ShipShieldCapacity;
            PlayerHealthControl.PlayerHullHealthMax = data.ShipHullCapacity;
            //Energy Weapon (Lasers)
            PlayerWeaponControl.CurrentEnergyROF = data.EnergyWeaponROF;
            //Cannon And Missile
            PlayerWeaponControl.CurrentCannonROF = data.CannonWeaponROF;
            //Weapons
            PlayerWeaponControl.EnergyDamage = data.EnergyWeaponDamage;
            // Weapon names, equipped indices and purchased lists in the file are never applied to
            // the player on load.
            PlayerWeaponControl.CannonDamage = data.CannonWeaponDamage;
            
            //Sets the items to that contained in GameData
            PlayerInventoryControl.ShieldBoostAmount = data.ShieldBoosts;
            // Items are restored field by field and must match the names written in
            // SavePlayerData, or the count stays at its default.
            PlayerInventoryControl.FuelBoostAmount = data.FuelBoosts;
            PlayerInventoryControl.CoolantBoostAmount = data.CoolantBoosts;
            PlayerInventoryControl.CurrentMissiles = data.Missiles;

            //Sets the credits and level to those contained in GameData
            PlayerInventoryControl.PlayerCredits = data.Credits;
            // When no save file exists nothing is changed, and every value keeps what it held
            // before.
            LastLevelFinished = data.LastLevelFinished;

            // A file with malformed JSON makes FromJson throw, so this line is reached only after
            // a successful parse.
            Debug.Log("Loaded Data");
        }
    }

    //A class containing all of the data to be saved
    [Serializable]
    class PlayerDataSaved
    {
        //Energy Weapon (Lasers)
        public string EnergyWeaponName;
        /// <summary>
        /// Field names are the JSON keys, so renaming one makes older save files load that value as
        /// its default.
        /// </summary>
        public float EnergyWeaponROF;
        public float EnergyWeaponDamage;
        public int EquipedEnergyWeapon;
        /// <summary>
        /// Lists start empty so a save without these keys still gives a non-null list after
        /// FromJson.
        /// </summary>
        public List<int> PurchasedEnergyWeapons = new List<int>();

        //Cannon And Missile
        public string CannonWeaponName;
        public float CannonWeaponROF;
        public float CannonWeaponDamage;
        public int EquipedCannonWeapon;
        public List<int> PurchasedCannonWeapons = new List<int>();


        //Engine
        public string EngineName;
        public float EngineAddSpeed;
        public float FuelRechargeRate;
        public float ShipMaxSpeed;
        public int EquipedEngine;
        public List<int> PurchasedEngines = new List<int>();

        //Shield
        public string ShieldName;
        public float ShieldAddValue;
        public float ShieldRechargeRate;
        public float ShipShieldCapacity;
        public int EquipedShield;
        public List<int> PurchasedShields = new List<int>();

        //Hull
        public string HullName;
        public float HullAddValue;
        public float ShipHullCapacity;
        public int EquipedHull;
        public List<int> PurchasedHulls = new List<int>();

        //Consumables
        public int FuelBoosts;
        public int CoolantBoosts;
        public int ShieldBoosts;
        public int Missiles;

        //Credits
        public int Credits;

        //Level Finished
        public int LastLevelFinished;
    }
}
