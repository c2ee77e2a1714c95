/*
 * Makes a pooled carpet bomb tumble, grow over time and explode on its first collision. Update
 * spins it slowly and raises a target scale in steps that the actual scale chases. OnDisable
 * resets the scale and hit latch so a reused bomb starts small again. OnCollisionEnter damages the
 * player or a layer 14 target, spawns an impact effect, pushes the struck body and calls Death on
 * the parent's CarpetBombHealthController.
 */
using UnityEngine;

public class CarpetBombController : MonoBehaviour {

    /// <summary>
    /// Damage per hit to the player; targets on layer 14 take double.
    /// </summary>
    public float Damage = 25;
    public float ScaleUpTime = 3f;

    public float MaxScaleValue = 500f, ScaleUpIncrement = 50f;
    float ScaleUpTimer;

    Vector3 CurrentScale;

    PooledObjectController PooledObjectControl;

    bool PlayerHit;

    CarpetBombHealthController CarpetBombHealth;
    // Use this for initialization
    void Start () {
        PooledObjectControl = FindObjectOfType<PooledObjectController>();
        PlayerHit = false;
        CarpetBombHealth = GetComponentInParent<CarpetBombHealthController>();
    }
	
	// Update is called once per frame
	void Update () {
        // Spins 10 degrees per second around each axis, independent of frame rate.
        transform.Rotate((10f * (Time.deltaTime)), (10f * (Time.deltaTime)), (10f * (Time.deltaTime)));

        ScaleUpTimer += Time.deltaTime;

        // Every ScaleUpTime seconds the target scale grows by ScaleUpIncrement, up to MaxScaleValue.
        if (ScaleUpTimer >= ScaleUpTime && transform.localScale != new Vector3(MaxScaleValue, MaxScaleValue, MaxScaleValue)) {
            // The new target is the current scale plus the increment, capped at MaxScaleValue;
            // building on the actual scale rather than the old target keeps growth from running
            // ahead of the visible size.
            CurrentScale = Vector3.one * Mathf.Min(transform.localScale.z + ScaleUpIncrement, MaxScaleValue);
            ScaleUpTimer = 0;
        }

        if (transform.localScale != CurrentScale) {
            // Scale moves at 15 units per second, so a 50 unit step takes about 3.3 seconds,
            // longer than the default 3 second interval; the bomb therefore grows almost
            // continuously until it reaches 500.
            transform.localScale = Vector3.MoveTowards(transform.localScale, CurrentScale, (5f * 3) * Time.deltaTime);
        }
        
    }

    void OnDisable() {
        // Resetting here means the next activation starts at scale 2 with a matching target and a
        // fresh hit latch.
        transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
        CurrentScale = new Vector3(2.0f, 2.0f, 2.0f);
        ScaleUpTimer = 0;
        PlayerHit = false;
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.tag == "Player" && PlayerHit == false) {
            PlayerHealth PlayerHealthControl = collision.gameObject.GetComponent<PlayerHealth>();
            // Shield takes damage first, and because the hull check runs afterwards, a hit that
            // pushes the shield to zero or below also damages the hull; for example, shield 10
            // with Damage 25 ends at -15 shield and 25 lost from hull.
            if (PlayerHealthControl.ShieldHealthValue > 0) {
                PlayerHealthControl.ShieldHealthValue -= Damage;
            }

            if (PlayerHealthControl.ShieldHealthValue <= 0 && PlayerHealthControl.HullHealthValue > 0) {
                PlayerHealthControl.HullHealthValue -= Damage;
            }
        }
        // Layer 14 objects are handled as AI targets and take twice the damage.
        if (collision.gameObject.layer == 14 && PlayerHit == false) {
            AITargetHealthController AITargetHealthControl = collision.gameObject.GetComponent<AITargetHealthController>();
            if (AITargetHealthControl.ShieldHealthValue > 0) {
                AITargetHealthControl.ShieldHealthValue -= (Damage * 2);
            }

            if (AITargetHealthControl.ShieldHealthValue <= 0 && AITargetHealthControl.HullHealthValue > 0) {
                AITargetHealthControl.HullHealthValue -= (Damage * 2);
            }
        }
        // This part runs for any collision, not only with the player or layer 14; the impact
        // effect is parented to the struck object so it moves with it.
        GameObject Hit = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyEnergyShotCollisions);
        Hit.transform.position = collision.contacts[0].point;
        Hit.transform.parent = collision.gameObject.transform;
        Hit.gameObject.SetActive(true);
        Vector3 ForceVec = collision.gameObject.transform.position - collision.contacts[0].point;
        // Impulse of magnitude one, directed from the contact point toward the struck object's
        // centre.
        collision.gameObject.GetComponent<Rigidbody>().AddForceAtPosition(ForceVec.normalized, collision.contacts[0].point, ForceMode.Impulse);

        CarpetBombHealth.Death();
        // Latch stops repeated damage from this bomb until OnDisable clears it.
        PlayerHit = true;
    }
}
