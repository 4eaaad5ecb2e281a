/*
 * Refreshes every LabelLocalization under a GameObject, including inactive ones, with one set of
 * values. The GameObject overloads return the labels they refreshed, so callers can keep that
 * array and use the array overloads later without searching the hierarchy again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Garvotor.Localization {

    public class LocalizationHelper {
        /// <summary>
        /// Only labels with ReplaceKeys are refreshed. They are moved to the front of the found
        /// array, which is then shrunk; five labels of which two have keys yield an array of two.
        /// </summary>
        public static LabelLocalization[] RefreshDynamicLabels(GameObject target, Dictionary<string, object> replaceObj) {
            var labels = target.GetComponentsInChildren<LabelLocalization>(true);
            int count = 0;

            foreach(var label in labels) {
                if(label.ReplaceKeys.Length > 0) {
                    label.Refresh(replaceObj);
                    labels[count] = label;
                    count++;
                }
            }

            Array.Resize(ref labels, count);
            
            return labels;
        }
        
        public static void RefreshDynamicLabels(LabelLocalization[] dynamicLabels, Dictionary<string, object> replaceObj)
        {
            foreach (var label in dynamicLabels)
            {
                if(label.ReplaceKeys.Length > 0) {
                    label.Refresh(replaceObj);
                }
            }
        }

        /// <summary>
        /// Every label found is refreshed, so the returned array is the full list.
        /// </summary>
        public static LabelLocalization[] RefreshTemplateLabels(GameObject target, Dictionary<string, object> replaceObj)
        {
            var labels = target.GetComponentsInChildren<LabelLocalization>(true);
            int count = 0;

            foreach (var label in labels)
            {
                label.RefreshTemplate(replaceObj);
                labels[count] = label;
                count++;
            }

            Array.Resize(ref labels, count);
            
            return labels;
        }
        
        /// <summary>
        /// The same, for a single value: every label's {key} becomes value.
        /// </summary>
        public static LabelLocalization[] RefreshTemplateLabels(GameObject target, string key, object value)
        {
            return RefreshTemplateLabels(target, new Dictionary<string, object> { { key, value } });
        }

        public static void RefreshTemplateLabels(LabelLocalization[] dynamicLabels, Dictionary<string, object> replaceObj)
        {
            foreach (var label in dynamicLabels)
            {
                label.RefreshTemplate(replaceObj);
            }
        }
    }
}
