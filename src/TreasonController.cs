/*
 * Runs one mission scene. Awake wires up the tagged player, pooled-object and audio systems and
 * blackens the fader, and Start copies the inspector objective texts into the objective
 * controller. Update fades the scene in; once FadeOutLevel sets EndingLevel, it fades to black and
 * picks the next scene from RestartingLevel, the player's death flag and the out-of-bounds flag.
 * The spawn methods take ships from the pool, overwrite the per-ship settings they handle, and
 * record each ship in a spawned list, while the wave and "additional" helpers pass fixed argument
 * sets that include the block names to call on death. PauseAll and the StopCalling methods act on
 * whatever objects carry the Enemy or FriendlyFighter tags at the time of the call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Fungus;

public class TreasonController : MonoBehaviour {

	/// <summary>
	/// Found in Start through the object tagged FlowChart.
	/// </summary>
	Flowchart ThisLevelFlowChart;

	public LevelBoundaryController LevelBoundaryControl;
	private GameObject Player;
	private InventoryController PlayerInventoryControl;
	private PlayerHealth PlayerHealthControl;
	private ShipMovement PlayerControl;
	private PlayerWeaponController PlayerWeaponControl;
	private PlayerWarpFuel PlayerFuelControl;
	public Transform PlayerWarpInStartPos;
	private ObjectiveController ObjectiveControl;
	/// <summary>
	/// Switches Update from the fade-in branch to the fade-out branch. Awake sets it to false and
	/// FadeOutLevel sets it to true.
	/// </summary>
	public bool EndingLevel;
	/// <summary>
	/// When the level is finished, NextLevelToShow is raised to at least this value plus one.
	/// </summary>
	public int ThisLevelsMissionNumber;

	public Image Fader;
	/// <summary>
	/// The inspector value is replaced in Awake by the active scene's build index. That index is
	/// then used as the reload target on restart and as the LastLevelFinished value.
	/// </summary>
	public int ThisEpisodeNumber = 2;
	/// <summary>
	/// Multiplied by deltaTime to get the per-frame lerp factor. Update lowers it to 1 once the
	/// fader's alpha reaches 0.5, and it stays at 1 for the rest of the fade.
	/// </summary>
	public float FadeInRate = 3f;
	public float FadeOutRate = 1f;
	private AudioManager AudioControl;
	private GameObject AudioManagerGO;
	public GameObject AudioManagerGOPrefab;
	public GameObject EnemyGOHolder;
	private PooledObjectController PooledObjectControl;

	public Slider HackSlider;
	public Slider CockPitHackSlider;
	/// <summary>
	/// Start resets this to false. If it is true when the fade-out completes, the same scene is
	/// reloaded instead of going to the end-of-level scene.
	/// </summary>
	public bool RestartingLevel;

	#region  Spawning Related Info
	private GameObject Friendly;
	private FrendlyFighterActionController FriendlyActionControl;
	private TerranScoutMoveController FriendlyMoveControl;
	private AddOffScreenIndicator FriendlyOffScreenInd;
	private OnScreenIndicator FriendlyOnScreenInd;
	private FriendlyFighterHealthController FriendlyHealth;
	private FriendlyFighterWeaponController FriendlyWeaponControl;
	private GameObject Enemy;
	private ActionController EnemyActionControl;
	private EnemyScoutController EnemyMoveControl;
	private AddOffScreenIndicator EnemyOffScreenInd;
	private OnScreenIndicator EnemyOnScreenInd;
	private EnemyHealthController EnemyHealth;
	private EnemyWeaponController EnemyWeaponControl;

	/// <summary>
	/// Each ship activated by SpawnEnemies is appended here, including ships handed out again by
	/// the pool.
	/// </summary>
	public List <GameObject> CurrentSpawnedEnemies = new List <GameObject>();
	public List <GameObject> CurrentSpawnedFriendlies = new List <GameObject>();
	#endregion

	public List <string> ObjectivesDescription = new List <string> ();

	#region  Text Display Related Stuff
	[Space(20)]
	[Header("Canvas Info")]
	[Space(10)]
	public Text LeftSideLevelTitleText;
	public string LeftSideLevelTitleTextInfo;
	public Text RightSideLevelTitleText;
	public string RightSideLevelTitleTextInfo;
	#endregion

	[Space(20)]
	[Header("Objective One Small Ship Battle")]
	[Space(10)]
	public Transform[] SmallEnemyShipSpawnPos;
	public Transform[] SmallFriendlyShipSpawnPos;
	/// <summary>
	/// All four kill counters are zeroed in Start.
	/// </summary>
	public int SmallShipKillCount;
	public int SmallFriendlyShipKillCount;

	[Space(20)]
	[Header("Objective Two Support Ship Battle")]
	[Space(10)]
	public GameObject TerranSupportShips;
	public GameObject DevonSupportShips;
	public int SupportShipKillCount;
	public int SupportFriendlyShipKillCount;

	#region  Enemy and Terran Warp In Pos
	[Space(20)]
	[Header("Battle Info")]
	[Space(10)]
	public List <Transform> EnemyShipsWarpInStartPoints = new List <Transform>();
	public List <Transform> TerranShipsWarpInStartPoints = new List <Transform>();
	public List <Transform> DevonSupportShipHangarSpawnPos = new List <Transform>();
	public List <Transform> TerranSupportShipHangarSpawnPos = new List <Transform> ();
	#endregion

	void Awake () 
	{
		// Forces normal time speed so the fades and ships run even if timeScale held another value
		// when this scene loaded.
		Time.timeScale = 1;
		// Both spawn methods draw from this controller, so an object tagged PooledObjects has to
		// be present in the scene.
		PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
		#region  Intitialize Player and Level Specific Controls
		Player = GameObject.FindGameObjectWithTag("Player");
		PlayerInventoryControl = Player.GetComponent<InventoryController>();
		PlayerHealthControl = Player.GetComponent<PlayerHealth>();
		PlayerWeaponControl = Player.GetComponent<PlayerWeaponController>();
		PlayerFuelControl = Player.GetComponent<PlayerWarpFuel>();
		PlayerControl = Player.GetComponent<ShipMovement>();
			// Gives the player's movement its warp-in start transform and sets it to begin in the
			// warping state.
			PlayerControl.MissionStartPos = PlayerWarpInStartPos;
			PlayerControl.Warping = true;
		LeftSideLevelTitleText.text = LeftSideLevelTitleTextInfo;
		RightSideLevelTitleText.text = RightSideLevelTitleTextInfo;
		#endregion

		// Overwrites the inspector value, so the scene's position in the build settings decides
		// which scene a restart reloads.
		ThisEpisodeNumber = SceneManager.GetActiveScene().buildIndex;
		// Starts fully opaque so that Update can fade the scene in from black.
		Fader.color = Color.black;
		EndingLevel = false;

		AudioControl = FindObjectOfType<AudioManager>();
		// When no AudioManager exists yet, one is created from the prefab. The calls that follow
		// go through the static AudioManager.AudioControl, so they depend on that static being set
		// by the existing or the new instance.
		if (AudioControl == null) 
		{
			AudioManagerGO = Instantiate (AudioManagerGOPrefab);
			AudioManagerGO.name = "AudioManagerGO - DDOL";
		}
		AudioManager.AudioControl.UpdateAudioManagerAudioSources();
		AudioManager.AudioControl.MainMenuActive = false;
		AudioManager.AudioControl.LoadedNewLevel(16);

		// ObjectiveControl is private and unassigned at this point, so the lookup runs on every
		// Awake.
		if (ObjectiveControl == null)
		{
			ObjectiveControl = FindObjectOfType<ObjectiveController>();
		}

		HackSlider.gameObject.SetActive (false);
		CockPitHackSlider.gameObject.SetActive(false);
	}

	void Start () 
	{
		RestartingLevel = false;

		#region  Objectives Description
		/// Set the objectives description when the level is loaded /// 

		for (int i = 0; i < ObjectivesDescription.Count; i++)
		{
			// Copies by index, so ObjectiveControl.ObjectiveDescription must have at least as many
			// slots as this list has entries. Start runs after Awake, so ObjectiveControl has
			// already been looked up.
			ObjectiveControl.ObjectiveDescription[i] = ObjectivesDescription [i];
		}
		ObjectiveControl.UpdateNewObjectiveDescriptions();
		#endregion

		// Requires an object tagged FlowChart that carries a Flowchart component.
		ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();

		SmallShipKillCount = 0;
		SmallFriendlyShipKillCount = 0;
		SupportShipKillCount = 0;
		SupportFriendlyShipKillCount = 0;

	}
	

	void Update () 
	{
		// Updating Level Settings
		if (EndingLevel == false && Fader.color != Color.clear)
		{
			// Lerping toward clear by a fraction of the remaining distance each frame only
			// approaches zero and never reaches it. For example, at 60 fps with FadeInRate 3 the
			// factor is 0.05, so alpha goes from 1 to 0.95 in the first frame.
			Fader.color = Color.Lerp(Fader.color, Color.clear, Time.deltaTime * FadeInRate);

			if (Fader.color.a <= 0.5f)
			{
				FadeInRate = 1f;
			}

			// This snap ends the fade. Once the color equals clear, the branch stops running.
			if (Fader.color.a < 0.05f)
			{
				Fader.color = Color.clear;
			}
		}

		if (EndingLevel == true && Fader.color != Color.black)
		{
			// Approaches black the same way the fade-in approaches clear, so the scene switch is
			// triggered at an alpha above 0.95 rather than at exactly 1.
			Fader.color = Color.Lerp(Fader.color, Color.black, Time.deltaTime * FadeOutRate);

			if (Fader.color.a > 0.95f)
			{
				#region  If player wants to restart the level but is in warp drive mode
				// Restarting discards inventory changes and sends the loading screen back to this
				// scene's build index.
				if (RestartingLevel == true)
				{
					PlayerInventoryControl.ReinstateInitialInventory();
					GameData.GameManager.NextSceneForLoadingScene = ThisEpisodeNumber;
					SceneManager.LoadScene("LoadingScreenScene");
				}
				#endregion

				#region  If player finished the level and not in warp drive mode
				// Counts as a finish only when the player is neither dead nor out of bounds.
				// Progress values are only ever raised: if LastLevelFinished is already 5 and this
				// scene is 3, it stays at 5.
				if (RestartingLevel == false && PlayerHealthControl.isDead == false 
					&& PlayerControl.OOB == false)
				{
					if (GameData.GameManager.LastLevelFinished < ThisEpisodeNumber)
					{
						GameData.GameManager.LastLevelFinished = ThisEpisodeNumber;
					}
					if (GameData.GameManager.NextLevelToShow < ThisLevelsMissionNumber + 1)
					{
						GameData.GameManager.NextLevelToShow = ThisLevelsMissionNumber + 1;
					}
					PlayerInventoryControl.UpdateGameDataInventory();
					GameData.GameManager.NextSceneForLoadingScene = 3;	//End Of Level scene
					SceneManager.LoadScene("LoadingScreenScene");
				}
				#endregion

				#region  If player dies or gets killed not in warp drive mode
				if (RestartingLevel == false)
				{
					// Death or leaving the bounds discards inventory changes but still routes
					// through the end-of-level scene, build index 3.
					if (PlayerHealthControl.isDead == true || PlayerControl.OOB == true)
					{
						PlayerInventoryControl.ReinstateInitialInventory();
						GameData.GameManager.NextSceneForLoadingScene = 3;	//End Of Level scene
						SceneManager.LoadScene("LoadingScreenScene");
					}
				}
				#endregion
				// LoadScene does not switch scenes within this frame. Snapping the fader to black
				// makes the outer condition false, so the scene-loading branches are not entered
				// again on later frames.
				Fader.color = Color.black;
			}
		}
	}

	public void FadeOutLevel()
	{
		EndingLevel = true;
	}

	/// <summary>
	/// Takes NumEnemies ships from the pool one at a time. Any type other than 0 or 1 logs a
	/// message and ends the whole call, keeping the ships already spawned. Each setting is written
	/// in both its true and false form because a pooled ship keeps whatever values it had from an
	/// earlier spawn.
	/// </summary>
	public void SpawnEnemies (int NumEnemies, int EnemyType, Transform SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, bool isObjective
		,GameObject AITarget, bool HuntPlayer, string DeathBlockToCall, GameObject ProtectTarget, bool TargetOtherShips, bool OutOfHangar, bool WarpIn)
	{
		GameObject[] EnemySpawned = new GameObject[NumEnemies];
		for (int i = 0; i < EnemySpawned.Length; i++)
		{
			// Type 0 draws from the scout pool and type 1 from the destroyer pool.
			if (EnemyType == 0)
			{
				Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyScouts);
			}
			else if (EnemyType == 1)
			{
				Enemy = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyDestroyers);
			}
			else
			{
				Enemy = null;
				Debug.Log ("Enemy Type Spawned Not Valid");
				return;
			}
			// When the pool returns null, this iteration is skipped. That slot is not filled and
			// nothing is added to CurrentSpawnedEnemies, so fewer ships than requested can appear.
			if (Enemy != null)
			{
				EnemyActionControl = Enemy.GetComponent<ActionController>();
				EnemyMoveControl = Enemy.GetComponent<EnemyScoutController>();
				EnemyOffScreenInd = Enemy.GetComponent<AddOffScreenIndicator>();
				EnemyOnScreenInd = Enemy.GetComponent<OnScreenIndicator>();
				EnemyHealth = Enemy.GetComponent<EnemyHealthController>();
				EnemyWeaponControl = Enemy.GetComponent<EnemyWeaponController>();

				#region  Setting Spawn Position
				if (AddRandomRangeToSpawnLocation)
				{
					// onUnitSphere gives a unit-length direction, so the ship lands exactly 500
					// units from the spawn point rather than anywhere within that radius.
					Enemy.transform.position = SpawnLocation.position + Random.onUnitSphere * 500f;
				}
				else
				{
					Enemy.transform.position = SpawnLocation.position;
				}
				#endregion

				#region  Creating Own Waypoints
				// If the argument is false, an earlier true value left on the pooled ship is
				// cleared.
				if (EnemyCreateOwnWayPoints == true)
				{
					EnemyActionControl.CreateOwnWayPoints = true;
				}
				else if (EnemyActionControl.CreateOwnWayPoints == true)
				{
					EnemyActionControl.CreateOwnWayPoints = false;
				}
				#endregion

				#region  Offscreen / Onscreen Indicator
				// Objective ships get yellow indicators and all other ships get red ones. Both
				// indicator components are optional, so each is checked before use.
				if (isObjective)
				{
					if (EnemyOffScreenInd) //Off Screen Indicator
					{
						EnemyOffScreenInd.isObjective = true;
						EnemyOffScreenInd.initialIndicatorColor = Color.yellow;
					}
					if (EnemyOnScreenInd) //On Screen Indicator
					{
						EnemyOnScreenInd.isObjective = true;
						EnemyOnScreenInd.IndicatorColor = Color.yellow;
					}	
				}
				if (!isObjective)
				{
					if (EnemyOffScreenInd) //Off Screen Indicator
					{
						EnemyOffScreenInd.isObjective = false;
						EnemyOffScreenInd.initialIndicatorColor = Color.red;
					}
					if (EnemyOnScreenInd) //On Screen Indicator
					{
						EnemyOnScreenInd.isObjective = false;
						EnemyOnScreenInd.IndicatorColor = Color.red;
					}	
				}
				#endregion

				#region  AI Target
				if (AITarget != null)
				{
					EnemyActionControl.AITarget = AITarget;
				}
				else
				{
					EnemyActionControl.AITarget = null;
				}
				#endregion

				#region  Hunt Player
				if (HuntPlayer == true)
				{
					EnemyActionControl.HuntPlayer = true;
				}
				else
				{
					EnemyActionControl.HuntPlayer = false;
				}
				#endregion

				#region Target Other Ships
				if (TargetOtherShips == true)
				{
					EnemyActionControl.TargetOtherFighters = true;
				}
				else
				{
					EnemyActionControl.TargetOtherFighters = false;
				}
				#endregion

				#region  Death Block To Call
				// Only the empty string turns the death call off. Any other value, null included,
				// sets CallBlockOnDeath to true.
				if (DeathBlockToCall != string.Empty)
				{
					EnemyHealth.CallBlockOnDeath = true;
					EnemyHealth.BlockNameToCallOnDeath = DeathBlockToCall;
				}
				else
				{
					EnemyHealth.CallBlockOnDeath = false;
					EnemyHealth.BlockNameToCallOnDeath = string.Empty;
				}
				#endregion

				#region  Out Of Hangar
				if (OutOfHangar)
				{
					EnemyMoveControl.OutOfHangar = true;
				}
				else
				{
					EnemyMoveControl.OutOfHangar = false;
				}
				#endregion

				#region  Protect Target
				// The test uses Unity's object truthiness, so a destroyed GameObject is treated
				// the same as null.
				if (ProtectTarget)
				{
					EnemyActionControl.ProtectTarget = ProtectTarget;
				}
				else
				{
					EnemyActionControl.ProtectTarget = null;
				}
				#endregion

				#region Comms Dialogue Stuff
				// Clears the flag that PauseAll sets on weapon controllers, in case the pooled
				// ship was paused during an earlier use.
				if (EnemyWeaponControl.DialogueOn) {EnemyWeaponControl.DialogueOn = false;}
				#endregion

				#region  Set If This Enemy Is To Be In Warp In State And Transfer Position
				// A warp-in adds the warp component if the ship lacks one. The ship is then moved
				// to a random warp start point, which overrides the spawn position set above, and
				// gets a speed of 4000 and a random destination from SmallEnemyShipSpawnPos.
				if (WarpIn)
				{
					if (!Enemy.GetComponent<EnemyShipWarpInFromDistance>())
					{
						Enemy.AddComponent<EnemyShipWarpInFromDistance>();
						Enemy.transform.position = EnemyShipsWarpInStartPoints[Random.Range(0, EnemyShipsWarpInStartPoints.Count)].position;
						EnemyMoveControl.InWarp = true;
						Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpInSpeed = 4000f;
						Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpToPos = SmallEnemyShipSpawnPos[Random.Range(0,SmallEnemyShipSpawnPos.Length)];
					}
					else
					{
						Enemy.transform.position = EnemyShipsWarpInStartPoints[Random.Range(0, EnemyShipsWarpInStartPoints.Count)].position;
						EnemyMoveControl.InWarp = true;
						Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpInSpeed = 4000f;
						Enemy.GetComponent<EnemyShipWarpInFromDistance>().WarpToPos = SmallEnemyShipSpawnPos[Random.Range(0,SmallEnemyShipSpawnPos.Length)];
					}
				}
				else
				{
					// Without a warp-in, any warp component left from a previous spawn is removed
					// and the in-warp flag is cleared, so the pooled ship does not resume warping.
					if (Enemy.GetComponent<EnemyShipWarpInFromDistance>())
					{
						Destroy(Enemy.GetComponent<EnemyShipWarpInFromDistance>());
						EnemyMoveControl.InWarp = false;
					}
				}
				#endregion

				#region General Targeting Capital Ships
				EnemyActionControl.TargetCapitalShips = true;
				#endregion

				// The ship is activated only after every setting has been written, so its
				// components start enabled with the new configuration.
				Enemy.SetActive(true);
				EnemySpawned[i] = Enemy;
				CurrentSpawnedEnemies.Add(EnemySpawned[i]);
			}
		}
	}

	/// <summary>
	/// Mirrors SpawnEnemies for the Terran pools: type 0 gives scouts and type 1 gives destroyers.
	/// The random offset is 50 units instead of 500, warp-ins start from
	/// TerranShipsWarpInStartPoints, and the warp destinations still come from
	/// SmallEnemyShipSpawnPos.
	/// </summary>
	public void SpawnFriendly(int NumFriendlies, int FriendlyType, Transform SpawnLocation, bool AddRandomRangeToSpawnLocation, bool EnemyCreateOwnWayPoints, 
		GameObject EnemyTarget, string DeathBlockToCall, bool OutOfHangar, bool WarpIn)
	{
		GameObject[] FriendlySpawned = new GameObject[NumFriendlies];
		for (int i = 0; i < FriendlySpawned.Length; i++)
		{
			if (FriendlyType == 0)
			{
				Friendly = PooledObjectControl.GetPooledInstance(PooledObjectControl.TerranScouts);
			}
			else if (FriendlyType == 1)
			{
				Friendly = PooledObjectControl.GetPooledInstance(PooledObjectControl.TerranDestroyers);
			}
			else
			{
				Friendly = null;
				Debug.Log ("Friendly Type Spawned Not Valid");
				return;
			}
			if (Friendly != null)
			{
				FriendlyActionControl = Friendly.GetComponent<FrendlyFighterActionController>();
				FriendlyMoveControl = Friendly.GetComponent<TerranScoutMoveController>();
				FriendlyOffScreenInd = Friendly.GetComponent<AddOffScreenIndicator>();
				FriendlyOnScreenInd = Friendly.GetComponent<OnScreenIndicator>();
				FriendlyHealth = Friendly.GetComponent<FriendlyFighterHealthController>();
				FriendlyWeaponControl = Friendly.GetComponent<FriendlyFighterWeaponController>();

				#region  Setting Spawn Position
				if (AddRandomRangeToSpawnLocation)
				{
					Friendly.transform.position = SpawnLocation.position + Random.onUnitSphere * 50f;
				}
				else
				{
					Friendly.transform.position = SpawnLocation.position;
				}
				#endregion

				#region  Creating Own Waypoints
				if (EnemyCreateOwnWayPoints == true)
				{
					FriendlyActionControl.CreateOwnWayPoints = true;
				}
				else if (FriendlyActionControl.CreateOwnWayPoints == true)
				{
					FriendlyActionControl.CreateOwnWayPoints = false;
				}
				#endregion

				#region  Enemy Target
				if (EnemyTarget != null)
				{
					FriendlyActionControl.Target = EnemyTarget;
				}
				else
				{
					FriendlyActionControl.Target = null;
				}
				#endregion


				#region  Death Block To Call
				if (DeathBlockToCall != string.Empty)
				{
					FriendlyHealth.CallBlockOnDeath = true;
					FriendlyHealth.BlockNameToCallOnDeath = DeathBlockToCall;
				}
				else
				{
					FriendlyHealth.CallBlockOnDeath = false;
					FriendlyHealth.BlockNameToCallOnDeath = string.Empty;
				}
				#endregion

				#region  Out Of Hangar
				if (OutOfHangar)
				{
					FriendlyMoveControl.OutOfHangar = true;
				}
				else
				{
					FriendlyMoveControl.OutOfHangar = false;
				}
				#endregion

				#region Comms Dialogue Stuff
				if (FriendlyWeaponControl.DialogueOn) {FriendlyWeaponControl.DialogueOn = false;}
				#endregion

				#region  Set If This Friendly Is To Be In Warp In State And Transfer Position
				if (WarpIn)
				{
					// Same handling as the enemy warp-in, using ShipWarpInFromDistance.
					if (!Friendly.GetComponent<ShipWarpInFromDistance>())
					{
						Friendly.AddComponent<ShipWarpInFromDistance>();
						Friendly.transform.position = TerranShipsWarpInStartPoints[Random.Range(0, TerranShipsWarpInStartPoints.Count)].position;
						FriendlyMoveControl.InWarp = true;
						Friendly.GetComponent<ShipWarpInFromDistance>().WarpInSpeed = 4000f;
						Friendly.GetComponent<ShipWarpInFromDistance>().WarpToPos = SmallEnemyShipSpawnPos[Random.Range(0,SmallEnemyShipSpawnPos.Length)];
					}
					else
					{
						Friendly.transform.position = TerranShipsWarpInStartPoints[Random.Range(0, TerranShipsWarpInStartPoints.Count)].position;
						FriendlyMoveControl.InWarp = true;
						Friendly.GetComponent<ShipWarpInFromDistance>().WarpInSpeed = 4000f;
						Friendly.GetComponent<ShipWarpInFromDistance>().WarpToPos = SmallEnemyShipSpawnPos[Random.Range(0,SmallEnemyShipSpawnPos.Length)];
					}
				}
				else
				{
					if (Friendly.GetComponent<ShipWarpInFromDistance>())
					{
						Destroy(Friendly.GetComponent<ShipWarpInFromDistance>());
						FriendlyMoveControl.InWarp = false;
					}
				}
				#endregion

				#region General Targeting Capital Ships
				FriendlyActionControl.TargetCaptialShips = true;
				#endregion

				Friendly.SetActive(true);
				FriendlySpawned[i] = Friendly;
				CurrentSpawnedFriendlies.Add(FriendlySpawned[i]);
			}
		}
	}

	/// <summary>
	/// Spawns one ship that makes its own waypoints, targets other ships, warps in, and calls
	/// CountSmallShipKill on death. Because it warps in, the random small-ship spawn point passed
	/// here is replaced by a warp start point.
	/// </summary>
	public void SpawnAdditionalSmallShipEnemy (int EnemyType)
	{
		SpawnEnemies(1, EnemyType, SmallEnemyShipSpawnPos[Random.Range(0, SmallEnemyShipSpawnPos.Length)], false, true, false, null, false, "CountSmallShipKill", null, true, false, true);
	}

	public void SpawnAdditionalSmallShipFriendly (int FriendlyTypeType)
	{
		SpawnFriendly(1, FriendlyTypeType, SmallFriendlyShipSpawnPos[Random.Range(0, SmallFriendlyShipSpawnPos.Length)], false, true, null, "CountFriendlySmallShipDeath", false, true);
	}

	/// <summary>
	/// Only activates the support ship group object; it does not pass through the spawn methods or
	/// the spawned lists.
	/// </summary>
	public void CallInTerranSupportShips()
	{
		TerranSupportShips.SetActive(true);
	}

	/// <summary>
	/// Applies to every currently active Enemy-tagged object that has an EnemyHealthController,
	/// except capital ships. This stops small-ship deaths from calling their death block.
	/// </summary>
	public void StopCallingSmallEnemyShipCount()
	{
		EnemyHealthController Control;
		GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < Enemies.Length; i++)
		{
			if(Enemies[i].GetComponent<EnemyHealthController>())
			{
				Control = Enemies[i].GetComponent<EnemyHealthController>();
				if (Control.EnemyType != EnemyHealthController.EnemyClass.CapitalShip)
				{
					Control.RemoveDeathBlockCall();
				}
			}
		}
	}

	public void StopCallingSmallFriendlyShipCount()
	{
		FriendlyFighterHealthController Control;
		GameObject[] Friendlies = GameObject.FindGameObjectsWithTag("FriendlyFighter");
		for (int i = 0; i < Friendlies.Length; i++)
		{
			if(Friendlies[i].GetComponent<FriendlyFighterHealthController>())
			{
				Control = Friendlies[i].GetComponent<FriendlyFighterHealthController>();
				if (Control.TerranType != FriendlyFighterHealthController.FriendlyTerranClass.CapitalShip)
				{
					Control.RemoveDeathBlockCall();
				}
			}
		}
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so each ship is type 0 or type 1 with
	/// equal chance. For example, a call with 3 spawns three separate single ships.
	/// </summary>
	public void SpawnEnemyWaveOfFighters(int NumSmallShipsToSpawn)
	{
		for (int i = 0; i < NumSmallShipsToSpawn; i++)
		{
			// The same value range is also used for friendly waves.
			int EnemyType = Random.Range(0,2);
			SpawnEnemies(1, EnemyType, EnemyShipsWarpInStartPoints[Random.Range(0, EnemyShipsWarpInStartPoints.Count)], false, false, false, null, false, "SupportShipBattleSmallShipDeath"
			, null, true, false, true);
		}
	}

	public void SpawnTerranWaveOfFighters(int NumSmallShipsToSpawn)
	{
		for (int i = 0; i < NumSmallShipsToSpawn; i++)
		{
			int FriendlyType = Random.Range(0,2);
			SpawnFriendly
			(1, FriendlyType, SmallFriendlyShipSpawnPos[Random.Range(0, SmallFriendlyShipSpawnPos.Length)], false, false, null, "SupportShipBattleSmallFriendlyShipDeath", false, true);
		}
	}

	/// <summary>
	/// Sets DialogueOn on the movement, weapon and turret controllers of every active Enemy-tagged
	/// object, each controller only if it is present.
	/// </summary>
	public void PauseAll()
	{
		GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < Enemies.Length; i++)
		{
			if (Enemies[i].GetComponent<EnemyScoutController>())
			{
				Enemies[i].GetComponent<EnemyScoutController>().DialogueOn = true;
			}

			if (Enemies[i].GetComponent<EnemyWeaponController>())
			{
				Enemies[i].GetComponent<EnemyWeaponController>().DialogueOn = true;
			}
			if (Enemies[i].GetComponent<TurretWeaponController>())
			{
				Enemies[i].GetComponent<TurretWeaponController>().DialogueOn = true;
			}
		}

		{
			// Same pass for FriendlyFighter-tagged objects. The surrounding bare block only limits
			// the scope of this array.
			GameObject[] FriendlyFighters = GameObject.FindGameObjectsWithTag("FriendlyFighter");
			for (int i = 0; i < FriendlyFighters.Length; i++)
			{
				if (FriendlyFighters[i].GetComponent<TerranScoutMoveController>())
				{
					FriendlyFighters[i].GetComponent<TerranScoutMoveController>().DialogueOn = true;
				}

				if (FriendlyFighters[i].GetComponent<FriendlyFighterWeaponController>())
				{
					FriendlyFighters[i].GetComponent<FriendlyFighterWeaponController>().DialogueOn = true;
				}

				if (FriendlyFighters[i].GetComponent<FriendlyTurretWeaponController>())
				{
					FriendlyFighters[i].GetComponent<FriendlyTurretWeaponController>().DialogueOn = true;
				}
			}
		}
	}
}
