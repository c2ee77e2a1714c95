using System;
using UnityEngine;


/// <summary>
/// Each ship class is Serializable so its values can be edited in the inspector; inspector values
/// override these defaults.
/// </summary>
[System.Serializable]
public class UlexShip
{
    public float BaseMaxSpeed = 200;                  //Default speed of the player
    public float BaseMaxShield = 150;                 //Default shield value of the player
    public float BaseMaxHull = 275;                   //Default hull value of the player
    public float FuelRecharge = 10;                   //Default fuel recharge value
    public float ShieldRecharge = 15;                 //Default shield recharge value
}

/// <summary>
/// Every class in this file has the same five fields, so code using them has to pick a class by
/// type.
/// </summary>
[System.Serializable]
public class NoxShip
{
    public float BaseMaxSpeed = 210;           //NoxStar maximum speed
    public float BaseMaxShield = 180;          //NoxStar maximum shield
    public float BaseMaxHull = 280;            //NoxStar maximum hull
    /// <summary>
    /// FuelRecharge is 10 for every ship, so only speed, shield, hull and shield recharge differ
    /// between classes.
    /// </summary>
    public float FuelRecharge = 10;            //Default fuel recharge value
    public float ShieldRecharge = 18;          //NoxStar shield recharge rate
}

[System.Serializable]
public class HothamShip
{
    public float BaseMaxSpeed = 220;           //Hotham Speed
    public float BaseMaxShield = 200;          //Hotham Shield
    public float BaseMaxHull = 300;            //Hotham Hull
    public float FuelRecharge = 10;            //Default fuel recharge value
    public float ShieldRecharge = 20;          //Hotham shield recharge rate
}

[System.Serializable]
public class RaithShip
{
    public float BaseMaxSpeed = 230;            //Raith base max speed
    public float BaseMaxShield = 210;           //Raith shield capacity
    public float BaseMaxHull = 325;             //Raith Hull Capacity
    public float FuelRecharge = 10;             //Default fuel recharge value
    public float ShieldRecharge = 21;           //Raith Shield Recharge Rate
}

[System.Serializable]
public class AjaxShip
{
    /// <summary>
    /// Speed rises by 10 for each class from UlexShip at 200 up to RevenantShip at 270.
    /// </summary>
    public float BaseMaxSpeed = 240;                   //Ajax starting move speed
    public float BaseMaxShield = 230;                  //Ajax sheild upgrade
    /// <summary>
    /// Hull is not always increasing: AjaxShip at 300 is below RaithShip at 325.
    /// </summary>
    public float BaseMaxHull = 300;                    //Ajax increased hull capacity
    public float FuelRecharge = 10;                    //Default fuel recharge value
    public float ShieldRecharge = 23;                  //Ajax shield recharge rate
}

[System.Serializable]
public class FoxFireShip
{
    public float BaseMaxSpeed = 250;                  //FoxFire max move speed
    public float BaseMaxShield = 250;                 //FoxFire max shield size
    public float BaseMaxHull = 325;                   //FoxFire max hull size
    public float FuelRecharge = 10;                   //Default fuel recharge value
    public float ShieldRecharge = 25;                 //FoxFire shield recharge rate
}

[System.Serializable]
public class GladiusShip
{
    public float BaseMaxSpeed = 260;                  //Gladius maximum speed
    public float BaseMaxShield = 270;                 //Gladius maximum shield size
    public float BaseMaxHull = 350;                   //Gladius maximum hull size
    public float FuelRecharge = 10;                   //Default fuel recharge value
    public float ShieldRecharge = 27;                 //Gladius shield recharge
}

[System.Serializable]
public class RevenantShip
{
    public float BaseMaxSpeed = 270;            //Revenant maximum speed
    public float BaseMaxShield = 300;           //Revenant maximum shield
    public float BaseMaxHull = 400;             //Revenant maximum hull
    public float FuelRecharge = 10;             //Default fuel recharge value
    /// <summary>
    /// Shield recharge is 10 percent of max shield for every class, for example 300 gives 30.
    /// </summary>
    public float ShieldRecharge = 30;           //Revenant shield recharge
}
