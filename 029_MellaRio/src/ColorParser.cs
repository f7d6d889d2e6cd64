/*
 * Turns a nested XML description of fills, borders, shadows and colors into chart and cell
 * formatting objects, using a forward-only XmlTextReader. Each Read, ReadElement and ReadSection
 * overload handles one element. It takes values from the attributes, returns to the element with
 * MoveToElement, and then either skips the element or loops over its children up to the matching
 * end element, choosing a sub-reader by LocalName. The static color reader builds a ColorValue2
 * from a color child and its modifier children, and reports any alpha modifier through a
 * BindingCollection that callers then query. The entry Read(reader, owner) needs chartItem and
 * sheetContext from one of the first two constructors. Loading picture data needs recordIndex and
 * relations.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class ColorParser
{
    /// <summary>
    /// Set only by the constructors that take an ItemIndex. When it is null,
    /// ReadElement(WorkbookEncryption) skips the whole picture reference element, children
    /// included.
    /// </summary>
    private RecordIndex recordIndex;

    /// <summary>
    /// Only passed to the ShapeColorFormat that Read(reader, owner) creates, so that entry point
    /// needs a constructor that sets it.
    /// </summary>
    private SheetContext sheetContext;

    /// <summary>
    /// Target of the main Read: its format record, border, shadow and cell format are filled from
    /// child elements. The third constructor leaves it null, and Read(reader, owner) dereferences
    /// it at once.
    /// </summary>
    private ChartItem chartItem;

    /// <summary>
    /// Maps relationship ids from a picture reference's "ref" attribute to FilePathInfo values. It
    /// is looked up by string key, and when it is null no picture data is loaded.
    /// </summary>
    private System.Collections.Hashtable relations;

    /// <summary>
    /// Given to every CellsColor this parser creates. The ItemIndex constructors take it from
    /// recordIndex.Context.
    /// </summary>
    private Workbook2 workbook;

    /// <summary>
    /// Full context: chart item, sheet, and record index plus relationships, so picture data can
    /// also be loaded.
    /// </summary>
    internal ColorParser(ChartItem item, ItemIndex index, SheetContext context, System.Collections.Hashtable table)
    {
        chartItem = item;
        sheetContext = context;
        relations = table;
        recordIndex = index.Document;
        workbook = recordIndex.Context;
    }

    /// <summary>
    /// Chart item and sheet only. recordIndex and relations stay null, so picture references are
    /// skipped.
    /// </summary>
    internal ColorParser(ChartItem item, Workbook2 book, SheetContext context)
    {
        chartItem = item;
        sheetContext = context;
        workbook = book;
    }

    /// <summary>
    /// No chart item or sheet context. Only suits the internal fill readers that never touch
    /// chartItem or sheetContext.
    /// </summary>
    internal ColorParser(ItemIndex index, System.Collections.Hashtable table)
    {
        relations = table;
        recordIndex = index.Document;
        workbook = recordIndex.Context;
    }

    /// <summary>
    /// Reads the element the reader is on as a chart item's formatting and leaves the reader after
    /// its end tag. It builds a fresh ShapeColorFormat from fill children and passes format,
    /// border, shadow and cell-format children to their own readers. Afterwards it copies the
    /// collected format into the item's resolved source unless the color type is Automatic, and
    /// always calls ApplyTo last.
    /// </summary>
    internal void Read(XmlTextReader reader, object owner)
    {
        // Collects fill settings from the children. It reaches the item only through the CopyFrom
        // at the end, and only if its color type is no longer Automatic.
        ShapeColorFormat format = new ShapeColorFormat(sheetContext, owner);
        // The format record is reset to automatic before any child is read, so a later "format"
        // child can still set a different mode.
        ElementRecord record = chartItem.GetFormatValue();
        if (record != null)
        {
            record.aoko(FillPatternMode.Automatic);
        }
        // Moves from the start tag to the first child. Every branch consumes one whole child, so
        // the loop stops at this element's own end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions; any
            // other non-element node, such as text, is skipped.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            // Marks the format as having no color. That differs from Automatic, so a "font" child
            // alone is enough to trigger the copy into the source at the end.
            if (localName == "font")
            {
                format.ColorType(ColorKind.None);
                reader.Skip();
            }
            else if (localName == "ulsz" && !reader.IsEmptyElement)
            {
                BindingCollection bindings = new BindingCollection();
                // A new BindingCollection per child, so an alpha value can only come from this
                // color's own modifiers.
                ColorValue2 color = Read(reader, bindings);
                if (!color.IsSystem())
                {
                    format.ColorInfo().SetMode(FillKind.Solid);
                    format.ColorInfo().GetFontHandler().foregroundColors = color;
                    // Present only when the color had an Alpha modifier. The static reader stores
                    // the slot's Index, which is unboxed to int here.
                    object alpha = bindings.pnd(PropertyKey.Alpha);
                    if (alpha != null)
                    {
                        format.ColorInfo().GetFontHandler().SetTransparencyRaw((int)alpha);
                    }
                }
            }
            else if (localName == "fontCondense" && !reader.IsEmptyElement)
            {
                // Pattern fill: the fill object goes to the pattern reader, which sets the mode
                // itself.
                Read(reader, format.ColorInfo());
            }
            else if (localName == "gradientFill" && !reader.IsEmptyElement)
            {
                // The mode is switched to Gradient before the handler is fetched and filled, so an
                // element with bad content still leaves a gradient fill.
                format.ColorInfo().SetMode(FillKind.Gradient);
                GradientFill fill = format.ColorInfo().GetFillHandler();
                ReadSection(reader, fill);
            }
            else if (localName == "pictureFill" && !reader.IsEmptyElement)
            {
                // Picture fill: the reader sets FillKind.Picture even when the element has no
                // children.
                ReadElement(reader, format.ColorInfo());
            }
            else if (localName == "format")
            {
                // No empty-element test here; the called readers check IsEmptyElement themselves,
                // or skip the element after reading attributes.
                Read(reader, chartItem.FormatValue());
            }
            else if (localName == "border")
            {
                Read(reader, chartItem);
            }
            else if (localName == "shadow")
            {
                ReadElement(reader, chartItem);
            }
            else if (localName == "cellFormat" && !reader.IsEmptyElement)
            {
                ReadSection(reader, chartItem);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes this element's end tag, so the caller resumes at the next sibling.
        reader.ReadEndElement();
        // The copy happens only when the children changed the color type. A "font" child sets
        // None, so it copies; a body with only a "border" child leaves the type as constructed.
        if (format.ColorType() != ColorKind.Automatic)
        {
            ShapeColorFormat source = chartItem.ResolveSource();
            if (source != null)
            {
                source.CopyFrom(format);
            }
        }
        // Runs whether or not the format was copied, so border, shadow and cell-format changes are
        // applied too.
        chartItem.ApplyTo();
    }

    /// <summary>
    /// Reads a cell-format element into the item's ChartFillFormat. Each known child goes to the
    /// overload that matches the type of the sub-object it fills, and unknown children are skipped.
    /// </summary>
    private void ReadSection(XmlTextReader reader, ChartItem item)
    {
        // Returns before FillFormat is called, so an empty element does not reach the item through
        // this method.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        ChartFillFormat format = item.FillFormat();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "top")
            {
                Read(reader, format.Borders);
            }
            else if (localName == "paddingLeft")
            {
                Read(reader, format.Fonts);
            }
            else if (localName == "fillInfo")
            {
                Read(reader, format.Patterns);
            }
            else if (localName == "paddingBottom")
            {
                Read(reader, format.Protection);
            }
            else if (localName == "paddingRight")
            {
                Read(reader, format.Alignment);
            }
            else if (localName == "paddingTop")
            {
                Read(reader, format.NumberFormat);
            }
            else if (localName == "Align")
            {
                // The attribute is read before Skip, because Skip moves the reader past the
                // element and its attributes.
                string attribute = reader.GetAttribute("name");
                if (attribute != null)
                {
                    format.SizeEmus = EnumTextConverter2.ParseInt(attribute);
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies known attributes onto the state object and ignores the rest. Numbers go through
    /// ParseInt and the table value through ParseTextEffect. Then the element and any children are
    /// skipped.
    /// </summary>
    private void Read(XmlTextReader reader, PlaybackState state)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "Background")
                {
                    state.OffsetTicks = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "matrix0")
                {
                    state.LengthTicks = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "lastParam")
                {
                    state.Gain = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "Color")
                {
                    state.UpperLimit = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "aqua")
                {
                    state.LowerLimit = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "Direction")
                {
                    state.Pan = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "ambar")
                {
                    state.Start = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "colorGradiente")
                {
                    state.Table = EnumTextConverter2.ParseTextEffect(reader.Value);
                }
                else if (localName == "turquesa")
                {
                    // Enabled is true for any value except exactly "Glossy".
                    state.Enabled = reader.Value != "Glossy";
                }
                else if (localName == "firstParam")
                {
                    state.Volume = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "solar")
                {
                    state.Channel = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "Gradientes")
                {
                    state.Mode = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "ColorShades")
                {
                    state.Index = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "matrix1")
                {
                    state.Repeat = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            // Returns from the last attribute to the element, so the following Skip consumes the
            // whole element rather than starting from an attribute node.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads three attributes into the shadow format, then reads its color from the element content
    /// through the shape's property bindings. SetFillColor receives null when that color is a
    /// system color.
    /// </summary>
    private void Read(XmlTextReader reader, PresetShadowFormat shape)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "ver")
                {
                    shape.name = reader.Value;
                }
                else if (reader.LocalName == "g")
                {
                    shape.rowHeight = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "r")
                {
                    shape.column = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        // ReadElement consumes the content through the static color reader, so no separate Skip
        // follows.
        ExcelStyle.CellsColor value = ReadElement(reader, shape.Properties);
        shape.SetFillColor(value);
    }

    /// <summary>
    /// Copies numeric attributes, a border value and a visibility flag onto the format, then reads
    /// the element's color content into its Properties bindings.
    /// </summary>
    private void Read(XmlTextReader reader, CellFormat10 format)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "x")
                {
                    format.length = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "extended")
                {
                    format.offset = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "separation")
                {
                    format.width = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "width")
                {
                    format.capacity = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "indexColor")
                {
                    format.threshold = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "y")
                {
                    format.index = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "height")
                {
                    format.order = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "tickBoxSize")
                {
                    format.border = EnumTextConverter2.ParseTextEffect(reader.Value);
                }
                else if (localName == "legendcolor")
                {
                    // visible stays true for any value except exactly "known".
                    format.visible = reader.Value != "known";
                }
            }
            reader.MoveToElement();
        }
        ExcelStyle.CellsColor value = ReadElement(reader, format.Properties);
        format.SetFillColor(value);
    }

    /// <summary>
    /// Reads three margin attributes, then the element's color content, which lands in the style's
    /// lazily obtained bindings.
    /// </summary>
    private void Read(XmlTextReader reader, CellStyle5 style)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "Above")
                {
                    style.marginLeft = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "specialContour")
                {
                    style.marginRight = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "tabStart")
                {
                    style.marginTop = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        ExcelStyle.CellsColor value = ReadElement(reader, style.GetDataLazy());
        style.SetColor(value);
    }

    /// <summary>
    /// Reads a color and wraps it in a CellsColor bound to the workbook. A system color yields
    /// null, so callers pass null to their SetColor or SetFillColor.
    /// </summary>
    private ExcelStyle.CellsColor ReadElement(XmlTextReader reader, BindingCollection bindings)
    {
        ColorValue2 value = Read(reader, bindings);
        if (!value.IsSystem())
        {
            return new ExcelStyle.CellsColor(workbook)
            {
                bagm = value
            };
        }
        return null;
    }

    /// <summary>
    /// Only the "Color2" attribute is used, as the tint level. The color itself comes from the
    /// element content.
    /// </summary>
    private void Read(XmlTextReader reader, GlowFormat style)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "Color2")
                {
                    style.tintLevel = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        ExcelStyle.CellsColor value = ReadElement(reader, style.ExtraProps());
        style.SetColor(value);
    }

    /// <summary>
    /// Reads the duration and an active flag, then skips the element. The flag is true unless the
    /// "visible" attribute's value is exactly "visible".
    /// </summary>
    private void Read(XmlTextReader reader, TimedSwitch timedSwitch)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "N")
                {
                    timedSwitch.Duration = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "visible")
                {
                    timedSwitch.SetActive(reader.Value != "visible");
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads a shadow element: size, indent and alignment attributes first, then font, border and
    /// two color children. Shadow() is called before anything is read, so even an empty element
    /// obtains the shadow context.
    /// </summary>
    private void ReadElement(XmlTextReader reader, ChartItem item)
    {
        StyleContext shadow = item.Shadow();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "SpecialEfect")
                {
                    shadow.indent = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "colorType")
                {
                    shadow.height = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "Opacity")
                {
                    shadow.width = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (localName == "tipo")
                {
                    shadow.Alignment = EnumTextConverter2.ParseColumnKind(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        // Checked after MoveToElement, because IsEmptyElement only reports the element's state
        // while the reader is on the element, not on an attribute.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "Repeat")
            {
                Read(reader, shadow.FontStyle);
            }
            else if (localName == "outline")
            {
                Read(reader, shadow.BorderStyle);
            }
            else if (localName == "color2")
            {
                // Read with null bindings, so any alpha modifier is not reported. Unlike
                // ReadElement(BindingCollection), a CellsColor is created even for a system color.
                ExcelStyle.CellsColor backColor = new ExcelStyle.CellsColor(workbook)
                {
                    bagm = Read(reader, (BindingCollection)null)
                };
                shadow.BackColor(backColor);
            }
            else if (localName == "color")
            {
                ExcelStyle.CellsColor cellsColor = new ExcelStyle.CellsColor(workbook)
                {
                    bagm = Read(reader, (BindingCollection)null)
                };
                shadow.ForeColor(cellsColor);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Defaults are set first, so each missing attribute keeps its default. For example, only
    /// lineW="12700" gives WidthUnits 12700, HeightUnits 76200 and Unit Medium.
    /// </summary>
    private void Read(XmlTextReader reader, SizeInfo size)
    {
        size.WidthUnits = 76200;
        size.HeightUnits = 76200;
        size.Unit = DashKind.Medium;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "lineW")
                {
                    size.WidthUnits = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "width")
                {
                    size.HeightUnits = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "style")
                {
                    size.Unit = EnumTextConverter2.ParseSectionKind(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads a border element. Its three known children fill the series, timeout and number-format
    /// parts of the item's BorderFormat3. An empty element returns before BorderFormat() is called.
    /// </summary>
    private void Read(XmlTextReader reader, ChartItem item)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        BorderFormat3 border = item.BorderFormat();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "ref")
            {
                Read(reader, border);
            }
            else if (localName == "ChartDataPointFormat_")
            {
                ReadElement(reader, border);
            }
            else if (localName == "ChartNumFormat_")
            {
                ReadSection(reader, border);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads alignment and display-mode attributes into the border's format set. Then each
    /// "ChartNumFormat" element child is read into the set's format; everything else is skipped.
    /// </summary>
    private void ReadSection(XmlTextReader reader, BorderFormat3 border)
    {
        FormatSet formats = border.hlo();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "ChartNumFormat")
                {
                    formats.SetAlignment(EnumTextConverter2.ParseValueType2(reader.Value));
                }
                else if (reader.LocalName == "type")
                {
                    formats.SetDisplayMode(EnumTextConverter2.ParseRecordType(reader.Value));
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The name and node type are tested together, so text or an end-of-content node with
            // that name is never passed to the sub-reader.
            if (reader.LocalName == "ChartNumFormat" && reader.NodeType == XmlNodeType.Element)
            {
                Read(reader, formats.GetFormat());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads interval, kind and timeout attributes into the border's timeout settings. The kind
    /// goes through Resolve. Then "ChartDataPointFormat" children are read into the extra timeouts.
    /// </summary>
    private void ReadElement(XmlTextReader reader, BorderFormat3 border)
    {
        TimeoutSettings settings = border.hlm();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "enable3d")
                {
                    settings.intervalMilliseconds = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "Value")
                {
                    settings.SetKind(EnumTextConverter2.Resolve(reader.Value));
                }
                else if (reader.LocalName == "ElementElevation")
                {
                    settings.timeoutMilliseconds = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "ChartDataPointFormat" && reader.NodeType == XmlNodeType.Element)
            {
                Read(reader, settings.GetExtraTimeouts());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies row, column and sheet attributes as integers and skips the element; missing
    /// attributes leave the fields unchanged.
    /// </summary>
    private void Read(XmlTextReader reader, CellAddress2 address)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "Elevation")
                {
                    address.Row = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "Prespective")
                {
                    address.Column = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "cross_ja_dalt")
                {
                    address.Sheet = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads the border's series format. Header, values and labels are each read by the overload
    /// matching their type, and any other child is skipped.
    /// </summary>
    private void Read(XmlTextReader reader, BorderFormat3 border)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        SeriesFormat series = border.hlq();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "ChartDataPointFormat")
            {
                Read(reader, series.Header);
            }
            else if (localName == "BarThicknessStyle")
            {
                Read(reader, series.Values);
            }
            else if (localName == "ElementSeparation")
            {
                Read(reader, series.Labels);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies three integer attributes into the coordinates and skips the element.
    /// </summary>
    private void Read(XmlTextReader reader, Coordinates coordinates)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "lastPoint")
                {
                    coordinates.firstValue = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "minimumThickness")
                {
                    coordinates.secondValue = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (reader.LocalName == "fixedThickness")
                {
                    coordinates.thirdValue = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads a picture fill. The mode is set to Picture before the empty check, so even an empty
    /// element switches the fill. Children load picture data, standard info or layout info into the
    /// same handler.
    /// </summary>
    internal void ReadElement(XmlTextReader reader, CellFormat2 format)
    {
        format.SetMode(FillKind.Picture);
        WorkbookEncryption handler = format.GetBorderHandler();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "RangeSettings")
            {
                ReadElement(reader, handler);
            }
            else if (localName == "XSettings")
            {
                Read(reader, handler);
            }
            else if (localName == "YSettings")
            {
                ReadSection(reader, handler);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// A fresh PageLayout3 replaces any earlier one on every call, even with no attributes, so
    /// values from a previous read are dropped.
    /// </summary>
    private void ReadSection(XmlTextReader reader, WorkbookEncryption encryption)
    {
        encryption.SetAgileInfo(new PageLayout3());
        if (reader.HasAttributes)
        {
            PageLayout3 layout = encryption.GetAgileInfo();
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "Minimum")
                {
                    layout.Width = EnumTextConverter2.ParseDouble(reader.Value);
                }
                else if (localName == "SelectionPosition")
                {
                    layout.Height = EnumTextConverter2.ParseDouble(reader.Value);
                }
                else if (localName == "Divisions")
                {
                    // The two gap attributes are stored divided by 1000, so "250" becomes 0.25.
                    // Width and height are stored unscaled.
                    layout.HorizontalGap = EnumTextConverter2.ParseDouble(reader.Value) / 1000.0;
                }
                else if (localName == "SelectionDivisions")
                {
                    layout.VerticalGap = EnumTextConverter2.ParseDouble(reader.Value) / 1000.0;
                }
                else if (localName == "Maximum")
                {
                    layout.Fill = EnumTextConverter2.ParseArrowStyle(reader.Value);
                }
                else if (localName == "Position")
                {
                    layout.Alignment = EnumTextConverter2.ParseTextEffect(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Resolves a relationship id to a package path, loads that entry's bytes into the handler and
    /// records the file name. It then reads a spin count from a "ref" child's "val" attribute.
    /// </summary>
    private void ReadElement(XmlTextReader reader, WorkbookEncryption encryption)
    {
        // Without a record index, the whole element, children included, is skipped, so no spin
        // count is read either.
        if (recordIndex == null)
        {
            reader.Skip();
            return;
        }
        // Looks up the attribute by local name and namespace URI; here both arguments are "ref".
        string id = reader.GetAttribute("ref", "ref");
        if (id == null)
        {
            reader.Skip();
            return;
        }
        if (relations != null)
        {
            // The Hashtable indexer returns null for an unknown key, so an unresolved id silently
            // loads nothing and parsing moves on to the children.
            object target = relations[id];
            if (target != null)
            {
                // The cast throws InvalidCastException if the table holds anything other than a
                // FilePathInfo for this id.
                FilePathInfo pathInfo = (FilePathInfo)target;
                // Fallback key: "ref" joined to the path from its fourth character. For example
                // "../media/image1.png" gives "refmedia/image1.png". A path shorter than three
                // characters makes Substring throw.
                string alternatePath = "ref" + pathInfo.Path.Substring(3);
                RecordTable6 table = recordIndex.Context.adae.gll.lgx;
                // The stored path is tried first; the fallback is looked up only when that lookup
                // returns null.
                ArchiveEntry entry = table.ffk(pathInfo.Path);
                if (entry == null)
                {
                    entry = table.ffk(alternatePath);
                }
                if (entry != null)
                {
                    Stream stream = table.fer(entry);
                    // The buffer is sized from the entry's reported length, cast to int, and
                    // filled with one Stream.Read call.
                    byte[] data = new byte[(int)entry.fjb()];
                    stream.Read(data, 0, (int)entry.fjb());
                    encryption.LoadEncryptionHeader(data);
                    // Only the file-name part of the path is added, for example "image1.png".
                    recordIndex.Context.adae.glt.Add(Path.GetFileName(pathInfo.Path));
                }
            }
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "ref")
            {
                // Read before Skip, because Skip moves the reader off the element and its
                // attributes.
                string count = reader.GetAttribute("val");
                reader.Skip();
                if (count != null)
                {
                    encryption.SetSpinCount(EnumTextConverter2.ParseInt(count));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Always installs a new CellFormat4 first, so an empty element still resets the standard info.
    /// Each "Position" child's four attributes overwrite the matching fields when present.
    /// </summary>
    private void Read(XmlTextReader reader, WorkbookEncryption encryption)
    {
        encryption.SetStandardInfo(new CellFormat4());
        CellFormat4 info = encryption.GetStandardInfo();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "Position")
            {
                string width = reader.GetAttribute("MinorTicksDivision");
                string height = reader.GetAttribute("Maximum");
                string margin = reader.GetAttribute("Minimum");
                string depth = reader.GetAttribute("MajorTicksDivision");
                // Attributes are captured before Skip, then parsed, since Skip leaves the element.
                reader.Skip();
                if (width != null)
                {
                    info.Width = EnumTextConverter2.ParseInt(width);
                }
                if (height != null)
                {
                    info.Height = EnumTextConverter2.ParseInt(height);
                }
                if (margin != null)
                {
                    info.Margin = EnumTextConverter2.ParseInt(margin);
                }
                if (depth != null)
                {
                    info.Depth = EnumTextConverter2.ParseInt(depth);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a gradient fill. The "ref" attribute, when present, makes isActive true only for
    /// "Thumbnail". Child elements set stops, a solid or snapshot brush, and the gradient part. A
    /// later brush child replaces an earlier one.
    /// </summary>
    internal void ReadSection(XmlTextReader reader, GradientFill fill)
    {
        string attribute = reader.GetAttribute("ref");
        if (attribute != null)
        {
            fill.isActive = attribute == "Thumbnail";
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            // An empty "Position" falls through to the final Skip instead of the stop reader.
            if (localName == "Position" && !reader.IsEmptyElement)
            {
                Read(reader, fill);
            }
            else if (localName == "PositionResize")
            {
                // The new brush is assigned before GetSolidBrush fetches the brush to fill.
                fill.brush = new BorderStyle();
                BorderStyle brush = fill.GetSolidBrush();
                string offset = reader.GetAttribute("aID");
                if (offset != null)
                {
                    brush.Offset = EnumTextConverter2.ParseInt(offset);
                }
                // HasValue is set only for state="resize"; any other value leaves it as
                // constructed.
                if (reader.GetAttribute("state") == "resize")
                {
                    brush.HasValue = true;
                }
                reader.Skip();
            }
            else if (localName == "Content")
            {
                // The snapshot brush is assigned first, because ReadElement(GradientFill) fetches
                // it through GetGradientBrush.
                fill.brush = new CellFormatSnapshot();
                ReadElement(reader, fill);
            }
            else if (localName == "Fill")
            {
                Read(reader, fill.Gradient());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads the snapshot brush: "ContentID" sets its format, and each "Position" child sets its
    /// placement. This loop uses else-if rather than continue, with the same effect.
    /// </summary>
    private void ReadElement(XmlTextReader reader, GradientFill fill)
    {
        CellFormatSnapshot snapshot = fill.GetGradientBrush();
        string attribute = reader.GetAttribute("ContentID");
        if (attribute != null)
        {
            snapshot.Format = EnumTextConverter2.ParseBorderStyle(attribute);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "Position")
            {
                Read(reader, snapshot);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// All four attributes are taken before Skip, then parsed. top, left, width and height map to
    /// Row, Column, ColumnSpan and RowSpan; absent ones leave the field unchanged.
    /// </summary>
    private void Read(XmlTextReader reader, CellFormatSnapshot snapshot)
    {
        string attribute = reader.GetAttribute("top");
        string attribute2 = reader.GetAttribute("left");
        string attribute3 = reader.GetAttribute("width");
        string attribute4 = reader.GetAttribute("height");
        reader.Skip();
        if (attribute != null)
        {
            snapshot.Row = EnumTextConverter2.ParseInt(attribute);
        }
        if (attribute2 != null)
        {
            snapshot.Column = EnumTextConverter2.ParseInt(attribute2);
        }
        if (attribute3 != null)
        {
            snapshot.ColumnSpan = EnumTextConverter2.ParseInt(attribute3);
        }
        if (attribute4 != null)
        {
            snapshot.RowSpan = EnumTextConverter2.ParseInt(attribute4);
        }
    }

    /// <summary>
    /// Turns each "ObjectTransparency" child into a ColorTint that is added to the fill's stops in
    /// document order. An empty element returns with the stops unchanged.
    /// </summary>
    private void Read(XmlTextReader reader, GradientFill fill)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "ObjectTransparency")
            {
                ColorTint tint = new ColorTint(fill.Stops());
                string amount = reader.GetAttribute("Amount");
                if (amount != null)
                {
                    // Amount is divided by 1000 before SetSeconds, so "50000" gives 50.0.
                    tint.SetSeconds(EnumTextConverter2.ParseInt(amount) / 1000.0);
                }
                BindingCollection bindings = new BindingCollection();
                // The static reader consumes the child, so no Skip follows. Its bindings report an
                // alpha modifier, which goes to SetRawScale unscaled.
                tint.Styles = Read(reader, bindings);
                object alpha = bindings.pnd(PropertyKey.Alpha);
                if (alpha != null)
                {
                    tint.SetRawScale((int)alpha);
                }
                // The tint is added only after its color and alpha are set.
                fill.Stops().ampd(tint);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a pattern fill. The mode becomes Pattern before anything else, the "name" attribute
    /// picks the pattern, and the background and foreground colors come from two child elements.
    /// </summary>
    internal void Read(XmlTextReader reader, CellFormat2 format)
    {
        format.SetMode(FillKind.Pattern);
        string attribute = reader.GetAttribute("name");
        CellShading shading = format.GetAlignmentHandler();
        if (attribute != null)
        {
            shading.Pattern = EnumTextConverter2.ParseErrorKind(attribute);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "ShapeText" && !reader.IsEmptyElement)
            {
                BindingCollection bindings = new BindingCollection();
                shading.BackgroundColor = Read(reader, bindings);
                object tint = bindings.pnd(PropertyKey.Alpha);
                if (tint != null)
                {
                    // Integer division: an alpha of 50000 gives a tint level of 50, and any value
                    // below 1000 gives 0. Shade level is derived the same way.
                    shading.TintLevel = (int)tint / 1000;
                }
            }
            else if (localName == "Shadow" && !reader.IsEmptyElement)
            {
                BindingCollection bindings = new BindingCollection();
                shading.ForegroundColor = Read(reader, bindings);
                object shade = bindings.pnd(PropertyKey.Alpha);
                if (shade != null)
                {
                    shading.ShadeLevel = (int)shade / 1000;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a format record. Attributes set a width in points and two classification values. Each
    /// child then sets the fill, line-cap, join or dash settings through the aoko overload matching
    /// the argument's type. Later children override earlier ones of the same kind.
    /// </summary>
    private void Read(XmlTextReader reader, ElementRecord record)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "ShowControlMenuItems")
                {
                    // The integer attribute goes through EmuToPoints before being stored.
                    record.aole(EnumTextConverter2.EmuToPoints(EnumTextConverter2.ParseInt(reader.Value)));
                }
                else if (reader.LocalName == "IfAlwaysReCreate")
                {
                    record.aoko(EnumTextConverter2.ClassifySearch(reader.Value));
                }
                else if (reader.LocalName == "IfClick")
                {
                    record.aoko(EnumTextConverter2.ClassifyValidation(reader.Value));
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "IfReqInfo")
            {
                // An empty or non-empty "IfReqInfo" alike sets the mode to None; its content is
                // skipped.
                record.aoko(FillPatternMode.None);
                reader.Skip();
            }
            else if (localName == "ServerViewingProgID" && !reader.IsEmptyElement)
            {
                record.aoko(FillPatternMode.Solid);
                // The only two-argument Read that returns a value is the static color reader, so
                // this is a color. Any alpha modifier is upserted into the record's own buffer.
                record.CellFormula = Read(reader, record.GetFormulaBuffer());
                record.aole(true);
            }
            else if (localName == "IfAlwaysShow" && !reader.IsEmptyElement)
            {
                record.aoko(FillPatternMode.Gradient);
                ReadSection(reader, record.GetGradient());
                record.aole(true);
            }
            else if (localName == "IfReqInfoAndBlockUI")
            {
                record.aoko(FillPatternMode.Solid);
                // Maps the "create" attribute to a side style: IfRequired gives Flat, Yes gives
                // Round, IfAlwaysShowAndBlockUI gives Square, and any other value, or none, gives
                // Default.
                string attribute = reader.GetAttribute("create");
                if (attribute == "IfRequired")
                {
                    record.aoko(BorderSide2.Flat);
                }
                else if (attribute == "Yes")
                {
                    record.aoko(BorderSide2.Round);
                }
                else if (attribute == "IfAlwaysShowAndBlockUI")
                {
                    record.aoko(BorderSide2.Square);
                }
                else
                {
                    record.aoko(BorderSide2.Default);
                }
                reader.Skip();
            }
            else if (localName == "AnimationType")
            {
                // Takes the "active" attribute and skips the element. A missing attribute returns
                // null and leaves the record unchanged.
                string value = Read(reader);
                if (value != null)
                {
                    record.aoko(EnumTextConverter2.ParseKeyword(value));
                }
            }
            else if (localName == "IfAlwaysShowAndRequired")
            {
                record.aoko(AnchorCode.Miter);
                reader.Skip();
            }
            else if (localName == "IfDataFinallyUploaded")
            {
                record.aoko(AnchorCode.Round);
                reader.Skip();
            }
            else if (localName == "IfRecalcNeeded")
            {
                record.aoko(AnchorCode.Bevel);
                reader.Skip();
            }
            else if (localName == "IfAlwaysShowAndOkToProceed")
            {
                // The two children share one reader; the flag decides which record setter each
                // attribute goes to.
                Read(reader, record, true);
            }
            else if (localName == "IfDisplayOnly")
            {
                Read(reader, record, false);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Classifies width, height and style attributes and stores each through aoko or aokx. For
    /// width and height, primary uses aoko; for style it is reversed, so primary uses aokx. The
    /// element is then skipped.
    /// </summary>
    private void Read(XmlTextReader reader, ElementRecord record, bool primary)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "width")
                {
                    if (primary)
                    {
                        record.aoko(EnumTextConverter2.ClassifyStatus(reader.Value));
                    }
                    else
                    {
                        record.aokx(EnumTextConverter2.ClassifyStatus(reader.Value));
                    }
                }
                else if (reader.LocalName == "height")
                {
                    if (primary)
                    {
                        record.aoko(EnumTextConverter2.ClassifyConversion(reader.Value));
                    }
                    else
                    {
                        record.aokx(EnumTextConverter2.ClassifyConversion(reader.Value));
                    }
                }
                else if (reader.LocalName == "style")
                {
                    if (primary)
                    {
                        record.aokx(EnumTextConverter2.ClassifyScan(reader.Value));
                    }
                    else
                    {
                        record.aoko(EnumTextConverter2.ClassifyScan(reader.Value));
                    }
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Builds a color from the current element's children. Each recognised color child calls
    /// SetColor with an RGB or scheme value and then reads its modifier children; unknown children
    /// are skipped. Then every Alpha modifier's Index is upserted into the bindings, which callers
    /// query under PropertyKey.Alpha.
    /// </summary>
    internal static ColorValue2 Read(XmlTextReader reader, BindingCollection bindings)
    {
        // Constructed with true. If no child calls SetColor, callers test the result with IsSystem
        // before using it.
        ColorValue2 value = new ColorValue2(true);
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            string localName = reader.LocalName;
            if (localName == "config")
            {
                // An RGB color from a hex string in the "colorback" attribute.
                string hex = reader.GetAttribute("colorback");
                if (hex != null)
                {
                    value.SetColor(FormulaErrorKind.Rgb, EnumTextConverter2.ParseHexColor(hex).ToArgb());
                }
                Read(reader, value);
            }
            else if (localName == "Shadow")
            {
                // All three channels are needed. Each is scaled by 100000 and passed through
                // LinearToSrgb, so "100000" becomes 1.0 before conversion.
                string red = reader.GetAttribute("r");
                string green = reader.GetAttribute("g");
                string blue = reader.GetAttribute("b");
                if (red != null && green != null && blue != null)
                {
                    // Any exception from parsing, conversion or Color.FromArgb, for example a
                    // channel outside 0–255, is swallowed. The color stays unset, but the
                    // modifiers below are still read.
                    try
                    {
                        int num = ColorAdjuster.LinearToSrgb(EnumTextConverter2.ParseInt(red) / 100000.0);
                        int num2 = ColorAdjuster.LinearToSrgb(EnumTextConverter2.ParseInt(green) / 100000.0);
                        int num3 = ColorAdjuster.LinearToSrgb(EnumTextConverter2.ParseInt(blue) / 100000.0);
                        Color color = Color.FromArgb(num, num2, num3);
                        value.SetColor(FormulaErrorKind.Rgb, color.ToArgb());
                    }
                    catch
                    {
                    }
                }
                Read(reader, value);
            }
            else if (localName == "EnhancedFillStyle")
            {
                string index = reader.GetAttribute("InterpolationType");
                if (index != null)
                {
                    // A scheme color: the "InterpolationType" attribute is turned into an index by
                    // MatchIndex.
                    value.SetColor(FormulaErrorKind.Scheme, EnumTextConverter2.MatchIndex(index));
                }
                Read(reader, value);
            }
            else if (localName == "Infill")
            {
                string name = reader.GetAttribute("foreCol");
                string hex = reader.GetAttribute("back");
                // Without a "back" hex value, the "foreCol" name is used instead: "default" gives
                // FFFFFF and "inverse" gives 000000. Other names set no color.
                if (hex == null)
                {
                    if (name.Equals("default"))
                    {
                        hex = "FFFFFF";
                    }
                    else if (name.Equals("inverse"))
                    {
                        hex = "000000";
                    }
                }
                if (hex != null)
                {
                    value.SetColor(FormulaErrorKind.Rgb, EnumTextConverter2.ParseHexColor(hex).ToArgb());
                }
                Read(reader, value);
            }
            else if (localName == "Side")
            {
                string name = reader.GetAttribute("color");
                if (name != null)
                {
                    // Color.FromName gives a color with all ARGB parts zero for a name it does not
                    // know.
                    value.SetColor(FormulaErrorKind.Rgb, Color.FromName(name).ToArgb());
                }
                Read(reader, value);
            }
            else
            {
                reader.Skip();
            }
        }
        // GetEffects is checked first, so a color without a modifier list is not enumerated and
        // nothing is reported.
        if (bindings != null && value.GetEffects() != null)
        {
            foreach (CacheSlot slot in value.Effects)
            {
                if (slot.Source == OptionKind2.Alpha)
                {
                    bindings.Upsert(PropertyKey.Alpha, slot.Index);
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Appends the element's modifier children to the color's effect list in document order and
    /// marks the color theme-based. Most modifiers take an integer from their "active" attribute.
    /// The last five add an entry with 0 and use Read only to skip the element.
    /// </summary>
    private static void Read(XmlTextReader reader, ColorValue2 color)
    {
        // An empty color element returns before IsThemeBased is set, so it adds no effects and
        // stays not theme-based.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        EntryList4 effects = color.Effects;
        color.IsThemeBased = true;
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            string localName = reader.LocalName;
            if (localName == "Background")
            {
                // ParseInt receives whatever Read returns, including null when the "active"
                // attribute is absent.
                effects.CreateEntry(OptionKind2.Alpha, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "spPr")
            {
                effects.CreateEntry(OptionKind2.AlphaOffset, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "ChartArea_spPr_")
            {
                effects.CreateEntry(OptionKind2.AlphaModulation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "DataLabel_spPr_")
            {
                effects.CreateEntry(OptionKind2.Hue, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "DataLabels_spPr_")
            {
                effects.CreateEntry(OptionKind2.HueOffset, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Wall_spPr_")
            {
                effects.CreateEntry(OptionKind2.HueModulation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Column_LG_spPr_")
            {
                effects.CreateEntry(OptionKind2.Saturation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Floor_spPr_")
            {
                effects.CreateEntry(OptionKind2.SaturationOffset, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "ChartTitle_spPr_")
            {
                effects.CreateEntry(OptionKind2.SaturationModulation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "MajorGridLines_spPr_")
            {
                effects.CreateEntry(OptionKind2.Luminance, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "MinorGridLines_spPr_")
            {
                effects.CreateEntry(OptionKind2.LuminanceOffset, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Plot_spPr_")
            {
                effects.CreateEntry(OptionKind2.LuminanceModulation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Legend_spPr_")
            {
                effects.CreateEntry(OptionKind2.Red, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Series_spPr_")
            {
                effects.CreateEntry(OptionKind2.RedOffset, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Overlap_spPr_")
            {
                effects.CreateEntry(OptionKind2.RedModulation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "SeriesLines_spPr_")
            {
                effects.CreateEntry(OptionKind2.Green, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Spline_spPr_")
            {
                effects.CreateEntry(OptionKind2.GreenOffset, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "TrendLine_spPr_")
            {
                effects.CreateEntry(OptionKind2.GreenModulation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "ZLine_spPr_")
            {
                effects.CreateEntry(OptionKind2.Blue, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "WhiskerLine_spPr_")
            {
                effects.CreateEntry(OptionKind2.BlueOffset, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "ClusteredLine_spPr_")
            {
                effects.CreateEntry(OptionKind2.BlueModulation, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "Gap_spPr_")
            {
                effects.CreateEntry(OptionKind2.Shade, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "DataPoint_spPr_")
            {
                effects.CreateEntry(OptionKind2.Tint, EnumTextConverter2.ParseInt(Read(reader)));
            }
            else if (localName == "FillBackground")
            {
                // The attribute value is ignored; these modifiers carry no amount, so 0 is stored.
                Read(reader);
                effects.CreateEntry(OptionKind2.Gray, 0);
            }
            else if (localName == "FillForeground")
            {
                Read(reader);
                effects.CreateEntry(OptionKind2.InverseGamma, 0);
            }
            else if (localName == "Gradient")
            {
                Read(reader);
                effects.CreateEntry(OptionKind2.Complement, 0);
            }
            else if (localName == "GradientStop")
            {
                Read(reader);
                effects.CreateEntry(OptionKind2.Inverse, 0);
            }
            else if (localName == "HatchFill")
            {
                Read(reader);
                effects.CreateEntry(OptionKind2.Gamma, 0);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Returns the "active" attribute and moves past the element. The value must be read before
    /// Skip, and it is null when the attribute is absent.
    /// </summary>
    private static string Read(XmlTextReader reader)
    {
        string attribute = reader.GetAttribute("active");
        reader.Skip();
        return attribute;
    }
}
