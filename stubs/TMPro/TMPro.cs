// Stand-in for TextMesh Pro's text components and font asset (TMPro.TMP_Text, TextMeshProUGUI,
// TextMeshPro, TextMeshProFont): they hold the text, font, size and colour the game sets.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProFont : Object
    {
    }

    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public TextMeshProFont font { get; set; }

        public float fontSize { get; set; } = 36;

        public float characterSpacing { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
