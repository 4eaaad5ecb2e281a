/*
 * One island of the world map (on the island's map_N prefab): placed at its height on the map, it
 * builds the stage markers (StageController) of the island's stages at its stage positions, keeps
 * their look up to date, plays their unlock and completion animations, and loads its background
 * view (mapBack_N) only while the camera is near (LoadIslandView / LoadIslandViewAsync /
 * HideIslandView). When the island gets activated it refreshes its stages and tells the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Base;
using Game.Data.Player.World.Events;
using Game.PlayerData;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.Map
{
    public class IslandController : MonoBehaviour
    {
        public const string STAGE_PREFAB_PATH = "Prefabs/Maps/Stage";

        /// <summary>
        /// Where the island's stages stand, in stage order (stage n at index n - 1). A position may
        /// already hold its stage marker; otherwise one is made from the stage prefab.
        /// </summary>
        public Transform[] stagesPositions = new Transform[0];

        /// <summary>
        /// The island's height on the map, in world units.
        /// </summary>
        public int MapHeight = 20;

        /// <summary>
        /// The height of the island's centre on the map.
        /// </summary>
        public int position;

        /// <summary>
        /// Where the background view goes; the island itself when not set.
        /// </summary>
        public Transform ViewContainer;

        private Island _island;
        private Action<Island, IslandController> _onIslandActivated;
        private readonly Dictionary<string, StageController> _stageControllers = new Dictionary<string, StageController>();
        private readonly List<StageController> _orderedStageControllers = new List<StageController>();
        private GameObject _islandView;
        private Coroutine _loadingView;

        public Island Island
        {
            get { return _island; }
        }

        public int IslandNumber
        {
            get { return _island.Number; }
        }

        public string IslandId
        {
            get { return _island.Id; }
        }

        public bool IsActivated
        {
            get { return _island.IsActivated; }
        }

        public bool IsViewLoaded
        {
            get { return _islandView != null; }
        }

        public void Initialize(Island island, int islandPosition, Action<Island, IslandController> onIslandActivated)
        {
            _island = island;
            _onIslandActivated = onIslandActivated;
            position = islandPosition;
            transform.localPosition = new Vector3(0f, islandPosition, 0f);

            island.islandActivated += OnIslandActivated;
            BuildStageControllers();
        }

        private void BuildStageControllers()
        {
            _stageControllers.Clear();
            _orderedStageControllers.Clear();
            foreach (var stage in _island.Stages)
            {
                if (stage.Number < 1 || stage.Number > stagesPositions.Length || stagesPositions[stage.Number - 1] == null)
                {
                    Debug.LogWarningFormat("Island {0} has no position for stage {1}", _island.Id, stage.Id);
                    continue;
                }

                var controller = CreateStageController(stagesPositions[stage.Number - 1]);
                if (controller == null)
                {
                    continue;
                }

                controller.Initialize(stage);
                _stageControllers[stage.Id] = controller;
                _orderedStageControllers.Add(controller);
            }
        }

        private static StageController CreateStageController(Transform stagePosition)
        {
            var controller = stagePosition.GetComponentInChildren<StageController>();
            if (controller != null)
            {
                return controller;
            }

            var prefab = AssetsManager.LoadPrefab(STAGE_PREFAB_PATH);
            if (prefab == null)
            {
                Debug.LogError("Stage prefab not found: " + STAGE_PREFAB_PATH);
                return null;
            }

            var stageObject = Instantiate(prefab, stagePosition, false);
            stageObject.transform.localPosition = Vector3.zero;
            return stageObject.GetComponent<StageController>();
        }

        public StageController GetStageController(string stageId)
        {
            StageController controller;
            return stageId != null && _stageControllers.TryGetValue(stageId, out controller) ? controller : null;
        }

        public void UpdateStagesView()
        {
            foreach (var controller in _orderedStageControllers)
            {
                controller.UpdateView();
            }
        }

        public void AnimateActivatedStages()
        {
            foreach (var controller in _orderedStageControllers)
            {
                controller.CheckActivationAnimation();
            }
        }

        public void AnimateCompletedStages()
        {
            foreach (var controller in _orderedStageControllers)
            {
                controller.CheckCompletedAnimation();
            }
        }

        public void LoadIslandView()
        {
            if (_islandView != null)
            {
                return;
            }

            StopLoadingView();
            ShowView(AssetsManager.LoadPrefab(PrefabsPathTranslator.GetIslandBackViewPath(_island.Id)));
        }

        public void LoadIslandViewAsync()
        {
            if (_islandView != null || _loadingView != null)
            {
                return;
            }

            _loadingView = StartCoroutine(LoadingView());
        }

        public void HideIslandView()
        {
            StopLoadingView();
            if (_islandView != null)
            {
                Destroy(_islandView);
                _islandView = null;
            }
        }

        private IEnumerator LoadingView()
        {
            var request = AssetsManager.LoadAsync<GameObject>(PrefabsPathTranslator.GetIslandBackViewPath(_island.Id));
            if (request != null)
            {
                yield return request;
                _loadingView = null;
                if (_islandView == null)
                {
                    ShowView(request.asset as GameObject);
                }
            }

            _loadingView = null;
        }

        private void ShowView(GameObject prefab)
        {
            if (prefab == null)
            {
                Debug.LogWarningFormat("No background view for island {0}", _island.Id);
                return;
            }

            _islandView = Instantiate(prefab, ViewContainer != null ? ViewContainer : transform, false);
        }

        private void StopLoadingView()
        {
            if (_loadingView != null)
            {
                StopCoroutine(_loadingView);
                _loadingView = null;
            }
        }

        private void OnIslandActivated(object sender, ActivateIslandEventArgs args)
        {
            UpdateStagesView();
            if (_onIslandActivated != null)
            {
                _onIslandActivated(_island, this);
            }
        }

        private void OnDestroy()
        {
            if (_island != null)
            {
                _island.islandActivated -= OnIslandActivated;
            }
        }
    }
}
