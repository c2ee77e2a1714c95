/*
 * Attaches a neutral-target indicator to this ship while it is active and detaches it on disable.
 * OnEnable caches the pool controller and, if an indicator is set, points the indicator at this
 * object, shows ShipName and activates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicStaticAIFriendlyController : MonoBehaviour
{
    PooledObjectController PooledObjectControl;
    GameObject Indicator;
    public string ShipName;

    void OnDisable()
    {
	if(Indicator != null)
        {
            Indicator.GetComponent<NeutralTargetIndicator>().ThisAITarget = null;
            Indicator.GetComponent<NeutralTargetIndicator>().AITargetHealthControl = null;
            Indicator.GetComponentInChildren<Text>().text = null;
            Indicator.SetActive(false);
            // The reference is dropped here, so a later OnEnable shows nothing until Indicator is
            // assigned again.
            Indicator = null;
        }
    }

    void OnEnable()
    {
        if (PooledObjectControl == null)
        {
            PooledObjectControl = FindObjectOfType<PooledObjectController>();
        }

        if (Indicator != null)
        {
            Indicator.GetComponent<NeutralTargetIndicator>().ThisAITarget = gameObject;
            Indicator.GetComponentInChildren<Text>().text = ShipName;
            Indicator.SetActive(true);
        }
    }
}
