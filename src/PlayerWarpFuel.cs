/*
 * Tracks warp fuel on a 0–1 scale, exposed through FuelValue, and refills it through boosts and
 * delayed regeneration. Each Update eases the HUD bar, cockpit bar and fill image toward
 * FuelValue, clamps it, and applies a pending FuelBoost. It also blinks the bars when fuel is
 * nearly empty and shows a depleted warning when boosting or double-tap strafing with no fuel.
 * Boosting or a barrel roll reported by ShipMovement restarts the regeneration delay; after
 * FuelRegenStartTime seconds of rest, FuelRegenPerSec is added each second until full.
 */
using UnityEngine; 
using UnityEngine.UI;
using TMPro;

public class PlayerWarpFuel : MonoBehaviour
{
    public Slider PlayerWarpFuelBar,CockPitFuelBar;
    public Image PlayerFuelImage;
    private Rewired.Player PlayerInput;

    /// <summary>
    /// Start overwrites MaxFuelValue with 1 and FuelRegenPerSec from game data.
    /// </summary>
    public float MaxFuelValue, FuelUsagePerSecond = 1.5f, FuelValue, FuelRegenPerSec = 1f, FuelRegenStartTime = 5;
    private ShipMovement PlayerShipControl;

    public bool FuelBoost;
    public float FuelBoostAmount;

    public Image FuelSliderBar,CockPitFuelSliderBar;
    private Color FuelSliderInitialColor;

	private TextMeshProUGUI NoFuelText;
	public Text CockPitNoFuelText,FuelBoostButtonKey,CockPitFuelBoostButtonKey;

    private float FuelRegenTimer;
	public bool CanStartRegenFuel;
    ShipCamFollow CameraFollow;

    void Start()
    {
        CanStartRegenFuel = false;
        PlayerShipControl = GetComponent<ShipMovement>();
        // Example: a recharge of 0.3 minus a cap modifier of 0.1 gives 0.2 per second, so an empty
        // tank refills in 5 s once the delay has passed.
        FuelRegenPerSec = GameData.GameManager.FuelRecharge - GameData.GameManager.FuelCapModincrease;
		PlayerInput = Rewired.ReInput.players.GetPlayer(PlayerShipControl.PlayerID);
        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();

        MaxFuelValue = 1;
        FuelValue = MaxFuelValue;
        PlayerFuelImage = GameObject.FindGameObjectWithTag("BoostFuelBarImg").GetComponent<Image>();
        PlayerWarpFuelBar.maxValue = MaxFuelValue;
        PlayerFuelImage.fillAmount = MaxFuelValue;
        CockPitFuelBar.maxValue = MaxFuelValue;
        PlayerWarpFuelBar.value = FuelValue;
        CockPitFuelBar.value = FuelValue;
        FuelBoost = false;
        // A boost adds half the tank, 0.5.
        FuelBoostAmount = MaxFuelValue/2.0f;

        FuelSliderInitialColor = FuelSliderBar.color;

		NoFuelText = GameObject.FindGameObjectWithTag("NoFuelText").GetComponent<TextMeshProUGUI> ();
		if(FuelValue > 0)
		{
			NoFuelText.color = Color.clear;
			CockPitNoFuelText.color = Color.white;
			CockPitNoFuelText.text = "FUEL";
		}
    }

    void Update()
    {
        if(PlayerWarpFuelBar.value != FuelValue)
        {
            // Bars move at 0.5 per second, so a full 0–1 sweep takes 2 s.
            PlayerWarpFuelBar.value = Mathf.MoveTowards(PlayerWarpFuelBar.value, FuelValue, 0.5f * Time.deltaTime);
        }
        if(CockPitFuelBar.value != FuelValue)
        {
            CockPitFuelBar.value = Mathf.MoveTowards(CockPitFuelBar.value, FuelValue, 0.5f * Time.deltaTime);
        }
        if(PlayerFuelImage.fillAmount != FuelValue)
        {
            PlayerFuelImage.fillAmount = Mathf.MoveTowards(PlayerFuelImage.fillAmount, FuelValue, 0.5f * Time.deltaTime);
        }
        // The clamp runs before the boost is added, so a boost can leave FuelValue above 1 until
        // the next frame's clamp.
        if (FuelValue >= MaxFuelValue)
        {
            FuelValue = MaxFuelValue;
        }
        if (FuelValue <= 0)
        {
            FuelValue = 0;
        }

        if(FuelBoost)
        {
            FuelValue += FuelBoostAmount;
            FuelBoost = false;
        }
        // Under 10% of the tank the bar colours pulse between their starting colour and clear.
        if(FuelValue < 0.1f)
        {
            
            PlayerFuelImage.color = Color.Lerp(FuelSliderInitialColor, Color.clear, Mathf.PingPong(Time.time * 3.5f, 1));
            CockPitFuelSliderBar.color = Color.Lerp(FuelSliderInitialColor, Color.clear, Mathf.PingPong(Time.time * 3.5f, 1));
        }
        else
        {
            PlayerFuelImage.color = FuelSliderInitialColor;
            CockPitFuelSliderBar.color = FuelSliderInitialColor;
        }
        // Boost counts while held; the strafes count only on a double press.
        if (FuelValue <= 0 && (PlayerInput.GetButton("BoostSpeed") || PlayerInput.GetButtonDoublePressDown("StrafeLeft") || PlayerInput.GetButtonDoublePressDown("StrafeRight")))
        {
			NoFuelText.color = Color.Lerp(Color.clear, Color.red, Mathf.PingPong(Time.time * 3.5f, 1));
			CockPitNoFuelText.color = Color.Lerp(Color.clear, Color.red, Mathf.PingPong(Time.time * 3.5f, 1));
			CockPitNoFuelText.text = "FUEL DEPLETED";
        }
        else
        {
			// Once the warning condition ends, the HUD text fades toward clear and the cockpit
			// text returns to its normal label.
			if(NoFuelText.color != Color.clear)
			{
				NoFuelText.color = Color.Lerp(NoFuelText.color, Color.clear, Time.deltaTime * 3.5f);
			}
			if(CockPitNoFuelText.color != Color.white)
			{
				CockPitNoFuelText.color = Color.white;
				CockPitNoFuelText.text = "FUEL";
			}
        }

        // Boosting or rolling zeroes the delay and blocks regeneration, so rest has to start over.
        if(PlayerShipControl.Boosting == true || PlayerShipControl.BarrelRoll == true)
        {
            if (FuelRegenTimer != 0)
            {
                FuelRegenTimer = 0;
            }
            if (CanStartRegenFuel == true)
            {
                CanStartRegenFuel = false;
            }
        }
		// Regeneration is armed only when neither move is active and the boost button is not held.
		if (PlayerShipControl.Boosting == false && PlayerShipControl.BarrelRoll == false && !PlayerInput.GetButton("BoostSpeed") && CanStartRegenFuel == false)
        {
            CanStartRegenFuel = true;
        }
        // Example: with FuelRegenStartTime 5, fuel starts rising after 5 s of rest; the timer
        // resets only through boosting or a barrel roll.
        if(CanStartRegenFuel == true && FuelValue < MaxFuelValue)
        {
            FuelRegenTimer += Time.deltaTime;
            if(FuelRegenTimer >= FuelRegenStartTime)
            {
                FuelValue += FuelRegenPerSec * Time.deltaTime;
            }
        }
    }
}
