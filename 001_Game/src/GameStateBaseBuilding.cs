/*
 * Runs the base-building state. On its first update it loads the BaseBuildingMap scene additively,
 * and once loading ends it sends a navigation metric, shows the main screen and wires the map's
 * tap handlers. Placing a model needs both an item id and a map spot; these can arrive in either
 * order, from the inventory or a preview popup and from map taps, and whichever comes second
 * triggers placement. Post-challenge and free-mode reward animations start from the parameters
 * handed to the state. Level and free-mode requests are passed to the navigation and free-mode
 * services, with this state as the one to return to.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.Appboy.Model;
using Game.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.FreeMode;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.Map;
using Game.Metrics;
using Game.PlayerData;
using Game.Sound;
using Game.UI;
using Game.Utils;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateBaseBuilding : GameStateLogic, IGameStateParametrizable, IMainScreenActions
{
    /// <summary>
    /// Seconds after a collect tap during which map taps do not open the inventory.
    /// </summary>
    private const float COLLECT_TAP_COOLDOWN_TIME = 1.5f;
    /// <summary>
    /// Half of the pending placement pair with _spotControllerToPlace; both are cleared together
    /// after placing or cancelling.
    /// </summary>
    private string _itemToPlace;
    private BaseSpotController _spotControllerToPlace;
    private PostGameplayAnimationService _animationsService;
    private GameStateMainParameters _gameStateParameters;
    private MainStateHelper _cheatHelper;
    private float _lastCollectTime;
    private readonly ChallengeNavigationService _challengeNavigationService = new ChallengeNavigationService();
    private readonly FreeModeService _freeModeService = new FreeModeService();

    public BaseBuildingMapController MapController { get; set; }

    public bool PostChallengeActionsFinished { get { return _animationsService.PostChallengeActionsFinished; } }
    public bool PostChallengeActionsStarted { get { return _animationsService.PostChallengeActionsStarted; } }

    private UIManager UIManager { get { return MonoBehaviourSingleton<UIManager>.Instance; } }
    private GameLogic GameLogic { get { return MonoBehaviourSingleton<GameLogic>.Instance; } }
    private InventoryFacade InventoryFacade { get { return InventoryFacade.Instance; } }

    public void SetGameStateParameters(IGameStateParameter parameter)
    {
        // The as cast leaves the field null for any other parameter type, and every reader checks
        // for null before using it.
        _gameStateParameters = parameter as GameStateMainParameters;
    }

    protected override void OnEnterState()
    {
        base.OnEnterState();
        _animationsService = new PostGameplayAnimationService();
        _cheatHelper = new MainStateHelper();
        MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "desert")), true);
    }

    protected override void OnUpdateState()
    {
        // Runs only on the update where stateUpdatesCount is 1, so the scene load starts once per
        // entry into the state.
        if (stateUpdatesCount == 1)
        {
            AsyncOperation async = SceneManager.LoadSceneAsync("BaseBuildingMap", LoadSceneMode.Additive);
            GameInstances.coroutineRunner.StartCoroutine(WaitAndShowScreen(async));
            MonoBehaviourSingleton<AppboyManager>.Instance.RefreshNewsfeeds();
        }
    }

    /// <summary>
    /// Polls once per frame until the additive load reports done. MapCreated uses MapController, so
    /// it must be assigned by the time the scene has loaded.
    /// </summary>
    private IEnumerator WaitAndShowScreen(AsyncOperation operation)
    {
        while (!operation.isDone)
        {
            yield return null;
        }

        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_BASE);
        ShowMainScreen();
        MapCreated();
    }

    /// <summary>
    /// Order matters: tap handlers are registered first, then free-mode rewards animate, then
    /// post-challenge animations run, with an empty result when none was passed. Only after that
    /// does a pending model id start spot selection.
    /// </summary>
    private void MapCreated()
    {
        MapController.InitMapScroll(OnMapTap, OnTryCollectSpot, false);
        ExecutePostFreemodeAnimations();
        ChallengeResult challengeResult = HasChallengeResult() ? _gameStateParameters.ChallengeResult : EmptyChallengeResult.Create(null);
        string modelToPlaceId = _gameStateParameters != null ? _gameStateParameters.ModelToPlaceId : null;
        ExecutePostChallengeAnimations(challengeResult, modelToPlaceId);

        if (modelToPlaceId != null)
            OnItemSelectedForPlace(modelToPlaceId);
    }

    private void ExecutePostChallengeAnimations(ChallengeResult result, string modelToPlaceId)
    {
        _animationsService.ExecutePostChallengeAnimations(result, OnFinishPostChallengeAnimations, modelToPlaceId, "BaseRandomRewardAnimation");
    }

    private void OnFinishPostChallengeAnimations()
    {
    }

    private void ExecutePostFreemodeAnimations()
    {
        if (!HasFreeModeResult())
            return;

        // The free-mode reward animation plays only while that model is not already placed as a
        // personal item.
        if (!InventoryFacade.Instance.IsPersonalItemPlaced(_gameStateParameters.FreeModeResult.BlueprintId))
        {
            _animationsService.ExecuteFreeModeRewardAnimation(_gameStateParameters.FreeModeResult, "BaseFreeModeRewardAnimation");
        }
    }

    private bool HasFreeModeResult()
    {
        return _gameStateParameters != null && _gameStateParameters.FreeModeResult != null;
    }

    private bool HasChallengeResult()
    {
        return (_gameStateParameters != null && _gameStateParameters.ChallengeResult != null);
    }

    private void ShowMainScreen()
    {
        MainScreenParameters parameters = new MainScreenParameters(this);
        MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("MainScreen", parameters);
    }

    protected override void OnExitState()
    {
        _cheatHelper.Destroy();
        SceneManager.UnloadSceneAsync("BaseBuildingMap");
    }
        
    private void OnTryCollectSpot(BaseSpotController spotController)
    {
        // Only records the tap time; IsCollecting compares against it.
        _lastCollectTime = Time.fixedTime;
    }

    /// <summary>
    /// With no item chosen, a tap opens the inventory to pick one; with an item chosen, a tap on a
    /// spot places it at once. A tap with no spot while an item is chosen does nothing.
    /// </summary>
    private void OnMapTap(BaseSpotController spotController)
    {
        _spotControllerToPlace = spotController;

        if(_itemToPlace == null)
        {
            TryOpenInventoryForItemSelection();
        }
        else if(_spotControllerToPlace != null)
        {
            PlaceItem();
        }
    }

    public bool IsCollecting {
        // Both stamps use fixedTime. Example: after a collect at 10.0 s, a tap at 11.0 s counts as
        // collecting (1.0 < 1.5), and one at 11.6 s does not.
        get { return Time.fixedTime - _lastCollectTime < COLLECT_TAP_COOLDOWN_TIME; }
    }

    private void TryOpenInventoryForItemSelection()
    {
        if (IsCollecting) return;
        // An empty inventory shows a popup instead; its right button asks the visible MainScreen
        // to play a random level.
        if (InventoryFacade.Instance.GetInventoryItemsQuantity() == 0)
        {
            ConfirmationPopup.ShowTextButtonsChanged("OUCH","NO_MODELS","TID_popup_freemode_button","TID_later", (popup, result) => { if(result == UIPopupResult.RIGHT) ((MainScreen)UIManager.Instance.GetVisibleScreen()).PlayRandom(); });
        }
        else
        {
            OpenInventory(InventorySubScreen.SelectionState.LOCATE);
        }
    }

    /// <summary>
    /// Looks the inventory item up by the stored model id, puts it on the stored spot, then clears
    /// both and leaves selection mode. Both fields must be set when this runs.
    /// </summary>
    private void PlaceItem()
    {
        InventoryItem modelToPlace = InventoryFacade.Instance.GetItemByModelId(_itemToPlace);
        _spotControllerToPlace.PlaceItem(modelToPlace);
        _itemToPlace = null;
        _spotControllerToPlace = null;
        SetMapSelectionState(false);
    }

    private void OpenInventory(InventorySubScreen.SelectionState state)
    {
        SetMainScreenMode(MainScreen.MainScreenMode.EDITING);
        UIManager.GetActiveScreen<MainScreen>("MainScreen").OpenInventory(state);
    }

    /// <summary>
    /// Turns spot highlighting on or off and keeps the main screen's mode in step:
    /// EDITING (selecting a location) while choosing, IDLE otherwise.
    /// </summary>
    public void SetMapSelectionState(bool state)
    {
        MapController.ShowSpostSelectionState(state);
        SetMainScreenMode(state ? MainScreen.MainScreenMode.EDITING : MainScreen.MainScreenMode.IDLE);
    }

    private void SetMainScreenMode(MainScreen.MainScreenMode mode)
    {
        UIManager.GetActiveScreen<MainScreen>("MainScreen").Mode = mode;
    }

    public void OnReplaceItem()
    {
        OpenInventory(InventorySubScreen.SelectionState.REPLACE);
    }

    public void PlayTutorialLevel()
    {
        // The tutorial blueprint is parsed from a bundled JSON text asset, so it needs no
        // download.
        var textAsset = Resources.Load<TextAsset>("screenyBlueprint/screeny");
        OnTutorialLevelReceived("Screeny", new BlueprintDefinition(JSONNode.Parse(textAsset.text)));
    }

    private void OnTutorialLevelReceived(string displayName, BlueprintDefinition blueprint)
    {
        var parameters = new GameStateGamePlayParameters(GameState.BaseBuilding, new TutorialChallengeDefinition(displayName, blueprint.Id, blueprint.Version), blueprint, new GameModeFactory().GetDefaultGameModeDefinition());
        GameLogic.SwitchToStateWithLoader(GameState.GamePlay, parameters);
    }

    /// <summary>
    /// The base screen offers the map button but not a button for itself.
    /// </summary>
    public bool CanShowMapButton { get { return true; } }
    public bool CanShowBaseButton { get { return false; } }

    public void OnGoToMap()
    {
        UIManager.ShowScreen("LoaderScreen", UIScreenShowMode.HIDE_ALL);
        GameLogic.SwitchToStateWithLoader(GameState.Main, null);
    }

    public void OnPreviewInventoryModel(InventoryItem item, string popupName, List<PreviewItemData> blueprintsList)
    {
        // On load failure the main screen is shown again; choosing to place in the preview passes
        // the item id to placement.
        _challengeNavigationService.PreviewModel(item.BlueprintId, item.BlueprintVersion, popupName, blueprintsList, ShowMainScreen, OnItemSelectedForPlace);
    }

    public void OnTapHypercube()
    {
        // Each navigation call uses ShowMainScreen as the failure action and BaseBuilding as the
        // state that gameplay returns to.
        _challengeNavigationService.PlayRandomLevel(ShowMainScreen, GameState.BaseBuilding);
    }

    public void OnPlayCustomLevel(string modelId)
    {
        _challengeNavigationService.PlayCustomLevel(modelId, ShowMainScreen, GameState.BaseBuilding);
    }

    public void OnTapFreeMode(string openedFrom, IFreeModeModelLoader modelLoader, string blueprintId = "", string blueprintDisplayName = "")
    {
        _freeModeService.GoToFreeMode(blueprintId, blueprintDisplayName, openedFrom, GameState.BaseBuilding, modelLoader);
    }

    public void OnTapEditionCancel()
    {
        // Cancelling drops both halves of a pending placement and leaves selection mode.
        _itemToPlace = null;
        _spotControllerToPlace = null;
        SetMapSelectionState(false);
    }

    public void OnItemSelectedForPlace(string item)
    {
        // If a spot was already tapped, the item is placed immediately; otherwise the map switches
        // to spot selection and waits for a tap.
        _itemToPlace = item;
        if(_spotControllerToPlace != null)
        {
            PlaceItem();
        }
        else
        {
            SetMapSelectionState(true);
        }
    }

    public void PlaySequenceLevels(List<string> blueprintsIds, List<List<IGameRule>> challengesRules)
    {
        _challengeNavigationService.PlaySequenceLevels(blueprintsIds, challengesRules, ShowMainScreen, GameState.BaseBuilding);
    }

    /// <summary>
    /// Prefers the blueprint of a random challenge result passed to this state, then the first
    /// inventory item's blueprint, and returns null when neither exists.
    /// </summary>
    public string GetLastHypercubeModelWon()
    {
        string lastHypercubeModelWon = null;
        
        if (HasChallengeResult() && _gameStateParameters.ChallengeResult.IsRandomChallenge())
        {
            lastHypercubeModelWon = _gameStateParameters.ChallengeResult.ChallengeDefinition.BlueprintId;
        }

        if (lastHypercubeModelWon == null && InventoryFacade.Instance.GetItems().Count > 0)
        {
            lastHypercubeModelWon = InventoryFacade.Instance.GetItems()[0].BlueprintId;
        }
        return lastHypercubeModelWon;
    }

    public void SetTooltipsEnabled(bool enable)
    {
        MapController.SetTooltipsEnabled(enable);
    }
}
