// Stand-in for TextMesh Pro: TMP_Text, a UI Graphic that keeps its text. Not abstract here, so a scene or a
// placeholder can hold one.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
