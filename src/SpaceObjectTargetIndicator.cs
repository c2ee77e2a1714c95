using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen marker for a space object such as a shield base: it follows ThisIndicator (the object
/// marked) on the on-screen indicator canvas and hides while the object is behind the player.
/// </summary>
public class SpaceObjectTargetIndicator : MonoBehaviour
{
    public GameObject ThisIndicator;

    RectTransform OnScreenIndicatorCanvas;
    GameObject Player;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        OnScreenIndicatorCanvas = GameObject.FindGameObjectWithTag("OnScreenIndicatorCanvas").GetComponent<RectTransform>();
    }

    void Update()
    {
        if (!ThisIndicator) return;

        Vector2 pos = Camera.main.WorldToViewportPoint(ThisIndicator.transform.position);
        Vector2 size = OnScreenIndicatorCanvas.sizeDelta;
        GetComponent<RectTransform>().anchoredPosition = new Vector2(pos.x * size.x - size.x * 0.5f, pos.y * size.y - size.y * 0.5f);

        // Positive when the object is behind the player's facing, as in the other indicators.
        bool Behind = Vector3.Dot(Player.transform.forward, Player.transform.position - ThisIndicator.transform.position) > 0;
        foreach (Graphic g in GetComponentsInChildren<Graphic>())
        {
            g.enabled = !Behind;
        }
    }
}
