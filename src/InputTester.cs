/*
 * Writes a debug log line on every frame that the Rewired player chosen by PlayerID holds the
 * Forward button.
 */
using UnityEngine;
using Rewired; // Namespace Rewired

public class InputTester : MonoBehaviour
{
    public int PlayerID;
    private Player PlayerInput;

    void Start()
    {
        PlayerInput = ReInput.players.GetPlayer(PlayerID);
    }
    void Update()
    {
        if (PlayerInput.GetButton("Forward") == true)
        {
            Debug.Log("Forward REgistered");
        }
    }
}
