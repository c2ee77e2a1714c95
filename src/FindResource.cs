/*
 * At Start, fills the public array with every GameObject Unity has loaded, including inactive ones
 * and assets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FindResource : MonoBehaviour
{


    public GameObject[] objects;

    // Use this for initialization
    void Start()
    {
        objects = Resources.FindObjectsOfTypeAll<GameObject>();
    }


}
