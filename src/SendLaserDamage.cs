/*
 * Keeps one enemy health target for a laser trigger and damages it every frame. OnTriggerEnter
 * picks the target, OnTriggerStay turns damage on while a target is held, and OnTriggerExit clears
 * both when the target's collider leaves.
 */
using UnityEngine;

public class SendLaserDamage : MonoBehaviour {

    bool SendLaserDamageCall;
    [HideInInspector] public EnemyHealthController EnemyHealthControl;
    /// <summary>
    /// Scratch array filled only when the entered collider has no health component of its own.
    /// </summary>
    EnemyHealthController[] EnemyHealthControls;

	// Update is called once per frame
	void Update () {
	    if(EnemyHealthControl != null)
        {
            if (SendLaserDamageCall)
            {
                // Called once per rendered frame while the flag is set, so damage dealt per second
                // follows the frame rate.
                EnemyHealthControl.TakeLaserDamage();
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // Layers 13 and 27 are accepted even when the tag is not "Enemy".
        if (other.gameObject.CompareTag("Enemy") || other.gameObject.layer == 13 || other.gameObject.layer == 27)
        {
            if (other.gameObject.GetComponent<EnemyHealthController>())
            {
                // Entering a different enemy replaces the current target rather than adding a
                // second one.
                if(EnemyHealthControl != other.gameObject.GetComponent<EnemyHealthController>())
                {
                    EnemyHealthControl = other.gameObject.GetComponent<EnemyHealthController>();
                }
            }
            else
            {
                // Covers child colliders whose health component sits on a parent; the first entry
                // found is used.
                EnemyHealthControls = other.gameObject.GetComponentsInParent<EnemyHealthController>();
                if (EnemyHealthControls.Length > 0)
                {
                    EnemyHealthControl = EnemyHealthControls[0] as EnemyHealthController;
                }
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (EnemyHealthControl != null)
        {
            // Any collider staying in the trigger sets the flag, as long as a target is already
            // held.
            SendLaserDamageCall = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Only a collider that resolves to the tracked enemy clears the target.
        if (EnemyHealthControl != null && other.gameObject.GetComponentInParent<EnemyHealthController>() == EnemyHealthControl)
        {
            EnemyHealthControl = null;
            SendLaserDamageCall = false;
        }
    }
}
