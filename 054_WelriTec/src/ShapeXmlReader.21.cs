/*
 * Reads an XML description of a picture shape into a DocPicture, filling in its image source,
 * title, cropping, chroma key, wrapping, border and aspect-ratio settings. ReadPicture2 walks the
 * child elements of the current element and sends each recognised one to a handler: ReadImageData
 * for the image attributes, ReadBorder for each of the four shape borders, or inline attribute
 * parsing for the rest. Element names and border-style names are matched through dictionaries
 * built on first use and kept in static fields of AlignmentLookup, so later calls reuse them. The
 * reader must be positioned on the start tag of the picture element when ReadPicture2 is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

    internal partial class ShapeXmlReader : System.IDisposable
    {
        /// <summary>
        /// Consumes the picture element's content and applies each recognised child to owner cast
        /// as DocPicture. An empty element returns at once without moving the reader. Otherwise the
        /// loop stops when the reader reaches a node whose local name equals the starting
        /// element's, which is normally its end tag.
        /// </summary>
        private void ReadPicture2(XmlReader reader, IDocumentObject owner)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }

            // The name is captured before Read moves past the start tag, because it is the loop's
            // only stop condition.
            string elementName = reader.LocalName;
            reader.Read();
            DocPicture picture = owner as DocPicture;

            // Only Element nodes are examined. Text, whitespace and end tags of children are
            // stepped over by the Read at the bottom of the loop.
            while (reader.LocalName != elementName)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    int index;
                    if (localName != null)
                    {
                        // The name-to-index map is built once and stored in a static field, so
                        // every later picture read uses the same eight entries.
                        if (AlignmentLookup.PictureElementIndex == null)
                        {
                            Dictionary<string, int> lookup = new Dictionary<string, int>(8);
                            lookup.Add(ClipboardData.Decode("", 0), 0);
                            lookup.Add(ClipboardData.Decode("", 0), 1);
                            lookup.Add(ClipboardData.Decode("", 0), 2);
                            lookup.Add(ClipboardData.Decode("", 0), 3);
                            lookup.Add(ClipboardData.Decode("", 0), 4);
                            lookup.Add(ClipboardData.Decode("", 0), 5);
                            lookup.Add(ClipboardData.Decode("", 0), 6);
                            lookup.Add(ClipboardData.Decode("", 0), 7);
                            AlignmentLookup.PictureElementIndex = lookup;
                        }

                        // Names not in the map are ignored, so unknown child elements leave the
                        // picture unchanged.
                        if (AlignmentLookup.PictureElementIndex.TryGetValue(localName, out index))
                        {
                            switch (index)
                            {
                                case 0:
                                    ReadImageData(reader, picture);
                                    break;
                                case 1:
                                    string borderType = reader.GetAttribute(ClipboardData.Decode("", 0));
                                    // The parsed border type is applied only when the picture's
                                    // borders are not marked NoBorder; otherwise the attribute is
                                    // read and discarded.
                                    if (!picture.Borders.NoBorder)
                                    {
                                        picture.Borders.BorderType = ParseBorderStyle(borderType);
                                    }
                                    break;
                                case 2:
                                    // The wrapping style and wrapping type are two separate
                                    // attributes. Each is applied only when present, so either can
                                    // be set without the other.
                                    string wrapStyle = reader.GetAttribute(ClipboardData.Decode("", 0));
                                    if (wrapStyle != null)
                                    {
                                        picture.TextWrappingStyle = ParseTextWrappingStyle(wrapStyle);
                                    }
                                    string wrapType = reader.GetAttribute(ClipboardData.Decode("", 0));
                                    if (wrapType != null)
                                    {
                                        picture.TextWrappingType = ParseTextWrappingType(wrapType);
                                    }
                                    break;
                                case 3:
                                    // Cases 3 to 6 feed the same ReadBorder routine, each with a
                                    // different side of the shape's border set.
                                    ReadBorder(reader, picture.PictureShape.GetBorders().Top());
                                    break;
                                case 4:
                                    ReadBorder(reader, picture.PictureShape.GetBorders().Left());
                                    break;
                                case 5:
                                    ReadBorder(reader, picture.PictureShape.GetBorders().Bottom());
                                    break;
                                case 6:
                                    ReadBorder(reader, picture.PictureShape.GetBorders().Right());
                                    break;
                                case 7:
                                    // LockAspectRatio is only ever switched off here, when the
                                    // attribute equals one specific value. Any other value or a
                                    // missing attribute leaves the current setting as it is.
                                    string aspectRatio = reader.GetAttribute(ClipboardData.Decode("", 0));
                                    if (aspectRatio != null && aspectRatio == ClipboardData.Decode("", 0))
                                    {
                                        picture.LockAspectRatio = false;
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Advances one node per pass, including after a handler returns, so the next
                // sibling or the closing tag is reached.
                reader.Read();
            }
        }

        /// <summary>
        /// Reads the image attributes of one child element straight from the reader's current node
        /// without moving it.
        /// </summary>
        private void ReadImageData(XmlReader reader, DocPicture picture)
        {
            string source = reader.GetAttribute(ClipboardData.Decode("", 0), ClipboardData.Decode("", 0));
            if (!string.IsNullOrEmpty(source))
            {
                // The header flag depends only on the ClipboardText prefix, not on the element,
                // and is stored on the picture after loading.
                bool isHeader = ClipboardText.StartsWith(ClipboardData.Decode("", 0))
                    || ClipboardText.StartsWith(ClipboardData.Decode("", 0));
                // Width and height are saved before LoadPicture and written back afterwards, so
                // any size LoadPicture assigns is replaced by the size the picture already had.
                float width = picture.Width;
                float height = picture.Height;
                LoadPicture(picture, source, isHeader, false);
                picture.Width = width;
                picture.Height = height;
                picture.IsHeaderPicture = isHeader;
            }

            // Title, like the source, is looked up by local name plus namespace URI. The crop and
            // chroma key attributes below use the plain single-argument lookup.
            string title = reader.GetAttribute(ClipboardData.Decode("", 0), ClipboardData.Decode("", 0));
            if (title != null)
            {
                picture.Title = title;
            }

            // Each crop side is parsed only when its value ends with the expected suffix. A bare
            // number or any other form is skipped and leaves that side unchanged.
            string cropTop = reader.GetAttribute(ClipboardData.Decode("", 0));
            if (cropTop != null && cropTop.EndsWith(ClipboardData.Decode("", 0)))
            {
                picture.CropFromTop = ParseCropValue(cropTop);
            }

            string cropBottom = reader.GetAttribute(ClipboardData.Decode("", 0));
            if (cropBottom != null && cropBottom.EndsWith(ClipboardData.Decode("", 0)))
            {
                picture.CropFromBottom = ParseCropValue(cropBottom);
            }

            string cropLeft = reader.GetAttribute(ClipboardData.Decode("", 0));
            if (cropLeft != null && cropLeft.EndsWith(ClipboardData.Decode("", 0)))
            {
                picture.CropFromLeft = ParseCropValue(cropLeft);
            }

            string cropRight = reader.GetAttribute(ClipboardData.Decode("", 0));
            if (cropRight != null && cropRight.EndsWith(ClipboardData.Decode("", 0)))
            {
                picture.CropFromRight = ParseCropValue(cropRight);
            }

            // The chroma key is applied whenever the attribute exists. ParseColor2 decides how its
            // text maps to a color.
            string chromakey = reader.GetAttribute(ClipboardData.Decode("", 0));
            if (chromakey != null)
            {
                picture.Chromakey = ParseColor2(chromakey);
            }
        }

        /// <summary>
        /// Removes the suffix string, parses the remainder with invariant culture and scales it by
        /// 1/65536. For example, a numeric part of 32768 gives 0.5 and 65536 gives 1.0. Text that
        /// is not a number after removal makes float.Parse throw.
        /// </summary>
        private static float ParseCropValue(string value)
        {
            return float.Parse(value.Replace(ClipboardData.Decode("", 0), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
        }

        /// <summary>
        /// Applies up to three optional attributes to one side's BorderInfo: line style, line width
        /// and shadow. A missing attribute leaves that property as it was.
        /// </summary>
        private void ReadBorder(XmlReader reader, BorderInfo border)
        {
            // The BorderStyle enum value is cast to int and then to byte for SetLineStyle, so the
            // stored style is the enum's numeric value.
            string value = reader.GetAttribute(ClipboardData.Decode("", 1));
            if (value != null)
            {
                BorderStyle style = ParseBorderStyle2(value);
                border.SetLineStyle((byte)(int)style);
            }

            value = reader.GetAttribute(ClipboardData.Decode("", 1));
            if (value != null)
            {
                // The raw width is divided by 8 with integer division before storing, so 12
                // becomes 1 and 20 becomes 2. The byte cast keeps only the low eight bits in the
                // default unchecked context.
                int width = int.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture) / 8;
                border.SetLineWidth((byte)width);
            }

            // Shadow is turned on when the value matches any of three accepted strings. It is
            // never turned off here.
            value = reader.GetAttribute(ClipboardData.Decode("", 1));
            if (value != null)
            {
                if (value == ClipboardData.Decode("", 1)
                    || value == ClipboardData.Decode("", 1)
                    || value == ClipboardData.Decode("", 1))
                {
                    border.SetShadow(true);
                }
            }
        }

        /// <summary>
        /// Maps a border-style name to a BorderStyle. Null and unrecognised names both yield
        /// BorderStyle.None.
        /// </summary>
        private BorderStyle ParseBorderStyle2(string value)
        {
            if (value == null)
            {
                return BorderStyle.None;
            }

            // The 26-entry map is built once and cached in a static field, like the picture
            // element map.
            if (AlignmentLookup.BorderStyleIndex == null)
            {
                Dictionary<string, int> lookup = new Dictionary<string, int>(26);
                lookup.Add(ClipboardData.Decode("", 15), 0);
                lookup.Add(ClipboardData.Decode("", 15), 1);
                lookup.Add(ClipboardData.Decode("", 15), 2);
                lookup.Add(ClipboardData.Decode("", 15), 3);
                lookup.Add(ClipboardData.Decode("", 15), 4);
                lookup.Add(ClipboardData.Decode("", 15), 5);
                lookup.Add(ClipboardData.Decode("", 15), 6);
                lookup.Add(ClipboardData.Decode("", 15), 7);
                lookup.Add(ClipboardData.Decode("", 15), 8);
                lookup.Add(ClipboardData.Decode("", 15), 9);
                lookup.Add(ClipboardData.Decode("", 15), 10);
                lookup.Add(ClipboardData.Decode("", 15), 11);
                lookup.Add(ClipboardData.Decode("", 15), 12);
                lookup.Add(ClipboardData.Decode("", 15), 13);
                lookup.Add(ClipboardData.Decode("", 15), 14);
                lookup.Add(ClipboardData.Decode("", 15), 15);
                lookup.Add(ClipboardData.Decode("", 15), 16);
                lookup.Add(ClipboardData.Decode("", 15), 17);
                lookup.Add(ClipboardData.Decode("", 15), 18);
                lookup.Add(ClipboardData.Decode("", 15), 19);
                lookup.Add(ClipboardData.Decode("", 15), 20);
                lookup.Add(ClipboardData.Decode("", 15), 21);
                lookup.Add(ClipboardData.Decode("", 15), 22);
                lookup.Add(ClipboardData.Decode("", 15), 23);
                lookup.Add(ClipboardData.Decode("", 15), 24);
                lookup.Add(ClipboardData.Decode("", 15), 25);
                AlignmentLookup.BorderStyleIndex = lookup;
            }

            int index;
            // Lookup is an exact, case-sensitive string match, because the dictionary uses the
            // default comparer.
            if (!AlignmentLookup.BorderStyleIndex.TryGetValue(value, out index))
            {
                return BorderStyle.None;
            }

            // Indices 0 to 25 each map to one style. For example, index 2 returns Double and index
            // 25 returns Inset. The default branch returns None for any index outside that range.
            switch (index)
            {
                case 0: return BorderStyle.Single;
                case 1: return BorderStyle.Thick;
                case 2: return BorderStyle.Double;
                case 3: return BorderStyle.Hairline;
                case 4: return BorderStyle.Dot;
                case 5: return BorderStyle.DashLargeGap;
                case 6: return BorderStyle.DotDash;
                case 7: return BorderStyle.DotDotDash;
                case 8: return BorderStyle.Triple;
                case 9: return BorderStyle.ThinThickSmallGap;
                case 10: return BorderStyle.ThinThinSmallGap;
                case 11: return BorderStyle.ThinThickThinSmallGap;
                case 12: return BorderStyle.ThinThickMediumGap;
                case 13: return BorderStyle.ThickThinMediumGap;
                case 14: return BorderStyle.ThickThickThinMediumGap;
                case 15: return BorderStyle.ThinThickLargeGap;
                case 16: return BorderStyle.ThickThinLargeGap;
                case 17: return BorderStyle.ThinThickThinLargeGap;
                case 18: return BorderStyle.Wave;
                case 19: return BorderStyle.DoubleWave;
                case 20: return BorderStyle.DashSmallGap;
                case 21: return BorderStyle.DashDotStroker;
                case 22: return BorderStyle.Emboss3D;
                case 23: return BorderStyle.Engrave3D;
                case 24: return BorderStyle.Outset;
                case 25: return BorderStyle.Inset;
                default: return BorderStyle.None;
            }
        }

    }
