/*
 * ViewShip picks a ship by list index and sets a target point at its position plus ShipOffSet.
 * Update then moves the camera toward that point at 100 units per second, so the camera glides
 * rather than jumps.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameData;

public class ShipSelectionShipMover : MonoBehaviour {

    public Transform ShipViewCamera;

    public Vector3 CurrentShipViewing;
    public Vector3 ShipOffSet;
    public List<Transform> ShipTransforms = new List<Transform>(); 

    public void ViewShip(int ShipTransformNum)
    {
        CurrentShipViewing = ShipTransforms[ShipTransformNum].position + ShipOffSet;
    }

    private void Update()
    {
        ShipViewCamera.transform.position = Vector3.MoveTowards(ShipViewCamera.transform.position, CurrentShipViewing, 100 * Time.deltaTime);
    }
}
