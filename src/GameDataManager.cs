using UnityEngine;

/// <summary>
/// Empty component; inventory data is read from GameData.GameManager instead.
/// </summary>
public class GameDataManager : MonoBehaviour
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
