/*
 * Binds an on-screen indicator to this enemy while it is active, and plays a shared explosion
 * effect when the ship is destroyed. OnEnable finds the tagged explosion object, the pool
 * controller and the indicator canvas only where each is not already cached. If an indicator is
 * assigned, OnEnable moves it under the canvas, points it at this object and fills in the name,
 * health sliders and color. OnDisable blanks the indicator, hides it and drops the cached
 * explosion references, so the next OnEnable finds them again. ExplodeShip disables the object
 * after starting the effect, so that cleanup follows each explosion.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicStaticAIEnemyController : MonoBehaviour
{
    PooledObjectController PooledObjectControl;
    GameObject Indicator;
    public string ShipName;
    GameObject ShipExplosion;
    ParticleSystem ShipExplosionPS;
    AudioSource ShipExplosionAS;
    GameObject OnScreenIndicatorCanvas;
    public Color OnScreenIndicatorColor;
    /// <summary>
    /// Holds the indicator's color from before OnEnable tinted it, so OnDisable can put it back.
    /// </summary>
    Color InitialOnScreenIndicatorColor;

    public float ShieldHealthValueToDisplay;
    public float HullHealthValueToDisplay;

    void OnDisable()
    {
	if(Indicator != null)
        {
            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = null;
            Indicator.GetComponentInChildren<Text>().text = null;
            Indicator.GetComponent<EnemyIndicator>().ShieldHealthSlider.value = 0;
            Indicator.GetComponent<EnemyIndicator>().HullHealthSlider.value = 0;
            // Restores the color captured on enable, so a reused indicator does not keep this
            // enemy's tint.
            Indicator.GetComponent<Image>().color = InitialOnScreenIndicatorColor;
            Indicator.SetActive(false);
        }
	if(ShipExplosion != null)
        {
            // Clearing these forces OnEnable to search for the "ShipExplosionEffect" object again
            // on the next activation.
            ShipExplosion = null;
            ShipExplosionPS = null;
            ShipExplosionAS = null;
        }
    }

    void OnEnable()
    {
        
        if(ShipExplosion == null)
        {
            ShipExplosion = GameObject.FindGameObjectWithTag("ShipExplosionEffect");
            ShipExplosionPS = ShipExplosion.GetComponent<ParticleSystem>();
            ShipExplosionAS = ShipExplosion.GetComponent<AudioSource>();
        }
        if (PooledObjectControl == null)
        {
            PooledObjectControl = FindObjectOfType<PooledObjectController>();
        }
        if (OnScreenIndicatorCanvas == null)
        {
            OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas");
        }

        

        if (Indicator != null)
        {
            // Captured before the tint is applied below. It is taken on every enable, so it
            // records whatever color the indicator had at that moment.
            InitialOnScreenIndicatorColor = Indicator.GetComponent<Image>().color;
            // Passing false keeps the indicator's local layout values rather than its world
            // position once it sits under the canvas.
            Indicator.transform.SetParent(OnScreenIndicatorCanvas.transform, false);

            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = null;
            Indicator.GetComponent<EnemyIndicator>().ThisEnemy = gameObject;
            Indicator.GetComponent<EnemyIndicator>().UpdateIndicatorType();
            Indicator.GetComponentInChildren<Text>().text = ShipName;
            // Both sliders use a 0–100 scale, so the display values are read as percentages.
            Indicator.GetComponent<EnemyIndicator>().ShieldHealthSlider.maxValue = 100;
            Indicator.GetComponent<EnemyIndicator>().HullHealthSlider.maxValue = 100;
            Indicator.GetComponent<EnemyIndicator>().ShieldHealthSlider.value = ShieldHealthValueToDisplay;
            Indicator.GetComponent<EnemyIndicator>().HullHealthSlider.value = HullHealthValueToDisplay;
            Indicator.GetComponent<Image>().color = OnScreenIndicatorColor;
            Indicator.SetActive(true);
        }
    }

    public void ExplodeShip()
    {
        ShipExplosion.transform.position = transform.position;
        ShipExplosionPS.Play();
        float Distance = Vector3.Distance(transform.position, Camera.main.transform.position);
        // Volume falls off linearly with camera distance: 250 units away with maxDistance 500
        // gives 0.5. At or beyond maxDistance the result is zero or negative.
        ShipExplosionAS.volume = 1 - (Distance / ShipExplosionAS.maxDistance);
        ShipExplosionAS.Play();
        // Disabling runs OnDisable, which hides the indicator and clears the explosion references
        // once the effect has already started playing.
        gameObject.SetActive(false);
    }
}
