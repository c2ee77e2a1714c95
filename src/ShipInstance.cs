using UnityEngine;

/// <summary>
/// Data asset for one ship, read by ShipButton at Start.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "Ship Instance", menuName = "New Ship")]
public class ShipInstance : ScriptableObject
{
	//Data containg stats for a certain ship
	public string ShipName;					//Name of ship
	/// <summary>
	/// Must equal the ship's index in ShipSelectionController.PurchasedShips, which is how
	/// CurrentShip is matched.
	/// </summary>
	public int ShipNumInList;				//Number of the Ship in the list
	public Sprite ShipIcon;					//Ship Icon UI button
	public int Cost;						//Cost of To Purchase
}
