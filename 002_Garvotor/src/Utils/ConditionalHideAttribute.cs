/*
 * Inspector attribute that stores which field controls a member's display and how. It has no
 * behavior of its own, so an editor drawer must read these values. The constructors set the first
 * source field and the two flags, and both flags default to false.
 */
using System;
using UnityEngine;

namespace Garvotor.Utils
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public class ConditionalHideAttribute : PropertyAttribute
    {
        //The name of the bool field that will be in control
        public string ConditionalSourceField = string.Empty;
        /// <summary>
        /// Set by no constructor. It can only be supplied as a named argument, for example
        /// ConditionalSourceField2 = "other".
        /// </summary>
        public string ConditionalSourceField2 = string.Empty;
        //TRUE = Hide in inspector / FALSE = Disable in inspector 
        public bool HideInInspector = false;
        public bool Inverse = false;

        public ConditionalHideAttribute(string conditionalSourceField)
        {
            this.ConditionalSourceField = conditionalSourceField;
            this.HideInInspector = false;
            this.Inverse = false;
        }

        public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
        {
            this.ConditionalSourceField = conditionalSourceField;
            this.HideInInspector = hideInInspector;
            this.Inverse = false;
        }

        public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse)
        {
            this.ConditionalSourceField = conditionalSourceField;
            this.HideInInspector = hideInInspector;
            this.Inverse = inverse;
        }
    }
}
