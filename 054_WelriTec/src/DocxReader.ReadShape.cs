/*
 * Reads shape properties from DOCX drawing XML into the Format of a TextBox. ReadShape rewinds a
 * stream holding one captured element and walks its children. It captures some of them into their
 * own streams, and one of those goes to ReadBackgroundFill, which may set a solid fill colour.
 * ReadBodyProperties works on a live reader already placed on an element: it reads text direction,
 * wrap mode, internal margins, anchor and the rotate flag from attributes, then scans the children
 * for fit-to-text and 3D rotation. Every loop stops at end of input or at the next node whose
 * local name matches the starting element, which is normally its end tag.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// If the element has no attributes, the method returns at once, so its children are not read
    /// either. useRotatedLayout only decides the fallback direction: TopToBottomRotated when true,
    /// TopToBottom when false.
    /// </summary>
    void ReadBodyProperties(XmlReader reader, TextBox shapeEx, bool useRotatedLayout)
    {
        string localName;
        string elementName;
        string val;
        bool flag;
        XmlReader inReader;
        string rotationStr;

        if (reader.AttributeCount == 0)
            return;

        // The name is saved before the reader moves, because the child loop below uses it to
        // recognise the closing tag.
        elementName = reader.LocalName;
        val = reader.GetAttribute("");

        #region vert
        // A missing or empty value leaves LayoutFlowAlt unchanged. A value that matches none of
        // the listed ones falls through to the top-to-bottom branches.
        if (!String.IsNullOrEmpty(val))
        {
            if ("" == val)
            {
                shapeEx.Format.LayoutFlowAlt = TextDirection.RightToLeft;
            }
            else if ("" == val)
            {
                shapeEx.Format.LayoutFlowAlt = TextDirection.LeftToRight;
            }
            else if ("" == val)
            {
                shapeEx.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
            }
            else if (!useRotatedLayout)
            {
                shapeEx.Format.LayoutFlowAlt = TextDirection.TopToBottom;
            }
            else
            {
                shapeEx.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
            }
        }
        #endregion
        #region txbxwrap
        val = reader.GetAttribute("");
        // The value goes to ParseWrapMode even when it is null, so ParseWrapMode decides the wrap
        // mode for a missing attribute.
        shapeEx.Format.TextBoxWrapMode = ParseWrapMode(val);
        #endregion
        #region:internal margins
        #region margin left
        val = reader.GetAttribute("");
        if (!String.IsNullOrEmpty(val))
        {
            // Margins arrive in EMU, and 12700 EMU make one point, so 127000 gives 10 points.
            // Parsing uses the invariant culture so the result does not depend on the machine's
            // locale. A non-numeric value throws FormatException.
            shapeEx.Format.InternalMargin.Left = float.Parse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        }
        #endregion
        #region margin top
        val = reader.GetAttribute("");
        if (!String.IsNullOrEmpty(val))
        {
            shapeEx.Format.InternalMargin.Top = float.Parse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        }
        #endregion
        #region margin right
        val = reader.GetAttribute("");
        if (!String.IsNullOrEmpty(val))
        {
            shapeEx.Format.InternalMargin.Right = float.Parse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        }
        #endregion
        #region margin bottom
        val = reader.GetAttribute("");
        if (!String.IsNullOrEmpty(val))
        {
            shapeEx.Format.InternalMargin.Bottom = float.Parse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700;
        }
        #endregion
        #endregion
        #region anchor
        val = reader.GetAttribute("");
        // Unlike the margins, the anchor is always assigned: a missing or unmatched value becomes
        // Top.
        if ("" == val)
        {
            shapeEx.Format.TextAnchor = ShapeVerticalAlignment.Bottom;
        }
        else if ("" == val)
        {
            shapeEx.Format.TextAnchor = ShapeVerticalAlignment.Center;
        }
        else
        {
            shapeEx.Format.TextAnchor = ShapeVerticalAlignment.Top;
        }
        #endregion
        #region textboxrotatetext
        val = reader.GetAttribute("");
        if (!String.IsNullOrEmpty(val))
        {
            // The flag is set to the opposite of what IsTableAttribute reports for the value.
            shapeEx.Format.TextboxRotateText = !IsTableAttribute(val);
        }
        #endregion

        #region read element content
        // Steps forward until the reader sits on an element node, so that IsEmptyElement and the
        // child scan start from the element itself.
        while (reader.NodeType != XmlNodeType.Element)
        {
            //move to first element
            reader.Read();
        }
        // A self-closing element has no children. Reading past it here would carry the loop into
        // sibling content.
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // When flag is set, this loop does not call Read for that child; scanning continues
            // from wherever CopyToReader left the outer reader.
            flag = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                localName = reader.LocalName;
                // fit shape to text
                if ("" == localName)
                {
                    shapeEx.Format.IsFitShapeToText = true;
                }
                else if ("" == localName)
                {
                    shapeEx.Format.IsFitShapeToText = false;
                }
                // 3dstyle rotation
                else if ("" == localName)
                {
                    using (inReader = CopyToReader(reader))
                    {
                        // The search runs on inReader, a separate reader, rather than on the outer
                        // reader.
                        if (FindElement(inReader, "", ""))
                        {
                            //rotation value is stored in 60000ths of a degree
                            rotationStr = inReader.GetAttribute("");
                            if (rotationStr != null)
                            {
                                // The value is in 60000ths of a degree and its sign is flipped, so
                                // 5400000 becomes a Rotation of -90.
                                shapeEx.Format.Rotation = -(float.Parse(rotationStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 60000);
                            }
                        }
                    }
                    flag = true;
                }
                if (!flag)
                {
                    reader.Read();
                }
            }
            SkipWhitespaceNodes(reader);
        }
        #endregion
    }

    /// <summary>
    /// The stream must hold a single element with the expected root name; any other root throws
    /// XmlException. If several colour children appear, each match overwrites cl, so the last
    /// usable one wins.
    /// </summary>
    void ReadBackgroundFill(MemoryStream stream, TextBox shapeEx)
    {
        XmlReader reader;
        string localName;
        string elementName;
        string color;
        Color cl;

        // The stream is rewound because it may still be positioned at its end after being written.
        stream.Position = 0;
        reader = XmlReaderFactory.CreateReader(stream);

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "")
            throw new XmlException("" + reader.LocalName);
        if (reader.IsEmptyElement)
            return;

        elementName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        // Color.Empty marks that no colour has been found. Only a non-empty result changes the
        // fill.
        cl = System.Drawing.Color.Empty;

        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                localName = reader.LocalName;
                if (localName == "")
                {
                    color = reader.GetAttribute("");
                    // Scheme colours are resolved through the document's ColorScheme. A key that
                    // is absent leaves cl as it was, and the ContainsKey check avoids a
                    // KeyNotFoundException on the indexer.
                    if (!String.IsNullOrEmpty(color) && this.document.ColorScheme.ContainsKey(color))
                    {
                        string s = this.document.ColorScheme[color];
                        cl = ParseColor(s);
                    }
                }
                else if (localName == "")
                {
                    color = reader.GetAttribute("");
                    if (!String.IsNullOrEmpty(color))
                    {
                        cl = ParseColor(color);
                    }
                }
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }

        if (!cl.IsEmpty)
        {
            // The colour and the Color type are set together, so a fill type is recorded only when
            // a colour was actually found.
            shapeEx.Format.FillEfects.Color = cl;
            shapeEx.Format.FillEfects.Type = BackgroundType.Color;
        }
    }

    /// <summary>
    /// Uses the same pattern as ReadBackgroundFill: rewind, check the root name, return for an
    /// empty element, then walk the children until the root's end tag.
    /// </summary>
    void ReadShape(MemoryStream stream, TextBox shapeEx)
    {
        string localName;
        string elementName;
        bool readContent;
        MemoryStream inputStream;

        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.CreateReader(stream);

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "")
            throw new XmlException(String.Concat("", reader.LocalName));
        if (reader.IsEmptyElement)
            return;

        elementName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.LocalName != elementName && !reader.EOF)
        {
            readContent = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespaceNodes(reader);
                continue;
            }

            localName = reader.LocalName;
            if ("" == localName)
            {
                using (inputStream = CaptureNodeToStream(reader))
                {
                }
                // readContent skips the plain Read below for children that were passed to
                // CaptureNodeToStream.
                readContent = true;
            }
            else if ("" == localName)
            {
                using (inputStream = CaptureNodeToStream(reader))
                {
                }
                readContent = true;
            }
            else if ("" == localName)
            {
                using (inputStream = CaptureNodeToStream(reader))
                {
                    // ReadBackgroundFill resets the captured stream's Position itself, so it can
                    // be read straight after capture.
                    ReadBackgroundFill(inputStream, shapeEx);
                }
                readContent = true;
            }
            else if ("" == localName)
            {
                using (inputStream = CaptureNodeToStream(reader))
                {
                }
                readContent = true;
            }
            else if ("" == localName)
            {
                using (inputStream = CaptureNodeToStream(reader))
                {
                }
                readContent = true;
            }

            // For any other element a single Read steps into it. Its descendants are then visited
            // by this same loop and compared against the same names.
            if (!readContent)
            {
                reader.Read();
            }
            SkipWhitespaceNodes(reader);
        }
    }
}
