/*
 * Translates inline style strings and XML markup for pictures, bordered shapes and text boxes into
 * properties on document objects. Style declarations are split into key/value pairs. Each key is
 * looked up in a string-to-int table that is built into a LookupTables field on first use, then
 * dispatched through a switch, and keys that are not in the table are ignored. LoadTextBox rewinds
 * the in-memory shape and text streams, reads the optional text box format first, then the shape
 * element, then a shape base from the shape stream. ReadTextBoxFormat walks the children of one
 * root element, setting wrapping, ordering and layout flags, and passes nested content and body
 * properties to other readers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Applies one style key/value pair to a DocPicture by mapping the key to a case number through
    /// the cached PictureStyleKeys table. A null key, or one absent from the table, leaves the
    /// picture unchanged. Length-valued cases go through ParseLength2, and the enumerated ones
    /// through their own parsers.
    /// </summary>
    private void ApplyPictureAttribute(DocPicture docPict, string Key, string val)
    {
        if (Key == null)
            return;

        // The table is built only while the LookupTables field is still null, so later calls reuse
        // it.
        if (LookupTables.PictureStyleKeys == null)
        {
            // Each key string returned by BookmarkStart.b must be distinct, since Dictionary.Add
            // throws ArgumentException on a repeated key.
            Dictionary<string, int> dict = new Dictionary<string, int>(14);
            dict.Add(BookmarkStart.b("", 6), 0);
            dict.Add(BookmarkStart.b("", 6), 1);
            dict.Add(BookmarkStart.b("", 6), 2);
            dict.Add(BookmarkStart.b("", 6), 3);
            dict.Add(BookmarkStart.b("", 6), 4);
            dict.Add(BookmarkStart.b("", 6), 5);
            dict.Add(BookmarkStart.b("", 6), 6);
            dict.Add(BookmarkStart.b("", 6), 7);
            dict.Add(BookmarkStart.b("", 6), 8);
            dict.Add(BookmarkStart.b("", 6), 9);
            dict.Add(BookmarkStart.b("", 6), 10);
            dict.Add(BookmarkStart.b("", 6), 11);
            dict.Add(BookmarkStart.b("", 6), 12);
            dict.Add(BookmarkStart.b("", 6), 13);
            LookupTables.PictureStyleKeys = dict;
        }

        int value;
        if (!LookupTables.PictureStyleKeys.TryGetValue(Key, out value))
            return;

        switch (value)
        {
            case 0:
                //X
                docPict.HorizontalPosition = ParseLength2(val);
                break;
            case 1:
                //Y
                docPict.VerticalPosition = ParseLength2(val);
                break;
            case 2:
                //Width
                docPict.Width = ParseLength2(val);
                break;
            case 3:
                //Height
                docPict.Height = ParseLength2(val);
                break;
            case 4:
                //Z-Index
                long orderIndex = long.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture);
                docPict.OrderIndex = orderIndex;
                // A z-index of zero or less puts the picture under the text with Behind wrapping,
                // so "-251" or "0" gives Behind while "1" gives InFrontOfText; the wrapping style
                // is overwritten each time this key is applied.
                docPict.IsUnderText = orderIndex <= 0;
                if (docPict.IsUnderText)
                    docPict.TextWrappingStyle = TextWrappingStyle.Behind;
                else
                    docPict.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                break;
            case 5:
                docPict.HorizontalAlignment = ParseHorizontalAlignment(val);
                break;
            case 6:
                //Alignement
                docPict.VerticalAlignment = JustifyVMLPicAlgn(val);
                break;
            case 7:
                docPict.VerticalOrigin = ParseVerticalOrigin(val);
                break;
            case 8:
                docPict.HorizontalOrigin = HLAligin(val);
                break;
            case 9:
                //Wrapping
                docPict.WrapDistanceLeft = ParseLength2(val);
                break;
            case 10:
                //Wrapping
                docPict.WrapDistanceRight = ParseLength2(val);
                break;
            case 11:
                //Wrapping
                docPict.WrapDistanceTop = ParseLength2(val);
                break;
            case 12:
                //Wrapping
                docPict.WrapDistanceBottom = ParseLength2(val);
                break;
            case 13:
                // Both origins change only for one exact value; any other value, including null or
                // empty, leaves the current origins as they were.
                if (!string.IsNullOrEmpty(val) && val == BookmarkStart.b("", 6))
                {
                    docPict.HorizontalOrigin = HorizontalOrigin.Column;
                    docPict.VerticalOrigin = VerticalOrigin.Paragraph;
                }
                break;
        }
    }

    /// <summary>
    /// Reads picture attributes from the reader's current element onto obj as a BorderedElement.
    /// The style attribute is split on semicolons and each pair is passed to ApplyPictureProperty,
    /// the alternative text is copied, and when the stroked attribute has the matching value a
    /// border is built from the stroke attributes.
    /// </summary>
    private void ReadPictureElement2(XmlReader reader, IDocumentObject obj)
    {
        BorderedElement shape = obj as BorderedElement;
        string style = reader.GetAttribute(BookmarkStart.b("", 9));
        if (style != null)
        {
            // A style ending in a semicolon leaves an empty last entry; it goes to
            // SplitKeyValuePair like any other, and entries for which that returns null are
            // skipped.
            string[] positions = style.Trim().Split(new char[] { ';' });
            string[] result = new string[2];
            for (int d = 0; d < positions.Length; d++)
            {
                result = SplitKeyValuePair(positions[d]);
                if (result != null)
                    ApplyPictureProperty(shape, result[0], result[1]);
            }
        }

        // GetAttribute returns null for a missing attribute, so the alternative text can be set to
        // null here.
        shape.AlternativeText = reader.GetAttribute(BookmarkStart.b("", 9));

        string stroked = reader.GetAttribute(BookmarkStart.b("", 9));
        if (stroked != null && stroked == BookmarkStart.b("", 9))
        {
            // Defaults of a single 0.5-wide black line are set first, so a stroked element without
            // colour or weight attributes still gets a border; the next two attributes only
            // override them.
            Borders borders = shape.Borders;
            borders.BorderType = BorderStyle.Single;
            borders.LineWidth = 0.5f;
            borders.Color = Color.Black;

            string strokeColor = reader.GetAttribute(BookmarkStart.b("", 9));
            if (strokeColor != null)
            {
                // Only the first space-separated token is used, so "#FF0000 [3]" gives "#FF0000",
                // which ColorTranslator.FromHtml turns into red.
                string[] colors = strokeColor.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (colors.Length > 0)
                    borders.Color = ColorTranslator.FromHtml(colors[0]);
            }

            string strokeWeight = reader.GetAttribute(BookmarkStart.b("", 9));
            // The converted weight replaces the 0.5 default.
            if (strokeWeight != null)
                borders.LineWidth = ParseLengthToPoints(strokeWeight);
        }
    }

    /// <summary>
    /// Applies one style pair to a BorderedElement, using the cached ShapeStyleKeys table the same
    /// way ApplyPictureAttribute uses its own table; null or unknown keys are ignored.
    /// </summary>
    private void ApplyPictureProperty(BorderedElement shape, string Key, string val)
    {
        if (Key == null)
            return;

        if (LookupTables.ShapeStyleKeys == null)
        {
            LookupTables.ShapeStyleKeys = new Dictionary<string, int>(6)
                {
                  { BookmarkStart.b("", 0), 0 },
                  { BookmarkStart.b("", 0), 1 },
                  { BookmarkStart.b("", 0), 2 },
                  { BookmarkStart.b("", 0), 3 },
                  { BookmarkStart.b("", 0), 4 },
                  { BookmarkStart.b("", 0), 5 },
                };
        }

        int value;
        if (!LookupTables.ShapeStyleKeys.TryGetValue(Key, out value))
            return;

        switch (value)
        {
            case 0:
                // The parsed length is divided by 127 before it is passed on, so a ParseLength2
                // result of 1270 becomes 10.
                shape.SetWrapDistanceLeft(ParseLength2(val) / 127f);
                break;
            case 1:
                shape.SetWrapDistanceTop(ParseLength2(val) / 127f);
                break;
            case 2:
                shape.SetWrapDistanceRight(ParseLength2(val) / 127f);
                break;
            case 3:
                shape.SetWrapDistanceBottom(ParseLength2(val) / 127f);
                break;
            case 4:
                // This parses into an int, so values outside the Int32 range throw
                // OverflowException; zero or less again selects Behind, as in the picture variant.
                int orderIndex = int.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture);
                shape.OrderIndex = orderIndex;
                shape.IsUnderText = orderIndex <= 0;
                if (shape.IsUnderText)
                    shape.TextWrappingStyle = TextWrappingStyle.Behind;
                else
                    shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                break;
        }
    }

    /// <summary>
    /// Builds a TextBox from two buffered XML fragments. Both streams are rewound to 0 before
    /// readers are created, so callers may pass streams left at their end after writing. textStream
    /// is optional, and when it is null only the shape markup is read.
    /// </summary>
    private TextBox LoadTextBox(MemoryStream shapeStream, MemoryStream textStream)
    {
        shapeStream.Position = 0;
        XmlReader shapeVMLReader = DocumentIoHelpers.CreateXmlReader(shapeStream);
        TextBox txtbox = new TextBox(document);
        if (textStream != null)
        {
            textStream.Position = 0;
            XmlReader txtReader = DocumentIoHelpers.CreateXmlReader(textStream);
            ReadTextBoxFormat(txtReader, txtbox);
        }

        // The shape element is read after the text box format, so its values are applied second.
        ReadShapeElement(shapeVMLReader, txtbox);

        //Get wrapping feature info from the textbox shape.
        ShapeBase shape = ReadShapeBase(shapeStream);
        txtbox.ShapeInfo = shape as ShapeObject;
        return txtbox;
    }

    /// <summary>
    /// Reads the children of one root element into textBox.Format, dispatching each child element
    /// name through the cached TextBoxElementKeys table. Names not in the table, and table entries
    /// with no case below, are passed over by the loop's Read.
    /// </summary>
    private void ReadTextBoxFormat(XmlReader reader, TextBox textBox)
    {
        // This is set before any child is read, so it stays true even when the root element is
        // empty.
        textBox.Format.TextboxRotateText = true;

        // Advances past any non-element nodes, such as a declaration or whitespace, to the root
        // element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        // Any other root name aborts with an XmlException whose message ends with the name found.
        if (reader.LocalName != BookmarkStart.b("", 8))
            throw new XmlException(BookmarkStart.b("", 8) + reader.LocalName);

        if (reader.IsEmptyElement)
            return;

        string lName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        // The loop ends when the reader reaches a node with the root's local name, normally its
        // end tag, or at end of input; a nested element with that same local name would also end
        // it.
        while (reader.LocalName != lName && !reader.EOF)
        {
            bool skipRead = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                if (elementName != null)
                {
                    if (LookupTables.TextBoxElementKeys == null)
                    {
                        Dictionary<string, int> dict = new Dictionary<string, int>(16);
                        dict.Add(BookmarkStart.b("", 8), 0);
                        dict.Add(BookmarkStart.b("", 8), 1);
                        dict.Add(BookmarkStart.b("", 8), 2);
                        dict.Add(BookmarkStart.b("", 8), 3);
                        dict.Add(BookmarkStart.b("", 8), 4);
                        dict.Add(BookmarkStart.b("", 8), 5);
                        dict.Add(BookmarkStart.b("", 8), 6);
                        dict.Add(BookmarkStart.b("", 8), 7);
                        dict.Add(BookmarkStart.b("", 8), 8);
                        dict.Add(BookmarkStart.b("", 8), 9);
                        dict.Add(BookmarkStart.b("", 8), 10);
                        dict.Add(BookmarkStart.b("", 8), 11);
                        dict.Add(BookmarkStart.b("", 8), 12);
                        dict.Add(BookmarkStart.b("", 8), 13);
                        dict.Add(BookmarkStart.b("", 8), 14);
                        dict.Add(BookmarkStart.b("", 8), 15);
                        LookupTables.TextBoxElementKeys = dict;
                    }

                    int value;
                    if (LookupTables.TextBoxElementKeys.TryGetValue(elementName, out value))
                    {
                        switch (value)
                        {
                            case 0:
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Square;
                                textBox.Format.TextWrappingType = ParseTextWrapping(reader);
                                break;
                            case 1:
                                #region Tight
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Tight;
                                textBox.Format.TextWrappingType = ParseTextWrapping(reader);
                                // The polygon subtree is copied into its own stream and parsed by
                                // ReadPointList; the flag starts true and ReadPointList may change
                                // it through the ref parameter.
                                using (MemoryStream tightWrapPolygon = CopyNodeToStream(reader))
                                {
                                    bool isEditWrapPolygonPoint = true;
                                    textBox.Format.WrapPolygon = ReadPointList(tightWrapPolygon, ref isEditWrapPolygonPoint);
                                    textBox.Format.IsEditWrapPolygonPoint = isEditWrapPolygonPoint;
                                }
                                break;
                            #endregion

                            case 2:
                                #region Through
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Through;
                                textBox.Format.TextWrappingType = ParseTextWrapping(reader);
                                using (MemoryStream throughWrapPolygon = CopyNodeToStream(reader))
                                {
                                    bool isEditWrapPolygonPoint1 = true;
                                    textBox.Format.WrapPolygon = ReadPointList(throughWrapPolygon, ref isEditWrapPolygonPoint1);
                                    textBox.Format.IsEditWrapPolygonPoint = isEditWrapPolygonPoint1;
                                }
                                break;
                            #endregion

                            case 3:
                                #region TopAndBottom
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                                textBox.Format.TextWrappingType = ParseTextWrapping(reader);
                                break;
                            #endregion

                            case 4:
                                #region Behind
                                // This depends on IsBelowText, which case 6 sets, so the
                                // ClientData attributes only count if that element was read
                                // earlier within the same parent; otherwise the flag's existing
                                // value decides.
                                if (textBox.Format.IsBelowText)
                                {
                                    textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
                                }
                                else
                                {
                                    textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                                }
                                break;
                            #endregion

                            case 5:
                                #region Inline
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Inline;
                                break;
                            #endregion

                            case 6:
                                #region ClientData
                                // An element without attributes leaves the order index and the
                                // flags unchanged.
                                if (reader.AttributeCount == 0)
                                    break;
                                // int.Parse here uses the current culture, and it throws
                                // ArgumentNullException when this attribute is absent while other
                                // attributes are present.
                                textBox.Format.OrderIndex = int.Parse(reader.GetAttribute(BookmarkStart.b("", 8)));
                                string str = reader.GetAttribute(BookmarkStart.b("", 8));
                                if (!string.IsNullOrEmpty(str))
                                    textBox.Format.IsBelowText = (str == BookmarkStart.b("", 8) || str == BookmarkStart.b("", 8));

                                str = reader.GetAttribute(BookmarkStart.b("", 8));
                                if (!string.IsNullOrEmpty(str))
                                    textBox.Format.IsAllowInCell = (str == BookmarkStart.b("", 8) || str == BookmarkStart.b("", 8));

                                str = reader.GetAttribute(BookmarkStart.b("", 8));
                                if (!string.IsNullOrEmpty(str))
                                    textBox.Format.AllowOverlap = (str == BookmarkStart.b("", 8) || str == BookmarkStart.b("", 8));
                                break;
                            #endregion

                            case 14:
                                #region FrameContent
                                using (MemoryStream textStream = CopyNodeToStream(reader))
                                {
                                    ReadTextBoxContent(textStream, textBox);
                                }
                                // skipRead stops the loop's own Read after the content has been
                                // copied out, leaving the reader where CopyNodeToStream put it.
                                skipRead = true;
                                break;
                            #endregion

                            case 15:
                                // Body properties are read directly from this reader rather than
                                // from a copied stream.
                                ReadBodyProperties(reader, textBox, false);
                                break;
                        }
                    }
                }
            }

            if (!skipRead)
                reader.Read();
            // Whitespace is skipped after every step so that the loop test and the next element
            // check see a meaningful node.
            SkipWhitespace(reader);
        }
    }
}
