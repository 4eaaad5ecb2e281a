/*
 * Maps font roles to concrete font assets per language, so labels can swap fonts when the language
 * changes. A label's current font is first matched by name against DefaultLang to find its role
 * id. That id is then looked up in the entry for the active language, or in DefaultLang when that
 * language has no entry. Both classes are serializable, so the lists are filled in on
 * LocalizationConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garvotor.Localization {

	[Serializable]
	public class FontsManager {
	    //////////////////////////////////////////////
		#region Internal Types
		//////////////////////////////////////////////

	    [Serializable]
		public class FontDefinition {
            public string Id;
			public Object Font;
		}

		[Serializable]
		public class LangDefinition {
            public LocalizationManager.Language Lang;
			public List<FontDefinition> Fonts = new List<FontDefinition>();

			public void AddFont(Object font, string id) {
				FontDefinition fd = new FontDefinition();
				fd.Id = id;
				fd.Font = font;
				Fonts.Add(fd);
			}

			/// <summary>
			/// Replaces only the first entry with a matching id. AddFont instead appends even when
			/// the id already exists, and lookups then return the first entry.
			/// </summary>
			public void AddOrReplaceFont(string id, Object font) {
				for(int i = 0; i < Fonts.Count; i++) {
					if(id == Fonts[i].Id) {
						Fonts[i].Font = font;
						return;
					}
				}

				FontDefinition fd = new FontDefinition();
				fd.Id = id;
				fd.Font = font;
				Fonts.Add(fd);
			}

			/// <summary>
			/// Matches by asset name rather than by reference, so a different asset with the same
			/// name resolves to the same id.
			/// </summary>
			public string GetFontId(Object font) {
				if(font == null) {
					throw new ArgumentNullException("font");
				}

				for(int i = 0; i < Fonts.Count; i++) {
					if(font.name == Fonts[i].Font.name){
						return Fonts[i].Id;
					}
				}

				if (Fonts.Count <= 0) {
					throw new Exception("Fonts configurations not loaded yet!");
				} else {
					throw new Exception("Doesn't exist a configuration for font \"" + font.name + "\"!");
				}
			}

			public Object GetFont(string id, bool strict = true) {
				if(id == null) {
					throw new ArgumentNullException("id");
				}

				for(int i = 0; i < Fonts.Count; i++) {
					if(id == Fonts[i].Id){
						return Fonts[i].Font;
					}
				}

				if(strict) {
					throw new Exception("Doesn't exist a configuration for id \"" + id + "\"!");
				} else {
					return null;
				}
			}

			/// <summary>
			/// Unlike GetFontId, this compares the objects themselves through Unity's equality, not
			/// their names.
			/// </summary>
			public bool ContainsFont(Object font) {
				for(int i = 0; i < Fonts.Count; i++) {
					if(Fonts[i].Font == font){
						return true;
					}
				}

				return false;
			}
		}

		//////////////////////////////////////////////
		#endregion
		#region Fields
		//////////////////////////////////////////////

		public LangDefinition DefaultLang = new LangDefinition();

		public List<LangDefinition> Languages = new List<LangDefinition>();

		#endregion
		//////////////////////////////////////////////
		#region Methods
		//////////////////////////////////////////////

		public Object GetFont(LocalizationManager.Language lang, string fontId) {
			for(int i = 0; i < Languages.Count; i++) {
				if(lang == Languages[i].Lang) {
					return Languages[i].GetFont(fontId);
				}
			}

			return DefaultLang.GetFont(fontId);
		}

		#endregion
	}
}
