/*
 * Builds a text-box shape from its XML markup by walking an XmlReader forward, converting child
 * elements and attributes into properties of the shape, its line and fill, its style entries and
 * its rich text. ReadShapeElement dispatches each child element to a helper. The text-body path
 * goes from ReadTextBody to ReadParagraph, then to ReadRun, ReadLineBreak and ReadField, which
 * append text to the shape's RichTextString with fonts built by ReadFont. Every helper works on
 * the one shared reader, and most are entered on their element's start tag and leave the reader
 * just past that element, so the calling loop can carry on from there. The dispatch loops stop on
 * an EndElement, and attribute values are converted with XmlConvert, Enum.Parse or integer
 * division.
 */
using System;

internal class ShapeXmlParser
{
    /// <summary>
    /// Reads the shape's child elements until the reader reports no node, which only happens at the
    /// end of its input. The text box must also be an XlsShape, because the cast result is used
    /// without a check. Line format and fill are switched off before the children are read.
    /// </summary>
    public static void ReadShapeElement(MellaRio.Core.ITextBox textBox, System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string path, System.Collections.Generic.List<string> items, AnchorInfo anchor, ChartColorContext colorContext)
    {
        if (textBox == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        // Moves off the current node so that the loop below starts on the first child.
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = textBox as MellaRio.Core.Spreadsheet.Shapes.XlsShape;
        shape.HasLineFormat = false;
        shape.HasFill = false;
        // Each branch either hands off to a helper or skips the element, so each pass moves the
        // reader forward.
        while (reader.NodeType != System.Xml.XmlNodeType.None)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == "")
            {
                ReadTextBody(reader, colorContext, textBox);
            }
            else if (name == "")
            {
                ReadShapeProperties(textBox, reader, colorContext, relations, anchor);
            }
            else if (name == "")
            {
                ReadNestedShape(textBox as MellaRio.Core.IShape, reader, relations, path, items, anchor, colorContext);
            }
            else if (name == "")
            {
                ReadStyle(textBox, reader, colorContext);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Turns each child it recognises into a StyleProperty that takes its value from one attribute,
    /// and adds it to the shape's StyleProperties. The text box must be an XlsTextBoxShape, because
    /// a direct cast is used.
    /// </summary>
    private static void ReadStyle(MellaRio.Core.ITextBox textBox, System.Xml.XmlReader reader, ChartColorContext colorContext)
    {
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape shape = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
        // The closing tag is left for the caller. ReadShapeElement's loop treats it as a
        // non-element and reads past it.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                continue;
            }
            StyleProperty property;
            if (name == "")
            {
                property = new StyleProperty("");
                reader.MoveToAttribute("");
                property.SetValue(reader.Value);
                if (!reader.IsEmptyElement)
                {
                    ReadStyleReference(property, reader, colorContext, shape);
                }
                shape.StyleProperties.Add("", property);
            }
            else if (name == "")
            {
                property = new StyleProperty("");
                reader.MoveToAttribute("");
                property.SetValue(reader.Value);
                // MoveToElement brings the reader back from the attribute so that IsEmptyElement
                // describes the element itself.
                reader.MoveToElement();
                if (!reader.IsEmptyElement)
                {
                    ReadStyleReference(property, reader, colorContext, shape);
                }
                shape.StyleProperties.Add("", property);
            }
            else if (name == "")
            {
                property = new StyleProperty("");
                reader.MoveToAttribute("");
                property.SetValue(reader.Value);
                reader.MoveToElement();
                if (!reader.IsEmptyElement)
                {
                    ReadStyleReference(property, reader, colorContext, shape);
                }
                shape.StyleProperties.Add("", property);
            }
            else
            {
                reader.Skip();
                continue;
            }
            // Steps past the element just handled, or past wherever ReadStyleReference left the
            // reader.
            reader.Read();
        }
    }

    /// <summary>
    /// Looks at the first element that ChartColorContext.AdvanceToElement reaches. That element
    /// either sets the property's colour or extra value, or adds a separate modifier entry to the
    /// shape's StyleProperties.
    /// </summary>
    private static void ReadStyleReference(StyleProperty property, System.Xml.XmlReader reader, ChartColorContext colorContext, MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape shape)
    {
        if (property == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (colorContext == null)
        {
            throw new System.ArgumentNullException("");
        }
        ChartColorContext.AdvanceToElement(reader);
        string name = reader.LocalName;
        if (name != null)
        {
            StyleProperty modifier;
            if (name == "")
            {
                reader.MoveToAttribute("");
                property.SetColor(reader.Value);
            }
            else if (name == "")
            {
                // The colour comes from ChartEffectParser.ReadColor, which resolves it through the
                // colour context.
                property.SetColor(ChartEffectParser.ReadColor(reader, colorContext));
            }
            else if (name == "")
            {
                reader.MoveToAttribute("");
                property.SetExtraValue(reader.Value);
            }
            else if (name == "")
            {
                // A modifier is stored as its own StyleProperty on the shape rather than on the
                // property passed in.
                modifier = new StyleProperty("");
                reader.MoveToAttribute("");
                modifier.SetValue(reader.Value);
                shape.StyleProperties.Add("", modifier);
            }
            else if (name == "")
            {
                modifier = new StyleProperty("");
                reader.MoveToAttribute("");
                modifier.SetValue(reader.Value);
                reader.MoveToElement();
                shape.StyleProperties.Add("", modifier);
            }
        }
        ChartColorContext.AdvanceToElement(reader);
    }

    /// <summary>
    /// Reads the nested shapes inside a group-like element and hands each recognised child to
    /// ChartColorContext.ReadShape, together with the same relations, path, anchor and item list. A
    /// self-closing element is consumed and nothing is read.
    /// </summary>
    private static void ReadNestedShape(MellaRio.Core.IShape shape, System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string path, System.Collections.Generic.List<string> items, AnchorInfo anchor, ChartColorContext colorContext)
    {
        if (shape == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (colorContext == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name != null && name == "")
            {
                // The last argument to ChartColorContext.ReadShape is passed as null here.
                ChartColorContext.ReadShape(reader, shape as MellaRio.Core.Spreadsheet.Shapes.XlsShape, relations, path, anchor, items, null);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this element's closing tag, so the caller resumes after it.
        reader.Read();
    }

    /// <summary>
    /// Reads the shape's property elements: a fill colour, a line format, a rotated rectangle and a
    /// fill. The text box must be an XlsTextBoxShape. The closing tag is left for the caller's
    /// loop.
    /// </summary>
    private static void ReadShapeProperties(MellaRio.Core.ITextBox textBox, System.Xml.XmlReader reader, ChartColorContext colorContext, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, AnchorInfo anchor)
    {
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape shape = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == "")
            {
                // Writes the colour into the object returned by GetForeColorObject, so the shape's
                // Fill must be a ChartFill.
                ChartFill fill = shape.Fill as ChartFill;
                ChartEffectParser.ReadColorElement(reader, colorContext, fill.GetForeColorObject());
            }
            else if (name == "")
            {
                MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat line = (MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat)shape.Line;
                ReadLineFormat(reader, line, false, colorContext);
                // If the line ended up solid opaque black with zero weight and no NoFill flag, it
                // is given weight 1. System.Drawing.Color equality also compares how the colour
                // was created, so a named black does not match FromArgb(255, 0, 0, 0).
                if (line.DashStyle == MellaRio.ShapeDashLineStyleType.Solid
                    && line.ForeColor == System.Drawing.Color.FromArgb(255, 0, 0, 0)
                    && line.Weight == 0d
                    && !line.NoFill)
                {
                    line.Weight = 1d;
                }
            }
            else if (name == "")
            {
                if (reader.MoveToAttribute(""))
                {
                    // Integer division truncates toward zero: 5400000 gives 90, 5430000 also gives
                    // 90, and -5400000 gives -90.
                    shape.Rotation = (int)(System.Convert.ToInt64(reader.Value) / 60000L);
                }
                // ReadRectangle consumes the element, so this branch needs no Skip of its own.
                shape.Coordinates2007 = ReadRectangle(reader);
            }
            else if (name == "")
            {
                ChartEffectParser.ReadShapeFill(reader, shape.Fill, relations, anchor);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Collects x and y from one child element and the width and height from another into a
    /// Rectangle. Values that are missing stay 0. A self-closing element returns Rectangle.Empty,
    /// and in both cases the reader ends up past the element.
    /// </summary>
    private static System.Drawing.Rectangle ReadRectangle(System.Xml.XmlReader reader)
    {
        System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Empty;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    // After a child's attributes are read, the reader sits on an attribute node.
                    // Skip from there moves past the whole child element, which is how each child
                    // is left behind.
                    reader.Skip();
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    reader.Skip();
                }
                else if (name == "")
                {
                    if (reader.MoveToAttribute("x"))
                    {
                        x = System.Xml.XmlConvert.ToInt32(reader.Value);
                    }
                    if (reader.MoveToAttribute("y"))
                    {
                        y = System.Xml.XmlConvert.ToInt32(reader.Value);
                    }
                }
                else if (name == "")
                {
                    if (reader.MoveToAttribute("cx"))
                    {
                        width = System.Xml.XmlConvert.ToInt32(reader.Value);
                    }
                    if (reader.MoveToAttribute("cy"))
                    {
                        height = System.Xml.XmlConvert.ToInt32(reader.Value);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            // For example, children giving x=10, y=20, cx=300 and cy=40 produce Rectangle(10, 20,
            // 300, 40).
            rectangle = new System.Drawing.Rectangle(x, y, width, height);
        }
        reader.Read();
        return rectangle;
    }

    /// <summary>
    /// Reads the text body into the text box's RichTextString. Attributes are read first, then the
    /// children go to ReadBodyProperties, SkipListStyle or ReadParagraph, and finally the closing
    /// tag is consumed.
    /// </summary>
    private static void ReadTextBody(System.Xml.XmlReader reader, ChartColorContext colorContext, MellaRio.Core.ITextBox textBox)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (textBox == null)
        {
            throw new System.ArgumentNullException("");
        }
        MellaRio.Core.Spreadsheet.RichTextString richText = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
        // Attributes are read while the reader is still on the start tag, because reader.Read()
        // below leaves it.
        if (reader.MoveToAttribute(""))
        {
            textBox.IsTextLocked = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == "")
            {
                ReadBodyProperties(reader, richText, textBox);
            }
            else if (name == "")
            {
                SkipListStyle(reader, richText);
            }
            else if (name == "")
            {
                ReadParagraph(reader, textBox, colorContext);
            }
            else
            {
                reader.Skip();
            }
        }
        // Refreshes the text object once, after every paragraph has been appended.
        richText.TextObject.Refresh();
        reader.Read();
    }

    /// <summary>
    /// Applies the vertical-alignment and rotation attributes to the text box. The other
    /// attributes, minus one that is dropped, are kept on TextBoxShapeBase.UnknownBodyProperties.
    /// Any children of the element are skipped. When there are no attributes, UnknownBodyProperties
    /// is not assigned.
    /// </summary>
    private static void ReadBodyProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, MellaRio.Core.ITextBox textBox)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (richText == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader.LocalName != "")
        {
            throw new System.Xml.XmlException("");
        }
        if (reader.HasAttributes)
        {
            System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>();
            reader.MoveToFirstAttribute();
            int count = reader.AttributeCount;
            // Keys are attribute local names, so a later attribute whose local name repeats an
            // earlier one overwrites it.
            for (int index = 0; index < count; index++)
            {
                attributes[reader.LocalName] = reader.Value;
                reader.MoveToNextAttribute();
            }
            if (attributes.ContainsKey(""))
            {
                SetVerticalAlignment(attributes[""], textBox);
                attributes.Remove("");
            }
            if (attributes.ContainsKey(""))
            {
                SetTextRotation(attributes[""], textBox);
                attributes.Remove("");
            }
            // Whatever is left in the dictionary after the removals is handed over as unknown
            // properties. The text box must be a TextBoxShapeBase.
            attributes.Remove("");
            (textBox as MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase).UnknownBodyProperties = attributes;
        }
        // Returns from the last attribute to the element so that Skip passes over the whole
        // element.
        reader.MoveToElement();
        reader.Skip();
    }

    private static void SetTextRotation(string value, MellaRio.Core.ITextBox textBox)
    {
        // Enum.Parse is case-sensitive here and throws ArgumentException when no member name
        // matches. The cast to TextRotationType then keeps the numeric value, so the two enums
        // must share their values.
        MellaRio.XLSXTextRotation rotation = (MellaRio.XLSXTextRotation)System.Enum.Parse(typeof(MellaRio.XLSXTextRotation), value, false);
        textBox.TextRotation = (MellaRio.TextRotationType)rotation;
    }

    private static void SetVerticalAlignment(string value, MellaRio.Core.ITextBox textBox)
    {
        // This mapping also goes through the numeric value: the XLSXCommentVAlign member becomes
        // the CommentVAlignType with the same number.
        MellaRio.XLSXCommentVAlign alignment = (MellaRio.XLSXCommentVAlign)System.Enum.Parse(typeof(MellaRio.XLSXCommentVAlign), value, false);
        textBox.VAlignment = (MellaRio.CommentVAlignType)alignment;
    }

    /// <summary>
    /// Checks that the reader is on the expected element, then skips it without reading list
    /// styles. The richText argument is only checked for null.
    /// </summary>
    private static void SkipListStyle(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (richText == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader.LocalName != "")
        {
            throw new System.Xml.XmlException("");
        }
        reader.Skip();
    }

    /// <summary>
    /// Appends one paragraph's runs, line breaks and fields to the rich text, and can apply
    /// horizontal alignment to the whole text box. It consumes the paragraph's closing tag.
    /// </summary>
    private static void ReadParagraph(System.Xml.XmlReader reader, MellaRio.Core.ITextBox textBox, ChartColorContext colorContext)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (textBox == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader.LocalName != "")
        {
            throw new System.Xml.XmlException("");
        }
        MellaRio.Core.Spreadsheet.RichTextString richText = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
        string text = richText.Text;
        // Before a later paragraph, appends the string it checks for, in the font of the last
        // existing character, unless the text already ends with it. When the text is still empty,
        // nothing is added.
        if (text != null && text.Length != 0 && !text.EndsWith(""))
        {
            richText.AddText("", richText.GetFont(text.Length - 1));
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == "")
            {
                ReadParagraphProperties(reader, textBox);
            }
            else if (name == "")
            {
                ReadRun(reader, richText, colorContext);
            }
            else if (name == "")
            {
                ReadLineBreak(reader, richText, colorContext);
            }
            else if (name == "")
            {
                ReadField(reader, textBox, colorContext);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Stores the field's identifier and type on the shape and appends its text with its font. Text
    /// is appended only when both a font element and a text element were found. If the text box is
    /// not an XlsTextBoxShape, the method returns without moving the reader.
    /// </summary>
    private static void ReadField(System.Xml.XmlReader reader, MellaRio.Core.ITextBox textBox, ChartColorContext colorContext)
    {
        MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape shape = textBox as MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape;
        if (shape == null)
        {
            return;
        }
        if (reader.MoveToAttribute(""))
        {
            shape.TextFieldId = reader.Value;
        }
        if (reader.MoveToAttribute(""))
        {
            shape.TextFieldType = reader.Value;
        }
        // Moves into the field's children; the attributes have already been taken.
        reader.Read();
        MellaRio.Core.IFont font = null;
        string text = null;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == "")
            {
                font = ReadFont(reader, shape.RichText as MellaRio.Core.Spreadsheet.RichTextString, colorContext);
            }
            else if (name == "")
            {
                // ReadElementContentAsString already moves past the text element, so the extra
                // Read also consumes the node after it.
                text = reader.ReadElementContentAsString();
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        // Skip on the field's closing tag moves to the next node.
        reader.Skip();
        if (font != null && text != null)
        {
            (shape.RichText as MellaRio.Core.Spreadsheet.RichTextString).AddText(text, font);
        }
    }

    /// <summary>
    /// Builds a font from the break element's own attributes and children, then appends a fixed
    /// string in that font. ReadFont also moves the reader past the element.
    /// </summary>
    private static void ReadLineBreak(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, ChartColorContext colorContext)
    {
        MellaRio.Core.IFont font = ReadFont(reader, richText, colorContext);
        richText.AddText("", font);
    }

    /// <summary>
    /// Applies the alignment attribute to the whole text box, not only to this paragraph, then
    /// skips the element with any children.
    /// </summary>
    private static void ReadParagraphProperties(System.Xml.XmlReader reader, MellaRio.Core.ITextBox textBox)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (textBox == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader.MoveToAttribute(""))
        {
            // The case-sensitive Enum.Parse turns the attribute into an XLSXCommentHAlign, and the
            // numeric cast maps it onto CommentHAlignType.
            MellaRio.XLSXCommentHAlign alignment = (MellaRio.XLSXCommentHAlign)System.Enum.Parse(typeof(MellaRio.XLSXCommentHAlign), reader.Value, false);
            textBox.HAlignment = (MellaRio.CommentHAlignType)alignment;
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Appends one run to the rich text, using the font read from its properties element. The font
    /// stays null if no such element appears. The reader must be an XmlTextReader, because it is
    /// cast without a check.
    /// </summary>
    private static void ReadRun(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, ChartColorContext colorContext)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (richText == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader.LocalName != "")
        {
            throw new System.Xml.XmlException("");
        }
        reader.Read();
        string text = null;
        MellaRio.Core.IFont font = null;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == "")
            {
                font = ReadFont(reader, richText, colorContext);
            }
            else if (name == "")
            {
                (reader as System.Xml.XmlTextReader).WhitespaceHandling = System.Xml.WhitespaceHandling.All;
                // Whitespace handling is set to All just before this call and back to Significant
                // after it, so a run made only of spaces keeps them.
                string content = reader.ReadElementContentAsString();
                (reader as System.Xml.XmlTextReader).WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
                text = content;
            }
            else
            {
                reader.Skip();
            }
        }
        // A run with no text element still adds an entry to the rich text.
        if (text == null || text.Length == 0)
        {
            text = "";
        }
        richText.AddText(text, font);
        reader.Read();
    }

    /// <summary>
    /// Builds a new font for the rich text's workbook, starting from the workbook's first inner
    /// font, and sets only the attributes and children present. The reader ends past the element,
    /// whether or not it was self-closing.
    /// </summary>
    private static MellaRio.Core.Spreadsheet.XlsFont ReadFont(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, ChartColorContext colorContext)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (richText == null)
        {
            throw new System.ArgumentNullException("");
        }
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = richText.Workbook;
        // Basing the copy on InnerFonts[0] means any attribute that is missing keeps that font's
        // value. The workbook must have at least one inner font.
        MellaRio.Core.Spreadsheet.XlsFont font = (MellaRio.Core.Spreadsheet.XlsFont)workbook.CreateFont(workbook.InnerFonts[0], false);
        if (reader.MoveToAttribute(""))
        {
            font.IsBold = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(""))
        {
            font.IsItalic = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(""))
        {
            // Strikethrough is on for any value except one, and that value is also kept as the
            // type.
            font.IsStrikethrough = reader.Value != "";
            if (font.IsStrikethrough)
            {
                font.StrikethroughType = reader.Value;
            }
        }
        if (reader.MoveToAttribute(""))
        {
            // The integer is divided by 100, so "1100" gives a size of 11 and "1050" gives 10.5.
            // int.Parse throws on a non-integer.
            font.Size = int.Parse(reader.Value) / 100d;
        }
        if (reader.MoveToAttribute(""))
        {
            font.Language = reader.Value;
        }
        // Only two values map to an underline. Any other value leaves the base font's underline
        // unchanged.
        if (reader.MoveToAttribute(""))
        {
            if (reader.Value == "")
            {
                font.Underline = MellaRio.FontUnderlineType.Single;
            }
            else if (reader.Value == "")
            {
                font.Underline = MellaRio.FontUnderlineType.Double;
            }
        }
        // Returns from the attributes so that IsEmptyElement describes the element.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    reader.Skip();
                }
                else if (name == "")
                {
                    // HasLatin is set even when no font-name attribute is present.
                    font.HasLatin = true;
                    if (reader.MoveToAttribute(""))
                    {
                        font.FontName = reader.Value;
                        font.HasCustomFontName = true;
                        reader.MoveToElement();
                    }
                    reader.Skip();
                }
                else if (name == "")
                {
                    ChartEffectParser.ReadColorElement(reader, colorContext, font.OColor);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // On a self-closing element this skips the element itself. Otherwise the reader is on the
        // closing tag, and Skip moves to the next node.
        reader.Skip();
        return font;
    }

    /// <summary>
    /// Fills an XlsShapeLineFormat from a line element: the weight and style attributes, then
    /// children for no-fill, round joins and colour. Whenever a colour was set, or the element is
    /// self-closing, the dash style is forced to Solid. The reader ends past the element.
    /// </summary>
    private static void ReadLineFormat(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat lineFormat, bool isChild, ChartColorContext colorContext)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (lineFormat == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (reader.LocalName != "")
        {
            throw new System.Xml.XmlException("");
        }
        // IsEmptyElement is captured before any attribute move, because the reader leaves the
        // element when it moves to an attribute.
        bool isEmpty = reader.IsEmptyElement;
        if (reader.MoveToAttribute(""))
        {
            // The value is divided by 12700 and rounded half to even: 25400 gives 2, 19050 (1.5)
            // gives 2, and 31750 (2.5) also gives 2.
            int weight = (int)System.Math.Round(int.Parse(reader.Value) / 12700d);
            lineFormat.Weight = weight;
        }
        if (reader.MoveToAttribute(""))
        {
            MellaRio.XLSXShapeLineStyle style = (MellaRio.XLSXShapeLineStyle)System.Enum.Parse(typeof(MellaRio.XLSXShapeLineStyle), reader.Value, false);
            lineFormat.Style = (MellaRio.ShapeLineStyleType)style;
        }
        bool hasColor = false;
        // A self-closing line element counts as no fill and, because hasColor is set, also becomes
        // Solid.
        if (isEmpty)
        {
            hasColor = true;
            lineFormat.NoFill = true;
        }
        else
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    reader.Skip();
                }
                else if (name == "")
                {
                    // Read rather than Skip is used here, so this child is expected to have no
                    // content of its own.
                    lineFormat.Weight = 0d;
                    lineFormat.NoFill = true;
                    reader.Read();
                }
                else if (name == "")
                {
                    lineFormat.IsRound = true;
                    reader.Skip();
                }
                else if (name == "")
                {
                    // The colour starts as ExcelColors.None, is filled in by ReadColorElement, and
                    // is converted to a System.Drawing.Color through the line's workbook.
                    MellaRio.OColor color = new MellaRio.OColor(MellaRio.ExcelColors.None);
                    ChartEffectParser.ReadColorElement(reader, colorContext, color);
                    lineFormat.ForeColor = color.ToColor((MellaRio.Core.IWorkbook)lineFormat.Workbook);
                    hasColor = true;
                }
                else if (name == "")
                {
                    ChartEffectParser.ReadAttributeText(reader);
                }
                else if (name == "")
                {
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Only a colour child or a self-closing element sets hasColor, so a line with just a
        // weight keeps its existing dash style.
        if (hasColor)
        {
            lineFormat.DashStyle = MellaRio.ShapeDashLineStyleType.Solid;
        }
        // Consumes the closing tag, or the self-closing element itself when there were no
        // children.
        reader.Read();
    }
}
