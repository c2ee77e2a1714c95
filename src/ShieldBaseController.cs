/*
 * Links this object to its on-screen target indicator, labels the indicator with Name and shows
 * it, and looks up the scene's PooledObjectController if none is set. The same setup runs in Awake
 * and again in OnEnable, so a reactivated object registers its indicator again.
 */
using UnityEngine;

public class ShieldBaseController : MonoBehaviour {

    public GameObject Indicator;

    public string Name;

    PooledObjectController PooledObjectControl;

    private void Awake()
    {
        if(PooledObjectControl == null)
        {
            PooledObjectControl = FindObjectOfType<PooledObjectController>();
        }

        if(Indicator != null)
        {
            // Indicator must carry a SpaceObjectTargetIndicator and a child Text, or these calls
            // throw.
            Indicator.GetComponent<SpaceObjectTargetIndicator>().ThisIndicator = this.gameObject;
            Indicator.SetActive(true);
            Indicator.GetComponentInChildren<UnityEngine.UI.Text>().text = Name;
        }
        
    }

    // Use this for initialization
    void OnEnable () {

        if (PooledObjectControl == null)
        {
            PooledObjectControl = FindObjectOfType<PooledObjectController>();
        }

        if (Indicator != null)
        {
            Indicator.GetComponent<SpaceObjectTargetIndicator>().ThisIndicator = this.gameObject;
            Indicator.SetActive(true);
            Indicator.GetComponentInChildren<UnityEngine.UI.Text>().text = Name;
        }

    }
	

}
