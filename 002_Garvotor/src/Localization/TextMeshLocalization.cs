/*
 * Applies localized text and fonts to a TextMeshPro label. The shared label-localization base
 * decides what to apply, and these overrides write it to the label or ask LocalizationManager
 * about the label's current text and font.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Localization
{
    public class TextMeshLocalization : AbstractLabelLocalization<TMP_Text>
    {
        protected override void SetLabelText(TMP_Text label, string text)
        {
            label.text = text;
        }

        protected override void SetLabelFont(TMP_Text label, Object font)
        {
            // A font object that is not a TMP_FontAsset turns into null here, which leaves the
            // label without a font.
            label.font = font as TMP_FontAsset;
        }

        protected override bool IsDynamicText(TMP_Text label)
        {
            return LocalizationManager.IsDynamicText(label.text);
        }

        protected override string GetDefaultFontId(TMP_Text label)
        {
            if (label.font == null)
                return null;

            return LocalizationManager.GetDefaultFontId(label.font);
        }
    }
}
