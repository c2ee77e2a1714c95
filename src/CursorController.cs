using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// Aim cursor: "AimHorizontal"/"AimVertical" move it over the screen (MousePosX/MousePosY, in
/// pixels); on a joystick (AimAssist) the camera turns instead and the cursor stays centred.
/// GoResults holds the UI elements under it.
/// </summary>
public class CursorController : MonoBehaviour
{
    public int PlayerID;
    public float CursorSpeed = 1000f; // pixels per second at full axis
    public RectTransform MouseCursorSprite;

    public float MousePosX;
    public float MousePosY;
    public bool AimAssist;
    public List<GameObject> GoResults = new List<GameObject>();

    Player PlayerInput;

    void Awake()
    {
        MousePosX = Screen.width / 2f;
        MousePosY = Screen.height / 2f;
    }

    void Start()
    {
        PlayerInput = ReInput.players.GetPlayer(PlayerID);
    }

    void Update()
    {
        AimAssist = PlayerInput.IsCurrentInputSource("AimHorizontal", ControllerType.Joystick) || PlayerInput.IsCurrentInputSource("AimVertical", ControllerType.Joystick);

        if (AimAssist)
        {
            MousePosX = Screen.width / 2f;
            MousePosY = Screen.height / 2f;
        }
        else
        {
            MousePosX = Mathf.Clamp(MousePosX + PlayerInput.GetAxis("AimHorizontal") * CursorSpeed * Time.deltaTime, 0, Screen.width);
            MousePosY = Mathf.Clamp(MousePosY + PlayerInput.GetAxis("AimVertical") * CursorSpeed * Time.deltaTime, 0, Screen.height);
        }

        // The overlay canvas works in screen pixels, so the sprite sits at the cursor position.
        MouseCursorSprite.position = new Vector3(MousePosX, MousePosY, MouseCursorSprite.position.z);

        // As the EventSystem's raycast would: every shown raycast-target graphic whose rect holds
        // the cursor.
        GoResults.Clear();
        foreach (Graphic g in FindObjectsOfType<Graphic>())
        {
            RectTransform r = g.transform as RectTransform;
            if (!g.enabled || !g.raycastTarget || r == null) continue;
            float w = r.sizeDelta.x * r.lossyScale.x, h = r.sizeDelta.y * r.lossyScale.y;
            float left = r.position.x - r.pivot.x * w, bottom = r.position.y - r.pivot.y * h;
            if (MousePosX >= left && MousePosX <= left + w && MousePosY >= bottom && MousePosY <= bottom + h)
                GoResults.Add(g.gameObject);
        }
    }
}
