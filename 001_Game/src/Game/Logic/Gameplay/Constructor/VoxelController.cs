/*
 * Drives one cube in the building grid. It holds the cube's definition, tracks whether its current
 * color matches the target color, and shows either the correct mesh or a pooled error mesh. Setup
 * stores the callbacks and creates the node list, so it must run before SetNeighbors, which spawns
 * one clickable node for each neighbor side that has a definition. Those nodes send taps back as
 * create requests for their side and holds as removal requests. UpdateNodes and UpdateNode hide
 * nodes whose neighbor space is taken, then hide the cube's container once all six nodes are
 * hidden. Visibility changes run tweens, placement effects and sounds, and notify the visibility
 * callback.
 */
using Game.GameData;
using Game.UI;
using Game.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Facades;
using Game.Logic.Gameplay;
using Game.Tasks;
using Garvotor.Utils.Assets;
using Garvotor.Tasks;
using Garvotor.Utils;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelController : ClickeableGameObject, IVoxelController
    {
        public const string OUTER_VOXEL_COLOR = "00FF00";
        public const string OPTIONAL_VOXEL_COLOR = "0000FF";

        /// <summary>
        /// Sent as the first item of the placement task payload in PlayPlaceVoxelFX.
        /// </summary>
        GameObject levelContainer;
        /// <summary>
        /// Enabled only while the cube should take input; hiding and being fully enclosed both turn
        /// it off.
        /// </summary>
        public BoxCollider voxelCollider;
        /// <summary>
        /// Mesh shown while the current color matches the definition; SetIsRightColor switches it
        /// on or off.
        /// </summary>
        public MeshRenderer cubeOK;

        /// <summary>
        /// Parent of the spawned neighbor nodes; hidden and shown again around animated visibility
        /// changes.
        /// </summary>
        public GameObject sphereContainer;
        /// <summary>
        /// Deactivated by HideIfSurrounded when every neighbor node is hidden.
        /// </summary>
        public GameObject container;
        private GameObject platformGO;

        // Voxel definition...
        protected VoxelDefinition definition;
        /// <summary>
        /// Maps each side to a neighbor definition; null entries are allowed, and CreateSphere
        /// skips them.
        /// </summary>
        public Dictionary<Voxel.Side, VoxelDefinition> NeighborsDefinition { get; set; }
        /// <summary>
        /// Position that ResetAfterExplotion puts back after physics has moved the cube.
        /// </summary>
        Vector3 VoxelPosition;

        // Voxel Nodes Neighbors
        List<VoxelNodeController> voxelNodes;

        // Voxel handling properties...
        private bool _isOuterVoxel = false;

        // Voxel Actions
        Action<IVoxelController, Voxel.Side> onCreate;
        /// <summary>
        /// Called after each visibility change made through SetVisibility.
        /// </summary>
        Action<IVoxelController> onUpdateVisibility;
        Action<IVoxelController> onRemove;
        /// <summary>
        /// Setup assigns the same delegate as onCreate, so a tap on the cube itself reaches the
        /// create handler with Side.None.
        /// </summary>
        Action<IVoxelController, Voxel.Side> onTap;

        GameObject nodePrefab;

        /// <summary>
        /// Indexed by the current streak and clamped to the last entry in PlayPlaceVoxelFX.
        /// </summary>
        private AudioClip[] placeRightVoxelSFX;
        private AudioClip placeExploitVoxel;

        /// <summary>
        /// Reports false while a hide is pending, even though the object stays active during its
        /// shrink tween.
        /// </summary>
        public bool IsVisible { get { return isActiveAndEnabled && !isDeleted; } }
        public bool IsCorrect { get { return isRightColor; } }

        public VoxelDefinition Definition
        {
            get { return definition; }
            set { definition = value; }
        }

        public string CurrentColor { get; protected set; }

        /// <summary>
        /// Set when a hide starts. OnAnimEndCompleted and WaitAndRemove read it to decide whether
        /// to finish deactivating or to skip removal.
        /// </summary>
        bool isDeleted;
        protected bool canBeRemoved = true;

        MeshRenderer _cubeError;
        MeshRenderer _glitchStorm;

        private string platformId;
        private bool isBoundaryVoxel;

        /// <summary>
        /// Lazily takes an error mesh from the pool and places it at the cube's local origin.
        /// SetIsRightColor returns it to the pool and clears the field, so the next access fetches
        /// a new one.
        /// </summary>
        MeshRenderer cubeError
        {
            get
            {
                if (_cubeError == null)
                {
                    _cubeError = ResourceManager.Instance.GetObjectFromPool("Prefabs/Screens/Gameplay/ErrorVoxel").GetComponent<MeshRenderer>();
                    _cubeError.transform.parent = this.transform;
                    _cubeError.transform.localPosition = Vector3.zero;
                }
                return _cubeError;
            }
        }

        /// <summary>
        /// Instantiated from a loaded prefab on first access and kept, unlike the pooled error
        /// mesh.
        /// </summary>
        MeshRenderer glitchStorm
        {
            get
            {
                if (_glitchStorm == null)
                {
                    _glitchStorm = Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/GlitchStormVoxel")).GetComponent<MeshRenderer>();
                    _glitchStorm.transform.parent = this.transform;
                    _glitchStorm.transform.localPosition = Vector3.zero;
                }
                return _glitchStorm;
            }
        }

        public void SetOuterVoxel()
        {
            _isOuterVoxel = true;
        }

        public void TintDebugColor(string color)
        {
            TintColor(color);
        }

        /// <summary>
        /// True only for outer cubes whose definition is not optional.
        /// </summary>
        public bool IsObligatoryVoxel()
        {
            return _isOuterVoxel == true && definition.IsOptional() == false;
        }

        public bool IsOuterVoxel { get { return _isOuterVoxel; } }

        public string GetPlatformId { get { return platformId; } }

        public virtual bool IsActiveAndEnabled
        {
            get
            {
                return isActiveAndEnabled;
            }
        }

        public bool CanBeRemoved
        {
            get
            {
                return canBeRemoved;
            }
            set
            {
                canBeRemoved = value;
            }
        }

        private bool isRightColor;


        #region 
        /// <summary>
        /// Resets the position to the definition, clears the pending-hide mark and sets the
        /// collider. With animate, showing plays placement effects and pops in either the correct
        /// or the error mesh. Hiding marks the cube deleted, shrinks the active mesh to zero and
        /// leaves the final deactivation to OnAnimEndCompleted. Without animate, the object is
        /// switched at once.
        /// </summary>
        public void SetVisibility(bool isVisible, bool animate = false)
        {
            gameObject.transform.localPosition = definition.Position;
            isDeleted = false;
            voxelCollider.enabled = isVisible;

            if (animate)
            {
                sphereContainer.SetActive(isVisible);
                if (isVisible)
                {
                    gameObject.SetActive(true);
                    onUpdateVisibility(this);
                    // The current streak is the sound index, so longer streaks pick later clips,
                    // up to the last one.
                    PlayPlacingFX(isRightColor, AbstractFacade<GameplayFacade>.Instance.GetCurrentStreak());

                    if (isRightColor)
                    {
                        // Starts 20% larger and tweens to normal size over 0.25 s, which gives a
                        // pop.
                        cubeOK.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                        Garvotor.Tweening.TweenScale.Begin(cubeOK.gameObject, 0.25f, Vector3.one);
                        sphereContainer.SetActive(true);
                    }
                    else
                    {
                        // The error mesh is set straight to full size, so this tween holds it at
                        // Vector3.one.
                        cubeError.transform.localScale = Vector3.one;
                        Garvotor.Tweening.TweenScale.Begin(cubeError.gameObject, 0.25f, Vector3.one);
                        // A wrong-colored cube may be removed again automatically, depending on a
                        // feature flag.
                        AutoRemoveIfGlitchesDisabled();
                    }
                }
                else
                {
                    // Set before the callback so IsVisible already reports false to listeners and
                    // to OnAnimEndCompleted.
                    isDeleted = true;
                    onUpdateVisibility(this);
                    // Reads the field and not the property, so a glitch mesh that was never
                    // created is not instantiated just to shrink it.
                    if (this._glitchStorm != null)
                    {
                        Garvotor.Tweening.TweenScale.Begin(this._glitchStorm.gameObject, 0.25f, Vector3.zero);
                    }

                    if (isRightColor)
                    {
                        // OnAnimEndCompleted finishes the hide once the mesh reaches zero scale.
                        Garvotor.Tweening.TweenScale.Begin(cubeOK.gameObject, 0.25f, Vector3.zero).SetOnFinished(OnAnimEndCompleted);
                    }
                    else
                    {
                        Garvotor.Tweening.TweenScale.Begin(cubeError.gameObject, 0.25f, Vector3.zero).SetOnFinished(OnAnimEndCompleted);
                    }
                }
            }
            else
            {
                // The non-animated path restores cubeOK scale in case an earlier tween left it
                // shrunk.
                cubeOK.transform.localScale = Vector3.one;
                gameObject.SetActive(isVisible);
                onUpdateVisibility(this);
                if (!isVisible)
                {
                    // Restoring the definition color also marks the cube correct through
                    // SetSelectedColor and returns any error mesh to the pool.
                    SetSelectedColor(this.definition.Color);
                }
            }
        }

        /// <summary>
        /// When the "disableGlitchVoxels" feature is enabled, the wrong cube's nodes are hidden and
        /// the cube is removed after a short wait.
        /// </summary>
        private void AutoRemoveIfGlitchesDisabled()
        {
            if (AreGlitchesDisabled())
            {
                sphereContainer.SetActive(false);
                StartCoroutine(WaitAndRemove());
            }
        }

        private bool AreGlitchesDisabled()
        {
            return AbstractFacade<FeatureService>.Instance.IsFeatureEnable("disableGlitchVoxels");
        }

        /// <summary>
        /// Waits 0.25 s, the length of the placement tween, and skips the removal callback if the
        /// cube was hidden in the meantime.
        /// </summary>
        private IEnumerator WaitAndRemove()
        {
            yield return new WaitForSeconds(0.25f);
            if (!isDeleted)
            {
                onRemove(this);
            }
        }

        /// <summary>
        /// Sets the hidden state and the collider, then scales the glitch mesh to full size or to
        /// zero. Reading the property creates that mesh on first use, even when hiding.
        /// </summary>
        public void SetGlitchStormVisibility(bool visible)
        {
            gameObject.transform.localPosition = definition.Position;
            isDeleted = !visible;
            voxelCollider.enabled = visible;
            if (visible)
            {
                this.glitchStorm.transform.localScale = Vector3.one;
            }

            Garvotor.Tweening.TweenScale.Begin(this.glitchStorm.gameObject, 0.25f, visible ? Vector3.one : Vector3.zero);
        }

        /// <summary>
        /// Same steps as the glitch version, but on the error mesh, which the property takes from
        /// the pool if needed.
        /// </summary>
        public void SetFakeVoxelVisibility(bool visible)
        {
            gameObject.transform.localPosition = definition.Position;
            isDeleted = !visible;
            voxelCollider.enabled = visible;
            if (visible)
            {
                this.cubeError.transform.localScale = Vector3.one;
            }

            Garvotor.Tweening.TweenScale.Begin(this.cubeError.gameObject, 0.25f, visible ? Vector3.one : Vector3.zero);
        }

        public void SetGlitchStormVoxelVisibility(bool visible)
        {
            gameObject.transform.localPosition = definition.Position;
            isDeleted = !visible;
            voxelCollider.enabled = visible;
            if (visible)
            {
                this.glitchStorm.transform.localScale = Vector3.one;
            }

            Garvotor.Tweening.TweenScale.Begin(this.glitchStorm.gameObject, 0.25f, visible ? Vector3.one : Vector3.zero);
        }

        /// <summary>
        /// Runs when a hide tween ends. If the cube is still marked deleted, it brings back the
        /// node container for the next show, deactivates the object and restores the target color.
        /// If a show cleared the mark during the tween, it only restores cubeOK scale and the
        /// nodes.
        /// </summary>
        void OnAnimEndCompleted()
        {
            if (isDeleted)
            {
                if (sphereContainer == null || gameObject == null) // We need to deactivate back voxels in specific exploit modes at random times
                {
                    return;
                }

                sphereContainer.SetActive(true);
                gameObject.SetActive(false);
                SetSelectedColor(this.definition.Color);
            }
            else
            {
                cubeOK.transform.localScale = Vector3.one;
                sphereContainer.SetActive(true);
            }
        }

        void PlayPlacingFX(bool isRightColor, int soundIdx)
        {
            // Correct and wrong placements run different tasks. Rush mode picks the exploit
            // particle and, further down, the single exploit sound.
            string taskName = isRightColor ? "PlaceVoxel" : "PlaceVoxelWrong";
            string fxPrefabName = AbstractFacade<GameplayFacade>.Instance.IsInRushMode() ? PARTICLE_NEW_COMMON_VOXEL_EXPLOIT : PARTICLE_NEW_COMMON_VOXEL_FREEMODE;
            PlayPlaceVoxelFX(fxPrefabName, taskName, soundIdx, AbstractFacade<GameplayFacade>.Instance.IsInRushMode());
        }

        /// <summary>
        /// Uses sound index 0, the first clip in the array.
        /// </summary>
        public void PlayFreeModePlacingFx()
        {
            PlayPlaceVoxelFX(PARTICLE_NEW_COMMON_VOXEL_FREEMODE, "PlaceVoxel");
        }
        const string PARTICLE_NEW_COMMON_VOXEL_FREEMODE = "PlaceVoxelFreeMode";
        const string PARTICLE_NEW_COMMON_VOXEL_EXPLOIT = "PlaceExploitVoxel";

        /// <summary>
        /// Gets the particle from the pool by the path "Particles/&lt;name&gt;" and runs the named
        /// task with the level container, this transform, the particle and a sound clip. Outside
        /// exploit mode the clip index is Mathf.Min(soundIdx, Length - 1), so a streak of 7 with 4
        /// clips plays index 3. At least one clip is required there.
        /// </summary>
        void PlayPlaceVoxelFX(string fxPrefabName, string taskName, int soundIdx = 0, bool exploitMode = false)
        {
            GameObject particlePlacingVoxel = ResourceManager.Instance.GetObjectFromPool(string.Format("Particles/{0}", fxPrefabName), 5);

            TaskConfiguredManager.Instance.Execute(taskName,
                new Tuple<GameObject, Transform, GameObject, AudioClip>(
                    levelContainer,
                    transform,
                    particlePlacingVoxel,
                    exploitMode ?
                    placeExploitVoxel :
                    placeRightVoxelSFX[Mathf.Min(soundIdx, placeRightVoxelSFX.Length - 1)]
                ));
        }

        #endregion

        #region Public
        /// <summary>
        /// Stores the definition, callbacks, audio and platform data, moves the cube to its
        /// definition position and starts an empty node list for SetNeighbors to fill. SetupTexture
        /// then tints the cube with the target color and marks it correct.
        /// </summary>
        public void Setup(VoxelDefinition vDefinition, Action<IVoxelController, Voxel.Side> onCreate,
            Action<IVoxelController> onRemove, Action<IVoxelController> onUpdateVisibility,
            GameObject nodePrefab,
            AudioClip[] placeRightVoxelSFX, AudioClip placeExploitVoxel,
            GameObject levelContainer, bool isBoundaryVoxel, string platformId, bool canBeRemoved)
        {
            this.platformId = platformId;
            this.isBoundaryVoxel = isBoundaryVoxel;
            this.nodePrefab = nodePrefab;
            this.placeRightVoxelSFX = placeRightVoxelSFX;
            this.placeExploitVoxel = placeExploitVoxel;
            this.definition = vDefinition;
            this.onCreate = onCreate;
            this.onTap = onCreate;
            this.onRemove = onRemove;
            this.onUpdateVisibility = onUpdateVisibility;
            this.levelContainer = levelContainer;
            this.VoxelPosition = vDefinition.Position;
            this.transform.localPosition = this.VoxelPosition;
            transform.localPosition = vDefinition.Position;
            this.canBeRemoved = canBeRemoved;

            voxelNodes = new List<VoxelNodeController>();

            CurrentColor = vDefinition.Color;
            SetupTexture(vDefinition);
        }

        /// <summary>
        /// Wires only the definition, the position and the removal path. The node list, neighbors
        /// and create and tap callbacks stay unset, and canBeRemoved is forced true so a hold
        /// always removes the cube.
        /// </summary>
        public void SetupFakeIncorrectVoxel(VoxelDefinition definition, Vector3 position, Action<IVoxelController> onRemove)
        {
            this.definition = definition;
            this.onRemove = onRemove;

            this.VoxelPosition = position;

            transform.localPosition = position;

            canBeRemoved = true;

            CurrentColor = definition.Color;
        }

        public void SetNeighbors(Dictionary<Voxel.Side, VoxelDefinition> neighbors)
        {
            NeighborsDefinition = neighbors;
            CreateShperes();
        }

        /// <summary>
        /// A neighbor on the same platform leaves this side's node visible only while that neighbor
        /// is not visible, so the node marks empty space to build into. A neighbor on another
        /// platform always hides the node.
        /// </summary>
        public void UpdateNodes(Dictionary<Voxel.Side, VoxelController> neighbors)
        {
            foreach (Voxel.Side side in neighbors.Keys)
            {

                if (neighbors[side].GetPlatformId == this.GetPlatformId)
                {
                    UpdateNode(neighbors[side].GetPosition(), !neighbors[side].IsVisible);
                }
                else
                {
                    UpdateNode(neighbors[side].GetPosition(), false);
                }
            }
        }

        /// <summary>
        /// Matches nodes by comparing positions truncated to int on each axis, so 2.0 and 2.9 both
        /// match 2. Afterwards it re-checks whether the container should show. Boundary cubes
        /// always keep it active.
        /// </summary>
        public void UpdateNode(Vector3 position, bool visible)
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                if ((int)node.NeighborDefinition.Position.x == (int)position.x)
                {
                    if ((int)node.NeighborDefinition.Position.y == (int)position.y)
                    {
                        if ((int)node.NeighborDefinition.Position.z == (int)position.z)
                        {
                            node.SetVisible(visible);
                        }
                    }
                }
            }
            // Check if Voxels container should be visible...
            if (IsBoundaryVoxel == false)
            {
                HideIfSurrounded();
            }
            else
            {
                container.SetActive(true);
                // The collider follows IsVisible, so a cube with a pending hide can't be clicked.
                voxelCollider.enabled = IsVisible;
            }
        }

        public string PlatformId { get { return platformId; } }

        public bool IsBoundaryVoxel { get { return isBoundaryVoxel; } }

        /// <summary>
        /// True only above the ground row (y &gt; 0) and when fully enclosed.
        /// </summary>
        public bool IsInnerVoxel()
        {
            return GetPosition().y > 0 && IsSurrounded();
        }

        private void HideIfSurrounded()
        {
            if (IsSurrounded())
            {
                container.SetActive(false);
                voxelCollider.enabled = false;
            }
            else
            {
                container.SetActive(true);
                voxelCollider.enabled = IsVisible;
            }
        }

        /// <summary>
        /// Outer cubes never count as enclosed. A cube with fewer than six nodes also doesn't, for
        /// example when a side had a null neighbor definition and got no node. Otherwise it is
        /// enclosed only if every node is hidden.
        /// </summary>
        private bool IsSurrounded()
        {
            if (IsOuterVoxel)
            {
                return false;
            }
            if (voxelNodes == null || voxelNodes.Count < 6)
            {
                return false;
            }

            foreach (VoxelNodeController node in voxelNodes)
            {
                if (node.Visible)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A hidden node means its neighbor space is taken, so the method returns true when any
        /// node with a definition is hidden.
        /// </summary>
        public bool HasVisibleNeighbor()
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                if (node.Visible == false && node.NeighborDefinition != null)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Overriden
        /// <summary>
        /// Spawns one node for each side whose neighbor definition is not null and keeps the ones
        /// created.
        /// </summary>
        void CreateShperes()
        {
            VoxelNodeController node;
            foreach (Voxel.Side side in this.NeighborsDefinition.Keys)
            {
                node = CreateSphere(this.NeighborsDefinition[side], side);
                if (node != null)
                {
                    voxelNodes.Add(node);
                }
            }
        }

        VoxelNodeController CreateSphere(VoxelDefinition neighborDefinition, Voxel.Side side)
        {
            if (neighborDefinition == null)
            {
                return null;
            }

            // Passing false keeps the prefab's local transform under the sphere container.
            GameObject sphere = GameObject.Instantiate(nodePrefab, this.sphereContainer.transform, false);

            VoxelNodeController controller = sphere.GetComponent<VoxelNodeController>();
            // Gives the node this cube's color, its neighbor definition and its side. A node tap
            // becomes a create request for that side, and a node hold goes to this cube's OnHold.
            controller.Setup(definition.Color, neighborDefinition, OnClickNode, OnHold, side);
            return controller;
        }

        /// <summary>
        /// Ignores null. It tints cubeOK even with a wrong color, but SetIsRightColor then hides
        /// cubeOK and drops the error mesh. The wrong state stays invisible until an animated show
        /// fetches the error mesh. A color counts as right if it equals the definition color as
        /// given or after ColorUtils.FormatColorString.
        /// </summary>
        public virtual void SetSelectedColor(string color)
        {
            if (color != null)
            {
                this.CurrentColor = color;
                TextureChanger.Instance.TintTexture(this.cubeOK, color);
                SetIsRightColor(color == definition.Color || ColorUtils.FormatColorString(color) == definition.Color);
            }
        }

        public void TintColor(string color)
        {
            TextureChanger.Instance.TintTexture(this.cubeOK, color);
        }

        protected virtual void SetupTexture(VoxelDefinition definition)
        {
            TextureChanger.Instance.TintTexture(this.cubeOK, definition.Color);
            SetIsRightColor(true);
        }

        /// <summary>
        /// Any error mesh goes back to the pool whether or not the color is right. The cubeError
        /// property fetches a fresh one when it is next needed.
        /// </summary>
        public void SetIsRightColor(bool isOk)
        {
            isRightColor = isOk;
            cubeOK.gameObject.SetActive(isOk);
            if (_cubeError != null)
            {
                ResourceManager.Instance.ReturnObjectToPool(this._cubeError.gameObject);
                _cubeError = null;
            }
        }


        public VoxelDefinition GetDefinition()
        {
            return this.definition;
        }

        /// <summary>
        /// Local position, which UpdateNode compares with each node's neighbor position.
        /// </summary>
        public Vector3 GetPosition()
        {
            return transform.localPosition;
        }

        /// <summary>
        /// Reads the definition's y, not the current transform, so a cube moved by an explosion
        /// still reports its grid row.
        /// </summary>
        public bool IsFirstLevelVoxel()
        {
            return this.definition.Position.y == 0;
        }

        public Vector3 GetWorldPosition()
        {
            return this.transform.position;
        }

        public int GetSize()
        {
            return 1;
        }
        #endregion

        /// <summary>
        /// Taps on nodes of a hidden or pending-hide cube are ignored.
        /// </summary>
        void OnClickNode(Voxel.Side side)
        {
            if (!IsVisible)
            {
                return;
            }

            this.onCreate(this, side);
        }

        

        /// <summary>
        /// Inactive cubes are ignored. With giveImpulse, the cube gets a random tilt and an
        /// impulse. Unity's int Random.Range excludes the maximum, so the tilt is -15 to 14
        /// degrees, the sideways force -40 to 39 and the upward force 10 to 19.
        /// </summary>
        public void ReceiveBombExplotion(bool giveImpulse, bool visibleAfterExplotion)
        {
            if (!this.isActiveAndEnabled)
            {
                return;
            }

            Rigidbody rigidBody = this.gameObject.AddComponent<Rigidbody>();

            if (giveImpulse)
            {
                this.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-15, 15));
                rigidBody.AddForce(UnityEngine.Random.Range(-40, 40), UnityEngine.Random.Range(10, 20), UnityEngine.Random.Range(-40, 40), ForceMode.Impulse);
            }

            StartCoroutine(ResetAfterExplotion(rigidBody, visibleAfterExplotion));

        }

        /// <summary>
        /// After 2.2 s it removes the Rigidbody, restores rotation and the stored position, marks
        /// the cube correct and applies visibility without animation.
        /// </summary>
        IEnumerator ResetAfterExplotion(Rigidbody rigidBody, bool visibleAfterExplotion)
        {
            yield return new WaitForSeconds(2.2f);
            Destroy(rigidBody);
            this.transform.localRotation = Quaternion.identity;
            this.transform.localPosition = this.VoxelPosition;
            this.SetIsRightColor(true);
            this.SetVisibility(visibleAfterExplotion);
        }

        /// <summary>
        /// Removal is blocked only by canBeRemoved; visibility is not checked here.
        /// </summary>
        public override void OnHold()
        {
            if (!this.canBeRemoved)
            {
                return;
            }

            onRemove(this);
        }

        /// <summary>
        /// Fake cubes set up by SetupFakeIncorrectVoxel have no tap callback, so the null check
        /// guards them.
        /// </summary>
        public override void OnTap()
        {
            if (!IsVisible)
            {
                return;
            }
            if (onTap != null)
            {
                onTap(this, Voxel.Side.None);
            }
        }

        /// <summary>
        /// Deactivates the object holding the first Renderer found under each node.
        /// </summary>
        public void DisableChildrenRenderers()
        {
            foreach (VoxelNodeController child in voxelNodes)
            {
                child.GetComponentInChildren<Renderer>().gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Tints every node, hidden or not. VoxelNodeController.TintColor adds the node prefix to
        /// the color.
        /// </summary>
        public void TintNodes(string color)
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                node.TintColor(color); // the node itself: a hidden (inactive) node finds no component in its children
            }
        }

        /// <summary>
        /// Puts each node back to its neighbor's color.
        /// </summary>
        public void ResetNodesTint()
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                node.ResetTintColor();
            }
        }

        public void ShowNodesView()
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                node.ShowView();
            }
        }

        public void HideNodesView()
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                node.HideView();
            }
        }
    }
}
