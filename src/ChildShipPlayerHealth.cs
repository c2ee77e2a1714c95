/*
 * Applies enemy shot and missile damage to the player's shield and hull when this child collider
 * is hit, while the parent PlayerHealth keeps the real values. Each hit copies the parent's shield
 * and hull into local fields, subtracts damage here, and writes them back with UpdatePlayerHealth,
 * so the copy has to be refreshed before damage and written back after it. Hits do no damage while
 * ShipMovement reports a barrel roll, but lasting contact still pauses shield regeneration and
 * laser triggers still deal damage through the parent.
 */
using UnityEngine;

public class ChildShipPlayerHealth : MonoBehaviour
{
    public PlayerHealth ParentPlayerHealthScript;
    private float ShieldHealthValue;
    private float HullHealthValue;
    private AudioSource CollisionAudioSource;
    public ShipMovement PlayerControl;
    private Vector3 ContactHitPoint;
    private void Start()
    {
        CollisionAudioSource = ParentPlayerHealthScript.CollisionAudioSource;
    }
    private void Update()
    {
        // Local copies are refreshed every frame and on every hit, so damage below starts from the
        // parent's current values; UpdatePlayerHealth writes them back.
        ShieldHealthValue = ParentPlayerHealthScript.ShieldHealthValue;
        HullHealthValue = ParentPlayerHealthScript.HullHealthValue;

        
    }

        private void OnCollisionEnter(Collision collision)
    {
        Update();
        if (!PlayerControl.BarrelRoll)
        {
            float ShotDamage;
            // Shots on layer 12 stop shield regeneration and restart its delay timer before any
            // damage is taken.
            if (collision.gameObject.layer == 12)
            {
                ParentPlayerHealthScript.CanRegenShields = false;
                ParentPlayerHealthScript.ShieldRegenStartTimer = 0.0f;

                if (collision.gameObject.GetComponent<EnemyShotController>())
                {
                    ShotDamage = collision.gameObject.GetComponent<EnemyShotController>().ShotDamage;
                    // A shot that empties the shield also passes the hull check below with its
                    // full damage: a shield of 5 and a shot of 8 leave the shield at -3 and take 8
                    // from the hull.
                    if (ShieldHealthValue > 0)
                    {
                        ShieldHealthValue -= ShotDamage;
                        CollisionAudioSource.PlayOneShot(ParentPlayerHealthScript.PlayerGetHit[0], 1);
                    }
                    if (ShieldHealthValue <= 0 && HullHealthValue > 0)
                    {
                        HullHealthValue -= ShotDamage;
                        CollisionAudioSource.PlayOneShot(ParentPlayerHealthScript.PlayerGetHit[1], 1);
                    }
                    UpdatePlayerHealth();
                }

                // Capital shot damage follows the same shield-then-hull rule as the block above.
                if (collision.gameObject.GetComponent<EnemyCapShotController>())
                {
                    ShotDamage = collision.gameObject.GetComponent<EnemyCapShotController>().ShotDamage;
                    if (ShieldHealthValue > 0)
                    {
                        ShieldHealthValue -= ShotDamage;
                        CollisionAudioSource.PlayOneShot(ParentPlayerHealthScript.PlayerGetHit[0], 1);
                    }
                    if (ShieldHealthValue <= 0 && HullHealthValue > 0)
                    {
                        HullHealthValue -= ShotDamage;
                        CollisionAudioSource.PlayOneShot(ParentPlayerHealthScript.PlayerGetHit[1], 1);
                    }
                    UpdatePlayerHealth();

                }
            }
        

            float MissileDamage; float OverFlow;
            // Missiles pass only the excess from shield to hull, and each branch returns early, so
            // missile hits skip the glitch roll and grind effect below.
            if (collision.gameObject.CompareTag("EnemyMissile") || collision.gameObject.layer == 27)
            {
                MissileDamage = collision.gameObject.GetComponent<EnemyMissileController>().MissileDamage;
                if (ShieldHealthValue > MissileDamage)
                {
                    ShieldHealthValue -= MissileDamage;
                    UpdatePlayerHealth();
                    return;
                }

                // Example: a shield of 20 and a missile of 50 set the shield to 0 and take the 30
                // overflow from the hull, floored at 0.
                if (ShieldHealthValue <= MissileDamage && ShieldHealthValue > 0)
                {
                    OverFlow = MissileDamage - ShieldHealthValue;
                    ShieldHealthValue = 0;
                    HullHealthValue -= OverFlow;
                    if (HullHealthValue <= 0)
                    {
                        HullHealthValue = 0;
                    }
                    UpdatePlayerHealth();
                    return;
                }

                // This is reached only when the shield is already at 0 or below; a missile at or
                // above the remaining hull sets the hull to 0.
                if (HullHealthValue > MissileDamage)
                {
                    HullHealthValue -= MissileDamage;
                    if (HullHealthValue <= 0)
                    {
                        HullHealthValue = 0;
                    }
                    UpdatePlayerHealth();
                    return;
                }

                if (HullHealthValue <= MissileDamage)
                {
                    HullHealthValue = 0;
                    UpdatePlayerHealth();
                    return;
                }
            }

            if (collision.gameObject.layer == 16)
            {
              
            }

            if (collision.gameObject.tag == "Asteroid")
            {
                
            }

            // The int overload of Random.Range returns 0 to 99, so values 0 through 5 give a 6 in
            // 100 chance of setting the parent's Glitch flag.
            float GlitchRandom = UnityEngine.Random.Range(0, 100);
            if (GlitchRandom <= 5)
            {
                ParentPlayerHealthScript.Glitch = true;
            }

            // The parent's shared grind particle effect is moved to the first contact point and
            // replayed.
            ContactHitPoint = collision.contacts[0].point;
            ParentPlayerHealthScript.CollisionGrind.transform.position = ContactHitPoint;
            ParentPlayerHealthScript.CollisionGrind.SetActive(true);
            ParentPlayerHealthScript.CollisionGrind.GetComponent<ParticleSystem>().Play();

        }
        // During a barrel roll this writes back the values that were just copied, leaving the
        // parent unchanged.
        UpdatePlayerHealth();

        
    }

    private void OnCollisionStay(Collision collision)
    {

        // Any lasting contact other than pickups and layers 12 and 16 keeps resetting the regen
        // timer, so scraping along geometry holds shield regeneration off.
        if (collision.gameObject.tag != "PickUp" && collision.gameObject.layer != 12 && collision.gameObject.layer != 16)
        {
            ParentPlayerHealthScript.CanRegenShields = false;
            ParentPlayerHealthScript.ShieldRegenStartTimer = 0.0f;
        }
        
    }

    private void OnCollisionExit(Collision collision)
    {
        
        
    }

    

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("LaserHit"))
        {
            ParentPlayerHealthScript.TakeLaserDamage(3);
        }
    }

    /// <summary>
    /// OnTriggerStay runs every physics step while the collider stays inside, so a laser deals 3
    /// per step on top of the 3 from entering.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("LaserHit"))
        {
            ParentPlayerHealthScript.TakeLaserDamage(3);
        }
    }





    /// <summary>
    /// Pushes the local copies to the parent; damage computed above is lost if this is skipped.
    /// </summary>
    public void UpdatePlayerHealth()
    {
        ParentPlayerHealthScript.ShieldHealthValue = ShieldHealthValue;
        ParentPlayerHealthScript.HullHealthValue = HullHealthValue;
    }

}
