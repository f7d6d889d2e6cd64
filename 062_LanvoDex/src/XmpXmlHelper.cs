// Writes a value into an XMP element: text (string, number in the invariant culture) or, for a structure added to
// an array, the structure's fields and attributes moved into the array item. Held by no folder; written from its
// callers 062 XmpArrayProperty (SetXmlValue(item, value / structure.XmlData)) and 024 XmpSimpleValue (spr5265.dzl,
// the same call under the obfuscated copy's names; joined in RenamedTypes.PdfCore.cs).
using System;
using System.Globalization;
using System.Xml;

internal static class XmpXmlHelper
{
    internal static void SetXmlValue(XmlElement element, string value)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        element.InnerText = value;
    }

    internal static void SetXmlValue(XmlElement element, int value)
    {
        SetXmlValue(element, value.ToString(CultureInfo.InvariantCulture));
    }

    internal static void SetXmlValue(XmlElement element, float value)
    {
        SetXmlValue(element, value.ToString(CultureInfo.InvariantCulture));
    }

    internal static void SetXmlValue(XmlElement element, XmlNode value)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (value.Attributes != null)
        {
            foreach (XmlAttribute attribute in value.Attributes)
            {
                element.Attributes.Append((XmlAttribute)attribute.CloneNode(true));
            }
        }
        while (value.FirstChild != null)
        {
            element.AppendChild(value.FirstChild);
        }
        if (value.ParentNode != null)
        {
            value.ParentNode.RemoveChild(value);
        }
    }

    internal static void dzl(XmlElement element, string value)
    {
        SetXmlValue(element, value);
    }
}
