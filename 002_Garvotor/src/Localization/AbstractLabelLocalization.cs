/*
 * Drives one text component of type T on the same GameObject: it writes the localized text and,
 * when dynamic fonts are on, the font for the current language. The first refresh locates the
 * component, records its locale key and the role id of its starting font, and sets both text and
 * font. Later refreshes set the text only, until the language changes. The last positional or
 * dictionary values are kept, so a language change re-renders the label with the same values.
 * Subclasses supply the component-specific setters.
 */
namespace Garvotor.Localization {

	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Object = UnityEngine.Object;
	
	public abstract class AbstractLabelLocalization<T> : LabelLocalization, ILabelLocalization
		where T : Component
	{
	    protected class LabelInfo<T2> {
            public readonly T2 label;
			public readonly string localeKey;
			public readonly string fontId;

			public LabelInfo(T2 label, string localeKey, string fontId) {
				this.label = label;
				this.localeKey = localeKey;
				this.fontId = fontId;
			}
		}

		public LocalizationManager LocalizationManager { get { return Utils.MonoBehaviourSingleton<LocalizationManager>.Instance; } }

		protected LabelInfo<T> _label;

		protected abstract void SetLabelText(T label, string text);
		protected abstract void SetLabelFont(T label, Object font);
		protected abstract bool IsDynamicText(T label);
		protected abstract string GetDefaultFontId(T label);

	    /// <summary>
	    /// The last values passed to a Refresh overload, reused by ForceRefresh after a language
	    /// change.
	    /// </summary>
	    private object[] _lastReplaceParams;
	    private Dictionary<string, object> _lastReplaceDictionary;

        protected bool shouldSearchLabel { get { return _label == null; } }

		public override bool MissingTID { get { return !this.IgnoreLocalization && (localizationId == DEFAULT_ID || string.IsNullOrEmpty(localizationId)); } }

		public override string Tid { get { return localizationId; } }

		public bool refreshOnInit = true;

		/// <summary>
		/// The first refresh runs before subscribing. With refreshOnInit off, the label is only
		/// located on the first later Refresh call or language change.
		/// </summary>
		void Start() {
			if(refreshOnInit) {
				ForceRefresh(shouldSearchLabel);
			}
			
			if(localizationId == DEFAULT_ID)
			{
				Debug.LogWarningFormat("Missing TID - GameObject: {0} - Parent: {1}", this.gameObject.name, this.transform.parent != null ? this.transform.parent.name : "null");
			}

			LocalizationManager.LanguageChanged += OnLocalizationChanged;
		}


        void OnDestroy() {
            _lastReplaceDictionary = null;
            _lastReplaceParams = null;

            if (this.LocalizationManager != null) {
                LocalizationManager.LanguageChanged -= OnLocalizationChanged;
            }
		}

	    public override void Refresh() {
	        Refresh(GetText, !shouldSearchLabel);
	    }

	    public override void RefreshTemplate(Dictionary<string, object> replaceObjs) {
	        _lastReplaceDictionary = replaceObjs;
	        Refresh(GetTextDictionary, !shouldSearchLabel);
	    }

	    /// <summary>
	    /// Maps dictionary values onto positional slots in ReplaceKeys order. With ReplaceKeys
	    /// ["coins", "level"] and only coins = 5 supplied, the args become 5 and "[!!!level!!!]",
	    /// filling "@%1" and "@%2". An empty ReplaceKeys falls back to a plain refresh.
	    /// </summary>
	    public override void Refresh(Dictionary<string, object> replaceObjs) {
            if(ReplaceKeys.Length > 0) {
                var paramsObjs = new object[ReplaceKeys.Length];

                for(int i = 0; i < ReplaceKeys.Length; i++) {
                    if(replaceObjs.ContainsKey(ReplaceKeys[i])) {
                        paramsObjs[i] = replaceObjs[ReplaceKeys[i]];
                    } else {
						Debug.LogErrorFormat("Missing replace paramater: {0}", ReplaceKeys[i]);
                        paramsObjs[i] = string.Format("[!!!{0}!!!]", ReplaceKeys[i]);
                    }
                }

                Refresh(paramsObjs);
            } else {
                Refresh();
            }
        }

	    public override void Refresh(object replaceObj) {
	        _lastReplaceParams = new object[] {replaceObj};
	        Refresh(GetTextParams, !shouldSearchLabel);
	    }

	    public override void Refresh(params object[] replaceObjs) {
	        _lastReplaceParams = replaceObjs;
	        Refresh(GetTextParams, !shouldSearchLabel);
	    }

        /// <summary>
        /// onlyDynamics true means text only; false also applies the font. A label that has not
        /// been located yet gets its full first refresh inside TrySearchLabels before this call.
        /// </summary>
        protected void Refresh(Func<string, string> getText, bool onlyDynamics) {
            TrySearchLabels();
            Refresh(getText, _label, !onlyDynamics);
	    }

	    /// <summary>
	    /// Requires a located label. SearchLabels leaves _label null if T is missing, which
	    /// subclasses prevent with RequireComponent. With IgnoreLocalization set, the existing text
	    /// is kept and the font is still swapped.
	    /// </summary>
	    protected void Refresh(Func<string, string> getText, LabelInfo<T> labelInfo, bool setFont) {
			if(!this.IgnoreLocalization) {
				var text = getText.Invoke(labelInfo.localeKey);
				SetLabelText(labelInfo.label, text);
			}

			if(this.LocalizationManager.DynamicFontsEnabled && setFont) {
				SetLabelFont(labelInfo.label, this.LocalizationManager.GetFont(labelInfo.fontId));
			}
	    }

	    private string GetText(string key) {
			return this.LocalizationManager.GetText(key);
		}

        private string GetTextDictionary(string key) {
            return this.LocalizationManager.GetText(key, _lastReplaceDictionary);
        }

        private string GetTextParams(string key) {
            return this.LocalizationManager.GetText(key, _lastReplaceParams);
        }

	    /// <summary>
	    /// Sets the plain text and the new language's font first, then re-renders with the
	    /// remembered values without touching the font again.
	    /// </summary>
	    private void OnLocalizationChanged(object sender, LanguageChangedEventArgs args) {
	        DoFirstTextsRefresh();
            ForceRefresh(true);
	    }

	    /// <summary>
	    /// A remembered dictionary takes priority over remembered positional values, since no
	    /// Refresh overload clears the other one.
	    /// </summary>
	    private void ForceRefresh(bool onlyDynamic)
	    {
	        if (_lastReplaceDictionary != null) {
	            Refresh(GetTextDictionary, onlyDynamic);
	        } else if (_lastReplaceParams != null) {
	            Refresh(GetTextParams, onlyDynamic);
	        } else {
	            Refresh(GetText, onlyDynamic);
	        }
	    }

	    protected virtual void TrySearchLabels()
	    {
            if (!shouldSearchLabel) {
                return;
            }

            SearchLabels(gameObject);
            DoFirstTextsRefresh();
        }

        private void DoFirstTextsRefresh() {
            Refresh(GetText, false);
        }

		/// <summary>
		/// The locale key and the default font id are captured once here, so later changes to
		/// localizationId or to the label's font don't affect them. The font id is read before any
		/// font swap, so it names the original font's role.
		/// </summary>
		private void SearchLabels(GameObject container) {
			var label = container.GetComponent<T>();

			if(label != null) {
			    _label = new LabelInfo<T>(label, localizationId, GetDefaultFontId(label));
			}
		}
	}
}
