using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop button for one hull; its index in ShipLoadOutController.StoreHulls is the id stored for
/// purchases and equipping.
/// </summary>
public class HullButton : MonoBehaviour
{
	/// <summary>
	/// Start copies the name, strength and cost from this asset, so it has to be assigned.
	/// </summary>
	public HullInstance Hull;					//Hull data object

	public Text DescText;						//Description for purchasing this item

	public string HullName;						//Name of Hull
	public float HullStrength;					//Added strength from base
	public Image PurchasedImage;				//Image for owned
	public Image EquipedImage;					//Image for equiped
	public Text PurchaseCostText;               //Text to display hull cost
	private Button HullButtonGO;                //Button GameObject
    public int Cost;							//Cost of Hull
	private Image HullIcon;						//Hull Icon UI button
	public Image CurrentEquipedHull;			//Hull Icon UI button that is currently equiped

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
		// Must be set before DisplayHullStatus compares the shop buttons against this one.
		HullButtonGO = this.gameObject.GetComponent<Button>();

	//Set Hull Variables
		HullName = Hull.HullName;
		HullStrength = Hull.HullStrength;
		Cost = Hull.Cost;
		
	//Set Text Component
		PurchaseCostText.text = Cost.ToString();

	//Make Purchased and Equiped Images Invisible
		PurchasedImage.enabled = false;
		EquipedImage.enabled = false;

	//Display Hull Status
		DisplayHullStatus();
	}

//Displays Hull Status
	public void DisplayHullStatus()
	{
	//Resets Images
		PurchasedImage.enabled = false;
		// Both images are reset so losing equipped or bought status hides them again.
		EquipedImage.enabled = false;

	//Assign buttons in shop
		List<Button> ShopHulls = ShipLoadOutControl.StoreHulls;

	//List of bought hulls
		List<int> BoughtHulls = GameData.GameManager.PurchasedHulls;

	//Loop through list of hull buttons
		for (int i = 0; i < ShopHulls.Count; i++)
		{
		//Checks if the current button is this button
			if (ShopHulls[i] == HullButtonGO)
			{
			//Check if this hull is currently equiped
				if (GameData.GameManager.EquipedHull == i)
				{
				//Make the Equiped Image Visible and set the icon to this one
					EquipedImage.enabled = true;
					// An equipped hull shows as owned with a zero cost, so a purchase click spends
					// nothing.
					PurchaseCostText.text = "Owned";
					Cost = 0;
					CurrentEquipedHull.sprite = Hull.HullIcon;
				}
			}

		//Checks if the current button is this button
			if (ShopHulls[i] == HullButtonGO)
			{
			//Check if this hull has been bought
				if (BoughtHulls.Contains(i))
				{
				//Make the Purchased Image Visible
					PurchasedImage.enabled = true;
					PurchaseCostText.text = "Owned";
					Cost = 0;
				}
			}
		}
	}

//Equipes the Hull for use
	public void EquipedHull()
	{

	//Assign buttons in shop
		List<Button> ShopHulls = ShipLoadOutControl.StoreHulls;

		//List of bought hulls
		List<int> BoughtHulls = GameData.GameManager.PurchasedHulls;

	//Loop through Store Hulls
		for (int i = 0; i < ShopHulls.Count; i++)
		{
		//Checks if the current button is this button
			if (ShopHulls[i] == HullButtonGO && BoughtHulls.Contains(i))
			{
			//This sets the current Hull for the ship
				GameData.GameManager.EquipedHull = i;
				GameData.GameManager.HullAddValue = HullStrength;

                //Play Equip Sound
                AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[1]);
			}
		}

	//Loop through list of hull buttons and update
		for (int i = 0; i < ShopHulls.Count; i++)
		{
			// Refreshing every hull button clears the equipped image on the one equipped before.
			HullButton Hull = ShopHulls[i].GetComponent<HullButton>();

			Hull.DisplayHullStatus();
		}

		//Update the desc text
		ShipSelectionControl.SetDescriptionText();
	}

//Purchases the Hull
	public void PurchaseHull()
	{
	//Makes sure Player has enough credits
		if(GameData.GameManager.Credits >= Cost)
		{
		//Update image for purchased
		//Assign buttons in shop
			List<Button> ShopHulls = ShipLoadOutControl.StoreHulls;
			// This list is the one GameData.GameManager holds, so adding to it records the
			// purchase.
			List<int> BoughtHulls = GameData.GameManager.PurchasedHulls;

		//Loop through list of hull buttons and update
			for (int i = 0; i < ShopHulls.Count; i++)
			{
			//Checks if button is this button and is not already bought
				if (ShopHulls[i] == HullButtonGO && !BoughtHulls.Contains(i))
				{
					
					// The stored id is the button's position in StoreHulls, so reordering that
					// list remaps saved hulls.
					int BuyHullInts;

					BuyHullInts = i;

					BoughtHulls.Add(BuyHullInts);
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

		//Equip this hull
			EquipedHull();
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
		DescText.text = Hull.HullDesc;

		//Move the description to this button's height
		Vector2 temp = gameObject.transform.position;
		temp.x = DescText.gameObject.transform.parent.position.x;
		DescText.gameObject.transform.parent.position = temp;
	}

//Final Functions for Drafting------------------------------
	public void ReturnValuesToCurrent()
    {
		ShipSelectionControl.HullStrengthChangeText.color = Color.white;
		ShipSelectionControl.HullStrengthChangeText.text = ShipSelectionControl.HullStrengthSlider.value.ToString();
	}

	/// <summary>
	/// Previews hull strength with this hull in place of the equipped one: slider minus current
	/// bonus plus this bonus.
	/// </summary>
	public void CheckHullAgainstCurrentHull()
    {
		float PlayerCurrentHullStrength = ShipSelectionControl.HullStrengthSlider.value;
		// Example: slider 100, equipped bonus 20, this hull 35 gives 115, shown in green.
		float CheckedHullStrength = ShipSelectionControl.HullStrengthSlider.value + (HullStrength - GameData.GameManager.HullAddValue);

		if (PlayerCurrentHullStrength > CheckedHullStrength)
        {
			ShipSelectionControl.HullStrengthChangeText.color = Color.red;
			ShipSelectionControl.HullStrengthChangeText.text = CheckedHullStrength.ToString();
		}
		else if (PlayerCurrentHullStrength < CheckedHullStrength)
		{
			ShipSelectionControl.HullStrengthChangeText.color = Color.green;
			ShipSelectionControl.HullStrengthChangeText.text = CheckedHullStrength.ToString();
		}
		else if (PlayerCurrentHullStrength == CheckedHullStrength)
		{
			ShipSelectionControl.HullStrengthChangeText.color = Color.white;
			ShipSelectionControl.HullStrengthChangeText.text = PlayerCurrentHullStrength.ToString();
		}
	}
}
