/*
 * Deactivates every object in ToDeactivateOnDeath whenever this component is disabled.
 */
using UnityEngine;

public class DeactivateOnDeath : MonoBehaviour {

	public GameObject[] ToDeactivateOnDeath;
    
	private void OnDisable ()
    {
		foreach (GameObject GO in ToDeactivateOnDeath)
        {
            GO.SetActive(false);
        }
	}
}
