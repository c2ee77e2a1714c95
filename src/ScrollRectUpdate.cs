/*
 * Nudges two UI scrollbars, one for missions and one for ships, either by steps sized to the
 * length of a button list or to an absolute value when a joystick drives the UI. The Rewired
 * player is looked up in Start from PlayerID, so the Set methods need Start to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ScrollRectUpdate : MonoBehaviour {

    Rewired.Player PlayerInput;
    public int PlayerID;

    public List<Button> Missions = new List<Button>();
    public Scrollbar ShipSelectionScrollBar;

    public List<Button> Ships = new List<Button>() ;
    public Scrollbar MissionSelectionScrollBar;

    void Start()
    {
        PlayerInput = ReInput.players.GetPlayer(PlayerID);
    }

    public void MoveMission(int MissionNum)
    {
        float MissionsCount = Missions.Count;

        if(MissionNum == 0)
        {
            MissionSelectionScrollBar.value = MissionSelectionScrollBar.value;
        }
        else
        {
            // The step is one list entry's share of the bar: with 4 missions, MissionNum 1 adds
            // 0.25. MissionsCount is a float, so this is not integer division.
            MissionSelectionScrollBar.value += MissionNum / MissionsCount;
        }
    }




    public void MoveShip(int ShipNum)
    {
        float ShipCount = Ships.Count;

        if (ShipNum == 0)
        {
            ShipSelectionScrollBar.value = ShipSelectionScrollBar.value;
        }
        else
        {
            // Ships move the opposite way: ShipNum 1 with 5 ships subtracts 0.2.
            ShipSelectionScrollBar.value -= ShipNum / ShipCount;
        }

    }


    public void SetScrollValueForShip(float ShipValue)
    {
        // Applies only when Rewired reports a joystick as the current source of either UI axis
        // action; mouse or keyboard input leaves the bar as it is.
        if(PlayerInput.IsCurrentInputSource("UIHorizontal", ControllerType.Joystick) || PlayerInput.IsCurrentInputSource("UIVertical", ControllerType.Joystick))
        {
            ShipSelectionScrollBar.value = ShipValue;
        }


    }


    public void SetScrollValueForMissions(float MissionValue)
    {      
        if (PlayerInput.IsCurrentInputSource("UIHorizontal", ControllerType.Joystick) || PlayerInput.IsCurrentInputSource("UIVertical", ControllerType.Joystick))
        {
            MissionSelectionScrollBar.value = MissionValue;
        }


    }

}
