using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Controls the warp simulation and begins the travel process to a new star system
/// </summary>
public class SolarSystemNavigation : MonoBehaviour
{
    public Vector3 TravelToPos;
    private GameObject Player;
    private ShipMovement MoveShip;
    private PlayerWarpFuel WarpFuel;
    private StarFieldController StarFieldControl;
    public bool EndingLevel;

    public string NextSceneName;
    // Start is called before the first frame update
    void Start()
    {
        StarFieldControl = FindObjectOfType<StarFieldController>();
        Player = GameObject.FindGameObjectWithTag("Player");
        MoveShip = Player.GetComponent<ShipMovement>();
        WarpFuel = Player.GetComponent<PlayerWarpFuel>();
        EndingLevel = false;
    }

    /// <summary>
    /// begin the process of warping: this will assign the new warp to position to the ship movement script and, if there is enough fuel, set the ship warping to have it leave the scene.
    /// </summary>
    public void WarpTo()
    {
        // The target is stored even when fuel is short and no warp starts.
        MoveShip.WarpToPos = TravelToPos;

        // A warp costs a quarter tank (fuel runs 0..1); with less, nothing happens and the hovering
        // marker may retry after its timer restarts.
        if (WarpFuel.FuelValue >= 0.25f)
        {
            MoveShip.Warping = true;
            WarpFuel.FuelValue -= 0.25f;

            //decelerate the starfield and then quit the level
            StarFieldControl.ExitMission = true;

            EndingLevel = true;
        }
    }

    /// <summary>
    /// Begin the leave level sequence from starfield acceleration
    /// </summary>
    public void SendEndLevelMessage()
    {
        EndingLevel = true;
    }
}
