/*
 * Reads the children of a picture's anchoring XML with a forward-only XmlReader and copies what it
 * finds onto a DocPicture. ReadAnchorAttributes checks its start element, then walks the children,
 * turning each local name into an index and switching either to inline attribute parsing or to
 * helper methods. Sizes and distances arrive in EMUs and are divided by 12700 to give points.
 * ReadWrapContainer, ReadWrapContent and ReadWrapPolygon form a chain that descends three levels
 * and ends in ParseShapePreference. All four methods share one convention: once on their element
 * they return at once if it is empty, and otherwise stop on the next node with the same local name
 * or at end of input, so the caller's following Read steps past it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Documents;

namespace WelriTec
{
    internal partial class DocxParser : IDisposable
    {
        /// <summary>
        /// Fills size, position, wrapping and layout settings of the picture from the element the
        /// reader is on or reaches next, leaving the reader on that element's closing node.
        /// </summary>
        private void ReadAnchorAttributes(XmlReader reader, DocPicture picture)
        {
            // Keys looked up in picture.ShapePr to decide whether an incoming extent replaces
            // Width or Height outright or is turned into a scale relative to them.
            const int shapeWidthKey = 4131;
            const int shapeHeightKey = 4132;
            // Key passed to every BookmarkStart.b call in this method; each helper below uses its
            // own key.
            int key = 7;
            // Skips declarations, whitespace and other non-element nodes so the name check below
            // sees the first element.
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            // Any other element is rejected with an XmlException whose message ends with the name
            // actually found.
            if (reader.LocalName != BookmarkStart.b("⣻", key))
            {
                throw new XmlException(BookmarkStart.b("⣼", key) + reader.LocalName);
            }
            // An empty element has no children, so the picture is left untouched, including
            // LockAspectRatio.
            if (reader.IsEmptyElement)
            {
                return;
            }
            // Remembered so the loop knows when it has come back to this element's closing node.
            string elementName = reader.LocalName;
            // There are 914400 EMUs per inch and 72 points per inch, so 12700 EMUs make one point;
            // 25400 EMUs become 2 points.
            float emuPerPoint = 12700;
            // Maps each recognised child name to a case of the switch below; names not in the
            // table are stepped over with no effect.
            Dictionary<string, int> elementIndexes = new Dictionary<string, int>(15)
            {
                {BookmarkStart.b("⡤", key),0},
                {BookmarkStart.b("⡥", key),1},
                {BookmarkStart.b("⡦", key),2},
                {BookmarkStart.b("⡧", key),3},
                {BookmarkStart.b("⡨", key),4},
                {BookmarkStart.b("⡩", key),5},
                {BookmarkStart.b("⡪", key),6},
                {BookmarkStart.b("⡫", key),7},
                {BookmarkStart.b("⡬", key),8},
                {BookmarkStart.b("⡭", key),9},
                {BookmarkStart.b("⡮", key),10},
                {BookmarkStart.b("⡯", key),11},
                {BookmarkStart.b("⡰", key),12},
                {BookmarkStart.b("⡱", key),13},
                {BookmarkStart.b("⡲", key),14}
            };
            // Moves off the start element onto its first meaningful child.
            reader.Read();
            SkipWhitespaceNodes(reader);
            // Reset before the children are read, so the aspect lock ends up true only if a child
            // handled by case 11 sets it.
            picture.LockAspectRatio = false;
            // Ends at the first node whose local name matches the start element's, normally its
            // closing tag, or at end of input.
            while (reader.LocalName != elementName && !reader.EOF)
            {
                // Text, closing tags and other non-element nodes are passed over here without
                // touching the picture.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipWhitespaceNodes(reader);
                    continue;
                }
                int index;
                // Only elements found in the table reach the switch; a missing entry falls through
                // to the Read at the bottom of the loop.
                if (reader.LocalName != null && elementIndexes.TryGetValue(reader.LocalName, out index))
                {
                    switch (index)
                    {
                        case 0:
                            {
                                // Each of the four attributes is optional; an absent or empty one
                                // leaves the existing extent on that side unchanged.
                                string left = reader.GetAttribute(BookmarkStart.b("⣼", key));
                                string top = reader.GetAttribute(BookmarkStart.b("⣽", key));
                                string right = reader.GetAttribute(BookmarkStart.b("⣾", key));
                                string bottom = reader.GetAttribute(BookmarkStart.b("⣿", key));
                                if (!string.IsNullOrEmpty(left))
                                {
                                    // Parsing uses the invariant culture, so a decimal point is
                                    // expected regardless of the machine's locale; malformed text
                                    // makes float.Parse throw.
                                    picture.EffectExtentLeft = float.Parse(left, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                if (!string.IsNullOrEmpty(top))
                                {
                                    picture.EffectExtentTop = float.Parse(top, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                if (!string.IsNullOrEmpty(right))
                                {
                                    picture.EffectExtentRight = float.Parse(right, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                if (!string.IsNullOrEmpty(bottom))
                                {
                                    picture.EffectExtentBottom = float.Parse(bottom, CultureInfo.InvariantCulture) / emuPerPoint;
                                }
                                break;
                            }
                        case 1:
                            {
                                string width = reader.GetAttribute(BookmarkStart.b("⡾", key));
                                if (width != null)
                                {
                                    // The value is stored as the new Width when ShapePr has no
                                    // width entry or the current Width is infinite or NaN, since a
                                    // scale against such a value would be meaningless.
                                    if (!picture.ShapePr.HasKey(shapeWidthKey) || float.IsNegativeInfinity(picture.Width) || float.IsPositiveInfinity(picture.Width) || float.IsNaN(picture.Width))
                                    {
                                        picture.Width = float.Parse(width, CultureInfo.InvariantCulture) / emuPerPoint;
                                    }
                                    else
                                    {
                                        // The scale is a percentage of the current width: with
                                        // Width 100 and an attribute of 2540000, 2540000 / 12700 =
                                        // 200 points, and 200 * 100 / 100 gives 200.
                                        picture.SetWidthScale(float.Parse(width, CultureInfo.InvariantCulture) / emuPerPoint * 100 / picture.Width);
                                    }
                                }
                                string height = reader.GetAttribute(BookmarkStart.b("⡿", key));
                                if (height != null)
                                {
                                    // Height follows the same rule as width, using its own ShapePr
                                    // key and the current Height.
                                    if (!picture.ShapePr.HasKey(shapeHeightKey) || float.IsNegativeInfinity(picture.Height) || float.IsPositiveInfinity(picture.Height) || float.IsNaN(picture.Height))
                                    {
                                        picture.Height = float.Parse(height, CultureInfo.InvariantCulture) / emuPerPoint;
                                    }
                                    else
                                    {
                                        picture.SetHeightScale(float.Parse(height, CultureInfo.InvariantCulture) / emuPerPoint * 100 / picture.Height);
                                    }
                                }
                                break;
                            }
                        case 2:
                            ParseHorizontalPosition(reader, picture);
                            break;
                        case 3:
                            ReadPictureVerticalFormat(reader, picture);
                            break;
                        case 4:
                            // GetAttribute returns null for a missing attribute, so an absent
                            // title or alternative text clears the existing one.
                            picture.Title = reader.GetAttribute(BookmarkStart.b("⢀", key));
                            picture.AlternativeText = reader.GetAttribute(BookmarkStart.b("⢁", key));
                            break;
                        case 5:
                            // Each wrapping kind handled in cases 5 to 8 first calls AdjustZOrder,
                            // then sets its own style before any further wrap attributes are read.
                            AdjustZOrder(picture);
                            picture.TextWrappingStyle = TextWrappingStyle.Square;
                            ParseTextWrapping(reader, picture);
                            break;
                        case 6:
                            {
                                AdjustZOrder(picture);
                                picture.TextWrappingStyle = TextWrappingStyle.Tight;
                                ParseTextWrapping(reader, picture);
                                // Attributes are read by ParseTextWrapping while the reader still
                                // sits on the element; only afterwards is the node captured into a
                                // stream for the polygon parser.
                                using (MemoryStream memoryStream = CaptureNodeToStream(reader))
                                {
                                    // Starts true, so the picture's edit flag stays true unless
                                    // ParseRanges clears it.
                                    bool isEditable = true;
                                    picture.WrapPolygon = ParseRanges(memoryStream, ref isEditable);
                                    picture.IsEditWrapPolygonPoint = isEditable;
                                }
                                break;
                            }
                        case 7:
                            {
                                AdjustZOrder(picture);
                                picture.TextWrappingStyle = TextWrappingStyle.Through;
                                ParseTextWrapping(reader, picture);
                                using (MemoryStream memoryStream = CaptureNodeToStream(reader))
                                {
                                    bool isEditable = true;
                                    picture.WrapPolygon = ParseRanges(memoryStream, ref isEditable);
                                    picture.IsEditWrapPolygonPoint = isEditable;
                                }
                                break;
                            }
                        case 8:
                            AdjustZOrder(picture);
                            picture.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                            break;
                        case 9:
                            // Depends on IsUnderText as it stands when this child is met; it is
                            // set in case 10, so the order of the two children decides which style
                            // is chosen.
                            if (picture.IsUnderText)
                            {
                                picture.TextWrappingStyle = TextWrappingStyle.Behind;
                            }
                            else
                            {
                                picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                            }
                            break;
                        case 10:
                            {
                                // An element with no attributes changes nothing.
                                if (reader.AttributeCount == 0)
                                {
                                    break;
                                }
                                string value = reader.GetAttribute(BookmarkStart.b("⢂", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Wrap distances use the same EMU to point ratio as the
                                    // extents, so 12700 gives a distance of 1 point.
                                    picture.WrapDistanceTop = (float)(float.Parse(value) / 12700f);
                                }
                                value = reader.GetAttribute(BookmarkStart.b("⢃", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    picture.WrapDistanceBottom = (float)(float.Parse(value) / 12700f);
                                }
                                value = reader.GetAttribute(BookmarkStart.b("⢄", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    picture.WrapDistanceLeft = (float)(float.Parse(value) / 12700f);
                                }
                                value = reader.GetAttribute(BookmarkStart.b("⢅", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    picture.WrapDistanceRight = (float)(float.Parse(value) / 12700f);
                                }
                                value = reader.GetAttribute(BookmarkStart.b("⢆", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Any value other than the two accepted strings sets
                                    // IsUnderText to false rather than leaving it unchanged.
                                    picture.IsUnderText = value == BookmarkStart.b("⢇", key) || value == BookmarkStart.b("⢈", key);
                                }
                                value = reader.GetAttribute(BookmarkStart.b("⢉", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // int.Parse throws on a non-integer order value, which aborts
                                    // the whole read.
                                    picture.OrderIndex = int.Parse(value);
                                }
                                value = reader.GetAttribute(BookmarkStart.b("⢊", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // LayoutInCell and AllowOverlap each accept two strings, and
                                    // both lists share one of them.
                                    picture.LayoutInCell = value == BookmarkStart.b("⢋", key) || value == BookmarkStart.b("⢌", key);
                                }
                                value = reader.GetAttribute(BookmarkStart.b("⢍", key));
                                if (!string.IsNullOrEmpty(value))
                                {
                                    picture.AllowOverlap = value == BookmarkStart.b("⢌", key) || value == BookmarkStart.b("⢎", key);
                                }
                                break;
                            }
                        case 11:
                            ParseLockAspectRatio(reader, picture);
                            break;
                        case 12:
                            ParseWidth(reader, picture);
                            break;
                        case 13:
                            ParseHeight(reader, picture);
                            break;
                        case 14:
                            ReadWrapContainer(reader, picture);
                            break;
                    }
                }
                // Every handler leaves the reader on the last node of the child it processed, so
                // this Read moves on to the next sibling.
                reader.Read();
                SkipWhitespaceNodes(reader);
            }
        }

        /// <summary>
        /// Descends one level from the anchor's child into the wrap content, leaving the reader on
        /// the container's closing node.
        /// </summary>
        private void ReadWrapContainer(XmlReader reader, DocPicture picture)
        {
            int key = 13;
            if (reader.LocalName != BookmarkStart.b("⢏", key))
            {
                // Unlike the anchor check, the message holds only the expected name.
                throw new XmlException(BookmarkStart.b("⢏", key));
            }
            if (reader.IsEmptyElement)
            {
                return;
            }
            string elementName = reader.LocalName;
            reader.Read();
            SkipWhitespaceNodes(reader);
            // Same loop shape as in ReadAnchorAttributes; only one child name is acted on and all
            // others are skipped.
            while (reader.LocalName != elementName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipWhitespaceNodes(reader);
                    continue;
                }
                // Each matching child is handed on in turn, so several of them are all processed
                // against the same picture.
                if (reader.LocalName == BookmarkStart.b("⢐", key))
                {
                    ReadWrapContent(reader, picture);
                }
                reader.Read();
                SkipWhitespaceNodes(reader);
            }
        }

        /// <summary>
        /// Second level of the chain; accepts one element name and passes a single child kind down
        /// to ReadWrapPolygon.
        /// </summary>
        private void ReadWrapContent(XmlReader reader, DocPicture picture)
        {
            int key = 7;
            if (reader.LocalName != BookmarkStart.b("⢑", key))
            {
                // Throws when the reader is not on the expected element, which keeps a caller from
                // starting it on the wrong node.
                throw new XmlException(BookmarkStart.b("⢑", key));
            }
            if (reader.IsEmptyElement)
            {
                return;
            }
            string elementName = reader.LocalName;
            reader.Read();
            SkipWhitespaceNodes(reader);
            while (reader.LocalName != elementName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipWhitespaceNodes(reader);
                    continue;
                }
                if (reader.LocalName == BookmarkStart.b("⢒", key))
                {
                    // ReadWrapPolygon checks the name again with its own key and throws if its own
                    // name does not match.
                    ReadWrapPolygon(reader, picture);
                }
                reader.Read();
                SkipWhitespaceNodes(reader);
            }
        }

        /// <summary>
        /// Last level of the chain; hands each matching child to ParseShapePreference to record it
        /// on the picture.
        /// </summary>
        private void ReadWrapPolygon(XmlReader reader, DocPicture picture)
        {
            int key = 4;
            if (reader.LocalName != BookmarkStart.b("⢒", key))
            {
                throw new XmlException(BookmarkStart.b("⢒", key));
            }
            if (reader.IsEmptyElement)
            {
                return;
            }
            string elementName = reader.LocalName;
            reader.Read();
            SkipWhitespaceNodes(reader);
            while (reader.LocalName != elementName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipWhitespaceNodes(reader);
                    continue;
                }
                if (reader.LocalName == BookmarkStart.b("⢓", key))
                {
                    // ParseShapePreference must leave the reader on the child's closing node, or
                    // the Read below would skip a sibling.
                    ParseShapePreference(reader, picture);
                }
                reader.Read();
                SkipWhitespaceNodes(reader);
            }
        }
    }
}
