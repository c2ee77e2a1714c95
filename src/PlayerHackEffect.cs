/*
 * Shows a hit marker where the player's hack beam strikes, but only while the beam's LineRenderer
 * is enabled.
 */
using UnityEngine;

public class PlayerHackEffect : MonoBehaviour
{
    GameObject HackHitEffect;
    LineRenderer HackBeam;
    // Start is called before the first frame update
    void Start()
    {
        // The effect and the beam are found by tag and start hidden until the beam is switched on.
        HackHitEffect = GameObject.FindGameObjectWithTag("HackHitEffect");
        HackBeam = GameObject.FindGameObjectWithTag("PlayerHackPE").GetComponent<LineRenderer>();
        HackBeam.enabled = false;
        HackHitEffect.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
         
        if (HackBeam.enabled)
        {
            // The mask excludes layers 0, 1, 10 and 19, and the ray reaches 500 units along the
            // beam's forward axis.
            if(Physics.Raycast(HackBeam.transform.position, HackBeam.transform.forward, out RaycastHit hit, 500, ~(1 << 0 | 1 << 1 | 1 << 10 | 1 << 19)))
            {
                if (!HackHitEffect.activeInHierarchy)
                {
                    HackHitEffect.SetActive(true);
                }
                HackHitEffect.transform.position = hit.point;
            }
            else
            {
                if (HackHitEffect.activeInHierarchy)
                {
                    HackHitEffect.SetActive(false);
                }
            }
            
        }
        else
        {
            // With the beam off, the marker is hidden, just as it is when the ray hits nothing.
            if (HackHitEffect.activeInHierarchy)
            {
                HackHitEffect.SetActive(false);
            }
        }
    }
}
