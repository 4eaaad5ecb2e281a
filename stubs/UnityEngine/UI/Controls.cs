// Stand-in for Unity UI's canvas and controls (engine stand-in, stubs/UnityEngine): nothing is drawn. A
// root Canvas spans the screen (scaled by its CanvasScaler), so a UI object's world corners are screen
// points; a Button runs onClick when clicked while active and interactable; images keep their sprite.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<UI.CanvasScaler>();
                if (scaler == null || scaler.referenceResolution.x <= 0 || scaler.referenceResolution.y <= 0) return 1f;
                float w = Mathf.Log(Screen.width / scaler.referenceResolution.x, 2), h = Mathf.Log(Screen.height / scaler.referenceResolution.y, 2);
                // uiScaleMode is ignored, so this blend of width and height applies in every mode,
                // while Unity uses it only for ScaleWithScreenSize.
                return Mathf.Pow(2, Mathf.Lerp(w, h, scaler.matchWidthOrHeight));
            }
        }

        /// <summary>Lays a root canvas over the screen: centred, one canvas unit = scaleFactor pixels.</summary>
        internal void FitScreen()
        {
            if (!isRootCanvas || !(transform is RectTransform rt)) return;
            float s = scaleFactor;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            rt.localScale = new Vector3(s, s, 1f);
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }

        /// <summary>
        /// The canvas is fitted once, on Awake, and does not follow later changes to the screen
        /// size as Unity's canvas does.
        /// </summary>
        void Awake() => FitScreen();
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public ScaleMode uiScaleMode = ScaleMode.ScaleWithScreenSize;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour { }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        /// <summary>
        /// Enclosing CanvasGroups are not checked here, unlike Unity, where a group whose
        /// interactable is false disables the control.
        /// </summary>
        public bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) onClick.Invoke();
        }
    }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
