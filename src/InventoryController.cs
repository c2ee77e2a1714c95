/*
 * Mirrors the player's consumable inventory from the GameData.GameManager store into local counts,
 * shows them on screen and cockpit text, and spends boosts on key presses. Start snapshots the
 * stored counts as the level's initial inventory and then loads the working counts.
 * UpdateGameDataInventory writes the working counts back, and ReinstateInitialInventory restores
 * the snapshot. Spending a boost only lowers the count here and raises a flag on the health, warp
 * fuel or heat component, which applies the effect. A notification indicator blinks in place while
 * NotifyPlayer is set, then fades and slides toward the counter area.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using TMPro;

public class InventoryController : MonoBehaviour
{
    Player PlayerInput;
    AudioSource AS;



    
    
    [Space(20)]
    [Header("UI References")]
    [Space(10)]
    public RectTransform InventoryCounterArea;
    [HideInInspector]
    public TextMeshProUGUI PlusInventoryIndicator;
    public Text CoolantBoostAmountText;
    public Text CockPitCoolantBoostAmountText;

    public Text CoolantBoostUseText;
    public Text CockPitCoolantBoostUseText;

    public Text ShieldBoostAmountText;
    public Text CockPitShieldBoostAmountText;

    public Text ShieldBoostUseText;
    public Text CockPitShieldBoostUseText;

    public Text FuelBoostAmountText;
    public Text CockPitFuelBoostAmountText;

    public Text FuelBoostUseText;
    public Text CockPitFuelBoostUseText;

    public TextMeshProUGUI PlayerCreditsText;
    public Text CockPitPlayerCreditsText;





    [Space(10)]
    Vector2 PlusInventoryIndicatorInitialPos;
    float NotifyPlayerTimer;
    public float MaxTimeToNotifyPlayer;

    float NotifyTimer;

    [HideInInspector]
    public int OreAmount;
    public bool NotifyPlayer;

    public int CreditsToAdd;
    public int PlayerCredits;


    public int ShieldBoostAmount;
    public int FuelBoostAmount;
    public int CoolantBoostAmount;

    public KeyCode UseShieldBoostKey;
    public KeyCode UseFuelBoostKey;
    public KeyCode UseCoolantBoostKey;


    public AudioClip ShieldBoostUse;
    public AudioClip FuelBoostUse;
    public AudioClip CoolantBoostUse;

    public int CurrentMissiles;

    [Space(20)]
    [Header("Initial Level Inventory")]
    [Space(10)]
    public int InitialCoolantBoosts;
    public int InitialFuelBoosts;
    public int InitialShieldBoosts;
    public int InitialMissiles;
    public int InitialCredits;

    //References
    PlayerHealth PlayerHealthControl;
    PlayerWarpFuel PlayerFuelControl;
    EnergyIndicationController PlayerEnergyIndicator;
    ShipMovement ShipControl;
    private void Awake()
    {
        // Awake looks up the shared 2D audio source so it is ready before Start runs.
        AS = GameObject.FindGameObjectWithTag("2DAudioSource").GetComponent<AudioSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
        // The snapshot is taken before the working counts load; both read the same store, so they
        // start equal.
        GetInitialInventoryCount();
        
        ShipControl = GetComponent<ShipMovement>();
        PlayerInput = ReInput.players.GetPlayer(ShipControl.PlayerID);
        PlayerHealthControl = GetComponent<PlayerHealth>();
        PlayerFuelControl = GetComponent<PlayerWarpFuel>();
        // The heat component is found on the object tagged CursorController, not on the ship.
        PlayerEnergyIndicator = GameObject.FindGameObjectWithTag("CursorController").GetComponent<EnergyIndicationController>();
        PlusInventoryIndicator = GameObject.FindGameObjectWithTag("AddToInventoryText").GetComponent<TextMeshProUGUI>();

       

        UpdateBoostsInInventory();
        ShieldBoostAmountText.text = ShieldBoostAmount.ToString();
        CockPitShieldBoostAmountText.text = ShieldBoostAmount.ToString();
        NotifyPlayer = false;
        PlusInventoryIndicator.text = null;
        // The indicator's starting position is saved so that each notification can snap it back
        // before it slides away again.
        PlusInventoryIndicatorInitialPos = PlusInventoryIndicator.GetComponent<RectTransform>().localPosition;
        
    }

    public void UpdateBoostsInInventory()
    {
        //Updates Player Inventory

        PlayerCredits = GameData.GameManager.Credits;
        ShieldBoostAmount = GameData.GameManager.ShieldBoosts;
        FuelBoostAmount = GameData.GameManager.FuelBoosts;
        CoolantBoostAmount = GameData.GameManager.CoolantBoosts;
        CurrentMissiles = GameData.GameManager.Missiles;
    }

    /// <summary>
    /// Credits are not written here; only ReinstateInitialInventory puts credits back into the
    /// store.
    /// </summary>
    public void UpdateGameDataInventory()
    {
        GameData.GameManager.ShieldBoosts = ShieldBoostAmount;
        GameData.GameManager.FuelBoosts = FuelBoostAmount;
        GameData.GameManager.CoolantBoosts = CoolantBoostAmount;
        GameData.GameManager.Missiles = CurrentMissiles;
    }
   


    public void GetInitialInventoryCount()
    {
        InitialCredits = GameData.GameManager.Credits;
        InitialShieldBoosts = GameData.GameManager.ShieldBoosts;
        InitialFuelBoosts = GameData.GameManager.FuelBoosts;
        InitialCoolantBoosts = GameData.GameManager.CoolantBoosts;
        InitialMissiles = GameData.GameManager.Missiles;
    }

    /// <summary>
    /// Copies the Start snapshot, credits included, back into the store, discarding any changes
    /// made since then to those five values.
    /// </summary>
    public void ReinstateInitialInventory()
    {
        GameData.GameManager.Credits = InitialCredits;
        GameData.GameManager.ShieldBoosts = InitialShieldBoosts;
        GameData.GameManager.FuelBoosts = InitialFuelBoosts;
        GameData.GameManager.CoolantBoosts = InitialCoolantBoosts;
        GameData.GameManager.Missiles = InitialMissiles;
    }

    // Update is called once per frame
    void Update()
    {
        if (NotifyPlayer)
        {
            // PingPong on Time.time * 5 blinks the text between white and clear every 0.4 seconds
            // while it is held at its start position.
            PlusInventoryIndicator.color = Color.Lerp(Color.white, Color.clear, Mathf.PingPong(Time.time * 5, 1));
            PlusInventoryIndicator.GetComponent<RectTransform>().localPosition = PlusInventoryIndicatorInitialPos;
           
            // The blink lasts MaxTimeToNotifyPlayer seconds, after which the timer resets for the
            // next notification.
            NotifyPlayerTimer += Time.deltaTime;
            if (NotifyPlayerTimer >= MaxTimeToNotifyPlayer)
            {

                NotifyPlayerTimer = 0;
                NotifyPlayer = false;
            }
        }

        else
        {
            PlusInventoryIndicator.color = Color.Lerp(PlusInventoryIndicator.color, Color.clear, Time.deltaTime * 2);
            // Once the notification ends, the text moves toward the counter area at 600 units per
            // second while fading, and its text is cleared.
            PlusInventoryIndicator.GetComponent<RectTransform>().localPosition = Vector2.MoveTowards(PlusInventoryIndicator.GetComponent<RectTransform>().localPosition, InventoryCounterArea.localPosition, Time.deltaTime * 600);


            if(PlusInventoryIndicator.text != null)
            {
                PlusInventoryIndicator.text = null;
            }
        }

        // Each counter text is reassigned only when it no longer matches its count, so unchanged
        // counts leave the text alone.
        if(ShieldBoostAmountText.text != ShieldBoostAmount.ToString())
        {
            ShieldBoostAmountText.text = ShieldBoostAmount.ToString();
            CockPitShieldBoostAmountText.text = ShieldBoostAmount.ToString();
        }

        if (FuelBoostAmountText.text != FuelBoostAmount.ToString())
        {
            FuelBoostAmountText.text = FuelBoostAmount.ToString();
            CockPitFuelBoostAmountText.text = FuelBoostAmount.ToString();
        }

        if (CoolantBoostAmountText.text != CoolantBoostAmount.ToString())
        {
            CoolantBoostAmountText.text = CoolantBoostAmount.ToString();
            CockPitCoolantBoostAmountText.text = CoolantBoostAmount.ToString();
        }

        // A boost key spends one boost from the inventory on the part it refills.
        if (Input.GetKeyDown(UseShieldBoostKey) && ShieldBoostAmount > 0)
        {
            // Boost keys read Unity's Input class with inspector KeyCodes, not the Rewired player;
            // the lowered count reaches the store only when UpdateGameDataInventory runs.
            ShieldBoostAmount--;
            PlayerHealthControl.BoostShields = true;
            AS.PlayOneShot(ShieldBoostUse);
        }
        if (Input.GetKeyDown(UseFuelBoostKey) && FuelBoostAmount > 0)
        {
            FuelBoostAmount--;
            PlayerFuelControl.FuelBoost = true;
            AS.PlayOneShot(FuelBoostUse);
        }
        if (Input.GetKeyDown(UseCoolantBoostKey) && CoolantBoostAmount > 0)
        {
            CoolantBoostAmount--;
            // EnergyIndicationController consumes this flag on its next Update and starts a
            // two-second cool-down.
            PlayerEnergyIndicator.CoolantBoost = true;
            AS.PlayOneShot(CoolantBoostUse);
        }


    }
}
