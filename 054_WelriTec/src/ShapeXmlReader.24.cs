internal partial class ShapeXmlReader : System.IDisposable
{
    /// <summary>
    /// Fills the background's two gradient colours. The first comes from the background's own
    /// colour, with white used when that colour is Color.Empty. The second comes from an attribute
    /// on the current element, with black used when the attribute is absent. Only attributes are
    /// read, so the reader's position does not move.
    /// </summary>
    private void ReadBackground(System.Xml.XmlReader reader, WelriTec.Background background)
    {
        string color2 = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 6));
        WelriTec.BackgroundGradient gradient = background.Gradient;

        if (background.Color == System.Drawing.Color.Empty)
        {
            gradient.Color1 = System.Drawing.Color.White;
        }
        else
        {
            gradient.Color1 = background.Color;
        }

        // Returning early when the attribute is missing means ParseColor2 is only ever called with
        // a non-null string.
        if (color2 == null)
        {
            gradient.Color2 = System.Drawing.Color.Black;
            return;
        }

        gradient.Color2 = ParseColor2(color2);
    }

    /// <summary>
    /// Sets the shading style from one attribute and the variant from another. A missing style
    /// gives Horizontal. A style that matches none of the three compared strings leaves
    /// ShadingStyle unchanged. The variant is always assigned through ParseShadingVariant, so a
    /// missing variant becomes ShadingDown.
    /// </summary>
    private void ReadGradientStyle(System.Xml.XmlReader reader, WelriTec.BackgroundGradient gradient)
    {
        string variant = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
        string style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 3));

        if (style == null)
        {
            gradient.ShadingStyle = WelriTec.Documents.GradientShadingStyle.Horizontal;
        }
        else if (style == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
        {
            gradient.ShadingStyle = WelriTec.Documents.GradientShadingStyle.Vertical;
        }
        else if (style == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
        {
            gradient.ShadingStyle = WelriTec.Documents.GradientShadingStyle.DiagonalUp;
        }
        else if (style == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
        {
            gradient.ShadingStyle = WelriTec.Documents.GradientShadingStyle.DiagonalDown;
        }

        gradient.ShadingVariant = ParseShadingVariant(variant);
    }

    /// <summary>
    /// Chooses between a corner gradient and a centre gradient by whether the element has child
    /// content. ReadInnerXml consumes the element and moves the reader past it. Both attributes
    /// therefore have to be captured before that call, while the reader still sits on the element.
    /// </summary>
    private void ReadGradientVariant(System.Xml.XmlReader reader, WelriTec.BackgroundGradient gradient)
    {
        string focus = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        string variant = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        string innerXml = reader.ReadInnerXml();

        // Non-empty inner XML gives FromCorner, with the variant taken from focus. Empty inner XML
        // gives FromCenter, with the variant parsed from the other attribute.
        if (innerXml != string.Empty)
        {
            gradient.ShadingStyle = WelriTec.Documents.GradientShadingStyle.FromCorner;

            // A missing focus gives ShadingUp. A focus that matches none of the three compared
            // strings leaves ShadingVariant at whatever value it already had.
            if (focus == null)
            {
                gradient.ShadingVariant = WelriTec.Documents.GradientShadingVariant.ShadingUp;
                return;
            }

            if (focus == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                gradient.ShadingVariant = WelriTec.Documents.GradientShadingVariant.ShadingDown;
                return;
            }

            if (focus == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                gradient.ShadingVariant = WelriTec.Documents.GradientShadingVariant.ShadingMiddle;
                return;
            }

            if (focus == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                gradient.ShadingVariant = WelriTec.Documents.GradientShadingVariant.ShadingOut;
            }
        }
        else
        {
            gradient.ShadingStyle = WelriTec.Documents.GradientShadingStyle.FromCenter;
            gradient.ShadingVariant = ParseShadingVariant(variant);
        }
    }

    /// <summary>
    /// Maps an attribute value to a variant. Null gives ShadingDown and two compared strings give
    /// ShadingUp and ShadingMiddle. Any other non-null value, including an empty string, gives
    /// ShadingOut. The null default here differs from ReadGradientVariant, where a null focus gives
    /// ShadingUp.
    /// </summary>
    private WelriTec.Documents.GradientShadingVariant ParseShadingVariant(string value)
    {
        if (value == null)
        {
            return WelriTec.Documents.GradientShadingVariant.ShadingDown;
        }

        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
        {
            return WelriTec.Documents.GradientShadingVariant.ShadingUp;
        }

        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
        {
            return WelriTec.Documents.GradientShadingVariant.ShadingMiddle;
        }
        else
        {
            return WelriTec.Documents.GradientShadingVariant.ShadingOut;
        }
    }

    /// <summary>
    /// The relationship id is read before CopyNodeToStream, because that call is handed the reader
    /// and works from its current node. The copied node is stored in PatternFill2010 whether or not
    /// an id exists. Image bytes are loaded only when the id is present.
    /// </summary>
    private void ReadBackgroundFill2(System.Xml.XmlReader reader, WelriTec.Background background)
    {
        string relationId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        background.PatternFill2010 = CopyNodeToStream(reader);

        if (relationId != null)
        {
            // Whether ClipboardText starts with either of two prefixes decides the flag handed to
            // LookupValue together with the id.
            bool isHeader = ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 16))
                || ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
            string partName = LookupValue(relationId, isHeader, false);
            background.PatternImageBytes = ExtractPartBytes(partName);
        }
    }

    /// <summary>
    /// Resolves a relationship id to an image for the text box fill. Without an id, nothing
    /// changes, not even the fill type. A fillType equal to the compared string gives Picture, and
    /// any other value, including null, gives Texture.
    /// </summary>
    private void ReadTextBoxFill(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox, string fillType)
    {
        string relationId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));

        if (relationId == null)
        {
            return;
        }

        bool isHeader = ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 18))
            || ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 18));

        if (fillType == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
        {
            textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.Picture;
        }
        else
        {
            textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.Texture;
        }

        string partName = LookupValue(relationId, isHeader, false);

        // GetCounters works as a cache keyed by part name. A part seen before is not extracted
        // again; its stored value is passed to document.Images.hjc and the result becomes the
        // ImageRecord.
        if (GetCounters().ContainsKey(partName))
        {
            textBox.Format.FillEfects.ImageRecord = document.Images.hjc(GetCounters()[partName]);
            return;
        }

        // On the first sighting of a part, the bytes are assigned first and then ImageRecord.urs()
        // is recorded under the part name. That order matters, because the record is read after
        // ImageBytes is set. A later text box pointing to the same part then takes the cached
        // branch above.
        textBox.Format.FillEfects.ImageBytes = ExtractPartBytes(partName);
        GetCounters().Add(partName, textBox.Format.FillEfects.ImageRecord.urs());
    }

    /// <summary>
    /// Five compared strings map to Square, Tight, Through, TopAndBottom and Inline. Null or any
    /// other value gives InFrontOfText.
    /// </summary>
    private WelriTec.Documents.TextWrappingStyle ParseTextWrappingStyle(string value)
    {
        if (value != null)
        {
            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
            {
                return WelriTec.Documents.TextWrappingStyle.Square;
            }

            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
            {
                return WelriTec.Documents.TextWrappingStyle.Tight;
            }

            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
            {
                return WelriTec.Documents.TextWrappingStyle.Through;
            }

            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
            {
                return WelriTec.Documents.TextWrappingStyle.TopAndBottom;
            }

            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
            {
                return WelriTec.Documents.TextWrappingStyle.Inline;
            }
            else
            {
                return WelriTec.Documents.TextWrappingStyle.InFrontOfText;
            }
        }
        else
        {
            return WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        }
    }

    /// <summary>
    /// Two compared strings map to Left and Right. Null or any other value gives Both.
    /// </summary>
    private WelriTec.Documents.TextWrappingType ParseTextWrappingType(string value)
    {
        if (value != null)
        {
            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
            {
                return WelriTec.Documents.TextWrappingType.Left;
            }

            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
            {
                return WelriTec.Documents.TextWrappingType.Right;
            }
            else
            {
                return WelriTec.Documents.TextWrappingType.Both;
            }
        }
        else
        {
            return WelriTec.Documents.TextWrappingType.Both;
        }
    }

    /// <summary>
    /// Reads child content of the current element into the owner, which is cast to TextBox and used
    /// directly. Nothing is read if the local name differs from both compared names, if the element
    /// is empty, or if its first following node is an empty element.
    /// </summary>
    internal void ReadDocumentObject(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        string elementName;
        WelriTec.Fields.TextBox textBox;
        WelriTec.Interface.ITable table;

        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 5)
            && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 5))
        {
            return;
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        // The element name is kept for the loop test, and Read then steps onto the first node
        // inside the element.
        elementName = reader.LocalName;
        reader.Read();

        if (reader.IsEmptyElement)
        {
            return;
        }

        textBox = owner as WelriTec.Fields.TextBox;
        bool isHeader = ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))
            || ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
        // The header flag is set on the text box before any child is read, so the text box carries
        // it while its paragraphs, tables and tags are read.
        textBox.Format.IsHeaderTextBox = isHeader;

        // The loop continues only while the node is not an EndElement and its local name differs
        // from elementName. It stops at the first node that fails either test.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != elementName)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;

                // Each recognised child element is first appended to the body, as a paragraph,
                // table or structure tag, and then filled by its reader. After that, Read advances
                // past the element's current node.
                if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
                {
                    WelriTec.Interface.IParagraph paragraph = textBox.Body.AddParagraph();
                    ReadParagraphContent(reader, paragraph.Items);
                }
                else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
                {
                    table = textBox.Body.AddTable();
                    ReadTable(reader, table as WelriTec.Table);
                    // A table that ends up with no rows is removed again, so reading it never
                    // leaves an empty table in the body.
                    if (table.Rows.Count == 0 && textBox.Body.Items.Contains(table))
                    {
                        textBox.Body.Items.Remove(table);
                    }
                }
                else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
                {
                    WelriTec.Documents.IStructureDocument structureTag = textBox.Body.ain();
                    ReadStructureTag(reader, structureTag as WelriTec.Documents.StructureDocumentTag);
                }

                reader.Read();
            }
            else
            {
                reader.Read();
            }

            // Whitespace is skipped after every step so the loop test sees the next meaningful
            // node.
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Tests the style attribute by substring. One substring turns on IsFitShapeToText
    /// independently of the rest. The other four are checked in order, the first match sets
    /// LayoutFlowAlt, and no match leaves it unchanged.
    /// </summary>
    private void ReadTextDirection(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 5));

        if (style != null)
        {
            if (style.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
            {
                textBox.Format.IsFitShapeToText = true;
            }

            if (style.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.LeftToRightRotated;
            }
            else if (style.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottomRotated;
            }
            else if (style.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeft;
            }
            else if (style.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
            {
                textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeftRotated;
            }
        }
    }

    /// <summary>
    /// Strips one substring from the inset attribute, splits on commas and maps positions 0, 1, 2
    /// and 3 to Left, Top, Bottom and Right. Empty entries keep the old margin, and entries after
    /// the fourth are ignored. For example, "x,,y" sets Left from x and Bottom from y and leaves
    /// Top unchanged.
    /// </summary>
    private void ReadInternalMargins(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string inset = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 7));

        if (inset != null)
        {
            inset = inset.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 7), string.Empty);
            string[] parts = inset.Split(',');
            int index = 0;
            int count = parts.Length;

            while (index < count)
            {
                if (parts[index] != string.Empty)
                {
                    float margin = ParseMeasureToPoints(parts[index]);

                    if (index == 1)
                    {
                        textBox.Format.InternalMargin.Top = margin;
                    }

                    if (index == 3)
                    {
                        textBox.Format.InternalMargin.Right = margin;
                    }

                    if (index == 2)
                    {
                        textBox.Format.InternalMargin.Bottom = margin;
                    }

                    if (index == 0)
                    {
                        textBox.Format.InternalMargin.Left = margin;
                    }
                }

                index++;
            }
        }
    }
}
