using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop button for one ship; unlocks by level and marks itself selected or ready from
/// GameData.GameManager.
/// </summary>
public class ShipButton : MonoBehaviour
{
	public ShipInstance Ship;					//Ship data object

	public Text DescText;						//Description for purchasing this item

	public string ShipName;						//Name of Ship
	/// <summary>
	/// Replaced in Start by ShipSelectionController.PurchasedShips; a button's index in it is the
	/// ship's id in PurchasedShips.
	/// </summary>
	private List<Button> ShipList = new List<Button>();                 //List of ships number indexed

	public Image EquipedImage;					//Image for equiped
	public Text PurchaseCostText;               //Text to display ship cost
	/// <summary>
	/// Taken from ShipInstance.ShipNumInList and compared with CurrentShip, so it must match this
	/// button's index in ShipList.
	/// </summary>
	public int ShipNum;							//Number of the ship for what ship is current
	private Button ShipButtonGO;                //Button GameObject
	public Image ShipLockedImg;					//Locked Image
    /// <summary>
    /// Once this is zeroed, a ship owned or selected costs nothing on a further purchase click.
    /// </summary>
    public int Cost;							//Cost of ship if not purchased or base level one
	private Image ShipIcon;						//Ship Icon UI button
	
	//Private References
	private ShipLoadOutController ShipLoadOutControl;
	private ShipSelectionController ShipSelectionControl;
	private PlayerStationInventory PlayerInventory;
	private WeaponSelectionController WeaponSelectionControl;
	private MissionBriefController MissionBriefControl;

	//Error For Purchase
	public bool PurchaseError;

	//For unlocking
	private int CurrentAvailableLevel;	//Current level that the player has unlocked
	/// <summary>
	/// The ship unlocks once NextLevelToShow is at least this value; 0 keeps it always open.
	/// </summary>
	public int LevelToUnlockThisShip;	//Level that this ship becomes available

//On Awake
	private void Awake()
	{
		// Set in Awake so other buttons' Start can call DisplayShipStatus on this button before
		// this one's Start runs.
		ShipButtonGO = this.gameObject.GetComponent<Button>();
	}

	void Start()
	{
	//Get Reference LevelController
		ShipLoadOutControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipLoadOutController>();
		MissionBriefControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<MissionBriefController>();
		ShipSelectionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipSelectionController>();
		WeaponSelectionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<WeaponSelectionController>();

	//Set Ship Variables
		ShipName = Ship.ShipName;
		// Shared list from ShipSelectionController, not a copy, so every ship button sees the same
		// order.
		ShipList = ShipSelectionControl.PurchasedShips;
		Cost = Ship.Cost;
		// ShipNum must be set here, before the CurrentShip comparison below.
		ShipNum = Ship.ShipNumInList;

	//Set Text Component
		PurchaseCostText.text = Cost.ToString();

	//Make Equiped Images Invisible
		EquipedImage.enabled = false;

		//Check all of the ship button locks
		//Store current level within this function as an int
		int LatestLevel = GameData.GameManager.NextLevelToShow;

		//If playing full game
		if(MissionBriefControl.PlayTestLevelsOnly != true)
        {
		//Check if level that unlocks this ship is <= to the level that the player has unlocked
			if (LevelToUnlockThisShip <= LatestLevel)
			{
            //ship is unlocked
            ShipLockStatus(true);
            }
			else
			{
            //ship is still locked
            ShipLockStatus(false);
            }
        }
		else
        {
		//ship is unlocked
			ShipLockStatus(true);
        }

	//Set this ship as the current ship
		if (GameData.GameManager.CurrentShip == ShipNum)
        {
        //Saves ship variables into Game Manager
        ShipSelectionControl.SaveShipIntoGameManager();

		//Get bought ships
		List<int> BoughtShips = GameData.GameManager.PurchasedShips;

		//Loop through list of ship buttons
		for (int i = 0; i < ShipList.Count; i++)
		{
		//Checks if the current button is this button
			if (ShipList[i] == ShipButtonGO && BoughtShips.Contains(i))
			{
			//This sets the current ship for the player
				GameData.GameManager.CurrentShip = i;
			}
		}

		//Loop through list of ship buttons
		for (int i = 0; i < ShipList.Count; i++)
		{
			// Refreshes every ship so only the current one shows as selected.
			ShipButton ship = ShipList[i].GetComponent<ShipButton>();

			ship.DisplayShipStatus();
		}

		//Update available weapons
		WeaponSelectionControl.UpdateAvailableWeapons(false);

		//Update the desc text
		ShipSelectionControl.SetDescriptionText();
		}

	//Display ship status
		DisplayShipStatus();
	}

//Displays Ship Status
	public void DisplayShipStatus()
	{
	//Make Sure this ship is interactable
		if(ShipButtonGO.interactable == true)
		{
		//Resets Images
			
			EquipedImage.enabled = false;

		//List of bought ships
			List<int> BoughtShips = GameData.GameManager.PurchasedShips;

		//Loop through list of ship buttons
			for (int i = 0; i < ShipList.Count; i++)
			{
			//Checks if the current button is this button
			if (ShipList[i] == ShipButtonGO)
			{
				//Check if this ship is currently selected
					if (GameData.GameManager.CurrentShip == i)
					{
					//Make the Equiped Image Visible
						EquipedImage.enabled = true;
						// The selected ship shows SELECTED and costs nothing.
						PurchaseCostText.text = "SELECTED";
						Cost = 0;
					}
				}

			//Checks if the current button is this button
				if (ShipList[i] == ShipButtonGO)
				{
				//Check if this ship is bought but not selected
					if(BoughtShips.Contains(i) && GameData.GameManager.CurrentShip != i)
					{
						// A bought ship that is not selected shows READY and also costs nothing.
						PurchaseCostText.text = "READY";
						Cost = 0;
					}
				}
			}
		}
	}
	
//Equipes the Ship for use
	public void LockInShip()
	{
		//Save the variables to the Game Manager
		GameData.GameManager.CurrentShip = ShipNum;

		//Saves ship variables into Game Manager
		ShipSelectionControl.SaveShipIntoGameManager();

		//Sets this to selected
		PurchaseCostText.text = "SELECTED";

		//Get bought ships
		List<int> BoughtShips = GameData.GameManager.PurchasedShips;

	//Loop through list of ship buttons
		for (int i = 0; i < ShipList.Count; i++)
		{
		//Checks if the current button is this button
			if (ShipList[i] == ShipButtonGO && BoughtShips.Contains(i))
			{
			//This sets the current ship for the player
				GameData.GameManager.CurrentShip = i;
			}
		}

		//Play equip sound
		AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[1]);

	//Loop through list of ship buttons
		for (int i = 0; i < ShipList.Count; i++)
		{
			ShipButton ship = ShipList[i].GetComponent<ShipButton>();

			ship.DisplayShipStatus();
		}

		//Update the desc text
		ShipSelectionControl.SetDescriptionText();
	}

//Purchases the Ship
	public void PurchaseShip()
	{
	//Makes sure Player has enough credits
		if(GameData.GameManager.Credits >= Cost)
		{
		//Add this ship to the game manager
			List<int> BoughtShips = GameData.GameManager.PurchasedShips;

		//Loop through list of ship buttons and updat
			for(int i = 0; i < ShipList.Count; i++)
			{
			//Checks if button is this button and is not already bought
				if(ShipList[i] == ShipButtonGO && !BoughtShips.Contains(i))
				{
					// Stored by index in ShipList, so reordering that list changes which ship a
					// saved id means.
					BoughtShips.Add(i);
				}
			}

		//Remove credits from player balance
			GameData.GameManager.Credits -= Cost;

		//Sets cost to 0 to stop repeat purchase
			Cost = 0;

		//Select this ship
			LockInShip();

		//Update available weapons
			WeaponSelectionControl.UpdateAvailableWeapons(false);
		}
		else
		{
		//Play negative sound
			AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[2]);

		//Sets an error to display
			PurchaseError = true;
			// A zero delay runs DisplayPurchaseError on a later frame rather than inside this
			// call.
			Invoke("DisplayPurchaseError", 0);
		}

	}

//Displays Purchase Error Message
	public void DisplayPurchaseError()
    {
		PurchaseCostText.text = "NOT ENOUGH CREDITS";
		// After three seconds the cost text is restored from Cost, which may have been zeroed
		// meanwhile.
		Invoke("ReturnCostText", 3f);
	}

//Returns Cost Text
	public void ReturnCostText()
    {
		PurchaseCostText.text = Cost.ToString();
	}

//Sets the lock for this ship
	public void ShipLockStatus(bool Interactable)
	{
		// DisplayShipStatus does nothing while the button is not interactable, so locked ships
		// keep their cost text.
		ShipButtonGO.interactable = Interactable;

		if(ShipButtonGO.interactable == false)
        {
			ShipLockedImg.enabled = true;
        }
		else
        {
			ShipLockedImg.enabled = false;
		}
	}
}
