/*
 * Shows a blueprint as a preview built from pooled voxel renderers, optionally with a flat shadow
 * for the ground layer. Create clears the previous model, offsets the container to roughly center
 * the model and builds one tinted renderer per voxel definition; voxels at y 0 also get a shadow
 * copy. Clear parks renderers back under the hidden container for reuse, while shadows are
 * destroyed.
 */
using Game.GameData;
using Game.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class ModelPreview
    {
        private BlueprintDefinition bpDef;

        private Transform container;
        private Transform hiddenContainer;
        private GameObject voxelPrefab;
        private GameObject shadowPrefab;
        /// <summary>
        /// voxelsList holds renderers currently shown and pool the idle ones; each renderer sits in
        /// at most one of the two.
        /// </summary>
        private Stack<Renderer> voxelsList;
        private Stack<Renderer> pool;
        private Transform shadowContainer;

        public ModelPreview(Transform hiddenContainer, int poolInitialQty = 0)
        {
            voxelsList = new Stack<Renderer>();
            pool = new Stack<Renderer>();

            this.hiddenContainer = hiddenContainer;
            voxelPrefab = Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Popups/Common/VoxelPreview");
            shadowPrefab = Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Popups/Common/VoxelShadow");

            CreatePool(poolInitialQty);
        }

        private void CreatePool(int qty)
        {
            for (int i = 0; i < qty; i++)
            {
                pool.Push(CreateVoxel());
            }
        }

        private Renderer CreateVoxel()
        {
            return UnityEngine.Object.Instantiate(voxelPrefab, hiddenContainer).GetComponentInChildren<Renderer>();
        }

        /// <summary>
        /// Reuses an idle renderer when there is one and otherwise instantiates a new one, so the
        /// pool grows to the largest model shown.
        /// </summary>
        private Renderer GetFromPool()
        {
            if (pool.Count > 0)
            {
                return pool.Pop();
            }
            else
            {
                return CreateVoxel();
            }
        }

        public void Create(BlueprintDefinition bpDef, Transform container, Transform shadowContainer = null)
        {
            // Clear runs before the fields are replaced, so it empties the previous shadow
            // container rather than the new one.
            Clear();

            this.shadowContainer = shadowContainer;
            this.bpDef = bpDef;
            this.container = container;

            // The cast truncates toward zero: Width 8 gives x = -4, but Width 7 gives -3 rather
            // than -3.5.
            container.localPosition = new Vector3((int)(-0.5 * bpDef.Width), 0, (int)(-0.5 * bpDef.Depth));

            // The shadow is set slightly further back: Width 10 gives x = -5 - 0.4 = -5.4, and
            // Depth 10 gives z = (int)(-5.5) = -5.
            if (shadowContainer != null)
                shadowContainer.localPosition = new Vector3((int)(-0.5 * bpDef.Width) - 0.04f * bpDef.Width, 0, (int)(-0.55 * bpDef.Depth));

            Show();
        }

        public void Clear()
        {
            if (shadowContainer != null)
            {
                UnityUtils.DestroyChildren(shadowContainer);
                shadowContainer.transform.localScale = Vector3.one;
            }
            while (voxelsList.Count > 0)
            {
                Renderer voxelRenderer = voxelsList.Pop();
                voxelRenderer.transform.SetParent(hiddenContainer);
                pool.Push(voxelRenderer);
            }
        }

        /// <summary>
        /// Adds a renderer per voxel on top of whatever is shown; Create is the path that clears
        /// first.
        /// </summary>
        public void Show()
        {
            CreateModel();
        }

        private void CreateModel()
        {
            foreach (VoxelDefinition def in bpDef.VoxelsDef)
            {
                ShowVoxel(def.Position, def.Color);
            }

            // Enlarged only after the whole model is built; Clear sets the scale back to one.
            if(shadowContainer != null)
            shadowContainer.transform.localScale = Vector3.one * 1.1f;
        }

        private void ShowVoxel(Vector3 position, string color)
        {
            Renderer renderer = GetFromPool();
            renderer.transform.SetParent(container);
            renderer.transform.localPosition = position;

            SetColor(renderer, color);

            voxelsList.Push(renderer);

            if(position.y == 0 && shadowContainer != null)
            {
                var shadow = UnityEngine.Object.Instantiate(shadowPrefab, shadowContainer);
                shadow.transform.localScale = Vector3.one;
                shadow.transform.localPosition = position;
            }
        }

        private void SetColor(Renderer renderer, string color)
        {
            TextureChanger.Instance.TintTexture(renderer, $"preview{color}");
        }
    }
}
