/*
 * Watches the Rewired player's TargetLock button and whether CurrentSelectedTarget is still
 * active, checking only while no dialogue is open and the cursor's aim assist is off.
 */
using UnityEngine;
using Rewired;
using UnityEngine.EventSystems;

public class CurrentTargetController : MonoBehaviour
{
    private Player PlayerInput;
    private ShipMovement ShipControl;
    public GameObject CurrentSelectedTarget;

    public EventSystem es;
    public bool DialogueOn;

    private CursorController CursorControl;

    // Start is called before the first frame update
    void Start()
    {
        ShipControl = GetComponent<ShipMovement>();
        // The Rewired player is looked up from ShipMovement's PlayerID, so ShipMovement must sit
        // on the same object.
        PlayerInput = ReInput.players.GetPlayer(ShipControl.PlayerID);
        DialogueOn = false;
        CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();


    }

    // Update is called once per frame
    private void Update()
    {

        if (!DialogueOn && !CursorControl.AimAssist)
        {

            if (PlayerInput.GetButtonDown("TargetLock") && CursorControl.GoResults.Count == 0)
            {
            }




            if (CurrentSelectedTarget != null && !CurrentSelectedTarget.activeInHierarchy)
            {

            }
        }
    }

    


}
