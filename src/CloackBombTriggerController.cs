using UnityEngine;

public class CloackBombTriggerController : MonoBehaviour
{
    public GameObject CloakBomb;
    CloakBombController CloakBombControl;
    public GameObject SpecificTarget;
    Collider col;

    // Start is called before the first frame update
    void Start()
    {
        CloakBombControl = CloakBomb.GetComponent<CloakBombController>();
        col = GetComponent<Collider>();
    }

    void OnTriggerEnter(Collider other)
    {
        // The collider is disabled on the first NonPlayerTarget contact even when the bomb is
        // already active, so each trigger fires at most once.
        if (other.CompareTag("NonPlayerTarget"))
        {
            //makes sure only one cloak bomb is spawned no matter where the player rotates
            if (!CloakBomb.activeInHierarchy)
            {
                // Aim at the entering object before release so the bomb's first forward velocity
                // already points at it.
                CloakBomb.transform.LookAt(other.gameObject.transform);
                if (SpecificTarget != null)
                {
                    CloakBombControl.Target = SpecificTarget;
                }

                else
                {
                    CloakBombControl.Target = other.gameObject;
                }

                // Detached before activation, so it flies in world space instead of moving with
                // its parent.
                CloakBomb.transform.SetParent(null);
                CloakBomb.SetActive(true);
            }

            col.enabled = false;
        }
    }

}
