/*
 * Reads a chart part into a DmlChart model. ReadAction checks the current element, finds a
 * relationship id among its attributes and loads the referenced XML document through the context's
 * outline. It then re-parses that document with a new ChartXmlReader and hands it to WriteAction.
 * WriteAction attaches the reader and walks four nested levels: chart space, chart, plot area and
 * chart group. At each level a loop reads child elements, turns each local name into an integer
 * through a shared lookup table that is built on first use, and switches on that integer. Names
 * the table does not hold go to ReadUnknownElement. Helper readers are created on first use and
 * then reused, and all of them get the same context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartSpaceReader : ChartPartReaderBase
{
    /// <summary>
    /// Holds the four helper readers, which stay null until their getters first need them, so a
    /// chart that never reaches an axis, theme or series element never builds those helpers.
    /// </summary>
    private AxisReader axisReader;
    private ThemeBuilder themeBuilder;
    private ChartLabelsReader labelsReader;
    private ChartModelReader modelReader;

    /// <summary>
    /// Only hands the context to the base class; no helper reader is built here, so GetContext must
    /// already be usable by the time any getter runs.
    /// </summary>
    public ChartSpaceReader(ReaderContext context)
        : base(context)
    {

    }

    /// <summary>
    /// Creates the labels reader from the current context on first call and returns that same
    /// instance afterwards. Chart-space, chart, plot-area and chart-group elements all share it.
    /// </summary>
    private ChartLabelsReader GetLabelsReader()
    {
        if (labelsReader == null)
        {
            labelsReader = new ChartLabelsReader(GetContext());
        }
        return labelsReader;
    }

    /// <summary>
    /// Lazily creates the model reader, which is used only for series elements inside a chart
    /// group; later calls reuse the same instance.
    /// </summary>
    private ChartModelReader GetModelReader()
    {
        if (modelReader == null)
        {
            modelReader = new ChartModelReader(GetContext());
        }
        return modelReader;
    }

    /// <summary>
    /// Lazily creates the axis reader, which ReadPlotArea uses for its four axis element names;
    /// later calls reuse the same instance.
    /// </summary>
    private AxisReader GetAxisReader()
    {
        if (axisReader == null)
        {
            axisReader = new AxisReader(GetContext());
        }
        return axisReader;
    }

    /// <summary>
    /// Lazily creates the theme builder, which is needed only when the chart space names a theme
    /// part; later calls reuse the same instance.
    /// </summary>
    private ThemeBuilder GetThemeBuilder()
    {
        if (themeBuilder == null)
        {
            themeBuilder = new ThemeBuilder(GetContext());
        }
        return themeBuilder;
    }

    /// <summary>
    /// Returns null in three cases: the current element's local name does not match, no non-empty
    /// relation id is found among its attributes, or the outline cannot load a document for that
    /// id. Otherwise it returns a new DmlChart filled from the loaded document.
    /// </summary>
    internal DmlChart ReadAction(ChartXmlReader reader)
    {
        // Checks the element name before any attribute is read, so an element with another name is
        // rejected without moving the reader.
        if (reader.LocalName() != PdfNamedAction.DecryptString("", 11))
        {
            return null;
        }
        string relationId = null;
        string attributeName;
        // Walks every attribute of the element. If the matching name appears more than once, the
        // value read last is the one kept.
        while (reader.MoveToNextAttribute())
        {
            if ((attributeName = reader.LocalName()) != null && attributeName == PdfNamedAction.DecryptString("", 11))
            {
                relationId = reader.Value();
            }
        }
        // Covers both an absent attribute (relationId stays null) and an empty value; neither gets
        // as far as loading a document.
        if (!Utility.IsNotNullOrEmpty(relationId))
        {
            return null;
        }
        // Resolves the relation id to a separate XML document through the context's outline; a
        // null result means the part could not be loaded.
        XmlDocument chartDocument = GetContext().get_Outline().LoadDocument(relationId);
        if (chartDocument == null)
        {
            return null;
        }
        // The chart is keyed by the relation id it was loaded from. It is built before parsing so
        // that WriteAction can fill it in place.
        DmlChart chart = new DmlChart(relationId);
        // Serializes the loaded document to its outer XML and parses that text again with a fresh
        // ChartXmlReader, passing a null Hashtable. The chart is therefore read from its own
        // document, not from the caller's reader.
        ChartXmlReader chartReader = new ChartXmlReader(XmlHelper.GetOuterXml(chartDocument), (Hashtable)null);
        // WriteAction attaches chartReader, not the reader passed into this method, so reads that
        // follow through this instance use the chart document's reader.
        WriteAction(chartReader, chart);
        return chart;
    }

    /// <summary>
    /// AttachReader must run before ReadChartSpace, because every read loop below pulls its
    /// elements through ElementReader.
    /// </summary>
    internal void WriteAction(ChartXmlReader reader, DmlChart chart)
    {
        AttachReader(reader);
        ReadChartSpace(chart);
    }

    /// <summary>
    /// Fills the given chart from the children of the attached element. Each matched child either
    /// sets a property on the chart, fills an object the chart already owns, or is skipped.
    /// </summary>
    private void ReadChartSpace(DmlChart chart)
    {
        string name;
        int index;
        // ReadNextChild takes the parent's name and moves to the next child, so the loop ends once
        // the parent's children are used up. Every matched case uses continue, and only unmatched
        // or null names fall through to ReadUnknownElement.
        while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("", 4)))
        {
            if ((name = ElementReader.LocalName()) != null)
            {
                // The table is built only while the static field is null and is then shared by
                // every instance, so its fourteen names map to codes 0 to 13, which must match the
                // case labels below.
                if (LookupTables.StringCodeTable55 == null)
                {
                    Dictionary<string, int> dict =
                        new Dictionary<string, int>(14);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 0);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 1);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 2);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 3);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 4);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 5);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 6);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 7);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 8);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 9);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 10);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 11);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 12);
                    dict.Add(PdfNamedAction.DecryptString("", 4), 13);
                    LookupTables.StringCodeTable55 = dict;
                }
                // A name missing from the table leaves the switch untouched and drops to
                // ReadUnknownElement after the if blocks.
                if (LookupTables.StringCodeTable55.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // ReadChart consumes the whole child subtree and returns a new
                            // ChartContent, which replaces whatever the chart held before.
                            chart.SetChart(ReadChart());
                            continue;
                        case 1:
                            // The literal second argument selects the ReadAttribute overload: true
                            // gives a bool here, and the string and int literals in the cases
                            // below give string and int values.
                            chart.SetDate1904(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 4), true));
                            continue;
                        case 2:
                            chart.SetLanguage(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 4), ""));
                            continue;
                        case 3:
                            chart.SetExternalDataId(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 4), ""));
                            continue;
                        case 4:
                            // The pivot source and the protection in the next case are built by
                            // the shared labels reader, which consumes the child element, and are
                            // then stored on the chart.
                            chart.SetPivotSource(GetLabelsReader().ReadPivotSource(ElementReader));
                            continue;
                        case 5:
                            chart.SetProtection(GetLabelsReader().ReadShowFlags(ElementReader));
                            continue;
                        case 6:
                            chart.SetRoundedCorners(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 4), true));
                            continue;
                        case 7:
                            // Unlike the setters above, this fills the chart's existing
                            // shape-style object in place, so GetShapeStyle must return a non-null
                            // object before this element is reached.
                            GetLabelsReader().ReadNumberFormat(ElementReader, chart.GetShapeStyle());
                            continue;
                        case 8:
                            chart.SetStyle(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 4), 0));
                            continue;
                        case 9:
                            // Fills the chart's existing text body in place rather than assigning
                            // a new one.
                            GetLabelsReader().ReadLabelsBlock(ElementReader, chart.GetTextBody());
                            continue;
                        case 10:
                            // The id is stored first because LoadThemePart is given
                            // chart.GetThemePartId() on the next line; swapping the two lines
                            // would pass the earlier value.
                            chart.SetThemePartId(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 4), ""));
                            GetThemeBuilder().LoadThemePart(chart, chart.GetThemePartId());
                            continue;
                        case 11:
                        // These three names are recognized but not stored. They are skipped
                        // through SkipElement rather than ReadUnknownElement, so known and unknown
                        // elements stay separate.
                        case 12:
                        case 13:
                            SkipElement();
                            continue;
                    }
                }
            }
            ReadUnknownElement();
        }
    }

    /// <summary>
    /// Builds a ChartContent from the children of the current element, using its own 13-entry table
    /// with codes 0 to 12.
    /// </summary>
    private ChartContent ReadChart()
    {
        ChartContent content = new ChartContent();
        string name;
        int index;
        while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("", 14)))
        {
            if ((name = ElementReader.LocalName()) != null)
            {
                // Same build-once rule as the chart-space table, but stored in a different static
                // field so the name sets stay separate.
                if (LookupTables.StringCodeTable56 == null)
                {
                    Dictionary<string, int> dict =
                        new Dictionary<string, int>(13);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 0);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 1);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 2);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 3);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 4);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 5);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 6);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 7);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 8);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 9);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 10);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 11);
                    dict.Add(PdfNamedAction.DecryptString("", 14), 12);
                    LookupTables.StringCodeTable56 = dict;
                }
                if (LookupTables.StringCodeTable56.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Reads a bool attribute (true selects that overload) and stores it on
                            // the content.
                            content.SetAutoTitleDeleted(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 14), true));
                            continue;
                        case 1:
                            // The floor, the side wall (case 3) and the back wall (case 9) all go
                            // through ReadWall, so the three surfaces share one parsing routine
                            // and differ only in the setter used.
                            content.SetFloor(GetLabelsReader().ReadWall(ElementReader));
                            continue;
                        case 2:
                            // The attribute is read as a string, with "" selecting the string
                            // overload, and ChartEnumLookup turns it into the value the setter
                            // stores.
                            content.SetDisplayBlanksAs(ChartEnumLookup.ParseDisplayBlanksAs(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 14), "")));
                            continue;
                        case 3:
                            content.SetSideWall(GetLabelsReader().ReadWall(ElementReader));
                            continue;
                        case 4:
                            content.SetPivotFormats(GetLabelsReader().ReadDataLabel(ElementReader));
                            continue;
                        case 5:
                            // SetView3D is given the result of ReadLayout as it stands; the labels
                            // reader decides what that element holds.
                            content.SetView3D(GetLabelsReader().ReadLayout(ElementReader));
                            continue;
                        case 6:
                            // Goes down one level: ReadPlotArea consumes the plot-area subtree and
                            // returns the layout holding the chart groups and axes.
                            content.SetPlotArea(ReadPlotArea());
                            continue;
                        case 7:
                            content.SetPlotVisibleOnly(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 14), true));
                            continue;
                        case 8:
                            content.SetShowDataLabelsOverMax(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 14), true));
                            continue;
                        case 9:
                            content.SetBackWall(GetLabelsReader().ReadWall(ElementReader));
                            continue;
                        case 10:
                            // The legend is whatever ReadPosition builds from this element.
                            content.SetLegend(GetLabelsReader().ReadPosition(ElementReader));
                            continue;
                        case 11:
                            content.SetTitle(GetLabelsReader().ReadTitle(ElementReader));
                            continue;
                        case 12:
                            // Code 12 is recognized and skipped without storing anything.
                            SkipElement();
                            continue;
                    }
                }
            }
            ReadUnknownElement();
        }
        return content;
    }

    /// <summary>
    /// Builds a ChartLayout2 from the plot area's children. Chart groups and axes are added as they
    /// are met, so their document order is kept.
    /// </summary>
    private ChartLayout2 ReadPlotArea()
    {
        ChartLayout2 plotArea = new ChartLayout2();
        string name;
        int index;
        while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("", 9)))
        {
            if ((name = ElementReader.LocalName()) != null)
            {
                // The 24 names map to codes 0 to 23; the first sixteen are the chart-group element
                // names that ParseChartType also has to recognize.
                if (LookupTables.StringCodeTable57 == null)
                {
                    Dictionary<string, int> dict =
                        new Dictionary<string, int>(24);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 0);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 1);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 2);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 3);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 4);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 5);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 6);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 7);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 8);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 9);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 10);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 11);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 12);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 13);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 14);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 15);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 16);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 17);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 18);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 19);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 20);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 21);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 22);
                    dict.Add(PdfNamedAction.DecryptString("", 9), 23);
                    LookupTables.StringCodeTable57 = dict;
                }
                if (LookupTables.StringCodeTable57.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        // All sixteen group names go to ReadChartGroup, which works out the chart
                        // type from the current local name. A name here that is missing from
                        // ParseChartType's table makes that method throw ArgumentException.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                            plotArea.AddSeries(ReadChartGroup());
                            continue;
                        case 16:
                        case 17:
                        case 18:
                        case 19:
                            // The four axis names share one AxisReader, whose BuildAction consumes
                            // the element; each axis is appended to the plot area in document
                            // order.
                            plotArea.AddEntry(GetAxisReader().BuildAction(ElementReader));
                            continue;
                        case 20:
                            plotArea.SetManualLayout(GetLabelsReader().ReadManualLayout(ElementReader));
                            continue;
                        case 21:
                            plotArea.SetDataTable(GetLabelsReader().ReadDataTable(ElementReader));
                            continue;
                        case 22:
                            // Fills the plot area's existing Labels object in place, as the
                            // chart-space level does with the shape style.
                            GetLabelsReader().ReadNumberFormat(ElementReader, plotArea.Labels());
                            continue;
                        case 23:
                            SkipElement();
                            continue;
                    }
                }
            }
            ReadUnknownElement();
        }
        return plotArea;
    }

    /// <summary>
    /// Reads one chart-group element whose local name fixes the chart type. It collects axis ids,
    /// series and type-specific attributes, then completes the group.
    /// </summary>
    private ChartGroup ReadChartGroup()
    {
        // The group's own name is captured before the loop, because ElementReader.LocalName
        // changes as children are read. It serves both to pick the type and as the parent name
        // that bounds ReadNextChild.
        string groupName = ElementReader.LocalName();
        DmlChartType chartType = ParseChartType(groupName);
        // The factory builds the group for the parsed type; the attribute cases below all write
        // into group.Attributes().
        ChartGroup group = ChartGroupFactory.CreateChart(chartType);
        string name;
        int index;
        while (ElementReader.ReadNextChild(groupName))
        {
            if ((name = ElementReader.LocalName()) != null)
            {
                if (LookupTables.StringCodeTable58 == null)
                {
                    Dictionary<string, int> dict =
                        new Dictionary<string, int>(32);
                    // This 32-entry table (codes 0 to 31) covers every group child name; many of
                    // them only apply to some chart types, but they are all accepted for any
                    // group.
                    dict.Add(PdfNamedAction.DecryptString("", 3), 0);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 1);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 2);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 3);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 4);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 5);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 6);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 7);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 8);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 9);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 10);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 11);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 12);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 13);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 14);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 15);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 16);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 17);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 18);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 19);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 20);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 21);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 22);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 23);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 24);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 25);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 26);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 27);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 28);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 29);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 30);
                    dict.Add(PdfNamedAction.DecryptString("", 3), 31);
                    LookupTables.StringCodeTable58 = dict;
                }
                if (LookupTables.StringCodeTable58.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Each axis-id element adds one int id to the group, so a group
                            // listing two axes collects two ids in document order.
                            group.AddAxisId(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 0));
                            continue;
                        case 1:
                            group.Attributes().SetValue(DmlChartAttrs.DLbls, GetLabelsReader().ReadDataLabels(ElementReader));
                            continue;
                        case 2:
                            // The visibility flag is set to true just because the element is
                            // present. The line style is then read into the existing DropLines
                            // object, which must already be a SeriesStyle for the cast to succeed.
                            group.Attributes().SetValue(DmlChartAttrs.IsDropLinesVisible, true);
                            GetLabelsReader().ReadLines(ElementReader, (SeriesStyle)group.Attributes().GetValue(DmlChartAttrs.DropLines));
                            continue;
                        case 3:
                            // The model reader consumes the series element in every case, so the
                            // reader moves on even when the series is not kept.
                            ChartModel series = GetModelReader().BuildAction(ElementReader);
                            // Only series with at least one point are kept; a series whose
                            // PointCount is 0 is read and then dropped, and the group never sees
                            // it.
                            if (series.PointCount() > 0)
                            {
                                group.AddSeries(series);
                            }
                            continue;
                        case 4:
                            group.Attributes().SetValue(DmlChartAttrs.VaryColors, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), true));
                            continue;
                        case 5:
                            group.Attributes().SetValue(DmlChartAttrs.Grouping, ChartEnumLookup.ParseGrouping(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 6:
                            // GapDepth and GapWidth (case 8) pass 150 to ReadAttribute and are
                            // stored as int values.
                            group.Attributes().SetValue(DmlChartAttrs.GapDepth, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 150));
                            continue;
                        case 7:
                            group.Attributes().SetValue(DmlChartAttrs.BarDir, ChartEnumLookup.ParseBarDirection(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 8:
                            group.Attributes().SetValue(DmlChartAttrs.GapWidth, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 150));
                            continue;
                        case 9:
                            group.Attributes().SetValue(DmlChartAttrs.Shape, ChartEnumLookup.ParseShape(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 10:
                            group.Attributes().SetValue(DmlChartAttrs.Overlap, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 0));
                            continue;
                        case 11:
                            // Series lines are read into the existing SerLines style, but unlike
                            // drop lines and high-low lines no visibility flag is set here.
                            GetLabelsReader().ReadLines(ElementReader, (SeriesStyle)group.Attributes().GetValue(DmlChartAttrs.SerLines));
                            continue;
                        case 12:
                            group.Attributes().SetValue(DmlChartAttrs.Bubble3D, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), true));
                            continue;
                        case 13:
                            group.Attributes().SetValue(DmlChartAttrs.BubbleScale, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 0));
                            continue;
                        case 14:
                            group.Attributes().SetValue(DmlChartAttrs.ShowNegBubbles, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), true));
                            continue;
                        case 15:
                            group.Attributes().SetValue(DmlChartAttrs.SizeRepresents, ChartEnumLookup.ParseSizeRepresents(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 16:
                            group.Attributes().SetValue(DmlChartAttrs.FirstSliceAng, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 0));
                            continue;
                        case 17:
                            // HoleSize passes 10, and SecondPieSize in case 24 passes 75; both are
                            // read with the int overload.
                            group.Attributes().SetValue(DmlChartAttrs.HoleSize, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 10));
                            continue;
                        case 18:
                            group.Attributes().SetValue(DmlChartAttrs.IsHiLowLinesVisible, true);
                            // Same pattern as drop lines: the flag is set first, then the existing
                            // HiLowLines style is filled from the element.
                            GetLabelsReader().ReadLines(ElementReader, (SeriesStyle)group.Attributes().GetValue(DmlChartAttrs.HiLowLines));
                            continue;
                        case 19:
                            group.Attributes().SetValue(DmlChartAttrs.ShowMarker, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), true));
                            continue;
                        case 20:
                            group.Attributes().SetValue(DmlChartAttrs.Smooth, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), true));
                            continue;
                        case 21:
                            // The up-down bars are read into the existing UpDownBars object, which
                            // is cast to ChartLayout; a value of another type would make the cast
                            // throw.
                            GetLabelsReader().ReadUpDownBars(ElementReader, (ChartLayout)group.Attributes().GetValue(DmlChartAttrs.UpDownBars));
                            continue;
                        case 22:
                            group.Attributes().SetValue(DmlChartAttrs.CustSplit, GetLabelsReader().ReadCustomSplit(ElementReader));
                            continue;
                        case 23:
                            group.Attributes().SetValue(DmlChartAttrs.OfPieType, ChartEnumLookup.ParseOfPieType(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 24:
                            group.Attributes().SetValue(DmlChartAttrs.SecondPieSize, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 75));
                            continue;
                        case 25:
                            // The 0d literal selects the double overload, so SplitPos is stored as
                            // a double while the other numeric attributes are int.
                            group.Attributes().SetValue(DmlChartAttrs.SplitPos, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), 0d));
                            continue;
                        case 26:
                            group.Attributes().SetValue(DmlChartAttrs.SplitType, ChartEnumLookup.ParseSplitType(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 27:
                            group.Attributes().SetValue(DmlChartAttrs.RadarStyle, ChartEnumLookup.ParseRadarStyle(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 28:
                            group.Attributes().SetValue(DmlChartAttrs.ScatterStyle, ChartEnumLookup.ParseScatterStyle(ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), "")));
                            continue;
                        case 29:
                            // The band formats are a new object built by the labels reader and
                            // stored under BandFmts, replacing any earlier value.
                            group.Attributes().SetValue(DmlChartAttrs.BandFmts, GetLabelsReader().ReadBandFormats(ElementReader));
                            continue;
                        case 30:
                            group.Attributes().SetValue(DmlChartAttrs.Wireframe, ElementReader.ReadAttribute(PdfNamedAction.DecryptString("", 3), true));
                            continue;
                        case 31:
                            // Code 31 is recognized and skipped without changing the group.
                            SkipElement();
                            continue;
                    }
                }
            }
            ReadUnknownElement();
        }
        // Complete runs only after every child has been read, so whatever it does sees the full
        // set of axis ids, kept series and attributes.
        group.Complete();
        return group;
    }

    /// <summary>
    /// Maps a chart-group element name to a DmlChartType through a sixteen-entry static table
    /// (codes 0 to 15), one enum member for each code. A null name or a name that is not in the
    /// table is not mapped.
    /// </summary>
    private static DmlChartType ParseChartType(string name)
    {
        string key;
        int index;
        // A null name skips the lookup and goes straight to the throw at the end.
        if ((key = name) != null)
        {
            if (LookupTables.StringCodeTable59 == null)
            {
                Dictionary<string, int> dict =
                    new Dictionary<string, int>(16);
                dict.Add(PdfNamedAction.DecryptString("", 15), 0);
                dict.Add(PdfNamedAction.DecryptString("", 15), 1);
                dict.Add(PdfNamedAction.DecryptString("", 15), 2);
                dict.Add(PdfNamedAction.DecryptString("", 15), 3);
                dict.Add(PdfNamedAction.DecryptString("", 15), 4);
                dict.Add(PdfNamedAction.DecryptString("", 15), 5);
                dict.Add(PdfNamedAction.DecryptString("", 15), 6);
                dict.Add(PdfNamedAction.DecryptString("", 15), 7);
                dict.Add(PdfNamedAction.DecryptString("", 15), 8);
                dict.Add(PdfNamedAction.DecryptString("", 15), 9);
                dict.Add(PdfNamedAction.DecryptString("", 15), 10);
                dict.Add(PdfNamedAction.DecryptString("", 15), 11);
                dict.Add(PdfNamedAction.DecryptString("", 15), 12);
                dict.Add(PdfNamedAction.DecryptString("", 15), 13);
                dict.Add(PdfNamedAction.DecryptString("", 15), 14);
                dict.Add(PdfNamedAction.DecryptString("", 15), 15);
                LookupTables.StringCodeTable59 = dict;
            }
            // The switch returns for every code from 0 to 15, so once the lookup succeeds control
            // never reaches the throw.
            if (LookupTables.StringCodeTable59.TryGetValue(key, out index))
            {
                switch (index)
                {
                    case 0:
                        return DmlChartType.Area3DChart;
                    case 1:
                        return DmlChartType.AreaChart;
                    case 2:
                        return DmlChartType.Bar3DChart;
                    case 3:
                        return DmlChartType.BarChart;
                    case 4:
                        return DmlChartType.BubbleChart;
                    case 5:
                        return DmlChartType.DoughnutChart;
                    case 6:
                        return DmlChartType.Line3DChart;
                    case 7:
                        return DmlChartType.LineChart;
                    case 8:
                        return DmlChartType.OfPieChart;
                    case 9:
                        return DmlChartType.Pie3DChart;
                    case 10:
                        return DmlChartType.PieChart;
                    case 11:
                        return DmlChartType.RadarChart;
                    case 12:
                        return DmlChartType.ScatterChart;
                    case 13:
                        return DmlChartType.StockChart;
                    case 14:
                        return DmlChartType.Surface3DChart;
                    case 15:
                        return DmlChartType.SurfaceChart;
                }
            }
        }
        // Reached for a null name or a name missing from the table. The exception leaves
        // ReadChartGroup before any group is created.
        throw new ArgumentException(PdfNamedAction.DecryptString("", 15));
    }
}
