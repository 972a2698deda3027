// Stand-in for TextMeshPro (see Object.cs): texts and input fields hold what is set.
namespace TMPro
{
    public enum TextAlignmentOptions { Center, MidlineLeft }

    [System.Flags]
    public enum FontStyles { Normal = 0, Bold = 1 }

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float fontSize;
        public TextAlignmentOptions alignment;
        public FontStyles fontStyle;
        public float outlineWidth;
        public UnityEngine.Color outlineColor;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public string text = "";
    }
}
