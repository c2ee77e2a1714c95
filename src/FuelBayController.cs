using UnityEngine;
using UnityEngine.UI;

public class FuelBayController : MonoBehaviour
{
    //Player fuel class
    PlayerWarpFuel PlayerFuelControl;

    private InventoryController InventoryControl;
    //BasebayText
    public Text BaseBayText;

    //Strings used for repair/refuel areas
    public string RefuelingNotification;
    public string InsufficientOreNotification;
    public string RefueledNotification;

    //Refuel bools and variables
    public bool Refueling;
    private float RefuelTimer;

    public Image BaseBayTextBG;
    public BaseBayMessageControl FuelBayMessageControl;

    private Color BaseBayTextColor;
    void Start()
    {
        PlayerFuelControl = FindObjectOfType<PlayerWarpFuel>();
        InventoryControl = FindObjectOfType<InventoryController>();

        BaseBayTextColor = BaseBayText.color;

        FuelBayMessageControl.ShowInfo = false;
        Refueling = false;
        BaseBayText.text = null;
    }

    void Update()
    {
        if (Refueling)
        {
            // Adds 10 fuel every 1.5 seconds while Refueling is true, with no upper limit applied
            // here.
            RefuelTimer += Time.deltaTime;
            if (RefuelTimer >= 1.5f)
            {
                PlayerFuelControl.FuelValue += 10;
                RefuelTimer = 0;
            }
        }

    }
    //Shows the refuel notifications while the player is inside the bay.
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player") //If the player collides with the object
        {
            // A part-empty tank is refilled while there is ore in the inventory; without ore, or
            // with a full tank, the bay only says why not.
            if (PlayerFuelControl.FuelValue < PlayerFuelControl.MaxFuelValue && InventoryControl.OreAmount > 0)
            {
                Refueling = true;
                BaseBayText.text = RefuelingNotification;
                // PingPong on Time.time times 5 makes the text blink between its own colour and clear
                // five times a second.
                BaseBayText.color = Color.Lerp(BaseBayTextColor, Color.clear, Mathf.PingPong(Time.time * 5, 1));
            }
            else if (PlayerFuelControl.FuelValue < PlayerFuelControl.MaxFuelValue)
            {
                BaseBayText.text = InsufficientOreNotification;
                BaseBayText.color = Color.Lerp(BaseBayTextColor, Color.clear, Mathf.PingPong(Time.time * 5, 1));
                Refueling = false;
            }
            else
            {
                BaseBayText.text = RefueledNotification;
                BaseBayText.color = Color.Lerp(BaseBayTextColor, Color.clear, Mathf.PingPong(Time.time * 5, 1));
                Refueling = false;
            }


        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            BaseBayText.text = string.Empty;
            // Restores the colour saved in Start, since the blinking leaves the text partly
            // transparent.
            BaseBayText.color = BaseBayTextColor;
            FuelBayMessageControl.ShowInfo = false;
            BaseBayTextBG.color = Color.clear;
            Refueling = false;
        }
    }
}
