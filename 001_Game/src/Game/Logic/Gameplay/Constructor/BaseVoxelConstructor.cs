/*
 * Base for voxel-building modes. Initialize loads voxel, node and floor prefabs (uncolored
 * variants when autoColor is set), sets up particle and error-voxel pools and placement sounds,
 * then runs the InitVoxelsMatrix and CreateFloorVoxels hooks. A face click goes through
 * OnClickVoxel and TryCreateVoxel, which reject Side.None and any placement while fake incorrect
 * voxels remain, then reuse or create the neighbouring voxel, color it and show it. Voxels live in
 * a definition grid and a controller grid indexed by position. UsherStrategy supplies containers,
 * platform ids and boundaries, and neighbours link only within one platform.
 */
using System;
using Garvotor.Utils.Assets;
using Game.GameData;
using System.Collections.Generic;
using Game.Facades;
using Game.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Logic.Gameplay.Constructor
{
    public class BaseVoxelConstructor : MonoBehaviour
    {
        protected const float ExplosionTimer = 2.2f;

        protected VoxelModelService VoxelModelService;

        protected MatrixHelper MatrixHelper;

        private GameObject _levelContainer;

        /// <summary>
        /// Controller grid indexed [x][y][z] by voxel position; a null cell means no controller has
        /// been created there yet.
        /// </summary>
        protected List<List<List<VoxelController>>> VoxelsControllersMatrix;

        /// <summary>
        /// Definition grid with the same indexing; the definition for a new voxel and its neighbour
        /// definitions are read from here.
        /// </summary>
        protected List<List<List<VoxelDefinition>>> VoxelsDefinitionMatrix;

        protected List<FloorVoxelController> FloorVoxelsControllers;

        protected string SelectedColor;

        protected bool isExploding;

        protected GameObject VoxelPrefab;

        private GameObject _nodePrefab;

        private GameObject _floorNodePrefab;

        private AudioClip[] _placeRightVoxelSfx;

        private AudioClip _placeExploitVoxel;

        protected const int PlatformSizeLimit = 11;

        /// <summary>
        /// Name of the particle pool under Particles/. It is used to create the pool in Initialize
        /// and to remove it in OnDestroy, so it must be set before Initialize.
        /// </summary>
        protected string _placeVoxelFXPool;

        protected bool _exploitMode;

        protected bool autoColor;

        /// <summary>
        /// Fake incorrect voxels still on screen. While any remain, no voxel can be placed;
        /// OnRemoveFakeVoxel takes them out.
        /// </summary>
        protected List<IVoxelController> _fakeIncorrectVoxels;

        protected GameObject LevelContainer
        {
            get { return _levelContainer; }
        }

        public List<List<List<VoxelController>>> ControllersMatrix
        {
            get { return VoxelsControllersMatrix; }
        }

        public List<VoxelController> ObligatoryVoxels
        {
            get;
            protected set;
        }

        public IModelsUsher UsherStrategy
        {
            get;
            protected set;
        }

        public bool IsExploding
        {
            get { return isExploding; }
            set { isExploding = value; }
        }

        public bool ExploitMode
        {
            get { return _exploitMode; }
        }

        public bool AutoColor
        {
            get { return autoColor; }
        }

        public virtual void Initialize(GameObject levelContainer)
        {
            _levelContainer = levelContainer;
            _fakeIncorrectVoxels = new List<IVoxelController>();
            MatrixHelper = new MatrixHelper();
            VoxelModelService = new VoxelModelService();

            // autoColor must be set before Initialize, because the prefab choice happens only
            // here.
            if (autoColor)
            {
                _nodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNodeUncolored");
                VoxelPrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelUncolored");
                _floorNodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/UncoloredFloorVoxel");
            }
            else
            {
                VoxelPrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/Voxel");
                _nodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNode");
                _floorNodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/FloorVoxel");
            }

            // Both pools start with 5 objects, and OnDestroy removes them by the same paths.
            ResourceManager.Instance.InitPool(string.Format("Particles/{0}",_placeVoxelFXPool), 5, PoolInflationType.INCREMENT, 10);
            ResourceManager.Instance.InitPool("Prefabs/Screens/Gameplay/ErrorVoxel", 5, PoolInflationType.INCREMENT, 5);

            // Five success clips are loaded as AudioClips/Fx/Cube_OK_1 to Cube_OK_5 (i + 1), plus
            // Cube_OK_exploit; every voxel receives them in CreateVoxel.
            _placeRightVoxelSfx = new AudioClip[5];
            for (int i = 0; i < _placeRightVoxelSfx.Length; i++)
            {
                _placeRightVoxelSfx[i] = Resources.Load<AudioClip>(string.Format("{0}Cube_OK_{1}",
                    "AudioClips/Fx/", i + 1));
            }

            _placeExploitVoxel = Resources.Load<AudioClip>(string.Format("{0}Cube_OK_{1}",
                    "AudioClips/Fx/", "exploit"));

            // The matrix hook runs before the floor hook, so a subclass's floor setup can use the
            // grids.
            InitVoxelsMatrix();
            CreateFloorVoxels();
        }
        public virtual void UpdateGame()
        {

        }

        protected virtual void CreateFloorVoxels()
        {

        }

        protected FloorVoxelController CreateFloorVoxel(Vector3 position, VoxelDefinition topNeighborDefinition)
        {
            // Floor voxels are parented to the usher's container for their position and keep the
            // definition of the voxel above them, which GetNeighborColor uses to judge placements
            // made on the floor.
            GameObject voxelGo =
                Object.Instantiate(_floorNodePrefab, UsherStrategy.GetVoxelsContainer(position));
            FloorVoxelController controller = voxelGo.GetComponent<FloorVoxelController>();
            controller.Setup(position, OnClickVoxel, topNeighborDefinition);
            return controller;
        }

        protected virtual void CreateInitialVoxels()
        {
        }

        protected virtual VoxelGameObject CreateVoxelGameObject(Vector3 position)
        {
            return null;
        }

        protected virtual VoxelController CreateVoxel(VoxelDefinition definition, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            // CreateVoxelGameObject returns null in this class, so a subclass must override it
            // before CreateVoxel, fake or glitch-storm creation is used.
            VoxelGameObject voxelGameObject = CreateVoxelGameObject(definition.Position);
            VoxelController controller = voxelGameObject.controller;

            var isBoundaryVoxel = UsherStrategy.IsBoundaryPosition(definition.Position);
            // Setup wires this constructor's click, hold and neighbour-update callbacks, the node
            // prefab, the sounds, boundary state and platform id into the controller.
            controller.Setup(definition, OnClickVoxel, OnHoldClickVoxel, UpdateNeighbourNodes, _nodePrefab,  _placeRightVoxelSfx, _placeExploitVoxel, _levelContainer, isBoundaryVoxel, voxelGameObject.platformId, canBeRemoved);
            MatrixHelper.AddElement(VoxelsControllersMatrix, definition.Position, controller);

            SetVoxelNeighbours(voxelGameObject, definition.Position);
            SetupVoxel(voxelGameObject);
            // Nodes are refreshed from the direct neighbours already present in the controller
            // grid, after SetVoxelNeighbours has filtered the neighbour definitions by platform.
            controller.UpdateNodes(MatrixHelper.GetDirectNeighbours(VoxelsControllersMatrix, controller.GetPosition()));
            controller.SetVisibility(isVisible, animate);
            return controller;
        }

        /// <summary>
        /// Fake voxels skip the grid and neighbour wiring. They only show as wrong-colored and join
        /// _fakeIncorrectVoxels, and removing one calls OnRemoveFakeVoxel.
        /// </summary>
        protected virtual VoxelController CreateFakeIncorrectVoxel(VoxelDefinition definition, Vector3 position, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            VoxelGameObject voxelGameObject = CreateVoxelGameObject(position);
            VoxelController controller = voxelGameObject.controller;

            controller.SetupFakeIncorrectVoxel(definition, position,OnRemoveFakeVoxel);
            controller.SetIsRightColor(false);
            controller.SetFakeVoxelVisibility(true);

           _fakeIncorrectVoxels.Add(controller);

            return controller;
        }

        /// <summary>
        /// Set up like a fake incorrect voxel but not added to _fakeIncorrectVoxels, so it does not
        /// block placement; removing it only hides it.
        /// </summary>
        protected VoxelController CreteGlitchStormVoxel(VoxelDefinition definition, Vector3 position, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            VoxelGameObject voxelGameObject = CreateVoxelGameObject(position);
            VoxelController controller = voxelGameObject.controller;

            controller.SetupFakeIncorrectVoxel(definition, position,OnRemoveGlitchStormVoxel);
            controller.SetIsRightColor(false);
            controller.SetGlitchStormVisibility(true);

            return controller;
        }

        private void OnRemoveGlitchStormVoxel(IVoxelController controller)
        {
            ((VoxelController) controller).SetGlitchStormVoxelVisibility(false);

        }

        /// <summary>
        /// Removing a fake voxel hides it and drops it from the blocking list. It then sets the
        /// session flag and re-runs task trigger checks so triggers can react to that flag.
        /// </summary>
        protected virtual void OnRemoveFakeVoxel(IVoxelController controller)
        {
            ((VoxelController)controller).SetFakeVoxelVisibility(false);
            _fakeIncorrectVoxels.Remove(controller);
            SessionFlags.SetFlag(Garvotor.Locks.Definitions.SessionFlagNames.WAS_PRESSED_ON_FAKE_VOXEL.ToString(), true);
            Garvotor.Utils.MonoBehaviourSingleton<Garvotor.TaskTriggers.TaskTriggersManager>.Instance.CheckTriggers();
        }

        private void SetVoxelNeighbours(VoxelGameObject voxel, Vector3 position)
        {
            Dictionary<Voxel.Side, VoxelDefinition> directNeighboursDefinition =
                MatrixHelper.GetDirectNeighbours(VoxelsDefinitionMatrix, position);

            // Only neighbours whose position maps to the same platform id are kept, so voxels on
            // separate platforms never link.
            Dictionary<Voxel.Side, VoxelDefinition> validNeighbours = new Dictionary<Voxel.Side, VoxelDefinition>();

            foreach (Voxel.Side side in directNeighboursDefinition.Keys)
            {
                if (UsherStrategy.GetPlatformId(directNeighboursDefinition[side].Position) == voxel.platformId)
                    validNeighbours.Add(side, directNeighboursDefinition[side]);
            }

            voxel.controller.SetNeighbors(validNeighbours);
        }

        private void SetupVoxel(VoxelGameObject voxel)
        {
            if (voxel.controller.IsOuterVoxel)
            {
                SetupOuterVoxel(voxel.controller, voxel.voxelGO, voxel.position);
            }
            else
            {
                SetupInnerVoxel(voxel.controller, voxel.voxelGO, voxel.position);
            }
        }

        protected virtual void OnClickVoxel(IVoxelController controller, Voxel.Side side)
        {
            TryCreateVoxel(controller, side);
        }

        protected virtual bool PlacedVoxelIsIncorrect(IVoxelController controller, Voxel.Side side)
        {
            // A placement is wrong when the selected color differs from the color expected on that
            // side of the clicked voxel. SelectedColor must be set through SetColorSelected first.
            return !SelectedColor.Equals(GetNeighborColor(controller, side));
        }

        private string GetNeighborColor(IVoxelController controller, Voxel.Side side)
        {
            if (controller is FloorVoxelController)
            {
                return ((FloorVoxelController) controller).topNeighborDefinition.Color;
            }
            else
            {
                return controller.NeighborsDefinition[side].Color;
            }
        }

        private void TryCreateVoxel(IVoxelController controller, Voxel.Side side)
        {
            if (CanCreateVoxel(side))
            {
                OnCreateVoxel(controller, side);
            }
        }

        private bool CanCreateVoxel(Voxel.Side side)
        {
            if (IsRemovingVoxel(side))
            {
                return false;
            }

            if (AreFakeIncorrectsPlaced())
            {
                return false;
            }

            return true;
        }

        private bool AreFakeIncorrectsPlaced()
        {
            return _fakeIncorrectVoxels.Count > 0;
        }

        /// <summary>
        /// A click reported with Side.None has no face to build on, so it never creates a voxel.
        /// </summary>
        private static bool IsRemovingVoxel (Voxel.Side side)
        {
            return side == Voxel.Side.None;
        }

        protected virtual void OnHoldClickVoxel(IVoxelController controller)
        {
            OnRemoveVoxel(controller);
        }

        protected virtual void SetupOuterVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
        }

        protected virtual void SetupInnerVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
        }

        protected virtual VoxelController GetOrCreateVoxel(IVoxelController controller, Voxel.Side side)
        {
            Vector3 voxelPosition = controller.GetPosition();
            // The target cell is the clicked position stepped one voxel size toward the side. For
            // example, (2,0,3) with direction (0,1,0) and size 1 gives (2,1,3), and its components
            // are truncated to ints for the grid lookup.
            voxelPosition += Voxel.Direction[side]  * controller.GetSize();
            var definition = MatrixHelper.GetElement(VoxelsDefinitionMatrix, voxelPosition);


            // An existing controller is reused as it is. Otherwise the voxel is created hidden
            // with animation enabled, and OnCreateVoxel then shows it.
            if (VoxelsControllersMatrix[(int)voxelPosition.x][(int)voxelPosition.y][(int)voxelPosition.z] != null)
            {
                VoxelController c = VoxelsControllersMatrix[(int)voxelPosition.x][(int)voxelPosition.y][(int)voxelPosition.z];
                return c;
            }

            return CreateVoxel(definition, false, true);
        }

        protected virtual void UpdateNeighbourNodes(IVoxelController controller)
        {
            VoxelController voxelController;
            foreach(Voxel.Side side in controller.NeighborsDefinition.Keys)
            {
                // Each same-platform neighbour updates its node facing this voxel, passing true
                // when this voxel is hidden; pairs on different platforms are only logged.
                voxelController = MatrixHelper.GetElement(VoxelsControllersMatrix, controller.NeighborsDefinition[side].Position);
                if (voxelController != null)
                {
                    if (voxelController.GetPlatformId == controller.GetPlatformId)
                    {
                        voxelController.UpdateNode(controller.GetPosition(), !controller.IsVisible);
                    }
                else
                    {
                        Debug.LogFormat("Voxels from differents platforms {0}/{1}",
                            controller.GetPosition(),
                            voxelController.GetPosition());
                    }
                }
            }
        }

        protected virtual void InitVoxelsMatrix()
        {

        }

        protected virtual void OnRemoveVoxel(IVoxelController controller)
        {

        }

        private void OnCreateVoxel(IVoxelController controller, Voxel.Side side)
        {
            if (IsExploding)
            {
                return;
            }

            // Color is applied before SetVisibility so the voxel appears with its final tint, and
            // VoxelCreated is the subclass hook that runs last.
            VoxelController voxel = GetOrCreateVoxel(controller, side);
            SetupCreatedVoxelColor(voxel);
            voxel.SetVisibility(true, AnimateOnPlace());
            VoxelCreated(voxel);
        }

        protected virtual void SetupCreatedVoxelColor(VoxelController controller)
        {
            // In autoColor mode every placed voxel gets the default uncolored tint, whatever
            // SelectedColor holds.
            if (autoColor)
            {
                controller.TintColor(GameplayFacade.Instance.GetUncoloredDefault());
            }
            else
            {
                controller.SetSelectedColor(SelectedColor);
            }
        }

        protected virtual bool AnimateOnPlace()
        {
            return true;
        }

        protected virtual void VoxelCreated(IVoxelController controller)
        {

        }

        public void SetColorSelected(string color)
        {
            SelectedColor = color;
        }

        public virtual void OnBombPressed()
        {
            // The bomb resets through the ResetAll hook, which does nothing in this class.
            ResetAll();
        }

        protected virtual void ResetAll()
        {
        }

        protected virtual void OnDestroy()
        {
            // Removes the two pools from Initialize by rebuilding the same names, so
            // _placeVoxelFXPool must keep its value in between.
            ResourceManager.Instance.RemovePool(string.Format("Particles/{0}",_placeVoxelFXPool));
            ResourceManager.Instance.RemovePool("Prefabs/Screens/Gameplay/ErrorVoxel");
        }
    }
}
