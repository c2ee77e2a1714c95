/*
 * Holds inspector-assigned lists of store buttons, one list per item category: energy and cannon
 * weapons, engines, shields and hulls. The class has no methods acting on them.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

[System.Serializable]
public class ShipLoadOutController : MonoBehaviour {

    //THe store where weapons are gotten from

    //All weapons 
    public List<Button> StoreEnergyWeapons = new List<Button>();
    public List<Button> StoreCannonWeapons = new List<Button>();
    public List<Button> StoreEngines = new List<Button>();
    public List<Button> StoreShields = new List<Button>();
    public List<Button> StoreHulls = new List<Button>();

}
