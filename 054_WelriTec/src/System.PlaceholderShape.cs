/*
 * Describes a placeholder: its type, orientation, size, index and whether it has a custom prompt.
 * LoadFromXml reads these from attributes, and ToXmlString writes them back as a self-closing
 * element. ToBytes and ReadBinary store them as tags 0 to 4 between ElementBeginMarker and
 * ElementEndMarker, with each enum value held in one byte.
 */
using System;
using System.Xml;
internal class PlaceholderShape : ElementBase
{
    internal Nullable<bool> HasCustomPrompt;

    /// <summary>
    /// Kept as the raw attribute string and written back unchanged, with no numeric check.
    /// </summary>
    internal string Index;

    internal PlaceholderOrientation Orientation;

    internal PlaceholderSize Size;

    internal PlaceholderTypeValue PlaceholderType;

    /// <summary>
    /// The parameterless constructor fixes the tag name to "p:ph".
    /// </summary>
    internal PlaceholderShape() : 
        base("p:ph")
        {
        }

    internal PlaceholderShape(string tagName) : 
        base(tagName)
        {
        }

    internal override void LoadFromXml(XmlNode node)
        {
            foreach (XmlAttribute item in node.Attributes)
            {
                switch (item.LocalName)
                {
                    case "hasCustomPrompt":
                        HasCustomPrompt = new bool?(vmethod_0(item.Value));
                        break;
                    case "idx":
                        Index = item.Value;
                        break;
                    case "orient":
                        // A fresh enum object is built for each attribute, and an invalid orient
                        // or sz value leaves that object's default; for example, sz="double" ends
                        // up as "full" and is stored as byte 0.
                        Orientation = new PlaceholderOrientation();
                        Orientation.SetIfValid(item.Value);
                        break;
                    case "sz":
                        Size = new PlaceholderSize();
                        Size.SetIfValid(item.Value);
                        break;
                    case "type":
                        PlaceholderType = new PlaceholderTypeValue();
                        PlaceholderType.method_0(item.Value);
                        break;
                }
            }
        }

    internal override string ToXmlString(string tagName)
        {
            stringBuilder_0.Append("<").Append(tagName);
            vmethod_19("type", PlaceholderType);
            vmethod_19("orient", Orientation);
            vmethod_19("sz", Size);
            vmethod_35("idx", Index);
            vmethod_13("hasCustomPrompt", HasCustomPrompt);
            // The element is always written self-closing, with no child content.
            stringBuilder_0.Append("/>");
            return stringBuilder_0.ToString();
        }

    internal override byte[] ToBytes()
        {
            class121_0.method_54(UnitConverter.ElementBeginMarker);
            class121_0.method_58(0, HasCustomPrompt);
            class121_0.method_79(1, Index);
            vmethod_17(2, Orientation);
            vmethod_17(3, Size);
            vmethod_17(4, PlaceholderType);
            class121_0.method_54(UnitConverter.ElementEndMarker);
            return class121_0.method_121();
        }

    internal override void ReadBinary(BinaryStream stream)
        {
            long num = stream.method_116() + stream.method_99() + 4;
            // Called once before the first tag, matching the ElementBeginMarker that ToBytes
            // writes first; the loop then reads tags until ElementEndMarker.
            stream.method_91(1L);
            byte b = stream.method_93();
            while (b != UnitConverter.ElementEndMarker)
            {
                switch (b)
                {
                    case 0:
                        HasCustomPrompt = new bool?(stream.method_95());
                        break;
                    case 1:
                        Index = stream.method_108();
                        break;
                    case 2:
                        Orientation = new PlaceholderOrientation();
                        // Each enum tag carries one value byte; for example, tag 3 followed by 1
                        // sets Size to "half", which is what ToByte gives for "half".
                        Orientation.FromByte(stream.method_93());
                        break;
                    case 3:
                        Size = new PlaceholderSize();
                        Size.FromByte(stream.method_93());
                        break;
                    case 4:
                        PlaceholderType = new PlaceholderTypeValue();
                        PlaceholderType.vmethod_1(stream.method_93());
                        break;
                }
                b = stream.method_93();
            }
            stream.method_90(num);
        }
}
