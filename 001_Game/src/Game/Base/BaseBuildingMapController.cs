/*
 * Builds and drives the base-building map by instantiating one LotController per player lot,
 * handing each the spot tap and collect callbacks, and routing scroll, zoom and focus requests to
 * the MapCameraController. Awake registers the controller with the base-building game state.
 * InitMapScroll must run before anything else: it creates the lot dictionary, builds the lots,
 * sets up the camera and centres it on an unlocked lot. FixedUpdate advances the camera only after
 * that setup. Selection-state and tooltip flags are held here so other code can query them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Base;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using UnityEngine;

namespace Game.Base
{
    public class BaseBuildingMapController : MonoBehaviour
    {
        public Logic.Map.MapCameraController MapCameraController;

        /// <summary>
        /// Keyed by lot id and filled only by InstantiateLot; it stays null until InitMapScroll
        /// runs, so lookups before then throw.
        /// </summary>
        private Dictionary<string, LotController> _lotsById;
        private bool _initialized;
        /// <summary>
        /// Centre and highest patch Y of the last unlocked lot visited in CreateLots; they seed the
        /// starting camera position and the camera's scroll limit.
        /// </summary>
        private Vector3 _lastLotCenterPosition;
        private float _lastLotHighestPatchPosY;
        private Action<BaseSpotController> _onSpotTap;
        private Action<BaseSpotController> _onTryCollectSpot;

        private const string STATE_SELECTION = "placing";
        private const string STATE_IDLE = "idle";
        private bool _selectionState;
        private bool _tooltipsEnabled;

        public bool TooltipsEnabled
        {
            get { return _tooltipsEnabled; }
        }

        public string SelectionState
        {
            get
            {
                return _selectionState ? STATE_SELECTION : STATE_IDLE;
            }
        }
            
        private static Player Player
        {
            get { return Player.Instance; }
        }

        private void Awake()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().MapController = this;
        }

        public void InitMapScroll(Action<BaseSpotController> onSpotTap, Action<BaseSpotController> onTryCollectSpot, bool autoResetZoom)
        {
            _onSpotTap = onSpotTap;
            _onTryCollectSpot = onTryCollectSpot;
            _lotsById = new Dictionary<string, LotController>();

            CreateLots();
            _initialized = true;
            // Callbacks are stored before CreateLots because each LotController captures them
            // during Initialize.
            MapCameraController.Init(autoResetZoom, new Vector2(-8f, 9f), new Vector2(-10f, 12f), new Vector2(-8f, 9f));
            InitMapPosition();

            _tooltipsEnabled = true;
        }

        private void CreateLots()
        {
            var baseLockedMaterial =
                Instantiate(AssetsManager.Load<Material>("Materials/BaseBuildingLocked"));
            var baseNormalMaterial =
                Instantiate(AssetsManager.Load<Material>("Materials/BaseBuildingNormal"));

            foreach (string lotId in Player.Base.GetLotIdsOrderByNumber())
            {
                InstantiateLot(Player.Base.GetLot(lotId), baseLockedMaterial, baseNormalMaterial);
            }

            // Views load only after every lot exists, and each unlocked lot overwrites the saved
            // position, so the last unlocked lot the loop visits wins; if none are unlocked the
            // fields keep their defaults.
            foreach (var keyPair in _lotsById)
            {
                keyPair.Value.LoadLotView();
                if (!keyPair.Value.IsLocked())
                {
                    _lastLotCenterPosition = keyPair.Value.GetCenter();
                    _lastLotHighestPatchPosY = keyPair.Value.GetHighestPositionY();
                }
            }
        }

        private void InstantiateLot(Data.Player.Base.Lot lot, Material baseLockedMaterial, Material baseNormalMaterial)
        {
            // A lot whose prefab lookup throws KeyNotFoundException is left out of the map, and a
            // lot whose prefab loads as null is skipped too, so _lotsById can have fewer entries
            // than the player has lots.
            try
            {
                string lotPath = PrefabsPathTranslator.GetLotPath(lot.Id);
                GameObject lotPrefab = AssetsManager.LoadPrefab(lotPath);
                if (lotPrefab != null)
                {
                    GameObject lotGameObject = Instantiate(lotPrefab, transform);
                    LotController lotController = lotGameObject.GetComponent<LotController>();
                    lotController.Initialize(lot, _onSpotTap, _onTryCollectSpot, baseLockedMaterial, baseNormalMaterial);
                    _lotsById.Add(lot.Id, lotController);
                }

            }
            catch (KeyNotFoundException)
            {
            }
        }
            
        private void InitMapPosition()
        {
            // Limits are set from the saved highest patch Y before the camera is moved, keeping
            // the camera's Z and replacing only X and Y.
            UpdateScrollState();
            MapCameraController.SetCameraPosition(new Vector3(_lastLotCenterPosition.x,
                _lastLotCenterPosition.y, MapCameraController.Position.z));
        }
            
        private void UpdateScrollState()
        {
            float highestPosY = _lastLotHighestPatchPosY;
            MapCameraController.UpdateLimits(highestPosY);
            MapCameraController.SetEnabled(true);
        }

        private void FixedUpdate()
        {
            if (!_initialized)
            {
                return;
            }
            MapCameraController.CameraUpdate();
        }

        public void ShowSpostSelectionState(bool selected)
        {
            _selectionState = selected;
            foreach (var lotController in _lotsById.Values)
            {
                // Inactive lots are skipped, and triggers are rechecked after the flag changes so
                // they see the new selection state.
                if (lotController.IsActive)
                {
                    lotController.ShowSpostSelectionState(selected);
                }
            }

            TriggersFacade.Instance.CheckTriggers();
        }

        private Vector3 GetPatchCameraPosition(string lotId, string patchId)
        {
            // An unknown lot id gives Vector3.zero rather than an exception.
            if (_lotsById.ContainsKey(lotId))
            {
                var lot = _lotsById[lotId];
                var patch = lot.GetPatchController(patchId);

                float y = patch.GetCenter().y;
                float x = patch.GetCenter().x;

                return new Vector3(y, x, MapCameraController.Position.z);
            }

            return Vector3.zero;
        }
            
        public void ScrollToPatch(string lotId, string patchId, Action onScrollFinish, float duration = 1, bool forceXToZero = false)
        {
            // Unknown lot ids are ignored and onScrollFinish is then never called.
            if (_lotsById.ContainsKey(lotId))
            {
                var lot = _lotsById[lotId];
                var patch = lot.GetPatchController(patchId);

                float y = patch.GetCenter().y;
                float x = patch.GetCenter().x;

                MapCameraController.ScrollTo(y, onScrollFinish, duration, forceXToZero, x);
            }
        }
            
        public void ScrollToSpot(string lotId, string patchId, string spotId, Action onScrollFinish, float duration = 1, bool forceXToZero = false)
        {
            if (_lotsById.ContainsKey(lotId))
            {
                var lot = _lotsById[lotId];
                var patch = lot.GetPatchController(patchId);
                var spot = patch.GetSpotController(spotId);

                // Scrolls to the spot's own world position rather than its patch centre.
                float y = spot.transform.position.y;
                float x = spot.transform.position.x;

                MapCameraController.ScrollTo(y, onScrollFinish, duration, forceXToZero, x);
            }
        }

        public void FocusTo(Vector2 target, float duration, Action onScrollFinish)
        {
            MapCameraController.ScrollTo(target, duration, onScrollFinish);
        }
            
        public LotController GetLotController(string lotId)
        {
            // Matches on each controller's Id rather than the dictionary key; LINQ First throws
            // InvalidOperationException when no lot matches.
            return _lotsById.First(keyPair => keyPair.Value.Id == lotId).Value;
        }

        public void ZoomTo(float targetZoomRatio, float duration)
        {
            MapCameraController.ZoomTo(targetZoomRatio, duration);
        }

        public void SetTooltipsEnabled(bool enable)
        {
            _tooltipsEnabled = enable;
        }
    }
}
