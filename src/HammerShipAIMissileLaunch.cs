/*
 * Fires salvos of heavy missiles at a given target, one missile from each fire position, and
 * spaces the launches with Invoke timers. SetTarget starts the first salvo. After each full salvo,
 * a delayed check starts another at a faster cadence while the target's health component reports
 * it alive.
 */
using UnityEngine;

public class HammerShipAIMissileLaunch : MonoBehaviour {

    PooledObjectController PooledObjectControl;
    public Transform[] MissileFirePos;
    GameObject Target;
    public int MissilesFired;
    public int MissileFirePosNum;
    float NeededDamage;

	// Use this for initialization
	void Start () {
		if (PooledObjectControl == null)
        {
            PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
        }

        MissileFirePosNum = 0;
        MissilesFired = 0;

    }

    /// <summary>
    /// Damage is sized once here from the target's hull plus shield, or 5000 without a health
    /// component; later salvos reuse this figure.
    /// </summary>
    public void SetTarget(GameObject NewTarget)
    {
        Target = NewTarget;

        if (Target.GetComponent<EnemyHealthController>())
        {
            NeededDamage = Target.GetComponent<EnemyHealthController>().HullHealth + Target.GetComponent<EnemyHealthController>().ShieldHealth;
        }
        else
        {
            NeededDamage = 5000f;
        }
        

        InvokeRepeating("FireAllMissiles", 0, 0.5f);
    }

    public void FireAllMissiles()
    {
        MissilesFired++;

        FireVolley();

        // A salvo ends after one missile per fire position; the counters reset and the alive check
        // runs four seconds later.
        if (MissilesFired == MissileFirePos.Length)
        {
            CancelInvoke("FireAllMissiles");
            MissileFirePosNum = 0;
            MissilesFired = 0;
            Invoke("TargetAliveCheck", 4);
        }
    }

    public void TargetAliveCheck()
    {
        if (Target.GetComponent<EnemyHealthController>())
        {
            if (Target.GetComponent<EnemyHealthController>().isDead)
            {
                CancelInvoke("TargetAliveCheck");
            }
            else
            {
                // Repeat salvos launch every 0.25 seconds instead of 0.5; a target without a
                // health component gets no further salvo.
                InvokeRepeating("FireAllMissiles", 0, 0.25f);
            }
        }

    }


    public void FireVolley()
    {
        GameObject Volley = PooledObjectControl.GetPooledInstance(PooledObjectControl.HeavyMissiles);
        MissileController VolleyController = Volley.GetComponent<MissileController>();
        VolleyController.MissileSpeed = 45000;
        VolleyController.MissileRange = 10000;
        // Each missile carries an equal share, so one salvo totals the sized damage: hull 300 and
        // shield 200 over four positions gives 125 per missile.
        VolleyController.MissileDamage = NeededDamage / MissileFirePos.Length;
        VolleyController.InitialFiredPos = MissileFirePos[MissileFirePosNum].position;
        VolleyController.FiredByPlayer = false;
        Volley.transform.position = MissileFirePos[MissileFirePosNum].position;
        VolleyController.Target = Target;
        Debug.Log(Target.name);
        Volley.transform.LookAt(Target.transform);
        Volley.SetActive(true);

        MissileFirePosNum++;
    }
}
