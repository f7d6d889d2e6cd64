/*
 * Reads picture markup from an XmlReader into a DocPicture. ReadPictureAttributes takes attributes
 * from the reader's current element. ReadPicture walks the following elements and routes each by
 * local name through a lookup table that is built on first use. Border child elements go through
 * ReadBorder2, which uses ParseBorderStyle and a second lazily built table to turn a style keyword
 * into a BorderStyle. Both tables are kept in KeywordTables and reused by every later call, and
 * ReadPicture also depends on the bookmarkPrefix and namespaceUris fields of this class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Advances the reader from the start element to the next node with the same local name,
    /// filling docPicture from the elements in between. Descendants are visited in document order
    /// because each pass calls Read. Child element names with no table entry are skipped without
    /// effect.
    /// </summary>
    private void ReadPicture(XmlReader reader, IDocumentObject documentObject)
    {
        // An empty element has no closing node, so the loop below would read past it; returning
        // early leaves the picture unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The starting element's name is the stop condition, so the loop ends on its end tag, or
        // on an inner element that happens to share the name.
        string elementName = reader.LocalName;
        reader.Read();
        DocPicture docPicture = documentObject as DocPicture;
        // Each branch either reads attributes or calls ReadBorder2, and neither moves the reader.
        // The single Read at the bottom is therefore what makes progress on every element.
        while (reader.LocalName != elementName)
        {
            // Text, whitespace and end tags of inner elements carry nothing here, so they are
            // stepped over.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            int index;
            if (localName != null)
            {
                // The table is built once, on the first call, and stored in KeywordTables, so
                // later calls and other reader instances reuse it. Each name maps to the case
                // number used in the switch below.
                if (KeywordTables.TokenTable067 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                    dictionary.Add(BookmarkStart.b("", 16), 0);
                    dictionary.Add(BookmarkStart.b("", 16), 1);
                    dictionary.Add(BookmarkStart.b("", 16), 2);
                    dictionary.Add(BookmarkStart.b("", 16), 3);
                    dictionary.Add(BookmarkStart.b("", 16), 4);
                    dictionary.Add(BookmarkStart.b("", 16), 5);
                    dictionary.Add(BookmarkStart.b("", 16), 6);
                    dictionary.Add(BookmarkStart.b("", 16), 7);
                    KeywordTables.TokenTable067 = dictionary;
                }
                if (KeywordTables.TokenTable067.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        // Loads the image named by the id attribute, then reads title, crop and
                        // chroma-key attributes from the same element.
                        case 0:
                            {
                                string imageId = reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                                if (!string.IsNullOrEmpty(imageId))
                                {
                                    // Whether the picture belongs to a header or footer is decided
                                    // from the bookmarkPrefix field, not from this element. It is
                                    // passed to LoadPicture and also stored on the picture.
                                    bool isHeaderPicture = bookmarkPrefix.StartsWith(BookmarkStart.b("", 16)) || bookmarkPrefix.StartsWith(BookmarkStart.b("", 16));
                                    // Width and Height are saved before loading and written back
                                    // afterwards, so the size already on the picture is what
                                    // remains, whatever the load sets.
                                    float width = docPicture.Width;
                                    float height = docPicture.Height;
                                    LoadPicture(docPicture, imageId, isHeaderPicture, false);
                                    docPicture.Width = width;
                                    docPicture.Height = height;
                                    docPicture.IsHeaderPicture = isHeaderPicture;
                                }
                                string title = reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                                if (title != null)
                                {
                                    docPicture.Title = title;
                                }
                                string cropTop = reader.GetAttribute(BookmarkStart.b("", 16));
                                // A crop value counts only when it ends with the expected suffix,
                                // and any other form is ignored. Replace removes the suffix and
                                // the number is divided by 65536, so a bare value of 16384 gives
                                // 0.25. Invariant culture keeps a '.' decimal parsing the same
                                // under any thread culture.
                                if (cropTop != null && cropTop.EndsWith(BookmarkStart.b("", 16)))
                                {
                                    docPicture.CropFromTop = float.Parse(cropTop.Replace(BookmarkStart.b("", 16), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }
                                string cropBottom = reader.GetAttribute(BookmarkStart.b("", 16));
                                if (cropBottom != null && cropBottom.EndsWith(BookmarkStart.b("", 16)))
                                {
                                    docPicture.CropFromBottom = float.Parse(cropBottom.Replace(BookmarkStart.b("", 16), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }
                                string cropLeft = reader.GetAttribute(BookmarkStart.b("", 16));
                                if (cropLeft != null && cropLeft.EndsWith(BookmarkStart.b("", 16)))
                                {
                                    docPicture.CropFromLeft = float.Parse(cropLeft.Replace(BookmarkStart.b("", 16), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }
                                string cropRight = reader.GetAttribute(BookmarkStart.b("", 16));
                                if (cropRight != null && cropRight.EndsWith(BookmarkStart.b("", 16)))
                                {
                                    docPicture.CropFromRight = float.Parse(cropRight.Replace(BookmarkStart.b("", 16), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }
                                string chromaKey = reader.GetAttribute(BookmarkStart.b("", 16));
                                if (chromaKey != null)
                                {
                                    docPicture.ChromaKey = ParseColor(chromaKey);
                                }
                                break;
                            }
                        case 1:
                            {
                                // The style is applied only while the picture's borders are not
                                // marked NoBorder. A missing attribute still reaches
                                // LookupBorderStyle as null.
                                string borderStyle = reader.GetAttribute(BookmarkStart.b("", 16));
                                if (!docPicture.Borders.NoBorder)
                                {
                                    docPicture.Borders.BorderType = LookupBorderStyle(borderStyle);
                                }
                                break;
                            }
                        case 2:
                            {
                                string wrappingStyle = reader.GetAttribute(BookmarkStart.b("", 16));
                                if (wrappingStyle != null)
                                {
                                    docPicture.TextWrappingStyle = ParseWrappingStyle(wrappingStyle);
                                }
                                string wrappingType = reader.GetAttribute(BookmarkStart.b("", 16));
                                if (wrappingType != null)
                                {
                                    docPicture.TextWrappingType = ParseWrappingType(wrappingType);
                                }
                                break;
                            }
                        // Cases 3 to 6 are the four sides, and each passes the matching Border
                        // object to be filled from this element's attributes.
                        case 3:
                            ReadBorder2(reader, docPicture.Borders.Top);
                            break;
                        case 4:
                            ReadBorder2(reader, docPicture.Borders.Left);
                            break;
                        case 5:
                            ReadBorder2(reader, docPicture.Borders.Bottom);
                            break;
                        case 6:
                            ReadBorder2(reader, docPicture.Borders.Right);
                            break;
                        case 7:
                            {
                                string lockAspectRatio = reader.GetAttribute(BookmarkStart.b("", 16));
                                // A missing or empty value leaves LockAspectRatio as it was.
                                // Otherwise the flag takes the result of IsTableElementName on the
                                // value.
                                if (!string.IsNullOrEmpty(lockAspectRatio))
                                {
                                    docPicture.LockAspectRatio = IsTableElementName(lockAspectRatio);
                                }
                                break;
                            }
                    }
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Fills one side's Border from the current element's attributes. An attribute that is absent
    /// leaves the matching property unchanged.
    /// </summary>
    private void ReadBorder2(XmlReader reader, Border border)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 6));
        if (value != null)
        {
            BorderStyle borderStyle = ParseBorderStyle(value);
            border.BorderType = borderStyle;
        }
        value = reader.GetAttribute(BookmarkStart.b("", 6));
        if (value != null)
        {
            // The value is divided by 8 with integer division, so 12 becomes 1 and anything below
            // 8 becomes 0. The result is then narrowed to byte before being stored in LineWidth.
            int lineWidth = int.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture) / 8;
            border.LineWidth = (byte)lineWidth;
        }
        value = reader.GetAttribute(BookmarkStart.b("", 6));
        // Shadow is only ever switched on, and only for one of three accepted values. Any other
        // value leaves an earlier setting in place.
        if (value != null && (value == BookmarkStart.b("", 6) || value == BookmarkStart.b("", 6) || value == BookmarkStart.b("", 6)))
        {
            border.Shadow = true;
        }
    }

    /// <summary>
    /// Maps a border keyword to a BorderStyle through a 26-entry table shared across calls. Null
    /// and any keyword not in the table both give BorderStyle.None.
    /// </summary>
    private BorderStyle ParseBorderStyle(string value)
    {
        if (value == null)
        {
            return BorderStyle.None;
        }
        // Built once, on first use; table index n selects the n-th case of the switch below, so
        // the order of the Add calls must match the case order.
        if (KeywordTables.TokenTable068 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(26);
            dictionary.Add(BookmarkStart.b("", 2), 0);
            dictionary.Add(BookmarkStart.b("", 2), 1);
            dictionary.Add(BookmarkStart.b("", 2), 2);
            dictionary.Add(BookmarkStart.b("", 2), 3);
            dictionary.Add(BookmarkStart.b("", 2), 4);
            dictionary.Add(BookmarkStart.b("", 2), 5);
            dictionary.Add(BookmarkStart.b("", 2), 6);
            dictionary.Add(BookmarkStart.b("", 2), 7);
            dictionary.Add(BookmarkStart.b("", 2), 8);
            dictionary.Add(BookmarkStart.b("", 2), 9);
            dictionary.Add(BookmarkStart.b("", 2), 10);
            dictionary.Add(BookmarkStart.b("", 2), 11);
            dictionary.Add(BookmarkStart.b("", 2), 12);
            dictionary.Add(BookmarkStart.b("", 2), 13);
            dictionary.Add(BookmarkStart.b("", 2), 14);
            dictionary.Add(BookmarkStart.b("", 2), 15);
            dictionary.Add(BookmarkStart.b("", 2), 16);
            dictionary.Add(BookmarkStart.b("", 2), 17);
            dictionary.Add(BookmarkStart.b("", 2), 18);
            dictionary.Add(BookmarkStart.b("", 2), 19);
            dictionary.Add(BookmarkStart.b("", 2), 20);
            dictionary.Add(BookmarkStart.b("", 2), 21);
            dictionary.Add(BookmarkStart.b("", 2), 22);
            dictionary.Add(BookmarkStart.b("", 2), 23);
            dictionary.Add(BookmarkStart.b("", 2), 24);
            dictionary.Add(BookmarkStart.b("", 2), 25);
            KeywordTables.TokenTable068 = dictionary;
        }
        int index;
        if (!KeywordTables.TokenTable068.TryGetValue(value, out index))
        {
            return BorderStyle.None;
        }
        switch (index)
        {
            case 0:
                return BorderStyle.Single;
            case 1:
                return BorderStyle.Thick;
            case 2:
                return BorderStyle.Double;
            case 3:
                return BorderStyle.Hairline;
            case 4:
                return BorderStyle.Dot;
            case 5:
                return BorderStyle.DashLargeGap;
            case 6:
                return BorderStyle.DotDash;
            case 7:
                return BorderStyle.DotDotDash;
            case 8:
                return BorderStyle.Triple;
            case 9:
                return BorderStyle.ThinThickSmallGap;
            case 10:
                return BorderStyle.ThickThinSmallGap;
            case 11:
                return BorderStyle.ThinThickThinSmallGap;
            case 12:
                return BorderStyle.ThinThickMediumGap;
            case 13:
                return BorderStyle.ThickThinMediumGap;
            case 14:
                return BorderStyle.ThinThickThinMediumGap;
            case 15:
                return BorderStyle.ThinThickLargeGap;
            case 16:
                return BorderStyle.ThickThinLargeGap;
            case 17:
                return BorderStyle.ThinThickThinLargeGap;
            case 18:
                return BorderStyle.Wave;
            case 19:
                return BorderStyle.DoubleWave;
            case 20:
                return BorderStyle.DashSmallGap;
            case 21:
                return BorderStyle.DashDotStroker;
            case 22:
                return BorderStyle.Emboss3D;
            case 23:
                return BorderStyle.Engrave3D;
            case 24:
                return BorderStyle.Outset;
            case 25:
                return BorderStyle.Inset;
            default:
                return BorderStyle.None;
        }
    }

    /// <summary>
    /// Reads attributes of the reader's current element without moving the reader. This covers the
    /// inline style list, alternative text, an optional stroke border, layout-in-cell, wrap polygon
    /// and overlap.
    /// </summary>
    private void ReadPictureAttributes(XmlReader reader, IDocumentObject documentObject)
    {
        DocPicture docPicture = documentObject as DocPicture;
        string style = reader.GetAttribute(BookmarkStart.b("", 13));
        if (style != null)
        {
            // The style attribute is a ';'-separated list. Each entry is split into key and value
            // by SplitKeyValue, and entries it rejects (null) are skipped. For example, "a:1;b:2"
            // would yield two calls to ApplyPictureProperty.
            style = style.Trim();
            string[] entries = style.Split(new char[] { ';' });
            for (int i = 0; i < entries.Length; i++)
            {
                string[] pair = SplitKeyValue(entries[i]);
                if (pair != null)
                {
                    ApplyPictureProperty(docPicture, pair[0], pair[1]);
                }
            }
        }
        // Assigned unconditionally, so a missing attribute sets AlternativeText to null.
        docPicture.AlternativeText = reader.GetAttribute(BookmarkStart.b("", 13));
        string value = reader.GetAttribute(BookmarkStart.b("", 13));
        // When the border attribute matches, the picture first gets a single 0.5-width black
        // border. The color and weight attributes that follow may then replace those defaults.
        if (!string.IsNullOrEmpty(value) && value == BookmarkStart.b("", 13))
        {
            docPicture.Borders.BorderType = BorderStyle.Single;
            docPicture.Borders.LineWidth = 0.5f;
            docPicture.Borders.Color = Color.Black;
            value = reader.GetAttribute(BookmarkStart.b("", 13));
            if (!string.IsNullOrEmpty(value))
            {
                // Only the first space-separated token is used as the color, so a value such as
                // "#FF0000 extra" becomes "#FF0000". ColorTranslator.FromHtml accepts hex and
                // named colors.
                string[] colorParts = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (colorParts.Length > 0)
                {
                    docPicture.Borders.Color = ColorTranslator.FromHtml(colorParts[0]);
                }
            }
            value = reader.GetAttribute(BookmarkStart.b("", 13));
            if (!string.IsNullOrEmpty(value))
            {
                docPicture.Borders.LineWidth = ParseLineWidth(value);
            }
        }
        value = reader.GetAttribute(BookmarkStart.b("", 13), namespaceUris[BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(value))
        {
            // LayoutInCell is true for any non-empty value except the one compared against, which
            // turns it off.
            docPicture.LayoutInCell = value != BookmarkStart.b("", 13);
        }
        value = reader.GetAttribute(BookmarkStart.b("", 13));
        if (!string.IsNullOrEmpty(value))
        {
            // The attribute's text is converted into WrapPolygon by ParsePairs.
            docPicture.WrapPolygon = ParsePairs(value);
        }
        value = reader.GetAttribute(BookmarkStart.b("", 13), namespaceUris[BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(value))
        {
            // Either of two values disables overlap, and every other non-empty value allows it.
            // When the attribute is missing or empty, AllowOverlap is left unchanged.
            docPicture.AllowOverlap = !(value == BookmarkStart.b("", 13) || value == BookmarkStart.b("", 13));
        }
    }
}
