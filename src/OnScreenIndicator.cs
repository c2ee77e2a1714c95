/*
 * Keeps a pooled UI marker over this world object. On first Start it claims a marker from the
 * pool, finds its sliders, texts and images by tag, and fills the health bars if an
 * EnemyHealthController is present. Each Update measures the distance to the player and to the
 * cursor, then hides everything when the object is behind the player or within 10 units; otherwise
 * it pulses color, eases scale toward a distance tier and shows name, distance and health.
 * FixedUpdate maps the world position onto the indicator canvas and refreshes the behind-player
 * value that Update reads. ReceivedIndicator keeps one claimed marker tied to this component
 * across disable and re-enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using System.Linq.Expressions;
using Cinemachine;
using EZCameraShake;
using Rewired.Integration.UnityUI;
using Random = UnityEngine.Random;
using Rewired;

public class OnScreenIndicator : MonoBehaviour
{
	private Rewired.Player PlayerInput;

	//Components
	public Sprite IconToUse; //This is the icon you want use.
	private PooledObjectController PooledObjectControl;
	private EnemyHealthController EnemyHealthControl;
	private AddOffScreenIndicator OffScreenIndicator;
	public RectTransform OnScreenIndicatorCanvas;
	public GameObject OnScreenIndicatorGameObject;
	private RectTransform OnScreenIndicatorIcon;
	public Image ThisIndicatorImage;


	//Settings
	public float IndicatorShrinkDistance = 1500f; //How far does the distance have to be to start shrinking the icons because its too close?
	public float IndicatorHideDistance = 2500f; //How far does the distance have to be for the icon to hide?
	/// <summary>
	/// Dot product of the player's forward with the vector from this object to the player, set in
	/// UpdateIndicatorLocation; a positive value means the object lies behind the player, and
	/// Update then hides the marker.
	/// </summary>
	private float isBehindPlayerCheck;


	//Game Components
	private GameObject Player;
	private ShipMovement ShipControl;
	private CurrentTargetController PlayerCurrentTarget;
	private float PlayerDistance;

	/// <summary>
	/// True while the cursor sprite is within 50 units of the marker; recomputed every Update.
	/// </summary>
	private bool OnIcon;

	//Icon Items
	public Image TargetSelectedImage; //If this is assigned, the icon will highlight this when selected.
	public Color IndicatorColor; //If you want to change the color, do so on prefab instead. This determines if its a threat or not.
	private Color ResetColor; //Resets the color.
	/// <summary>
	/// Base color restored after a flash and on re-enable; copied from IndicatorColor on first
	/// Start and replaced by ColorReset.
	/// </summary>
	[SerializeField] private Color initialIndicatorColor;
	/// <summary>
	/// Same color as the base with alpha 0.8.
	/// </summary>
	private Color IndicatorColorFaded; //Used if the target is too far, and makes it less visible.

	//Shield
	public Slider ShieldHealthSlider;
	public Slider HullHealthSlider;
	public TextMeshProUGUI DistanceText;
	public TextMeshProUGUI Name;
	public string ObjectName;
	public List<Image> HealthImg = new List<Image>();

	//Cursor
	private CursorController CursorControl;

	//Range
	private Image RangeIndicator;

	//Objective Indicator
	public bool isObjective;

	//Color Flashes
	public bool HitFlash;
	/// <summary>
	/// Seconds since the last FlashIndicatorColor call; parked at exactly 0.03 once the flash ends
	/// so Update stops counting.
	/// </summary>
	private float ColorFlashTimer;

	//For easier set up of multiple indicators
	public GameObject ThisIndicatorsParent; //If I add another indicator to this prefab


	//Cached
	private Vector2 ViewportPosition;
	private Vector2 GO_ScreenPosition;
	private Vector3 PlayerDirection;
	private Vector3 PlayertoAreaOffset;
	public Vector3 IndicatorOffSetPos = Vector3.zero;
	private Vector2 TargetSelectedIndicatorSize;
	private Color SelectedTargetIndicatorInitialColor;
	private Camera MainCam;
	/// <summary>
	/// Set once a pooled marker is claimed. Awake clears it, so the first OnEnable, which runs
	/// before Start, skips its reset, and later enables restore the marker already kept.
	/// </summary>
	private bool ReceivedIndicator;
	public bool OverriderIconToUse; //This is incase you want to use your own sprite for a special indicator
	private float ReticleDistance; //THis is how far from the reticle that the indicator is.

	private void Awake()
	{
		ReceivedIndicator = false;
	}

	private void OnEnable()
	{
		// Acts only on re-enable. It restores the base color, collapses the scale to zero so
		// Update grows it back, and refreshes the health bars from current values before showing
		// the marker.
		if (ReceivedIndicator)
		{
			ThisIndicatorImage.color = initialIndicatorColor;
			OnScreenIndicatorGameObject.transform.localScale = Vector3.zero;

			if (EnemyHealthControl != null)
			{
				SetNewHealthMax(EnemyHealthControl.MaxShieldHealth, EnemyHealthControl.MaxHullHealth);
				UpdateHealthUI(EnemyHealthControl.ShieldHealth, EnemyHealthControl.HullHealth);
			}

			//Activate indicator
			OnScreenIndicatorGameObject.SetActive(true);
		}
	}

	//Get vital references
	private void Start()
	{
		HealthImg.Clear();

		#region Initialise GO and Init all Child GO with access

		if (PooledObjectControl == null)
		{
			// Needs an object tagged PooledObjects in the scene.
			PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
		}
		EnemyHealthControl = GetComponent<EnemyHealthController>();
		
		if (!ReceivedIndicator)
		{
			OnScreenIndicatorGameObject = PooledObjectControl.GetPooledInstance(PooledObjectControl.OnScreenIndicators);
			// Removing the instance from the pool list keeps other users from being handed the
			// same marker.
			PooledObjectControl.OnScreenIndicators.Remove(OnScreenIndicatorGameObject);
			OnScreenIndicatorGameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			ThisIndicatorImage = OnScreenIndicatorGameObject.GetComponent<Image>();

			initialIndicatorColor = IndicatorColor;
			ResetColor = initialIndicatorColor;
			ThisIndicatorImage.color = initialIndicatorColor;

			//Use the picked icon unless overridden
			if (IconToUse != null && !OverriderIconToUse)
			{
				ThisIndicatorImage.sprite = IconToUse;
			}
	
			OnScreenIndicatorIcon = OnScreenIndicatorGameObject.GetComponent<RectTransform>();
			// The true argument includes inactive children, so tagged parts are found even if
			// hidden in the prefab. The four slider background and fill images go into HealthImg,
			// which MakeInfoVisible and MakeInfoInvisible toggle as a group.
			var SearchForObjects = OnScreenIndicatorGameObject.GetComponentsInChildren<Transform>(true);
			foreach (Transform FindObjects in SearchForObjects)
			{
				//Initialize for UI functions
				if (FindObjects.CompareTag("TargetSelectedImage"))
				{
					TargetSelectedImage = FindObjects.GetComponent<Image>();
				}

				if (FindObjects.CompareTag("OnScreenIndTargetHullSlider"))
				{
					HullHealthSlider = FindObjects.GetComponent<Slider>();
				}
				if (FindObjects.CompareTag("OnScreenIndTargetShieldSlider"))
				{
					ShieldHealthSlider = FindObjects.GetComponent<Slider>();
				}

				if (FindObjects.CompareTag("OnScreenIndDistance"))
				{
					DistanceText = FindObjects.GetComponent<TextMeshProUGUI>();
				}

				if (FindObjects.CompareTag("OnScreenIndName"))
				{
					Name = FindObjects.GetComponent<TextMeshProUGUI>();
				}

				#region for the image only

				if (FindObjects.CompareTag("OnScreenIndTargetHullSliderBG"))
				{
					HealthImg.Add(FindObjects.GetComponent<Image>());
				}

				if (FindObjects.CompareTag("OnScreenIndTargetShieldSliderBG"))
				{
					HealthImg.Add(FindObjects.GetComponent<Image>());
				}

				if (FindObjects.CompareTag("OnScreenIndTargetHullSliderFill"))
				{
					HealthImg.Add(FindObjects.GetComponent<Image>());
				}

				if (FindObjects.CompareTag("OnScreenIndTargetShieldSliderFill"))
				{
					HealthImg.Add(FindObjects.GetComponent<Image>());
				}

				#endregion

				//Player range indicator
				if (FindObjects.CompareTag("RangeIndicator"))
				{
					RangeIndicator = FindObjects.GetComponent<Image>();
				}
			}

			ReceivedIndicator = true;
		}

		else
		{
			// A marker that is already claimed is only re-centred on the canvas.
			OnScreenIndicatorGameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		}



		#endregion

		OnIcon = false;

		if (MainCam == null)
		{
			MainCam = Camera.main;
		}
		
		// Distance text stays hidden until MakeInfoVisible turns it on.
		DistanceText.enabled = false;

		if (TargetSelectedImage != null)
		{
			// The size and color captured here are what ResetTargetSelectedIndicator restores; the
			// highlight starts hidden with its Animator off.
			TargetSelectedIndicatorSize = TargetSelectedImage.GetComponent<RectTransform>().sizeDelta;
			SelectedTargetIndicatorInitialColor = TargetSelectedImage.color;
			TargetSelectedImage.gameObject.SetActive(false);
			TargetSelectedImage.gameObject.GetComponent<Animator>().enabled = false;
			TargetSelectedImage.gameObject.transform.localScale = Vector3.one;
		}

		Name.text = ObjectName.ToUpper();

		//Find the player
		if (Player == null)
		{
			Player = GameObject.FindGameObjectWithTag("Player");
			ShipControl = Player.GetComponent<ShipMovement>();
			PlayerCurrentTarget = Player.GetComponent<CurrentTargetController>();
		}

		if (CursorControl == null)
		{
			CursorControl = GameObject.FindGameObjectWithTag("CursorController").GetComponent<CursorController>();
		}

		if (PlayerInput == null)
		{
			PlayerInput = PlayerInput = ReInput.players.GetPlayer(ShipControl.PlayerID);
		}


		if (OnScreenIndicatorCanvas == null)
		{
			OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas").GetComponent<RectTransform>();
		}

		IndicatorColorFaded = initialIndicatorColor;
		IndicatorColorFaded.a = 0.8f;
		
		if (this.OffScreenIndicator == null && GetComponent<AddOffScreenIndicator>())
		{
			this.OffScreenIndicator = GetComponent<AddOffScreenIndicator>();
		}

		// The range ring starts in the marker's color; MakeIndicatorVisible keeps the two in sync.
		RangeIndicator.color = ThisIndicatorImage.color;
		// Scale starts at zero so the lerps in Update grow the marker in.
		OnScreenIndicatorGameObject.transform.localScale = Vector3.zero;
		OnScreenIndicatorGameObject.SetActive(true);

		// Positions the marker and computes isBehindPlayerCheck now, so neither waits for the
		// first FixedUpdate.
		UpdateIndicatorLocation();

		if (EnemyHealthControl != null)
		{
			SetNewHealthMax(EnemyHealthControl.MaxShieldHealth, EnemyHealthControl.MaxHullHealth);
			UpdateHealthUI(EnemyHealthControl.ShieldHealth, EnemyHealthControl.HullHealth);
		}
	}

	//Resets the highlighted target selected indicator to normal size
	public void ResetTargetSelectedIndicator()
	{
		// Assumes TargetSelectedImage was found; MakeIndicatorVisible calls this only after a null
		// check.
		TargetSelectedImage.GetComponent<RectTransform>().sizeDelta = TargetSelectedIndicatorSize;
		TargetSelectedImage.color = SelectedTargetIndicatorInitialColor;
	}

	public void SetNewHealthMax(float MaxShieldHealthValue, float MaxHullHealthValue)
	{
		// Maximums are set separately from values because a Slider clamps its value to its current
		// range.
		ShieldHealthSlider.maxValue = MaxShieldHealthValue;
		HullHealthSlider.maxValue = MaxHullHealthValue;
	}

	public void UpdateHealthUI(float ShieldHealthValue, float HullHealthValue)
	{
		ShieldHealthSlider.value = ShieldHealthValue;
		HullHealthSlider.value = HullHealthValue;
	}

	private void IsThisTarget()
	{
		// Called every Update, so the off-screen indicator flashes only while this object is the
		// player's selected target.
		if (PlayerCurrentTarget.CurrentSelectedTarget == gameObject)
		{
			if (this.OffScreenIndicator != null)
			{
				this.OffScreenIndicator.FlashOffscreenIndicator = true;
			}
		}

		else if (this.OffScreenIndicator != null)
		{
			this.OffScreenIndicator.FlashOffscreenIndicator = false;
		}
	}

	public void FlashIndicatorColor()
	{
		// White is held for 0.03 seconds, after which Update restores initialIndicatorColor.
		ThisIndicatorImage.color = Color.white;
		ColorFlashTimer = 0f;
	}

	public void ReleaseFromTarget()
	{
		// Clears the selection only if this object holds it, leaving any other target selected.
		if (PlayerCurrentTarget.CurrentSelectedTarget == gameObject)
		{
			PlayerCurrentTarget.CurrentSelectedTarget = null;
		}
	}

	private void OnDisable()
	{
		// Hides the pooled marker along with its owner; OnEnable shows it again.
		if (OnScreenIndicatorGameObject && OnScreenIndicatorGameObject.activeInHierarchy)
		{
			OnScreenIndicatorGameObject.SetActive(false);
		}
		CancelInvoke("IsThisTarget");
	}
	
	public void TurnOffOnScreenIndicator()
	{
		if (OnScreenIndicatorGameObject && OnScreenIndicatorGameObject.activeInHierarchy)
		{
			OnScreenIndicatorGameObject.SetActive(false);
		}
	}
	
	public void TurnOnOnScreenIndicator()
	{
		if (OnScreenIndicatorGameObject && !OnScreenIndicatorGameObject.activeInHierarchy)
		{
			OnScreenIndicatorGameObject.SetActive(true);
		}
	}

	public void IndicatorColorChange(Color BaseColor)
	{
		if (ThisIndicatorImage != null)
		{
			// Changes only the current color. initialIndicatorColor stays as it was, so the end of
			// a flash or a re-enable brings back the old base; ColorReset replaces the base and
			// faded colors too.
			IndicatorColor = BaseColor;
			ThisIndicatorImage.color = IndicatorColor;
		}
	}

	public void ColorReset(Color BaseColor)
	{
		if (ThisIndicatorImage != null)
		{
			initialIndicatorColor = BaseColor;
			IndicatorColor = BaseColor;
			IndicatorColorFaded = BaseColor;
			IndicatorColorFaded.a = 0.8f;
			ThisIndicatorImage.color = initialIndicatorColor;
		}
	}

	public void ObjectiveStatus(bool Status)
	{
		isObjective = Status;
	}
	private void Update()
	{
		// Cached for this frame and read by FixedUpdate, MakeIndicatorVisible and MakeInfoVisible.
		PlayerDistance = Vector3.Distance(transform.position, Player.transform.position);

		//Color Flash
		if (ColorFlashTimer != 0.03f)
		{
			// Counts only while a flash is active; the exact 0.03 written below is the stop value
			// checked above.
			ColorFlashTimer += Time.deltaTime;
			if (ColorFlashTimer >= 0.03f)
			{
				ThisIndicatorImage.color = initialIndicatorColor;
				ColorFlashTimer = 0.03f;
			}
		}

		IsThisTarget();

		// A distance under 50 between the cursor sprite and the marker counts as hovering.
		ReticleDistance = Vector2.Distance(CursorControl.MouseCursorSprite.position, OnScreenIndicatorGameObject.transform.position);

		//REticle Control
		if (ReticleDistance < 50f)
		{
			OnIcon = true;
		}

		else
		{
			OnIcon= false;
		}
		
		// Hidden when behind the player or within 10 units. Example: player at the origin facing
		// +z with the object at z = -10 gives an offset of (0,0,10) and a dot of 10, so the marker
		// is hidden.
		if (isBehindPlayerCheck > 0 || PlayerDistance <= 10f)
		{
			MakeIndicatorInvisible();
			MakeRangeIndicatorInvisible();
			MakeInfoInvisible();
		}

		else
		{

			MakeIndicatorVisible();

			//Reticle on Icon!
			if (OnIcon || isObjective)
			{
				//Icon color will pulsate
				var HighlightIcon = Color.Lerp(IndicatorColor, Color.clear, Mathf.PingPong(Time.time * 5f, 1f));
				// PingPong at rate 5 sweeps 0→1→0 every 0.4 seconds, so HighlightIcon swings
				// between the color and clear, and IndicatorColor eases toward it by 5 × deltaTime
				// each frame.
				IndicatorColor = Color.Lerp(IndicatorColor, HighlightIcon, 5f * Time.deltaTime);

				if (!isObjective)
				{
					// Hovered non-objective tiers with the defaults: under 1500 eases toward 0.3,
					// from 1500 to 2500 toward 0.2, and 2500 or more toward zero. At 60 fps each
					// frame closes about 8% of the remaining gap.
					if (PlayerDistance < IndicatorShrinkDistance)
					{
						OnScreenIndicatorGameObject.transform.localScale = Vector3.Lerp(OnScreenIndicatorGameObject.transform.localScale,
							new Vector3(.3f, .3f, .3f), 5f * Time.deltaTime);
					}
	
					if (PlayerDistance >= IndicatorShrinkDistance && PlayerDistance < IndicatorHideDistance)
					{
						OnScreenIndicatorGameObject.transform.localScale = Vector3.Lerp(OnScreenIndicatorGameObject.transform.localScale,
							new Vector3(.2f, .2f, .2f), 5f * Time.deltaTime);
					}
	
					if (PlayerDistance >= IndicatorHideDistance)
					{
						OnScreenIndicatorGameObject.transform.localScale = Vector3.Lerp(OnScreenIndicatorGameObject.transform.localScale,
							Vector3.zero, 5f * Time.deltaTime);
					}
				}

				else
				{
					// An objective eases to 0.3 at any distance.
					OnScreenIndicatorGameObject.transform.localScale = Vector3.Lerp(OnScreenIndicatorGameObject.transform.localScale,
						new Vector3(.3f, .3f, .3f), 5f * Time.deltaTime);
				}

				MakeInfoVisible();
			}

			//Reticle not on icon
			else if (!OnIcon && !isObjective)
			{
				// Without hover, the mid band eases toward 0.1, smaller than the 0.2 used when
				// close.
				if (PlayerDistance >= IndicatorShrinkDistance && PlayerDistance < IndicatorHideDistance)
				{
					OnScreenIndicatorGameObject.transform.localScale = Vector3.Lerp(OnScreenIndicatorGameObject.transform.localScale,
						new Vector3(0.1f,0.1f,0.1f), 5f * Time.deltaTime);

					// With t = 5 × deltaTime (about 0.083 at 60 fps), the result is the base color
					// moved about 8% toward its 0.8-alpha version.
					IndicatorColor = Color.Lerp(initialIndicatorColor, IndicatorColorFaded, 5f * Time.deltaTime);

				}

				if (PlayerDistance < IndicatorShrinkDistance)
				{
					OnScreenIndicatorGameObject.transform.localScale = Vector3.Lerp(OnScreenIndicatorGameObject.transform.localScale,
						new Vector3(.2f, .2f, .2f), 5f * Time.deltaTime);

					IndicatorColor = Color.Lerp(initialIndicatorColor, IndicatorColor, 5f * Time.deltaTime);
				}

				if (PlayerDistance >= IndicatorHideDistance)
				{
					OnScreenIndicatorGameObject.transform.localScale = Vector3.Lerp(OnScreenIndicatorGameObject.transform.localScale,
						Vector3.zero, 5f * Time.deltaTime);
				}

				// The selected target shows its info even without hover.
				if (PlayerCurrentTarget.CurrentSelectedTarget == gameObject)
				{
					MakeInfoVisible();
				}

				else
				{
					MakeInfoInvisible();
				}
			}
		}
	}

	public void MakeRangeIndicatorInvisible()
	{
		// Disables the ring and clears its color; MakeIndicatorVisible restores the color beyond
		// 750 units.
		if (RangeIndicator.enabled)
		{
			RangeIndicator.enabled = false;
		}

		if (RangeIndicator.color != Color.clear)
		{
			RangeIndicator.color = Color.clear;
		}
	}

	//I call this in FixedUpdate for better smoothing
	void FixedUpdate()
	{
		// Objectives are tracked at any distance; other markers only while closer than
		// IndicatorHideDistance, so far markers keep their last position while they shrink.
		if (PlayerDistance < IndicatorHideDistance && !isObjective)
		{
			UpdateIndicatorLocation();
		}

		else if(isObjective)
		{
			UpdateIndicatorLocation();
		}
	}
	private void MakeIndicatorInvisible()
	{
		// Also hides the selection highlight, turning its Animator off and resetting its scale so
		// it restarts cleanly when shown again.
		if (ThisIndicatorImage.enabled)
		{
			ThisIndicatorImage.enabled = false;
		}

		if (RangeIndicator.enabled)
		{
			RangeIndicator.enabled = false;
		}

		if (TargetSelectedImage != null && TargetSelectedImage.gameObject.activeInHierarchy)
		{
			TargetSelectedImage.gameObject.SetActive(false);
			TargetSelectedImage.gameObject.GetComponent<Animator>().enabled = false;
			TargetSelectedImage.gameObject.transform.localScale = Vector3.one;
		}
	}

	private void MakeInfoInvisible()
	{
		if (DistanceText.enabled)
		{
			DistanceText.enabled = false;
		}

		if (Name.enabled)
		{
			Name.enabled = false;
		}

		for (int i = 0; i < HealthImg.Count; i++)
		{
			if (HealthImg[i].enabled)
			{
				HealthImg[i].enabled = false;
			}
		}
	}

	private void MakeInfoVisible()
	{
		if (!DistanceText.enabled)
		{
			DistanceText.enabled = true;
		}

		// The "####" format rounds to whole units, so 1234.6 shows as "1235m".
		DistanceText.text = PlayerDistance.ToString("####") + "m";

		if (!Name.enabled)
		{
			Name.enabled = true;
		}

		for (int i = 0; i < HealthImg.Count; i++)
		{
			if (!HealthImg[i].enabled)
			{
				HealthImg[i].enabled = true;
			}
		}
	}

	//Readjust when the player isnt too close
	private void MakeIndicatorVisible()
	{
		if (!ThisIndicatorImage.enabled)
		{
			ThisIndicatorImage.enabled = true;
		}

		//Range indicator controls
		if (PlayerDistance > 750f && PlayerDistance < IndicatorHideDistance)
		{
			if (!RangeIndicator.enabled)
			{
				RangeIndicator.enabled = true;
			}

			if (RangeIndicator.color != ThisIndicatorImage.color)
			{
				RangeIndicator.color = ThisIndicatorImage.color;
			}
		}

		if (PlayerDistance <= 750f)
		{
			if (RangeIndicator.enabled)
			{
				RangeIndicator.enabled = false;
			}

			if (RangeIndicator.color != Color.clear)
			{
				RangeIndicator.color = Color.clear;
			}
		}

		if (PlayerCurrentTarget.CurrentSelectedTarget != gameObject)
		{
			if (TargetSelectedImage != null && TargetSelectedImage.gameObject.activeInHierarchy)
			{
				TargetSelectedImage.gameObject.SetActive(false);
				TargetSelectedImage.gameObject.GetComponent<Animator>().enabled = false;
				TargetSelectedImage.gameObject.transform.localScale = Vector3.one;
			}
		}

		else if (PlayerCurrentTarget.CurrentSelectedTarget == gameObject && TargetSelectedImage != null && !TargetSelectedImage.gameObject.activeInHierarchy)
		{
			ResetTargetSelectedIndicator();
			TargetSelectedImage.gameObject.transform.localScale = Vector3.one;
			TargetSelectedImage.gameObject.SetActive(true);
			TargetSelectedImage.gameObject.GetComponent<Animator>().enabled = true;
		}

	}
	private void UpdateIndicatorLocation()
	{
		// Viewport coordinates run 0 to 1 across the camera; IndicatorOffSetPos shifts the tracked
		// point in world space.
		ViewportPosition = MainCam.WorldToViewportPoint(transform.position + IndicatorOffSetPos);

		// Converts to a position relative to the canvas centre. Example: on a 1920×1080 canvas,
		// viewport (0.75, 0.5) gives (1440 − 960, 540 − 540) = (480, 0).
		GO_ScreenPosition = new Vector2((ViewportPosition.x * OnScreenIndicatorCanvas.sizeDelta.x) - (OnScreenIndicatorCanvas.sizeDelta.x * 0.5f),
				(ViewportPosition.y * OnScreenIndicatorCanvas.sizeDelta.y) - (OnScreenIndicatorCanvas.sizeDelta.y * 0.5f));

		OnScreenIndicatorIcon.anchoredPosition = GO_ScreenPosition;

		PlayerDirection = Player.transform.TransformDirection(Vector3.forward);
		PlayertoAreaOffset = Player.transform.position - transform.position;
		// A positive value means the object lies behind the player's facing; Update reads it next
		// frame.
		isBehindPlayerCheck = Vector3.Dot(PlayerDirection, PlayertoAreaOffset);

	}
}
