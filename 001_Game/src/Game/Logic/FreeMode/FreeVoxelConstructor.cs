/*
 * The free-mode editor's model: a grid of cells (FreeStyleUsher, 11 wide, 15 high, 11 deep) over a
 * floor of tap targets. With the Attach brush a tap on a face places a voxel of the selected colour
 * in the next cell, Paint recolours the tapped voxel, Erase removes it, and holding a voxel removes
 * it with any brush. Every change first saves the model in the undo history (UndoRedoManager). The
 * bomb explodes the whole model, rotate turns it a quarter turn about the vertical axis, and
 * ValidateModel hands the placed voxels to the blueprint generator, which checks the rules.
 */
using System.Collections;
using System.Collections.Generic;
using Game.GameData;
using Game.GameData.BlueprintGenerator;
using Game.Facades;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using UnityEngine;

namespace Game.Logic.FreeMode
{
    public class FreeVoxelConstructor : BaseVoxelConstructor
    {
        public const string EmptyModelErrorId = "TID_popup_freemode_error_empty";

        private const string PlatformTextureName = "Textures/Platforms/freeModePlatform";
        private const string PlaceVoxelFxPool = "PlaceVoxelFreeMode";

        /// <summary>
        /// The colour of the grid's empty cells, shown by the face nodes until a colour is chosen.
        /// </summary>
        private const string EmptyCellColor = "#FFFFFF";

        private const float RotationAnimationTime = 0.3f;

        private enum EditorState
        {
            Created,
            Ready,
            Starting,
            Building,
            Finished
        }

        private EditorState _state = EditorState.Created;
        private FreeStyleUsher _usher;
        private UndoRedoManager _undoRedoManager;
        private FloorVoxelController[,] _floorVoxels;
        private Coroutine _rotationAnimation;

        public FreeModeData FreeModeData { get; private set; }

        public BrushTypes CurrentBrushType { get; set; }

        /// <summary>
        /// True once the grid is built and until the editor starts (StartingGame).
        /// </summary>
        public bool ReadyToStartPlaying
        {
            get { return _state == EditorState.Ready; }
        }

        /// <summary>
        /// True while the player can edit: after StartBuilding, until the editor is left, and not
        /// while the model is exploding.
        /// </summary>
        public bool IsPlaying
        {
            get { return _state == EditorState.Building && !IsExploding; }
        }

        public bool IsBombAllowed
        {
            get { return IsPlaying && AnyVisibleVoxel(); }
        }

        public int SizeX
        {
            get { return _usher.SizeX; }
        }

        public int SizeY
        {
            get { return _usher.SizeY; }
        }

        public int SizeZ
        {
            get { return _usher.SizeZ; }
        }

        public override void Initialize(GameObject levelContainer)
        {
            FreeModeData = new FreeModeData();
            _undoRedoManager = new UndoRedoManager();
            CurrentBrushType = BrushTypes.Attach;

            _usher = new FreeStyleUsher();
            UsherStrategy = _usher;
            Transform platformParent = transform.Find("PlataforAnim");
            _usher.Initialize(null, platformParent != null ? platformParent : transform, PlatformTextureName);

            _placeVoxelFXPool = PlaceVoxelFxPool;
            SetupCameraPan();

            base.Initialize(levelContainer);
            _state = EditorState.Ready;
        }

        private void SetupCameraPan()
        {
            var panController = GetComponent<GameplayPanController>();
            var camera = AbstractFacade<FreeModeFacade>.Instance.Camera();
            if (camera != null && panController != null)
            {
                camera.PanController = panController;
            }
        }

        public void StartingGame()
        {
            _state = EditorState.Starting;
        }

        public void StartBuilding()
        {
            _state = EditorState.Building;
            if (!string.IsNullOrEmpty(SelectedColor))
            {
                TintAllNodes(SelectedColor);
            }
        }

        public override void UpdateGame()
        {
            base.UpdateGame();
            if (IsPlaying)
            {
                FreeModeData.AddElapsedTime(Time.deltaTime);
            }
        }

        /// <summary>
        /// Chooses the colour that Attach and Paint use; the face nodes take it as a preview.
        /// </summary>
        public void SelectColor(string color)
        {
            SetColorSelected(color);
            TintAllNodes(color);
        }

        #region Grid

        protected override void InitVoxelsMatrix()
        {
            VoxelsControllersMatrix = MatrixHelper.InitMatrix<VoxelController>(SizeX, SizeY, SizeZ);
            VoxelsDefinitionMatrix = MatrixHelper.InitMatrix<VoxelDefinition>(SizeX, SizeY, SizeZ);
            for (var x = 0; x < SizeX; x++)
            {
                for (var y = 0; y < SizeY; y++)
                {
                    for (var z = 0; z < SizeZ; z++)
                    {
                        VoxelsDefinitionMatrix[x][y][z] = new FreeVoxelDefinition(x, y, z, EmptyCellColor);
                    }
                }
            }
        }

        protected override void CreateFloorVoxels()
        {
            FloorVoxelsControllers = new List<FloorVoxelController>();
            _floorVoxels = new FloorVoxelController[SizeX, SizeZ];
            for (var x = 0; x < SizeX; x++)
            {
                for (var z = 0; z < SizeZ; z++)
                {
                    var floorVoxel = CreateFloorVoxel(new Vector3(x, 0, z), VoxelsDefinitionMatrix[x][0][z]);
                    _floorVoxels[x, z] = floorVoxel;
                    FloorVoxelsControllers.Add(floorVoxel);
                }
            }
        }

        protected override VoxelGameObject CreateVoxelGameObject(Vector3 position)
        {
            return new VoxelGameObject(VoxelPrefab, _usher, position);
        }

        protected override void SetupOuterVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
            voxelGO.transform.localScale = Vector3.one;
        }

        protected override void SetupInnerVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
            voxelGO.transform.localScale = Vector3.one;
        }

        protected override void UpdateNeighbourNodes(IVoxelController controller)
        {
            base.UpdateNeighbourNodes(controller);
            var position = controller.Definition.Position;
            if (Mathf.RoundToInt(position.y) == 0 && _floorVoxels != null)
            {
                var floorVoxel = _floorVoxels[Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z)];
                if (floorVoxel != null)
                {
                    floorVoxel.UpdateNode(!controller.IsVisible);
                }
            }
        }

        private bool InBounds(int x, int y, int z)
        {
            return x >= 0 && x < SizeX && y >= 0 && y < SizeY && z >= 0 && z < SizeZ;
        }

        private IEnumerable<VoxelController> AllVoxelControllers()
        {
            if (VoxelsControllersMatrix == null)
            {
                yield break;
            }
            foreach (var plane in VoxelsControllersMatrix)
            {
                foreach (var row in plane)
                {
                    foreach (var controller in row)
                    {
                        if (controller != null)
                        {
                            yield return controller;
                        }
                    }
                }
            }
        }

        private List<VoxelController> VisibleVoxels()
        {
            var visible = new List<VoxelController>();
            foreach (var controller in AllVoxelControllers())
            {
                if (controller.IsVisible)
                {
                    visible.Add(controller);
                }
            }
            return visible;
        }

        private bool AnyVisibleVoxel()
        {
            foreach (var controller in AllVoxelControllers())
            {
                if (controller.IsVisible)
                {
                    return true;
                }
            }
            return false;
        }

        private void TintAllNodes(string color)
        {
            foreach (var controller in AllVoxelControllers())
            {
                TintNodes(controller, color);
            }
            if (FloorVoxelsControllers != null)
            {
                foreach (var floorVoxel in FloorVoxelsControllers)
                {
                    TintNodes(floorVoxel, color);
                }
            }
        }

        /// <summary>
        /// Tints every face node of a voxel or floor cell, the hidden ones too, so a node shows the
        /// current colour whenever it appears.
        /// </summary>
        private static void TintNodes(Component owner, string color)
        {
            if (owner == null || string.IsNullOrEmpty(color))
            {
                return;
            }
            foreach (var node in owner.GetComponentsInChildren<VoxelNodeController>(true))
            {
                foreach (var nodeRenderer in node.GetComponentsInChildren<MeshRenderer>(true))
                {
                    TextureChanger.Instance.TintTexture(nodeRenderer, TextureChanger.PREFIX_NODE + color);
                }
            }
        }

        #endregion

        #region Brushes

        protected override void OnClickVoxel(IVoxelController controller, Voxel.Side side)
        {
            if (!IsPlaying)
            {
                return;
            }

            switch (CurrentBrushType)
            {
                case BrushTypes.Attach:
                    if (side == Voxel.Side.None || string.IsNullOrEmpty(SelectedColor) || !CanAttach(controller, side))
                    {
                        return;
                    }
                    SaveUndoState();
                    base.OnClickVoxel(controller, side);
                    break;
                case BrushTypes.Paint:
                    PaintVoxel(controller as VoxelController);
                    break;
                case BrushTypes.Erase:
                    if (EraseVoxel(controller as VoxelController))
                    {
                        FreeModeData.IncrementToolErasedVoxels();
                    }
                    break;
            }
        }

        protected override void OnHoldClickVoxel(IVoxelController controller)
        {
            if (!IsPlaying)
            {
                return;
            }

            if (EraseVoxel(controller as VoxelController))
            {
                FreeModeData.IncrementHoldErasedVoxels();
            }
        }

        /// <summary>
        /// A face can take a voxel when the cell it looks at is inside the grid and empty.
        /// </summary>
        private bool CanAttach(IVoxelController controller, Voxel.Side side)
        {
            Vector3 target = controller.GetPosition() + Voxel.Direction[side] * controller.GetSize();
            int x = Mathf.RoundToInt(target.x), y = Mathf.RoundToInt(target.y), z = Mathf.RoundToInt(target.z);
            if (!InBounds(x, y, z))
            {
                return false;
            }
            var existing = VoxelsControllersMatrix[x][y][z];
            return existing == null || !existing.IsVisible;
        }

        protected override void SetupCreatedVoxelColor(VoxelController controller)
        {
            SetVoxelColor(controller, SelectedColor);
        }

        protected override bool AnimateOnPlace()
        {
            return false;
        }

        protected override void VoxelCreated(IVoxelController controller)
        {
            var voxel = controller as VoxelController;
            if (voxel == null)
            {
                return;
            }
            voxel.PlayFreeModePlacingFx();
            TintNodes(voxel, SelectedColor);
        }

        private void PaintVoxel(VoxelController voxel)
        {
            if (voxel == null || !voxel.IsVisible || string.IsNullOrEmpty(SelectedColor))
            {
                return;
            }
            if (ColorPaletteFreeModeRule.Normalize(voxel.Definition.Color) == ColorPaletteFreeModeRule.Normalize(SelectedColor))
            {
                return;
            }

            SaveUndoState();
            SetVoxelColor(voxel, SelectedColor);
            voxel.PlayFreeModePlacingFx();
            FreeModeData.IncrementPaintedVoxels();
        }

        private bool EraseVoxel(VoxelController voxel)
        {
            if (voxel == null || !voxel.IsVisible)
            {
                return false;
            }

            SaveUndoState();
            HideVoxel(voxel);
            return true;
        }

        /// <summary>
        /// A voxel's definition always holds its current colour (a new definition each time, so
        /// the states kept for undo are not changed afterwards).
        /// </summary>
        private static void SetVoxelColor(VoxelController voxel, string color)
        {
            var position = voxel.Definition.Position;
            voxel.Definition = new FreeVoxelDefinition(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), Mathf.RoundToInt(position.z), color);
            voxel.SetSelectedColor(color);
        }

        private static void HideVoxel(VoxelController voxel)
        {
            voxel.SetVisibility(false);
        }

        private void ShowVoxel(int x, int y, int z, string color)
        {
            var voxel = VoxelsControllersMatrix[x][y][z];
            if (voxel == null)
            {
                voxel = CreateVoxel(VoxelsDefinitionMatrix[x][y][z], false);
            }
            SetVoxelColor(voxel, color);
            if (!voxel.IsVisible)
            {
                voxel.SetVisibility(true);
            }
            TintNodes(voxel, SelectedColor);
        }

        /// <summary>
        /// Makes the grid show exactly the given voxels: others are hidden, these are shown with
        /// their colours. Definitions outside the grid are left out.
        /// </summary>
        private void ApplyState(IEnumerable<VoxelDefinition> definitions)
        {
            var wanted = new Dictionary<int, VoxelDefinition>();
            foreach (var definition in definitions)
            {
                int x = Mathf.RoundToInt(definition.Position.x), y = Mathf.RoundToInt(definition.Position.y), z = Mathf.RoundToInt(definition.Position.z);
                if (InBounds(x, y, z))
                {
                    wanted[CellIndex(x, y, z)] = definition;
                }
            }

            foreach (var voxel in VisibleVoxels())
            {
                var position = voxel.Definition.Position;
                if (!wanted.ContainsKey(CellIndex(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), Mathf.RoundToInt(position.z))))
                {
                    HideVoxel(voxel);
                }
            }

            foreach (var definition in wanted.Values)
            {
                ShowVoxel(Mathf.RoundToInt(definition.Position.x), Mathf.RoundToInt(definition.Position.y), Mathf.RoundToInt(definition.Position.z), definition.Color);
            }
        }

        private int CellIndex(int x, int y, int z)
        {
            return (x * SizeY + y) * SizeZ + z;
        }

        #endregion

        #region Undo

        private void SaveUndoState()
        {
            _undoRedoManager.SaveState(VisibleVoxels());
        }

        public bool CanUndo
        {
            get { return IsPlaying && _undoRedoManager.AnyActionToUndo; }
        }

        /// <summary>
        /// Brings the model back to how it was before the last change (up to ten changes back).
        /// </summary>
        public bool Undo()
        {
            if (!CanUndo)
            {
                return false;
            }
            ApplyState(_undoRedoManager.Undo());
            return true;
        }

        #endregion

        #region Model

        /// <summary>
        /// Puts a saved model on the grid, centred on the floor. The undo history starts after it.
        /// </summary>
        public void LoadModel(BlueprintDefinition bpDef)
        {
            if (bpDef == null || bpDef.VoxelsDef == null)
            {
                return;
            }

            int offsetX = Mathf.Max(0, (SizeX - bpDef.Width) / 2);
            int offsetZ = Mathf.Max(0, (SizeZ - bpDef.Depth) / 2);
            var definitions = new List<VoxelDefinition>();
            var outside = 0;
            foreach (var voxel in bpDef.VoxelsDef)
            {
                int x = Mathf.RoundToInt(voxel.Position.x) + offsetX;
                int y = Mathf.RoundToInt(voxel.Position.y);
                int z = Mathf.RoundToInt(voxel.Position.z) + offsetZ;
                if (InBounds(x, y, z))
                {
                    definitions.Add(new FreeVoxelDefinition(x, y, z, ColorPaletteFreeModeRule.Normalize(voxel.Color)));
                }
                else
                {
                    outside++;
                }
            }
            if (outside > 0)
            {
                Debug.LogWarningFormat("Free mode: {0} voxels of blueprint [{1}] are outside the grid and were left out", outside, bpDef.Id);
            }

            ApplyState(definitions);
            _undoRedoManager.ClearAll();
        }

        /// <summary>
        /// Builds a blueprint from the placed voxels and checks it against the rules (and the
        /// connections rule that the checker always adds). An empty grid is refused here.
        /// </summary>
        public GeneratedBlueprint ValidateModel(List<BaseFreeModeRule> rules)
        {
            var voxels = VisibleVoxels();
            if (voxels.Count == 0)
            {
                var error = FreeModeRuleError.FromTextId(EmptyModelErrorId);
                return new GeneratedBlueprint { ErrorId = error.ErrorId, ErrorMsg = error.ErrorMsg };
            }

            var controllers = new List<IVoxelController>();
            foreach (var voxel in voxels)
            {
                controllers.Add(voxel);
            }
            // A copy: the checker adds its own rule to the list it is given.
            var rulesToCheck = rules != null ? new List<BaseFreeModeRule>(rules) : new List<BaseFreeModeRule>();
            return new BlueprintDefGenerator().GenerateBlueprintDefinition(rulesToCheck, controllers);
        }

        /// <summary>
        /// Turns the model a quarter turn about the vertical axis through the grid's centre, so
        /// the player can choose which side is its front. Not done when the turned model would
        /// leave the grid.
        /// </summary>
        public void RotateModel()
        {
            if (!IsPlaying)
            {
                return;
            }

            var voxels = VisibleVoxels();
            if (voxels.Count == 0)
            {
                return;
            }

            float centerX = (SizeX - 1) * 0.5f;
            float centerZ = (SizeZ - 1) * 0.5f;
            var rotated = new List<VoxelDefinition>();
            foreach (var voxel in voxels)
            {
                var position = voxel.Definition.Position;
                int x = Mathf.RoundToInt(centerX + (position.z - centerZ));
                int y = Mathf.RoundToInt(position.y);
                int z = Mathf.RoundToInt(centerZ - (position.x - centerX));
                if (!InBounds(x, y, z))
                {
                    return;
                }
                rotated.Add(new FreeVoxelDefinition(x, y, z, voxel.Definition.Color));
            }

            SaveUndoState();
            ApplyState(rotated);
            AnimateQuarterTurn();
        }

        /// <summary>
        /// The voxels already stand turned; the container starts a quarter turn back and eases to
        /// rest, so the player sees the model turn.
        /// </summary>
        private void AnimateQuarterTurn()
        {
            var container = _usher.GetVoxelsRotationContainer();
            if (container == null)
            {
                return;
            }
            if (_rotationAnimation != null)
            {
                StopCoroutine(_rotationAnimation);
            }
            _rotationAnimation = StartCoroutine(QuarterTurn(container));
        }

        private IEnumerator QuarterTurn(Transform container)
        {
            var from = Quaternion.Euler(0f, -90f, 0f);
            var elapsed = 0f;
            while (elapsed < RotationAnimationTime)
            {
                container.localRotation = Quaternion.Slerp(from, Quaternion.identity, elapsed / RotationAnimationTime);
                yield return null;
                elapsed += Time.deltaTime;
            }
            container.localRotation = Quaternion.identity;
            _rotationAnimation = null;
        }

        #endregion

        #region Bomb and exit

        public override void OnBombPressed()
        {
            if (!IsBombAllowed)
            {
                return;
            }

            SaveUndoState();
            FreeModeData.IncrementBombsUsed();
            base.OnBombPressed();
        }

        protected override void ResetAll()
        {
            StartCoroutine(ExplodeAndClear());
        }

        private IEnumerator ExplodeAndClear()
        {
            IsExploding = true;
            var exploded = ExplodeVisibleVoxels();
            yield return new WaitForSeconds(ExplosionTimer);
            // One frame more, so every voxel has finished its own reset after the explosion.
            yield return null;
            foreach (var voxel in exploded)
            {
                if (voxel != null && voxel.IsVisible)
                {
                    HideVoxel(voxel);
                }
            }
            IsExploding = false;
        }

        private List<VoxelController> ExplodeVisibleVoxels()
        {
            var voxels = VisibleVoxels();
            foreach (var voxel in voxels)
            {
                voxel.ReceiveBombExplotion(true, false);
            }
            return voxels;
        }

        /// <summary>
        /// Leaving without saving: editing stops and the model explodes.
        /// </summary>
        public void CancelAndExitGame()
        {
            _state = EditorState.Finished;
            IsExploding = true;
            ExplodeVisibleVoxels();
        }

        #endregion

        #region Cheats

        /// <summary>
        /// Debug shortcut: covers the whole floor layer with the selected colour.
        /// </summary>
        public void FillFloor()
        {
            if (!IsPlaying || string.IsNullOrEmpty(SelectedColor))
            {
                return;
            }

            SaveUndoState();
            var definitions = new List<VoxelDefinition>();
            foreach (var voxel in VisibleVoxels())
            {
                definitions.Add(voxel.Definition);
            }
            for (var x = 0; x < SizeX; x++)
            {
                for (var z = 0; z < SizeZ; z++)
                {
                    definitions.Add(new FreeVoxelDefinition(x, 0, z, SelectedColor));
                }
            }
            ApplyState(definitions);
        }

        #endregion
    }
}
