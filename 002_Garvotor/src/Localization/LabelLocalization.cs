/*
 * Non-generic base for localized labels. It lets LocalizationHelper find every kind of label under
 * a GameObject and refresh it without knowing its component type.
 */
namespace Garvotor.Localization {

	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public abstract class LabelLocalization : MonoBehaviour, ILabelLocalization {

		public const string DEFAULT_ID = "TID_MISSING_ID";

		/// <summary>
		/// Position i supplies the value for slot "@%" followed by i+1 when a dictionary is passed
		/// to Refresh.
		/// </summary>
		[Space(10)]
        [Tooltip("Map Strings to array Index")]
        public string[] ReplaceKeys;

		[Space(10)]
		[Tooltip("Localization TID")]
		public string localizationId = DEFAULT_ID;

		[Space(10)]
		[Tooltip("If TRUE only localize fonts")]
		public bool IgnoreLocalization;

        #region ILabelLocalization Impl
		public abstract void Refresh();
        public abstract void Refresh(object replaceObj);
        public abstract void Refresh(Dictionary<string, object> replaceObjs);
	    public abstract void Refresh(params object[] replaceObjs);
	    public abstract void RefreshTemplate(Dictionary<string, object> replaceObjs);

        public abstract bool MissingTID { get; }
        public abstract string Tid { get; }
        #endregion
    }
}
