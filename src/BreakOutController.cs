/*
 * Runs one mission scene. On load it links the player, audio and objective text, makes turrets,
 * batteries, shield modules and defence interfaces dormant, and fades the screen in from black.
 * Public methods later switch those groups back on, spawn pooled scouts and pause or resume tagged
 * enemies. The flowchart integer "DronesAlive" is raised by SpawnEnemies and polled every second
 * once ObjectiveThreeCheck starts EnemyCheck, which runs the "LevelFinish" block at zero.
 * FadeOutLevel starts a fade to black, after which the next scene depends on RestartingLevel and
 * the player's death or out-of-bounds state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using Fungus;
using UnityEngine.UI;

public class BreakOutController : MonoBehaviour {

	Flowchart ThisLevelFlowChart;
	
	/// <summary>
	/// The inspector value is replaced in Awake by the active scene's build index. That index is
	/// used as the restart target and as the progress value recorded on success.
	/// </summary>
	public int ThisEpisodeNumber =2;

	public LevelBoundaryController LevelBoundaryControl;
	
	GameObject Player;

	InventoryController PlayerInventoryControl;
	PlayerHealth PlayerHealthControl;
	ShipMovement PlayerControl;
	PlayerWeaponController PlayerWeaponControl;
	PlayerWarpFuel PlayerFuelControl;

	public Transform PlayerWarpInStartPos;

	ObjectiveController ObjectiveControl;
	
	/// <summary>
	/// Selects which fade Update runs. False fades in from black, and true fades out and then loads
	/// a scene.
	/// </summary>
	public bool EndingLevel;
	public string NextLevel;
	public int ThisLevelsMissionNumber;
	
	public Image Fader;
	public float FadeInRate = 3;
	public float FadeOutRate = 1f;

	AudioManager AudioControl;
	GameObject AudioManagerGO;
	public GameObject AudioManagerGOPrefab;

	public GameObject EnemyGOHolder;

	public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();

	/// <summary>
	/// SpawnEnemies indexes this list with its loop counter, so it needs at least as many entries
	/// as the NumEnemies it is given.
	/// </summary>
	public List<Transform> EnemyHangarSpawnPoints = new List<Transform>();

	PooledObjectController PooledObjectControl;

	[Space(20)]
	[Header("Canvas Info")]
	[Space(10)]


	public Text LeftSideLevelTitleText;
	public string LeftSideLevelTitleTextInfo;

	public Text RightSideLevelTitleText;
	public string RightSideLevelTitleTextInfo;

	public Text ThirdObjectiveTextCounterBox;

	public List<string> ObjectivesDescription = new List<string>();

	[Space(20)]
	[Header("Turrets")]
	[Space(10)]

	public List<GameObject> LiveTurrets = new List<GameObject>();

	[Space(20)]
	[Header("Batteries")]
	[Space(10)]

	public List<GameObject> LiveBatteries = new List<GameObject>();

	[Space(20)]
	[Header("Hangar Shield Modules")]
	[Space(10)]

	public List<GameObject> ShieldModules = new List<GameObject>();

	[Space(20)]
	[Header("Station Defence Interfaces")]
	[Space(10)]

	public List<GameObject> DefenceInterface = new List<GameObject>();

	public Slider HackSlider;
	public Slider CockPitHackSlider;

	/// <summary>
	/// Cleared in Start. If true when the fade-out nears black, the same scene is reloaded with the
	/// initial inventory restored, instead of going to scene 3.
	/// </summary>
	public bool RestartingLevel;

	void Awake () {

		// Both fades scale by Time.deltaTime, so a zero time scale carried over from an earlier
		// scene would leave the screen stuck at black.
		Time.timeScale = 1;

		PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent <PooledObjectController>();
		
		Player = GameObject.FindGameObjectWithTag("Player");
		
		PlayerInventoryControl = Player.GetComponent <InventoryController> ();
		
		PlayerHealthControl = Player.GetComponent <PlayerHealth>();
		
		PlayerWeaponControl = Player.GetComponent <PlayerWeaponController>();
		
		PlayerFuelControl = Player.GetComponent <PlayerWarpFuel>();
		PlayerControl = Player.GetComponent <ShipMovement>();
		
		// This overrides whatever ThisEpisodeNumber was set to in the inspector.
		ThisEpisodeNumber = SceneManager.GetActiveScene ().buildIndex;
		
		PlayerControl.MissionStartPos = PlayerWarpInStartPos;
		
		PlayerControl.Warping = true;
		
		LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
		RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;
		ThirdObjectiveTextCounterBox.text = string.Empty;

		// Starting fully black gives Update's fade-in something to fade from.
		Fader.color = Color.black;
		
		EndingLevel = false;

		AudioControl = FindObjectOfType<AudioManager>();
		
		// FindObjectOfType returns null when no AudioManager exists in the loaded scenes, so one
		// is created from the prefab.
		if (AudioControl == null) {
		
			AudioManagerGO = Instantiate (AudioManagerGOPrefab);
			AudioManagerGO.name = "AudioManagerGO - DDOL";
		}

		// These calls go through the static AudioManager.AudioControl, not through the local
		// AudioControl reference or the new instance.
		AudioManager.AudioControl.UpdateAudioManagerAudioSources ();
		AudioManager.AudioControl.MainMenuActive = false;
		AudioManager.AudioControl.LoadedNewLevel (13);

		if (ObjectiveControl == null) {

			ObjectiveControl = FindObjectOfType<ObjectiveController>();
		}

		HackSlider.gameObject.SetActive(false);
		CockPitHackSlider.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {

		RestartingLevel = false;

		// Descriptions are copied by index, so ObjectiveControl.ObjectiveDescription must hold at
		// least as many entries as this list.
		for (int i = 0; i < ObjectivesDescription.Count; i ++){

			ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];

		
		}

		ObjectiveControl.UpdateNewObjectiveDescriptions ();

		// The flowchart is only looked up here. SpawnEnemies, ObjectiveThreeCheck and EnemyCheck
		// read it, so they depend on Start having run.
		ThisLevelFlowChart = GameObject.FindGameObjectWithTag ("FlowChart").GetComponent <Flowchart> ();

		// Each turret must carry every component named here, or GetComponent returns null and the
		// assignment throws. TurnOnBaseDefences later enables the same set.
		for (int m =0; m < LiveTurrets.Count; m++) {

			LiveTurrets[m].GetComponent <TurretMovementController> ().enabled = false;
			LiveTurrets[m].GetComponent <TurretTrackingController> ().enabled = false;
			LiveTurrets[m].GetComponent <TurretWeaponController> ().enabled = false;
			LiveTurrets[m].GetComponent <EnemyHealthController> ().enabled = false;
			LiveTurrets[m].GetComponent <OnScreenIndicator> ().enabled = false;

		}

		// Disabling the collider and hack controller leaves the modules out of play until
		// ActivateModuleShields.
		for (int n =0; n < ShieldModules.Count; n++) {

			ShieldModules [n].GetComponent <HackableObjectController> ().enabled = false;
			ShieldModules [n].GetComponent <AddOffScreenIndicator> ().enabled = false;
			ShieldModules [n].GetComponent <OnScreenIndicator> ().enabled = false;
			ShieldModules [n].GetComponent <SphereCollider> ().enabled = false;
			
		}

		// ActivateBatteries mirrors this loop.
		for (int o =0; o < LiveBatteries.Count; o++) {

			LiveBatteries [o].GetComponent <EnemyHealthController> ().enabled = false;
			LiveBatteries [o].GetComponent <AddOffScreenIndicator> ().enabled = false;
			LiveBatteries [o].GetComponent <OnScreenIndicator> ().enabled = false;
			LiveBatteries [o].GetComponent <TargetLeadIndicator> ().enabled = false;
		}

		// DefenceInterfaceActive mirrors this loop.
		for (int r =0; r < DefenceInterface.Count; r++) {

			DefenceInterface [r].GetComponent <OnScreenIndicator> ().enabled = false;
			DefenceInterface [r].GetComponent <AddOffScreenIndicator> ().enabled = false;
			DefenceInterface [r].GetComponent <HackableObjectController> ().enabled = false;
			DefenceInterface [r].GetComponent <SphereCollider> ().enabled = false;
		}

	}

	// Update is called once per frame
	void Update () {
	
		// Lerp moves the colour a fraction of the remaining distance each frame. At 60 fps with
		// rate 3 the fraction is about 0.05, so alpha goes 1 to 0.95 on the first frame. Because
		// it never reaches zero exactly, alpha is snapped to clear below 0.05.
		if (EndingLevel == false && Fader.color != Color.clear) {
			
			Fader.color = Color.Lerp (Fader.color, Color.clear, Time.deltaTime * FadeInRate);
			
			// From half transparency onward the fade slows to rate 1. The field itself is
			// overwritten, so the faster rate does not come back within this scene.
			if (Fader.color.a <= 0.5) {
				
				FadeInRate = 1;
			}
			
			if (Fader.color.a < 0.05) {
				
				Fader.color = Color.clear;
			}
		}

		// At rate 1 and 60 fps each frame closes about 1.7 percent of the gap to black. The scene
		// choice runs once alpha passes 0.95.
		if (EndingLevel && Fader.color != Color.black) {
			
			Fader.color = Color.Lerp (Fader.color, Color.black, Time.deltaTime * FadeOutRate);
			
			if (Fader.color.a > 0.95) {

				// There is no else here, so the two branches below each test RestartingLevel
				// themselves to avoid a second load.
				if(RestartingLevel){
					
					PlayerInventoryControl.ReinstateInitialInventory();

					GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
					SceneManager.LoadScene ("LoadingScreenScene");
				}

				if(RestartingLevel == false && PlayerHealthControl.isDead == false  && PlayerControl.OOB == false ){
					
					// Progress is only ever raised. For example, if LastLevelFinished is 4 and
					// this episode is 3, it stays 4.
					if(GameData.GameManager.LastLevelFinished < ThisEpisodeNumber){
						
						GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
					}
					
					if(GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber +1){
						
						GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber +1;
					}
					
					PlayerInventoryControl.UpdateGameDataInventory();
					
					GameData.GameManager.NextSceneForLoadingScene = 3;
					SceneManager.LoadScene ("LoadingScreenScene");

				}
				
				if(RestartingLevel == false){
					
					// On death or out of bounds, the inventory is rolled back before loading scene
					// 3, so nothing picked up during the failed run is kept.
					if(PlayerHealthControl.isDead  || PlayerControl.OOB == true ){

						PlayerInventoryControl.ReinstateInitialInventory();

						GameData.GameManager.NextSceneForLoadingScene = 3;
						SceneManager.LoadScene ("LoadingScreenScene");


					}
				}

				// Snapping to black makes the outer condition false on later frames, so a scene
				// load is not requested again before the switch happens.
				Fader.color = Color.black;
			}
		}
	}

	/// <summary>
	/// Set RestartingLevel before calling this if the fade should end in a restart.
	/// </summary>
	public void FadeOutLevel () {
		
		EndingLevel = true;
	}

	/// <summary>
	/// FindGameObjectsWithTag returns only active objects, so inactive pooled enemies are not
	/// flagged.
	/// </summary>
	public void PauseAllEnemies () {

		GameObject[] dronesToStop;

		dronesToStop = GameObject.FindGameObjectsWithTag("Enemy");

		foreach (GameObject drone in dronesToStop) { 

			if(drone.GetComponent <EnemyScoutController>()){
			
				drone.GetComponent <EnemyScoutController>().DialogueOn = true;


			}

			if(drone.GetComponent <EnemyWeaponController>()){

				drone.GetComponent <EnemyWeaponController>().DialogueOn = true;
			}
			
		}
	}

	public void ResumeAllEnemies () {

		GameObject[] dronesToStop;
		
		dronesToStop = GameObject.FindGameObjectsWithTag("Enemy");
		
		foreach (GameObject drone in dronesToStop) { 

			if(drone.GetComponent <EnemyScoutController>()){
			
				drone.GetComponent <EnemyScoutController>().DialogueOn = false;

			}

			if(drone.GetComponent <EnemyWeaponController>()){
				
				drone.GetComponent <EnemyWeaponController>().DialogueOn = false;
			}
			
		}
	}

	/// <summary>
	/// Pooled objects keep their earlier settings, so every flag below is set or cleared explicitly
	/// on each spawn. If the pool returns null, that slot is skipped without retrying. This leaves
	/// a null entry in AllEnemies and spawns fewer enemies than NumEnemies.
	/// </summary>
	public void SpawnEnemies(int NumEnemies, bool EnemyCreateOwnWayPoints, bool HuntPlayer, string DeathBlockToCall){

		GameObject[] AllEnemies = new GameObject[NumEnemies];

		CurrentSpawnedEnemies.Clear();

		for (int i = 0; i < AllEnemies.Length; i++) {

			GameObject Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
			
			if (Enemy != null) {

				ActionController EnemyActionControl = Enemy.GetComponent <ActionController> ();
				OnScreenIndicator EnemyOSControl =  Enemy.GetComponent <OnScreenIndicator> ();
				AddOffScreenIndicator EnemyOffOSControl =  Enemy.GetComponent <AddOffScreenIndicator> ();
				EnemyHealthController EnemyHealth = Enemy.GetComponent <EnemyHealthController> ();

				if (EnemyCreateOwnWayPoints == true) {

					EnemyActionControl.CreateOwnWayPoints = true;
				}
				else if (EnemyActionControl.CreateOwnWayPoints == true) {
					
					EnemyActionControl.CreateOwnWayPoints = false;
				}

				if (HuntPlayer == true) {
					
					EnemyActionControl.HuntPlayer = true;
				}
				else if (EnemyActionControl.HuntPlayer == true) {
					
					EnemyActionControl.HuntPlayer = false;
				}

				if(EnemyActionControl.AITarget != null){

					EnemyActionControl.AITarget = null;

				}

				// An empty name turns off the death callback, so no block name is left over from
				// an earlier spawn.
				if(DeathBlockToCall != string.Empty){

					EnemyHealth.CallBlockOnDeath = true;
					EnemyHealth.BlockNameToCallOnDeath = DeathBlockToCall;
				}

				else{
					
					EnemyHealth.CallBlockOnDeath = false;
					EnemyHealth.BlockNameToCallOnDeath = string.Empty;
				}

				// The count rises only for enemies actually spawned. Starting from 2 and spawning
				// 3 with one pool miss leaves 4.
				int LoadedEnemyNum = ThisLevelFlowChart.GetIntegerVariable ("DronesAlive");

				LoadedEnemyNum = LoadedEnemyNum + 1;

				ThisLevelFlowChart.SetIntegerVariable ("DronesAlive", LoadedEnemyNum);

				// Spawn point i matches loop slot i. A pool miss therefore leaves that point
				// unused rather than shifting the enemies after it.
				Enemy.transform.position = EnemyHangarSpawnPoints[i].position;

				AllEnemies[i] = Enemy;

				// Position is set while the object is still inactive, before it appears.
				Enemy.SetActive (true);

				CurrentSpawnedEnemies.Add(AllEnemies[i]);

			}
		}
	}

	/// <summary>
	/// Marks the scouts that are currently active as objectives for the indicators, then begins
	/// polling. The first EnemyCheck runs after 0.1 seconds, then once a second.
	/// </summary>
	public void ObjectiveThreeCheck () {
		
		ThirdObjectiveTextCounterBox.text = ThisLevelFlowChart.GetIntegerVariable("DronesAlive").ToString ();
		
		GameObject[] AllEnemies;
		
		AllEnemies = GameObject.FindGameObjectsWithTag ("Enemy");
		
		for (int i = 0;  i < AllEnemies.Length; i++) {
			
			if(AllEnemies[i].activeInHierarchy){
				
				if(AllEnemies[i].GetComponent <EnemyHealthController>()){
					
					EnemyHealthController DefenceInterfaceEnemy = AllEnemies[i].GetComponent <EnemyHealthController>();
					
					// Only scouts are marked. Other active enemies, such as turrets, keep their
					// indicator settings.
					if(DefenceInterfaceEnemy.EnemyType == EnemyHealthController.EnemyClass.Scout){
						
						AllEnemies[i].GetComponent <OnScreenIndicator> ().isObjective = true;
						AllEnemies[i].GetComponent <AddOffScreenIndicator> ().isObjective = true;
					}		
				}
			}
		}	

		InvokeRepeating ("EnemyCheck", 0.1f, 1);
		
	}
	
	/// <summary>
	/// Refreshes the counter text, and at zero or below stops its own repeat before running
	/// "LevelFinish", so the block is started only once.
	/// </summary>
	void EnemyCheck () {

		ThirdObjectiveTextCounterBox.text = ThisLevelFlowChart.GetIntegerVariable("DronesAlive").ToString ();
		
		if (ThisLevelFlowChart.GetIntegerVariable ("DronesAlive") <= 0) {
			
			CancelInvoke ("EnemyCheck");
			ThisLevelFlowChart.ExecuteBlock ("LevelFinish");
			
		}
	}

	/// <summary>
	/// Enables the indicators, hack controller and collider that Start disabled on each interface.
	/// </summary>
	public void DefenceInterfaceActive () {


		for (int i = 0;  i < DefenceInterface.Count; i++) {
			
			DefenceInterface[i].GetComponent <OnScreenIndicator> ().enabled = true;
			DefenceInterface[i].GetComponent <AddOffScreenIndicator> ().enabled = true;
			DefenceInterface[i].GetComponent <HackableObjectController> ().enabled = true;
			DefenceInterface[i].GetComponent <SphereCollider> ().enabled = true;

		}
	}


	public void ActivateModuleShields (){
	
		for (int i =0; i < ShieldModules.Count; i++) {

			ShieldModules [i].GetComponent <HackableObjectController> ().enabled = true;
			ShieldModules [i].GetComponent <AddOffScreenIndicator> ().enabled = true;
			ShieldModules [i].GetComponent <OnScreenIndicator> ().enabled = true;
			ShieldModules [i].GetComponent <SphereCollider> ().enabled = true;

		}

	}

	/// <summary>
	/// Every turret needs all five components, as in Start.
	/// </summary>
	public void TurnOnBaseDefences (){

		for (int i = 0; i < LiveTurrets.Count; i++) {

			LiveTurrets[i].GetComponent <TurretMovementController> ().enabled = true;
			LiveTurrets[i].GetComponent <TurretTrackingController> ().enabled = true;
			LiveTurrets[i].GetComponent <TurretWeaponController> ().enabled = true;
			LiveTurrets[i].GetComponent <EnemyHealthController> ().enabled = true;
			LiveTurrets[i].GetComponent <OnScreenIndicator> ().enabled = true;
		}

	}

	public void ActivateBatteries () {

		for (int i =0; i < LiveBatteries.Count; i++) {
			
			LiveBatteries [i].GetComponent <EnemyHealthController> ().enabled = true;
			LiveBatteries [i].GetComponent <AddOffScreenIndicator> ().enabled = true;
			LiveBatteries [i].GetComponent <OnScreenIndicator> ().enabled = true;
			LiveBatteries [i].GetComponent <TargetLeadIndicator> ().enabled = true;
		}

	}

}
