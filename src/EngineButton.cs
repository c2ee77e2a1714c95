using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop button for one engine; its index in ShipLoadOutController.StoreEngines is the id kept in
/// the purchased and equipped lists.
/// </summary>
public class EngineButton : MonoBehaviour
{
	/// <summary>
	/// Start copies name, speed, recharge and cost from this asset, so it must be assigned before
	/// Start.
	/// </summary>
	public EngineInstance Engine;					//Engine data object

	public Text DescText;							//Description for purchasing this item
		
	public string EngineName;						//Name of Engine
	public float EngineAddSpeed;					//Added Movement Max Speed from base
	public float FuelRecharge;						//Rate of fuel recharge
	public Image PurchasedImage;					//Image for owned
	public Image EquipedImage;						//Image for equiped
	public Text PurchaseCostText;					//Text to display engine cost
	private Button EngineButtonGO;                  //Button GameObject
	public int Cost;								//Cost of Engine
	private Image EngineIcon;						//Engine Icon UI button
	public Image CurrentEquipedEngine;				//Engine Icon UI button that is currently equiped

	//Private References
	private ShipLoadOutController ShipLoadOutControl;
	private ShipSelectionController ShipSelectionControl;
	private PlayerStationInventory PlayerInventory;



//On Start
	void Start()
	{
	//Get Reference LevelController
		ShipLoadOutControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipLoadOutController>();
		ShipSelectionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipSelectionController>();
		// Needed before DisplayEngineStatus, which finds this engine's index by comparing buttons
		// with this one.
		EngineButtonGO = this.gameObject.GetComponent<Button>();
		
	//Set Engine Variables
		EngineName = Engine.EngineName;
		EngineAddSpeed = Engine.EngineAddSpeed;
		FuelRecharge = Engine.FuelRecharge;
		Cost = Engine.Cost;
		
	//Set Text Component
		PurchaseCostText.text = Cost.ToString();

	//Make Purchased and Equiped Images Invisible
		PurchasedImage.enabled = false;
		EquipedImage.enabled = false;

	//Display Engine Status
		DisplayEngineStatus();
	}

//Displays Engine Status
	public void DisplayEngineStatus()
	{
	//Resets Images
		PurchasedImage.enabled = false;
		// Both images are cleared first so a button that lost its equipped or bought status hides
		// them again.
		EquipedImage.enabled = false;

	//Assign buttons in shop
		List<Button> ShopEngines = ShipLoadOutControl.StoreEngines;

	//List of bought engines
		List<int> BoughtEngines = GameData.GameManager.PurchasedEngines;

	//Loop through list of engine buttons
		for(int i = 0; i < ShopEngines.Count; i++)
		{
		//Checks if the current button is this button
			if(ShopEngines[i] == EngineButtonGO)
			{
			//Check if this engine is currently equiped
				if (GameData.GameManager.EquipedEngine == i)
				{
				//Make the Equiped Image Visible and set the icon to this one
					EquipedImage.enabled = true;
					// An equipped engine is treated as owned, and its cost is zeroed so a further
					// purchase spends no credits.
					PurchaseCostText.text = "Owned";
					Cost = 0;
					CurrentEquipedEngine.sprite = Engine.EngineIcon;
				}
			}

		//Checks if the current button is this button
			if(ShopEngines[i] == EngineButtonGO)
			{
			//Check if this engine has been bought
				if (BoughtEngines.Contains(i))
				{
				//Make the Purchased Image Visible
					PurchasedImage.enabled = true;
					PurchaseCostText.text = "Owned";
					Cost = 0;
				}
			}
		}
	}

//Equipes the Engine for use
	public void EquipedEngine()
	{
		
	//Assign buttons in shop
		List<Button> ShopEngines = ShipLoadOutControl.StoreEngines;

	//List of bought engines
		List<int> BoughtEngines = GameData.GameManager.PurchasedEngines;
		
	//Loop through Store Engines
		for(int i = 0; i < ShopEngines.Count; i++)
		{
		//Checks if the current button is this button
			if(ShopEngines[i] == EngineButtonGO && BoughtEngines.Contains(i))
			{
			//This sets the current engine for the ship
				GameData.GameManager.EquipedEngine = i;
				GameData.GameManager.EngineAddSpeed = EngineAddSpeed;
				GameData.GameManager.FuelRecharge = FuelRecharge;

                //Play Equip Sound
                AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[1]);
            }
		}

	//Loop through list of engine buttons and update
		for(int i = 0; i < ShopEngines.Count; i++)
		{
			// Every shop engine button is refreshed so the previously equipped one clears its
			// equipped image.
			EngineButton Engine = ShopEngines[i].GetComponent<EngineButton>();

			Engine.DisplayEngineStatus();
		}

		//Update the desc text
		ShipSelectionControl.SetDescriptionText();
	}

//Purchases the Engine
	public void PurchaseEngine()
	{
	//Makes sure Player has enough credits
		if(GameData.GameManager.Credits >= Cost)
		{
		//Update image for purchased
		//Assign buttons in shop
			List<Button> ShopEngines = ShipLoadOutControl.StoreEngines;
			// This is the list held by GameData.GameManager, so Add changes the stored purchases
			// directly.
			List<int> BoughtEngines = GameData.GameManager.PurchasedEngines;

		//Loop through list of engine buttons and update
			for (int i = 0; i < ShopEngines.Count; i++)
			{
			//Checks if button is this button and is not already bought
				if (ShopEngines[i] == EngineButtonGO && !BoughtEngines.Contains(i))
				{
					
					// The stored id is the button's position in StoreEngines, so reordering that
					// list changes which engine each saved id means.
					int BuyEngineInts;

					BuyEngineInts = i;

					BoughtEngines.Add(BuyEngineInts);
				//Make the image visible
					PurchasedImage.enabled = true;

                    //Play purchase sound
                    AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[0]);
                }
			}

		//Update the desc text
			ShipSelectionControl.SetDescriptionText();

		//Remove credits from player balance
			GameData.GameManager.Credits -= Cost;

		//Sets to owned
			PurchaseCostText.text = "Owned";

		//Sets cost to 0 to stop repeat purchase
			Cost = 0;

		//Equip this engine
			EquipedEngine();
		}
		else
		{
		//play error sound
            AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[2]);
		}
	}

//Set Description Text
	public void SetDescText()
	{
		DescText.text = Engine.EngineDesc;

		//Move the description to this button's height
		Vector2 temp = gameObject.transform.position;
		temp.x = DescText.gameObject.transform.parent.position.x;
		DescText.gameObject.transform.parent.position = temp;
	}

//Final Functions for Drafting------------------------------
	public void ReturnValuesToCurrent()
    {
		ShipSelectionControl.MaxSpeedChangeText.color = Color.white;
        ShipSelectionControl.MaxSpeedChangeText.text = ShipSelectionControl.MaxSpeedSlider.value.ToString();

        ShipSelectionControl.FuelRechargeChangeText.color = Color.white;
        ShipSelectionControl.FuelRechargeChangeText.text = ShipSelectionControl.FuelRechargeSlider.value.ToString();
    }

	/// <summary>
	/// Shows what the stats would be with this engine, using the slider value minus the equipped
	/// engine's bonus plus this one's.
	/// </summary>
	public void CheckEngineAgainstCurrentEngine()
    {
		float PlayerCurrentMaxSpeed = ShipSelectionControl.MaxSpeedSlider.value;
		// Example: slider 10, equipped bonus 2, this bonus 5 gives 13, shown in green.
		float CheckedEngineSpeed = ShipSelectionControl.MaxSpeedSlider.value + (EngineAddSpeed - GameData.GameManager.EngineAddSpeed);

		float PlayerCurrentFuelRecharge = ShipSelectionControl.FuelRechargeSlider.value;
		float CheckedEngineRecharge = ShipSelectionControl.FuelRechargeSlider.value + (FuelRecharge - GameData.GameManager.FuelRecharge);

		// Red for a lower value, green for higher and white for equal; exact float equality
		// decides the white case.
		if(PlayerCurrentMaxSpeed > CheckedEngineSpeed)
        {
			ShipSelectionControl.MaxSpeedChangeText.color = Color.red;
			ShipSelectionControl.MaxSpeedChangeText.text = CheckedEngineSpeed.ToString();
        }
		else if (PlayerCurrentMaxSpeed < CheckedEngineSpeed)
		{
			ShipSelectionControl.MaxSpeedChangeText.color = Color.green;
			ShipSelectionControl.MaxSpeedChangeText.text = CheckedEngineSpeed.ToString();
		}
		else if (PlayerCurrentMaxSpeed == CheckedEngineSpeed)
		{
			ShipSelectionControl.MaxSpeedChangeText.color = Color.white;
			ShipSelectionControl.MaxSpeedChangeText.text = PlayerCurrentMaxSpeed.ToString();
		}

		if (PlayerCurrentFuelRecharge > CheckedEngineRecharge)
		{
			ShipSelectionControl.FuelRechargeChangeText.color = Color.red;
			ShipSelectionControl.FuelRechargeChangeText.text = CheckedEngineRecharge.ToString();
		}
		else if (PlayerCurrentFuelRecharge < CheckedEngineRecharge)
		{
			ShipSelectionControl.FuelRechargeChangeText.color = Color.green;
			ShipSelectionControl.FuelRechargeChangeText.text = CheckedEngineRecharge.ToString();
		}
		else if (PlayerCurrentFuelRecharge == CheckedEngineRecharge)
		{
			ShipSelectionControl.FuelRechargeChangeText.color = Color.white;
			ShipSelectionControl.FuelRechargeChangeText.text = PlayerCurrentFuelRecharge.ToString();
		}
	}
}
