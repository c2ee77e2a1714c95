/*
 * Keeps the player's weapons, ship stats, item counts, credits, level progress and mod values in
 * one persistent Unity component and stores them in a binary file under the persistent data path.
 * The first instance registers itself as the static GameManager, survives scene loads and reads
 * the file in Awake, and quitting the application writes it back. Saving copies fields into a
 * PlayerDataSaved object and turns each weapon enum into its name string. Loading reverses this
 * through a binder that accepts only a fixed list of types, then parses the names back into enums.
 * When no file exists, or DefaultData is called, a starter loadout is written first and then read
 * back through the same load path.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

/// <summary>
/// The Header and Space attributes only group the public fields in the Inspector; they do not
/// affect what is saved.
/// </summary>
public class GameData : MonoBehaviour
{
    /// <summary>
    /// Shared handle to the single live instance, assigned by the first Awake that finds it empty.
    /// </summary>
    public static GameData GameManager;
    [Header("PrimaryWeapon")]
    [Space(10)]
    public string EnergyWeaponName;
    public float EnergyWeaponROF;
    public float EnergyWeaponDamage;
    public EnergyWeapon EnergyWeaponType;
    /// <summary>
    /// Name form of EnergyWeaponType. It is refreshed from the enum just before each save and
    /// parsed back into it on load, so the weapon choice reaches the file as this string.
    /// </summary>
    public string EnergyWeaponEnumString;
    /// <summary>
    /// Holds a weapon number that is stored and restored as is. Nothing here checks that it appears
    /// in PurchasedEnergyWeapons.
    /// </summary>
    public int EquipedEnergyWeapon;
    /// <summary>
    /// Copied element by element into and out of the save object, so order and any duplicate
    /// entries are kept exactly.
    /// </summary>
    public List<int> PurchasedEnergyWeapons = new List<int>();
    // 0 Designates Plasma Bolts, 1 Designates Ion Laser, 2 Designates Particle Blaster, 3 Designates Plasma Cutter
    [SerializeField]
    public enum EnergyWeapon{PlasmaBolt, IonLaser, ParticleBlaster, PlasmaCutter};

    [Header("SecondaryWeapon")]
    [Space(10)]
    public string CannonWeaponName;
    public float CannonWeaponROF;
    public float CannonWeaponDamage;
    public CannonWeapon CannonWeaponType;
    public string CannonWeaponEnumString;
    public int EquipedCannonWeapon;
    public List<int> PurchasedCannonWeapons = new List<int>();
    // 0 Designates Vulcan, 1 Designates Ripper, 2 Designates Thermal Cannon, 3 Designates Rail Gun
    public enum CannonWeapon{Vulcan, Ripper, ThermalCannon, RailGun};

     [Header("TertiaryWeapon")]
    [Space(10)]
    // 0 Designates Standard Missile, 1 Designates Stasis Missile, 2 Designates Thermal Missile, 3 Designates Heavy Missile
    public float TertiaryWeaponROF;
    public float TertiaryWeaponDamage;
    public string TertiaryWeaponEnumString;
    public TertiaryWeapon TertiaryWeaponType;
    public string TertiaryWeaponName;
    /// <summary>
    /// If a member of any of the three weapon enums is renamed, files saved under the old name no
    /// longer load, because Enum.Parse throws on a name it does not know.
    /// </summary>
    public enum TertiaryWeapon{StandardMissile, StasisMissile, ThermalMissile, HeavyMissile};

    [Header("Engine")]
    [Space(10)]
    public string EngineName;
    public float EngineAddSpeed;
    public float FuelRecharge;
    public float ShipMaxSpeed;
    public int EquipedEngine;
    public List<int> PurchasedEngines = new List<int>();

    [Header("Shield")]
    [Space(10)]
    public string ShieldName;
    public float ShieldAddValue;
    public float ShieldRecharge;
    public float ShipShieldCapacity;
    public int EquipedShield;
    public List<int> PurchasedShields = new List<int>();

    [Header("Hull")]
    [Space(10)]
    public string HullName;
    public float HullAddValue;
    public float ShipHullCapacity;
    public int EquipedHull;
    public List<int> PurchasedHulls = new List<int>();

    [Header("Items")]
    [Space(10)]
    public int FuelBoosts;
    public int CoolantBoosts;
    public int ShieldBoosts;
    public int Missiles;

    [Header("Credits")]
    [Space(10)]
    public int Credits;

    [Header("Misc")]
    [Space(10)]
    public int CurrentShip;
    /// <summary>
    /// All three progress values are saved and restored. The starter data sets them to 0, 1 and 0
    /// in declaration order.
    /// </summary>
    public int LastLevelFinished;
    public int NextSceneForLoadingScene;
    public int NextLevelToShow;
    

    //MODS
    [Header("Mods")]
    [Space(10)]
    public float ShieldCapModIncrease;
    public float HullCapModIncrease;
    public float FuelCapModincrease;
    public float WeaponCoolantModDecrease;
    public float WeaponROFModIncrease;
    public float WeaponDamageModIncrease;
    public float MissileCapModIncrease;
    public float ShipSpeedModIncrease;
    public string CurrentModuleName;

    /// <summary>
    /// Saved and restored like the weapon lists. The starter data adds no entries, so a fresh or
    /// reset save begins with this list empty.
    /// </summary>
    public List<int> PurchasedShips = new List<int>();
    

    //SHIPS
    //0 = Ship1
    //1 Ship2
    //etc...

    private void Awake() {
        // The first instance to wake becomes the shared one. Any later copy, for example one from
        // reloading the scene that contains it, is destroyed.
        if(GameManager == null)
        {
            GameManager = this;
        }
        else if(GameManager != this)
        {
            Destroy(gameObject);
        }

        // Keeps this object alive across scene loads, so the loaded data stays available without
        // reading the file again.
        DontDestroyOnLoad(gameObject);
        // Runs after registration, so the fields are filled before any Start method in the scene
        // reads them through GameManager.
        LoadLoadOutData();
    }

    private void OnApplicationQuit()
    {
        // Writes the current values once on quit. Changes are also persisted whenever
        // SaveLoadOutData is called directly.
        SaveLoadOutData();
    }

    /// <summary>
    /// File.Create truncates any existing file, so each save fully replaces the previous one with a
    /// new PlayerDataSaved snapshot.
    /// </summary>
    public void SaveLoadOutData() 
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/PlayerData.dat");

        PlayerDataSaved data = new PlayerDataSaved();

        //WEAPON DATA
        data.EnergyWeaponName = EnergyWeaponName;
        data.EnergyWeaponROF = EnergyWeaponROF;
        data.EnergyWeaponDamage = EnergyWeaponDamage;
        // Refreshes the string from the enum before copying it, so the file holds the currently
        // selected weapon and not a name left over from an earlier save or load.
        EnergyWeaponEnumString = EnergyWeaponType.ToString();
        data.EnergyWeaponEnumString = EnergyWeaponEnumString;
        TertiaryWeaponEnumString = TertiaryWeaponType.ToString();
        data.TertiaryWeaponEnumString = TertiaryWeaponEnumString;

        // The snapshot gets its own list filled with copies of the entries, instead of a reference
        // to the list this component keeps using.
        data.PurchasedEnergyWeapons.Clear();
        if(PurchasedEnergyWeapons.Count != 0)
        {
            foreach(int Weapon in PurchasedEnergyWeapons)
            {
                data.PurchasedEnergyWeapons.Add(Weapon);
            }
        }
        
        data.EquipedEnergyWeapon = EquipedEnergyWeapon;

        data.CannonWeaponName = CannonWeaponName;
        data.CannonWeaponROF = CannonWeaponROF;
        data.CannonWeaponDamage = CannonWeaponDamage;

        
        data.TertiaryWeaponName = TertiaryWeaponName;
        data.TertiaryWeaponROF = TertiaryWeaponROF;
        data.TertiaryWeaponDamage = TertiaryWeaponDamage;

        // Same refresh for the cannon enum, done before its string is copied below.
        CannonWeaponEnumString = CannonWeaponType.ToString();
        
        data.CannonWeaponEnumString = CannonWeaponEnumString;
        
        
        data.PurchasedCannonWeapons.Clear();
        if(PurchasedCannonWeapons.Count != 0)
        {
            foreach(int Weapon in PurchasedCannonWeapons)
            {
                data.PurchasedCannonWeapons.Add(Weapon);
            }
        }

        data.EquipedCannonWeapon = EquipedCannonWeapon;

        //SHIP DATA
        data.FuelRecharge = FuelRecharge;
        data.ShieldRecharge = ShieldRecharge;
        
        data.PurchasedShips.Clear();
        if(PurchasedShips.Count != 0)
        {
            foreach(int Weapon in PurchasedShips)
            {
                data.PurchasedShips.Add(Weapon);
            }
        }

        data.FuelBoosts = FuelBoosts;
        data.ShieldBoosts = ShieldBoosts;
        data.CoolantBoosts = CoolantBoosts;
        data.Missiles = Missiles;
        data.Credits = Credits;
        data.ShipMaxSpeed = ShipMaxSpeed;
        data.FuelRecharge = FuelRecharge;
        data.ShipHullCapacity = ShipHullCapacity;
        data.ShipShieldCapacity = ShipShieldCapacity;
        data.ShieldRecharge = ShieldRecharge;
        data.CurrentShip = CurrentShip;

        data.NextSceneForLoadingScene = NextSceneForLoadingScene;

        data.LastLevelFinished = LastLevelFinished;
        data.NextLevelToShow = NextLevelToShow;

        //MODS
        data.ShieldCapModIncrease = ShieldCapModIncrease;
        data.HullCapModIncrease = HullCapModIncrease;
        data.FuelCapModincrease = FuelCapModincrease;
        data.WeaponCoolantModDecrease = WeaponCoolantModDecrease;
        data.WeaponROFModIncrease = WeaponROFModIncrease;
        data.WeaponDamageModIncrease = WeaponDamageModIncrease;
        data.MissileCapModIncrease = MissileCapModIncrease;
        data.ShipSpeedModIncrease = ShipSpeedModIncrease;

        // Writes the whole object graph. Every type reachable from PlayerDataSaved must also be
        // accepted by PlayerDataBinder, or loading this file later throws.
        bf.Serialize(file, data);
        file.Close();
    }

    public void LoadLoadOutData() 
    {
        // All three methods build the same path. If the file name changes in one place, it must
        // change in the others too.
        if(File.Exists(Application.persistentDataPath + "/PlayerData.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // With the binder set, the formatter resolves each type name in the stream only
            // through PlayerDataBinder.BindToType.
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/PlayerData.dat", FileMode.Open);
            // Any failure here propagates out of this method, and out of Awake when called from
            // there. That includes a type the binder rejects or a damaged file.
            PlayerDataSaved data = (PlayerDataSaved) bf.Deserialize(file);
            file.Close();

            //WEAPON DATA
            EnergyWeaponName = data.EnergyWeaponName;
            EnergyWeaponROF = data.EnergyWeaponROF;
            EnergyWeaponDamage = data.EnergyWeaponDamage;
            EnergyWeaponEnumString = data.EnergyWeaponEnumString;

            // A null string, as written by the starter and reset paths, skips the parse and leaves
            // the current enum value in place. Otherwise a name such as "RailGun" parses to the
            // member with that exact, case-sensitive name.
            if(EnergyWeaponEnumString != null)
            {
                EnergyWeapon ew = (EnergyWeapon)System.Enum.Parse(typeof(EnergyWeapon), EnergyWeaponEnumString);
                EnergyWeaponType = ew;
            }

            // The list is cleared first so loading replaces it instead of appending. For example,
            // if memory holds [0, 2] and the file holds [0], the result is [0].
            PurchasedEnergyWeapons.Clear();
            if(data.PurchasedEnergyWeapons.Count != 0)
            {
                foreach(int Weapon in data.PurchasedEnergyWeapons)
                {
                    PurchasedEnergyWeapons.Add(Weapon);
                }
            }
            
            EquipedEnergyWeapon = data.EquipedEnergyWeapon;

            CannonWeaponName = data.CannonWeaponName;
            CannonWeaponROF = data.CannonWeaponROF;
            CannonWeaponDamage = data.CannonWeaponDamage;
            CannonWeaponEnumString = data.CannonWeaponEnumString;

            if(CannonWeaponEnumString != null)
            {
                CannonWeapon cw = (CannonWeapon)System.Enum.Parse(typeof(CannonWeapon), CannonWeaponEnumString);
                CannonWeaponType = cw;
            }

            PurchasedCannonWeapons.Clear();
            if(data.PurchasedCannonWeapons.Count != 0)
            {
                foreach(int Weapon in data.PurchasedCannonWeapons)
                {
                    PurchasedCannonWeapons.Add(Weapon);
                }
            }

            EquipedCannonWeapon = data.EquipedCannonWeapon;

            TertiaryWeaponDamage = data.TertiaryWeaponDamage;
            TertiaryWeaponROF = data.TertiaryWeaponROF;
            TertiaryWeaponName = data.TertiaryWeaponName;
            
            TertiaryWeaponEnumString = data.TertiaryWeaponEnumString;

            if(TertiaryWeaponEnumString != null)
            {
                TertiaryWeapon tw = (TertiaryWeapon)System.Enum.Parse(typeof(TertiaryWeapon), TertiaryWeaponEnumString);
                TertiaryWeaponType = tw;
            }

            //SHIP DATA
            PurchasedShips.Clear();
            if(data.PurchasedShips.Count != 0)
            {
                foreach(int Ship in data.PurchasedShips)
                {
                    PurchasedShips.Add(Ship);
                }
            }

            FuelBoosts = data.FuelBoosts;
            ShieldBoosts = data.ShieldBoosts;
            CoolantBoosts = data.CoolantBoosts;
            Missiles = data.Missiles;
            Credits = data.Credits;
            ShipMaxSpeed = data.ShipMaxSpeed;
            FuelRecharge = data.FuelRecharge;
            ShipHullCapacity = data.ShipHullCapacity;
            ShipShieldCapacity = data.ShipShieldCapacity;
            ShieldRecharge = data.ShieldRecharge;

            LastLevelFinished = data.LastLevelFinished;

            NextSceneForLoadingScene = data.NextSceneForLoadingScene;
            NextLevelToShow = data.NextLevelToShow;

            CurrentShip = data.CurrentShip;

            ShieldCapModIncrease = data.ShieldCapModIncrease;
            HullCapModIncrease = data.HullCapModIncrease;
            FuelCapModincrease = data.FuelCapModincrease;
            WeaponCoolantModDecrease = data.WeaponCoolantModDecrease;
            WeaponROFModIncrease = data.WeaponROFModIncrease;
            WeaponDamageModIncrease = data.WeaponDamageModIncrease;
            MissileCapModIncrease = data.MissileCapModIncrease;
            ShipSpeedModIncrease = data.ShipSpeedModIncrease;

            
        }
        else
        {
            // First run: no file yet, so the starter values are written to a new file and then
            // read back by the recursive call at the end.
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + "/PlayerData.dat");

            PlayerDataSaved data = new PlayerDataSaved();

            //SHIP DATA
            data.CurrentShip = 0;

            //WEAPON DATA
            data.EnergyWeaponName = "PLASMA BOLT";
            data.EnergyWeaponROF = 4.24f;
            data.EnergyWeaponDamage = 4.24f;

            data.PurchasedEnergyWeapons.Clear();
            data.PurchasedEnergyWeapons.Add(0);
            data.EquipedEnergyWeapon = 0;
            // The enum choice is set directly on this component, and its string is computed here,
            // but the snapshot's string fields stay null. The reload therefore skips Enum.Parse
            // and keeps these values.
            EnergyWeaponEnumString = null;
            if(EnergyWeaponEnumString == null)
            {
                EnergyWeapon ew = EnergyWeapon.PlasmaBolt;
                EnergyWeaponType = ew;
                EnergyWeaponEnumString = EnergyWeaponType.ToString();
            }
            TertiaryWeaponEnumString = null;
            if(TertiaryWeaponEnumString == null)
            {
                TertiaryWeapon tw = TertiaryWeapon.StandardMissile;
                TertiaryWeaponType = tw;
                TertiaryWeaponEnumString = TertiaryWeaponType.ToString();
            }


            data.TertiaryWeaponName = "STANDARD MISSILE";
            data.TertiaryWeaponDamage = 5;
            data.TertiaryWeaponROF = 4;

            data.CannonWeaponName = "VULCAN";
            data.CannonWeaponROF = 24;
            data.CannonWeaponDamage = 0.75f;

            data.PurchasedCannonWeapons.Clear();
            data.PurchasedCannonWeapons.Add(0);
            data.EquipedCannonWeapon = 0;
            CannonWeaponEnumString = null;
            if(CannonWeaponEnumString == null)
            {
                CannonWeapon cw = CannonWeapon.Vulcan;
                CannonWeaponType = cw;
                CannonWeaponEnumString = CannonWeaponType.ToString();
            }

            //SHIP DATA
            data.ShieldRecharge = 10f;
            data.FuelRecharge = 4f;
            data.FuelBoosts = 2;
            data.ShieldBoosts = 2;
            data.CoolantBoosts = 2;
            data.Missiles = 10;
            data.Credits = 1000;
            data.ShipMaxSpeed = 200f;
            
            data.ShipHullCapacity = 200f;
            data.ShipShieldCapacity = 100f;

            data.LastLevelFinished = 0;

            data.NextSceneForLoadingScene = 1;
            data.NextLevelToShow = 0;

            //MODS
            data.ShieldCapModIncrease = 0f;
            data.HullCapModIncrease = 0f;
            data.FuelCapModincrease = 0f;
            data.WeaponCoolantModDecrease = 0f;
            data.WeaponROFModIncrease = 0f;
            data.WeaponDamageModIncrease = 0f;
            data.MissileCapModIncrease = 0f;
            data.ShipSpeedModIncrease = 0f;

            // Serializes the starter snapshot before the reload, so the recursive call finds the
            // file and takes the load branch.
            bf.Serialize(file, data);
            file.Close();
            // The file now exists, so this recursion goes only one level deep. Afterwards every
            // field the load branch copies holds the starter value, for example Credits 1000 and
            // Missiles 10.
            LoadLoadOutData();
        }
    }

    //THIS IS FOR EXITING AN END OF LEVEL AND RESETTING TO DEFAULT
    public void DefaultData() 
    {
        // Overwrites the existing file unconditionally. No backup of the previous save is kept.
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/PlayerData.dat");

        PlayerDataSaved data = new PlayerDataSaved();

        //SHIP DATA
        data.CurrentShip = 0;

        //WEAPON DATA
        data.EnergyWeaponName = "PLASMA BOLT";
        data.EnergyWeaponROF = 4.24f;
        data.EnergyWeaponDamage = 4.24f;
        data.PurchasedEnergyWeapons.Clear();
        data.PurchasedEnergyWeapons.Add(0);
        data.EquipedEnergyWeapon = 0;

        data.TertiaryWeaponName = "STANDARD MISSILE";
        data.TertiaryWeaponDamage = 5;
        data.TertiaryWeaponROF = 4;

        data.CannonWeaponName = "VULCAN";
        data.CannonWeaponROF = 24;
        data.CannonWeaponDamage = 0.75f;
        data.PurchasedCannonWeapons.Clear();
        data.PurchasedCannonWeapons.Add(0);
        data.EquipedCannonWeapon = 0;
        // As in the first-run branch, only this component's enum fields are reset. The snapshot's
        // strings stay null, so the reload below leaves these enum values untouched.
        EnergyWeaponEnumString = null;
        if(EnergyWeaponEnumString == null)
        {
            EnergyWeapon ew = EnergyWeapon.PlasmaBolt;
            EnergyWeaponType = ew;
            EnergyWeaponEnumString = EnergyWeaponType.ToString();
        }
        CannonWeaponEnumString = null;
        if(CannonWeaponEnumString == null)
        {
            CannonWeapon cw = CannonWeapon.Vulcan;
            CannonWeaponType = cw;
            CannonWeaponEnumString = CannonWeaponType.ToString();
        }
        TertiaryWeaponEnumString = null;
        if(TertiaryWeaponEnumString == null)
        {
            TertiaryWeapon tw = TertiaryWeapon.StandardMissile;
            TertiaryWeaponType = tw;
            TertiaryWeaponEnumString = TertiaryWeaponType.ToString();
        }

        //SHIP DATA
        data.FuelRecharge = 4f;
        data.ShieldRecharge = 10f;
        data.FuelBoosts = 2;
        data.ShieldBoosts = 2;
        data.CoolantBoosts = 2;
        data.Missiles = 10;
        data.Credits = 1000;
        data.ShipMaxSpeed = 200f;
        data.ShipHullCapacity = 200f;
        data.ShipShieldCapacity = 100f;
        data.LastLevelFinished = 0;
        data.NextSceneForLoadingScene = 1;
        data.NextLevelToShow = 0;

        //MODS
        data.ShieldCapModIncrease = 0f;
        data.HullCapModIncrease = 0f;
        data.FuelCapModincrease = 0f;
        data.WeaponCoolantModDecrease = 0f;
        data.WeaponROFModIncrease = 0f;
        data.WeaponDamageModIncrease = 0f;
        data.MissileCapModIncrease = 0f;
        data.ShipSpeedModIncrease = 0f;

        bf.Serialize(file, data);
        file.Close();
        // The reload copies the freshly written defaults into this component, including the
        // purchased lists, which become [0] for each weapon kind.
        LoadLoadOutData();
    }
}

/// <summary>
/// The object written to and read from the save file. It only carries values; GameData fills it
/// before saving and copies out of it after loading.
/// </summary>
[System.Serializable]
class PlayerDataSaved
{
    public string EnergyWeaponName;
    public float EnergyWeaponROF;
    public float EnergyWeaponDamage;

    public EnergyWeapon EnergyWeaponType;
    public string EnergyWeaponEnumString;
    public List<int> PurchasedEnergyWeapons = new List<int>();
    public int EquipedEnergyWeapon;

    public string CannonWeaponName;
    public float CannonWeaponROF;
    public float CannonWeaponDamage;
    public CannonWeapon CannonWeaponType;
    public string CannonWeaponEnumString;
    public List<int> PurchasedCannonWeapons = new List<int>();
    public int EquipedCannonWeapon;

    public float TertiaryWeaponROF;
    public float TertiaryWeaponDamage;
    public TertiaryWeapon TertiaryWeaponType;
    public string TertiaryWeaponName;
    public string TertiaryWeaponEnumString;
    
    public float ShieldCapModIncrease;
    public float HullCapModIncrease;
    public float FuelCapModincrease;
    public float WeaponCoolantModDecrease;
    public float WeaponROFModIncrease;
    public float WeaponDamageModIncrease;
    public float MissileCapModIncrease;
    public float ShipSpeedModIncrease;
    public float ShipHullCapacity;
    public float ShipShieldCapacity;
    public float ShipMaxSpeed;
    public float FuelRecharge;
    public float ShieldRecharge;

    public int FuelBoosts;
    public int CoolantBoosts;
    public int ShieldBoosts;
    public int Missiles;
    public int Credits;

    public int LastLevelFinished;
    public int NextSceneForLoadingScene;
    public int NextLevelToShow;

    public int CurrentShip;
    //SHIPS
    //0 = Ship1
    //1 Ship2
    //etc...
    public List<int> PurchasedShips = new List<int>();
    // 0 Designates Plasma Bolts, 1 Designates Ion Laser, 2 Designates Particle Blaster, 3 Designates Plasma Cutter
    [SerializeField]
    public enum EnergyWeapon{PlasmaBolt, IonLaser, ParticleBlaster, PlasmaCutter};
    /// <summary>
    /// These nested enums are separate types from GameData's. They appear in the binder list
    /// because PlayerDataSaved has fields of these types.
    /// </summary>
    public enum CannonWeapon{Vulcan, Ripper, ThermalCannon, RailGun};
    public enum TertiaryWeapon{StandardMissile, StasisMissile, ThermalMissile, HeavyMissile};
}

/// <summary>
/// Restricts deserialization of the save file to the types listed below. Any other type name in the
/// stream ends the load with an exception.
/// </summary>
sealed class PlayerDataBinder : SerializationBinder
{
    /// <summary>
    /// Must list every type that can occur in a serialized PlayerDataSaved. Adding a field of a new
    /// type, such as List&lt;string&gt;, means adding that type here.
    /// </summary>
    static readonly System.Type[] AllowedTypes =
    {
        typeof(PlayerDataSaved),
        typeof(PlayerDataSaved.EnergyWeapon),
        typeof(PlayerDataSaved.CannonWeapon),
        typeof(PlayerDataSaved.TertiaryWeapon),
        typeof(List<int>)
    };

    /// <summary>
    /// Called by BinaryFormatter once for each type name it meets in the stream. It returns the
    /// matching listed type, or it throws.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        foreach(System.Type allowed in AllowedTypes)
        {
            // Matches on the full type name, or the type that name resolves to (a saved List<int>
            // names mscorlib inside it), and ignores the assembly name, so a save still
            // loads after the assembly name or version changes.
            if(allowed.FullName == typeName || System.Type.GetType(typeName) == allowed)
            {
                return allowed;
            }
        }
        // Throwing aborts the whole Deserialize call, so LoadLoadOutData applies none of the
        // file's values.
        throw new SerializationException("Unexpected type in player data: " + typeName);
    }
}
