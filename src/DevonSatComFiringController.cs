/*
 * Fires the SatCom's beam at Devon's shield for a fixed time and then starts the shields-down
 * event. While FireBeam is true, Update counts toward MaxTimeToFire and raycasts from
 * FiringInitialPos every frame. When time runs out, it resets the SatCom's movement controller,
 * calls StartShieldsDownEvent on DevonFightController and clears FireBeam. While FireBeam is
 * false, the beam and hit effect are hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using Fungus;
using UnityEngine.SceneManagement;

public class DevonSatComFiringController : MonoBehaviour {

    private DevonSatComMovementController SatComMoveControl;

    [Space(10)]
    [Header("Attack Devon Items")]
    [Space(10)]
    public GameObject BeamStartParticleEffect;
    public GameObject AttackHitParticleEffect;
    public GameObject AttackBeam;
    public Transform FiringInitialPos;

    public bool FireBeam;

    [Space(10)]
    [Header("Devon Items")]
    [Space(10)]
    public GameObject DevonShield;
    public DevonFightController DevonFightControl; 

    [Space(10)]
    [Header("Timers")]
    [Space(10)]
    public float MaxTimeToFire = 10;
    private float FireTimer;

    private RaycastHit hit;

    private void Start()
    {
        SatComMoveControl = GetComponent<DevonSatComMovementController>();

        FireBeam = false;

        BeamStartParticleEffect.SetActive(false);

        if (AttackHitParticleEffect.activeInHierarchy)
        {
            AttackHitParticleEffect.SetActive(false);
        }

        if (AttackBeam.activeInHierarchy)
        {
            AttackBeam.SetActive(false);
        }

        

    }

    private void Update()
    {
        if (FireBeam == true)
        {
  

            FireTimer += Time.deltaTime;

            // The timer is checked before the raycast, so the expiring frame still places the hit
            // effect, and the next frame hides it.
            if (FireTimer >= MaxTimeToFire)
            {
                FireTimer = 0;
                SatComMoveControl.ResetSatCom();
                DevonFightControl.StartShieldsDownEvent();
                FireBeam = false;
            }

            if (Physics.Raycast(FiringInitialPos.position, FiringInitialPos.forward, out hit))
            {
                // The beam and hit effect appear only when the first collider hit is DevonShield
                // itself. A hit on anything else, or no hit at all, leaves them as they were.
                if (hit.collider.gameObject == DevonShield)
                {
                    if (AttackHitParticleEffect.activeInHierarchy == false)
                    {
                        AttackHitParticleEffect.SetActive(true);
                    }

                    if (AttackBeam.activeInHierarchy == false)
                    {
                        AttackBeam.SetActive(true);
                    }

                    AttackHitParticleEffect.transform.position = hit.point;
                }
            }
        }
        else
        {
            if (AttackHitParticleEffect.activeInHierarchy == true)
            {
                AttackHitParticleEffect.SetActive(false);
            }

            if (AttackBeam.activeInHierarchy == true)
            {
                AttackBeam.SetActive(false);
            }
        }
    }
}
