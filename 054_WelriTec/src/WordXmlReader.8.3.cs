/*
 * Reads picture markup from a Word XML stream into a DocPicture. ReadPicture walks the nodes after
 * the current picture element and sends each recognised child element to crop, image, border,
 * wrapping or aspect-ratio handling. Border sides go through ReadBorder2, which uses
 * ParseBorderStyle to turn a style string into a BorderStyle. ReadPictureProperties reads only
 * attributes of the current node and never moves the reader. The name-to-index dictionaries are
 * built on first use, stored in AttributeLookup and reused once set.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using System.Xml;
using System.Drawing;
using System.Globalization;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Data.OleDb;


internal partial class WordXmlReader: IDisposable
{
    #region Methods

    /// <summary>
    /// Expects the reader on the start tag of a picture element and the object to be a DocPicture.
    /// It stops on the first later node with the same local name, normally the matching end tag,
    /// and does not read past it. A nested element with that same name would also end the loop.
    /// </summary>
    private void ReadPicture(XmlReader reader, IDocumentObject documentObject)
    {
        // An empty element has no children and no end tag, so the loop's end condition could never
        // be met; returning here leaves the reader where the caller put it.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The start element's local name is saved before Read moves the reader, because the loop
        // compares every later node against it.
        string elementLocalName = reader.LocalName;
        reader.Read();
        DocPicture shape = documentObject as DocPicture;

        while (reader.LocalName != elementLocalName)
        {
            // Text, whitespace and end tags are stepped over one node at a time, so the loop
            // reaches child elements at any depth.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            int index;
            if (localName != null)
            {
                // The table is built only while AttributeLookup has none, so later calls reuse it.
                // The switch below depends on the index each key is given here.
                if (AttributeLookup.PictureElements == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                    dictionary.Add(BookmarkStart.b("", 17), 0);
                    dictionary.Add(BookmarkStart.b("", 17), 1);
                    dictionary.Add(BookmarkStart.b("", 17), 2);
                    dictionary.Add(BookmarkStart.b("", 17), 3);
                    dictionary.Add(BookmarkStart.b("", 17), 4);
                    dictionary.Add(BookmarkStart.b("", 17), 5);
                    dictionary.Add(BookmarkStart.b("", 17), 6);
                    dictionary.Add(BookmarkStart.b("", 17), 7);
                    AttributeLookup.PictureElements = dictionary;
                }
                if (AttributeLookup.PictureElements.TryGetValue(localName, out index))
                {
                    // Child elements whose names are not in the table fall through without change
                    // and are stepped over by the Read at the end of the loop.
                    switch (index)
                    {
                        case 0:
                            {
                                string id = reader.GetAttribute("id", attributeNames["id"]);
                                if (!string.IsNullOrEmpty(id))
                                {
                                    // The header flag comes from the elementPrefix field, not from
                                    // this element.
                                    bool isHeaderPicture = elementPrefix.StartsWith(BookmarkStart.b("", 17)) || elementPrefix.StartsWith(BookmarkStart.b("", 17));
                                    // Width and height are saved before ApplyPictureAttributes and
                                    // put back after it, so any size that call sets is discarded
                                    // and the size already on the shape is kept.
                                    float width1 = shape.Width;
                                    float height1 = shape.Height;
                                    ApplyPictureAttributes(shape, id, isHeaderPicture, false);
                                    shape.Width = width1;
                                    shape.Height = height1;
                                    shape.IsHeaderPicture = isHeaderPicture;
                                }

                                string title = reader.GetAttribute("title", attributeNames["title"]);
                                // Title is only changed when the attribute exists, so an earlier
                                // title is kept otherwise.
                                if (title != null)
                                {
                                    shape.Title = title;
                                }

                                string PicCropTop = reader.GetAttribute("t");
                                // Each crop value is parsed with spaces removed and the invariant
                                // culture, so the decimal separator is always a period, and is
                                // then divided by 65536; a parsed value of 16384 gives 0.25 and
                                // 65536 gives 1.
                                if (PicCropTop != null && PicCropTop.EndsWith(BookmarkStart.b("", 17)))
                                {
                                    shape.CropFromTop = float.Parse(PicCropTop.Replace(" ", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }

                                string PicCropBottom = reader.GetAttribute("b");
                                if (PicCropBottom != null && PicCropBottom.EndsWith(BookmarkStart.b("", 17)))
                                {
                                    shape.CropFromBottom = float.Parse(PicCropBottom.Replace(" ", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }

                                string PicCropLeft = reader.GetAttribute("l");
                                if (PicCropLeft != null && PicCropLeft.EndsWith(BookmarkStart.b("", 17)))
                                {
                                    shape.CropFromLeft = float.Parse(PicCropLeft.Replace(" ", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }

                                string PicCropRight = reader.GetAttribute("r");
                                if (PicCropRight != null && PicCropRight.EndsWith(BookmarkStart.b("", 17)))
                                {
                                    shape.CropFromRight = float.Parse(PicCropRight.Replace(" ", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                                }

                                // A chromakey attribute is turned into a colour by ParseColor;
                                // without one the shape's ChromaKey is left as it was.
                                string chromakey = reader.GetAttribute("chromakey");
                                if (chromakey != null)
                                {
                                    shape.ChromaKey = ParseColor(chromakey);
                                }
                                break;
                            }

                        case 1:
                            {
                                string borderType = reader.GetAttribute(BookmarkStart.b("", 17));
                                // The style read here is applied only when the borders are not
                                // marked NoBorder, so a picture without borders keeps that state.
                                // The value goes through LookUpBorderStyle, not ParseBorderStyle.
                                if (!shape.Borders.NoBorder)
                                {
                                    shape.Borders.BorderType = LookUpBorderStyle(borderType);
                                }
                                break;
                            }

                        case 2:
                            {
                                // Style and side are read on their own, so an element with only
                                // one of them changes only that property.
                                string wrapStyleAttri = reader.GetAttribute(BookmarkStart.b("", 17));
                                if (wrapStyleAttri != null)
                                {
                                    shape.TextWrappingStyle = ParseWrappingStyle(wrapStyleAttri);
                                }
                                string wrapSideAttri = reader.GetAttribute("wrapText");
                                if (wrapSideAttri != null)
                                {
                                    shape.TextWrappingType = ParseWrappingType(wrapSideAttri);
                                }
                                break;
                            }

                        // The four side elements all share ReadBorder2, each writing into its own
                        // Border object on the shape.
                        case 3:
                            ReadBorder2(reader, shape.Borders.Top);
                            break;

                        case 4:
                            ReadBorder2(reader, shape.Borders.Left);
                            break;

                        case 5:
                            ReadBorder2(reader, shape.Borders.Bottom);
                            break;

                        case 6:
                            ReadBorder2(reader, shape.Borders.Right);
                            break;

                        case 7:
                            {
                                string lockAspectRatio = reader.GetAttribute(BookmarkStart.b("", 17));
                                // A missing or empty value leaves LockAspectRatio unchanged; any
                                // other value is decided by IsTableAttribute.
                                if (!string.IsNullOrEmpty(lockAspectRatio))
                                {
                                    shape.LockAspectRatio = IsTableAttribute(lockAspectRatio);
                                }
                                break;
                            }
                    }
                }
            }

            // This runs after every node, recognised or not, so the reader always moves on and the
            // loop can reach the end tag.
            reader.Read();
        }
    }

    /// <summary>
    /// Reads border attributes from the current element into the given Border without moving the
    /// reader. Each attribute that is absent leaves its property unchanged.
    /// </summary>
    private void ReadBorder2(XmlReader reader, Border border)
    {
        string attribute = reader.GetAttribute("val");
        if (attribute != null)
        {
            // An unknown or unlisted style string comes back from ParseBorderStyle as
            // BorderStyle.None.
            border.BorderType = ParseBorderStyle(attribute);
        }

        attribute = reader.GetAttribute("sz");
        if (attribute != null)
        {
            // The size is divided by 8 with integer division before the cast to byte, so sz 12
            // gives a width of 1 and sz 4 gives 0.
            border.LineWidth = (byte)(int.Parse(attribute, NumberStyles.Number, CultureInfo.InvariantCulture) / 8);
        }

        attribute = reader.GetAttribute("shadow");
        if (attribute != null)
        {
            // Shadow is only ever set to true here; a value that matches none of the compared
            // strings leaves an earlier true in place.
            if (attribute == BookmarkStart.b("", 2) || attribute == BookmarkStart.b("", 2) || attribute == BookmarkStart.b("", 2))
            {
                border.Shadow = true;
            }
        }
    }

    /// <summary>
    /// Maps a border style name to BorderStyle through a lazily built table. Null input and names
    /// not in the table both give BorderStyle.None, so callers never get an exception for an
    /// unknown style.
    /// </summary>
    private BorderStyle ParseBorderStyle(string value)
    {
        BorderStyle result = BorderStyle.None;
        int index;

        if (value == null)
        {
            return result;
        }

        if (AttributeLookup.BorderStyles == null)
        {
            // The index each name gets here must match the case with the same number in the switch
            // below; for example "triple" is 8 and case 8 gives BorderStyle.Triple.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(26);
            dictionary.Add("single", 0);
            dictionary.Add(BookmarkStart.b("", 15), 1);
            dictionary.Add("double", 2);
            dictionary.Add(BookmarkStart.b("", 15), 3);
            dictionary.Add("dot", 4);
            dictionary.Add("dashLargeGap", 5);
            dictionary.Add("dotDash", 6);
            dictionary.Add("dotDotDash", 7);
            dictionary.Add("triple", 8);
            dictionary.Add("thinThickSmallGap", 9);
            dictionary.Add("thickThinSmallGap", 10);
            dictionary.Add("thinThickThinSmallGap", 11);
            dictionary.Add("thinThickMediumGap", 12);
            dictionary.Add("thickThinMediumGap", 13);
            dictionary.Add("thinThickThinMediumGap", 14);
            dictionary.Add("thinThickLargeGap", 15);
            dictionary.Add("thickThinLargeGap", 16);
            dictionary.Add("thinThickThinLargeGap", 17);
            dictionary.Add("wave", 18);
            dictionary.Add("doubleWave", 19);
            dictionary.Add("dashSmallGap", 20);
            dictionary.Add("dashDotStroked", 21);
            dictionary.Add("emboss3D", 22);
            dictionary.Add("engrave3D", 23);
            dictionary.Add("outset", 24);
            dictionary.Add(BookmarkStart.b("", 15), 25);
            AttributeLookup.BorderStyles = dictionary;
        }

        // Lookup is exact and case-sensitive, as the dictionary is made with the default string
        // comparer, so "Single" gives None while "single" gives Single.
        if (!AttributeLookup.BorderStyles.TryGetValue(value, out index))
        {
            return result;
        }

        switch (index)
        {
            case 0:
                result = BorderStyle.Single;
                break;
            case 1:
                result = BorderStyle.Thick;
                break;
            case 2:
                result = BorderStyle.Double;
                break;
            case 3:
                result = BorderStyle.Hairline;
                break;
            case 4:
                result = BorderStyle.Dot;
                break;
            case 5:
                result = BorderStyle.DashLargeGap;
                break;
            case 6:
                result = BorderStyle.DotDash;
                break;
            case 7:
                result = BorderStyle.DotDotDash;
                break;
            case 8:
                result = BorderStyle.Triple;
                break;
            case 9:
                result = BorderStyle.ThinThickSmallGap;
                break;
            case 10:
                result = BorderStyle.ThickThinSmallGap;
                break;
            case 11:
                result = BorderStyle.ThinThickThinSmallGap;
                break;
            case 12:
                result = BorderStyle.ThinThickMediumGap;
                break;
            case 13:
                result = BorderStyle.ThickThinMediumGap;
                break;
            case 14:
                result = BorderStyle.ThinThickThinMediumGap;
                break;
            case 15:
                result = BorderStyle.ThinThickLargeGap;
                break;
            case 16:
                result = BorderStyle.ThickThinLargeGap;
                break;
            case 17:
                result = BorderStyle.ThinThickThinLargeGap;
                break;
            case 18:
                result = BorderStyle.Wave;
                break;
            case 19:
                result = BorderStyle.DoubleWave;
                break;
            case 20:
                result = BorderStyle.DashSmallGap;
                break;
            case 21:
                result = BorderStyle.DashDotStroker;
                break;
            case 22:
                result = BorderStyle.Emboss3D;
                break;
            case 23:
                result = BorderStyle.Engrave3D;
                break;
            case 24:
                result = BorderStyle.Outset;
                break;
            case 25:
                result = BorderStyle.Inset;
                break;
        }
        return result;
    }

    /// <summary>
    /// Reads only attributes of the current element into the DocPicture and never moves the reader.
    /// Each property is set only when its attribute is present and non-empty, with AlternativeText
    /// as the one exception.
    /// </summary>
    private void ReadPictureProperties(XmlReader reader, IDocumentObject documentObject)
    {
        string[] array;
        string[] strArray2;
        int index;

        DocPicture shape = documentObject as DocPicture;

        string id = reader.GetAttribute("id");
        if (id != null)
        {
            // The whole value is trimmed once, then split on semicolons; "a:1;b:2" gives "a:1" and
            // "b:2", and each piece is split into a name and value by SplitColonPair.
            id = id.Trim();
            array = id.Split(new char[] { ';' });
            for (index = 0; index < array.Length; index++)
            {
                strArray2 = SplitColonPair(array[index]);
                // A piece that SplitColonPair cannot split comes back null and is skipped, so one
                // bad entry does not stop the others.
                if (strArray2 != null)
                {
                    ApplyPictureProperty(shape, strArray2[0], strArray2[1]);
                }
            }
        }

        // Assigned without a check, so a missing o:title attribute sets AlternativeText to null.
        shape.AlternativeText = reader.GetAttribute("o:title");

        id = reader.GetAttribute(BookmarkStart.b("", 1));
        if (!string.IsNullOrEmpty(id) && id == BookmarkStart.b("", 1))
        {
            shape.Borders.BorderType = BorderStyle.Single;
            shape.Borders.LineWidth = 0.5f;
            shape.Borders.Color = Color.Black;
            id = reader.GetAttribute("stroke");
            if (!string.IsNullOrEmpty(id))
            {
                // Only the first space-separated token of stroke is used as the colour, so
                // "#FF0000 extra" gives red.
                string[] xt = id.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (xt.Length > 0)
                {
                    shape.Borders.Color = ColorTranslator.FromHtml(xt[0]);
                }
            }
            id = reader.GetAttribute("strokeWeight");
            if (!string.IsNullOrEmpty(id))
            {
                // The stroke weight string is converted to points by ParseLengthToPoints before
                // being stored as the line width.
                shape.Borders.LineWidth = ParseLengthToPoints(id);
            }
        }

        id = reader.GetAttribute(BookmarkStart.b("", 1), attributeNames[BookmarkStart.b("", 1)]);
        if (!string.IsNullOrEmpty(id))
        {
            // Any non-empty value other than the compared string makes LayoutInCell true.
            shape.LayoutInCell = id != BookmarkStart.b("", 1);
        }

        id = reader.GetAttribute("wrapType");
        if (!string.IsNullOrEmpty(id))
        {
            // The wrap polygon is built by GetWrapPolygon from the wrapType text.
            shape.WrapPolygon = GetWrapPolygon(id);
        }

        id = reader.GetAttribute(BookmarkStart.b("", 1), attributeNames[BookmarkStart.b("", 1)]);
        if (!string.IsNullOrEmpty(id))
        {
            // AllowOverlap becomes false when the value equals either compared string, and true
            // for any other non-empty value.
            shape.AllowOverlap = !(id == BookmarkStart.b("", 1) || id == BookmarkStart.b("", 1));
        }
    }

    #endregion
}
