/*
 * Drives the boss's attacks each frame from a single Update loop. It tracks combined shield and
 * hull health, drops pooled carpet bombs on a fixed timer, summons pooled scouts near the player
 * as health falls past configured fractions, and fires alternating plasma or gun shots at the
 * player. Bombs and scouts it spawns go into SpawnedEnemiesFromBoss, which is purged once the
 * boss's hull is low. Firing reads the current destination and player distance from
 * CaeliIBossController, and reads PlayerHealth to pick plasma while the player's shield holds and
 * guns once only hull is left. Both weapons share one reload, and DialogueOn suppresses bombs and
 * shots but not scout spawns.
 */
using System.Collections.Generic;
using UnityEngine;

public class CaeliIBossWeaponController : MonoBehaviour {

    /// <summary>
    /// Minimum seconds between shots for each weapon; the matching accumulator must reach this
    /// value before Update calls ShootPlayer.
    /// </summary>
    public float MaxPlasmaROF = 0.05f, MaxGunROF = 0.025f;
    
    public float MaxReloadTime = 2f;
    /// <summary>
    /// Shots per weapon before a reload starts; reaching either count triggers the shared reload
    /// that refills both.
    /// </summary>
    public int MaxPlasmaShotCount = 5, MaxGunShotCount = 15;
    /// <summary>
    /// Seconds between carpet bomb drops.
    /// </summary>
    public float CarpetBombMaxDropTime = 5;
    
    /// <summary>
    /// ShootPlayer alternates between indices 0 and 1, and Update turns every entry toward the
    /// player.
    /// </summary>
    public Transform[] NormalWeaponPos;
    /// <summary>
    /// Selects which fire point the next shot uses; false means index 0.
    /// </summary>
    public bool LeftSideShot;

    CaeliIBossController CaeliIBossControl;
    Vector3 PlayerPos;
    GameObject Player;

    float PlasmaROF, GunROF;
    public bool Reloading;
    public float ReloadTimer;

    public int PlasmaShotCount, GunShotCount;

    /// <summary>
    /// Bombs and scouts spawned by this boss, kept so they can be killed together when the hull
    /// gets low.
    /// </summary>
    public List<GameObject> SpawnedEnemiesFromBoss = new List<GameObject>();

    /// <summary>
    /// Latch set after a scout wave; Update clears it 0.25 seconds later, so at most one health
    /// threshold is handled per 0.25 seconds.
    /// </summary>
    public bool SpawnedEnemy;
    public float CanSpawnScoutTimer;

    /// <summary>
    /// Fractions of TotalMaxHealth, in the order they are crossed; each triggers one scout wave,
    /// and entries after index 2 spawn two scouts instead of one.
    /// </summary>
    public float[] PercentHealthEnemySpawn;
    /// <summary>
    /// Index of the next threshold in PercentHealthEnemySpawn; once it equals the array length no
    /// more scouts spawn.
    /// </summary>
    public int CurrentEnemyHealthToSpawnEnemy;

    EnemyHealthController BossHealthControl;
    PlayerHealth PlayerHealthControl;
    AITargetHealthController AITargetHealthControl;
    PooledObjectController PooledObjectControl;

    public Transform PooledEnemyEnergyShotsHolder;

    /// <summary>
    /// Degrees between the boss's forward axis and the direction to the player, from 0 to 180;
    /// shots need it under 45.
    /// </summary>
    public float PlayerAngle;

    public AudioClip EnergyWeaponAudio;

    public AudioClip GunWeaponAudio;

    Vector3 LazerAimPos;

    public float OverallHealth, TotalMaxHealth;

    float CarpetBombTimer;

    public bool DialogueOn;
    // Use this for initialization
    void Start () {
        DialogueOn = false;
        CurrentEnemyHealthToSpawnEnemy = 0;
        CanSpawnScoutTimer = 0;
        PooledObjectControl = FindObjectOfType<PooledObjectController>();
        CaeliIBossControl = GetComponent<CaeliIBossController>();
        BossHealthControl = GetComponent<EnemyHealthController>();
        Player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealthControl = Player.GetComponent<PlayerHealth>();
        
        LeftSideShot = false;
        Reloading = false;

        // Full health is the shield maximum plus the hull maximum, read once at start.
        TotalMaxHealth = BossHealthControl.MaxShieldHealth + BossHealthControl.MaxHullHealth;

        SpawnedEnemy = false;
	}
	
	// Update is called once per frame
	void Update () {
        // Recomputed each frame so the threshold test below compares current shield plus hull
        // against TotalMaxHealth.
        OverallHealth = BossHealthControl.ShieldHealth + BossHealthControl.HullHealth;

        if (SpawnedEnemy == true) {
            CanSpawnScoutTimer += Time.deltaTime;

            if (CanSpawnScoutTimer > 0.25f) {
                CanSpawnScoutTimer = 0;
                SpawnedEnemy = false;
            }
        }

        // The timer keeps running while DialogueOn is true, so a bomb drops on the first frame
        // after dialogue ends if the interval has already passed.
        CarpetBombTimer += Time.deltaTime;



        if (CarpetBombTimer >= CarpetBombMaxDropTime && DialogueOn == false) {
            // Bombs appear at the boss's position and are tracked for the low-hull purge.
            GameObject CarpetBomb = PooledObjectControl.GetPooledInstance(PooledObjectControl.BossCarpetBombs);
            CarpetBomb.transform.position = this.transform.position;
            CarpetBomb.SetActive(true);
            SpawnedEnemiesFromBoss.Add(CarpetBomb);
            CarpetBombTimer = 0;
        }

        // Example: with TotalMaxHealth 1000 and thresholds [0.9, 0.75], the first wave spawns once
        // shield plus hull drops below 900 and the second below 750; the length check comes first,
        // so the array is never indexed past its end.
        if (CurrentEnemyHealthToSpawnEnemy < PercentHealthEnemySpawn.Length && OverallHealth < (TotalMaxHealth * PercentHealthEnemySpawn[CurrentEnemyHealthToSpawnEnemy]) && SpawnedEnemy == false) {
            if (CurrentEnemyHealthToSpawnEnemy <= 2) {
                GameObject EnemyScouts = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                // insideUnitSphere times 50 places the scout at a random point within 50 units of
                // the player.
                EnemyScouts.transform.position = Player.transform.position + (Random.insideUnitSphere * 50);
                EnemyScouts.SetActive(true);
                SpawnedEnemiesFromBoss.Add(EnemyScouts);
            }

            // Thresholds from the fourth onward spawn two scouts.
            if (CurrentEnemyHealthToSpawnEnemy > 2) {
                GameObject EnemyScout1 = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                EnemyScout1.transform.position = Player.transform.position + (Random.insideUnitSphere * 50);
                EnemyScout1.SetActive(true);

                GameObject EnemyScout2 = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
                EnemyScout2.transform.position = Player.transform.position + (Random.insideUnitSphere * 50);
                EnemyScout2.SetActive(true);

                SpawnedEnemiesFromBoss.Add(EnemyScout1);
                SpawnedEnemiesFromBoss.Add(EnemyScout2);
            }
            // Advancing the index makes each threshold fire once; if health has already dropped
            // past several, the SpawnedEnemy latch spaces the remaining waves about 0.25 seconds
            // apart.
            CurrentEnemyHealthToSpawnEnemy++;

            SpawnedEnemy = true;
        }


        // Once the hull is at or below 15 percent of its maximum, tracked bombs and scouts that
        // are still active are killed through their own health controller's Death, and entries are
        // removed from the list.
        if (BossHealthControl.HullHealth <= (BossHealthControl.MaxHullHealth * 0.15f) && SpawnedEnemiesFromBoss.Count > 0) {
            for (int i = 0; i < SpawnedEnemiesFromBoss.Count; i++) {
                if (SpawnedEnemiesFromBoss[i].GetComponent<EnemyHealthController>()) {
                    EnemyHealthController HealthControl = SpawnedEnemiesFromBoss[i].GetComponent<EnemyHealthController>();
                    if (SpawnedEnemiesFromBoss[i].activeInHierarchy) {
                        HealthControl.Death();
                    }
                }

                if (SpawnedEnemiesFromBoss[i].GetComponent<CarpetBombHealthController>()) {
                    CarpetBombHealthController HealthControl = SpawnedEnemiesFromBoss[i].GetComponent<CarpetBombHealthController>();
                    if (SpawnedEnemiesFromBoss[i].activeInHierarchy) {
                        HealthControl.Death();
                    }
                }

                SpawnedEnemiesFromBoss.Remove(SpawnedEnemiesFromBoss[i]);
            }
        }


        // Either counter reaching its limit starts the reload, and both reset together after
        // MaxReloadTime; with the defaults, the fifth plasma shot pauses all fire for 2 seconds.
        if (PlasmaShotCount >= MaxPlasmaShotCount || GunShotCount >= MaxGunShotCount) {
            Reloading = true;
            ReloadTimer += Time.deltaTime;

            if (ReloadTimer >= MaxReloadTime) {
                PlasmaShotCount = 0;
                GunShotCount = 0;
                ReloadTimer = 0;
                Reloading = false;
            }
        }


        // PlayerAngle is refreshed every frame, even while reloading or in dialogue.
        Vector3 PlayerDir = Player.transform.position - transform.position;
        PlayerAngle = Vector3.Angle(transform.forward, PlayerDir);
        if (Reloading == false && DialogueOn == false) {
            // Fires only while the boss controller's current destination is the player's
            // transform.
            if (CaeliIBossControl.Destination == Player.transform) {
                for (int i = 0; i < NormalWeaponPos.Length; i++) {
                    NormalWeaponPos[i].transform.LookAt(Player.transform.position);
                }
                // Plasma is used while the player still has shield, and the gun takes over once
                // the shield is at zero and hull remains, so at most one branch runs per frame.
                if (PlayerHealthControl.ShieldHealthValue > 0) {
                    PlasmaROF += Time.deltaTime;
                    // With MaxPlasmaROF 0.05 this allows at most one plasma shot every 0.05
                    // seconds, never more than one per frame, and only inside a 45 degree cone
                    // within 750 units.
                    if (PlasmaROF >= MaxPlasmaROF && PlayerAngle < 45f && CaeliIBossControl.PlayerDistance < 750f) {
                        // Set to a positive value before the call because ShootPlayer only fires
                        // plasma when PlasmaROF is above zero; it is zeroed again afterwards.
                        PlasmaROF = MaxPlasmaROF;
                        ShootPlayer();
                        PlasmaROF = 0;
                    }
                }
                
                if (PlayerHealthControl.ShieldHealthValue <= 0 && PlayerHealthControl.HullHealthValue > 0) {
                    GunROF += Time.deltaTime;
                    if (GunROF >= MaxGunROF && PlayerAngle < 45f && CaeliIBossControl.PlayerDistance < 750f) {
                        // Same pattern as plasma: GunROF must be positive inside ShootPlayer for
                        // the gun branch to fire.
                        GunROF = MaxGunROF;
                        ShootPlayer();
                        GunROF = 0;
                    }
                }
                
            }
        }

    }

    /// <summary>
    /// Fires one pooled shot from the current fire point, flips LeftSideShot, then returns. The
    /// plasma branch needs player shield and a positive PlasmaROF; the gun branch needs no shield,
    /// remaining hull and a positive GunROF. If neither holds, nothing fires and no counter
    /// changes.
    /// </summary>
    public void ShootPlayer() {

        if (PlayerHealthControl.ShieldHealthValue > 0 && PlasmaROF > 0) {
            PlasmaShotCount++;
            GameObject EnemyShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyPlasmaShots);
            // Before activation the shot is given the pool controller, a speed of 2000, and
            // whether it counts as an energy shot.
            EnemyShot.GetComponent<EnemyShotController>().PooledObjectControl = PooledObjectControl;
            EnemyShot.GetComponent<EnemyShotController>().ShotSpeed = 2000;
            EnemyShot.GetComponent<EnemyShotController>().isEnergyShot = true;

            // A false flag fires from NormalWeaponPos[0] and sets the flag, and a true flag fires
            // from NormalWeaponPos[1] and clears it, so consecutive shots swap sides.
            if (LeftSideShot == false) {
                EnemyShot.transform.position = NormalWeaponPos[0].transform.position;
                EnemyShot.transform.rotation = NormalWeaponPos[0].transform.rotation;
                PlasmaROF = 0;
                LeftSideShot = true;
                // Activated only after position and rotation are copied, so it starts at the fire
                // point with the mount's orientation.
                EnemyShot.SetActive(true);
                // Returning keeps each call to a single shot.
                return;
            }

            else if (LeftSideShot == true) {
                EnemyShot.transform.position = NormalWeaponPos[1].transform.position;
                EnemyShot.transform.rotation = NormalWeaponPos[1].transform.rotation;
                PlasmaROF = 0;
                LeftSideShot = false;
                EnemyShot.SetActive(true);
                return;
            }
        }

        // Gun shots share the LeftSideShot flag with plasma, so switching weapons continues the
        // left-right pattern.
        if (PlayerHealthControl.ShieldHealthValue <= 0 && GunROF > 0 && PlayerHealthControl.HullHealthValue > 0) {
            GunShotCount++;
            GameObject EnemyShot = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyGunShots);
            EnemyShot.GetComponent<EnemyShotController>().PooledObjectControl = PooledObjectControl;
            EnemyShot.GetComponent<EnemyShotController>().ShotSpeed = 2000;
            EnemyShot.GetComponent<EnemyShotController>().isEnergyShot = false;

            if (LeftSideShot == false) {
                EnemyShot.transform.position = NormalWeaponPos[0].transform.position;
                EnemyShot.transform.rotation = NormalWeaponPos[0].transform.rotation;
                GunROF = 0;
                LeftSideShot = true;
                EnemyShot.SetActive(true);
                return;

            }

            else if (LeftSideShot == true) {
                EnemyShot.transform.position = NormalWeaponPos[1].transform.position;
                EnemyShot.transform.rotation = NormalWeaponPos[1].transform.rotation;
                GunROF = 0;
                LeftSideShot = false;
                EnemyShot.SetActive(true);
                return;

            }
        }
    }
}
