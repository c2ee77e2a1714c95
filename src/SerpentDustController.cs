using UnityEngine;
using Fungus;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Drives one mission scene: fades the screen in on start and out on end, wires the player and
/// objectives, spawns pooled enemy waves, and picks the next scene once the fade-out is nearly
/// black.
/// </summary>
public class SerpentDustController : MonoBehaviour {

	//This Levels Flowchart 
	Flowchart ThisLevelFlowChart;
	//Level Boundary Control
	LevelBoundaryController LevelBoundaryControl;

	//Enemy GameObjects
	public List<GameObject> CurrentSpawnedEnemies = new List<GameObject>();

	//Player GameObject
	GameObject Player;
	//Player Inventory Control
	InventoryController PlayerInventoryControl;
	//Player Health Control
	PlayerHealth PlayerHealthControl;
	//Player Control			
	ShipMovement PlayerControl;
	//Player Fuel Control
	PlayerWarpFuel PlayerFuelControl;
	//Player Weapon Control
	PlayerWeaponController PlayerWeaponControl;
	//Camera Control
	ShipCamFollow CameraFollow;
	//Set The Player Ships Start Position
	public Transform PlayerWarpInStartPos;

	//Level Boundary
	public GameObject LevelBoundary;

	//Objective Controller
	ObjectiveController ObjectiveControl;

	//Left Side Level Title Text
	[Header("Canvas Info")]
	[Space(10)]
	[Space(20)]
	public Text LeftSideLevelTitleText;
	/// <summary>
	/// Copied into the title Text in Start, so edits made after Start do not reach the screen.
	/// </summary>
	public string LeftSideLevelTitleTextInfo;
	//Right Side Level Title Text
	public Text RightSideLevelTitleText;
	/// <summary>
	/// Same as the left side text: it is applied once in Start.
	/// </summary>
	public string RightSideLevelTitleTextInfo;

	//If End Of Mission
	public bool EndingLevel = false;
	//Fade Speed
	public float FadeInRate = 3;
	/// <summary>
	/// Used only while EndingLevel is true; a lower value gives a slower fade to black and delays
	/// the scene load by the same amount.
	/// </summary>
	public float FadeOutRate = 1;
	//Current Episode Number
	int ThisEpisodeNumber;
	//This Levels Mission Number
	public int ThisLevelsMissionNumber;

	//Screen Fader
	public Image Fader;

	//Audio Manager
	AudioManager AudioControl;
	//Audio Manager Gameobject
	GameObject AudioManagerGO;
	//Audio Manager Gameobject Prefab
	public GameObject AudioManagerGOPrefab;

	//Enemy Holder
	public GameObject EnemyGOHolder;
	//Pooled Projectile Holder
	PooledObjectController PooledObjectControl;

	//Energy Slider Vars
	//Hack Slider
	public Slider HackSlider;
	//Cockpit Hack Slider
	public Slider CockPitHackSlider;
	//Hack Slider Audio Source
	public AudioSource HackSliderAS;
	//Hack Slider TExt
	public Text HackSliderText;
	//Cockpit Hack Slider Text
	public Text CockPitHackSliderText;

	//Objective Descriptions
	public List<string> ObjectivesDescription = new List<string>();

	//Restart Level
	public bool RestartingLevel = false;
	/// <summary>
	/// Spawn points used by wave spawning; the list must not be empty, because Random.Range(0, 0)
	/// returns 0 and the indexer then throws.
	/// </summary>
	[Header("Enemy Spawn Info")]
	[Space(10)]
	[Space(20)]
	//Level Spawn Locations
	public List<Transform> EnemySpawnLocations = new List<Transform>();
	//If Constant Waves
	public bool ConstantEnemyWaves = false;
	/// <summary>
	/// Silos are only switched on, never off, by TurnOnSilos.
	/// </summary>
	[Header("Silo Info")]
	[Space(10)]
	[Space(20)]
	//List Of Silos
	public List<GameObject> Silos = new List<GameObject>();
	//Silos To Turn On When Spawned
	public int InitialSilosAmount = 0;
	//Start Wave Spawns
	public string StartSpawnWavesBlockName;
	//Frieghter Load Event
	public string FrieghterLoadEvent;
	//Area To Trigger Frieghter
	public GameObject FrieghterEventArea;
	//Check If Frieghter Event Is Triggered
	public bool FrieghterEvent = false;
	//Call Seperatist Block Angry04 Silos
	public bool CallSeparatistBlockAngry04Silos = false;
	//Seperatist Block Angry04 Silos To Call
	public string SeparatistBlockAngry04Silos;
	//Call Seperatist Block Angry02 Silos
	public bool CallSeparatistBlockAngry02Silos = false;
	//Seperatist Block Angry02 Silos To Call
	public string SeparatistBlockAngry02Silos;

	//Cloud Gameobject
	public GameObject GasCloud;


	// Use this for initialization
	void Start () {
		// Restores normal time here, since the scene can be loaded from a state where time was
		// left paused or slowed.
		Time.timeScale = 1;

		//Disable Gas Cloud At Start
		GasCloud.SetActive(false);
		//Set Start Event
		FrieghterEvent = false;
		//Turn Callback Seperatist Blocks Off
		CallSeparatistBlockAngry04Silos = false;
		// Both silo callback flags are reset here so values left in the inspector never carry into
		// a fresh run.
		CallSeparatistBlockAngry02Silos = false;
		//Turn Off Constant Enemy Waves
		ConstantEnemyWaves = false;

		//Get Camera Control
		CameraFollow = Camera.main.GetComponent<ShipCamFollow>();
		//This Levels Flowchart
		ThisLevelFlowChart = GameObject.FindGameObjectWithTag ("FlowChart").GetComponent<Flowchart> ();
		//Level Boundary Control
		LevelBoundaryControl = GameObject.FindGameObjectWithTag ("LevelBoundary").GetComponent<LevelBoundaryController>();
		//Pooled Gameobject Control
		PooledObjectControl = GameObject.FindGameObjectWithTag ("PooledObjects").GetComponent<PooledObjectController> ();
		//Player GameObject
		Player = GameObject.FindGameObjectWithTag ("Player");
		//Player Inventory Control
		PlayerInventoryControl = Player.GetComponent<InventoryController> ();
		//Player Weapon Control
		PlayerWeaponControl = Player.GetComponent<PlayerWeaponController> ();
		//Player Health Control
		PlayerHealthControl = Player.GetComponent<PlayerHealth>();
		//Player Controls
		PlayerControl = Player.GetComponent<ShipMovement>();
		//Player Fuel Control
		PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
		//Set The Player Ship Start Pos
		PlayerControl.MissionStartPos = PlayerWarpInStartPos;
		PlayerControl.WarpToPos = PlayerWarpInStartPos.position;
		// Marks the ship as warping in so it starts at the mission start position instead of under
		// player control.
		PlayerControl.Warping = true;

		//If Fader Not Active
		if(Fader.gameObject.activeInHierarchy == false)
		{
			//Set The Image To Active
			Fader.gameObject.SetActive(true);
		}

		//Set Start Color To Black
		Fader.color = Color.black;
		//Left Side Title Text
		LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
		//Right Side Title Text
		RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;

		//Current Episode Levels Scene Number
		ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;
		//Set Ending Level False
		EndingLevel = false;
		//Call Get Audio Control
		GetAudioControl ();
		//Call Set Objective Info
		SetObjectiveInfo ();
		//Turn Off Hack Sliders
		HackSlider.gameObject.SetActive (false);
		// Both hack sliders start hidden and at zero so a restart never shows progress left over
		// from the last attempt.
		CockPitHackSlider.gameObject.SetActive (false);

		//Set Sliders To Zero
		HackSlider.value = 0;
		// Values are set after hiding the sliders; the order does not matter, because a value
		// change does not depend on the slider being active.
		CockPitHackSlider.value = 0;
	}


	//Set Objective Info
	void SetObjectiveInfo()
	{
		//If No Objective Manager
		if (ObjectiveControl == null) 
		{
			//Get Objective Control
			ObjectiveControl = FindObjectOfType<ObjectiveController>();
		}

		//For The Amount Of Objectives In This Array
		for(int i = 0; i < ObjectivesDescription.Count; i++)
		{
			//Change The Objective Text To Match The Array Set In The Inspector
			ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription[i];
		}

		//Call Update Objectives
		ObjectiveControl.UpdateNewObjectiveDescriptions ();
	}


	//Get The Audio Controller
	void GetAudioControl()
	{
		//Get Control
		AudioControl = FindObjectOfType<AudioManager> ();

		//If No Controller
		if (AudioControl == null) 
		{
			//Instantiate New Instance Of Audio Manager
			AudioManagerGO = Instantiate (AudioManagerGOPrefab);
			//Set Name
			AudioManagerGO.name = "AudioManagerGO - DDOL";
		}

		//Update Audio Sources
		AudioManager.AudioControl.UpdateAudioManagerAudioSources ();
		//Ensure Current Speed Is Correct
		AudioManager.AudioControl.MainMenuActive = false;
		//Tell Audio Manager New Level Has Loaded
		AudioManager.AudioControl.LoadedNewLevel (10);
	}



	/// <summary>
	/// Fade-in runs until the fader is fully clear, fade-out runs once EndingLevel is set; both use
	/// Lerp toward the target, so each frame covers a fraction of the remaining gap and the alpha
	/// only approaches the target, which is why each branch snaps the colour once it passes a
	/// threshold.
	/// </summary>
	void Update()
	{
		//Fade Screen
		if(EndingLevel == false && Fader.color != Color.clear)
		{
			//Fade The Colour To Clear
			Fader.color = Color.Lerp (Fader.color, Color.clear, Time.deltaTime * FadeInRate);

			//If Alpha Is 0.5
			if(Fader.color.a <= 0.5f)
			{
				//Lower Fade In Rate
				FadeInRate = 1;
			}

			//If The Colour Is Clear
			if (Fader.color.a < 0.05f) 
			{
				//Set To Clear
				Fader.color = Color.clear;
			}
		}

		//If Level Ending
		if(EndingLevel == true && Fader.color != Color.black)
		{
			//Fade To Black
			Fader.color = Color.Lerp (Fader.color, Color.black, Time.deltaTime*FadeOutRate);

			//If Colour Fades Then Set To Black For Proper End
			if(Fader.color.a > 0.95f)
			{
				//If Restarting Scene
				if(RestartingLevel == true)
				{
					//Reinstate Initial Inventory
					PlayerInventoryControl.ReinstateInitialInventory();

					//Set Loading Scenes NextScene Var
					GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;

					//Restart Level
					SceneManager.LoadScene("LoadingScreenScene");
				}

				//If NOt Restarting
				if(RestartingLevel == false && PlayerHealthControl.isDead == false && LevelBoundaryControl.PlayerOOBFail == false)
				{
					//If Last Mission Fiished Is Not Equal To This Mission Being Finished
					if(GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
					{
						//Set The Last Level Completed To This Level
						GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
					}

					//If Next Mission To Show Is Not This Missions Number
					if(GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
					{
						//Next Mission To Show Is This Mission
						GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
					}


					//Update Game Data Resources And Deal
					PlayerInventoryControl.UpdateGameDataInventory();

					//Set The Next Scene To Show
					GameData.GameManager.NextSceneForLoadingScene = 3;

					//Load Loading Screen
					SceneManager.LoadScene("LoadingScreenScene");
				}


				//If Player Is Not Restarting But Has Failed Mission
				if(RestartingLevel == false)
				{
					//If Player Fails
					if(PlayerHealthControl.isDead == true || LevelBoundaryControl.PlayerOOBFail == true)
					{
						//Reinstate Initial Inventory
						PlayerInventoryControl.ReinstateInitialInventory();

						//Set The Next Scene To Show
						GameData.GameManager.NextSceneForLoadingScene = 3;

						//Load Loading Screen
						SceneManager.LoadScene("LoadingScreenScene");
					}
				}

				//Set Colour To Black
				Fader.color = Color.black;
			}
		}


	}



	//Spawn Enemies Near Player
	public void SpawnEnemies(int NumEnemies, Vector3 SpawnLocation, bool AddRandomRangeToSpawnLocation, 
		bool EnemyCreateOwnWayPoints, bool HuntPlayer, GameObject AITarget, bool ReduceVisibility,string DeathBlockToCall)
	{
		//Array
		GameObject[] EnemyToSpawn = new GameObject[NumEnemies];

		//For The Length Of The Array
		for(int i = 0; i < EnemyToSpawn.Length; i++)
		{
			//Get Pooled Enemy Scout
			GameObject TurretGO = PooledObjectControl.GetPooledInstance (PooledObjectControl.EnemyScouts);

			//If GameObject Is True
			if(TurretGO != null)
			{
				//Get Action Control
				ActionController ActionControl = TurretGO.GetComponent<ActionController>();
				//Onscreen Indicator
				OnScreenIndicator OnScreenIndicatorControl = TurretGO.GetComponent<OnScreenIndicator>();
				//Add Off Screen Indicator
				AddOffScreenIndicator AddOffScreenIndicatorControl = TurretGO.GetComponent<AddOffScreenIndicator>();
				//Enemy Health Control
				EnemyHealthController EnemyHealthControl = TurretGO.GetComponent<EnemyHealthController>();

				//If Reduce Visibility
				if(ReduceVisibility == true)
				{
					//Change To Not Be On Screen
					OnScreenIndicatorControl.IndicatorShrinkDistance = 1000;
					// A distance of 1000 on all four indicator settings keeps reduced-visibility
					// enemies from showing an indicator until they are much closer than normal.
					OnScreenIndicatorControl.IndicatorHideDistance = 1000;
					AddOffScreenIndicatorControl.DistanceToHidIndicator = 1000;
					AddOffScreenIndicatorControl.DistanceToReduceIndicator = 1000;
				}

				//If Add Random Range To Spawn Location
				if(AddRandomRangeToSpawnLocation == true)
				{
					//Set Start Position
					TurretGO.transform.position = SpawnLocation + 
						Random.insideUnitSphere * 500;
				}

				//If Not Random
				if(AddRandomRangeToSpawnLocation == false)
				{
					//Set Start Position
					TurretGO.transform.position = SpawnLocation;
				}


				//If Create Own Waypoints
				if(EnemyCreateOwnWayPoints == true)
				{
					//Set To Create Own Waypoints
					ActionControl.CreateOwnWayPoints = true;
				}
				//If Not To Create Own Waypoints
				else if(ActionControl.CreateOwnWayPoints == true)
				{
					//Set Back To False
					ActionControl.CreateOwnWayPoints = false;
				}


				//If Hunt Player
				if(HuntPlayer == true)
				{
					//Set Action Control To Hunt Player
					ActionControl.HuntPlayer = true;
				}
				//If Not Hunt Player
				else if(ActionControl.HuntPlayer == true)
				{
					//Set Back To False
					ActionControl.HuntPlayer = false;
				}


				//If Really AI Target GameObject
				if(AITarget != null)
				{
					//Set AI Target GameObject
					ActionControl.AITarget = AITarget;
				}
				//If There Is A GameObject
				else if(ActionControl.AITarget != null)
				{
					//Set AI Target GameObject To Null
					ActionControl.AITarget = null;
				}

				//If Callback On Death To Block
				if(DeathBlockToCall != string.Empty)
				{
					//If Call Callback Death
					EnemyHealthControl.CallBlockOnDeath = true;
					//Set Death Block To Call
					EnemyHealthControl.BlockNameToCallOnDeath = DeathBlockToCall;
				}
				else
				{
					//If Call Callback Death
					EnemyHealthControl.CallBlockOnDeath = false;
					//Set Death Block To Call
					EnemyHealthControl.BlockNameToCallOnDeath = string.Empty;
				}


				//Parent To GameObject
				TurretGO.transform.SetParent(EnemyGOHolder.transform);

				//TurrtetGO Is Set True
				TurretGO.SetActive (true);

				//Add To Array
				EnemyToSpawn[i] = TurretGO;

				//Add To Enemies Spawned Counter
				CurrentSpawnedEnemies.Add(EnemyToSpawn[i]);



			}//Gameobject Check
		}//Enemy Spawn FOr Loop
	}//Spawn Method








	//Show Cloud Gameobject Without Collision
	public void QueCloudEmission()
	{
		//Turn Off Collision
		GasCloud.GetComponent<Collider>().enabled = false;

		//Activate Gameobject
		GasCloud.SetActive(true);
	}


	//Set Collider Trigger Back Onkill Player
	public void EnableHackCloud()
	{
		//Set Collider Onn
		GasCloud.GetComponent<Collider>().enabled = true;
	}




	//Spawn New Random Wave Of Enemies
	public void SpawnNewWaveOfEnemies(int NumToSpawn)
	{
		//Find Closest Spawn
		float ShortestDistance = Mathf.Infinity;
		//Closest Spawn Location
		Vector3 ClosestSpawnLocation = EnemySpawnLocations[Random.Range(0, EnemySpawnLocations.Count)].position;

		//Enemy Spawn Info
		for(int i = 0; i < EnemySpawnLocations.Count; i++)
		{
			//Distance To Closest Spawn Locations To Player
			float DistanceToTarget = Vector3.Distance(Player.transform.position, EnemySpawnLocations[i].position);

			//If The Distance To Target Is Shorter Than The Shortest Distance
			if(DistanceToTarget < ShortestDistance)
			{
				//Set New Shortest Distance
				ShortestDistance = DistanceToTarget;
				//Set New Closest Spawn Location
				ClosestSpawnLocation = EnemySpawnLocations[i].position;
			}
		}

		//Spawn New Wave Of Enemies
		for(int i = 0; i < NumToSpawn; i++)
		{
			//Spawn Enemies
			SpawnEnemies (1, ClosestSpawnLocation, true, true, true, null, true, string.Empty);
		}
	}




	//Constantly Spawn Waves With Invoke Method Call
	public void ConstantWaveSpawner()
	{
		//If Check If There Are X Flying Enemies
		if(LevelCounters.FlyingEnemyCounter <= 4)
		{
			//Below Max Num Of Enemies
			int AmountToSpawn = 8-LevelCounters.FlyingEnemyCounter;
			//Cycle Through
			for(int i = 0; i < AmountToSpawn; i++)
			{
				//Spawn Enemies
				SpawnEnemies (1, EnemySpawnLocations[Random.Range(0, EnemySpawnLocations.Count)].position, 
					false, false, true, null, true, "SpawnNewEnemy");
			}
		}
	}//Constant Wave Spawner



	//Start Constantly Spawning New Wave
	public void StartConstantWaves()
	{
		//Spawn Wave Almost Immediately Then Constantly Every 10 Seconds
		InvokeRepeating ("ConstantWaveSpawner", 0.1f, 10);
	}


	//Stop Constantly Spawning New Wave
	public void StopConstantWaves()
	{
		//Stop Repeating Wave Spawns
		CancelInvoke ("ConstantWaveSpawner");
	}


	//Fade Out Level
	public void FadeOutLevel()
	{
		//Set End Level Control
		EndingLevel = true;
	}



	//Pause All Enemies
	public void PauseAllEnemies()
	{
		//Get An Array Of All GameObjects With The Tag Enemy
		GameObject[] GameObjectEnemies = GameObject.FindGameObjectsWithTag ("Enemy");

		//Cycle Through Array
		foreach (GameObject EnemyControl in GameObjectEnemies)
		{
			//If This Has The Enemy Scout Control
			if(EnemyControl.GetComponent<EnemyScoutController> ())
			{
				//Pause Enemy
				EnemyControl.GetComponent<EnemyScoutController> ().DialogueOn = true;
			}

			//If This Has The Enemy Weapon Control
			if(EnemyControl.GetComponent<EnemyWeaponController> ())
			{
				//Pause Enemy
				EnemyControl.GetComponent<EnemyWeaponController> ().DialogueOn = true;
			}

			//If This Has The Enemy Turret Control
			if(EnemyControl.GetComponent<TurretWeaponController> ())
			{
				//Pause Enemy
				EnemyControl.GetComponent<TurretWeaponController> ().DialogueOn = true;
			}
		}
	}//Pause All Enemies



	//Resume All Enemies
	public void ResumeAllEnemies()
	{
		//Get An Array Of All GameObjects With The Tag Enemy
		GameObject[] GameObjectEnemies = GameObject.FindGameObjectsWithTag ("Enemy");

		//Cycle Through Array
		foreach (GameObject EnemyControl in GameObjectEnemies)
		{
			//If This Has The Enemy Scout Control
			if(EnemyControl.GetComponent<EnemyScoutController> ())
			{
				//Resume Enemy
				EnemyControl.GetComponent<EnemyScoutController> ().DialogueOn = false;
			}

			//If This Has The Enemy Weapon Control
			if(EnemyControl.GetComponent<EnemyWeaponController> ())
			{
				//Resume Enemy
				EnemyControl.GetComponent<EnemyWeaponController> ().DialogueOn = false;
			}

			//If This Has The Turret Control
			if(EnemyControl.GetComponent<TurretWeaponController> ())
			{
				//Resume Enemy
				EnemyControl.GetComponent<TurretWeaponController> ().DialogueOn = false;
			}
		}
	}//Resume All Enemies





	//If Player Is Dead During Cutscene
	public void RestartLevelCalled()
	{
		//Call Restart Level
		RestartingLevel = true;

		//End Level
		EndingLevel = true;
	}




	//Spawn New
	public void SpawnNewEnemy()
	{
		//Spawn New Enemy
		SpawnEnemies (1, EnemySpawnLocations[Random.Range(0, EnemySpawnLocations.Count)].position, true, 
			true,false, null, true, string.Empty);
	}



	//Check If There Are Still Enemies On The Level
	public bool MonitorEnemies()
	{
		//If There Are Flying Enemies
		if(LevelCounters.FlyingEnemyCounter > 0)
		{
			//Still Has Enemies
			return true;
		}
		else
		{
			//Return False
			return false;
		}
	}


	//Deactivate All Enemies That Are Left
	public void EnemiesRetreat()
	{
		//Get Array Of All Enemies Still In The Game
		GameObject[] PooledEnemies = GameObject.FindGameObjectsWithTag("Enemy");

		//Cycle Through Array
		foreach (GameObject EnemyScript in PooledEnemies) 
		{
			//Set To False
			EnemyScript.SetActive(false);
		}//Foreach Loop
	}//Enemies Retreat






	//Turn On Silo Bases
	public void TurnOnSilos()
	{
		//Cycle Through Silos
		foreach(GameObject GO in Silos)
		{
			//Turn On Silos
			GO.SetActive(true);
		}
	}//Turn On Silos









}//Class



//END OF SCRIPT
