/*
 * Singleton that turns the preview camera and container on and opens WinStagePopup with the
 * blueprint as its parameter; building the model is not done here. Hide turns them off, detaches
 * the camera's target texture and returns the shared ModelPreview's voxels to its pool.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class ModelPreviewManager : MonoBehaviourSingleton<ModelPreviewManager>
    {
        public Transform hiddenContainer;
        public Transform previewContainer;
        public Camera camera;
        private ModelPreview modelPreview;

        protected override void Initialize()
        {
            modelPreview = new ModelPreview(hiddenContainer);
        }

        public void ShowModel(BlueprintDefinition bpDef)
        {
            SetVisible(true);

            ModelPreviewPopupParameters parameters = new ModelPreviewPopupParameters();
            parameters.bpDef = bpDef;
            UIManager.Instance.ShowPopup("WinStagePopup", parameters, UIPopupShowMode.Manual);
        }

        public void Hide()
        {
            SetVisible(false);
            camera.targetTexture = null;
            modelPreview.Clear();
        }

        private void SetVisible(bool visible)
        {
            // Passing true lets the lookup find the controller even on an inactive object.
            GetComponentInChildren<ModelPreviewCameraController>(true).enabled = visible;
            camera.gameObject.SetActive(visible);
            previewContainer.gameObject.SetActive(visible);
        }
    }
}
