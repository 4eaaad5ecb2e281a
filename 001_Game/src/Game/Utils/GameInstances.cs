/*
 * Where the game finds its shared services. The scene's singletons are the live ones, found when
 * asked; the plain services are made on first use and kept.
 */
using Assets.Scripts.Game.Hypercube;
using Assets.Scripts.Game.Hypercube.Infrastructure;
using Game.Utils.Infrastructure;
using Game.Utils.Storage;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Utils
{
    public static class GameInstances
    {
        private static IStorage _storage;
        private static IClock _clock;
        private static HypercubeService _hypercubeService;

        public static IUIManager uiManager
        {
            get { return MonoBehaviourSingleton<UIManager>.Instance; }
        }

        public static ICoroutineRunner coroutineRunner
        {
            get { return MonoBehaviourSingleton<CoroutineRunner>.Instance; }
        }

        public static IStorage storage
        {
            get { return _storage ?? (_storage = new PrefsStorage()); }
        }

        public static IClock clock
        {
            get { return _clock ?? (_clock = new SystemClock()); }
        }

        public static HypercubeService hypercubeService
        {
            get { return _hypercubeService ?? (_hypercubeService = new HypercubeService(new HypercubeDefinition(), clock, new CachedHypercubeStorage(new PrefsHypercubeStorage(storage)))); }
        }
    }
}
