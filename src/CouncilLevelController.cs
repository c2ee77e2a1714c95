using UnityEngine;
using UnityEngine.SceneManagement;

public class CouncilLevelController : MonoBehaviour {

    GameObject AudioManagerGO;

    public GameObject AudioManagerGOPrefab;

    // Use this for initialization
    void Awake () {

    }

	void Start () {
        // Notifies the shared audio manager that level 2 has loaded.
        AudioManager.AudioControl.LoadedNewLevel(2);

	}
	
	// Update is called once per frame
	void Update () {

	}

    public void NextLevel(string NextSceneName) {
        SceneManager.LoadScene(NextSceneName);
    }
}
