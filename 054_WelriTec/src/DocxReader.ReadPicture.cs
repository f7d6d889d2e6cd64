/*
 * Fills a DocPicture from the child elements of one picture element read forward-only from an
 * XmlReader. ReadPicture walks those children and sets image data, crop fractions, chroma key,
 * wrapping, aspect lock and borders. It hands each side-line element to ReadBorder2, which uses
 * ParseBorderStyle to turn text values into BorderStyle members. Every handler only reads
 * attributes, so the reader is advanced solely by ReadPicture's loop.
 */
using System;
using System.Xml;
using System.Globalization;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Expects the reader on the picture element's start tag and documentObject to be a DocPicture,
    /// since each matched child dereferences picture. Returns with the reader on the first later
    /// node whose local name equals the starting element's.
    /// </summary>
    private void ReadPicture(XmlReader reader, IDocumentObject documentObject)
    {
        string localName = null;
        DocPicture picture = null;
        string attribute = null;
        // A self-closing element has no children and no end tag, so the loop below would never
        // meet a matching name and would run past the element.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The start name is kept so the loop can stop at the closing tag with the same local name.
        localName = reader.LocalName;
        reader.Read();
        picture = (documentObject as DocPicture);
        while (reader.LocalName != localName)
        {
            // Text, whitespace and the end tags of children are skipped, so only element start
            // tags reach the switch.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            switch (reader.LocalName)
            {
                case "blipFill":
                    {
                        attribute = reader.GetAttribute(string.Empty, attributeNames[string.Empty]);
                        if (!string.IsNullOrEmpty(attribute))
                        {
                            // The picture is marked as a header picture when ValuePrefix starts
                            // with "w" or "h". For example, a prefix starting with "h" sets
                            // parseHeader to 1 and isHeaderPicture to true.
                            int parseHeader = 0;
                            if (ValuePrefix.StartsWith("w") || ValuePrefix.StartsWith("h"))
                            {
                                parseHeader = 1;
                            }
                            bool isHeaderPicture = 1 == parseHeader;
                            // Width and height are saved before LoadPicture and written back after
                            // it, so loading the image data cannot replace a size already set on
                            // the picture.
                            float width = picture.Width;
                            float height = picture.Height;
                            LoadPicture(picture, attribute, isHeaderPicture, false);
                            picture.Width = width;
                            picture.Height = height;
                            picture.IsHeaderPicture = isHeaderPicture;
                        }
                        attribute = reader.GetAttribute(string.Empty, attributeNames[string.Empty]);
                        if (null != attribute)
                        {
                            picture.Title = attribute;
                        }
                        // Crop edges are read only when the value ends in "%". The sign is
                        // stripped, the number is parsed with the invariant culture and divided by
                        // 65536. For example, "32768%" gives 0.5 and "6553.6%" gives 0.1.
                        attribute = reader.GetAttribute("t");
                        if (attribute != null && attribute.EndsWith("%"))
                        {
                            picture.CropFromTop = float.Parse(attribute.Replace("%", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                        }
                        attribute = reader.GetAttribute("b");
                        if (attribute != null && attribute.EndsWith("%"))
                        {
                            picture.CropFromBottom = float.Parse(attribute.Replace("%", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                        }
                        attribute = reader.GetAttribute("l");
                        if (attribute != null && attribute.EndsWith("%"))
                        {
                            picture.CropFromLeft = float.Parse(attribute.Replace("%", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                        }
                        attribute = reader.GetAttribute("r");
                        if (attribute != null && attribute.EndsWith("%"))
                        {
                            picture.CropFromRight = float.Parse(attribute.Replace("%", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                        }
                        // Any chromaKey value present is handed to ParseColor, with no "%" check.
                        attribute = reader.GetAttribute("chromaKey");
                        if (attribute != null)
                        {
                            picture.ChromaKey = ParseColor(attribute);
                        }
                        break;
                    }
                case "border":
                    attribute = reader.GetAttribute("type");
                    // The border type is applied only while Borders.NoBorder is false. Otherwise
                    // the element is ignored.
                    if (!picture.Borders.NoBorder)
                    {
                        picture.Borders.BorderType = ParseBorderStyleName(attribute);
                    }
                    break;
                case "wrapSquare":
                    // wrapText and wrapType are independent. A missing one leaves the picture's
                    // current setting unchanged.
                    attribute = reader.GetAttribute("wrapText");
                    if (attribute != null)
                    {
                        picture.TextWrappingStyle = ParseWrappingStyle(attribute);
                    }
                    attribute = reader.GetAttribute("wrapType");
                    if (attribute != null)
                    {
                        picture.TextWrappingType = ParseWrappingType(attribute);
                    }
                    break;
                // Each side-line element updates the Border object for its own side. ReadBorder2
                // does not move the reader, so the loop's Read still follows.
                case "lnT":
                    ReadBorder2(reader, picture.Borders.Top);
                    break;
                case "lnL":
                    ReadBorder2(reader, picture.Borders.Left);
                    break;
                case "lnB":
                    ReadBorder2(reader, picture.Borders.Bottom);
                    break;
                case "lnR":
                    ReadBorder2(reader, picture.Borders.Right);
                    break;
                case "lockAspectRatio":
                    // Only a non-empty noChangeAspect value is passed to IsKnownTableAttribute to
                    // decide the lock.
                    attribute = reader.GetAttribute("noChangeAspect");
                    if (!string.IsNullOrEmpty(attribute))
                    {
                        picture.LockAspectRatio = IsKnownTableAttribute(attribute);
                    }
                    break;
            }
            // The switch cases never consume their element's content, so the children of a matched
            // element are also visited by this loop.
            reader.Read();
        }
    }

    /// <summary>
    /// Updates a border only from the attributes on the current element, looked up by the qualified
    /// names "w:val", "w:sz" and "w:type". An absent attribute leaves that property untouched.
    /// </summary>
    private void ReadBorder2(XmlReader reader, Border border)
    {
        string attribute = reader.GetAttribute("w:val");
        if (attribute != null)
        {
            border.BorderType = ParseBorderStyle(attribute);
        }
        attribute = reader.GetAttribute("w:sz");
        if (attribute != null)
        {
            // Integer division drops the remainder, so "12" gives 1 and "4" gives 0. In an
            // unchecked context the byte cast keeps only the low 8 bits, so a quotient above 255
            // wraps. A non-numeric value makes int.Parse throw FormatException.
            int lineWidth = int.Parse(attribute, NumberStyles.Number, CultureInfo.InvariantCulture) / 8;
            border.LineWidth = (byte)lineWidth;
        }
        attribute = reader.GetAttribute("w:type");
        // Shadow is only ever set to true here, when the type is one of the three listed strings.
        // Any other value leaves an earlier true in place.
        if (attribute != null && (attribute == "w:left" || attribute == "a:ln" || attribute == "w:shadow"))
        {
            border.Shadow = true;
        }
    }

    /// <summary>
    /// Maps a border style name to BorderStyle by exact, case-sensitive match. Any unlisted name,
    /// and null, falls through every case and returns BorderStyle.None.
    /// </summary>
    private BorderStyle ParseBorderStyle(string value)
    {
        BorderStyle result = BorderStyle.None;
        switch (value)
        {
            case "single":
                result = BorderStyle.Single;
                break;
            case "thick":
                result = BorderStyle.Thick;
                break;
            case "double":
                result = BorderStyle.Double;
                break;
            case "hairline":
                result = BorderStyle.Hairline;
                break;
            case "dotted":
                result = BorderStyle.Dot;
                break;
            case "dashLargeGap":
                result = BorderStyle.DashLargeGap;
                break;
            case "dotDash":
                result = BorderStyle.DotDash;
                break;
            // Some names map to members with different wording, such as "dashDotDot" to DotDotDash
            // and "dashDotStroked" to DashDotStroker. Keep these pairings when adding cases.
            case "dashDotDot":
                result = BorderStyle.DotDotDash;
                break;
            case "triple":
                result = BorderStyle.Triple;
                break;
            case "thinThickSmallGap":
                result = BorderStyle.ThinThickSmallGap;
                break;
            case "thickThinSmallGap":
                result = BorderStyle.ThickThinSmallGap;
                break;
            case "thinThickThinSmallGap":
                result = BorderStyle.ThinThickThinSmallGap;
                break;
            case "thinThickMediumGap":
                result = BorderStyle.ThinThickMediumGap;
                break;
            case "thickThinMediumGap":
                result = BorderStyle.ThickThinMediumGap;
                break;
            case "thinThickThinMediumGap":
                result = BorderStyle.ThinThickThinMediumGap;
                break;
            case "thinThickLargeGap":
                result = BorderStyle.ThinThickLargeGap;
                break;
            case "thickThinLargeGap":
                result = BorderStyle.ThickThinLargeGap;
                break;
            case "thinThickThinLargeGap":
                result = BorderStyle.ThinThickThinLargeGap;
                break;
            case "wave":
                result = BorderStyle.Wave;
                break;
            case "doubleWave":
                result = BorderStyle.DoubleWave;
                break;
            case "dashSmallGap":
                result = BorderStyle.DashSmallGap;
                break;
            case "dashDotStroked":
                result = BorderStyle.DashDotStroker;
                break;
            case "threeDEmboss":
                result = BorderStyle.Emboss3D;
                break;
            case "threeDEngrave":
                result = BorderStyle.Engrave3D;
                break;
            case "outset":
                result = BorderStyle.Outset;
                break;
            case "inset":
                result = BorderStyle.Inset;
                break;
        }
        return result;
    }
}
