/*
 * Where the game finds its shared services. The scene's singletons are the live ones, found when
 * asked; the plain services are made on first use and kept.
 */
using Assets.Scripts.Game.Hypercube;
using Assets.Scripts.Game.Hypercube.Infrastructure;
using Assets.Scripts.Game.VideoAds.Controller;
using Game.Api;
using Game.Api.Commands;
using Game.Blueprints;
using Game.Metrics;
using Game.TaskTriggers;
using Game.Utils.Infrastructure;
using Game.Utils.Storage;
using Game.VideoAds;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Utils
{
    /// <summary>
    /// Nothing here ever clears the cached fields, so each lazily built service lives for the whole
    /// run once it has been created.
    /// </summary>
    public static class GameInstances
    {
        private static IStorage _storage;
        private static IClock _clock;
        private static ICommandsManager _commandsManager;
        private static HypercubeService _hypercubeService;
        private static IAdController _adController;

        public static IUIManager uiManager
        {
            get { return MonoBehaviourSingleton<UIManager>.Instance; }
        }

        public static ICoroutineRunner coroutineRunner
        {
            get { return MonoBehaviourSingleton<CoroutineRunner>.Instance; }
        }

        public static IAnalyticsManager analyticsManager
        {
            get { return MonoBehaviourSingleton<AnalyticsManager>.Instance; }
        }

        public static IBlueprintsManager blueprintsManager
        {
            get { return MonoBehaviourSingleton<BlueprintsManager>.Instance; }
        }

        public static IAdController adController
        {
            // The ad controller is an IronSourceAdController made on the first read; every later
            // read returns that same instance.
            get { return _adController ?? (_adController = new IronSourceAdController()); }
        }

        public static IGameTaskTriggersManager gameTaskTriggersManager
        {
            // The task triggers manager is not cached here; each read asks
            // GameTaskTriggersManager.GetInstance.
            get { return GameTaskTriggersManager.GetInstance(); }
        }

        public static IStorage storage
        {
            // PrefsStorage is the shared storage. HttpRequestFactory reads the user token from it,
            // and hypercubeService is built on top of it.
            get { return _storage ?? (_storage = new PrefsStorage()); }
        }

        public static IClock clock
        {
            get { return _clock ?? (_clock = new SystemClock()); }
        }

        public static ICommandsManager commandsManager
        {
            // ShopPopup claims purchases through this commands manager.
            get { return _commandsManager ?? (_commandsManager = new CommandsManager()); }
        }

        public static HypercubeService hypercubeService
        {
            // Building the hypercube service reads clock and storage first, which creates them if
            // nothing has asked for them yet. It is given the same instances those properties
            // return, with storage wrapped in PrefsHypercubeStorage and then
            // CachedHypercubeStorage.
            get { return _hypercubeService ?? (_hypercubeService = new HypercubeService(new HypercubeDefinition(), clock, new CachedHypercubeStorage(new PrefsHypercubeStorage(storage)))); }
        }
    }
}
