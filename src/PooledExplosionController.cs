/*
 * Builds two pools of inactive explosion objects at start and hands entries out to callers. Start
 * fills the small pool with NumSmallExplosionsToPool copies of every small prefab and the large
 * pool with NumLargeExplosionsToPool copies of the one large prefab, each parented under its
 * holder. The caller passes one of these lists to a getter and then places and activates the
 * returned object itself.
 */
using System.Collections.Generic;
using UnityEngine;


public class PooledExplosionController : MonoBehaviour {

    public GameObject[] SmallShipExplosionPrefabs;
    public List<GameObject> SmallShipExplosions = new List<GameObject>();
    public Transform SmallExplosionsHolder;
    public int NumSmallExplosionsToPool = 9;
    public GameObject LargeShipExplosionPrefab;
    public List<GameObject> LargeShipExplosions = new List<GameObject>();
    public Transform LargeExplosionsHolder;
    public int NumLargeExplosionsToPool = 9;
    private List<GameObject> RandomSmallExplosion = new List<GameObject>();

    public void Start() {

        SmallShipExplosions = new List<GameObject>();

        // Each pass copies every prefab, so 9 passes over 3 prefabs give 27 entries.
        for (int i = 0; i < NumSmallExplosionsToPool; i++) {

            foreach (GameObject SmallInstance in SmallShipExplosionPrefabs) {
                GameObject SmallObjInstance = (GameObject)Instantiate(SmallInstance);
                SmallObjInstance.SetActive(false);
                SmallObjInstance.transform.SetParent(SmallExplosionsHolder.transform, true);
                SmallShipExplosions.Add(SmallObjInstance);
            }
        }


        LargeShipExplosions = new List<GameObject>();

        for (int i = 0; i < NumLargeExplosionsToPool; i++) {

            GameObject objInstance = (GameObject)Instantiate(LargeShipExplosionPrefab);
            objInstance.SetActive(false);
            objInstance.transform.SetParent(LargeExplosionsHolder.transform, true);
            LargeShipExplosions.Add(objInstance);
        }

    }

    /// <summary>
    /// Picks at random among the inactive entries, using a buffer that is cleared and refilled on
    /// every call.
    /// </summary>
    public GameObject GetPooledRandomSmallExplosionInstance(List<GameObject> Instance) {

        RandomSmallExplosion.Clear();
        
        for (int i = 0; i < Instance.Count; i++) {
            if (!Instance[i].activeInHierarchy) {
                RandomSmallExplosion.Add(Instance[i]);
            }
        }

        if (RandomSmallExplosion.Count > 0) {
            return RandomSmallExplosion[Random.Range(0, RandomSmallExplosion.Count)];
        }

        // When every entry is active, a random one is reused anyway, so this getter never reports
        // exhaustion.
        return Instance[Random.Range(0, Instance.Count)];
    }

    public GameObject GetPooledLargeExplosionInstance(List<GameObject> Instance) {

        for (int i = 0; i < Instance.Count; i++) {
            if (!Instance[i].activeInHierarchy) {
                return Instance[i];
            }
        }
        // Unlike the small getter, this returns null when every entry is active.
        return null;
    }
}
