using UnityEngine;
using Fungus;


// Control the Players sense of self when in combat
public class PlayerInCombatControl : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
    {
		    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

}
