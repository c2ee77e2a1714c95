using UnityEngine;
using UnityEngine.Audio;

public class MissionBriefObjectAnimation : MonoBehaviour
{
    //The TechDepot animators for the camera, and the techdepot door
    public Animator HangarTechDepotDoorAnim;
    public Animator MainCameraAnim;

    //The 3D UI Prefabs
    public GameObject TechDepotUIArea;
    public GameObject HangarUIArea;

    public AudioClip DoorMovement;
    private AudioSource AS;

    /// <summary>
    /// Ensures only the hangar UI is showing at the start.
    /// </summary>
    private void Awake()
    {
        //Ensures the UI is on/off correctly
        TechDepotUIArea.SetActive(false);
        HangarUIArea.SetActive(true);
        AS = GetComponent<AudioSource>();
    }

    public void OpenHangarTechDepotDoor()
    {

    }
    //Changes to hangar UI
    public void ToHangarFromTechDepot()
    {
        TechDepotUIArea.SetActive(false);
        HangarUIArea.SetActive(true);
    }
    //Changes to techdepot UI
    public void ToTechDepotFromHangar()
    {
        TechDepotUIArea.SetActive(true);
        HangarUIArea.SetActive(false);
    }

    public void TurnOnHangarUIArea()
    {
        HangarUIArea.SetActive(true);
        TechDepotUIArea.SetActive(false);
    }
    public void TurnOnTechDepotUIArea()
    {
        TechDepotUIArea.SetActive(true);
        HangarUIArea.SetActive(false);
    }
    /// <summary>
    /// Needs an AudioSource on this same object, which is fetched in Awake.
    /// </summary>
    public void OpenDoorAudio()
    {
        AS.PlayOneShot(DoorMovement);
    }
}
