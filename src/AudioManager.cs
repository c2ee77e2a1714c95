using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public AudioMixer BackGroundMusicMixer;
    public AudioMixerSnapshot OutOfCombat;
    public AudioMixerSnapshot InCombat;

    public static AudioManager AudioControl; //AudioManager events and controls
    public AudioSource CameraAudioSource; //Main CameraAudioSource
    public AudioSource CameraAudioSourceForEnemies; //Audio Source Enemies
    public AudioSource[] CameraAS; //Array for possible Camera Audio Sources;
    public AudioSource BGMusicAudioSource; //Background music audiosource
    public AudioSource CombatMusicAudioSource; //Combat music audiosource
    public AudioClip[] BGMusic; //Background music tracks
    public AudioClip[] CombatMusic; //Combat music tracks
    public bool BGMusicSwitched; //Audio check for fading
    public int NewBGTrack; //Selected Track
    public AudioClip[] UIClips; //UI click clips

    public bool PlayerInCombatCalled;

    //Main Menu Check
    public bool MainMenuActive;

    //Pause Menu
    public bool PauseMusic;

    //Audio Control
    void Awake()
    {
        //Control events for AudioManager
        if (AudioControl == null) //if AudioManager doesnt exist
        {
            AudioControl = this; //set this to AudioManager
        }
        else
        if (AudioControl != this) //else if actual AudioManager doesnt equal AudioManager
        {
            Destroy(gameObject); //Destroy the new object instance
        }
        DontDestroyOnLoad(gameObject); //Dont destroy this object on load.

        //Main Menu Check
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            MainMenuActive = true;
        }
        else
        {
            MainMenuActive = false;
        }

        //Handle Settings Toggles
        if (PlayerPrefs.GetInt("MusicEnabled") == 0)
        {
            AudioControl.BGMusicAudioSource.Pause();
        }
        else
        {
            AudioControl.BGMusicAudioSource.Play();
        }
        AudioControl.BGMusicAudioSource.volume = PlayerPrefs.GetFloat("MusicVolume");

    }
    void Start()
    {
        NewBGTrack = 0; //Set track to 0;
        CameraAS = Camera.main.GetComponentsInChildren<AudioSource>(); //CameraAudioSource Array on start update

        // Assumes the main camera has at least one AudioSource in its children; the second one, if
        // present, is used for enemy sounds.
        CameraAudioSource = CameraAS[0]; //Set camera Audio Source;

        //Check if the length here is longer than 1 to initialise the CameraAudioSourceForEnemies
        if (CameraAS.Length > 1)
        { //If the length is longer than 1, we have a second audio source in the array, which is the Audio Source for the enemies component of the prefab.
            CameraAudioSourceForEnemies = CameraAS[1];
        } //CameraAudioSourceForEnemies is now updated and ready

        // Music starts silent so StartBGMusic can fade it in.
        BGMusicAudioSource.volume = 0; //Set volume to 0;

    }

    //Checks audio sources for the camera
    public void UpdateAudioManagerAudioSources()
    {
        CameraAS = Camera.main.GetComponentsInChildren<AudioSource>(); //CameraAudioSource Array on start update
        CameraAudioSource = CameraAS[0]; //Set camera Audio Source;

        //Check if the length here is longer than 1 to initialise the CameraAudioSourceForEnemies
        if (CameraAS.Length > 1)
        { //If the length is longer than 1, we have a second audio source in the array, which is the Audio Source for the enemies component of the prefab.
            CameraAudioSourceForEnemies = CameraAS[1];
        } //CameraAudioSourceForEnemies is now updated and ready

        //Main Menu Check
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            MainMenuActive = false;
        }

        //Handle if null
        if (CameraAudioSource == null) //If CameraAudioSource = nothing
        {
            CameraAudioSource = CameraAS[0];
        }
        if (CameraAudioSourceForEnemies == null && CameraAS.Length > 1)
        { //If we have a second audio source in the array, and CameraAudioSourceForEnemies = nothing
            CameraAudioSourceForEnemies = CameraAS[1];
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the snapshot transition is restarted each frame towards whichever
        // state the flag selects.
        if(PlayerInCombatCalled)
        {
            InCombat.TransitionTo(1f);
        }
        else
        {
            OutOfCombat.TransitionTo(1.5f);
        }
    }

    //Plays one shot clips
    public void PlayClip(AudioClip Clip)
    {
        CameraAudioSource.PlayOneShot(Clip); //Play given Clip once - best for one shot sounds
    }

    //Plays looping music
    public void StartBGMusic()
    {
        //If the music pausing bool PauseMusic is not on
        if (!PauseMusic)
        {
            //Check if the song is currently playing
            if (!BGMusicAudioSource.isPlaying) //If the Audio Source isnt playing
            {
                BGMusicAudioSource.Play(); //Play
                BGMusicAudioSource.loop = true; //Loop the music once it is playing
                if (CombatMusicAudioSource.clip)
                {
                    CombatMusicAudioSource.Play(); //Play
                    CombatMusicAudioSource.loop = true; //Loop the music once it is playing
                }
            }
            //If the song is playing
            float MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f); //The player's music volume, full when never set
            BGMusicAudioSource.volume = Mathf.MoveTowards(BGMusicAudioSource.volume, MusicVolume, Time.deltaTime); //Volume moves towards it. Basically fading it in.
            if (BGMusicAudioSource.volume >= MusicVolume - 0.02f)
            { //If its within 2% you might as well set it to the full music volume
                BGMusicAudioSource.volume = MusicVolume; //Volume is at the music volume
                CancelInvoke("StartBGMusic"); //Ends the invoke repeating
            }
        }
    }

    public void FadeInCombatMusic()
    {
        InCombat.TransitionTo(.25f);
    }
    public void FadeOutCombatMusic()
    {
        OutOfCombat.TransitionTo(.25f);

    }

    //Fades the background music out
    public void FadeOutBGMusic()
    {
        //Fading out runs the same principle as the code for fading in. However, it just fades to 0 instead of 1.
        BGMusicAudioSource.volume = Mathf.MoveTowards(BGMusicAudioSource.volume, 0, Time.deltaTime * 2);
        // Fades at twice the fade-in speed; once at or below 0.05 it snaps to 0, stops playback
        // and cancels its own repeat.
        if (BGMusicAudioSource.volume <= 0.05f)
        { //If its at 5% you might as well set it to 0
            BGMusicAudioSource.volume = 0f;
            BGMusicAudioSource.Stop(); //stops the music
            CancelInvoke("FadeOutBGMusic");
        }
    }

    //Fades in a new music track
    public void FadeInNewBGMusic()
    {
        //If the music pausing bool PauseMusic is not on
        if (!PauseMusic)
        {
            if (!BGMusicSwitched)
            {
                BGMusicAudioSource.volume = Mathf.Lerp(BGMusicAudioSource.volume, 0.0f, Time.deltaTime / 2f); //Track volume lowering
                if (BGMusicAudioSource.volume <= 0.025f) //If track volume is less than or equal to 0.025
                {
                    BGMusicAudioSource.clip = BGMusic[NewBGTrack]; //Change to new track
                    BGMusicAudioSource.Play(); //Play track
                    BGMusicAudioSource.loop = true; //Loop track
                    BGMusicSwitched = true; //Track check
                }

            }
            else
            {
                float MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f); //The player's music volume, full when never set
                BGMusicAudioSource.volume = Mathf.Lerp(BGMusicAudioSource.volume, MusicVolume, Time.deltaTime / 2f); //Track volume raising
                // Lerp by a fraction of the remaining gap only approaches the music volume, so 2%
                // short of it counts as full.
                if (BGMusicAudioSource.volume >= MusicVolume - 0.02f) //Track volume is at full, stop function
                {
                    BGMusicAudioSource.volume = MusicVolume; //Track volume set to the music volume;
                    CancelInvoke("FadeInNewBGMusic");
                    BGMusicSwitched = false;
                }
            }
        }
    }

    /// <summary>
    /// TrackNumber indexes both BGMusic and CombatMusic, so CombatMusic must be empty or at least
    /// as long as BGMusic.
    /// </summary>
    public void LoadedNewLevel(int TrackNumber)
    {
        NewBGTrack = TrackNumber;
        BGMusicAudioSource.clip = BGMusic[NewBGTrack]; //Change to new track
        if (CombatMusic.Length > 0)
        {
            if (CombatMusic[NewBGTrack] != null)
            {
                CombatMusicAudioSource.clip = CombatMusic[NewBGTrack];
            }
        }
        // Restarts the fade-in and cancels any fade-out still running from LevelFinishing.
        InvokeRepeating("StartBGMusic", 0, .1f);
        CancelInvoke("FadeOutBGMusic");
    }

    public void PlayerInCombat()
    {
        if(CombatMusicAudioSource.volume < 1) //If music is not full volume
        {
            FadeInCombatMusic(); //Fade into combat track
        }
    }

    public void PlayerNotInCombat()
    {
        if(CombatMusicAudioSource.volume > 0) //If music is not minimum volume
        {
            FadeOutCombatMusic(); //Fade out of combat track
        }
    }

    public void LevelFinishing()
    {
        // Repeats every 0.05 seconds after a 0.1 second delay until FadeOutBGMusic cancels itself;
        // a fade-in still running would start the music again.
        InvokeRepeating("FadeOutBGMusic", .1f, .05f);
        CancelInvoke("StartBGMusic");
    }

    public void FadeInNewMusic(int TrackNumber)
    {
        NewBGTrack = TrackNumber;
        InvokeRepeating("FadeInNewBGMusic", 0, .1f);
    }
}
