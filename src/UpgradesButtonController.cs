using UnityEngine;
using UnityEngine.UI;
using Rewired.UI.ControlMapper;
/// <summary>
/// A simple script to show the upgrades screen in the hipfire screen
/// </summary>
public class UpgradesButtonController : MonoBehaviour
{
    public GameObject UpgradeOptions;
    public Text MissionInfoText;
    public Button BriefingButton;
    public Button ObjectivesButton;
    private ControlMapper ControlMap;
    private bool ControlMapperOpen;
    // Use this for initialization
    void Start()
    {
        ControlMap = GameObject.FindGameObjectWithTag("ControlMapper").GetComponent<ControlMapper>();
    }
    public void ShowUpgradeOptions()
    {
        // An open control mapper is closed first, so it never stays up over the upgrades panel.
        if (ControlMap.isOpen)
        {
            ControlMap.Close(false);
        }
        // Briefing text and both briefing buttons are hidden while the upgrades panel is showing.
        MissionInfoText.text = null;
        BriefingButton.gameObject.SetActive(false);
        ObjectivesButton.gameObject.SetActive(false);
        UpgradeOptions.SetActive(true);
    }

}
