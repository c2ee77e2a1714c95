/*
 * Shows weapon heat, a value meant to run from 0 to 1, on two fill bars, tints them by heat band,
 * and cools the heat over time. Heat falls at EnergyRefillTimer per second while
 * EnergyShootingStopped is set. A one-shot CoolantBoost flag starts an extra timed cool-down.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyIndicationController : MonoBehaviour
{
    public float HeatValue;

    public Image HeatBar;
    public Image CockPitWeaponStatusBar;
    public float EnergyRefillTimer;
    public float HeatToRemove;
    public bool EnergyShootingStopped = true;

    //Coolant Boost
    public bool CoolantBoost;
    ObjectiveController ObjectiveControl;

    public Color GoodCondition;
    public Color MidCondition;
    public Color PoorCondition;

    ShipCamFollow CameraFollow;

    void Start()
    {
        HeatBar = GameObject.FindGameObjectWithTag("WeaponHeatBarImg").GetComponent<Image>();
        HeatValue = 0.0f;
        EnergyShootingStopped = true;
        CoolantBoost = false;
        CameraFollow = Camera.main.GetComponent<ShipCamFollow>();
    }

    // Update is called once per frame
    void Update()
    {
        // The stored heat is clamped to 0..1 only inside this branch, after the bars have taken
        // the new value.
        if (HeatBar.fillAmount != HeatValue)
        {
            HeatBar.fillAmount = HeatValue;
            CockPitWeaponStatusBar.fillAmount = HeatValue;
            HeatValue = Mathf.Clamp(HeatValue, 0.0f, 1.0f);
        }
       
        //Heat Colours
        if (HeatValue <= 0.25f)
        {
            HeatBar.color = Color.Lerp(HeatBar.color,GoodCondition, 7.5f * Time.deltaTime);
            CockPitWeaponStatusBar.color = Color.Lerp(CockPitWeaponStatusBar.color, GoodCondition, 7.5f * Time.deltaTime);
        }

        if (HeatValue > 0.25f && HeatValue <= 0.65f)
        {
            // PingPong on Time.time * 3.5 swings the alpha from 0 to 1 and back every 2/3.5, about
            // 0.57 seconds, which gives the flash; the hot band below uses the same flash but
            // converges twice as fast.
            Color FlashColor = new Color(MidCondition.r, MidCondition.g, MidCondition.b, Mathf.PingPong(Time.time * 3.5f, 1));
            HeatBar.color = Color.Lerp(HeatBar.color, FlashColor, 7.5f * Time.deltaTime);
            CockPitWeaponStatusBar.color = Color.Lerp(CockPitWeaponStatusBar.color, FlashColor, 7.5f * Time.deltaTime);
        }

        if (HeatValue > 0.65f)
        {
            Color FlashColor = new Color(PoorCondition.r, PoorCondition.g, PoorCondition.b, Mathf.PingPong(Time.time * 3.5f, 1));
            HeatBar.color = Color.Lerp(HeatBar.color, FlashColor, 15f * Time.deltaTime);
            CockPitWeaponStatusBar.color = Color.Lerp(CockPitWeaponStatusBar.color, FlashColor, 15f * Time.deltaTime);
        }

        
        if (HeatValue >= 1)
        {
            Color FlashColor = new Color(PoorCondition.r, PoorCondition.g, PoorCondition.b, Mathf.PingPong(Time.time * 3.5f, 1));
        }

        if (EnergyShootingStopped && HeatValue > 0)
        {
            HeatValue -= EnergyRefillTimer * Time.deltaTime;
        }

        // The flag is consumed at once, so each boost request queues one unit of heat removal.
        if (CoolantBoost)
        {
            HeatToRemove = 1.0f;
            CoolantBoost = false;
        }

        // Both the heat and the remaining budget fall at 0.5 per second, so a boost lasts two
        // seconds and removes up to a full bar.
        if (HeatToRemove > 0)
        {
            HeatValue = Mathf.MoveTowards(HeatValue, 0, 0.5f * Time.deltaTime);
            HeatToRemove -= 0.5f * Time.deltaTime;
            if (HeatToRemove < 0)
            {
                HeatToRemove = 0;
            }
        }
    }
}
