/*
 * Runs the in-game pause menu with Rewired input and the Unity EventSystem. Other methods mostly
 * just flip GamePause; Update compares it with PlayerHalted and applies each change once, setting
 * Time.timeScale, showing or hiding the canvas and, outside cut scenes, setting the DialogueOn
 * flags on the player and on tagged enemies. Buttons call the panel, quit and scene methods, which
 * move gamepad focus through the EventSystem. Controller connect and disconnect events, subscribed
 * in Awake and removed in OnDestroy, assign joysticks to players and force the pause on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Rewired.UI.ControlMapper;
using Rewired;
using TMPro;

public class PauseMenuController : MonoBehaviour {

    private Rewired.Player PlayerInput;
    private ControlMapper ControlMap;
    public GameObject SettingsPanel;
    private EventSystem es;
    private GameObject Player;
    private ShipMovement ShipMovementControl;
    private InventoryController PlayerInventoryControl;
    private PlayerWeaponController PlayerWeaponControl;
    private ShipCamFollow CameraFollow;
    public List<Button> PauseMenuMainButtons = new List<Button>();
    public GameObject PauseMenuCanvas;
    public bool GamePause;
    public KeyCode PauseKey;
    public Button ControlsButton;
    public Button SettingsButton;
    public Button ObjectivesButton;
    public Button ResumeGameButton;
    public Button QuitButton;
    public Button ReturnToHQButton;
    public Button SkipTutorialButton;
    public int TutorialSceneIndexNum = 2;
    public GameObject InfoArea;
    public GameObject SettingsArea;
    public GameObject QuitCheckArea;
    public GameObject CancelQuitButton;
    public Text ControlsInfoText;
    public bool QuitToMenu;
    public Image PauseFader;
    /// <summary>
    /// True once the pause has been applied, so the pause and resume blocks in Update run only on
    /// the frame GamePause changes, not every frame.
    /// </summary>
    private bool PlayerHalted;
    public GameObject LevelController;
    /// <summary>
    /// Fallback selection: Update reselects it whenever the EventSystem has nothing selected,
    /// keeping gamepad navigation alive.
    /// </summary>
    public GameObject LastMainButtonSelected;
    private bool SettingsOpen, ControlsOpen;
    public bool PopUpOpen;
    public CanvasGroup MainOptionsGroup;
    public GameObject CurrentGameObjectSelectedES;
    public GameObject FirstSelectedSettingsOption;
    public bool InCutScene;

    /// <summary>
    /// With InCutScene true, pausing and resuming skip StopPlayer and the enemy flags, leaving
    /// those DialogueOn flags as the cut scene set them.
    /// </summary>
    public void CutSceneIsActive(bool IsCutSceneActive)
    {
        InCutScene = IsCutSceneActive;
    }

    private void Awake()
    {
        // Looked up before the controller events are subscribed, because both handlers call into
        // ControlMap.
        ControlMap = GameObject.FindGameObjectWithTag("ControlMapper").GetComponent<ControlMapper>();

        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;

        // Assign Joysticks to Players on startup
        foreach (Joystick j in ReInput.controllers.Joysticks)
        {

            // Joysticks already owned by a player are skipped; each remaining one goes to the
            // first player that has none.
            if (ReInput.controllers.IsJoystickAssigned(j)) continue;
            AssignJoystickToNextOpenPlayer(j);
        }
    }

    /// <summary>
    /// While a pop-up is open, UICancel does not close the control mapper in Update.
    /// </summary>
    public void PopUpOpened(bool state)
    {
        PopUpOpen = state;
    }

    // Use this for initialization
    void Start () {

        es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();
        LevelController = GameObject.FindGameObjectWithTag("LevelController");

        Player = GameObject.FindGameObjectWithTag("Player");
        ShipMovementControl = Player.GetComponent<ShipMovement>();
        PlayerInventoryControl = Player.GetComponent<InventoryController>();
        PlayerInput = ReInput.players.GetPlayer(ShipMovementControl.PlayerID);
        PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();
        GamePause = false;
        QuitToMenu = false;
        SettingsPanel.SetActive(false);
        InfoArea.gameObject.SetActive(false);
        ControlsInfoText.gameObject.SetActive(false);
        // Time.timeScale is global and survives scene loads, so it is reset here; ReturnToHQ and
        // RestartLevel load a new scene without resetting it.
        Time.timeScale = 1;
        PauseMenuCanvas.SetActive(false);
        PauseFader.color = Color.clear;
        PlayerHalted = false;

        InfoArea.SetActive(true);
        SettingsArea.SetActive(false);
        QuitCheckArea.SetActive(false);

        // In the scene whose build index equals TutorialSceneIndexNum (2 by default), Skip
        // Tutorial replaces Return to HQ.
        if(SceneManager.GetActiveScene().buildIndex == TutorialSceneIndexNum)
        {
            SkipTutorialButton.gameObject.SetActive(true);
            ReturnToHQButton.gameObject.SetActive(false);
        }
        else
        {
            SkipTutorialButton.gameObject.SetActive(false);
            ReturnToHQButton.gameObject.SetActive(true);
        }
    }
		
	// Update is called once per frame
	void Update () {

        CurrentGameObjectSelectedES = es.currentSelectedGameObject;

        if (PlayerInput.GetButtonDown("Pause"))
        {
            // Each press flips GamePause and sets the fader to half-black or clear; the actual
            // pause or resume is applied by the blocks below.
            GamePause = !GamePause;

            if(GamePause)
            {
                PauseFader.color = new Color(0, 0, 0, 0.5f);
            }

            if (!GamePause)
            {
                PauseFader.color = Color.clear;
            }

            LastMainButtonSelected = ResumeGameButton.gameObject;
        }

        if (GamePause && !PlayerHalted)
        {
            Time.timeScale = 0;
            PauseMenuCanvas.SetActive(true);

            if (!InCutScene)
            {
                StopPlayer();
                PauseAllEnemies();
            }
            es.SetSelectedGameObject(ResumeGameButton.gameObject);
            // Calling OnSelect directly shows the button's selected state even if the EventSystem
            // already had it selected and so sent no select event.
            ResumeGameButton.GetComponent<Button>().OnSelect(null);
            PlayerHalted = true;
        }

        // Resuming also closes the control mapper and the settings panel and hides the controls
        // text.
        if (!GamePause && PlayerHalted)
        {
            Time.timeScale = 1;
            if (!InCutScene)
            {
                ResumePlayer();
                ResumeAllEnemies();
            }
            PauseMenuCanvas.SetActive(false);
            ControlMap.Close(false);
            CloseSettingsPanel();
            ControlsInfoText.gameObject.SetActive(false);

            es.SetSelectedGameObject(ResumeGameButton.gameObject);
            ResumeGameButton.GetComponent<Button>().OnSelect(null);
            // CloseSettingsPanel above selects and highlights SettingsButton, so its highlight is
            // cleared here before the selection is dropped.
            SettingsButton.OnDeselect(null);
            es.SetSelectedGameObject(null);

            PlayerHalted = false;
        }

        if (QuitToMenu)
        {
            // Each frame closes the remaining gap to black by deltaTime/2; at normal time scale
            // the gap shrinks roughly like e^(-t/2), so alpha going from 0.5 past 0.95 takes about
            // 4.6 seconds.
            PauseFader.color = Color.Lerp(PauseFader.color, Color.black, Time.deltaTime / 2);

            // Lerp only approaches black, so the fader is snapped to full black once alpha passes
            // 0.95, then the menu loads.
            if(PauseFader.color.a > 0.95f)
            {
                PauseFader.color = Color.black;
                SceneManager.LoadScene("MainMenu");
            }
        }

        if(es.currentSelectedGameObject == null)
        {
            es.SetSelectedGameObject(LastMainButtonSelected);
        }

        if(SettingsOpen && PlayerInput.GetButtonDown("UICancel"))
        {
            CloseSettingsPanel();
        }

        if (ControlsOpen && PlayerInput.GetButtonDown("UICancel") && !PopUpOpen)
        {
            CloseControlMapping();
        }

    }

    /// <summary>
    /// Sets the DialogueOn flag on the ship movement, weapon and camera-follow components;
    /// ResumePlayer clears the same three, so the two must be kept in step.
    /// </summary>
    public void StopPlayer()
    {
        ShipMovementControl.DialogueOn = true;
        PlayerWeaponControl.DialogueOn = true;
        CameraFollow.DialogueOn = true;
    }

    public void ResumePlayer()
    {
        ShipMovementControl.DialogueOn = false;
        PlayerWeaponControl.DialogueOn = false;
        CameraFollow.DialogueOn = false;
    }

    public void PauseAllEnemies()
    {

        // FindGameObjectsWithTag returns only active objects, so an enemy inactive at pause time
        // is not flagged. An enemy can carry several of these components; each one found is
        // flagged.
        GameObject[] Enemys = GameObject.FindGameObjectsWithTag("Enemy");

        foreach(GameObject e in Enemys)
        {
            if(e.GetComponent<EnemyScoutController>())
            {
                e.GetComponent<EnemyScoutController>().DialogueOn = true;
            }  
            
            if(e.GetComponent<EnemyWeaponController>())
            {
                e.GetComponent<EnemyWeaponController>().DialogueOn = true;
            }

            if(e.GetComponent<TurretWeaponController>())
            {
                e.GetComponent<TurretWeaponController>().DialogueOn = true;
            }

            if (e.GetComponent<CloakBombController>())
            {
                e.GetComponent<CloakBombController>().PauseBomb = true;
            }
        }
    }

    /// <summary>
    /// Mirrors PauseAllEnemies over the enemies active now, clearing the same flags; it also clears
    /// them on enemies that were never paused.
    /// </summary>
    public void ResumeAllEnemies()
    {

        GameObject[] Enemys = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject e in Enemys)
        {
            if (e.GetComponent<EnemyScoutController>())
            {
                e.GetComponent<EnemyScoutController>().DialogueOn = false;
            }

            if (e.GetComponent<EnemyWeaponController>())
            {
                e.GetComponent<EnemyWeaponController>().DialogueOn = false;
            }

            if (e.GetComponent<TurretWeaponController>())
            {
                e.GetComponent<TurretWeaponController>().DialogueOn = false;
            }

            if (e.GetComponent<CloakBombController>())
            {
                e.GetComponent<CloakBombController>().PauseBomb = false;
            }
        }
    }

    /// <summary>
    /// Opens the control mapper in place of InfoArea and locks the main buttons; ControlsOpen lets
    /// UICancel in Update close it through CloseControlMapping, which returns focus to
    /// ControlsButton.
    /// </summary>
    public void ShowControlsInfo()
    {
        InfoArea.SetActive(false);
        ControlMap.Open();
        LastMainButtonSelected = ControlsButton.gameObject;
        MainOptionsGroup.interactable = false;
        ControlsOpen = true;

    }

    public void CloseControlMapping()
    {
        ControlMap.Close(false);
        InfoArea.SetActive(true);
        MainOptionsGroup.interactable = true;
        es.SetSelectedGameObject(ControlsButton.gameObject);
        ControlsButton.OnSelect(null);
        ControlsOpen = false;
    }

    /// <summary>
    /// Locks the main buttons and moves focus to FirstSelectedSettingsOption; SettingsButton is
    /// stored as the fallback selection, so focus lands there if it is lost.
    /// </summary>
    public void OpenSettingsPanel()
    {
        InfoArea.SetActive(true);
        SettingsPanel.SetActive(true);

        LastMainButtonSelected = SettingsButton.gameObject;
        es.SetSelectedGameObject(FirstSelectedSettingsOption);
        MainOptionsGroup.interactable = false;
        SettingsOpen = true;
    }

    public void CloseSettingsPanel()
    {
        SettingsPanel.SetActive(false);
        MainOptionsGroup.interactable = true;
        es.SetSelectedGameObject(SettingsButton.gameObject);
        SettingsButton.OnSelect(null);
        SettingsOpen = false;
    }

    public void QuitMenuOn()
    {

        // Navigation mode None plus non-interactable keeps gamepad focus from leaving the quit
        // confirmation for the main buttons.
        foreach (Button b in PauseMenuMainButtons)
        {
            Navigation newNav = b.navigation;
            newNav.mode = Navigation.Mode.None;
            b.navigation = newNav;
            b.interactable = false;
        }

        es.SetSelectedGameObject(CancelQuitButton.gameObject);
        CancelQuitButton.GetComponent<Button>().OnSelect(null);

    }

    public void QuitMenuOff()
    {
        foreach (Button b in PauseMenuMainButtons)
        {
            Navigation newNav = b.navigation;
            // Navigation is set to Automatic here, whatever mode the buttons had before
            // QuitMenuOn.
            newNav.mode = Navigation.Mode.Automatic;
            b.navigation  = newNav;
            b.interactable = true;
        }

        es.SetSelectedGameObject(ResumeGameButton.gameObject);
        ResumeGameButton.OnSelect(null);
    }

    public void QuitToMainMenu()
    {
        // Loads the menu at once; the fade to black in Update runs only when QuitToMenu is set.
        ControlMap.Close(false);
        SceneManager.LoadScene("MainMenu");
    }

    public void ReturnToHQ()
    {
        ControlMap.Close(false);
        GamePause = false;
        PlayerInventoryControl.ReinstateInitialInventory();
        // The target build index is stored on GameData.GameManager before the loading-screen scene
        // is loaded; the inventory is first put back with ReinstateInitialInventory.
        GameData.GameManager.NextSceneForLoadingScene = 3;
        SceneManager.LoadScene("LoadingScreenScene");
    }

    public void ResumeGame()
    {
        PauseFader.color = Color.clear;
        GamePause = false;
    }

    public void PauseGame()
    {
        GamePause = true;
    }

    public void RestartLevel()
    {
        ControlMap.Close(false);
        GamePause = false;
        PlayerInventoryControl.ReinstateInitialInventory();
        // Same path as ReturnToHQ, but the stored index is the current scene's, so the level
        // reloads through the loading screen.
        GameData.GameManager.NextSceneForLoadingScene = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene("LoadingScreenScene");
    }

    public void UpdateItemButtons()
    {

    }

    public void QuitToDeskTop()
    {
        Application.Quit();
    }

    /// <summary>
    /// ButtonToSelect must carry a Button, or GetComponent returns null and the OnSelect call
    /// throws.
    /// </summary>
    public void SelectButton(GameObject ButtonToSelect)
    {
        es.SetSelectedGameObject(ButtonToSelect);
        ButtonToSelect.GetComponent<Button>().OnSelect(null);
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        Debug.Log("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);

        // Ignore other sources
        if (args.controllerType != ControllerType.Joystick) return;

        // Assign the joystick to the next player without one
        Joystick j = ReInput.controllers.GetJoystick(args.controllerId);
        AssignJoystickToNextOpenPlayer(j);

        // Close Controller Assignment Popup
        if (ControlMap.isOpen) ControlMap.Close(false);

        ControlMap.showControllers = true;

        // A controller change pauses the game if it was running; Update then applies the pause on
        // its next frame.
        if (!GamePause)
        {
            GamePause = true;
            PauseFader.color = new Color(0, 0, 0, 0.5f);
        }
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
    {

        Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);

        // Close Controller Assignment Popup
        if (ControlMap.isOpen) ControlMap.Close(false);


        if (!GamePause)
        {
            GamePause = true;
            PauseFader.color = new Color(0, 0, 0, 0.5f);
        }

        ControlMap.showControllers = false;
    }

    // Assigns a joystick to the next available player
    private void AssignJoystickToNextOpenPlayer(Joystick j)
    {

        // Find the next player without a joystick
        foreach (Rewired.Player player in ReInput.players.Players)
        {
            // If every player already has a joystick, the loop ends without assigning j.
            if (player.controllers.joystickCount > 0) continue; // this player already has some joysticks; skip

            // This player has no joysticks. Assign this one and stop checking.
            player.controllers.AddController(j, removeFromOtherPlayers: true);
            return; // assigned; stop
        }
    }

    void OnDestroy()
    {
        // ReInput events are static, so these handlers must be removed here or they would keep
        // firing on this destroyed menu after a scene change.
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }
}
