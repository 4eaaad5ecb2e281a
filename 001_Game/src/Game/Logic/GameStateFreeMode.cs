/*
 * Runs the free-build editor as a game state. Entering loads the "FreeMode" scene additively, and
 * the first update builds the level container and its FreeVoxelConstructor. Later updates drive
 * that constructor: once ReadyToStartPlaying is seen, StartBuilding opens the screen, wires the
 * color and brush menus and runs a pre-edition task. A coroutine waits for that task, starts
 * building and loads the starting model through the parameters' ModelLoader. Saving needs
 * ValidateAndCreateBlueprintIfSuccess to succeed before OnTrySaveModel, because the popup works on
 * the blueprint it stores. Every way out goes through OnBackToMain, which sends the finish metric
 * and returns to the state that opened the editor.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Utils;
using System;
using System.Collections;
using System.Linq;
using Garvotor.Tasks;
using Game.GameData;
using Game.GameData.BlueprintGenerator;
using Game.Logic;
using Game.Logic.FreeMode.Menu;
using Game.Logic.Gameplay;
using Game.UI;
using Game.UI.FreeMode;
using Game.Logic.Gameplay.Constructor;
using Game.Blueprints;
using Game.Utils.FeatureFlag;
using Game.Logic.FreeMode;
using Game.Data.FreeMode;
using Game.Facades;
using Game.PlayerData;
using Game.Metrics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Logic
{
    public class GameStateFreeMode : GameStateLogic, IGameStateParametrizable
    {
        /// <summary>
        /// End reasons passed to SendFinishFreeModeEvent: a new model saved, an existing model
        /// edited, or the editor left without saving.
        /// </summary>
        private const string END_REASON_SAVED = "saved";
        private const string END_REASON_EDITED = "edited";
        private const string END_REASON_CANCELED = "canceled";

        /// <summary>
        /// Created by InitializeEditor on the first update and null before that, which is why
        /// OnUpdateState checks it.
        /// </summary>
        public FreeVoxelConstructor Constructor { get; private set; }
        private FreeModeCheatHelper _freeModeCheatHelper;

        /// <summary>
        /// Written by ValidateAndCreateBlueprintIfSuccess and rewritten by SendFinishFreeModeEvent;
        /// the save and edit callbacks then change its name, id and version in place.
        /// </summary>
        private BlueprintDefinition _currentModelBpDef;

        public CameraController Camera { get; set; }
        private GameObject LevelContainer { get; set; }
        private FreeColorMenu Menu { get; set; }
        private EditionOptions BrushOptions { get; set; }
        private InventoryFacade InventoryFacade => AbstractFacade<InventoryFacade>.Instance;
        private PlayerFacade PlayerFacade => AbstractFacade<PlayerFacade>.Instance;
        private GameStateFreeModeParameters _gameStateParameters;
        private SaveModelPopup _saveModelPopup;

        /// <summary>
        /// Set in StartBuilding: true when the parameters carry a non-empty EditableBlueprintId. It
        /// chooses the edit or save path and skips the cancel explosion.
        /// </summary>
        public bool IsEditingModel;

        public void SetGameStateParameters(IGameStateParameter parameter)
        {
            // The "as" cast leaves the field null when given any other parameter type, and
            // StartBuilding and the save paths read it.
            _gameStateParameters = parameter as GameStateFreeModeParameters;
        }

        protected override void OnEnterState()
        {
            // Loaded additively, so the current scene stays; OnExitState unloads it by the same
            // name.
            SceneManager.LoadScene("FreeMode", LoadSceneMode.Additive);
        }

        protected override void OnUpdateState()
        {
            // Setup runs on the update where stateUpdatesCount equals 1, after the scene load
            // requested in OnEnterState, and frees unused assets before the level prefab is
            // instantiated.
            if (stateUpdatesCount == 1)
            {
                UnityEngine.Debug.Log("FREE MODE State");
                Resources.UnloadUnusedAssets();
                InitializeEditor();
            }

            if (Constructor != null)
            {
                // Once the constructor is playing, each state update is forwarded to it; until
                // then the state only watches for ReadyToStartPlaying.
                if (Constructor.IsPlaying)
                {
                    Constructor.UpdateGame();
                }
                else if (Constructor.ReadyToStartPlaying)
                {
                    // Open popups are closed before StartBuilding replaces the screen.
                    UIManager.Instance.CloseAllPopups();  
                    StartBuilding();
                }
            }
        }

        protected override void OnExitState()
        {    
            // Teardown order is the cheat helper, then the constructor's GameObject, which is
            // LevelContainer itself because the constructor was added to it, then the scene.
            _freeModeCheatHelper.Destroy();
            UnityEngine.Object.Destroy(Constructor.gameObject);
            SceneManager.UnloadSceneAsync("FreeMode");
        }

        private void StartBuilding()
        {
            // The start metric is sent before StartingGame and reads the first-play flag before
            // SendStartFreeModeEvent sets it.
            SendStartFreeModeEvent();
            Constructor.StartingGame();
            _freeModeCheatHelper = new FreeModeCheatHelper(Constructor);
            // Screen buttons map to cancel-and-exit, resetting the preview camera, the bomb and
            // rotating the model about Y.
            var parameters = new FreeModeScreenParameters(OnCancelAndExitGame, OnSetPreviewModelCorrect, OnBomb, OnRotateYAxis);
            UIManager.Instance.ShowScreen("FreeModeScreen", parameters);
            var freeModeScreen = UIManager.Instance.GetActiveScreen<FreeModeScreen>("FreeModeScreen");
            BrushOptions = freeModeScreen.BrushesMenu;
            Menu = freeModeScreen.ColorsMenu;
            // List.Find returns the first rule that is a ColorPaletteFreeModeRule, or null when
            // the list has none, and that value goes straight to the palette setup.
            Menu.SetupColorPalette(_gameStateParameters.Rules.Find(rule => rule is ColorPaletteFreeModeRule) as ColorPaletteFreeModeRule);
            Menu.SelectFirstOrDefault();
            BrushOptions.SelectFirstOrDefault();

            // An empty or null id means a new model; any other id means an existing model is being
            // edited.
            IsEditingModel = !string.IsNullOrEmpty(_gameStateParameters.EditableBlueprintId);
            ExecutePreGameTask();
        }

        private void ExecutePreGameTask()
        {
            // The intro task gets the explosion prefab and LevelContainer as both parent and root;
            // its status is polled by WaitPreEditionEnd rather than awaited here.
            var explosionPrefab = AssetsManager.LoadPrefab("Particles/FXEditorEnterPlatformExplosionFreeMode");
            var task = TaskConfiguredManager.Instance.Execute("FreeModePreChallenge", new { prefExplosion = explosionPrefab, parent = LevelContainer.transform, root = LevelContainer });
            GameInstances.coroutineRunner.StartCoroutine(WaitPreEditionEnd(task));
        }

        private IEnumerator WaitPreEditionEnd(TaskStatus status)
        {
            // The first yield always skips one frame before Completed is checked, then the loop
            // polls once per frame.
            yield return null;
            while (!status.Completed)
            {
                yield return null;
            }
            Debug.Log("PreEdition completed");
            // After the intro, building starts, the level animator's root motion is turned on and
            // the model load begins; the load runs whether or not an id was given, and the id is
            // only used in the error log.
            Constructor.StartBuilding();
            LevelContainer.GetComponent<Animator>().applyRootMotion = true;
            GameInstances.coroutineRunner.StartCoroutine(LoadEditableModel(_gameStateParameters.EditableBlueprintId));
        }

        private IEnumerator LoadEditableModel(string blueprintId)
        {
            // The coroutine yields on the loader's AsyncResult and reads Success once it resumes;
            // on failure the constructor keeps whatever it had and only an error is logged.
            AsyncResult<BlueprintDefinition> modelLoad = _gameStateParameters.ModelLoader.Execute();
            yield return modelLoad;
            if (modelLoad.Success)
            {
                Constructor.LoadModel(modelLoad.Data);
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("Couln't load blueprint id: [{0}]", blueprintId);
            }
        }

        private void InitializeEditor()
        {
            // The constructor is added as a component of the instantiated empty-level prefab and
            // initialized with that same object.
            LevelContainer = UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/EmptyLevel"));
            Constructor = LevelContainer.AddComponent<FreeVoxelConstructor>();
            Constructor.Initialize(LevelContainer);
        }

        public bool ValidateAndCreateBlueprintIfSuccess()
        {
            // The model is checked against the mode's rules; the result carries either a blueprint
            // or an error id and message.
            GeneratedBlueprint generatedBlueprint = Constructor.ValidateModel(_gameStateParameters.Rules);
            if (generatedBlueprint.Success())
            {
                _currentModelBpDef = generatedBlueprint.BpDef;

                if (IsEditingModel)
                {
                    // When editing, the generated id is replaced with the existing one so the
                    // saved blueprint keeps the edited model's identity.
                    _currentModelBpDef.Id = _gameStateParameters.EditableBlueprintId;
                }

                return true;
            }
            // On failure the player sees only the message, and the metric records the error id.
            ShowModelNotValidated(generatedBlueprint.ErrorId, generatedBlueprint.ErrorMsg);
            return false;
        }
        private void ShowModelNotValidated(string errorId, string errorMsg)
        {
            // Shows the validation message in a fixed-text popup titled "ERROR"; the null argument
            // is passed as given.
            MessagePopup.ShowFixedText("ERROR", errorMsg, null);
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_FREEMODE_CANT_SAVE, MetricsDataGenerator.DataForCantSaveFreeMode(errorId));
        }

        /// <summary>
        /// Expects ValidateAndCreateBlueprintIfSuccess to have succeeded, since the popup gets
        /// _currentModelBpDef. A CANCEL_POPUP result calls saveCanceled and leaves the player in
        /// the editor; any other result returns with a FreeModeResult built from the popup's
        /// blueprint and the edited or saved end reason.
        /// </summary>
        public void OnTrySaveModel(Action saveCanceled)
        {
            var parameters = new SaveModelPopupParameters
            {
                BpDef = _currentModelBpDef,
                isEditing = IsEditingModel,
            };

            if (IsEditingModel)
            {
                // The popup's save action is bound by mode: OnEditModel updates the existing
                // model, OnSaveModel creates a new one.
                parameters.OnSaveModel = OnEditModel;
            }
            else
            {
                parameters.OnSaveModel = OnSaveModel;
            }
            _saveModelPopup = UIManager.Instance.ShowPopup("SaveModelPopup", parameters,
                                                            (popup, res) => {
                                                            if (res == UIPopupResult.CANCEL_POPUP)
                                                                {
                                                                    saveCanceled();
                                                                }
                                                                else 
                                                                {
                                                                    OnBackToMain(GetGameStateMainParameters(parameters), IsEditingModel ? END_REASON_EDITED : END_REASON_SAVED);
                                                                }
                                                            }, UIPopupShowMode.TRANSITION) as SaveModelPopup;
        }

        /// <summary>
        /// Only the FreeModeResult, made of the blueprint's id and version, is filled; the other
        /// two arguments are null.
        /// </summary>
        private GameStateMainParameters GetGameStateMainParameters(SaveModelPopupParameters parameters) {
            return new GameStateMainParameters(null, new FreeModeResult(parameters.BpDef.Id, parameters.BpDef.Version), null);
        }

        /// <summary>
        /// The id is cleared before the request so a new model is created; OnSaveSuccess writes
        /// back the id returned, and no failure callback is given.
        /// </summary>
        private void OnSaveModel(string displayName, bool shared)
        {
            _currentModelBpDef.DisplayName = displayName;
            _currentModelBpDef.Id = string.Empty;
            Constructor.FreeModeData.HasShared(shared);
            GameInstances.commandsManager.SaveNewUserModel(_currentModelBpDef, OnSaveSuccess, null);
        }

        /// <summary>
        /// On success the new id goes on the blueprint, the model is added to the inventory with a
        /// count of 1, the popup stores its texture under that id and the blueprint is saved
        /// locally.
        /// </summary>
        private void OnSaveSuccess(string modelId)
        {
            _currentModelBpDef.Id = modelId;
            InventoryFacade.AddItem(new PersonalInventoryItem(modelId, _currentModelBpDef.Version, _currentModelBpDef.DisplayName, 1), true);
            _saveModelPopup.SaveModelTexture(modelId);
            BlueprintsManager.Instance.SaveBlueprint(_currentModelBpDef);
        }

        /// <summary>
        /// The name and id are taken from the parameters so the request updates the existing model;
        /// only the shared flag comes from the popup.
        /// </summary>
        private void OnEditModel(string displayName, bool shared)
        {
            _currentModelBpDef.DisplayName = _gameStateParameters.EditableBlueprintDisplayName;
            _currentModelBpDef.Id = _gameStateParameters.EditableBlueprintId;
            Constructor.FreeModeData.HasShared(shared);
            GameInstances.commandsManager.EditUserModel(_currentModelBpDef, null, OnEditSuccess, null);  
        }

        /// <summary>
        /// Cached textures are cleared before the new one is saved. Convert.ToInt32 turns the
        /// returned version string into the blueprint's version, e.g. "4" gives 4, and throws on
        /// non-numeric text. The model is then moved to the front of the inventory.
        /// </summary>
        private void OnEditSuccess(string modelVersion)
        {
            BlueprintsManager.Instance.ClearTextureMemoryCache();
            _currentModelBpDef.Version = Convert.ToInt32(modelVersion);
            InventoryFacade.MoveItemAsFirst(_currentModelBpDef.Id);
            _saveModelPopup.SaveModelTexture(_currentModelBpDef.Id);
            BlueprintsManager.Instance.SaveBlueprint(_currentModelBpDef);
        }

        private void OnSetPreviewModelCorrect()
        {
            // The free-mode facade's camera is reset first, then Camera pans back to its origin
            // with an argument of 2; Camera is set from outside this class.
            AbstractFacade<FreeModeFacade>.Instance.Camera().CameraPositionReset();
            Camera.PanController.AnimateBackToOrigin(2f);
        }

        private void OnBomb()
        {
            Constructor.OnBombPressed();
        }

        private void OnRotateYAxis()
        {
            Constructor.RotateModel();
        }

        private void OnCancelAndExitGame()
        {
            // Runs on the singleton CoroutineRunner, so the exit sequence can wait in real frames.
            MonoBehaviourSingleton<CoroutineRunner>.Instance.StartCoroutine(MakeModelExplodeAndExitGame());
        }

        private IEnumerator MakeModelExplodeAndExitGame()
        {
            // Input is off while the model explodes. When editing, the explosion and the
            // one-second wait are skipped, so input returns on the same frame.
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new { enabled = false });
            if (!IsEditingModel)
            {
                Constructor.CancelAndExitGame();
                yield return new UnityEngine.WaitForSeconds(1f);
            }
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new { enabled = true });
            // Null parameters are passed, so the previous state gets no result on cancel.
            OnBackToMain(null, END_REASON_CANCELED);
        }

        private void OnBackToMain(IGameStateParameter parameters, string endReason)
        {
            // The finish metric is sent before the switch, while the constructor still exists.
            SendFinishFreeModeEvent(endReason);
            // Always returns to FromState from the parameters, using the loader transition.
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(_gameStateParameters.FromState, parameters);
        }

        public void IncrementFrontViewClicks()
        {
            // Counts front-view clicks in the constructor's free-mode data; that data is passed to
            // the finish metric.
            Constructor.FreeModeData.IncrementFrontViewClicks();
        }

        private void SendFinishFreeModeEvent(string endReason)
        {
            // The model is validated again at exit. If it fails, no finish metric is sent; if it
            // passes, _currentModelBpDef is replaced by the fresh blueprint before difficulty is
            // computed.
            GeneratedBlueprint generatedBlueprint = Constructor.ValidateModel(_gameStateParameters.Rules);
            if (! generatedBlueprint.Success()) {
                return;
            }
            
            _currentModelBpDef = generatedBlueprint.BpDef;
            // Difficulty is computed from the blueprint's voxel list and palette and sent with the
            // end reason, the free-mode data and the camera.
            var difficulty = BlueprintDifficultyCalculator.GetDifficulty(_currentModelBpDef.VoxelsDef.ToList(), _currentModelBpDef.Palette);
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_FREEMODE_FINISH, MetricsDataGenerator.DataForFinishFreeMode(endReason, _currentModelBpDef, difficulty, Constructor.FreeModeData, Camera));
        }

        private void SendStartFreeModeEvent()
        {
            // The first-time flag is the negation of HasEverPlayedFreeMode read before it is
            // updated below.
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_FREEMODE_START, 
                MetricsDataGenerator.DataForStartFreeMode(!PlayerFacade.GetStats().HasEverPlayedFreeMode, _gameStateParameters.OpenedFrom));

            // On a first visit the flag is set locally and the first access is registered with the
            // server, with no callbacks; later visits skip this.
            if (!PlayerFacade.GetStats().HasEverPlayedFreeMode)
            {
                PlayerFacade.GetStats().HasEverPlayedFreeMode = true;
                GameInstances.commandsManager.RegisterFreeModeFirstAccess(null, null);
            }
        }
    }
}
