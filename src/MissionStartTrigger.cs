/*
 * When an object tagged "Player" enters the trigger, sends "MainMissionStart" to LevelController.
 * If nothing there handles that message, the call does nothing.
 */
using UnityEngine;

public class MissionStartTrigger : MonoBehaviour
{
    public GameObject LevelController;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            LevelController.SendMessage("MainMissionStart", SendMessageOptions.DontRequireReceiver);
            PlayerHealth playerHealth = other.gameObject.GetComponent<PlayerHealth>();
        }
    }
}
