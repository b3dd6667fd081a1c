// Stand-in for TextMesh Pro (TMPro text components): plain replacement written for MystMod's host; not the real code.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center }

    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public float fontSize = 36f;
        public bool enableWordWrapping = true;
        public Color32 faceColor = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
