/*
 * Base view for one feature's layer inside the unlocked-feature popup. Initialize runs SetSprite,
 * then SetLayerData, then SetBackgroundGradient, and subclasses override these hooks and
 * SetOnConfirmCallback to fill in a concrete feature.
 */
using Garvotor.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Utils.Assets;

namespace Game.UI
{
    public class GameFeatureView : MonoBehaviour
    {
        public GameFeatureUnlockable GameFeature;
        public Image PopupSprite;
        public Button ConfirmButton;
        public Color ConfirmButtonColor;
        public Sprite ConfirmButtonBorderSprite;
        public Image ConfirmButtonBorder;
        public UIGradient BackgroundGradient;
        public List<Gradient> BackgroundGradientColors;

        public virtual void Initialize()
        {
            SetSprite();
            SetLayerData();
            SetBackgroundGradient();
        }

        /// <summary>
        /// The base version registers nothing, so the confirm button only reacts if a subclass
        /// overrides this and wires ConfirmButton.
        /// </summary>
        public virtual void SetOnConfirmCallback(Action<Action> onConfirmCallback)
        {

        }

        protected virtual void SetSprite()
        {

        }

        /// <summary>
        /// Helper for SetSprite overrides. When AssetsManager returns null, the path is logged as
        /// an error and PopupSprite keeps whatever sprite it already had.
        /// </summary>
        protected void SetImageSprite(string path)
        {
            var sprite = AssetsManager.Load<Sprite>(path);

            if (sprite != null)
            {
                PopupSprite.sprite = sprite;
            }
            else
            {
                Debug.LogError("Couldn't find sprite for path: " + path);
            }
        }

        /// <summary>
        /// Tints the button's target graphic and swaps its border sprite from the serialized
        /// fields. Overrides call this after their own work.
        /// </summary>
        protected virtual void SetLayerData()
        {
            ConfirmButton.targetGraphic.color = ConfirmButtonColor;
            ConfirmButtonBorder.sprite = ConfirmButtonBorderSprite;
        }

        protected virtual void SetBackgroundGradient()
        {

        }
    }
}
