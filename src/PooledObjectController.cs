/*
 * Builds pools of inactive game objects once in Awake and hands out free members on request, so
 * shots, pickups, ships and indicators are reused rather than created during play. Awake copies
 * each prefab a set number of times, parents the copies under a holder transform or the indicator
 * canvas and deactivates them. For several shot types it also stores each copy's controller in a
 * second list, indexed in step with the object list. The getters scan a list for the first member
 * that is not active in the hierarchy; the shot getters also copy speed, range, damage, scale and
 * firing position from a weapon controller into that member's controller. A returned object is
 * still inactive, so the caller must activate it, and an object counts as free again once it is
 * inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Other scripts read the public pool lists and call the getters below. Prefabs and pool sizes are
/// read only in Awake, so changing them later does not resize a pool.
/// </summary>
public class PooledObjectController : MonoBehaviour
{
    /// <summary>
    /// Pools built without a null check in Awake need their prefab assigned, because Instantiate
    /// fails on an unassigned prefab. Pools guarded by a check keep their existing list when the
    /// prefab is missing.
    /// </summary>
    [Header("Prefabs")][Space(10)]
    public GameObject EnemyScoutPrefab;
    public GameObject EnemyDestroyerPrefab;
    public GameObject ProximityBombPrefab;
    public GameObject OnScreenIndicatorPrefab;
    public GameObject OffScreenIndicatorPrefab;
    public GameObject TargetLeadIndicatorPrefab;
    /// <summary>
    /// Every entry in each of these arrays is copied once per round in Awake. A pool therefore
    /// holds its count times the array length, with the prefabs interleaved.
    /// </summary>
    public GameObject[] PickUpPrefab;
    public GameObject[] OrePickUpPrefab;
    public GameObject[] CreditPickUpPrefab;
    public GameObject PlayerPlasmaShotPrefab;
    public GameObject ParticleBlasterPrefab;
    public GameObject PlasmaLaserPrefab;
    public GameObject PlayerGunShotPrefab;
    public GameObject RailGunShotPrefab;
    public GameObject RipperShotPrefab;
    public GameObject ThermalCannonShotPrefab;
    public GameObject StandardMissilePrefab;
    public GameObject HeavyMissilePrefab;
    public GameObject StasisMissilePrefab;
    public GameObject ThermalMissilePrefab;
    public GameObject EnemyPlasmaShotPrefab;
    public GameObject EnemyGunShotPrefab;
    public GameObject EnergyShotCollisionsPrefab;
    public GameObject EnemyEnergyShotCollisionsPrefab;
    public GameObject GunShotCollisionsPrefab;
    public GameObject EnemyGunShotCollisionsPrefab;
    public GameObject TerranScoutPrefab;
    public GameObject TerranDestroyerPrefab;
    public GameObject EnemyTorpedoPrefab;
    public GameObject BossCarpetBombPrefab;
    public GameObject PlayerMissilePrefab;
    public GameObject EnemyMissilePrefab;
    public GameObject MissileExplosionPrefab;
    public GameObject TerranCapShotPrefab;
    public GameObject TerranCapGunPrefab;
    public GameObject EnemyCapShotPrefab;
    public GameObject EnemyCapGunPrefab;

    /// <summary>
    /// Parents for the pooled copies. Several are shared across pool types: enemy missiles,
    /// torpedos and the Terran and Enemy Cap shots all go under PooledPlayerMissilesHolder.
    /// </summary>
    [Header("Transform Holders")][Space(10)]
    public Transform PooledEnemyHolder;
    public Transform PooledPlayerPlasmaShotsHolder;
    public Transform PooledPlayerGunShotsHolder;
    public Transform PooledPlayerMissilesHolder;
    public Transform PooledMissileExplosionHolder;
    public Transform PooledEnemyPlasmaShotsHolder;
    public Transform PooledEnemyGunShotsHolder;
    public Transform PooledEnergyShotCollisionsHolder;
    public Transform PooledEnemyEnergyShotCollisionsHolder;
    public Transform PooledGunShotCollisionsHolder;
    public Transform PooledEnemyGunShotCollisionsHolder;
    public Transform PooledPickUpHolder;
    public Transform PooledFriendlyHolder;

    /// <summary>
    /// Both are found by tag in Awake. OnScreenIndicatorCanvas parents the on-screen, off-screen
    /// and target lead indicator pools.
    /// </summary>
    RectTransform OnScreenIndicatorCanvas;
    RectTransform PickUpCanvas;

    /// <summary>
    /// Each pool pairs a list with a size. Awake replaces the list with a new one holding that many
    /// inactive copies, and the size is not read anywhere else in this class.
    /// </summary>
    public List<GameObject> EnemyScouts = new List<GameObject>();
    public int NumEnemyScoutsToPool = 9;

    public List<GameObject> EnemyDestroyers = new List<GameObject>();
    public int NumEnemyDestroyersToPool = 9;

    public List<GameObject> ProximityBombs = new List<GameObject>();
    public int NumEnemyProximityBombsToPool = 9;

    public List<GameObject> OnScreenIndicators = new List<GameObject>();
    public int NumOnScreenIndicatorsToPool = 9;

    public List<GameObject> OffScreenIndicators = new List<GameObject>();
    public int NumOffScreenIndicatorsToPool = 9;

    public List<GameObject> TargetLeadIndicators = new List<GameObject>();
    public int NumTargetLeadIndicatorsToPool = 9;

    public List<GameObject> PickUps = new List<GameObject>();
    public int NumPickUpsToPool = 9;

    public List<GameObject> OrePickUps = new List<GameObject>();
    public int NumOrePickUpsToPool = 9;

    public List<GameObject> CreditPickUps = new List<GameObject>();
    public int NumCreditPickUpsToPool = 9;

    public List<GameObject> PlayerPlasmaShots = new List<GameObject>();
    public int NumPlayerPlasmaShotsToPool = 20;
    /// <summary>
    /// Filled in the same loop iteration as PlayerPlasmaShots, so element i here is the controller
    /// of PlayerPlasmaShots[i]. The player and friendly plasma getters rely on that alignment.
    /// </summary>
    public List<PlayerPlasmaShotController> PlayerPlasmaShotControl = new List<PlayerPlasmaShotController>();

    /// <summary>
    /// Like the other pools without a controller list, this one cannot be served by the configuring
    /// getters. GetPooledInstance returns its members unconfigured.
    /// </summary>
    public List<GameObject> ParticleBlaster = new List<GameObject>();
    public int NumParticleBlasterToPool = 40;

    public List<GameObject> PlasmaLaser = new List<GameObject>();
    public int NumPlasmaLaserToPool = 40;

    public List<GameObject> PlayerGunShots = new List<GameObject>();
    public int NumPlayerGunShotsToPool = 40;
    public List<PlayerGunShotController> PlayerGunShotControl = new List<PlayerGunShotController>();

    public List<GameObject> RailGunShot = new List<GameObject>();
    public int NumRailGunShotsToPool = 40;

    public List<GameObject> RipperShot = new List<GameObject>();
    public int NumRipperShotsToPool = 40;

    public List<GameObject> ThermalCannonShot = new List<GameObject>();
    public int NumThermalCannonShotToPool = 40;
    

    public List<GameObject> StandardMissiles = new List<GameObject>();
    public int NumStandardMissilesToPool = 40;

    public List<GameObject> HeavyMissiles = new List<GameObject>();
    public int NumHeavyMissilesToPool = 40;

    public List<GameObject> StasisMissiles = new List<GameObject>();
    public int NumStasisMissilesToPool = 40;

    public List<GameObject> ThermalMissiles = new List<GameObject>();
    public int NumThermalMissilesToPool = 40;

    public List<GameObject> EnemyPlasmaShots = new List<GameObject>();
    public int NumEnemyPlasmaShotsToPool = 20;
    /// <summary>
    /// Shared by the enemy ship and enemy turret plasma getters, which both index it by the
    /// position found in the list they are given.
    /// </summary>
    public List<EnemyShotController> EnemyPlasmaShotControl = new List<EnemyShotController>();

    public List<GameObject> EnemyGunShots = new List<GameObject>();
    public int NumEnemyGunShotsToPool = 40;
    /// <summary>
    /// Shared by the enemy ship and enemy turret gun getters in the same way.
    /// </summary>
    public List<EnemyShotController> EnemyGunShotControl = new List<EnemyShotController>();

    public List<GameObject> EnergyShotCollisions = new List<GameObject>();
    public int NumEnergyShotCollisionsToPool = 40;

    public List<GameObject> EnemyEnergyShotCollisions = new List<GameObject>();
    public int NumEnemyEnergyShotCollisionsToPool = 40;

    public List<GameObject> GunShotCollisions = new List<GameObject>();
    public int NumGunShotCollisionsToPool = 40;

    public List<GameObject> EnemyGunShotCollisions = new List<GameObject>();
    public int NumEnemyGunShotCollisionsToPool = 40;

    public List<GameObject> TerranScouts = new List<GameObject>();
    public int NumTerranScoutsToPool = 9;

    public List<GameObject> TerranDestroyers = new List<GameObject>();
    public int NumTerranDestroyersToPool = 9;

    public List<GameObject> EnemyTorpedos = new List<GameObject>();
    public int NumEnemyTorpedosToPool = 40;

    public List<GameObject> BossCarpetBombs = new List<GameObject>();
    public int NumBossCarpetBombsToPool = 40;

    public List<GameObject> PlayerMissiles = new List<GameObject>();
    public int NumPlayerMissilesToPool = 10;

    public List<GameObject> EnemyMissiles = new List<GameObject>();
    public int NumEnemyMissilesToPool = 10;

    public List<GameObject> MissileExplosions = new List<GameObject>();
    public int NumMissileExplosionsToPool = 10;

    public List<GameObject> TerranCapShots = new List<GameObject>();
    public int NumTerranCapShotsToPool = 10;
    /// <summary>
    /// Aligned with TerranCapShots, and filled only when TerranCapShotPrefab is assigned.
    /// </summary>
    public List<TerranCapShotController> TerranCapPlasmaShotControl = new List<TerranCapShotController>();

    public List<GameObject> TerranCapGun = new List<GameObject>();
    public int NumTerranCapGunToPool = 10;
    public List<TerranCapShotController> TerranCapGunShotControl = new List<TerranCapShotController>();

    public List<GameObject> EnemyCapShots = new List<GameObject>();
    public int NumEnemyCapShotsToPool = 10;
    /// <summary>
    /// Aligned with EnemyCapShots, and filled only when EnemyCapShotPrefab is assigned.
    /// </summary>
    public List<EnemyCapShotController> EnemyCapPlasmaShotControl = new List<EnemyCapShotController>();

    public List<GameObject> EnemyCapGun = new List<GameObject>();
    public int NumEnemyCapGunToPool = 10;
    public List<EnemyCapShotController> EnemyCapGunShotControl = new List<EnemyCapShotController>();

    /// <summary>
    /// Every pool is built here, up front, so nothing in this class instantiates during play. The
    /// canvases must be resolved first because the indicator pools parent to
    /// OnScreenIndicatorCanvas.
    /// </summary>
    void Awake()
    {
        // FindGameObjectWithTag returns null when no object carries the tag. The GetComponent call
        // then throws, Awake stops, and no pool is built.
        OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas").GetComponent<RectTransform>();
        PickUpCanvas = GameObject.FindGameObjectWithTag("PickUpCanvas").GetComponent<RectTransform>();

        #region Pickup Pooling
        // Worked size: with NumPickUpsToPool = 9 and three prefabs in PickUpPrefab, the outer loop
        // runs 9 times and the inner loop 3 times. That gives 27 pickups, ordered prefab 0, 1, 2,
        // 0, 1, 2 and so on.
        PickUps = new List<GameObject>();
        for (int i = 0; i < NumPickUpsToPool; i++)
        {
            foreach (var pickUpRef in PickUpPrefab)
            {
                GameObject pickup = (GameObject)Instantiate(pickUpRef);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the holder instead of preserving its world placement.
                pickup.transform.SetParent(PooledPickUpHolder.transform, false);                
                // Deactivation is what marks a copy as free. The getters treat an inactive object
                // as available.
                pickup.SetActive(false);
                PickUps.Add(pickup);
            }
        }

        OrePickUps = new List<GameObject>();
        for (int i = 0; i < NumOrePickUpsToPool; i++)
        {
            foreach (var orePickUpRef in OrePickUpPrefab)
            {
                GameObject orePickup = (GameObject)Instantiate(orePickUpRef);
                orePickup.transform.SetParent(PooledPickUpHolder.transform, false);
                orePickup.SetActive(false);
                OrePickUps.Add(orePickup);
            }
        }

        CreditPickUps = new List<GameObject>();
        for (int i = 0; i < NumCreditPickUpsToPool; i++)
        {
            foreach (var creditPickUpRef in CreditPickUpPrefab)
            {
                GameObject creditPickup = (GameObject)Instantiate(creditPickUpRef);
                creditPickup.transform.SetParent(PooledPickUpHolder.transform, false);
                creditPickup.SetActive(false);
                CreditPickUps.Add(creditPickup);
            }
        }
        #endregion

        #region Players Weapon Pooling
        // Player plasma shots get a controller list so the getters can configure a shot without
        // calling GetComponent each time one is fired.
        PlayerPlasmaShots = new List<GameObject>();
        for (int i = 0; i < NumPlayerPlasmaShotsToPool; i++)
        {
            GameObject PlasmaShot = (GameObject)Instantiate(PlayerPlasmaShotPrefab);
            PlasmaShot.transform.SetParent(PooledPlayerPlasmaShotsHolder, false);
            PlasmaShot.SetActive(false);
            // Added in the same iteration as the object so the indexes match. A prefab without
            // this component adds a null entry, which still keeps the two lists the same length.
            PlayerPlasmaShotControl.Add(PlasmaShot.GetComponent<PlayerPlasmaShotController>());
            PlayerPlasmaShots.Add(PlasmaShot);
        }

        // ParticleBlaster and PlasmaLaser copies share PooledPlayerPlasmaShotsHolder with the
        // plasma shots.
        ParticleBlaster = new List<GameObject>();
        for (int i = 0; i < NumParticleBlasterToPool; i++)
        {
            GameObject ParticleBlasterObj = (GameObject)Instantiate(ParticleBlasterPrefab);
            ParticleBlasterObj.transform.SetParent(PooledPlayerPlasmaShotsHolder, false);
            ParticleBlasterObj.SetActive(false);
            ParticleBlaster.Add(ParticleBlasterObj);
        }

        PlasmaLaser = new List<GameObject>();
        for (int i = 0; i < NumPlasmaLaserToPool; i++)
        {
            GameObject PlasmaLaserObj = (GameObject)Instantiate(PlasmaLaserPrefab);
            PlasmaLaserObj.transform.SetParent(PooledPlayerPlasmaShotsHolder, false);
            PlasmaLaserObj.SetActive(false);
            PlasmaLaser.Add(PlasmaLaserObj);
        }

        PlayerGunShots = new List<GameObject>();
        for (int i = 0; i < NumPlayerGunShotsToPool; i++)
        {
            GameObject GunShot = (GameObject)Instantiate(PlayerGunShotPrefab);
            GunShot.transform.SetParent(PooledPlayerGunShotsHolder, false);
            GunShot.SetActive(false);
            PlayerGunShotControl.Add(GunShot.GetComponent<PlayerGunShotController>());
            PlayerGunShots.Add(GunShot);
        }

        // Rail gun, ripper and thermal cannon shots all share PooledPlayerGunShotsHolder with the
        // player gun shots.
        RailGunShot = new List<GameObject>();
        for (int i = 0; i < NumRailGunShotsToPool; i++)
        {
            GameObject RailGunShotObj = (GameObject)Instantiate(RailGunShotPrefab);
            RailGunShotObj.transform.SetParent(PooledPlayerGunShotsHolder, false);
            RailGunShotObj.SetActive(false);
            RailGunShot.Add(RailGunShotObj);
        }

        RipperShot = new List<GameObject>();
        for (int i = 0; i < NumRipperShotsToPool; i++)
        {
            GameObject RipperShotObj = (GameObject)Instantiate(RipperShotPrefab);
            RipperShotObj.transform.SetParent(PooledPlayerGunShotsHolder, false);
            RipperShotObj.SetActive(false);
            RipperShot.Add(RipperShotObj);
        }

        ThermalCannonShot = new List<GameObject>();
        for (int i = 0; i < NumThermalCannonShotToPool; i++)
        {
            GameObject ThermalCannonShotObj = (GameObject)Instantiate(ThermalCannonShotPrefab);
            ThermalCannonShotObj.transform.SetParent(PooledPlayerGunShotsHolder, false);
            ThermalCannonShotObj.SetActive(false);
            ThermalCannonShot.Add(ThermalCannonShotObj);
        }

        // The four missile pools, and later the player missile pool, all go under
        // PooledPlayerMissilesHolder.
        StandardMissiles = new List<GameObject>();
        for (int i = 0; i < NumStandardMissilesToPool; i++)
        {
            GameObject StandardMissile = (GameObject)Instantiate(StandardMissilePrefab);
            StandardMissile.transform.SetParent(PooledPlayerMissilesHolder, false);
            StandardMissile.SetActive(false);
            StandardMissiles.Add(StandardMissile);
        }
        HeavyMissiles = new List<GameObject>();
        for (int i = 0; i < NumHeavyMissilesToPool; i++)
        {
            GameObject HeavyMissile = (GameObject)Instantiate(HeavyMissilePrefab);
            HeavyMissile.transform.SetParent(PooledPlayerMissilesHolder, false);
            HeavyMissile.SetActive(false);
            HeavyMissiles.Add(HeavyMissile);
        }
        StasisMissiles = new List<GameObject>();
        for (int i = 0; i < NumStasisMissilesToPool; i++)
        {
            GameObject StasisMissile = (GameObject)Instantiate(StasisMissilePrefab);
            StasisMissile.transform.SetParent(PooledPlayerMissilesHolder, false);
            StasisMissile.SetActive(false);
            StasisMissiles.Add(StasisMissile);
        }
        ThermalMissiles = new List<GameObject>();
        for (int i = 0; i < NumThermalMissilesToPool; i++)
        {
            GameObject ThermalMissile = (GameObject)Instantiate(ThermalMissilePrefab);
            ThermalMissile.transform.SetParent(PooledPlayerMissilesHolder, false);
            ThermalMissile.SetActive(false);
            ThermalMissiles.Add(ThermalMissile);
        }
        #endregion

        #region Enemy Weapons Pooling
        // Enemy shots are pooled with their controllers so the enemy getters can set damage and
        // speed by index.
        EnemyPlasmaShots = new List<GameObject>();
        for (int i = 0; i < NumEnemyPlasmaShotsToPool; i++)
        {
            GameObject EnemyPlasmaShot = (GameObject)Instantiate(EnemyPlasmaShotPrefab);
            EnemyPlasmaShot.transform.SetParent(PooledEnemyPlasmaShotsHolder, false);
            EnemyPlasmaShot.SetActive(false);
            // Index i here matches EnemyPlasmaShots[i]. Both enemy plasma getters depend on this
            // match.
            EnemyPlasmaShotControl.Add(EnemyPlasmaShot.GetComponent<EnemyShotController>());
            EnemyPlasmaShots.Add(EnemyPlasmaShot);
        }

        EnemyGunShots = new List<GameObject>();
        for (int i = 0; i < NumEnemyGunShotsToPool; i++)
        {
            GameObject EnemyGunShot = (GameObject)Instantiate(EnemyGunShotPrefab);
            EnemyGunShot.transform.SetParent(PooledEnemyGunShotsHolder, false);
            EnemyGunShot.SetActive(false);
            // Index i here matches EnemyGunShots[i], the list both enemy gun getters expect.
            EnemyGunShotControl.Add(EnemyGunShot.GetComponent<EnemyShotController>());
            EnemyGunShots.Add(EnemyGunShot);
        }
        #endregion

        // Impact effect pools have no controller lists, so they are handed out through
        // GetPooledInstance.
        EnergyShotCollisions = new List<GameObject>();
        for (int i = 0; i < NumEnergyShotCollisionsToPool; i++)
        {
            GameObject _EnergyShotCollisions = (GameObject)Instantiate(EnergyShotCollisionsPrefab);
            _EnergyShotCollisions.transform.SetParent(PooledEnergyShotCollisionsHolder, false);
            _EnergyShotCollisions.SetActive(false);
            EnergyShotCollisions.Add(_EnergyShotCollisions);
        }

        EnemyEnergyShotCollisions = new List<GameObject>();
        for (int i = 0; i < NumEnemyEnergyShotCollisionsToPool; i++)
        {
            GameObject _EnemyEnergyShotCollisions = (GameObject)Instantiate(EnemyEnergyShotCollisionsPrefab);
            // Enemy energy impacts share the player's energy impact holder. No separate enemy
            // holder is used for them.
            _EnemyEnergyShotCollisions.transform.SetParent(PooledEnergyShotCollisionsHolder, false);
            _EnemyEnergyShotCollisions.SetActive(false);
            EnemyEnergyShotCollisions.Add(_EnemyEnergyShotCollisions);
        }

        GunShotCollisions = new List<GameObject>();
        for (int i = 0; i < NumGunShotCollisionsToPool; i++)
        {
            GameObject _GunShotCollisions = (GameObject)Instantiate(GunShotCollisionsPrefab);
            _GunShotCollisions.transform.SetParent(PooledGunShotCollisionsHolder, false);
            _GunShotCollisions.SetActive(false);
            GunShotCollisions.Add(_GunShotCollisions);
        }

        EnemyGunShotCollisions = new List<GameObject>();
        for (int i = 0; i < NumEnemyGunShotCollisionsToPool; i++)
        {
            GameObject _EnemyGunShotCollisions = (GameObject)Instantiate(EnemyGunShotCollisionsPrefab);
            // Enemy gun impacts share PooledGunShotCollisionsHolder with the player gun impacts.
            _EnemyGunShotCollisions.transform.SetParent(PooledGunShotCollisionsHolder, false);
            _EnemyGunShotCollisions.SetActive(false);
            EnemyGunShotCollisions.Add(_EnemyGunShotCollisions);
        }

        BossCarpetBombs = new List<GameObject>();
        for (int i = 0; i < NumBossCarpetBombsToPool; i++)
        {
            GameObject _BossCarpetBomb = (GameObject)Instantiate(BossCarpetBombPrefab);
            // Carpet bombs are built unconditionally and parented under the gun impact holder.
            _BossCarpetBomb.transform.SetParent(PooledGunShotCollisionsHolder, false);
            _BossCarpetBomb.SetActive(false);
            BossCarpetBombs.Add(_BossCarpetBomb);
        }

        PlayerMissiles = new List<GameObject>();
        for (int i = 0; i < NumPlayerMissilesToPool; i++)
        {
            GameObject PlayerMissile = (GameObject)Instantiate(PlayerMissilePrefab);
            PlayerMissile.transform.SetParent(PooledPlayerMissilesHolder, false);
            PlayerMissile.SetActive(false);
            PlayerMissiles.Add(PlayerMissile);
        }

        // From here on, pools are skipped when their prefab is unassigned. The remaining checks
        // use the UnityEngine.Object bool conversion, which is false for an unassigned reference
        // just like this != null test. A skipped pool keeps whatever its field already held.
        if(EnemyMissilePrefab != null)
        {
            EnemyMissiles = new List<GameObject>();
            for (int i = 0; i < NumEnemyMissilesToPool; i++)
            {
                GameObject EnemyMissile = (GameObject)Instantiate(EnemyMissilePrefab);
                EnemyMissile.transform.SetParent(PooledPlayerMissilesHolder, false);
                EnemyMissile.SetActive(false);
                EnemyMissiles.Add(EnemyMissile);
            }
        }

        MissileExplosions = new List<GameObject>();
        for (int i = 0; i < NumMissileExplosionsToPool; i++)
        {
            GameObject MissileExplosion = (GameObject)Instantiate(MissileExplosionPrefab);
            MissileExplosion.transform.SetParent(PooledMissileExplosionHolder, false);
            MissileExplosion.SetActive(false);
            MissileExplosions.Add(MissileExplosion);
        }

        if (EnemyScoutPrefab)
        {
            EnemyScouts = new List<GameObject>();
            for (int i = 0; i < NumEnemyScoutsToPool; i++)
            {
                GameObject EnemyScout = (GameObject)Instantiate(EnemyScoutPrefab);
                // Here the copy is deactivated before it is parented. Either order leaves it
                // inactive under the holder.
                EnemyScout.SetActive(false);
                EnemyScout.transform.SetParent(PooledEnemyHolder, false);
                EnemyScouts.Add(EnemyScout);
            }
        }
        

        // Indicators are UI elements, so they are parented to the canvas found by tag instead of
        // to a holder transform.
        if (OnScreenIndicatorPrefab)
        {
            OnScreenIndicators = new List<GameObject>();
            for (int i = 0; i < NumOnScreenIndicatorsToPool; i++)
            {
                GameObject OnScreenIndicator = (GameObject)Instantiate(OnScreenIndicatorPrefab);
                OnScreenIndicator.SetActive(false);
                // With false, the prefab's RectTransform values are kept relative to the canvas
                // rather than being adjusted to hold their world position.
                OnScreenIndicator.transform.SetParent(OnScreenIndicatorCanvas, false);
                OnScreenIndicators.Add(OnScreenIndicator); 
            }
        }

        if (OffScreenIndicatorPrefab)
        {
            OffScreenIndicators = new List<GameObject>();
            for (int i = 0; i < NumOffScreenIndicatorsToPool; i++)
            {
                GameObject OffScreenIndicator = (GameObject)Instantiate(OffScreenIndicatorPrefab);
                OffScreenIndicator.SetActive(false);
                OffScreenIndicator.transform.SetParent(OnScreenIndicatorCanvas, false);
                OffScreenIndicators.Add(OffScreenIndicator);
            }
        }

        if(TargetLeadIndicatorPrefab)
        {
            TargetLeadIndicators = new List<GameObject>();
            for (int i = 0; i < NumTargetLeadIndicatorsToPool; i++)
            {
                GameObject TargetLeadIndicator = (GameObject)Instantiate(TargetLeadIndicatorPrefab);
                TargetLeadIndicator.SetActive(false);
                TargetLeadIndicator.transform.SetParent(OnScreenIndicatorCanvas, false);
                TargetLeadIndicators.Add(TargetLeadIndicator);
            }
        }

        // Enemy destroyers and proximity bombs share PooledEnemyHolder with the enemy scouts.
        if(EnemyDestroyerPrefab)
        {
            EnemyDestroyers = new List<GameObject>();
            for (int i = 0; i < NumEnemyDestroyersToPool; i++)
            {
                GameObject EnemyDestroyer = (GameObject)Instantiate(EnemyDestroyerPrefab);
                EnemyDestroyer.SetActive(false);
                EnemyDestroyer.transform.SetParent(PooledEnemyHolder, false);
                EnemyDestroyers.Add(EnemyDestroyer);
            }
        }

        if (ProximityBombPrefab)
        {
            ProximityBombs = new List<GameObject>();
            for (int i = 0; i < NumEnemyProximityBombsToPool; i++)
            {
                GameObject ProximityBomb = (GameObject)Instantiate(ProximityBombPrefab);
                ProximityBomb.SetActive(false);
                ProximityBomb.transform.SetParent(PooledEnemyHolder, false);
                ProximityBombs.Add(ProximityBomb);
            }
        }

        // Terran ships go under PooledFriendlyHolder rather than the enemy holder.
        if(TerranScoutPrefab)
        {
            TerranScouts = new List<GameObject>();
            for (int i = 0; i < NumTerranScoutsToPool; i++)
            {
                GameObject TerranScout = (GameObject)Instantiate(TerranScoutPrefab);
                TerranScout.SetActive(false);
                TerranScout.transform.SetParent(PooledFriendlyHolder, false);
                TerranScouts.Add(TerranScout);
            }
        }

        if(TerranDestroyerPrefab)
        {
            TerranDestroyers = new List<GameObject>();
            for (int i = 0; i < NumTerranDestroyersToPool; i++)
            {
                GameObject TerranDestroyer = (GameObject)Instantiate(TerranDestroyerPrefab);
                TerranDestroyer.SetActive(false);
                TerranDestroyer.transform.SetParent(PooledFriendlyHolder, false);
                TerranDestroyers.Add(TerranDestroyer);
            }
        }

        // Torpedos are parented under the missile holder.
        if(EnemyTorpedoPrefab)
        {
            EnemyTorpedos = new List<GameObject>();
            for (int i = 0; i < NumEnemyTorpedosToPool; i++)
            {
                GameObject EnemyTorpedo = (GameObject)Instantiate(EnemyTorpedoPrefab);
                EnemyTorpedo.SetActive(false);
                EnemyTorpedo.transform.SetParent(PooledPlayerMissilesHolder, false);
                EnemyTorpedos.Add(EnemyTorpedo);
            }
        }

        // Each Terran Cap shot also stores its controller, in the same iteration, for
        // GetPooledTerranCapPlasmaShotInstance.
        if(TerranCapShotPrefab)
        {
            TerranCapShots = new List<GameObject>();
            for (int i = 0; i < NumTerranCapShotsToPool; i++)
            {
                GameObject TerranCapShot = (GameObject)Instantiate(TerranCapShotPrefab);
                TerranCapShot.SetActive(false);
                TerranCapShot.transform.SetParent(PooledPlayerMissilesHolder, false);
                // Aligned with TerranCapShots[i]. A prefab lacking the component adds null here.
                TerranCapPlasmaShotControl.Add(TerranCapShot.GetComponent<TerranCapShotController>());
                TerranCapShots.Add(TerranCapShot);
            }
        }

        if(TerranCapGunPrefab)
        {
            TerranCapGun = new List<GameObject>();
            for (int i = 0; i < NumTerranCapGunToPool; i++)
            {
                GameObject TerranCapGunShot = (GameObject)Instantiate(TerranCapGunPrefab);
                TerranCapGunShot.SetActive(false);
                TerranCapGunShot.transform.SetParent(PooledPlayerMissilesHolder, false);
                // Aligned with TerranCapGun[i], the list GetPooledTerranCapGunShotInstance
                // expects.
                TerranCapGunShotControl.Add(TerranCapGunShot.GetComponent<TerranCapShotController>());
                TerranCapGun.Add(TerranCapGunShot);
            }
        }

        if(EnemyCapShotPrefab)
        {
            EnemyCapShots = new List<GameObject>();
            for (int i = 0; i < NumEnemyCapShotsToPool; i++)
            {
                GameObject EnemyCapShot = (GameObject)Instantiate(EnemyCapShotPrefab);
                EnemyCapShot.SetActive(false);
                EnemyCapShot.transform.SetParent(PooledPlayerMissilesHolder, false);
                // Aligned with EnemyCapShots[i], the list GetPooledEnemyCapPlasmaShotInstance
                // expects.
                EnemyCapPlasmaShotControl.Add(EnemyCapShot.GetComponent<EnemyCapShotController>());
                EnemyCapShots.Add(EnemyCapShot);
            }
        }

        if(EnemyCapGunPrefab)
        {
            EnemyCapGun = new List<GameObject>();
            for (int i = 0; i < NumEnemyCapGunToPool; i++)
            {
                GameObject EnemyCapGunShot = (GameObject)Instantiate(EnemyCapGunPrefab);
                EnemyCapGunShot.SetActive(false);
                EnemyCapGunShot.transform.SetParent(PooledPlayerMissilesHolder, false);
                // Aligned with EnemyCapGun[i], the list GetPooledEnemyCapGunShotInstance expects.
                EnemyCapGunShotControl.Add(EnemyCapGunShot.GetComponent<EnemyCapShotController>());
                EnemyCapGun.Add(EnemyCapGunShot);
            }
        }
    }

    /// <summary>
    /// Returns the first inactive member, scanning from index 0, so lower indexes are reused first.
    /// For example, with [active, inactive, inactive] it returns element 1. The object is not
    /// activated here, so calling again before the caller activates it returns the same object. An
    /// empty or fully active list logs a message and returns null, and callers must check for null.
    /// </summary>
    public GameObject GetPooledInstance(List<GameObject> Instance)
    {
        for (int i = 0; i < Instance.Count; i++)
        {
            // activeInHierarchy is also false when a parent is inactive. Deactivating a holder
            // would therefore make all of its children look free.
            if (!Instance[i].activeInHierarchy)
            {
                return Instance[i];
            }
        }
        // Concatenating the list prints its type name, not its contents.
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Picks a random inactive member rather than the first one. If none is free, it returns a
    /// random member that may already be active and in use. Instance must contain at least one
    /// element, because the fallback indexes it directly.
    /// </summary>
    public GameObject GetPooledRandomPickUpInstnace(List<GameObject> Instance)
    {
        // A new list is allocated on each call to collect the free members.
        List<GameObject> availablePickups = new List<GameObject>();

        for (int i = 0; i < Instance.Count; i++)
        {
            if(!Instance[i].activeInHierarchy)
            {
                availablePickups.Add(Instance[i]);
            }
        }

        if (availablePickups.Count > 0)
        {
            // The integer overload of Random.Range excludes its maximum. With 4 free pickups it
            // yields 0 to 3.
            return availablePickups[Random.Range(0, availablePickups.Count)];
        }

        // Reached only when every member is active. The returned object is then one that is
        // already in use.
        return Instance[Random.Range(0, Instance.Count)];
    }
    
    /// <summary>
    /// Configures and returns a free enemy plasma shot. Index i is also used in
    /// EnemyPlasmaShotControl, so Instance must be EnemyPlasmaShots, or a list aligned with it. For
    /// example, with element 0 active and element 1 inactive, EnemyPlasmaShotControl[1] receives
    /// the settings and EnemyPlasmaShots[1] is returned.
    /// </summary>
    public GameObject GetPooledEnemyPlasmaShotInstance(List<GameObject> Instance, EnemyWeaponController EnemyWeaponControl, Vector3 FiringPos)
    {
       
        for (int i = 0; i < Instance.Count; i++)
        {
            if(!Instance[i].activeInHierarchy)
            {
                // Gives the shot a reference back to this pool controller.
                EnemyPlasmaShotControl[i].PooledObjectControl = this; 
                // Speed, range, damage and scale come from the firing weapon each time, so one
                // pool serves weapons with different stats.
                EnemyPlasmaShotControl[i].ShotSpeed = EnemyWeaponControl.EnemyShotSpeed;
                EnemyPlasmaShotControl[i].ShotRange = EnemyWeaponControl.EnemyShotRange;
                // Marks the shot as energy. The gun getters set this to false, so the flag is
                // reset on every reuse.
                EnemyPlasmaShotControl[i].isEnergyShot = true;
                EnemyPlasmaShotControl[i].ShotDamage = EnemyWeaponControl.ShipEnergyDamage;
                EnemyPlasmaShotControl[i].ShotScaleFactor = EnemyWeaponControl.ShotScale;
                // The firing position is set on every reuse, because a recycled shot still holds
                // the value from its last use.
                EnemyPlasmaShotControl[i].InitialPos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Same as the enemy plasma getter, but it writes to EnemyGunShotControl, clears isEnergyShot
    /// and uses ShipCannonDamage. Instance must be aligned with EnemyGunShotControl, as
    /// EnemyGunShots is.
    /// </summary>
    public GameObject GetPooledEnemyGunShotInstance(List<GameObject> Instance, EnemyWeaponController EnemyWeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                EnemyGunShotControl[i].PooledObjectControl = this;
                EnemyGunShotControl[i].ShotSpeed = EnemyWeaponControl.EnemyShotSpeed;
                EnemyGunShotControl[i].ShotRange = EnemyWeaponControl.EnemyShotRange;
                EnemyGunShotControl[i].isEnergyShot = false;
                EnemyGunShotControl[i].ShotDamage = EnemyWeaponControl.ShipCannonDamage;
                EnemyGunShotControl[i].ShotScaleFactor = EnemyWeaponControl.ShotScale;
                EnemyGunShotControl[i].InitialPos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Turret version of the enemy plasma getter. It fills the same EnemyPlasmaShotControl entries,
    /// so turret and ship shots share one pool when given EnemyPlasmaShots. Its speed and damage
    /// come from TurretWeaponController's ShotSpeed and EnergyDamage.
    /// </summary>
    public GameObject GetPooledEnemyTurretPlasmaShotInstance(List<GameObject> Instance, TurretWeaponController EnemyWeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                EnemyPlasmaShotControl[i].PooledObjectControl = this;
                EnemyPlasmaShotControl[i].ShotSpeed = EnemyWeaponControl.ShotSpeed;
                EnemyPlasmaShotControl[i].ShotRange = EnemyWeaponControl.EnemyShotRange;
                EnemyPlasmaShotControl[i].isEnergyShot = true;
                EnemyPlasmaShotControl[i].ShotDamage = EnemyWeaponControl.EnergyDamage;
                EnemyPlasmaShotControl[i].ShotScaleFactor = EnemyWeaponControl.ShotScale;
                EnemyPlasmaShotControl[i].InitialPos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Turret version of the enemy gun getter. It fills EnemyGunShotControl, using the turret's
    /// GunDamage, and sets the shot as non-energy.
    /// </summary>
    public GameObject GetPooledEnemyTurretGunShotInstance(List<GameObject> Instance, TurretWeaponController EnemyWeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                EnemyGunShotControl[i].PooledObjectControl = this;
                EnemyGunShotControl[i].ShotSpeed = EnemyWeaponControl.ShotSpeed;
                EnemyGunShotControl[i].ShotRange = EnemyWeaponControl.EnemyShotRange;
                EnemyGunShotControl[i].isEnergyShot = false;
                EnemyGunShotControl[i].ShotDamage = EnemyWeaponControl.GunDamage;
                EnemyGunShotControl[i].ShotScaleFactor = EnemyWeaponControl.ShotScale;
                EnemyGunShotControl[i].InitialPos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Friendly fighter plasma shots draw from the player plasma pool, since the index goes into
    /// PlayerPlasmaShotControl, so Instance must be PlayerPlasmaShots. No energy flag is written
    /// here, and the position goes into InitialFirePos.
    /// </summary>
    public GameObject GetPooledFriendlyAIPlasmaShotInstance(List<GameObject> Instance, FriendlyFighterWeaponController WeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                // Each field is rewritten because the same shot may have last been fired by the
                // player or by another friendly weapon.
                PlayerPlasmaShotControl[i].PooledObjectControl = this;
                PlayerPlasmaShotControl[i].ShotSpeed = WeaponControl.ShotSpeed;
                PlayerPlasmaShotControl[i].ShotRange = WeaponControl.ShotRange;
                PlayerPlasmaShotControl[i].ShotDamage = WeaponControl.ShipEnergyDamage;
                PlayerPlasmaShotControl[i].ShotScaleFactor = WeaponControl.ShotScale;
                PlayerPlasmaShotControl[i].InitialFirePos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Friendly fighter gun shots share the player gun pool through PlayerGunShotControl, using
    /// ShipCannonDamage. Instance must be PlayerGunShots or a list aligned with it.
    /// </summary>
    public GameObject GetPooledFriendlyAIGunShotInstance(List<GameObject> Instance, FriendlyFighterWeaponController WeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                PlayerGunShotControl[i].PooledObjectControl = this;
                PlayerGunShotControl[i].ShotSpeed = WeaponControl.ShotSpeed;
                PlayerGunShotControl[i].ShotRange = WeaponControl.ShotRange;
                PlayerGunShotControl[i].ShotDamage = WeaponControl.ShipCannonDamage;
                PlayerGunShotControl[i].ShotScaleFactor = WeaponControl.ShotScale;
                PlayerGunShotControl[i].InitialFirePos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Fills EnemyCapPlasmaShotControl, so Instance must be EnemyCapShots. If EnemyCapShotPrefab
    /// was unassigned, that pool stays empty by default and this logs and returns null.
    /// </summary>
    public GameObject GetPooledEnemyCapPlasmaShotInstance(List<GameObject> Instance, EnemyWeaponController EnemyWeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                EnemyCapPlasmaShotControl[i].PooledObjectControl = this;
                EnemyCapPlasmaShotControl[i].ShotSpeed = EnemyWeaponControl.EnemyShotSpeed;
                EnemyCapPlasmaShotControl[i].ShotRange = EnemyWeaponControl.EnemyShotRange;
                EnemyCapPlasmaShotControl[i].ShotDamage = EnemyWeaponControl.ShipEnergyDamage;
                EnemyCapPlasmaShotControl[i].ShotScaleFactor = EnemyWeaponControl.ShotScale;
                // Set on every reuse, so a recycled shot does not keep a stale flag.
                EnemyCapPlasmaShotControl[i].isEnergyShot = true;
                EnemyCapPlasmaShotControl[i].InitialPos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Gun variant for the EnemyCapGun pool. It uses ShipCannonDamage and clears isEnergyShot.
    /// </summary>
    public GameObject GetPooledEnemyCapGunShotInstance(List<GameObject> Instance, EnemyWeaponController EnemyWeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                EnemyCapGunShotControl[i].PooledObjectControl = this;
                EnemyCapGunShotControl[i].ShotSpeed = EnemyWeaponControl.EnemyShotSpeed;
                EnemyCapGunShotControl[i].ShotRange = EnemyWeaponControl.EnemyShotRange;
                EnemyCapGunShotControl[i].ShotDamage = EnemyWeaponControl.ShipCannonDamage;
                EnemyCapGunShotControl[i].ShotScaleFactor = EnemyWeaponControl.ShotScale;
                EnemyCapGunShotControl[i].isEnergyShot = false;
                EnemyCapGunShotControl[i].InitialPos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Friendly turret plasma shots also draw from the player plasma pool. Range comes from
    /// TurretShotRange and damage from EnergyDamage.
    /// </summary>
    public GameObject GetPooledFriendlyTurretPlasmaShotInstance(List<GameObject> Instance, FriendlyTurretWeaponController WeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                PlayerPlasmaShotControl[i].PooledObjectControl = this;
                PlayerPlasmaShotControl[i].ShotSpeed = WeaponControl.ShotSpeed;
                PlayerPlasmaShotControl[i].ShotRange = WeaponControl.TurretShotRange;
                PlayerPlasmaShotControl[i].ShotDamage = WeaponControl.EnergyDamage;
                PlayerPlasmaShotControl[i].ShotScaleFactor = WeaponControl.ShotScale;
                PlayerPlasmaShotControl[i].InitialFirePos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Friendly turret gun shots draw from the player gun pool. Range comes from TurretShotRange
    /// and damage from GunDamage.
    /// </summary>
    public GameObject GetPooledFriendlytTurretGunShotInstance(List<GameObject> Instance, FriendlyTurretWeaponController WeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                // PlayerGunShotControl[i] must belong to Instance[i]. That holds when Instance is
                // PlayerGunShots.
                PlayerGunShotControl[i].PooledObjectControl = this;
                PlayerGunShotControl[i].ShotSpeed = WeaponControl.ShotSpeed;
                PlayerGunShotControl[i].ShotRange = WeaponControl.TurretShotRange;
                PlayerGunShotControl[i].ShotDamage = WeaponControl.GunDamage;
                PlayerGunShotControl[i].ShotScaleFactor = WeaponControl.ShotScale;
                PlayerGunShotControl[i].InitialFirePos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Fills TerranCapPlasmaShotControl from a FriendlyFighterWeaponController, so Instance must be
    /// TerranCapShots. Unlike the player plasma getters, this one also sets isEnergyShot.
    /// </summary>
    public GameObject GetPooledTerranCapPlasmaShotInstance(List<GameObject> Instance, FriendlyFighterWeaponController WeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                TerranCapPlasmaShotControl[i].PooledObjectControl = this;
                TerranCapPlasmaShotControl[i].ShotSpeed = WeaponControl.ShotSpeed;
                TerranCapPlasmaShotControl[i].ShotRange = WeaponControl.ShotRange;
                TerranCapPlasmaShotControl[i].ShotDamage = WeaponControl.ShipEnergyDamage;
                TerranCapPlasmaShotControl[i].ShotScaleFactor = WeaponControl.ShotScale;
                TerranCapPlasmaShotControl[i].isEnergyShot = true;
                // Stored in InitialFirePos, matching the player shot controllers rather than the
                // enemy controllers' InitialPos.
                TerranCapPlasmaShotControl[i].InitialFirePos = FiringPos;

                return Instance[i];
            }
        }
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }

    /// <summary>
    /// Gun variant for the TerranCapGun pool. It uses ShipCannonDamage and marks the shot as
    /// non-energy.
    /// </summary>
    public GameObject GetPooledTerranCapGunShotInstance(List<GameObject> Instance, FriendlyFighterWeaponController WeaponControl, Vector3 FiringPos)
    {

        for (int i = 0; i < Instance.Count; i++)
        {
            if (!Instance[i].activeInHierarchy)
            {
                TerranCapGunShotControl[i].PooledObjectControl = this;
                TerranCapGunShotControl[i].ShotSpeed = WeaponControl.ShotSpeed;
                TerranCapGunShotControl[i].ShotRange = WeaponControl.ShotRange;
                TerranCapGunShotControl[i].ShotDamage = WeaponControl.ShipCannonDamage;
                TerranCapGunShotControl[i].ShotScaleFactor = WeaponControl.ShotScale;
                // Cleared on each reuse, so the flag does not depend on the shot's previous use.
                TerranCapGunShotControl[i].isEnergyShot = false;
                TerranCapGunShotControl[i].InitialFirePos = FiringPos;

                return Instance[i];
            }
        }
        // An empty or fully active pool ends here, like every other getter: it logs and returns
        // null.
        Debug.Log("No Instance to Return " + Instance);
        return null;
    }
}
