internal partial class ChartEffectParser {
    /// <summary>
    /// Sets the gradient type from an attribute, then reads an optional child element's four bounds
    /// into FillToRect. An attribute value that names no GradientType member makes Enum.Parse
    /// throw; the match ignores case.
    /// </summary>
    private static void ReadGradientFillRect(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.GradientStops stops)
    {
        int key = 17;
        bool isEmpty = reader.IsEmptyElement;
        reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        stops.GradientType = (MellaRio.Core.Spreadsheet.Shapes.GradientType)System.Enum.Parse(typeof(MellaRio.Core.Spreadsheet.Shapes.GradientType), reader.Value, true);
        // A self-closing element has no children, so the method stops here and FillToRect keeps
        // its previous value.
        if (isEmpty)
            return;
        // Moves from the start tag to the first child node; if that node is not the expected
        // element, nothing more is read.
        reader.Read();
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            return;
        // Each missing bound defaults to 0, so an element with no attributes yields an empty
        // rectangle at the origin.
        int left = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) ? System.Int32.Parse(reader.Value) : 0;
        int top = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) ? System.Int32.Parse(reader.Value) : 0;
        int right = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) ? System.Int32.Parse(reader.Value) : 0;
        int bottom = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) ? System.Int32.Parse(reader.Value) : 0;
        // FromLTRB derives width and height from the edges: left 10, top 20, right 30, bottom 60
        // gives a rectangle at (10,20) sized 20 by 40.
        stops.FillToRect = System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
        // The two reads step past the child and then the parent's closing node.
        reader.Read();
        reader.Read();
    }

    /// <summary>
    /// Collects every matching child as a stop, in document order, until the closing tag of the
    /// list element.
    /// </summary>
    private static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStops2(System.Xml.XmlReader reader, ChartColorContext context)
    {
        int key = 13;
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // Steps inside the list element so the loop starts at its first child.
        reader.Read();
        MellaRio.Core.Spreadsheet.Shapes.GradientStops stops = new MellaRio.Core.Spreadsheet.Shapes.GradientStops();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    // ReadGradientStop consumes the whole stop, so no extra Read is needed on this
                    // branch.
                    MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop stop = ReadGradientStop(reader, context);
                    stops.Add(stop);
                }
                else
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
        }
        // Consumes the list's end tag, leaving the reader on the node after it.
        reader.Read();
        return stops;
    }

    private static MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop ReadGradientStop(System.Xml.XmlReader reader, ChartColorContext context)
    {
        int key = 1;
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // -1 marks a stop whose position attribute is absent.
        int position = -1;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            position = System.Xml.XmlConvert.ToInt32(reader.Value);
        int transparency;
        int tint;
        int shade;
        ChartColorContext.appw(reader);
        // The color, transparency, tint and shade all come from the node the reader is now on.
        System.Drawing.Color color = ReadStopColor(reader, out transparency, out tint, out shade, context);
        // Moves past the stop's closing node so the caller's loop sees the next sibling.
        reader.Read();
        return new MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop((MellaRio.OColor)color, position, transparency, tint, shade);
    }

    private static System.Drawing.Color ReadStopColor(System.Xml.XmlReader reader, out int transparency, out int tint, out int shade, ChartColorContext context)
    {
        int key = 6;
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // These defaults are returned unchanged when the element name matches no branch: a
        // transparent color and -1 for each output.
        System.Drawing.Color color = PresetColors.Transparent;
        transparency = -1;
        tint = -1;
        shade = -1;
        string name = reader.LocalName;
        // Only the first branch fills tint and shade; the other two readers leave them at -1.
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            color = ReadColorWithIndices(reader, out transparency, out tint, out shade, context);
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            color = ReadColorValue(reader, out transparency, context);
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            color = ReadColorChild(reader, out transparency, context);
        else
            reader.Skip();
        // Unrecognized elements are skipped with their whole subtree, so the caller still ends on
        // the following node.
        return color;
    }

    private static void ApplyGradientFill(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, ChartFill fill)
    {
        int key = 2;
        if (stops == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (fill == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        MellaRio.GradientPresetType preset = MellaRio.GradientPresetType.GradBrass;
        bool presetFlag = false;
        // A negative result means no color type matched these stops, so a preset match is tried
        // next.
        MellaRio.GradientColorType colorType = GetGradientColorType(stops);
        fill.IsGradientSupported = true;
        if (colorType < 0)
        {
            preset = GetGradientPresetType(stops, out presetFlag);
            if (preset >= 0)
            {
                colorType = MellaRio.GradientColorType.Preset;
                ((MellaRio.Core.IShapeFill)fill).PresetGradient(preset);
            }
        }
        // When neither a color type nor a preset matches, the fill falls back to two colors and is
        // flagged as not supported.
        if (colorType < 0)
        {
            colorType = MellaRio.GradientColorType.TwoColor;
            fill.IsGradientSupported = false;
        }
        // The first and last stops supply the fill's two end colors; a preset fill takes its
        // colors from PresetGradient instead.
        if (colorType != MellaRio.GradientColorType.Preset)
        {
            ApplyStopTint(fill.__n6b86b273ff34fce19d6b804e(), stops[0]);
            ApplyStopTint(fill.__n5feceb66ffc86f38d952786c(), stops[stops.Count - 1]);
            fill.FillType = MellaRio.ShapeFillType.Gradient;
            fill.GradientColorType = colorType;
        }
        // Set again so the preset path is also marked as a gradient.
        fill.FillType = MellaRio.ShapeFillType.Gradient;
        // The style is computed before the variant because GetGradientVariants takes it as input.
        MellaRio.GradientStyleType style = GetGradientStyle(stops);
        fill.GradientStyle = style;
        fill.GradientVariant = GetGradientVariants(stops, style, colorType, presetFlag);
        ApplyGradientColorDegree(stops, colorType, (MellaRio.Core.IShapeFill)fill);
    }

    /// <summary>
    /// Switches the paragraph type to Default when any font property differs from its plain state.
    /// For example, a size of 12 makes hasSize true and triggers the switch even if everything else
    /// is unset.
    /// </summary>
    internal static void ApplyDefaultTextFormat(MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea textArea)
    {
        bool hasLanguage = !(textArea.Font.Language == null);
        bool hasFontName = textArea.FontName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        bool hasSize = !(textArea.Size == 10D);
        bool isBold = textArea.IsBold;
        bool isItalic = textArea.IsItalic;
        bool hasUnderline = !(textArea.Underline == MellaRio.FontUnderlineType.None);
        bool isSuperscript = textArea.IsSuperscript;
        bool isSubscript = textArea.IsSubscript;
        bool isStrikethrough = textArea.IsStrikethrough;
        bool hasLatin = textArea.Font.HasLatin;
        bool hasColor = !textArea.IsAutoColor;
        if (hasLanguage || hasFontName || hasSize || isBold || isItalic || hasUnderline
            || isSuperscript || isSubscript || isStrikethrough || hasLatin || hasColor)
        {
            ((ChartTextArea)textArea).ParagraphType = MellaRio.ChartParagraphType.Default;
        }
    }

    private static void ApplyStopTint(MellaRio.OColor color, MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop stop)
    {
        MellaRio.OColor stopColor = stop.OColor;
        int tint = stop.Tint;
        // A negative tint, such as the -1 default, means no tint and the stop color is used as is.
        if (tint >= 0)
        {
            // Tint is stored in hundred-thousandths, so 50000 becomes 0.5.
            double tintValue = tint / 100000D;
            stopColor = (MellaRio.OColor)ChartColorContext.appw(stopColor.apm((MellaRio.Core.IWorkbook)null), tintValue);
        }
        color.apn(stopColor, true);
    }

    internal static void ReadRelations(System.Xml.XmlReader reader, ChartFormatBase format, AnchorInfo anchor, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        // Delegates to ReadShapeFill, always passing false for its final flag.
        ReadShapeFill(reader, format, anchor, relations, false);
    }
}
