/*
 * Animates one palette entry: it tints the cube images, shows the cubes-left count and plays the
 * select, unselect, add and remove clips. Whether the entry is selected is stored in the
 * Animator's isSelected bool, which the methods both set and read back, so the order of SetBool
 * and those reads matters. Start wires the finalStep and changeCubesLeftText animation events
 * through the AnimationEventListener on the same object. These events hide the entry at zero stock
 * and refresh the count text. Callers pass the new stock each time, and _currentStock keeps it for
 * those events.
 */
using System;
using System.Collections.Generic;
using Garvotor.Utils.Assets;
using Game.CustomEvents;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.UI.Screens.Gameplay;
using Game.UI.Screens.Gameplay.RushMode;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemAnimator : MonoBehaviour
    {
        private const string ANIM_SELECT_LIST = "SelectList";
        private const string ANIM_UNSELECT_LIST = "UnselectList";
        private const string ANIM_ADD_LIST = "AddList";
        private const string ANIM_ADD_LIST_REAPPEAR = "AddListReappear";
        private const string ANIM_ADD_LIST_UNSELECTED = "AddListUnselected";
        private const string ANIM_REMOVE_LIST_CONTINUE = "RemoveListContinue";
        private const string ANIM_REMOVE_LIST_FINISH = "RemoveListFinish";
        private const string ANIMATION_SELECTED_PARAMETER = "isSelected";
        /// <summary>
        /// The count text appears only at 5 cubes or fewer; a stock of 6 leaves it empty.
        /// </summary>
        private const int MAX_CUBES_LEFT_TEXT = 5;

        public Animator ItemAnimator;
        public GameObject ItemContainer;
        public List<Image> CubesImages;
        public TextMeshProUGUI CubesLeftText;

        private AnimationEventListener _eventListener;
        private int _currentStock;

        void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            _eventListener = GetComponent<AnimationEventListener>();
            _eventListener.AddAction("finalStep", FinalStep);
            _eventListener.AddAction("changeCubesLeftText", ChangeCubesLeftText);
        }

        void FinalStep()
        {
            StockUpdated(_currentStock);
        }

        void ChangeCubesLeftText()
        {
            CubesLeftText.text = (_currentStock <= MAX_CUBES_LEFT_TEXT) ? _currentStock.ToString() : string.Empty;
        }

        public void SetColor(string colorStr)
        {
            // Only RGB comes from the parsed color, and each image keeps its own alpha. A string
            // that fails to parse turns every image opaque white.
            if (ColorUtility.TryParseHtmlString(colorStr, out var color))
            {
                CubesImages.ForEach(cube =>
                {
                    color.a = cube.color.a;
                    cube.color = color;
                });
            }
            else
            {
                CubesImages.ForEach(Cube => Cube.color = Color.white);
                Debug.LogWarning("String [" + colorStr + "] could't be parsed to Color");
            }
        }

        public void SetSelected(bool selected, int stock)
        {
            // Reactivates an entry that was hidden at zero stock once it has stock again. An entry
            // with no stock stays inactive.
            if (!gameObject.activeSelf && stock > 0)
            {
                gameObject.SetActive(true);
            }

            _currentStock = stock;

            if (selected)
            {
                ItemAnimator.Play(ANIM_SELECT_LIST);
            }
            else
            {
                // This is read before the SetBool below, so the unselect clip plays only for an
                // entry that was selected until now.
                if (_currentStock > 0 && IsCurrentItemSelected())
                {
                    ItemAnimator.Play(ANIM_UNSELECT_LIST);
                }
            }

            ItemAnimator.SetBool(ANIMATION_SELECTED_PARAMETER, selected);

            if (selected)
                ChangeCubesLeftText();
        }

        public void AnimateRemoveItem(int stock)
        {
            _currentStock = stock;
            if (!IsCurrentItemSelected())
            {
                if (_currentStock == 0)
                {
                    ItemAnimator.Play(ANIM_REMOVE_LIST_FINISH);
                }
            }
            else
            {
                ItemAnimator.Play(_currentStock > 0 ? ANIM_REMOVE_LIST_CONTINUE : ANIM_REMOVE_LIST_FINISH);
                // Right after Play, the Animator can still report the earlier state. The text is
                // refreshed here only if the continue state is already current; the
                // changeCubesLeftText event is the other path that updates it.
                if (ItemAnimator.GetCurrentAnimatorStateInfo(0).IsName(ANIM_REMOVE_LIST_CONTINUE))
                {
                    ChangeCubesLeftText();
                }
            }
        }

        public void AnimateReturnItem(bool selected, int stock)
        {
            _currentStock = stock;

            ItemAnimator.SetBool(ANIMATION_SELECTED_PARAMETER, selected);
            // A stock of 1 means the entry has just come back from empty, so an unselected entry
            // plays the reappear clip. A selected entry always plays AddList.
            if (_currentStock == 1)
            {
                ItemAnimator.Play(selected ? ANIM_ADD_LIST : ANIM_ADD_LIST_REAPPEAR);
            }
            else
            {
                ItemAnimator.Play(selected ? ANIM_ADD_LIST : ANIM_ADD_LIST_UNSELECTED);
            }
        }

        /// <summary>
        /// The item container and the whole entry are both hidden at zero stock and shown
        /// otherwise.
        /// </summary>
        public void StockUpdated(int stock)
        {
            ItemContainer.SetActive(stock > 0);
           
            gameObject.SetActive(stock > 0);
        }

        private bool IsCurrentItemSelected()
        {
            return ItemAnimator.GetBool(ANIMATION_SELECTED_PARAMETER);
        }
    }
}
