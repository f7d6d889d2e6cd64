/*
 * Holds the application-level non-visual properties of a drawing element: two optional flags
 * (isPhoto, userDrawn), an optional placeholder, custom data and a list of extensions. LoadFromXml
 * fills these fields from XML and ReadFrom fills them from a binary record. GetRelationshipTarget
 * writes them back as XML and GetBytes writes them as bytes. In the binary form the flags sit
 * between ElementBeginMarker and ElementEndMarker with tags 0 and 1, followed by child elements
 * with their own tags, so the tag numbers in GetBytes and ReadFrom must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Xml;
internal class ApplicationNonVisualDrawingProps : DrawingElement
{
    /// <summary>
    /// Left null until an isPhoto attribute or binary tag 0 is read; UserDrawn works the same way
    /// with userDrawn and tag 1.
    /// </summary>
    internal Nullable<bool> IsPhoto;

    internal Nullable<bool> UserDrawn;

    internal PlaceholderShape Placeholder;

    internal CustomShapeData CustomData;

    /// <summary>
    /// Both constructors create this list empty, so LoadFromXml can add to it without a null check;
    /// each extLst child adds one entry.
    /// </summary>
    internal List<MediaExtension> Extensions;

    internal ApplicationNonVisualDrawingProps()
        {
            Extensions = new List<MediaExtension>();
        }

    internal ApplicationNonVisualDrawingProps(string tagName) : 
        base(tagName)
        {
            Extensions = new List<MediaExtension>();
        }

    internal override byte[] GetBytes()
        {
            // Flag tags 0 and 1 here must match the cases in ReadFrom; child slots 0 to 2 are
            // written after the end marker.
            class121_0.method_54(UnitConverter.ElementBeginMarker);
            class121_0.method_58(0, IsPhoto);
            class121_0.method_58(1, UserDrawn);
            class121_0.method_54(UnitConverter.ElementEndMarker);
            method_10(0, Placeholder);
            method_8(1, CustomData);
            method_9(2, 0, Extensions);
            return class121_0.method_121();
        }

    internal override void ReadFrom(BinaryStream stream)
        {
            // num bounds this record: the method_116 value plus the method_99 value plus 4. Both
            // loops stop there, and method_90 is called with it at the end.
            long num = stream.method_116() + stream.method_99() + 4;
            // Called once before the first tag byte is read, matching the single
            // ElementBeginMarker that GetBytes writes first.
            stream.method_91(1L);
            byte b = stream.method_93();
            while (b != UnitConverter.ElementEndMarker)
            {
                switch (b)
                {
                    case 1:
                        UserDrawn = new bool?(stream.method_95());
                        break;
                    case 0:
                        IsPhoto = new bool?(stream.method_95());
                        break;
                }
                b = stream.method_93();
            }
            // Only child tag 0 (Placeholder) is decoded here; for any other tag byte method_115 is
            // called instead.
            while (stream.method_116() < num)
            {
                if (stream.method_93() == 0)
                {
                    Placeholder = new PlaceholderShape();
                    Placeholder.ReadBinary(stream);
                }
                else
                {
                    stream.method_115();
                }
            }
            stream.method_90(num);
        }

    internal override string GetRelationshipTarget(string tagName)
        {
            stringBuilder_0.Append("<").Append(tagName);
            vmethod_13("isPhoto", IsPhoto);
            vmethod_13("userDrawn", UserDrawn);
            stringBuilder_0.Append(">");
            vmethod_39(Placeholder, "p:ph");
            vmethod_39(CustomData, null);
            stringBuilder_0.Append("</").Append(tagName).Append(">");
            return stringBuilder_0.ToString();
        }

    internal override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
            foreach (XmlAttribute item in node.Attributes)
            {
                string localName = item.LocalName;
                // Attributes other than isPhoto and userDrawn are ignored.
                if (!(localName == "isPhoto"))
                {
                    if (localName == "userDrawn")
                    {
                        UserDrawn = new bool?(vmethod_0(item.Value));
                    }
                }
                else
                {
                    IsPhoto = new bool?(vmethod_0(item.Value));
                }
            }
            foreach (XmlNode item2 in node.ChildNodes)
            {
                string localName = item2.LocalName;
                if (!(localName == "ph"))
                {
                    // Any child that is neither ph nor extLst is taken as CustomData, so if there
                    // are several such children the last one wins.
                    if (!(localName == "extLst"))
                    {
                        CustomData = new CustomShapeData();
                        CustomData.vmethod_7(item2);
                    }
                    else
                    {
                        MediaExtension val = new MediaExtension();
                        val.ReadXml(item2);
                        Extensions.Add(val);
                    }
                }
                else
                {
                    Placeholder = new PlaceholderShape();
                    Placeholder.LoadFromXml(item2);
                }
            }
        }
}
