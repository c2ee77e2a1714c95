/*
 * Blasts this object's FracturedObject apart from its own position with ExplodeForce, 0.1 seconds
 * after Start.
 */
using UnityEngine;

public class ExplodeFracturedObject : MonoBehaviour {


    public float ExplodeForce = 100f;

	// Use this for initialization
	void Start () {

        Invoke("ExplodeObject", 0.1f);
		
	}
	


    void ExplodeObject()
    {
        GetComponent<FracturedObject>().Explode(transform.position, ExplodeForce);
    }
}
