/*
 * The "take a photo" button of a win popup (an ITakePhotoPopupInstantiator on the same object),
 * shown when the server has the camera feature (camera_ar) on: it opens the photo popup for the
 * built model; the win popup steps aside until the photo popup closes.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.Utils;
using UnityEngine.UI;

namespace Game.UI
{
    public class TakePhotoPopupParameters : UIPopupParameters
    {
        public string BlueprintId;
    }

    public class TakePhotoComponent : UnityEngine.MonoBehaviour
    {
        public const string CAMERA_FEATURE = "camera_ar";
        public const string TAKE_PHOTO_POPUP = "TakePhotoPopup";

        public Button TakePhotoButton;

        private ITakePhotoPopupInstantiator _instantiator;
        private bool _photoPopupOpen;

        public void Initialize()
        {
            _instantiator = GetComponent<ITakePhotoPopupInstantiator>();
            var enabled = _instantiator != null && FeatureService.Instance.IsFeatureEnable(CAMERA_FEATURE);

            if (TakePhotoButton != null)
            {
                TakePhotoButton.gameObject.SetActive(enabled);
                TakePhotoButton.onClick.RemoveListener(OnTakePhoto);
                if (enabled)
                {
                    TakePhotoButton.onClick.AddListener(OnTakePhoto);
                }
            }
        }

        private void OnTakePhoto()
        {
            if (_photoPopupOpen || _instantiator == null)
            {
                return;
            }

            _photoPopupOpen = true;
            _instantiator.TakePhotoPopupOpened();

            var parameters = new TakePhotoPopupParameters { BlueprintId = _instantiator.GetBlueprintId() };
            var popup = MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(TAKE_PHOTO_POPUP, parameters, OnPhotoPopupClosed, UIPopupShowMode.ForceOverlay);
            if (popup == null)
            {
                OnPhotoPopupClosed(null, UIPopupResult.Cancel);
            }
        }

        private void OnPhotoPopupClosed(UIPopup popup, UIPopupResult result)
        {
            _photoPopupOpen = false;
            _instantiator.TakePhotoPopupClosed();
        }
    }
}
