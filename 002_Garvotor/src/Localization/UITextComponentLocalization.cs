/*
 * Applies localized text and fonts to a legacy UnityEngine.UI Text label. It works the same way as
 * the TextMeshPro variant, but for the built-in Text component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Localization
{
    /// <summary>
    /// RequireComponent makes Unity add a Text component if the object has none, so the label the
    /// base class works on should exist.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class UITextComponentLocalization : AbstractLabelLocalization<Text>
    {
        protected override void SetLabelText(Text label, string text)
        {
            label.text = text;
        }

        protected override void SetLabelFont(Text label, Object font)
        {
            // Any object that is not a Font becomes null through the as-cast, which clears the
            // label's font.
            label.font = font as Font;
        }

        protected override bool IsDynamicText(Text label)
        {
            return LocalizationManager.IsDynamicText(label.text);
        }

        protected override string GetDefaultFontId(Text label)
        {
            return LocalizationManager.GetDefaultFontId(label.font);
        }
    }
}
