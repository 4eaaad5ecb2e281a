/*
 * Colours a model's rarity hexagon images (the gradients on them) by the model's rarity: common,
 * rare, exceptional or personal; a model the player has none of shows the empty look.
 */
using System.Collections.Generic;
using Game.Data.Player.Inventory;
using UnityEngine;

namespace Game.UI
{
    public class RarityHexUIGradient : MonoBehaviour
    {
        /// <summary>
        /// The hexagon images whose gradient follows the rarity.
        /// </summary>
        public List<UIGradient> Images = new List<UIGradient>();

        public Gradient CommonGradient = new Gradient();
        public Gradient RareGradient = new Gradient();
        public Gradient ExceptionalGradient = new Gradient();
        public Gradient PersonalGradient = new Gradient();

        /// <summary>
        /// The look of a model the player has none of.
        /// </summary>
        public Gradient EmptyGradient = new Gradient();

        public ModelRarity Rarity { get; private set; }

        public bool Filled { get; private set; }

        public void SetImagesGradients(ModelRarity rarity, bool filled)
        {
            Rarity = rarity;
            Filled = filled;

            var gradient = filled ? GetGradient(rarity) : EmptyGradient;
            foreach (var image in Images)
            {
                if (image == null)
                {
                    continue;
                }

                image.enabled = false;
                image.EffectGradient = gradient;
                image.enabled = true;
            }
        }

        public Gradient GetGradient(ModelRarity rarity)
        {
            switch (rarity)
            {
                case ModelRarity.RARE:
                    return RareGradient;
                case ModelRarity.EXCEPTIONAL:
                    return ExceptionalGradient;
                case ModelRarity.PERSONAL:
                    return PersonalGradient;
                default:
                    return CommonGradient;
            }
        }
    }
}
