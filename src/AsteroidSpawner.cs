using UnityEngine;

public class AsteroidSpawner : MonoBehaviour
{
    public GameObject[] Asteroids;
    private Vector3 origin = Vector3.zero; //The center of the sphere of spawns
    public float minSize = 0.2f; //The minimum size of the model. (1 = normal size)
    public float maxSize = 1.5f; //The maximum size of the model.
    public int minCount = 20; //Minimum amount of models to generate
    public int maxCount = 45; //Maximum amount of models
    public float minDistance = 3; //Minimum distance away for the models to spawn from the origin.
    public float maxDistance = 15; //Maximum distance away for the models to spawn from the origin.
    public float MaxDistanceForAstroidToTravel = 1000;

    private Vector3 pos; //A temporary variable to store the spawn point

    //Explosion info
    public GameObject AsteroidParent;
    public float ExplosionRadius;
    public float ExplosionPower;

    void Start()
    {
        origin = transform.position;
        //Call the generete function
        GenerateAsteroids(Random.Range(minCount, maxCount)); //A good amount of spawns could be 100 for this function
        Vector3 AsteroidPos = transform.position;
    }

    

    /// <summary>
    /// Spawns count asteroids around origin, each scaled, parented, pushed outward by one shared
    /// explosion and with a 1 in 14 chance of ore.
    /// </summary>
    void GenerateAsteroids(int count)
    {
        for (int i = 0; i < count; i++) //Generate models based off the count
        {
            float size = Random.Range(minSize, maxSize); //Decide what size the model will be generated at
            GameObject _object = Asteroids[Random.Range(0,Asteroids.Length)]; //Get a random model from the array
            // Tries up to maxCount random points; if every try overlaps a collider, the last point
            // tried is still used.
            for (int j = 0; j < maxCount; j++) //Find a valid point to spawn a model
            {
                //checks if place is valid, and picks a random place
                pos = Random.insideUnitSphere * (minDistance + (maxDistance - minDistance) * Random.value);
                pos += origin;
                // Flattening y to the origin's height makes the field a disc, so the sphere
                // distance only bounds the horizontal spread.
                pos.y = origin.y;

                //Check if the sphere is valid space, if there is no other colliders inside this sphere, stop and use it
                if (!Physics.CheckSphere(pos, size / 2))
                    break;
            }

            //Create the object
            //Spawn the model in the variable pos
            
           GameObject clone = Instantiate(_object, pos, Random.rotation);
           //Change the size of the model, scaling each axis randomly
           clone.transform.localScale = new Vector3(size / Random.Range(1f,2f), size / Random.Range(1f,2f), size / Random.Range(1f,2f));
           clone.transform.parent = AsteroidParent.transform;
            //Apply explosion force to all asteroids
            clone.GetComponent<Rigidbody>().AddExplosionForce(ExplosionPower, transform.position, ExplosionRadius, 3.0f);
            clone.gameObject.GetComponent<AsteroidController>().MaxDistanceAwayFromStart = MaxDistanceForAstroidToTravel;

            // The int overload of Random.Range excludes the max, giving values 1 to 14, so ore
            // appears on roughly 1 asteroid in 14.
            int chooseAstroidWithOre = Random.Range(1,15);
            if(chooseAstroidWithOre == 1)
            {
                clone.gameObject.GetComponent<AsteroidController>().HasOre = true;
            }
        }
    
    }
}
