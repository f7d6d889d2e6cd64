/*
 * Reads and writes an element with an optional width, an optional height and a preset geometry, in
 * two forms. The XML form is a single self-closing tag with attributes w, h and prst. The binary
 * form is a tagged record between begin and end markers, using tag 0 for width, 1 for height and 2
 * for geometry. ToXml and Serialize build output in the inherited stringBuilder_0 and class121_0.
 */
using System;
using System.Linq;
using System.Xml;

internal class PresetGeometryElement : ElementBase
{
    internal Nullable<int> Width;

    internal Nullable<int> Height;

    internal PresetGeometry Geometry;

    internal PresetGeometryElement()
    {
    }

    internal PresetGeometryElement(string localName) : base(localName)
    {
    }

    internal PresetGeometryElement(string localName, string namespaceUri) : base(localName, namespaceUri)
    {
    }

    internal override string ToXml(string elementName)
    {
        stringBuilder_0.Append("<")
                       .Append(elementName);
        vmethod_23("w", Width);
        vmethod_23("h", Height);
        vmethod_19("prst", Geometry);
        // The tag is closed as empty, so this element carries only attributes and no child
        // content.
        stringBuilder_0.Append("/>");
        return stringBuilder_0.ToString();
    }

    internal override void LoadXml(XmlNode node)
    {
        string attributeName;
        base.LoadXml(node);
        foreach (XmlAttribute attribute in node.Attributes)
        {
            attributeName = attribute.LocalName;
            // Attributes are matched by local name, so any prefix is ignored. Names other than w,
            // h and prst are skipped, and a repeated name overwrites the earlier value.
            if (!(attributeName == "w"))
            {
                if (!(attributeName == "h"))
                {
                    if (attributeName == "prst")
                    {
                        Geometry = new PresetGeometry();
                        Geometry.method_0(attribute.Value);
                    }
                }
                else
                {
                    // int.Parse throws on a non-integer value, so h="10.5" stops the load with an
                    // exception.
                    Height = new Nullable<int>(int.Parse(attribute.Value));
                }
            }
            else
            {
                Width = new Nullable<int>(int.Parse(attribute.Value));
            }
        }
    }

    internal override byte[] Serialize()
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        class121_0.method_50(0, Width);
        class121_0.method_50(1, Height);
        vmethod_17(2, Geometry);
        class121_0.method_54(UnitConverter.ElementEndMarker);
        return class121_0.method_121();
    }

    internal override void Deserialize(BinaryStream stream)
    {
        // end is computed before any field is read, from method_116 plus the int read by method_99
        // plus 4.
        long end = stream.method_116() + stream.method_99() + (long)4;
        stream.method_92((long)1);
        byte tag;
        while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
        {
            if (tag == 0)
            {
                Width = new Nullable<int>(stream.method_99());
            }
            else if (1 == tag)
            {
                Height = new Nullable<int>(stream.method_99());
            }
            else if (2 == tag)
            {
                Geometry = new PresetGeometry();
                Geometry.vmethod_1(stream.method_93());
            }
            else
            {
                // An unknown tag ends the loop early, but the call with end below still runs.
                break;
            }
        }
        stream.method_90(end);
    }
}
