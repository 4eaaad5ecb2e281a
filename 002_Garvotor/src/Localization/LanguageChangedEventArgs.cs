/*
 * Carries the previous and the new language to LanguageChanged handlers; both values are fixed by
 * the constructor.
 */
namespace Garvotor.Localization {
	using UnityEngine;
    using System;

	public class LanguageChangedEventArgs : EventArgs {
        public LanguageChangedEventArgs(LocalizationManager.Language oldLang, LocalizationManager.Language newLang) {
            OldLang = oldLang;
            NewLang = newLang;
        }

        public LocalizationManager.Language OldLang { get; private set; }

        public LocalizationManager.Language NewLang { get; private set; }
	}
}
