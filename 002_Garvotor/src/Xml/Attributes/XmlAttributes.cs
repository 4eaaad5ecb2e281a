/*
 * The framework's XML binding marks: a member bound to a child element or to an attribute, with the
 * type the attribute's text is read as.
 */
using System;

namespace Garvotor.Xml.Attributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlElementAttribute : Attribute
    {
        public string ElementName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlAttributeAttribute : Attribute
    {
        public string AttributeName { get; set; }

        public Type Type { get; set; }
    }
}
