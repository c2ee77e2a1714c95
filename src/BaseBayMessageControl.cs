using UnityEngine;
using UnityEngine.UI;

public class BaseBayMessageControl : MonoBehaviour
{
    //BasebayText
    public Text BaseBayText;
    public Image BaseBayTextBG;
    public Color BaseBayTextBGColor;
    public string BayMessage;
    public bool ShowInfo;
    // Start is called before the first frame update
    void Start()
    {
        BaseBayTextBG.color = Color.clear;
        ShowInfo = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The background fades towards BaseBayTextBGColor at a rate of 5 per second while the
        // player is inside the trigger.
        if (ShowInfo)
        {
            BaseBayTextBG.color = Color.Lerp(BaseBayTextBG.color, BaseBayTextBGColor, 5 * Time.deltaTime);
        }
    }

    //Displays the bay text to the screen when the player enters the trigger
    private void OnTriggerEnter(Collider other)
    {
        // Only objects tagged Player show or clear the message.
        if (other.gameObject.tag == "Player")
        {
            BaseBayText.text = BayMessage;
            ShowInfo = true;
        }
    }

    //Removes the previously shown text of the screen when the player leaves the trigger.
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            BaseBayText.text = null;
            ShowInfo = false;
            // The background is cleared at once on exit, with no fade out.
            BaseBayTextBG.color = Color.clear;
        }
    }
}
