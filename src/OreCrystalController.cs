/*
 * Breakable crystal that holds a random amount of ore. Each player shot that hits it has a chance
 * to spawn a pooled ore pickup, and the crystal deactivates once it is empty.
 */
using UnityEngine;

public class OreCrystalController : MonoBehaviour
{
    public int MinOreInside = 3;
    public int MaxOreInside = 5;
    private int ContainedOre;

    private PooledObjectController PooledObjectControl;
    
    void Start()
    {
        // Random.Range with ints excludes the maximum, so the defaults give 3 or 4.
        ContainedOre = Random.Range(MinOreInside, MaxOreInside);
        PooledObjectControl = FindObjectOfType<PooledObjectController>();
    }

    private void OnDisable()
    {
        // Re-rolled on disable so a reused crystal starts full again.
        ContainedOre = Random.Range(MinOreInside, MaxOreInside);
    }

    void Update()
    {
        if (ContainedOre <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("PlayerWeaponShot"))
        {
            var ChanceForDrop = Random.Range(0, 100);
            // ChanceForDrop spans 0 to 99, so 75 or more gives a 25% drop chance per hit.
            if (ContainedOre > 0 && ChanceForDrop >= 75)
            {
                GameObject GetPooledOre = PooledObjectControl.GetPooledInstance(PooledObjectControl.OrePickUps);
                GetPooledOre.transform.localPosition = collision.contacts[0].point;
                GetPooledOre.SetActive(true);
                ContainedOre -= 1;
            }
        }
    }

}
