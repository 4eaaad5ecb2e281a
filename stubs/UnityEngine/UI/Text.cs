// Stand-in for Unity UI's graphics and texts, and TextMeshPro's (engine stand-in, stubs/UnityEngine):
// nothing is drawn; a text keeps its string, font and colour so the game and the player's `screen` read them.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Font : Object { }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = string.Empty;
        public TMP_FontAsset font;
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
