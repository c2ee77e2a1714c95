/*
 * Turns the SatCom mesh toward Devon after StartRotation and back to its starting rotation after
 * ResetSatCom. InPlace reports that the turn toward Devon has finished, and ResetSatCom clears it
 * and resets the attached hackable object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using Fungus;
using UnityEngine.SceneManagement;


public class DevonSatComMovementController : MonoBehaviour {

    [Space(10)]
    [Header("Rotation Points")]
    [Space(10)]
    public GameObject Devon;
    public GameObject SatComMesh;
    private Quaternion InitialRotation;
    private Quaternion RotateTo;

    public float RotateSpeed = 2;

    public bool InPlace;
    public bool PointAtDevon;

    private DevonSatComFiringController SatFiringControl;
    public SphereCollider HackTrigger;
    public HackableObjectController HackControl;

	// Use this for initialization
	void Start ()
    {
        SatFiringControl = GetComponent<DevonSatComFiringController>();

        // This world-space rotation is captured once, and the return turn targets it.
        InitialRotation = SatComMesh.transform.rotation;

        InPlace = false;
        PointAtDevon = false;
    }

    private void Update()
    {
        if (PointAtDevon == true)
        {

            RotateTo = Quaternion.LookRotation(Devon.transform.position - SatComMesh.transform.position);

            // RotateSpeed is in degrees per second, so with the default of 2 a 90 degree turn
            // takes 45 s. The target is recomputed every frame, so the mesh follows Devon if it
            // moves.
            SatComMesh.transform.rotation = Quaternion.RotateTowards(SatComMesh.transform.rotation, RotateTo, RotateSpeed * Time.deltaTime);

            // Unity compares quaternions approximately, so this holds once RotateTowards reaches
            // the target.
            if (SatComMesh.transform.rotation == RotateTo)
            {
                if (InPlace == false)
                {
                    InPlace = true;
                }
            }        
        }
        else
        {
            if (SatComMesh.transform.rotation != InitialRotation)
            {
                SatComMesh.transform.rotation = Quaternion.RotateTowards(SatComMesh.transform.rotation, InitialRotation, RotateSpeed * Time.deltaTime);
            }
        }
    }

    public void StartRotation()
    {
        PointAtDevon = true;
    }

    public void ResetSatCom()
    {
        PointAtDevon = false;
        InPlace = false;
        HackControl.ResetToDefault();
    }
}
