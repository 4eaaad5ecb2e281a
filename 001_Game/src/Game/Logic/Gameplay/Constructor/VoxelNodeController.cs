/*
 * Represents one clickable marker on a cube, pointing to the neighbor space on one side. The
 * owning cube calls Setup, which records the neighbor, rotates the marker with Voxel.NodeRotation
 * for its side and tints it from the neighbor's color with the node prefix. Taps report the side
 * back, and holds call the owner's hold action. SetVisible both toggles the object and records the
 * flag the owner reads to decide whether it is enclosed.
 */
using Garvotor.Tweening;
using Game.GameData;
using Game.UI;
using Game.Utils;
using System;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelNodeController : ClickeableGameObject
    {

        /* Voxel Sphere Definition */
        public Voxel.Side side;
        /* Voxel Actions */
        Action<Voxel.Side> onClick;
        Action onHold;
        /* Voxel Sphere Instances */
        public GameObject circle;

        GameObject nodePrefab;
        public GameObject view;

        public VoxelDefinition NeighborDefinition { get; protected set; }

        /// <summary>
        /// Set to true by Setup and changed afterwards only by SetVisible.
        /// </summary>
        bool visible;
        public bool Visible
        {
            get { return visible; }
        }

        /// <summary>
        /// Scale of the view at Setup time; ShowView tweens back to it.
        /// </summary>
        Vector3 _initialScale;
        float _randomAnimDuration;
        float _randomAnimDelay;

        public void Setup(string parentColor, VoxelDefinition neighborDefinition, Action<Voxel.Side> onClick, Action onHold, Voxel.Side side)
        {
            this.NeighborDefinition = neighborDefinition;
            this.onClick = onClick;
            this.onHold = onHold;
            this.visible = true;

            this._initialScale = view.transform.localScale;
            // Each node draws its own duration of 0.3 to 0.5 s and delay of 0 to 0.2 s, so nodes
            // animate on different timings.
            _randomAnimDuration = UnityEngine.Random.Range(0.3f, 0.5f);
            _randomAnimDelay = UnityEngine.Random.Range(0f, 0.2f);

            SetPosition(side);
            SetupTexture(neighborDefinition);
        }

        public void TintColor(string color)
        {
            // The first MeshRenderer in the children, the node included; it is searched again on
            // every call.
            MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
            color = TextureChanger.PREFIX_NODE + color;
            TextureChanger.Instance.TintTexture(renderer, color);
        }

        public void ResetTintColor()
        {
            SetupTexture(this.NeighborDefinition);
        }

        public void SetVisible(bool visible)
        {
            this.gameObject.SetActive(visible);
            this.visible = visible;
        }

        protected virtual void SetupTexture(VoxelDefinition definition)
        {
            MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
            string color = TextureChanger.PREFIX_NODE + definition.Color;
            TextureChanger.Instance.TintTexture(renderer, color);
        }

        private void SetPosition(Voxel.Side side)
        {
            this.side = side;
            this.transform.localRotation = Voxel.NodeRotation[side];
        }

        /* Override Methods */

        public override void OnTap()
        {
            onClick(side);
        }

        public override void OnHold()
        {
            onHold();
        }

        public void ShowView()
        {
            // Tweens the view toward its initial scale with the node's own duration and delay.
            Garvotor.Tweening.TweenScale.Begin(this.view, _randomAnimDuration, _initialScale).SetPlayMethod(Tweener.Method.BackwardForwardLoop).SetDelay(_randomAnimDelay);
        }

        public void HideView()
        {
            // Tweens the view toward zero scale with the same per-node timing.
            Garvotor.Tweening.TweenScale.Begin(this.view, _randomAnimDuration, Vector3.zero).SetPlayMethod(Tweener.Method.ForwardBackward).SetDelay(_randomAnimDelay);
        }
    }
}
