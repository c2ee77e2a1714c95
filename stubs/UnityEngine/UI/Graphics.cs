// Stand-in for Unity's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Text, Image, RawImage): plain holders, nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        // Unity fades the CanvasRenderer, not color; nothing is rendered here, so there is nothing to fade.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1;
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0 ? 0 : value > 1 ? 1 : value; } }
    }

    public class RawImage : MaskableGraphic { }
}
