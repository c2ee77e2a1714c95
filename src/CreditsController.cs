/*
 * Runs the credits scene: ensures an AudioManager exists, tells it the level is finishing, and
 * loads a configured scene on request.
 */
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using UnityEngine.SceneManagement;


public class CreditsController : MonoBehaviour
{
    public int SceneIndexToLoadNext;

    private AudioManager AudioControl;
    public int LevelAudioTrackNum;
    private GameObject AudioManagerGO;
    public GameObject AudioManagerGOPrefab;


    void Awake()
    {
        AudioControl = FindObjectOfType<AudioManager>();
        if (AudioControl == null)
        {
            AudioManagerGO = Instantiate(AudioManagerGOPrefab);
            AudioManagerGO.name = "AudioManagerGO - DDOL";
        }
        // Goes through the static AudioManager.AudioControl after any prefab copy is made.
        AudioManager.AudioControl.LevelFinishing();
    }


    public void ReturnToBeginning()
    {
        SceneManager.LoadScene(SceneIndexToLoadNext);
    }

}
