/*
 * Controls one patch of a lot: it tints and swaps materials on the patch's sprite renderers for
 * locked, inactive and active states. In the active state it spawns a spot view into each spot
 * holder. Init caches the renderers before a nested PatchStateController picks the state, because
 * every state method recolours them. Tapping an inactive patch pans the map to it and opens an
 * unlock tooltip; confirming sends an activate command whose result re-runs the state choice.
 * Tapping a locked patch shows the required level instead. Editor gizmos and a context menu help
 * place the spot holders.
 */
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Data.Payouts;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Logic;
using Game.Metrics;
using Game.UI;
using Game.UI.Popups;
using BasePopup = Game.UI.Popups.BasePopup;
using Game.Utils;
using System.Collections.Generic;
using System.Linq;
using Game.TaskTriggers;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Base
{
    [ExecuteInEditMode]
    public class PatchController : MapPurcheseableGameObject
    {
        public bool ShowSpotGizmo;
        public Transform ViewContainer;
        public Transform DecorationsContainer;
        public GameObject UnlockSignHolder;
        public List<Transform> SpotHolders;

        /// <summary>
        /// Defaults only; Init replaces both with the colours given by the PatchesViewController.
        /// </summary>
        private Color _lockedColor = new Color(0.678431373f, 0.678431373f, 0.678431373f);
        private Color _inactiveColor = new Color(0.956862745f, 0.956862745f, 0.956862745f);
        /// <summary>
        /// White means the prefab's original tint has not been captured yet; see
        /// UpdateLockeableRenderers.
        /// </summary>
        private Color _normalColor = Color.white;

        private Animator _lockedSignAnimator;

        public string Id { get { return _patch.Id; } }

        private Patch _patch;

        private System.Action<BaseSpotController> _onSpotTap;
        private System.Action<BaseSpotController> _onTryCollectSpot;
        private PatchStateController _patchStateController;
        private List<BaseSpotController> _spotControllers;

        private Transform _spotsHolder;
        private Transform _viewHolder;

        private Material _lockedMaterial;
        private Material _normalMaterial;
        private SpriteRenderer[] _lockeableRenderers;

        /// <summary>
        /// Set while spots are shown as selected; taps on the patch are ignored meanwhile.
        /// </summary>
        private bool _selectedState;
        private BaseAnimable _animable;

        public void Init(Patch lotPatch, System.Action<BaseSpotController> onSpotTap, System.Action<BaseSpotController> onTryCollectSpot, bool isActiveLot,
            Material lockedMaterial, Material normalMaterial, Color lockedColor, Color inactiveColor)
        {
            _onSpotTap = onSpotTap;
            _onTryCollectSpot = onTryCollectSpot;
            _spotControllers = new List<BaseSpotController>();
            _patch = lotPatch;
            _lockedMaterial = lockedMaterial;
            _normalMaterial = normalMaterial;
            _lockedColor = lockedColor;
            _inactiveColor = inactiveColor;
            // Must run before ShowPatch, since the show methods recolour the cached renderers and
            // the normal colour is taken from them first.
            UpdateLockeableRenderers();

            _patchStateController = new PatchStateController(_patch, isActiveLot, ShowAsActive, ShowAsInactive, ShowAsLocked);
            _patchStateController.ShowPatch();

            // Taps on the patch object are routed to OnTap.
            _animable = new BaseAnimable(gameObject, _patch.Id, OnTap);
        }

        private void OnDestroy()
        {
            if (_animable != null)
            {
                _animable.OnDestroy();
            }
        }

        /// <summary>
        /// Preview state shown while the unlock tooltip is open: normal colours and decorations,
        /// but no spots are created.
        /// </summary>
        private void ShowAsUnlocking()
        {
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_normalColor);
            DecorationsContainer.gameObject.SetActive(true);
            ChangeMaterials(_normalMaterial);
        }

        private void ShowAsLocked()
        {
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_lockedColor);
            DecorationsContainer.gameObject.SetActive(false);
            ChangeMaterials(_lockedMaterial);
        }

        private void ShowAsActive()
        {
            // Each call instantiates a new set of spot views and appends them to _spotControllers.
            CreateSpots();
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_normalColor);
            DecorationsContainer.gameObject.SetActive(true);
            ChangeMaterials(_normalMaterial);
        }

        private void ShowAsInactive()
        {
            ViewContainer.gameObject.SetActive(true);
            SetChildrenRenderersColor(_inactiveColor);
            DecorationsContainer.gameObject.SetActive(false);
            CreateLockedSign();
            ChangeMaterials(_lockedMaterial);
        }

        private void CreateLockedSign()
        {
            if (_lockedSignAnimator == null)
            {
                // Created once and reused; the unlock flow later plays animations on this sign.
                _lockedSignAnimator = Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Base/PatchSign"), UnlockSignHolder.transform).GetComponent<Animator>();
                _lockedSignAnimator.transform.localPosition = Vector3.zero;
            }
        }

        private void UpdateLockeableRenderers()
        {
            if (_lockeableRenderers == null)
            {
                _lockeableRenderers = ViewContainer.GetComponentsInChildren<SpriteRenderer>();
            }

            // Takes the first renderer's colour as the normal tint, so the view must contain at
            // least one SpriteRenderer; once captured as a non-white colour it is kept.
            if (_normalColor == Color.white)
            {
                _normalColor = _lockeableRenderers[0].color;
            }
        }

        private void SetChildrenRenderersColor(Color spriteRendererColor)
        {
            foreach (var rendererChild in _lockeableRenderers)
            {
                rendererChild.color = spriteRendererColor;
            }
        }

        private void ChangeMaterials(Material material)
        {
            if (_lockeableRenderers == null)
            {
                _lockeableRenderers = ViewContainer.GetComponentsInChildren<SpriteRenderer>();
            }
            foreach (var rendererChild in _lockeableRenderers)
            {
                // sharedMaterial changes the renderer's material reference without creating a
                // per-renderer instance.
                rendererChild.sharedMaterial = material;
            }
        }

        public void Hide()
        {
            ViewContainer.gameObject.SetActive(false);
        }

        private void CreateSpots()
        {
            // Spots are matched to holders by index, so SpotHolders needs at least as many entries
            // as the patch has spots.
            int i = 0;
            foreach (Spot lotSpot in _patch.Spots)
            {
                CreateSpot(lotSpot, SpotHolders[i++]);
            }
        }

        private void CreateSpot(Spot spot, Transform spotHolder)
        {
            var spotGo = Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Base/SpotView"), spotHolder);
            // Vector3.back places the spot one unit toward the camera in local space, in front of
            // the patch sprites.
            spotGo.transform.localPosition = Vector3.back;
            var spotController = spotGo.GetComponent<BaseSpotController>();

            _spotControllers.Add(spotController);
            spotController.Init(spot, _onSpotTap, _onTryCollectSpot);
            spotController.InitView();
        }

        public BaseSpotController GetSpotController(string spotId)
        {
            // First throws InvalidOperationException when no spot has the id.
            return _spotControllers.First(controller => controller.Id == spotId);
        }

        public override void OnTap()
        {
            // Taps are ignored entirely while the base is collecting.
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().IsCollecting)
                return;

            if (_patch.IsLocked)
            {
                // A locked patch shows the level its lot requires, and confirming the popup leaves
                // for the map.
                LockedIslandInfoPopup.Show(AbstractFacade<BaseFacade>.Instance.GetLotRequieredLevel(_patch.Lot.Id), (popup, result) =>
                {
                    if (result == UIPopupResult.Ok)
                    {
                        MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().OnGoToMap();
                    }
                });
                return;
            }

            if (_selectedState) return;

            if (!_patchStateController.IsPatchActive())
            {
                // Focuses the camera four units above the sign so the tooltip fits, and opens the
                // popup when the focus call finishes.
                Vector2 focalPoint = new Vector2(UnlockSignHolder.transform.position.x, UnlockSignHolder.transform.position.y + 4);
                AbstractFacade<BaseFacade>.Instance.MapFocus(focalPoint, 0.3f, ShowUnlockPopup);
            }
            else if (_onSpotTap != null)
            {
                // An active patch reports a tap with no spot, which the tap handler receives as
                // null.
                _onSpotTap(null);
            }
        }

        private void ShowUnlockPopup()
        {
            ShowAsUnlocking();
            var parameters = new BasePopup.UnlockPatchTooltipParameters
            {
                Target = UnlockSignHolder.transform,
                Cost = _patch.Cost,
                SpotsQuantity = _patch.Spots.Count
            };
            // The same click animation is played when the tooltip opens and again when it closes.
            _lockedSignAnimator.Play("SignClick");

            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PopupToolTipUnlock", parameters, PatchBuyingCallback(), UIPopupShowMode.ForceOverlay);
        }

        private UIPopup.OnPopupClosedDelegate PatchBuyingCallback()
        {
            return (popup, result) =>
            {
                _lockedSignAnimator.Play("SignClick");
                if (result == UIPopupResult.Ok)
                {
                    GameInstances.commandsManager.ActivatePatch(_patch.Id, ActivatePatchValidationCallback, null, null);
                }
                else
                {
                    // Cancelling undoes the unlocking preview by re-running the normal state
                    // choice.
                    _patchStateController.ShowPatch();
                }
            };
        }

        private void ActivatePatchValidationCallback(Validation validation)
        {
            if (validation.Success)
            {
                _lockedSignAnimator.Play("SignDisappear");
                // ShowPatch picks the active state only if the patch data now reads Active, and
                // that state creates the spots.
                _patchStateController.ShowPatch();
                PlaySound("Unlock_stage_SFX");
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_BUY_EXTRA_PATCH, MetricsDataGenerator.DataForBuyingExtraPatch(Id));
            }
            else
            {
                // A failed purchase also reverts the preview, and only a CantAfford rejection adds
                // the no-gems message.
                _patchStateController.ShowPatch();
                if (validation.Cause == RejectCause.CantAfford)
                {
                    ShowMessagePopupNoGems();
                }
            }
        }

        private void PlaySound(string audioclip)
        {
            // Loads the clip from Resources under "AudioClips/Fx/" and plays it at full volume.
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Fx/", audioclip)), 1f);
        }

        public void ShowSpostSelectionState(bool state)
        {
            _selectedState = state;
            foreach (BaseSpotController spot in _spotControllers)
            {
                spot.ShowSelectionState(state);
            }
        }

        private void OnDrawGizmos()
        {
            if (!ShowSpotGizmo)
                return;

            foreach (Transform spotHolder in SpotHolders)
            {
                // Draws a flattened, diamond-rotated cube 0.4 units below each holder to show
                // where a spot will sit.
                DrawCube(spotHolder.position + (Vector3.down * 0.4f), Quaternion.Euler(45, 0, 45), new Vector3(1.2f, 1.2f, 0.3f));
            }
        }

        [ContextMenu("Auto align spot")]
        private void AutoAlignSpots()
        {
            // Stacks the holders vertically from the local origin, 2 units apart: (0,0,0),
            // (0,2,0), (0,4,0) and so on.
            var nextPosition = Vector3.zero;
            foreach (Transform spotHolder in SpotHolders)
            {
                spotHolder.localPosition = nextPosition;
                nextPosition += Vector3.up * 2;
            }
        }

        private void DrawCube(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Matrix4x4 cubeTransform = Matrix4x4.TRS(position, rotation, scale);
            Matrix4x4 oldGizmosMatrix = Gizmos.matrix;

            Gizmos.color = new Color(1.0f, 0.43f, 0.35f);
            Gizmos.matrix *= cubeTransform;
            Gizmos.DrawCube(Vector3.zero, Vector3.one);
            // Restoring the matrix keeps later gizmo draws unaffected by this cube's transform.
            Gizmos.matrix = oldGizmosMatrix;
        }

        public Vector3 GetCenter()
        {
            return UnlockSignHolder.transform.position;
        }

        /// <summary>
        /// Picks one of three display callbacks from the patch data; a locked lot overrides the
        /// patch's own state.
        /// </summary>
        private class PatchStateController
        {
            private readonly Patch _patch;
            private readonly System.Action _showAsActive;
            private readonly System.Action _showAsInactive;
            private readonly System.Action _showAsLocked;
            private readonly bool _isActiveLot;

            internal PatchStateController(Patch patch, bool isActiveLot, System.Action showAsActive, System.Action showAsInactive, System.Action showAsLocked)
            {
                _patch = patch;
                _isActiveLot = isActiveLot;
                _showAsActive = showAsActive;
                _showAsInactive = showAsInactive;
                _showAsLocked = showAsLocked;
            }

            internal void ShowPatch()
            {
                if (_patch.Lot.IsLocked)
                {
                    _showAsLocked();
                }
                else if (IsPatchActive())
                {
                    _showAsActive();
                }
                else
                {
                    _showAsInactive();
                }
            }

            internal bool IsPatchActive()
            {
                // Active needs both the owning lot to be active and the patch state to be Active.
                return _isActiveLot && _patch.State == PatchState.Active;
            }
        }
    }
}
