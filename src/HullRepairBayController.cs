/*
 * Works as a trigger zone that repairs the player's hull, using the PlayerHealth and
 * InventoryController found in Start. While the player stays inside, OnTriggerStay picks one of
 * three notifications from the hull value and ore amount and sets RepairingHull. Update then adds
 * 10 hull each time its timer passes 1.5 seconds while that flag is set. Leaving the trigger
 * resets the text, the background and the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class HullRepairBayController : MonoBehaviour
{
    //Player health class
    PlayerHealth PlayerHealthControl;
    //BasebayText
    public Text BaseBayText;

    private InventoryController InventoryControl;
    //Strings used for repair/refuel areas
    public string RepairHullNotification;
    public string InsufficientOreNotification;
    public string HullRepairedNotification;

    //Hull repair bools and variables
    public bool RepairingHull;
    private float RepairTimer;

    public Image BaseBayTextBG;
    public BaseBayMessageControl HullBayMessageControl;

    private Color BaseBayTextColor;
    void Start()
    {
        PlayerHealthControl = FindObjectOfType<PlayerHealth>();
        InventoryControl = FindObjectOfType<InventoryController>();

        // The starting text colour is kept so that the blinking, which lerps away from it, can be
        // undone on exit.
        BaseBayTextColor = BaseBayText.color;

        RepairingHull = false;
        BaseBayText.text = null;

        HullBayMessageControl.ShowInfo = false;
    }

    void Update()
    {
        if (RepairingHull)
        {
            RepairTimer += Time.deltaTime;
            // RepairTimer is not cleared on exit, so a partial count carries over to the next
            // visit.
            if (RepairTimer >= 1.5f)
            {
                PlayerHealthControl.HullHealthValue += 10;
                RepairTimer = 0;
            }
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // A damaged hull is repaired while there is ore in the inventory; without ore, or at
            // full hull, the bay only says why not.
            if (PlayerHealthControl.HullHealthValue < PlayerHealthControl.PlayerHullHealthMax && InventoryControl.OreAmount > 0)
            {
                RepairingHull = true;
                BaseBayText.text = RepairHullNotification;
                // PingPong(Time.time * 5, 1) runs from 0 to 1 and back every 0.4 seconds, so the
                // text fades between its colour and clear.
                BaseBayText.color = Color.Lerp(BaseBayTextColor, Color.clear, Mathf.PingPong(Time.time * 5, 1));
            }
            else if (PlayerHealthControl.HullHealthValue < PlayerHealthControl.PlayerHullHealthMax)
            {
                BaseBayText.text = InsufficientOreNotification;
                BaseBayText.color = Color.Lerp(BaseBayTextColor, Color.clear, Mathf.PingPong(Time.time * 5, 1));
                RepairingHull = false;
            }
            else
            {
                BaseBayText.text = HullRepairedNotification;
                BaseBayText.color = Color.Lerp(BaseBayTextColor, Color.clear, Mathf.PingPong(Time.time * 5, 1));
                RepairingHull = false;
            }


        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            BaseBayText.text = string.Empty;
            // Exit can come mid-blink, so the saved colour is put back.
            BaseBayText.color = BaseBayTextColor;
            HullBayMessageControl.ShowInfo = false;
            BaseBayTextBG.color = Color.clear;
            RepairingHull = false;
        }
    }
}
