/*
 * Reads the picture-layout parts of a DOCX drawing into a DocPicture: whether to prefer relative
 * sizing, aspect-ratio locking, relative width and height, text-wrapping side, wrap-polygon points
 * and horizontal position. Most readers check that the reader sits on the expected start element,
 * then walk its children until they reach a node with the same local name or end of file. Each
 * step is reader.Read followed by SkipToElement. Element and attribute names come from
 * BookmarkStart.b. Values are parsed with the invariant culture, so the decimal separator does not
 * depend on the machine's locale.
 */
using WelriTec.Fields;
using WelriTec.Documents;
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using WelriTec;

internal partial class DocxReader : IDisposable
    {
        /// <summary>
        /// Sets PreferRelative to false only when a child element carries exactly the expected
        /// attribute value. A missing attribute or any other value leaves the property as it was.
        /// </summary>
        private void ReadPreferRelative(XmlReader reader, DocPicture picture)
        {
            string endName = null;
            string name1;
            string value;

            // The caller must place the reader on the expected start element; any other element
            // raises an XmlException.
            if (reader.LocalName != BookmarkStart.b("",13))
                throw new XmlException(BookmarkStart.b("",13));

            // An empty element has no children and no end tag, so returning here keeps the loop
            // below from scanning past the element.
            if (reader.IsEmptyElement)
                return;

            endName = reader.LocalName;
            reader.Read();
            SkipToElement(reader);

            // The loop ends at the first node whose local name equals the start element's, which
            // is normally its end tag, or at end of file.
            while (reader.LocalName != endName && !reader.EOF)
            {
                // Text, whitespace and end tags of child elements are stepped over without being
                // inspected.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipToElement(reader);
                    continue;
                }

                name1 = reader.LocalName;
                if (name1 != null && name1 == BookmarkStart.b("",13))
                {
                    value = reader.GetAttribute(BookmarkStart.b("",13));
                    if (!string.IsNullOrEmpty(value) && value == BookmarkStart.b("",13))
                    {
                        picture.PreferRelative = false;
                    }
                }

                reader.Read();
                SkipToElement(reader);
            }
        }

        /// <summary>
        /// Follows the same walk as ReadPreferRelative. Here an absent attribute counts as a match,
        /// so LockAspectRatio is set to true unless the attribute holds some other value.
        /// </summary>
        private void ReadLockAspectRatio(XmlReader reader, DocPicture picture)
        {
            string endName = null;
            string name;
            string value;

            if (reader.LocalName != BookmarkStart.b("",10))
                throw new XmlException(BookmarkStart.b("",10));

            if (reader.IsEmptyElement)
                return;

            endName = reader.LocalName;
            reader.Read();
            SkipToElement(reader);

            while (reader.LocalName != endName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipToElement(reader);
                    continue;
                }

                name = reader.LocalName;
                if (name != null && name == BookmarkStart.b("",10))
                {
                    value = reader.GetAttribute(BookmarkStart.b("",10));
                    // This check differs from ReadPreferRelative, where a missing attribute
                    // changes nothing.
                    if (value == null || value == BookmarkStart.b("",10))
                        picture.LockAspectRatio = true;
                }

                reader.Read();
                SkipToElement(reader);
            }
        }

        /// <summary>
        /// Only pictures placed under text have their order index remapped; other pictures keep
        /// their value. A null picture is ignored.
        /// </summary>
        private void AdjustZOrder(DocPicture picture)
        {
            bool isUnderText = false;
            if (picture != null)
            {
                isUnderText = picture.IsUnderText;
                if (isUnderText)
                    picture.OrderIndex = -(picture.OrderIndex - 6L);
            }
        }

        /// <summary>
        /// Relative width.
        /// </summary>
        private void ReadWidthPercent(XmlReader reader, DocPicture picture)
        {
            // Reads the relation attribute first and then the percentage child, so RelationWidth
            // is set even when no value child follows.
            string endName = null, relation = null;
            string name;
            float num;
            string point = null;

            if (reader.LocalName != BookmarkStart.b("",6))
                throw new XmlException(BookmarkStart.b("",6));

            if (reader.IsEmptyElement)
                return;

            relation = reader.GetAttribute(BookmarkStart.b("",6));
            // Without a relation attribute the method returns while the reader is still on the
            // start element, and the children are left for the caller to skip.
            if (string.IsNullOrEmpty(relation))
                return;

            // The relation text is mapped through the same parser used for HorizontalOrigin in
            // ReadHorizontalPosition.
            picture.RelationWidth = ParseHorizontalOrigin(relation);

            endName = reader.LocalName;
            reader.Read();
            SkipToElement(reader);
            point = null;

            while (reader.LocalName != endName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipToElement(reader);
                    continue;
                }

                name = reader.LocalName;
                if (name != null && name == BookmarkStart.b("",6))
                {
                    // ReadString leaves the reader on the child's end tag, and the Read below then
                    // moves past it.
                    point = reader.ReadString();
                    if (!string.IsNullOrEmpty(point))
                    {
                        // The stored value is in thousandths of a percent. For example, "50000"
                        // becomes 50f. An empty child leaves WidthPercent unchanged, and text that
                        // is not a number throws FormatException.
                        num = float.Parse(point, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                        picture.WidthPercent = num;
                    }
                }

                reader.Read();
                SkipToElement(reader);
            }
        }

        /// <summary>
        /// Relative height.
        /// </summary>
        private void ReadHeightPercent(XmlReader reader, DocPicture picture)
        {
            // Mirrors ReadWidthPercent for the vertical direction, using ParseVerticalOrigin and
            // setting HeightPercent.
            string endName = null, relation = null;
            string name;
            float num;
            string point = null;

            if (reader.LocalName != BookmarkStart.b("",18))
                throw new XmlException(BookmarkStart.b("",18));

            if (reader.IsEmptyElement)
                return;

            relation = reader.GetAttribute(BookmarkStart.b("",18));
            if (string.IsNullOrEmpty(relation))
                return;

            picture.RelationHeight = ParseVerticalOrigin(relation);

            endName = reader.LocalName;
            reader.Read();
            SkipToElement(reader);
            point = null;

            while (reader.LocalName != endName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipToElement(reader);
                    continue;
                }

                name = reader.LocalName;
                if (name != null && name == BookmarkStart.b("",18))
                {
                    point = reader.ReadString();
                    if (!string.IsNullOrEmpty(point))
                    {
                        // The same scaling applies: "25000" becomes 25f.
                        num = float.Parse(point, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                        picture.HeightPercent = num;
                    }
                }

                reader.Read();
                SkipToElement(reader);
            }
        }

        /// <summary>
        /// Relative TextWrappingSide.
        /// </summary>
        private void ReadTextWrapping(XmlReader reader, DocPicture picture)
        {
            // Reads the wrapping side from an attribute of the current element without moving the
            // reader. A missing attribute or an unmatched value leaves TextWrappingType unchanged.
            string a = reader.GetAttribute(BookmarkStart.b("",19));
            if (!string.IsNullOrEmpty(a))
            {
                if (a == BookmarkStart.b("",19))
                {
                    picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Both;
                }
                else if (a == BookmarkStart.b("",19))
                {
                    picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Left;
                }
                else if (a == BookmarkStart.b("",19))
                {
                    picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Right;
                }
                else if (a == BookmarkStart.b("",19))
                {
                    picture.TextWrappingType = WelriTec.Documents.TextWrappingType.Largest;
                }
            }
        }

        /// <summary>
        /// Read TextWrappingSide
        /// </summary>
        private WelriTec.Documents.TextWrappingType ParseTextWrappingType(XmlReader reader)
        {
            // Unlike ReadTextWrapping, this returns a value instead of setting a property, and it
            // never leaves the choice unset.
            string str = reader.GetAttribute(BookmarkStart.b("",11));
            if (str != null)
            {
                if (str == BookmarkStart.b("",11))
                {
                    return WelriTec.Documents.TextWrappingType.Left;
                }
                if (str == BookmarkStart.b("",11))
                {
                    return WelriTec.Documents.TextWrappingType.Right;
                }
                if (str == BookmarkStart.b("",11))
                {
                    return WelriTec.Documents.TextWrappingType.Largest;
                }
                if (str == BookmarkStart.b("",11))
                {
                    return WelriTec.Documents.TextWrappingType.Both;
                }
            }
            // A missing attribute or any unrecognised value falls back to Both.
            return WelriTec.Documents.TextWrappingType.Both;
        }

        /// <summary>
        /// Read polygon points
        /// </summary>
        private AttributePair[] ReadCoordinatePairs(MemoryStream stream, ref bool isParse)
        {
            // Parses the given stream with a new reader; the caller's reader is not used.
            XmlReader reader = XmlReaderFactory.ᜀ(stream);

            string localName = null;
            string name1;
            string value;
            string attribute1;
            string attribute2;

            // An empty root, or an empty first child, yields null and leaves isParse untouched.
            if (reader.IsEmptyElement)
                return null;

            localName = reader.LocalName;
            reader.Read();
            SkipToElement(reader);

            if (reader.IsEmptyElement)
                return null;

            // Only the first child decides isParse. A missing or empty attribute sets it to true,
            // the two listed values set it to false, and anything else sets it to true.
            if (reader.LocalName == BookmarkStart.b("",13))
            {
                value = reader.GetAttribute(BookmarkStart.b("",13));
                if (string.IsNullOrEmpty(value))
                    isParse = true;
                else if (value == BookmarkStart.b("",13) || value == BookmarkStart.b("",13))
                    isParse = false;
                else
                    isParse = true;
            }

            // Points are collected in a buffer of 50 that doubles whenever it fills. For example,
            // the 51st point grows it to 100.
            AttributePair[] pointArray = new AttributePair[50];
            AttributePair[] objArray = null;
            int a = 0;
            // The walk stops at the first end tag, so points nested deeper than one level are not
            // reached.
            while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipToElement(reader);
                    continue;
                }

                name1 = reader.LocalName;
                if (name1 != null && (name1 == BookmarkStart.b("",13) || name1 == BookmarkStart.b("",13)))
                {
                    attribute1 = reader.GetAttribute(BookmarkStart.b("",13));
                    attribute2 = reader.GetAttribute(BookmarkStart.b("",13));
                    // A point is kept only when both coordinates are present; partial points are
                    // skipped without error.
                    if (!string.IsNullOrEmpty(attribute1) && !string.IsNullOrEmpty(attribute2))
                    {
                        if (a == pointArray.Length)
                            Array.Resize(ref pointArray, pointArray.Length * 2);
                        pointArray[a] = new AttributePair(new Coordinate(int.Parse(attribute1, NumberStyles.Float, CultureInfo.InvariantCulture), false), new Coordinate(int.Parse(attribute2, NumberStyles.Float, CultureInfo.InvariantCulture), false));
                        a++;
                    }
                }
                reader.Read();
                SkipToElement(reader);
            }

            // The result is trimmed to the exact count, and a list with no complete points returns
            // null rather than an empty array.
            if (a > 0)
            {
                objArray = new AttributePair[a];
                for (int i = 0; i < a; i++)
                    objArray[i] = pointArray[i];

                return objArray;
            }

            return null;
        }

        /// <summary>
        /// Read horizontal position
        /// </summary>
        private void ReadHorizontalPosition(XmlReader reader, DocPicture picture)
        {
            // Reads the horizontal origin from the start element's attribute, then the alignment
            // and absolute offset from its children. When the element has both children, the later
            // one read also applies its setting.
            string localName = null;
            string name1;
            string alignAttrValue = null, offsetAttrValue = null;
            float absoluteHPos;

            if (reader.LocalName != BookmarkStart.b("",3))
                throw new XmlException(BookmarkStart.b("",3));

            if (reader.IsEmptyElement)
                return;

            localName = reader.LocalName;
            // The origin is set only when the attribute exists. A missing attribute keeps the
            // picture's current HorizontalOrigin.
            offsetAttrValue = reader.GetAttribute(BookmarkStart.b("",3));
            if (offsetAttrValue != null)
            {
                picture.HorizontalOrigin = ParseHorizontalOrigin(offsetAttrValue);
            }

            reader.Read();
            SkipToElement(reader);

            while (reader.LocalName != localName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    SkipToElement(reader);
                    continue;
                }

                name1 = reader.LocalName;
                if (name1 != null)
                {
                    if (name1 == BookmarkStart.b("",3))
                    {
                        // ReadString returns an empty string rather than null for an empty child,
                        // so ParseHorizontalAlignment still receives empty input.
                        alignAttrValue = reader.ReadString();
                        if (alignAttrValue != null)
                        {
                            picture.HorizontalAlignment = ParseHorizontalAlignment(alignAttrValue);
                        }
                    }
                    else if (name1 == BookmarkStart.b("",3))
                    {
                        // This parse uses the default number style, so grouping separators are
                        // accepted. Text that is not a number throws FormatException.
                        absoluteHPos = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        if (absoluteHPos != float.MaxValue)
                        {
                            // The offset is in EMUs, and 12700 EMUs make one point. For example,
                            // 127000 becomes 10 points.
                            picture.HorizontalPosition = absoluteHPos / 12700f;
                        }
                    }
                }

                reader.Read();
                SkipToElement(reader);
            }
        }
    }
