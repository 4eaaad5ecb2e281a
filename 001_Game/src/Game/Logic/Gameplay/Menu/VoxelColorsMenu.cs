/*
 * Front for the palette container that also slides the menu in and out. In autocolor mode the
 * palette collapses to one uncolored default color whose stock equals the blueprint's voxel count.
 * Every stock call is then redirected to that color, whatever color it is given. SetupColorPalette
 * sets the mode, so it has to run before any stock call; until then the colored path is used.
 */
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.Utils;
using Game.Facades;
using Game.GameData;
using UnityEngine;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorsMenu : MonoBehaviour
    {
        public VoxelColorItemsContainer VoxelColorItems;
        public TweenRectPosition ContainerPositionTween;
        public GameObject colorsContainer;
        /// <summary>
        /// True in autocolor mode, and set only by SetupColorPalette.
        /// </summary>
        bool _isPacing;

        void Awake()
        {
            // Starts hidden by snapping the container off screen without a tween.
            Hide(false);
        }

        public void StartGame()
        {
            VoxelColorItems.StartGame();
        }

        public virtual void SetupColorPalette(BlueprintDefinition bpDef, List<string> order, bool isAutocolor)
        {
            _isPacing = isAutocolor;
            if (!_isPacing)
            {
                VoxelColorItems.SetupColorPalette(bpDef.Palette, bpDef.PaletteStock, order);
            }
            else
            {
                // Example: a blueprint of 50 voxels gives a single entry of the default color with
                // stock 50.
                string[] palette = { GameplayFacade.Instance.GetUncoloredDefault() };
                Dictionary<string, int> stock = new Dictionary<string, int>
                {
                    {GameplayFacade.Instance.GetUncoloredDefault(), bpDef.VoxelsDef.Length}
                };
                var orderList = new List<string> {GameplayFacade.Instance.GetUncoloredDefault()};
                VoxelColorItems.SetupColorPalette(palette, stock, orderList);
            }
        }

        public int GetStockCount()
        {
            return VoxelColorItems.GetStockCount();
        }

        public virtual void RemoveVoxelsFromStock(string color, int amount)
        {
            if (!_isPacing)
            {
                VoxelColorItems.RemoveVoxelsFromStock(color, amount);
            }
            else
            {
                VoxelColorItems.RemoveVoxelsFromStock(GameplayFacade.Instance.GetUncoloredDefault(), amount);
            }
        }

        public virtual void RemoveVoxelFromStock(string color)
        {
            if (!_isPacing)
            {
                VoxelColorItems.RemoveVoxelsFromStock(color, 1);
            }
            else
            {
                VoxelColorItems.RemoveVoxelsFromStock(GameplayFacade.Instance.GetUncoloredDefault(), 1);
            }
        }

        public virtual void ReturnVoxelToStock(string color)
        {
            if (!_isPacing)
            {
                VoxelColorItems.ReturnVoxelToStock(color);
            }
            else
            {
                VoxelColorItems.ReturnVoxelToStock(GameplayFacade.Instance.GetUncoloredDefault());
            }
        }

        public void ResetAllStock(bool animate)
        {
            VoxelColorItems.ResetAllStock(animate);
        }

        public void RefreshStock()
        {
            VoxelColorItems.RefreshStock();
        }

        /// <summary>
        /// Animated showing plays the tween forward and animated hiding plays it backward. The
        /// instant paths snap the anchored position to y 20 when shown and y -213 when hidden.
        /// </summary>
        public void Show(bool anim = true)
        {
            if (anim)
            {
                ContainerPositionTween.Play(true);
            }
            else
            {
                ContainerPositionTween.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 20, 0);
            }
        }

        public void Hide(bool anim = true)
        {
            if (anim)
            {
                ContainerPositionTween.Play(false);
            }
            else
            {
                ContainerPositionTween.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -213, 0);
            }
        }

        /// <summary>
        /// Hides only the colors container; the menu itself and its position stay as they are.
        /// </summary>
        public void HideColors()
        {
            colorsContainer.SetActive(false);
        }

        /// <summary>
        /// Destroys the menu's whole GameObject together with its children.
        /// </summary>
        public void Dispose()
        {
            Destroy(gameObject);
        }
    }
}
