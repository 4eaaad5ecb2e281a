/*
 * Connects the label localization flow to a uGUI Text, setting its text and font directly.
 */
namespace Garvotor.Localization {
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
	public class TextLocalization : AbstractLabelLocalization<Text> {
		protected override void SetLabelText(Text label, string text) {
			label.text = text;
		}

		/// <summary>
		/// A font object that is not a Font is assigned as null.
		/// </summary>
		protected override void SetLabelFont(Text label, UnityEngine.Object font) {
			label.font = font as Font;
		}

		protected override bool IsDynamicText(Text label) {
			return LocalizationManager.IsDynamicText(label.text);
		}

		/// <summary>
		/// A label with no font records a null role id.
		/// </summary>
		protected override string GetDefaultFontId(Text label) {
			if(label.font == null) {
				return null;
			}

			return LocalizationManager.GetDefaultFontId(label.font);
		}
	}
}
