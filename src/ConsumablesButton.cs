using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop button for a single consumable type; the count and credits live in GameData.GameManager,
/// not on the button.
/// </summary>
public class ConsumablesButton : MonoBehaviour
{
	public string ConsumableName;				//Name of the consumable

	/// <summary>
	/// Picks which GameData.GameManager counter this button reads and increments.
	/// </summary>
	public enum Type { Coolant, Fuel, Shield, Missile }
	public Type Consumable;

//Private References
	private ShipLoadOutController ShipLoadOutControl;
	private ShipSelectionController ShipSelectionControl;
	private PlayerStationInventory PlayerInventory;

	/// <summary>
	/// Credits must be at least this amount for a purchase; zero makes the item free.
	/// </summary>
	public int Cost;							//Cost of Consumable
	
	public Text PurchaseCost;                   //Purchase cost text

    public int CurrentlyHave;                           //Amount of Consumables Currently Held
    public Text CurretnylHaveText;				//Text Component of UI for Currently Held
	public Text DescText;						//Description for purchasing this item
	public string ConsumableDesc;

//On Start
	void Start()
	{
	//Get Reference LevelController
		ShipLoadOutControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipLoadOutController>();
		ShipSelectionControl = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ShipSelectionController>();
		
	//Set Text Components
		PurchaseCost.text = Cost.ToString();

		//Update The Shop
		UpdateItemCount();
	}

//Update Item Amount
	public void UpdateItemCount()
	{
		// The checks are separate ifs, but only one can match since Consumable holds a single
		// value.
		if(Consumable == Type.Missile)
		{
			//Sets the current amount
			CurrentlyHave = GameData.GameManager.Missiles;
		}
		if(Consumable == Type.Coolant)
		{
			//Sets the current amount
			CurrentlyHave = GameData.GameManager.CoolantBoosts;
		}
		if(Consumable == Type.Fuel)
		{
			//Sets the current amount
			CurrentlyHave = GameData.GameManager.FuelBoosts;
		}
		if(Consumable == Type.Shield)
		{
			//Sets the current amount
			CurrentlyHave = GameData.GameManager.ShieldBoosts;
		}
		
	//Sets the text
		CurretnylHaveText.text = "x" + CurrentlyHave.ToString();
	}

//Purchases the Consumable
	public void PurchaseItem()
	{
		//Makes sure Player has enough credits
		if(GameData.GameManager.Credits >= Cost)
		{
			//Adds Consumable to inventory
			if(Consumable == Type.Missile)
			{
				//Sets the current amount
				GameData.GameManager.Missiles++;
			}
			// Each purchase adds exactly one, with no upper limit on the count.
			if(Consumable == Type.Coolant)
			{
				//Sets the current amount
				GameData.GameManager.CoolantBoosts++;
			}
			if(Consumable == Type.Fuel)
			{
				//Sets the current amount
				GameData.GameManager.FuelBoosts++;
			}
			// Credits are taken after the count and sound update, so the count is refreshed before
			// the balance changes.
			if(Consumable == Type.Shield)
			{
				//Sets the current amount
				GameData.GameManager.ShieldBoosts++;
			}

			//Update the count
			UpdateItemCount();

			//Play purchase sound
			AudioManager.AudioControl.PlayClip(AudioManager.AudioControl.UIClips[0]);

			//Save Change
			GameData.GameManager.Credits -= Cost;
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
		// The panel keeps its own x and takes this button's y, so it lines up beside the hovered
		// item.
		DescText.text = ConsumableDesc;

		//Move the description to this button's height
		Vector2 temp = gameObject.transform.position;
		temp.x = DescText.gameObject.transform.parent.position.x;
		DescText.gameObject.transform.parent.position = temp;
	}
}
