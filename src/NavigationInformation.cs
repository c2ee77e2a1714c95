using UnityEngine;

//holds the necessary information for the purpose of warping to a location / planet
public class NavigationInformation : MonoBehaviour
{
    public Vector3 WarpOutToPos;
    public Transform WarpOutToTransform;
    public string WarpToLevelSceneName;
    // Start is called before the first frame update
    void Start()
    {
        // Position is copied once in Start; later movement of WarpOutToTransform is not reflected.
        WarpOutToPos = WarpOutToTransform.position;

     }

}
