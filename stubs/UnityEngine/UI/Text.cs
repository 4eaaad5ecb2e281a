// Stand-in for Unity UI's graphics and texts, and TextMeshPro's (engine stand-in, stubs/UnityEngine):
// nothing is drawn; a text keeps its string, font and colour so the game and the player's `screen` read them.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Font : Object { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: Unity's overridable messages (empty here) and IsActive.</summary>
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnValidate() { }
        protected virtual void Reset() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }

        public virtual bool IsActive() => isActiveAndEnabled;

        public bool IsDestroyed() => destroyed;
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public abstract partial class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = string.Empty;
        public TMP_FontAsset font;
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
