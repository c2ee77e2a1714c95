// Stand-in for Unity's Canvas, CanvasGroup, Sprite (UnityEngine) and CanvasScaler (UnityEngine.UI): plain holders; Canvas gives the scale factor of its CanvasScaler.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        // The scale a CanvasScaler on this object gives it; on screen size it matches the width, as the scaler does by default.
        public float scaleFactor => GetComponent<UI.CanvasScaler>() is UI.CanvasScaler s && s.uiScaleMode == UI.CanvasScaler.ScaleMode.ScaleWithScreenSize ? Screen.width / s.referenceResolution.x : 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1;
        public float alpha { get { return m_Alpha; } set { m_Alpha = value < 0 ? 0 : value > 1 ? 1 : value; } }
        public bool interactable { get; set; } = true;
    }

    public sealed class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}
