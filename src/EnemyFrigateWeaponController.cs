/*
 * Runs a frigate's cannon fire. A rate-of-fire timer arms one shot at a time, and each shot is
 * taken from the object pool, configured, aimed at CurrentTarget and launched from the next muzzle
 * in CannonPos. Shots are counted, and after a full magazine arming pauses until CannonReloadTime
 * has passed. FireMissiles launches pooled missiles from MissilePos in the same way, but Update
 * does not call it.
 */
using UnityEngine;

public class EnemyFrigateWeaponController : MonoBehaviour {

    public GameObject CurrentTarget;
    public Transform[] CannonPos;
    public Transform[] MissilePos;
    private PooledObjectController PooledObjectControl;
    public float CannonFireTimer;
    public float CannonReloadTime = 10f;
    public float CannonMaxROF;
    public bool CanFireCannon;
    public int CannonShotCounter;
    public int MissileShotCounter;
    public bool CannonReloading;
    public float CannonReloadTimer;
    public int CannonWeaponToFire;
    public int MissileWeaponToFire;

    void Start(){
        // The pool is looked up by tag once, and both fire methods use it, so neither can work
        // before Start has run.
        PooledObjectControl = GameObject.FindGameObjectWithTag ("PooledObjects").GetComponent<PooledObjectController> ();
        CanFireCannon = false;
        CannonReloading = false;
        MissileWeaponToFire = 0;
        CannonWeaponToFire = 0;
    }


    //Fire Weapons
    void Update(){
        if (CanFireCannon == false) {
            // Arming stops once the counter passes 50. A shot can fire at each count from 0 to 50,
            // so a magazine holds 51 shots.
            if (CannonShotCounter <= 50) {
                CannonFireTimer += Time.deltaTime;

                if (CannonFireTimer >= CannonMaxROF) {
                    CanFireCannon = true;
                    CannonFireTimer = 0;
                }
            }

        }

        if (CurrentTarget) {
            // An armed shot waits until a target exists, and the flag stays true until then.
            if(CanFireCannon == true){
                FireCannons ();
            }
        }
        if (CannonShotCounter > 50) {
            CannonReloadTimer += Time.deltaTime;

            if (CannonReloadTimer >= CannonReloadTime) {
                // With CannonReloadTime at 10, arming resumes 10 seconds after the 51st shot.
                CannonShotCounter = 0;
                CannonReloadTimer = 0;
            }
        }
    }

    //Fire Cannons
    public void FireCannons(){
        GameObject cannon = PooledObjectControl.GetPooledInstance (PooledObjectControl.EnemyGunShots);
        cannon.transform.position = CannonPos [CannonWeaponToFire].transform.position;
        cannon.transform.LookAt (CurrentTarget.transform);
        EnemyShotController ECS = cannon.GetComponent<EnemyShotController> ();
        ECS.ShotRange = 15000f;
        ECS.ShotSpeed = 1500f;
        ECS.InitialPos = CannonPos [CannonWeaponToFire].transform.position;
        ECS.ShotScaleFactor = 20f;
        ECS.isEnergyShot = false;
        ECS.PooledObjectControl = PooledObjectControl;
        cannon.SetActive (true);
        CannonShotCounter += 1;
        // The muzzle index cycles, so with three cannons it goes 0, 1, 2, 0.
        CannonWeaponToFire += 1;
        if (CannonWeaponToFire >= CannonPos.Length) {
            CannonWeaponToFire = 0;
        }
        CanFireCannon = false;
    }

    public void FireMissiles(){
        GameObject missile = PooledObjectControl.GetPooledInstance (PooledObjectControl.EnemyTorpedos);
        missile.transform.position = MissilePos [MissileWeaponToFire].transform.position;
        missile.transform.LookAt (CurrentTarget.transform);
        EnemyMissileController EMC = missile.GetComponent<EnemyMissileController> ();
        EMC.MissileRange = 15000f;
        EMC.MissileSpeed = 15000f;
        EMC.InitialFiredPos = MissilePos [MissileWeaponToFire].transform.position;
        missile.SetActive (true);
        MissileShotCounter += 1;
        MissileWeaponToFire += 1;
        if (MissileWeaponToFire >= MissilePos.Length) {
            MissileWeaponToFire = 0;
        }
        CanFireCannon = false;
    }
}
