// Stand-in for TextMesh Pro's UI text (TMPro): plain text holder on the UI stand-in's MaskableGraphic (color, CrossFadeAlpha, enabled); nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
