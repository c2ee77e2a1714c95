using UnityEngine;
using static GameData;

/// <summary>
/// Orbits this object around the chosen ship model, starting with the ship stored in GameData.GameManager.
/// </summary>
public class SelectedShipRotate : MonoBehaviour {

    public Vector3 AxisToRotateAround;
    public float RotateSpeed;
    public float TargetOffset = 20f;
    public GameObject Target;

    public GameObject[] AllShipModels;


	void Start () {

        int ModelNum = GameData.GameManager.CurrentShip ;

       // CurrentShip must be a valid index into AllShipModels.
       SwitchTarget(AllShipModels[ModelNum]);


    }

    private void Update()
    {
        transform.RotateAround(Target.transform.position, AxisToRotateAround, RotateSpeed * Time.deltaTime);
    }

    public void SwitchTarget(GameObject NewTarget)
    {
        Target = NewTarget;
        // Places the object TargetOffset units along the ship's forward axis and facing it, before
        // the orbit begins.
        transform.position = Target.transform.position + (Target.transform.forward * TargetOffset);
        transform.LookAt(Target.transform);

    }
}
