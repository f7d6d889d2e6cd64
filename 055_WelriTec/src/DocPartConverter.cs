/*
 * Reads picture markup from an XmlReader into a DocPicture, walking the picture element's child
 * nodes and copying image source, title, crop, chroma key, border, wrapping and aspect-ratio
 * settings onto it. ReadPicture drives the walk and hands each border-bearing child to ReadBorder
 * together with one side of the picture shape's borders. ReadBorder turns that child's attributes
 * into a border style, line width and shadow flag, and uses ParseBorderStyle to map style names to
 * BorderStyle values. The reader must be positioned on the picture's start element, and it is left
 * on the node that ends the walk.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocPartConverter : IDisposable
{
    /// <summary>
    /// Consumes nodes up to the node whose local name matches the opening element, normally its end
    /// tag. obj must be a DocPicture: otherwise the as-cast yields null and the first member access
    /// on picture throws NullReferenceException.
    /// </summary>
    private void ReadPicture(XmlReader xmlReader, IDocumentObject obj)
    {
        // An empty element has no end tag for the loop below to stop on, so there is nothing to
        // read.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        WelriTec.Fields.DocPicture picture = obj as WelriTec.Fields.DocPicture;
        String elementName = xmlReader.LocalName;
        // Steps past the start element so the loop only sees its children.
        xmlReader.Read();

        // Each pass handles at most one child element and then advances by one node, so text,
        // whitespace and end tags of children are skipped.
        while (xmlReader.LocalName != elementName)
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                switch (xmlReader.LocalName)
                {
                    case "imagedata":
                        {
                            string source = xmlReader.GetAttribute("", attributeDefaults[""]);
                            if (!string.IsNullOrEmpty(source))
                            {
                                bool isHeader = MarkupPrefix.StartsWith("") || MarkupPrefix.StartsWith("");
                                // Width and Height are captured before ResolveImage and written
                                // back after it, so the picture keeps the size it had before the
                                // image was resolved, whatever ResolveImage does to them.
                                float width = picture.Width;
                                float height = picture.Height;
                                ResolveImage(picture, source, isHeader, false);
                                picture.Width = width;
                                picture.Height = height;
                                // The same header flag passed to ResolveImage is recorded on the
                                // picture.
                                picture.IsHeaderPicture = isHeader;
                            }

                            string title = xmlReader.GetAttribute("alt", attributeDefaults[""]);
                            // Title is only replaced when the attribute exists, so an absent
                            // attribute keeps any earlier title.
                            if (title != null)
                            {
                                picture.Title = title;
                            }

                            string crop = xmlReader.GetAttribute("croptop");
                            // Only values ending in "f" are used. The suffix is stripped, the rest
                            // is parsed with the invariant culture and divided by 65536, so
                            // "32768f" becomes 0.5 and "65536f" becomes 1. A value without the
                            // suffix leaves the crop unchanged, and a malformed number makes
                            // float.Parse throw FormatException.
                            if (crop != null && crop.EndsWith("f"))
                            {
                                picture.CropFromTop = float.Parse(crop.Replace("f", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536;
                            }

                            crop = xmlReader.GetAttribute("cropbottom");
                            if (crop != null && crop.EndsWith("f"))
                            {
                                picture.CropFromBottom = float.Parse(crop.Replace("f", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536;
                            }

                            crop = xmlReader.GetAttribute("cropleft");
                            if (crop != null && crop.EndsWith("f"))
                            {
                                picture.CropFromLeft = float.Parse(crop.Replace("f", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536;
                            }

                            crop = xmlReader.GetAttribute("cropright");
                            if (crop != null && crop.EndsWith("f"))
                            {
                                picture.CropFromRight = float.Parse(crop.Replace("f", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536;
                            }

                            string chromaKey = xmlReader.GetAttribute("chromakey");
                            if (chromaKey != null)
                            {
                                // The chroma key is parsed only when the attribute is present,
                                // otherwise the picture's existing key stays.
                                picture.ChromaKey = ParseColor2(chromaKey);
                            }

                            break;
                        }

                    case "type":
                        {
                            string name = xmlReader.GetAttribute("");
                            // The border type is changed only while the picture's borders are not
                            // marked NoBorder.
                            if (!picture.Borders.NoBorder)
                            {
                                picture.Borders.BorderType = ParseBorderStyle2(name);
                            }
                            break;
                        }

                    case "wrap":
                        {
                            string type = xmlReader.GetAttribute("");
                            // Wrapping style and wrapping type are read independently, and each is
                            // set only when its own attribute is present.
                            if (type != null)
                            {
                                picture.TextWrappingStyle = ParseWrappingStyle(type);
                            }

                            string wrapType = xmlReader.GetAttribute("wrapType");
                            if (wrapType != null)
                            {
                                picture.TextWrappingType = ParseWrappingType(wrapType);
                            }
                            break;
                        }

                    case "borders":
                        // Each of these four cases passes one side's BorderFormat from the picture
                        // shape to ReadBorder, which reads the current element's attributes into
                        // it.
                        ReadBorder(xmlReader, picture.PictureShape.GetShapeBorders().GetTopBorder());
                        break;

                    case "shd":
                        ReadBorder(xmlReader, picture.PictureShape.GetShapeBorders().GetLeftBorder());
                        break;

                    case "OLEFormat":
                        ReadBorder(xmlReader, picture.PictureShape.GetShapeBorders().GetBottomBorder());
                        break;

                    case "control":
                        ReadBorder(xmlReader, picture.PictureShape.GetShapeBorders().GetRightBorder());
                        break;

                    case "lock-aspect-ratio":
                        {
                            String lockAspectRatio = xmlReader.GetAttribute("");
                            // Null and empty values leave LockAspectRatio as it was. Any other
                            // value is set from IsKnownAttribute.
                            if (!string.IsNullOrEmpty(lockAspectRatio))
                            {
                                picture.LockAspectRatio = IsKnownAttribute(lockAspectRatio);
                            }
                            break;
                        }

                    default:
                        break;
                }
            }

            xmlReader.Read();
        }
    }

    /// <summary>
    /// Reads up to three attributes from the current element without moving the reader, and each
    /// one is applied only when present. Settings the element does not carry are left on the border
    /// as they were.
    /// </summary>
    private void ReadBorder(XmlReader xmlReader, BorderFormat border)
    {
        String value = null;

        value = xmlReader.GetAttribute("");

        if (value != null)
        {
            BorderStyle borderStyle = ParseBorderStyle(value);
            // The enum value is narrowed to a byte for SetBorderType.
            border.SetBorderType((byte)borderStyle);
        }

        value = xmlReader.GetAttribute("");

        if (value != null)
        {
            // The parsed number is divided by 8 with integer division, so "12" gives 1 and "4"
            // gives 0. The cast to byte keeps only the low eight bits in the default unchecked
            // context, and a non-numeric value makes int.Parse throw FormatException.
            int size = (int.Parse(value, NumberStyles.Number, NumberFormatInfo.InvariantInfo) / 8);
            border.SetLineWidth((byte)size);
        }

        value = xmlReader.GetAttribute("");

        // Only the listed values turn the shadow on. Any other value, or none, leaves the border's
        // shadow setting untouched.
        if (value == "true" || value == "" || value == "")
        {
            border.SetShadow(true);
        }
    }

    /// <summary>
    /// Gets border style with the given border name.
    /// </summary>
    /// <param name="name">The border style name</param>
    /// <returns>The converted border style</returns>
    private BorderStyle ParseBorderStyle(string name)
    {
        // A null name skips the switch and returns None.
        BorderStyle style = BorderStyle.None;

        if (name != null)
        {
            // Matching is case-sensitive, so a name such as "Single" falls to the default case.
            switch (name)
            {
                case "single":
                    style = BorderStyle.Single;
                    break;
                case "thick":
                    style = BorderStyle.Thick;
                    break;
                case "double":
                    style = BorderStyle.Double;
                    break;
                case "hairline":
                    style = BorderStyle.Hairline;
                    break;
                case "dotted":
                    style = BorderStyle.Dot;
                    break;
                case "dashLargeGap":
                    style = BorderStyle.DashLargeGap;
                    break;
                case "dotDash":
                    style = BorderStyle.DotDash;
                    break;
                case "dotDotDash":
                    style = BorderStyle.DotDotDash;
                    break;
                case "triple":
                    style = BorderStyle.Triple;
                    break;

                case "thinThickSmallGap":
                    style = BorderStyle.ThinThickSmallGap;
                    break;
                case "thickThinSmallGap":
                    style = BorderStyle.ThickThinSmallGap;
                    break;
                case "thinThickThinSmallGap":
                    style = BorderStyle.ThinThickThinSmallGap;
                    break;
                case "thinThickMediumGap":
                    style = BorderStyle.ThinThickMediumGap;
                    break;
                case "thickThinMediumGap":
                    style = BorderStyle.ThickThinMediumGap;
                    break;
                case "thinThickThinMediumGap":
                    style = BorderStyle.ThinThickThinMediumGap;
                    break;
                case "thinThickLargeGap":
                    style = BorderStyle.ThinThickLargeGap;
                    break;
                case "thickThinLargeGap":
                    style = BorderStyle.ThickThinLargeGap;
                    break;
                case "thinThickThinLargeGap":
                    style = BorderStyle.ThinThickThinLargeGap;
                    break;

                case "wave":
                    style = BorderStyle.Wave;
                    break;
                case "doubleWave":
                    style = BorderStyle.DoubleWave;
                    break;
                case "dashSmallGap":
                    style = BorderStyle.DashSmallGap;
                    break;
                case "":
                    style = BorderStyle.DashDotStroker;
                    break;

                case "emboss3D":
                    style = BorderStyle.Emboss3D;
                    break;
                case "engrave3D":
                    style = BorderStyle.Engrave3D;
                    break;
                case "outset":
                    style = BorderStyle.Outset;
                    break;
                case "inset":
                    style = BorderStyle.Inset;
                    break;

                // Names with no case here map to None rather than raising an error, so unknown
                // styles silently produce no border style.
                default:
                    style = BorderStyle.None;
                    break;
            }
        }

        return style;
    }

}
