/*
 * Turns chart XML, read through a pull-style ChartSpec cursor, into chart model objects, using one
 * reader method per element kind. Each method loops over child elements with MoveToNextChild and
 * branches on the child's local name. Nested elements go to the matching reader, extension
 * children go to SkipExtension, and any other child goes to SkipElement. Internal entry points
 * pass their ChartSpec to SetReader and then read through the shared Reader property, so caller
 * and callee work on one cursor position; private helpers do not call SetReader and keep reading
 * from where their caller left the cursor. Fill, line and font children are handed to a lazily
 * built renderer, text bodies and paragraphs to a lazily built value writer, and a formula
 * reference with no usable cached points is resolved through the provider's font source.
 */
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Common;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

/// <summary>
///  Reads chart elements into chart models.
/// </summary>
internal class ChartXmlReader : ChartPartBase
{
    /// <summary>
    /// Created on first use by the Renderer property and then reused for the life of this reader;
    /// null until then.
    /// </summary>
    private DmlBwRenderer renderer;
    /// <summary>
    /// Created on first use by the Writer property and then reused; null until then.
    /// </summary>
    private ValueWriter writer;

    /// <summary>
    /// The brush provider goes to the base class and is read back through GetProvider when the
    /// renderer, the writer and formula resolution need it.
    /// </summary>
    public ChartXmlReader(IBrushProvider provider) : base(provider)
    {
    }

    /// <summary>
    /// Lazy accessor: the first call builds a DmlBwRenderer from the provider and later calls
    /// return that same instance, so a document with no fill, line or font children never creates
    /// one.
    /// </summary>
    private DmlBwRenderer Renderer
    {
        get
        {
            if (renderer == null)
            {
                renderer = new DmlBwRenderer(GetProvider());
            }
            return renderer;
        }
    }

    /// <summary>
    /// Lazy accessor with the same pattern as Renderer: the first call builds a ValueWriter from
    /// the provider and every later call returns the cached instance.
    /// </summary>
    private ValueWriter Writer
    {
        get
        {
            if (writer == null)
            {
                writer = new ValueWriter(GetProvider());
            }
            return writer;
        }
    }

    /// <summary>
    /// Fills an existing TextProperties in place instead of returning a new object. Two kinds of
    /// child are read by the writer into the body and style objects that properties already holds.
    /// A third kind is read as a standalone value and appended as a paragraph, so repeated children
    /// add one paragraph each, in document order.
    /// </summary>
    internal void ReadLabelAttributes(ChartSpec reader, TextProperties properties)
    {
        SetReader(reader);
        // Each branch must consume the child it handles, either by reading it or by skipping it,
        // so that the next MoveToNextChild call moves on to the following sibling.
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                Writer.Read(Reader, properties.GetBody());
            }
            else if (name == "")
            {
                Writer.Read(Reader, properties.GetStyle());
            }
            else if (name == "")
            {
                properties.AddParagraph(Writer.Read(Reader));
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Applies fill, line and font children to an existing ShapeProperties. Calling it twice on the
    /// same object applies both sets of children in order, so a later child overrides or adds to
    /// what an earlier one applied, depending on what Apply does.
    /// </summary>
    internal void ReadSeriesProperties(ChartSpec reader, ShapeProperties properties)
    {
        SetReader(reader);
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            // Six different child names share one path: the renderer's brush reader parses the
            // element and the result is applied to properties.
            if (name == "" || name == "" || name == "" || name == "" || name == "" || name == "")
            {
                properties.Apply(Renderer.Brush().Read(Reader));
            }
            else if (name == "")
            {
                // The font reader's result is cast to DmlFontReference before Apply is called, so
                // this branch depends on that reader producing that type for this child.
                properties.Apply((DmlFontReference)Renderer.Font().Read(Reader));
            }
            else if (name == "" || name == "" || name == "" || name == "" ||
                name == "" || name == "" || name == "" || name == "")
            {
                // Eight child names are known to this method but are not modelled; they are
                // consumed with SkipExtension rather than SkipElement.
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Looks only for the shape-properties child of the current element and reads it into the given
    /// object, so any element that wraps shape properties can reuse this method. Callers use it for
    /// the up and down bars and for leader lines.
    /// </summary>
    internal void ReadSeriesData(ChartSpec reader, ShapeProperties properties)
    {
        SetReader(reader);
        // The name of the element the cursor is on now is captured before the loop, so the loop is
        // bounded by whichever element the caller positioned it on rather than by one fixed name.
        string parentName = Reader.GetLocalName();
        while (Reader.MoveToNextChild(parentName))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                ReadSeriesProperties(Reader, properties);
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Builds a new SeriesModel from the children of the current element. Layout, entry, position,
    /// overlay, shape properties and text properties each come from their own child, and a child
    /// that appears twice overwrites the earlier value, apart from the two property readers, which
    /// write into the objects the series already owns.
    /// </summary>
    internal SeriesModel ReadSeries(ChartSpec reader)
    {
        SetReader(reader);
        SeriesModel series = new SeriesModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                series.SetLayout(ReadLayout(Reader));
            }
            else if (name == "")
            {
                series.SetEntry(ReadAxisValues());
            }
            else if (name == "")
            {
                // The attribute text goes to ChartEnumParser.ParseLegendPosition; the fallback
                // passed to GetAttribute is handed to the parser when the attribute is absent.
                series.SetPosition(ChartEnumParser.ParseLegendPosition(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                series.SetOverlay(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, series.GetShapeProperties());
            }
            else if (name == "")
            {
                ReadLabelAttributes(Reader, series.GetTextProperties());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return series;
    }

    /// <summary>
    /// Private helper that keeps reading from the current cursor without calling SetReader;
    /// ReadSeries calls it while the cursor is on the matching child. It returns a new
    /// AxisValuesModel holding the deleted flag, the index (0 passed as the default) and the text
    /// properties.
    /// </summary>
    private AxisValuesModel ReadAxisValues()
    {
        AxisValuesModel values = new AxisValuesModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                values.SetDeleted(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                values.SetIndex(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                ReadLabelAttributes(Reader, values.GetTextProperties());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return values;
    }

    /// <summary>
    /// Collects every matching child into one ChartGroupModel, in document order, through
    /// ReadTrendlineModel. Other children are skipped, so an element with no matching child gives
    /// an empty group rather than null.
    /// </summary>
    internal ChartGroupModel ReadChartGroup(ChartSpec reader)
    {
        SetReader(reader);
        ChartGroupModel group = new ChartGroupModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                group.Add(ReadTrendlineModel());
            }
            else
            {
                SkipElement();
            }
        }
        return group;
    }

    /// <summary>
    /// Reads one group entry from the current cursor position. Data labels, index, marker, shape
    /// properties and text properties each come from their own child.
    /// </summary>
    private TrendlineModel ReadTrendlineModel()
    {
        TrendlineModel model = new TrendlineModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                // A null store is passed, so these data label settings are built without the
                // shared attribute store that ReadCategoryLabels supplies.
                model.SetDataLabels(ReadDataLabelSettings(null));
            }
            else if (name == "")
            {
                model.SetIndex(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                ReadSeriesName(Reader, model.GetMarker());
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, model.GetShapeProperties());
            }
            else if (name == "")
            {
                ReadLabelAttributes(Reader, model.GetTextProperties());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return model;
    }

    /// <summary>
    /// Returns a ChartData object whose setters cover depth, height, perspective, right-angle axes
    /// and X/Y rotation. The second GetAttribute argument in each branch is the value passed when
    /// the attribute is absent: 100 for depth and height, 30 for perspective, true for the
    /// right-angle flag and 0 for both rotations.
    /// </summary>
    internal ChartData ReadMarker(ChartSpec reader)
    {
        SetReader(reader);
        ChartData data = new ChartData();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                data.SetDepthPercent(Reader.GetAttribute("", 100));
            }
            else if (name == "")
            {
                data.SetHeightPercent(Reader.GetAttribute("", 100));
            }
            else if (name == "")
            {
                data.SetPerspective(Reader.GetAttribute("", 30));
            }
            else if (name == "")
            {
                data.SetRightAngleAxes(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                data.SetRotationX(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                data.SetRotationY(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return data;
    }

    /// <summary>
    /// Each of the five flags is read as a boolean attribute with true passed as the default
    /// argument. A flag whose child element is missing is never set on the returned model, so it
    /// keeps whatever value ChartFormatModel starts with.
    /// </summary>
    internal ChartFormatModel ReadChartFormat(ChartSpec reader)
    {
        SetReader(reader);
        ChartFormatModel format = new ChartFormatModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                format.SetChartObject(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                format.SetData(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                format.SetFormatting(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                format.SetSelection(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                format.SetUserInterface(Reader.GetAttribute("", true));
            }
            else
            {
                SkipElement();
            }
        }
        return format;
    }

    /// <summary>
    /// Reads a format id (0 passed as the default) and a name taken from element text. A repeated
    /// child overwrites the earlier value.
    /// </summary>
    internal LayoutModel ReadLayoutElement(ChartSpec reader)
    {
        SetReader(reader);
        LayoutModel layout = new LayoutModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                layout.SetFormatId(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                // ReadElementText consumes the whole child element, so the loop can move on to the
                // next sibling without calling SkipElement.
                layout.SetName(Reader.ReadElementText());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return layout;
    }

    /// <summary>
    /// Fills an existing LayoutSpacing: up bars and down bars are read through ReadSeriesData into
    /// the shape-properties objects that spacing owns, and the gap width is read as an integer.
    /// </summary>
    internal void ReadPlotArea(ChartSpec reader, LayoutSpacing spacing)
    {
        SetReader(reader);
        // Enabled is set before any child is read, so an element with no children still marks the
        // spacing as enabled.
        spacing.SetEnabled(true);
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                ReadSeriesData(Reader, spacing.GetUpBars());
            }
            else if (name == "")
            {
                // 150 is the default argument handed to GetAttribute for the gap width.
                spacing.SetGapWidth(Reader.GetAttribute("", 150));
            }
            else if (name == "")
            {
                ReadSeriesData(Reader, spacing.GetDownBars());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Collects one integer attribute from each matching child, in document order, with 0 passed as
    /// the default. Other children are skipped. No matching child gives an empty array rather than
    /// null.
    /// </summary>
    internal int[] ReadIntegerList(ChartSpec reader)
    {
        SetReader(reader);
        IntList list = IntList.CreateAllocated();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                list.Add(Reader.GetAttribute("", 0));
            }
            else
            {
                SkipElement();
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Adds one cache entry for each matching child through ReadNumericCacheEntry and skips every
    /// other child; the cache passed in is filled in place.
    /// </summary>
    internal void ReadNumericCache(ChartSpec reader, NumericCacheModel cache)
    {
        SetReader(reader);
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                ReadNumericCacheEntry(cache);
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Reads one cache entry: an index attribute and shape properties from their children, then
    /// adds them as one pair.
    /// </summary>
    private void ReadNumericCacheEntry(NumericCacheModel cache)
    {
        // The index stays 0 when the index child is missing, so such entries are added under index
        // 0.
        int index = 0;
        ShapeProperties properties = new ShapeProperties();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                index = Reader.GetAttribute("", 0);
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, properties);
            }
            else
            {
                SkipElement();
            }
        }
        // The pair is added after the loop whether or not either child was present, so an entry
        // element with no children still adds index 0 with empty shape properties.
        cache.Add(index, properties);
    }

    /// <summary>
    /// Reads four boolean display flags, each with true passed as the default argument, and fills
    /// the shape and text properties the new TextBodyModel already owns.
    /// </summary>
    internal TextBodyModel ReadTextBody(ChartSpec reader)
    {
        SetReader(reader);
        TextBodyModel body = new TextBodyModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                body.SetShowHorizontalBorder(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                body.SetShowKeys(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                body.SetShowOutline(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                body.SetShowVerticalBorder(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, body.GetShapeProperties());
            }
            else if (name == "")
            {
                ReadLabelAttributes(Reader, body.GetTextProperties());
            }
            else
            {
                SkipElement();
            }
        }
        return body;
    }

    /// <summary>
    /// Returns an AxisStyle with thickness, picture options and shape properties. Like
    /// ReadSeriesData, it bounds the loop by the current element's own name, so the same method can
    /// read any element that has this content.
    /// </summary>
    internal AxisStyle ReadRichText(ChartSpec reader)
    {
        SetReader(reader);
        // Captured before the loop and passed to MoveToNextChild so that the loop ends at the
        // close of this element.
        string parentName = Reader.GetLocalName();
        AxisStyle style = new AxisStyle();
        while (Reader.MoveToNextChild(parentName))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                style.SetThickness(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                // Picture options come from ReadBorder, which builds a new PictureOptions from the
                // child; a repeated child replaces the earlier result.
                style.SetPictureOptions(ReadBorder(Reader));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, style.GetShapeProperties());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return style;
    }

    /// <summary>
    /// Reads layout, overlay, shape properties, text source and text properties into a new
    /// ActionTarget. The layout can come back null from ReadLayout and is stored as is.
    /// </summary>
    internal ActionTarget ReadDataPoints(ChartSpec reader)
    {
        SetReader(reader);
        ActionTarget target = new ActionTarget();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                target.SetLayout(ReadLayout(Reader));
            }
            else if (name == "")
            {
                target.SetOverlay(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                // A fresh ShapeProperties is installed before reading, so a repeated child
                // replaces the earlier properties instead of adding to them, unlike most other
                // methods here, which read into objects the model already owns.
                target.SetShapeProperties(new ShapeProperties());
                ReadSeriesProperties(Reader, target.GetShapeProperties());
            }
            else if (name == "")
            {
                target.SetText(ReadDataSource(Reader));
            }
            else if (name == "")
            {
                ReadLabelAttributes(Reader, target.GetTextProperties());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return target;
    }

    /// <summary>
    /// Reads attributes rather than child elements: the format code as a raw string and the
    /// source-linked flag as a boolean. Other attributes are passed to SkipAttribute.
    /// </summary>
    internal AxisTitle ReadNumberFormat(ChartSpec reader)
    {
        SetReader(reader);
        AxisTitle format = new AxisTitle();
        // MoveToNextAttribute walks the attributes of the current element, so this method expects
        // the cursor on the element that carries the number format.
        while (Reader.MoveToNextAttribute())
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                format.SetFormatCode(Reader.GetValue());
            }
            else if (name == "")
            {
                format.SetSourceLinked(Reader.GetValueAsBoolean());
            }
            else
            {
                SkipAttribute();
            }
        }
        return format;
    }

    /// <summary>
    /// Fills an existing AxisScaleInfo: log base, maximum and minimum as doubles (0 passed as the
    /// default for each) and the orientation through ChartEnumParser.ParseOrientation.
    /// </summary>
    internal void ReadAxisScaling(ChartSpec reader, AxisScaleInfo scale)
    {
        SetReader(reader);
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                scale.SetLogBase(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                scale.SetMaximum(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                scale.SetMinimum(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                scale.SetOrientation(ChartEnumParser.ParseOrientation(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Builds an AxisScaling from a built-in unit, a custom unit as a double and an optional label.
    /// The label comes from ReadLegend, which can return null.
    /// </summary>
    internal AxisScaling ReadTickMarks(ChartSpec reader)
    {
        SetReader(reader);
        AxisScaling units = new AxisScaling();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                units.SetBuiltInUnit(ChartEnumParser.ParseBuiltInUnit(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                units.SetCustomUnit(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                // ReadLegend continues from the current cursor without calling SetReader, so it
                // reads the children of this unit-label element.
                units.SetLabel(ReadLegend());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return units;
    }

    /// <summary>
    /// Reads a legend-like model from the current cursor position. Unlike the other readers, it
    /// returns null when the element has no child at all, so callers have to allow for a missing
    /// label.
    /// </summary>
    private LegendModel ReadLegend()
    {
        LegendModel legend = new LegendModel();
        // The flag is cleared by any child, even one that is then skipped, so an element whose
        // only children are unknown still produces a non-null, empty model.
        bool isEmpty = true;
        while (Reader.MoveToNextChild(""))
        {
            isEmpty = false;
            string name = Reader.GetLocalName();
            if (name == "")
            {
                legend.SetLayout(ReadLayout(Reader));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, legend.GetShapeProperties());
            }
            else if (name == "")
            {
                legend.SetText(ReadDataSource(Reader));
            }
            else if (name == "")
            {
                ReadLabelAttributes(Reader, legend.GetTextProperties());
            }
            else
            {
                SkipElement();
            }
        }
        // Example: an element with no children leaves isEmpty true and returns null; an element
        // with one unrecognised child returns a LegendModel with nothing set.
        if (isEmpty)
        {
            return null;
        }
        return legend;
    }

    /// <summary>
    /// Returns null unless the one recognised child appears. Each occurrence of that child creates
    /// a new LabelLayout, so with duplicates only the last one is returned.
    /// </summary>
    internal LabelLayout ReadLayout(ChartSpec reader)
    {
        SetReader(reader);
        // Starting at null lets callers treat "no layout child" as "no layout" rather than as a
        // layout with zero values.
        LabelLayout layout = null;
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                // The layout is created before its attributes are read, so a recognised child with
                // no inner children still returns a non-null layout with default values.
                layout = new LabelLayout();
                ReadLayoutAttributes(layout);
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return layout;
    }

    /// <summary>
    /// Reads position and size as doubles (0 passed as the default) and four mode values plus a
    /// target through ChartEnumParser. It is private and relies on the cursor ReadLayout left on
    /// the recognised child.
    /// </summary>
    private void ReadLayoutAttributes(LabelLayout layout)
    {
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                layout.SetX(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                layout.SetY(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                layout.SetWidth(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                layout.SetHeight(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                layout.SetWidthMode(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                layout.SetXMode(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                layout.SetYMode(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                layout.SetHeightMode(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                layout.SetTarget(ChartEnumParser.ParseLayoutTarget(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Builds a label source from one of three forms: rich text read by the value writer, a literal
    /// value from element text, or a formula reference. Each form is stored in its own slot, so an
    /// element that carries more than one fills more than one.
    /// </summary>
    internal ChartLabelProvider ReadDataSource(ChartSpec reader)
    {
        SetReader(reader);
        ChartLabelProvider label = new ChartLabelProvider();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                // A new DefaultLabelModel is installed first and then filled by the writer, so a
                // repeated rich-text child replaces the earlier one instead of merging with it.
                label.SetRichText(new DefaultLabelModel());
                Writer.Read(Reader, label.GetRichText(), "");
            }
            else if (name == "")
            {
                label.SetValue(Reader.ReadElementText());
            }
            else if (name == "")
            {
                label.SetReference(ReadFormulaReference(Reader));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return label;
    }

    /// <summary>
    /// Reads a formula and its cached values, then, when the cache gives no usable points, resolves
    /// the formula through the provider's font source. The value type of the default cache comes
    /// from the name of the element the cursor starts on.
    /// </summary>
    internal FormulaReference ReadFormulaReference(ChartSpec reader)
    {
        SetReader(reader);
        string parentName = Reader.GetLocalName();
        FormulaReference reference = new FormulaReference();
        // The default values object is created before the loop, so the category and data readers
        // below fill it in place and it stays the result when no resolution happens.
        reference.SetValues(new DataSeriesValue(GetValueType(parentName), true));
        while (Reader.MoveToNextChild(parentName))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                reference.SetFormula(Reader.ReadElementText());
            }
            else if (name == "")
            {
                ReadCategoryValues(Reader, reference.GetValues());
            }
            else if (name == "")
            {
                ReadCategoryValues(Reader, reference.GetValues());
            }
            else if (name == "")
            {
                ReadDataValues(Reader, reference.GetValues());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }

        // A cache with two or more points is returned as is. A single point is kept only when its
        // value does not equal the compared literal. An empty cache, or that single matching
        // point, falls through to resolving the formula.
        int count = reference.GetValues().GetPoints().Count();
        if (count != 0)
        {
            if (count != 1)
            {
                return reference;
            }
            // With exactly one point, the cursor is advanced once to reach it, and the point is
            // cast to DataPoint to read its value.
            ProjectionCache.ElementCursor cursor = reference.GetValues().GetPoints().GetCursor();
            cursor.MoveNext();
            DataPoint first = (DataPoint)cursor.Current();
            if (!first.GetValue().Equals(""))
            {
                return reference;
            }
        }

        // Resolution needs a font source that implements IFontFamily; any other source returns the
        // reference with its cached values unchanged.
        if (!(GetProvider().GetFontSource() is IFontFamily))
        {
            return reference;
        }
        IFontFamily fontFamily = GetProvider().GetFontSource() as IFontFamily;
        if (fontFamily == null)
        {
            return reference;
        }

        // The formula is normalised with one literal replacement before the first Resolve attempt.
        string formula = reference.GetFormula();
        formula = formula.Replace("", "");
        DataSeriesValue values = fontFamily.Resolve(formula);
        // When direct resolution finds nothing, the range part of the formula is rebuilt and tried
        // a second time.
        if (values == null)
        {
            StringBuilder builder = new StringBuilder("");
            // Only a formula with exactly one '!' separator is retried. No separator, or two or
            // more, leaves values null and returns the reference unchanged.
            string[] parts = formula.Split(new char[] { '!' });
            if (parts.Length == 2)
            {
                string sheetName = parts[0];
                string range = parts[1];
                // Example: the range "$A$12:$B$3" keeps the letters A and B, drops each '$', puts
                // one inserted literal before the digit run 12 and before the run 3 (not before
                // each digit), and puts another literal before the colon. Characters that are not
                // letters, digits or colons are dropped.
                char[] chars = range.ToCharArray();
                bool inNumber = false;
                for (int i = 0; i < chars.Length; i++)
                {
                    if ((chars[i] >= 'a' && chars[i] <= 'z') || (chars[i] >= 'A' && chars[i] <= 'Z'))
                    {
                        builder.Append(chars[i]);
                        inNumber = false;
                    }
                    // inNumber marks that the previous kept character was a digit, so the insert
                    // is added only at the start of a digit run; letters and colons clear it.
                    if (chars[i] >= '0' && chars[i] <= '9')
                    {
                        if (!inNumber)
                        {
                            builder.Append("");
                        }
                        builder.Append(chars[i]);
                        inNumber = true;
                    }
                    // The colon is kept, preceded by its own inserted literal, and clears inNumber
                    // so that digits after it start a new run.
                    if (chars[i] == ':')
                    {
                        builder.Append("");
                        builder.Append(chars[i]);
                        inNumber = false;
                    }
                }
                // The sheet part is rejoined to the rebuilt range with a literal and the result is
                // resolved; this attempt can also return null.
                values = fontFamily.Resolve(sheetName + "" + builder.ToString());
            }
        }
        // Only a successful resolution replaces the cached values; otherwise the values read from
        // the XML stay in place.
        if (values != null)
        {
            reference.SetValues(values);
        }
        return reference;
    }

    /// <summary>
    /// Maps a parent element name to a value type: three names give multi-level string, numeric and
    /// string types, and null or any other name gives None.
    /// </summary>
    private static DmlChartValueType GetValueType(string name)
    {
        if (name == null)
        {
            return DmlChartValueType.None;
        }
        if (name == "")
        {
            return DmlChartValueType.MultiLvlString;
        }
        if (name == "")
        {
            return DmlChartValueType.Numeric;
        }
        if (name == "")
        {
            return DmlChartValueType.String;
        }
        return DmlChartValueType.None;
    }

    /// <summary>
    /// Fills an existing DataSeriesValue with a point count (0 passed as the default) and, through
    /// ReadStringEntries, with the string points grouped by index.
    /// </summary>
    internal void ReadDataValues(ChartSpec reader, DataSeriesValue values)
    {
        SetReader(reader);
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                values.SetPointCount(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                ReadStringEntries(values);
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Reads each point as a string and groups points that share an index into one ChartDataEntry.
    /// Example: two points with index 0 and one with index 1 give entry 0 holding two values in
    /// document order and entry 1 holding one.
    /// </summary>
    private void ReadStringEntries(DataSeriesValue values)
    {
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                DataPoint point = ReadTypedValue(Reader, DmlChartValueType.String);
                // The entry is looked up by point index and cast to ChartDataEntry. A missing
                // entry is created and stored under that index before its first value is added.
                ChartDataEntry entry = (ChartDataEntry)values.GetPoints().Get(point.GetIndex());
                if (entry == null)
                {
                    entry = new ChartDataEntry(point.GetIndex());
                    values.GetPoints().Add(point.GetIndex(), entry);
                }
                entry.Add(point.GetValue());
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Fills an existing DataSeriesValue with a format code, a point count and points parsed
    /// according to the series' own value type. The loop is bounded by the current element's name,
    /// so the method serves both string and numeric caches.
    /// </summary>
    internal void ReadCategoryValues(ChartSpec reader, DataSeriesValue values)
    {
        SetReader(reader);
        string parentName = Reader.GetLocalName();
        while (Reader.MoveToNextChild(parentName))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                values.SetFormatCode(Reader.ReadElementText());
            }
            else if (name == "")
            {
                values.SetPointCount(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                values.AddPoint(ReadTypedValue(Reader, values.GetValueType()));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }

        // The post-processing below runs only for numeric series; string and other types return
        // right after the children are read.
        if (values.GetValueType() != DmlChartValueType.Numeric)
        {
            return;
        }
        values.Complete();
        // After Complete, each point with no format code of its own takes the series-level format
        // code, so per-point codes read from the XML win over the series default.
        foreach (ChartPoint point in values.GetPoints().Values())
        {
            if (!FontNameHelper.HasValue(point.GetFormatCode()))
            {
                point.SetFormatCode(values.GetFormatCode());
            }
        }
    }

    /// <summary>
    /// Reads one point: attributes first (an integer index and an optional format code), then the
    /// text of the value child. Index defaults to 0 and text to null when missing. The requested
    /// value type decides the point class.
    /// </summary>
    internal DataPoint ReadTypedValue(ChartSpec reader, DmlChartValueType valueType)
    {
        SetReader(reader);
        int index = 0;
        string text = null;
        string formatCode = null;
        // Attributes must be read before MoveToNextChild moves the cursor into child elements,
        // which is why the two loops run in this order.
        while (Reader.MoveToNextAttribute())
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                index = Reader.GetValueAsInt();
            }
            else if (name == "")
            {
                formatCode = Reader.GetValue();
            }
            else
            {
                SkipAttribute();
            }
        }
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                text = Reader.ReadElementText();
            }
            else
            {
                SkipElement();
            }
        }
        // String series get a TypedValueResult holding the raw text; the format code read above is
        // not used on this path.
        if (valueType == DmlChartValueType.String)
        {
            return new TypedValueResult(index, text);
        }
        double value = ColorFormatter.ToDouble(text);
        return new ChartPoint(index, value, formatCode);
    }

    /// <summary>
    /// Reads per-point options into a new SeriesFormatOptions: bubble 3D, explosion, index,
    /// invert-if-negative, a marker read through ReadSeriesName, picture options read through
    /// ReadBorder, and shape properties read into the object returned by LabelStyle.
    /// </summary>
    internal SeriesFormatOptions ReadAxis(ChartSpec reader)
    {
        SetReader(reader);
        SeriesFormatOptions options = new SeriesFormatOptions();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                options.SetBubble3D(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                options.SetExplosion(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                options.SetIndex(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                options.SetInvertIfNegative(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                ReadSeriesName(Reader, options.TextFormat());
            }
            else if (name == "")
            {
                options.SetPictureOptions(ReadBorder(Reader));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, options.LabelStyle());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return options;
    }

    /// <summary>
    /// Reads three boolean flags (true passed as the default), a picture format through
    /// ChartEnumParser and a zoom value as a double. Any other child, including extensions, goes to
    /// SkipElement here.
    /// </summary>
    internal PictureOptions ReadBorder(ChartSpec reader)
    {
        SetReader(reader);
        PictureOptions options = new PictureOptions();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                options.SetLocked(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                options.SetVisible(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                options.SetEnabled(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                options.SetFormat(ChartEnumParser.ParsePictureFormat(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                options.SetZoom(Reader.GetAttribute("", 0d));
            }
            else
            {
                SkipElement();
            }
        }
        return options;
    }

    /// <summary>
    /// Fills an existing marker model: size (5 passed as the default), shape properties, and a
    /// symbol parsed through ChartEnumParser.ParseMarkerStyle.
    /// </summary>
    internal void ReadSeriesName(ChartSpec reader, SeriesNameModel marker)
    {
        SetReader(reader);
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                marker.SetSize(Reader.GetAttribute("", 5));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, marker.GetShapeProperties());
            }
            else if (name == "")
            {
                // The symbol attribute is read as text; when it equals one fixed literal it is
                // replaced by another before parsing, so that one value maps to a different marker
                // style.
                string symbol = Reader.GetAttribute("", "");
                if (symbol.Equals(""))
                {
                    symbol = "";
                }
                marker.SetSymbol(ChartEnumParser.ParseMarkerStyle(symbol));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Fifteen child names are read straight into the labels' shared attribute store. One further
    /// child becomes a settings object built over that same store, so both levels write to one
    /// attribute store.
    /// </summary>
    internal CategoryLabelModel ReadCategoryLabels(ChartSpec reader)
    {
        SetReader(reader);
        CategoryLabelModel labels = new CategoryLabelModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            // The branch does not know which attribute the child holds; ReadDataLabelAttribute
            // branches on the name again to pick the attribute key.
            if (name == "" || name == "" || name == "" || name == "" || name == "" ||
                name == "" || name == "" || name == "" || name == "" || name == "" ||
                name == "" || name == "" || name == "" || name == "" || name == "")
            {
                ReadDataLabelAttribute(labels.GetAttributes());
            }
            else if (name == "")
            {
                labels.SetSettings(ReadDataLabelSettings(labels.GetAttributes()));
            }
            else
            {
                SkipElement();
            }
        }
        return labels;
    }

    /// <summary>
    /// Builds settings over the given store, which may be null, and hands every child to
    /// ReadDataLabelAttribute, which skips children it does not recognise itself.
    /// </summary>
    private DataLabelSettings ReadDataLabelSettings(AttributeStore store)
    {
        DataLabelSettings settings = new DataLabelSettings(store);
        while (Reader.MoveToNextChild(""))
        {
            // No name check happens here, so each child, known or unknown, is consumed by
            // ReadDataLabelAttribute.
            ReadDataLabelAttribute(settings.Attributes());
        }
        return settings;
    }

    /// <summary>
    /// Handles the single element the cursor is on now, with no loop of its own. Each recognised
    /// name stores one value under its DmlChartDataLabelAttrs key, so a repeated child sets the
    /// same key again.
    /// </summary>
    private void ReadDataLabelAttribute(AttributeStore attributes)
    {
        string name = Reader.GetLocalName();
        if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.Delete, Reader.GetAttribute("", true));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.DLblPos, ChartEnumParser.ParseDataLabelPosition(Reader.GetAttribute("", "")));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.Idx, Reader.GetAttribute("", 0));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.Layout, ReadLayout(Reader));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.NumFmt, ReadNumberFormat(Reader));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.Separator, Reader.ReadElementText());
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.ShowBubbleSize, Reader.GetAttribute("", true));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.ShowCatName, Reader.GetAttribute("", true));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.ShowLegendKey, Reader.GetAttribute("", true));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.ShowPercent, Reader.GetAttribute("", true));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.ShowSerName, Reader.GetAttribute("", true));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.ShowVal, Reader.GetAttribute("", true));
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.ShowLeaderLines, GetReader().GetAttribute("", true));
        }
        else if (name == "")
        {
            // Shape properties, text properties and leader lines are each read into a new object
            // that is then stored, so every occurrence replaces the earlier stored value.
            ShapeProperties shapeProperties = new ShapeProperties();
            ReadSeriesProperties(Reader, shapeProperties);
            attributes.SetValue(DmlChartDataLabelAttrs.SpPr, shapeProperties);
        }
        else if (name == "")
        {
            attributes.SetValue(DmlChartDataLabelAttrs.Tx, ReadDataSource(Reader));
        }
        else if (name == "")
        {
            TextProperties textProperties = new TextProperties();
            ReadLabelAttributes(Reader, textProperties);
            attributes.SetValue(DmlChartDataLabelAttrs.TxPr, textProperties);
        }
        else if (name == "")
        {
            // Leader lines are read through ReadSeriesData, which looks only for the
            // shape-properties child inside the leader-lines element.
            ShapeProperties leaderLines = new ShapeProperties();
            ReadSeriesData(GetReader(), leaderLines);
            attributes.SetValue(DmlChartDataLabelAttrs.LeaderLines, leaderLines);
        }
        else if (name == "")
        {
            SkipExtension();
        }
        else
        {
            SkipElement();
        }
    }

    /// <summary>
    /// Returns an ErrorBarsBuilder: type, direction and value type through ChartEnumParser, custom
    /// minus and plus values through ReadAxisTitle, an end-cap flag, shape properties and a numeric
    /// value (0 passed as the default).
    /// </summary>
    internal ErrorBarsBuilder ReadTextRun(ChartSpec reader)
    {
        SetReader(reader);
        ErrorBarsBuilder errorBars = new ErrorBarsBuilder();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                errorBars.SetType(ChartEnumParser.ParseErrorBarType(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                errorBars.SetDirection(ChartEnumParser.ParseErrorBarDirection(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                errorBars.SetValueType(ChartEnumParser.ParseErrorValueType(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                ReadAxisTitle(Reader, errorBars.CustomMinusValues());
            }
            else if (name == "")
            {
                ReadAxisTitle(Reader, errorBars.CustomPlusValues());
            }
            else if (name == "")
            {
                errorBars.SetNoEndCap(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, errorBars.Options());
            }
            else if (name == "")
            {
                errorBars.SetValue(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return errorBars;
    }

    /// <summary>
    /// Sets the source of an existing DataSeries from one of three forms: a literal string cache, a
    /// literal numeric cache, or a formula reference. Each form replaces the earlier source, so the
    /// last child wins.
    /// </summary>
    internal void ReadAxisTitle(ChartSpec reader, DataSeries series)
    {
        SetReader(reader);
        string parentName = Reader.GetLocalName();
        while (Reader.MoveToNextChild(parentName))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                // The source is created with its value type fixed and the second argument false
                // before ReadCategoryValues fills it; ReadFormulaReference passes true for its own
                // default values.
                series.SetSource(new DataSeriesValue(DmlChartValueType.String, false));
                ReadCategoryValues(Reader, series.GetValues());
            }
            else if (name == "")
            {
                series.SetSource(new DataSeriesValue(DmlChartValueType.Numeric, false));
                ReadCategoryValues(Reader, series.GetValues());
            }
            else if (name == "" || name == "" || name == "")
            {
                // Three child names lead to ReadFormulaReference, which can swap in values
                // resolved from the provider before the result becomes the source.
                series.SetSource(ReadFormulaReference(Reader));
            }
            else
            {
                SkipElement();
            }
        }
    }

    /// <summary>
    /// Returns a Trendline with its forecasts, equation and R-squared flags, intercept, name,
    /// polynomial order, moving-average period, shape properties, options and kind. Numeric
    /// children have 0 passed as the default and flags have true.
    /// </summary>
    internal Trendline ReadErrorBars(ChartSpec reader)
    {
        SetReader(reader);
        Trendline trendline = new Trendline();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                trendline.BackwardForecast(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                trendline.DisplayEquation(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                trendline.DisplayRSquared(Reader.GetAttribute("", true));
            }
            else if (name == "")
            {
                trendline.ForwardForecast(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                trendline.Intercept(Reader.GetAttribute("", 0d));
            }
            else if (name == "")
            {
                trendline.TrendlineName(Reader.ReadElementText());
            }
            else if (name == "")
            {
                trendline.PolynomialOrder(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                trendline.MovingAveragePeriod(Reader.GetAttribute("", 0));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, trendline.Axes());
            }
            else if (name == "")
            {
                trendline.TrendlineOptions(ReadTrendlineOptions());
            }
            else if (name == "")
            {
                trendline.Kind(ChartEnumParser.ParseTrendlineType(Reader.GetAttribute("", "")));
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return trendline;
    }

    /// <summary>
    /// Private helper that continues from the current cursor and builds a DataTableModel from
    /// layout, number format, shape properties, text source and text properties. The layout can be
    /// null when ReadLayout finds no recognised child.
    /// </summary>
    private DataTableModel ReadTrendlineOptions()
    {
        DataTableModel options = new DataTableModel();
        while (Reader.MoveToNextChild(""))
        {
            string name = Reader.GetLocalName();
            if (name == "")
            {
                options.SetLayout(ReadLayout(Reader));
            }
            else if (name == "")
            {
                options.SetNumberFormat(ReadNumberFormat(Reader));
            }
            else if (name == "")
            {
                ReadSeriesProperties(Reader, options.GetShapeProperties());
            }
            else if (name == "")
            {
                options.SetText(ReadDataSource(Reader));
            }
            else if (name == "")
            {
                ReadLabelAttributes(Reader, options.GetTextProperties());
            }
            else if (name == "")
            {
                SkipExtension();
            }
            else
            {
                SkipElement();
            }
        }
        return options;
    }
}
