using System.Collections.Generic;
using UnityEngine;

public class JumpGateController : MonoBehaviour
{
    public List<ParticleSystem> GateWarpEffects = new List<ParticleSystem>();
    public GameObject GateWarpInEffectGO;
    public float TransportWarpInTime = 10f;
    float TransportWarpInTimer;
    public GameObject[] TransportShipPrefabs;
    public List<GameObject> CreatedTransportShips = new List<GameObject>();
    public GameObject UseThisTransport;
    public Transform WarpInSpot;
    public Transform[] ThisGateDestinations;

    public GameObject TransportShipHolder;

    // Use this for initialization, spawn an array of transports stopped but inactive, activate when gate asks for transport
    void Start()
    {
        GateWarpInEffectGO.SetActive(false);

        CreatedTransportShips = new List<GameObject>();
        for (int i = 0; i < TransportShipPrefabs.Length; i++)
        {
            // Picks with repetition, so the pool has as many ships as there are prefabs but some
            // prefabs may appear twice and others not at all.
            int RandomTSpawn = Random.Range(0, TransportShipPrefabs.Length);
            GameObject TSpawn = Instantiate(TransportShipPrefabs[RandomTSpawn]);
            TSpawn.SetActive(false);
            // worldPositionStays is false so the ship takes the holder's space before the scale of
            // 30 is applied locally.
            TSpawn.transform.SetParent(TransportShipHolder.transform,false);
            TSpawn.transform.localScale = new Vector3(30f, 30f, 30f);
            CreatedTransportShips.Add(TSpawn);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        TransportWarpInTimer += Time.deltaTime;

		if(TransportWarpInTimer >= TransportWarpInTime)
        {
            FindUsableTransport();
            GateWarpInEffectGO.SetActive(true);
            TransportWarpInTimer = 0f;
            // The int overload of Random.Range excludes the max, so the next interval is a whole
            // number from 10 to 19 seconds.
            TransportWarpInTime = Random.Range(10,20);
        }

        // Play the effect then when done, activate the tranport ship and send to a random destination Vector3 in the list
        if(GateWarpInEffectGO.activeInHierarchy == true)
        {
            for(int i=0; i<GateWarpEffects.Count; i++)
            {
                // The first effect found not playing launches the ship and closes the warp; the
                // effects must start playing when the object is enabled or the ship is released on
                // the very next frame.
                if(GateWarpEffects[i].isPlaying == false)
                {
                    if(UseThisTransport != null)
                    {
                        UseThisTransport.transform.position = WarpInSpot.transform.position;
                        UseThisTransport.transform.rotation = WarpInSpot.transform.rotation;

                        // Add a random world position for ship to travel to
                        int RandomGateDestination = Random.Range(0, ThisGateDestinations.Length);
                        // Each transport must carry an EmptyTransportShipController, and
                        // ThisGateDestinations must not be empty.
                        UseThisTransport.GetComponent<EmptyTransportShipController>().Destination = ThisGateDestinations[RandomGateDestination].position;

                        // Activate ship
                        UseThisTransport.SetActive(true);
                    }

                    GateWarpInEffectGO.SetActive(false); // De-activate warp effect for now
                }
            }
        }
	}

    public GameObject FindUsableTransport()
    {
        // Returns the last inactive ship in the list, or null when every ship is already out; the
        // warp effect still plays in that case.
        UseThisTransport = null;
        foreach(GameObject Transport in CreatedTransportShips)
        {
            if(Transport.activeInHierarchy == true)
            {
                continue; // Skip to next in loop
            }

            if(Transport.activeInHierarchy == false)
            {
                UseThisTransport = Transport;
            }
        }
        return UseThisTransport;
    }
}
