/*
 * Base for every game mode controller. It binds a mode definition to a GameVoxelConstructor and
 * turns the constructor's events into overridable hooks. Construction subscribes to five events at
 * once, and the constructor's OnDispose event removes all five, so the controller reacts until
 * that event is raised. The Leak and Storm controllers build their state in Start, so OnStart has
 * to be raised before OnUpdate or OnVoxelPlaced.
 */
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public abstract class GameModeControllerBase
    {
        protected readonly GameVoxelConstructor Constructor;

        public IGameModeDefinition GameModeDefinition { get; private set; }

        public GameModes GameModeName { get; private set; }

        /// <summary>
        /// Read straight from the definition, so it reflects whatever the mode's JSON supplied.
        /// </summary>
        public int ExtraTimePercent
        {
            get { return GameModeDefinition.ExtraTimePercent; }
        }

        public abstract Color[] BackgroundColors { get; }

        public GameModeControllerBase(GameVoxelConstructor constructor, IGameModeDefinition definition)
        {
            GameModeDefinition = definition;
            GameModeName = definition.Name;
            Constructor = constructor;
            AddListeners();
        }

        private void OnStart()
        {
            Start();
        }

        private void OnUpdate()
        {
            CustomUpdate();
        }

        private void OnFinish()
        {
            Finish();
        }

        private void OnDispose()
        {
            Removing();
        }

        protected virtual void Start()
        {
        }

        protected virtual void CustomUpdate()
        {
        }

        protected virtual void OnVoxelPlaced(VoxelController controller)
        {
        }

        protected virtual void Finish()
        {
        }

        private void AddListeners()
        {
            Constructor.OnStart += OnStart;
            Constructor.OnUpdate += OnUpdate;
            Constructor.OnFinish += OnFinish;
            // OnVoxelPlaced is bound directly to the virtual method, so a subclass override
            // receives the placed voxel without a private wrapper.
            Constructor.OnVoxelPlaced += OnVoxelPlaced;
            Constructor.OnDispose += OnDispose;
        }

        private void Removing()
        {
            Constructor.OnStart -= OnStart;
            Constructor.OnUpdate -= OnUpdate;
            Constructor.OnFinish -= OnFinish;
            Constructor.OnVoxelPlaced -= OnVoxelPlaced;
            Constructor.OnDispose -= OnDispose;
        }
    }
}
