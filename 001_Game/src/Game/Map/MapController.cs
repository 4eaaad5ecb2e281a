/*
 * Builds the vertically scrolling world map. It stacks one island prefab per island from y = 20
 * upward and places the camera at the stage or island the player should see. While islands are
 * instantiated, references to the last played stage, the highest activated island and its next
 * stage are gathered into a LastPlayedDefinition, which later decides the camera target.
 * InitMapScroll must run first, because FixedUpdate does nothing until it sets _initialized. After
 * that, each fixed step moves the camera and tracks which island band it is in, through the lower
 * boundaries in _limits. Band changes switch the music, load the island views around the camera
 * and hide those further away. Static fields keep a saved camera position across scene loads, from
 * SaveCameraPosition to the next InitMapScroll.
 */
using Game.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.Map;
using Game.PlayerData;
using Game.Sound;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Map
{
    /// <summary>
    /// Filled while islands are instantiated and read to choose the starting camera target.
    /// </summary>
    public class LastPlayedDefinition
    {
        public Stage LastPlayedStage;

        public GameObject LastStageGo;

        public GameObject LastPlayedStageGo;

        public IslandController LastActiveIsland;

        public IslandController LastPlayedIsland;

        public IslandController LastIsland;

        /// <summary>
        /// Highest island number among activated islands seen so far, used to keep LastActiveIsland
        /// on the topmost activated island.
        /// </summary>
        public int MaxNumber;
    }
    public class MapController : MonoBehaviour
    {
        public Transform Cam;

        private bool _initialized;

        /// <summary>
        /// Index into _limits of the band the camera is in. It starts at -1, so the first check
        /// always counts as a change and starts music. Band index i is looked up as island number i
        /// + 1 throughout.
        /// </summary>
        private int _currentLimit = -1;

        private bool _firstMusicSinceSceneLoad = true;

        private bool _wasPlayingUpper;

        private bool _wasPlayingLower;

        /// <summary>
        /// Static, so the saved position outlives this component across scene reloads until
        /// InitMapScroll consumes it.
        /// </summary>
        private static Vector3 _preGameCameraPos = Vector3.zero;

        private static int _preGameIslandNumber = 0;

        private static bool _hasSavedCameraPos = false;

        private MapCameraController _mapCameraController;

        private LastPlayedDefinition _playedDefinition;

        private Dictionary<int, IslandController> _islandsByNumber;

        /// <summary>
        /// One entry per created island: that island's lower y boundary, computed as its center
        /// position minus half its map height.
        /// </summary>
        private List<float> _limits;

        public bool IsMovingAutomatically => _mapCameraController.IsMovingAutomatically;

        public bool IsDragging => _mapCameraController.IsDragging;

        private MapFacade MapFacade => AbstractFacade<MapFacade>.Instance;

        private void Awake()
        {
            // Registers itself with the main game state, so other code can reach the map through
            // it.
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().MapController = this;
        }

        public void InitMapScroll(ChallengeResult lastChallengeResult, bool autoResetZoom = false)
        {
            _playedDefinition = new LastPlayedDefinition();
            _mapCameraController = Cam.GetComponent<MapCameraController>();
            _mapCameraController.Init(autoResetZoom, Vector2.zero, new Vector2(-4f, 4f), new Vector2(-4f, 4f));
            _islandsByNumber = new Dictionary<int, IslandController>();
            // A last played stage exists only for stage or replay-stage challenge results. For
            // other results it stays null and CreateIslands chooses a fallback island.
            if (lastChallengeResult.IsStageChallenge())
            {
                _playedDefinition.LastPlayedStage = ((StageChallengeDefinition)lastChallengeResult.ChallengeDefinition).StageData;
            }
            else if (lastChallengeResult.IsReplayStageChallenge())
            {
                _playedDefinition.LastPlayedStage = ((ReplayStageChallengeDefinition)lastChallengeResult.ChallengeDefinition).StageData;
            }
            CreateIslands((_playedDefinition.LastPlayedStage != null) ? _playedDefinition.LastPlayedStage.Island : null);
            CheckLastUnlockedStages();
            UpdateIslandStagesViews();
            bool isRandomChallenge = lastChallengeResult.IsRandomChallenge();
            bool hasNotDoneModel = lastChallengeResult.HasNotDoneModel();
            // The saved pre-game camera position is used only after a random challenge or a result
            // with an unfinished model, and only if one was saved. Clearing the flag makes each
            // saved position usable once.
            InitMapPosition((isRandomChallenge || hasNotDoneModel) && _hasSavedCameraPos);
            _hasSavedCameraPos = false;
            _initialized = true;
        }

        /// <summary>
        /// After a completed stage, flags unlocked stages on unfinished islands that are still in
        /// the Unknown state and not yet animated, so AnimateActivatedStages can play their unlock
        /// animation later.
        /// </summary>
        private void CheckLastUnlockedStages()
        {
            if (_playedDefinition.LastPlayedStage != null && _playedDefinition.LastPlayedStage.State == StageState.Completed)
            {
                foreach (IslandController islandController in _islandsByNumber.Values)
                {
                    Island island = MapFacade.GetIsland(islandController.IslandNumber);
                    if (!island.IsCompleted)
                    {
                        IEnumerable<Stage> stagesToActivate = island.Stages.Where((Stage stage) => stage.State == StageState.Unknown && !stage.AnimateActivatedDone);
                        foreach (Stage stage in stagesToActivate)
                        {
                            if (!stage.IsLocked)
                            {
                                stage.AnimateActivated = true;
                            }
                        }
                    }
                }
            }
        }

        private void UpdateIslandStagesViews()
        {
            foreach (IslandController islandController in _islandsByNumber.Values)
            {
                if (islandController.IsActivated)
                {
                    islandController.UpdateStagesView();
                }
            }
        }

        public void AnimateActivatedStages()
        {
            foreach (IslandController islandController in _islandsByNumber.Values)
            {
                if (islandController.IsActivated)
                {
                    islandController.AnimateActivatedStages();
                }
            }
        }

        public void AnimateCompletedStages()
        {
            foreach (IslandController islandController in _islandsByNumber.Values)
            {
                if (islandController.IsActivated)
                {
                    islandController.AnimateCompletedStages();
                }
            }
        }

        /// <summary>
        /// Places islands bottom to top. For example, heights 10 and 12 give a first island at 20
        /// with limit 15 (20 − 10/2), a second at 30 with limit 24 (30 − 12/2), and the coming-soon
        /// hint at 42. The division is integer, so a height of 11 subtracts 5.
        /// </summary>
        private void CreateIslands(Island lastIslandPlayed)
        {
            IEnumerable<Island> islands = MapFacade.GetIslands();
            Island lastActivatedIsland = null;
            _limits = new List<float>();
            int position = 20;
            foreach (Island island in islands)
            {
                Transform islandTransform = InstantiateIsland(island, position);
                if (islandTransform != null)
                {
                    int limit = (position == 0) ? (-1000) : (position - _islandsByNumber[island.Number].MapHeight / 2);
                    _limits.Add(limit);
                    position += _islandsByNumber[island.Number].MapHeight;
                    // Ends up as the last island actually created, which UpdateScrollState uses
                    // for the top scroll limit.
                    _playedDefinition.LastIsland = islandTransform.GetComponent<IslandController>();
                    if (island.IsActivated)
                    {
                        lastActivatedIsland = island;
                    }
                }
            }
            // With no last played stage, the island saved before a game is used if it still
            // exists; otherwise the highest activated island is used.
            if (lastIslandPlayed == null)
            {
                if (_preGameIslandNumber != 0 && _islandsByNumber.ContainsKey(_preGameIslandNumber))
                {
                    lastIslandPlayed = _islandsByNumber[_preGameIslandNumber].Island;
                }
                else
                {
                    lastIslandPlayed = lastActivatedIsland;
                }
            }
            // The focus island loads at once and its two neighbours asynchronously, so nearby
            // scrolling finds them ready.
            LoadIslandView(lastIslandPlayed);
            if (_islandsByNumber.ContainsKey(lastIslandPlayed.Number + 1))
            {
                LoadIslandViewAsync(_islandsByNumber[lastIslandPlayed.Number + 1].Island);
            }
            if (_islandsByNumber.ContainsKey(lastIslandPlayed.Number - 1))
            {
                LoadIslandViewAsync(_islandsByNumber[lastIslandPlayed.Number - 1].Island);
            }
            CreateComingSoonHint(position);
        }

        private void CreateComingSoonHint(int lastIslandPos)
        {
            GameObject comingSoon = UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Maps/map_coming_soon"), base.transform);
            comingSoon.transform.localPosition = Vector3.up * lastIslandPos;
        }

        /// <summary>
        /// Passed to each IslandController as its activation callback. It moves the camera target
        /// to the newly activated island's next stage and recomputes the scroll limits.
        /// </summary>
        private void OnIslandActivate(Island island, IslandController controller)
        {
            SessionFlags.SetFlag("unlockedIsland", true);
            _playedDefinition.LastActiveIsland = controller;
            int lastStageNumber = GetLastStageNumber(island);
            // Stage numbers are 1-based indexes into stagesPositions. A number past the array
            // leaves the previous marker in place.
            if (lastStageNumber <= controller.stagesPositions.Length)
            {
                _playedDefinition.LastStageGo = controller.stagesPositions[lastStageNumber - 1].gameObject;
            }
            UpdateScrollState();
        }

        private void LoadIslandViewAsync(Island island)
        {
            if (island != null)
            {
                _islandsByNumber[island.Number].LoadIslandViewAsync();
            }
        }
        private void LoadIslandView(Island island)
        {
            if (island != null)
            {
                _islandsByNumber[island.Number].LoadIslandView();
            }
        }

        private void HideIslandView(Island island)
        {
            if (island != null)
            {
                _islandsByNumber[island.Number].HideIslandView();
            }
        }

        private Transform InstantiateIsland(Island island, int position)
        {
            // A missing prefab logs an error and returns null. That island then gets no
            // controller, no dictionary entry and no limit.
            GameObject prefab = AssetsManager.LoadPrefab(PrefabsPathTranslator.GetIslandViewPath(island.Id));
            if (prefab != null)
            {
                GameObject islandObject = UnityEngine.Object.Instantiate(prefab, base.transform);
                IslandController controller = islandObject.GetComponent<IslandController>();
                controller.Initialize(island, position, OnIslandActivate);
                _islandsByNumber.Add(island.Number, controller);
                Stage stage = _playedDefinition.LastPlayedStage;
                if (stage != null && island.Id == _playedDefinition.LastPlayedStage.Island.Id)
                {
                    _playedDefinition.LastPlayedIsland = controller;
                    if (stage.Number <= controller.stagesPositions.Length)
                    {
                        _playedDefinition.LastPlayedStageGo = controller.stagesPositions[stage.Number - 1].gameObject;
                    }
                }
                // Islands arrive in GetIslands order, so this keeps the highest-numbered activated
                // island and its next stage as the default target.
                if (island.IsActivated && ((_playedDefinition.LastActiveIsland == null) || (_playedDefinition.MaxNumber < island.Number)))
                {
                    int lastStageNumber = GetLastStageNumber(island);
                    if (lastStageNumber <= controller.stagesPositions.Length)
                    {
                        _playedDefinition.LastStageGo = controller.stagesPositions[lastStageNumber - 1].gameObject;
                    }
                    _playedDefinition.LastActiveIsland = controller;
                    _playedDefinition.MaxNumber = island.Number;
                }
                return islandObject.transform;
            }
            Debug.LogErrorFormat("Prafab map_{0} not found for island {1}", island.Number, island.Id);
            return null;
        }

        private void InitMapPosition(bool forceCameraPositionY)
        {
            // Without any activated island the camera is neither limited nor positioned.
            if (!(_playedDefinition.LastActiveIsland == null))
            {
                UpdateScrollState();
                _mapCameraController.SetCameraPosition(forceCameraPositionY ? _preGameCameraPos : GetStageCameraPosition());
                CheckCurrentIsland();
            }
        }

        private void UpdateScrollState()
        {
            int screenHeightUnits = 8;
            // Top edge of the last island minus 8 screen units. For a last island at 30 with
            // height 12: 6 + 30 − 8 = 28.
            float topLimit = _playedDefinition.LastIsland.MapHeight / 2 + _playedDefinition.LastIsland.position - screenHeightUnits;
            _mapCameraController.UpdateLimits(topLimit);
            _mapCameraController.SetEnabled(true);
        }

        /// <summary>
        /// The hard check scans every band and keeps the highest one whose limit is below the
        /// camera. With limits [15, 24] and y = 26 it gives 1. The soft check, run each
        /// FixedUpdate, moves at most one band per call.
        /// </summary>
        private void CheckCurrentIsland(bool hardCheck = true)
        {
            int previousLimit = _currentLimit;
            if (hardCheck)
            {
                _currentLimit = 0;
                for (int i = 0; i < _limits.Count; i++)
                {
                    if (_mapCameraController.Position.y > _limits[i])
                    {
                        _currentLimit = i;
                    }
                }
            }
            else
            {
                if (_currentLimit > 0 && _mapCameraController.Position.y < _limits[_currentLimit])
                {
                    _currentLimit--;
                }
                else if (_currentLimit < _limits.Count - 1 && _mapCameraController.Position.y > _limits[_currentLimit + 1])
                {
                    _currentLimit++;
                }
            }
            PlayJustOneMusic(previousLimit);
            // Moving down loads the island just below and hides the one two above the current
            // band's island. Moving up does the mirror: from band 1 to 2 it loads island 4 and
            // hides island 1.
            if (previousLimit > _currentLimit)
            {
                if (_islandsByNumber.ContainsKey(_currentLimit))
                {
                    LoadIslandViewAsync(_islandsByNumber[_currentLimit].Island);
                }
                if (_islandsByNumber.ContainsKey(_currentLimit + 3))
                {
                    HideIslandView(_islandsByNumber[_currentLimit + 3].Island);
                }
            }
            else if (previousLimit < _currentLimit)
            {
                if (_islandsByNumber.ContainsKey(_currentLimit + 2))
                {
                    LoadIslandViewAsync(_islandsByNumber[_currentLimit + 2].Island);
                }
                if (_islandsByNumber.ContainsKey(_currentLimit - 1))
                {
                    HideIslandView(_islandsByNumber[_currentLimit - 1].Island);
                }
            }
        }

        /// <summary>
        /// Plays the current band's island music and, within 2 units of a band boundary, the
        /// neighbouring island's music as well. It starts or stops neighbours as the camera enters
        /// or leaves those 2-unit zones. With no band above, the upper distance is 1000, so the
        /// camera never counts as near it.
        /// </summary>
        private void PlayAllMusicsAtTheSameTime(int prevCurrLimit)
        {
            float distanceToUpper = (_currentLimit < _limits.Count - 1) ? Math.Abs(_mapCameraController.Position.y - _limits[_currentLimit + 1]) : 1000f;
            float distanceToLower = Math.Abs(_mapCameraController.Position.y - _limits[_currentLimit]);
            bool nearLower = distanceToLower < 2f;
            bool nearUpper = distanceToUpper < 2f;
            bool fade = !nearLower && !nearUpper;
            string islandId;
            if (prevCurrLimit != _currentLimit)
            {
                islandId = _islandsByNumber[_currentLimit + 1].IslandId;
                MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>($"{"AudioClips/Music/"}{islandId}"), fade, 1f, true, 2f);
                if (nearLower)
                {
                    islandId = _islandsByNumber[_currentLimit].IslandId;
                    MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>($"{"AudioClips/Music/"}{"island"}{_currentLimit}"), false, 1f, true, 2f);
                }
                if (nearUpper)
                {
                    islandId = _islandsByNumber[_currentLimit + 2].IslandId;
                    MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>($"{"AudioClips/Music/"}{islandId}"), false, 1f, true, 2f);
                }
                _wasPlayingLower = nearLower;
                _wasPlayingUpper = nearUpper;
            }
            else
            {
                if (_wasPlayingLower && !nearLower)
                {
                    islandId = _islandsByNumber[_currentLimit].IslandId;
                    MonoBehaviourSingleton<MusicManager>.Instance.StopMusic($"{islandId}", 2f);
                }
                if (!_wasPlayingLower && nearLower)
                {
                    islandId = _islandsByNumber[_currentLimit].IslandId;
                    MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>($"{"AudioClips/Music/"}{islandId}"), false, 1f, true, 2f);
                    _wasPlayingLower = true;
                }
                if (_wasPlayingUpper && !nearUpper)
                {
                    islandId = _islandsByNumber[_currentLimit + 2].IslandId;
                    MonoBehaviourSingleton<MusicManager>.Instance.StopMusic($"{islandId}", 2f);
                }
                if (!_wasPlayingUpper && nearUpper && _islandsByNumber.ContainsKey(_currentLimit + 2) && _islandsByNumber[_currentLimit + 2].IsActivated)
                {
                    islandId = _islandsByNumber[_currentLimit + 2].IslandId;
                    MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>($"{"AudioClips/Music/"}{islandId}"), false, 1f, true, 2f);
                    _wasPlayingUpper = true;
                }
            }
        }

        /// <summary>
        /// Plays the current island's clip only when the band has changed and that island exists.
        /// The first call in this instance passes false and 2 for the last two arguments; later
        /// calls pass true and 4.
        /// </summary>
        private void PlayJustOneMusic(int prevCurrLimit)
        {
            if (prevCurrLimit != _currentLimit && _islandsByNumber.ContainsKey(_currentLimit + 1))
            {
                string islandId = _islandsByNumber[_currentLimit + 1].IslandId;
                MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>($"{"AudioClips/Music/"}{islandId}"), true, 1f, !_firstMusicSinceSceneLoad, _firstMusicSinceSceneLoad ? 2 : 4);
                _firstMusicSinceSceneLoad = false;
            }
        }

        /// <summary>
        /// The last played stage marker is used only when a next-stage marker also exists. Without
        /// one, the whole last played island, or else the last active island, is the target. X is
        /// forced to 0 and Y is clamped to [0, TopLimit]: a target at y 35 with TopLimit 28 gives
        /// 28.
        /// </summary>
        private Vector3 GetStageCameraPosition()
        {
            GameObject target;
            if (_playedDefinition.LastStageGo != null)
            {
                target = (_playedDefinition.LastPlayedStageGo != null) ? _playedDefinition.LastPlayedStageGo : _playedDefinition.LastStageGo;
            }
            else
            {
                target = ((_playedDefinition.LastPlayedIsland != null) ? _playedDefinition.LastPlayedIsland : _playedDefinition.LastActiveIsland).gameObject;
            }
            float minY = 0f;
            int x = 0;
            float y = Math.Max(minY, Math.Min(_mapCameraController.TopLimit, target.transform.position.y));
            return new Vector3(x, y, _mapCameraController.Position.z);
        }

        /// <summary>
        /// Returns the first unlocked stage that is not completed. If stages 1–2 are complete and 3
        /// is unlocked, it returns 3. If every unlocked stage is complete, it returns the last
        /// unlocked one, and 1 if none is unlocked.
        /// </summary>
        private int GetLastStageNumber(Island island)
        {
            int result = 1;
            foreach (Stage stage in island.Stages)
            {
                if (!stage.IsLocked)
                {
                    result = stage.Number;
                    if (stage.State != StageState.Completed)
                    {
                        return stage.Number;
                    }
                }
            }
            return result;
        }

        public void ScrollToStage(int islandNumber, int stageNumber, float duration, bool forceXToZero)
        {
            // An unknown island number or an out-of-range stage number is ignored. The hard check
            // runs on the camera's current position, and FixedUpdate's soft checks follow the
            // scroll afterwards.
            if (_islandsByNumber.ContainsKey(islandNumber))
            {
                IslandController islandController = _islandsByNumber[islandNumber];
                if (stageNumber <= islandController.stagesPositions.Length)
                {
                    float y = islandController.stagesPositions[stageNumber - 1].position.y;
                    _mapCameraController.ScrollTo(y, null, duration, forceXToZero, 0f);
                    CheckCurrentIsland();
                }
            }
        }

        public void ZoomTo(float targetZoomRatio, float duration)
        {
            _mapCameraController.ZoomTo(targetZoomRatio, duration);
        }

        public void SetMapPosition(float posX, float posY)
        {
            _mapCameraController.SetCameraPosition(new Vector3(posX, posY, _mapCameraController.Position.z));
        }

        private void FixedUpdate()
        {
            // Before InitMapScroll the camera controller and limits do not exist yet, so nothing
            // runs.
            if (_initialized)
            {
                _mapCameraController.CameraUpdate();
                CheckCurrentIsland(false);
            }
        }

        public void SaveCameraPosition()
        {
            _hasSavedCameraPos = true;
            _preGameCameraPos = _mapCameraController.Position;
            // Stores the band as an island number (band + 1), matching the key CreateIslands looks
            // up on the next load.
            _preGameIslandNumber = _currentLimit + 1;
        }

        public StageController GetLastStageControllerToPlay()
        {
            // Requires an activated island to have been found. The stage controller id takes the
            // form "island{N}-stage{M}", for example "island2-stage5".
            Island island = MapFacade.GetIsland(_playedDefinition.LastActiveIsland.IslandNumber);
            int lastStageNumber = GetLastStageNumber(island);
            return _islandsByNumber[island.Number].GetStageController($"island{island.Number}-stage{lastStageNumber}");
        }
    }
}
