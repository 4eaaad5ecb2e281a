/*
 * Connects the label localization flow to a TextMeshPro UGUI component, swapping fonts as
 * TMP_FontAsset objects.
 */
using Garvotor.Localization;
using TMPro;
using Object = UnityEngine.Object;
using UnityEngine;

namespace Garvotor.Localization {

    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextMeshComponentLocalization : AbstractLabelLocalization<TextMeshProUGUI> {

        protected override void SetLabelText(TextMeshProUGUI label, string text) {
            label.text = text;
        }

        protected override void SetLabelFont(TextMeshProUGUI label, Object font)
        {
            // Anything that is not a TMP_FontAsset is assigned as null.
            label.font = font as TMP_FontAsset;
        }

        protected override bool IsDynamicText(TextMeshProUGUI label) {
            return LocalizationManager.IsDynamicText(label.text);
        }

        /// <summary>
        /// The TMP font asset is passed through as the object whose name is looked up in the
        /// default font table.
        /// </summary>
        protected override string GetDefaultFontId(TextMeshProUGUI label) {
            return LocalizationManager.GetDefaultFontId(label.font);
        }
    }
}
