/*
 * Gives a pooled carpet bomb its own shield and hull that player shots wear down, and handles its
 * death. OnEnable refills both pools and binds the on-screen indicator, and OnDisable releases it.
 * Death plays the shared explosion effect at the bomb with distance-scaled volume, reparents the
 * bomb under the pooled enemy holder and deactivates it. Plasma shots hit the shield at full
 * strength and the hull at a tenth, gun shots the reverse, so each weapon is strong against one
 * layer.
 */
using UnityEngine;
using Greyman;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class CarpetBombHealthController : MonoBehaviour {

    /// <summary>
    /// Both pools are refilled from these on every enable.
    /// </summary>
    public float MaxBombShieldHealth=50, MaxBombHullHealth=50;

    /// <summary>
    /// Shield is emptied first, then hull, and the bomb dies when hull reaches zero.
    /// </summary>
    public float BombShieldHealth, BombHullHealth;

    /// <summary>
    /// Guards OnCollisionEnter so hits after Death are ignored; OnDisable clears it for the next
    /// reuse.
    /// </summary>
    public bool isDead;

    GameObject ShipExplosion;

    ParticleSystem ShipExplosionPS;

    AudioSource ShipExplosionAS;

    public GameObject ThisEnemyIndicator;


    public string ShipName;

    PooledObjectController PooledObjectControl;
    Transform PooledIndicatorHolder, PooledEnemyHolder;

    OffScreenIndicator OffScreenInd;

    OffScreenIndicatorManagerCanvas OffScreenIndManagerCanvas;

    GameObject OnScreenIndicatorCanvas, Indicator;

    ShipCamFollow CameraFollowControl;
    // Use this for initialization
    void Start () {

        BombShieldHealth = MaxBombShieldHealth;

        // Death writes this component's Frequency, so the main camera must carry ShipCamFollow.
        CameraFollowControl = Camera.main.GetComponent<ShipCamFollow>();

        // The explosion object is shared and found by tag, and each Death moves it to the dying
        // bomb.
        ShipExplosion = GameObject.FindGameObjectWithTag("ShipExplosionEffect");
        ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
        ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();

        OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas");

        OffScreenInd = FindObjectOfType<OffScreenIndicator>();
        PooledObjectControl = FindObjectOfType<PooledObjectController>();

        PooledEnemyHolder = PooledObjectControl.PooledEnemyHolder;

        if (Indicator != null) {
            Indicator.transform.SetParent(OnScreenIndicatorCanvas.transform, false);
            Indicator.SetActive(true);
            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = null;
            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = this.gameObject;
            Indicator.GetComponentInChildren<Text>().text = ShipName;
        }
    }

    /// <summary>
    /// Runs on every activation from the pool, restoring full shield and hull.
    /// </summary>
    void OnEnable() {
        BombShieldHealth = MaxBombShieldHealth;
        BombHullHealth = MaxBombHullHealth;
        if (Indicator == null) {
            PooledObjectControl = FindObjectOfType<PooledObjectController>();
            OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas");
        }
        if (Indicator != null) {

            Indicator.transform.SetParent(OnScreenIndicatorCanvas.transform, false);
            Indicator.SetActive(true);
            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = null;
            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = this.gameObject;
            Indicator.GetComponent<EnemyIndicator>().UpdateIndicatorType();
            Indicator.GetComponentInChildren<Text>().text = ShipName;
        }
    }

    public void OnDisable() {
        // Cleared on disable so a reused bomb accepts hits again.
        isDead = false;
        if (Indicator != null) {
            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = null;
            Indicator.GetComponentInChildren<Text>().text = null;
            Indicator.SetActive(false);
            Indicator = null;
        }
    }


    public void Death() {
        isDead = true;
        ShipExplosion.transform.position = transform.position;
        ShipExplosionPS.Play();

        //Gets distance of explosion to player ship normal
        float ExplosionDistance = Vector3.Distance(this.transform.position, Camera.main.transform.position);

        // Linear falloff: at 250 units with a maxDistance of 1000 the volume is 0.75, and at the
        // camera it is 1.
        ShipExplosionAS.volume = 1.0f - (ExplosionDistance / ShipExplosionAS.maxDistance);


        ShipExplosionAS.Play();

        ThisEnemyIndicator.SetActive(false);
        ThisEnemyIndicator.transform.SetParent(PooledIndicatorHolder, false);
        gameObject.transform.SetParent(PooledEnemyHolder, false);
        CameraFollowControl.Frequency = 2.5f;
        // Deactivating last runs OnDisable, which clears isDead and releases the indicator.
        gameObject.SetActive(false);
    }
    
    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.GetComponent<PlayerPlasmaShotController>() && !isDead) {
            float ShotDamage = collision.gameObject.GetComponent<PlayerPlasmaShotController>().ShotDamage;
            // Example with a 20 damage plasma shot: shield 50 becomes 30, and once the shield is
            // empty each hit removes 2 hull.
            if (BombShieldHealth > 0) {
                BombShieldHealth -= ShotDamage;
                // Clamping to zero lets the hull check below run in the same hit, so the shot that
                // breaks the shield also chips the hull by a tenth.
                if (BombShieldHealth <= 0) {
                    BombShieldHealth = 0;
                }
            }
            if (BombShieldHealth <= 0 && BombHullHealth > 0) {
                BombHullHealth -= (ShotDamage / 10);
                if (BombHullHealth <= 0) {
                    BombHullHealth = 0;
                    Death();
                }
            }

        }

        else if (collision.gameObject.GetComponent<PlayerGunShotController>() && !isDead) {
            // Gun shots reverse the ratio: a tenth of their damage on the shield, full damage on
            // the hull.
            float ShotDamage = collision.gameObject.GetComponent<PlayerGunShotController>().ShotDamage;
            if (BombShieldHealth > 0) {
                BombShieldHealth -= (ShotDamage / 10);
                if (BombShieldHealth <= 0) {
                    BombShieldHealth = 0;
                }
            }
            if (BombShieldHealth <= 0 && BombHullHealth > 0) {
                BombHullHealth -= (ShotDamage);
                if (BombHullHealth <= 0) {
                    BombHullHealth = 0;
                    Death();
                }
            }
        }
    }
}
