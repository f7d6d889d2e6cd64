/*
 * Reads a chart part into a ChartModel by walking its XML from the outside in. ReadChartPart takes
 * a part path from an attribute, loads that document through iko(), and passes a new
 * XmlElementReader to ReadChartPartInto. Each level then loops over its children with
 * TryMoveToAttribute and turns each local name into a case number through a static table on
 * GlyphNameMaps that is built on first use. Each case stores a value on the model, hands the
 * cursor to a helper reader, or descends a level: chart space, then ReadChartElement, then
 * ReadPlotArea, then ReadChart for each chart. Four helper readers are created lazily and kept for
 * the life of the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Parses with the cursor ikn and the context source iko(). Neither is declared in this class, so
/// both are inherited. The only state of its own is the four helper readers, and all of them are
/// created on demand.
/// </summary>
internal class ChartReader : ChartElementReaderBase {
    /// <summary>
    /// These four fields are null until their Get method first runs. Code below always reaches the
    /// helpers through those getters and never through the fields directly, so a helper that no
    /// case needs is never built.
    /// </summary>
    private ChartAxisSerializer axisSerializer;
    private SeriesReader seriesReader;

    private AxisModel axisModel;
    private PlotAreaReader2 plotAreaReader;

    public ChartReader(ReaderContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Builds the AxisModel from iko() on the first call and returns that same instance on every
    /// later call. Many cases in ReadChartSpace, ReadChartElement, ReadPlotArea and ReadChart share
    /// it, so any state it keeps carries over between them.
    /// </summary>
    private AxisModel GetAxisModel()
    {
        if (this.axisModel == null)
            this.axisModel = new AxisModel(this.iko());
        return this.axisModel;
    }

    /// <summary>
    /// Lazily creates the PlotAreaReader2 the same way. Only ReadChart's data-point case uses it.
    /// </summary>
    private PlotAreaReader2 GetPlotAreaReader()
    {
        if (this.plotAreaReader == null)
            this.plotAreaReader = new PlotAreaReader2(this.iko());
        return this.plotAreaReader;
    }

    /// <summary>
    /// Lazily creates the ChartAxisSerializer. ReadPlotArea uses it for every one of its four axis
    /// cases.
    /// </summary>
    private ChartAxisSerializer GetAxisSerializer()
    {
        if (this.axisSerializer == null)
            this.axisSerializer = new ChartAxisSerializer(this.iko());
        return this.axisSerializer;
    }

    /// <summary>
    /// Lazily creates the SeriesReader. Only case 10 of ReadChartSpace uses it.
    /// </summary>
    private SeriesReader GetSeriesReader()
    {
        if (this.seriesReader == null)
            this.seriesReader = new SeriesReader(this.iko());
        return this.seriesReader;
    }

    /// <summary>
    /// Reads the chart part referenced by the specified element.
    /// </summary>
    internal ChartModel ReadChartPart(XmlElementReader reader)
    {
        int key = 9;

        // Returns null right away when the current element is not the expected one, before any
        // attribute is read or any document is loaded.
        if (reader.LocalName() != PdfNamedAction.b("", key))
            return null;

        string partPath = null;
        string attrName;

        // Walks the attributes for as long as HasMoreAttributes reports more. partPath is
        // overwritten on each match, so if the name occurs more than once, the last value wins.
        while (reader.HasMoreAttributes())
        {
            attrName = reader.LocalName();
            if ((attrName != null) && attrName == PdfNamedAction.b("", key))
                partPath = reader.TextValue();
        }

        // When IsNonEmpty rejects partPath, nothing is loaded and the caller gets null instead of
        // an empty model.
        if (!DataUtils.IsNonEmpty(partPath))
            return null;

        // Loads the referenced part as an XmlDocument through a chain that starts at iko(). A null
        // result means no document was obtained, and the method returns null again.
        System.Xml.XmlDocument doc = iko().__n4b227777d4dd1fc61c6f884f().
            __n4e07408562bedb8b60ce05c1(partPath);
        if (doc == null)
            return null;

        // The model is created with its path before any content is read. ReadChartPartInto then
        // fills this same object in place, and it is returned after that.
        ChartModel metroChart = new ChartModel(partPath);
        // The loaded document is wrapped in a new XmlElementReader, so the reader passed into
        // ReadChartPart is not used past the attribute loop.
        XmlElementReader xr = new XmlElementReader(XmlDocumentFactory.lxm(doc), (Hashtable)null);
        ReadChartPartInto(xr, metroChart);
        return metroChart;
    }

    internal void ReadChartPartInto(XmlElementReader reader, ChartModel chart)
    {
        // ikp receives the reader before ReadChartSpace runs. ReadChartSpace takes no reader
        // argument and reads only through ikn, so this order has to stay.
        ikp(reader);
        ReadChartSpace(chart);
    }

    /// <summary>
    /// Reads the specified chart space elem.
    /// </summary>
    /// <param name="chartSpace">The chart space elem.</param>
    private void ReadChartSpace(ChartModel chartSpace)
    {
        int key = 6;
        string attrName;
        int attrValue;

        // Loops over the children of the chart space. Each pass reads the current local name, and
        // the loop ends when TryMoveToAttribute returns false.
        while (ikn.TryMoveToAttribute("http://schemas.zaj.com/oqb/2007/x"))
        {
            attrName = ikn.LocalName();
            // The table is built only once a non-null name has arrived, and it is then kept in a
            // static field shared by every ChartReader. A null name skips both the build and the
            // lookup below and goes straight to ikr.
            if ((attrName != null) && GlyphNameMaps.CharCodeMap51 == null)
            {
                Dictionary<string, int> dictionary =
                    new Dictionary<string, int>(14)
                        {
                            { "http://schemas.zaj.com/oqb/2007/x", 0},
                            { "http://schemas.zaj.com/oqb/2007/x", 1},
                            { "http://schemas.zaj.com/oqb/2007/x", 2},
                            { "http://schemas.zaj.com/oqb/2007/x", 3},
                            { "http://schemas.zaj.com/oqb/2007/x", 4},
                            { "http://schemas.zaj.com/oqb/2007/x", 5},
                            { "http://schemas.zaj.com/oqb/2007/x", 6},
                            { "http://schemas.zaj.com/oqb/2007/x", 7},
                            { "http://schemas.zaj.com/oqb/2007/x", 8},
                            { "http://schemas.zaj.com/oqb/2007/x", 9},
                            { "http://schemas.zaj.com/oqb/2007/x", 10},
                            { "http://schemas.zaj.com/oqb/2007/x", 11},
                            { "http://schemas.zaj.com/oqb/2007/x", 12},
                            { "http://schemas.zaj.com/oqb/2007/x", 13}
                        };
                GlyphNameMaps.CharCodeMap51 = dictionary;
            }

            if ((attrName != null) && GlyphNameMaps.CharCodeMap51.TryGetValue(attrName, out attrValue))
            {
                // Case 0 descends into ReadChartElement. Cases 1 and 6 read a boolean that
                // defaults to true when the attribute is absent. Case 8 reads an int that defaults
                // to 0. Cases 2 and 3 read strings that default to empty.
                switch (attrValue)
                {
                    case 0:
                        chartSpace.iha(ReadChartElement());
                        break;
                    case 1:
                        chartSpace.ihc(ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 2:
                        chartSpace.ihb(ikn.GetAttribute(PdfNamedAction.b("oqb", key), ""));
                        break;
                    case 3:
                        chartSpace.iha(ikn.GetAttribute(PdfNamedAction.b("oqb", key), ""));
                        break;
                    case 4:
                        chartSpace.iha(GetAxisModel().oqw(ikn));
                        break;
                    case 5:
                        chartSpace.iha(GetAxisModel().ore(ikn));
                        break;
                    case 6:
                        chartSpace.iha(ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 7:
                        // Cases 7 and 9 do not set anything on chartSpace. They pass an object
                        // already held by chartSpace (ihi or ihk) to the AxisModel, which fills it
                        // in place.
                        GetAxisModel().oqz(ikn, chartSpace.ihi());
                        break;
                    case 8:
                        chartSpace.iha(ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 0));
                        break;
                    case 9:
                        GetAxisModel().oqy(ikn, chartSpace.ihk());
                        break;
                    case 10:
                        // The attribute value is stored on chartSpace first. The SeriesReader then
                        // gets both chartSpace and the object from ihl(), so it runs after that
                        // value is set.
                        chartSpace.ihc(ikn.GetAttribute(PdfNamedAction.b("oqb", key), ""));
                        GetSeriesReader().wfj(chartSpace, chartSpace.ihl());
                        break;
                    case 11:
                    case 12:
                    case 13:
                        // Cases 11 to 13 share one handler, ikq. Names missing from the table take
                        // ikr instead, both here in default and in the else branch.
                        ikq();
                        break;
                    default:
                        ikr();
                        break;
                }
            }
            else
            {
                ikr();
            }
        }
    }

    /// <summary>
    /// Builds a new SeriesData2 on every call and fills it from the children of the current
    /// element. If there are no children, the object comes back exactly as constructed. The lookup
    /// table CharCodeMap52 is separate from the one ReadChartSpace uses and is filled lazily in the
    /// same way.
    /// </summary>
    private SeriesData2 ReadChartElement()
    {
        int key = 10;
        SeriesData2 trendLineStyle = new SeriesData2();
        while (ikn.TryMoveToAttribute("http://schemas.zaj.com/oqb/2007/x"))
        {
            string localName = ikn.LocalName();
            int attrValue;
            if ((localName != null) && GlyphNameMaps.CharCodeMap52 == null)
            {
                Dictionary<string, int> dictionary =
                    new Dictionary<string, int>(13)
                        {
                            { "http://schemas.zaj.com/oqb/2007/x", 0},
                            { "http://schemas.zaj.com/oqb/2007/x", 1},
                            { "http://schemas.zaj.com/oqb/2007/x", 2},
                            { "http://schemas.zaj.com/oqb/2007/x", 3},
                            { "http://schemas.zaj.com/oqb/2007/x", 4},
                            { "http://schemas.zaj.com/oqb/2007/x", 5},
                            { "http://schemas.zaj.com/oqb/2007/x", 6},
                            { "http://schemas.zaj.com/oqb/2007/x", 7},
                            { "http://schemas.zaj.com/oqb/2007/x", 8},
                            { "http://schemas.zaj.com/oqb/2007/x", 9},
                            { "http://schemas.zaj.com/oqb/2007/x", 10},
                            { "http://schemas.zaj.com/oqb/2007/x", 11},
                            { "http://schemas.zaj.com/oqb/2007/x", 12}
                        };
                GlyphNameMaps.CharCodeMap52 = dictionary;
            }

            if ((localName != null) && GlyphNameMaps.CharCodeMap52.TryGetValue(localName, out attrValue))
            {
                // Several cases call the same setter name (uva, uvc or uuy) with values of
                // different types: bool, parsed enum, AxisModel results, and the AxisCollection
                // from ReadPlotArea. The compile-time type of each argument decides which overload
                // runs.
                switch (attrValue)
                {
                    case 0:
                        trendLineStyle.uuy(ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 1:
                        trendLineStyle.uuy(GetAxisModel().ori(ikn));
                        break;
                    case 2:
                        // The attribute text defaults to an empty string when it is absent, and
                        // ChartEnumParser.zjd turns whatever text it gets into the stored value.
                        trendLineStyle.uva(ChartEnumParser.zjd(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 3:
                        trendLineStyle.uvc(GetAxisModel().ori(ikn));
                        break;
                    case 4:
                        trendLineStyle.uva(GetAxisModel().ora(ikn));
                        break;
                    case 5:
                        trendLineStyle.uva(GetAxisModel().orc(ikn));
                        break;
                    case 6:
                        // Case 6 descends a level. ReadPlotArea consumes that subtree and returns
                        // a complete AxisCollection before this loop moves to the next sibling.
                        trendLineStyle.uva(ReadPlotArea());
                        break;
                    case 7:
                        trendLineStyle.uva(ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 8:
                        trendLineStyle.uvc(ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 9:
                        trendLineStyle.uva(GetAxisModel().ori(ikn));
                        break;
                    case 10:
                        // Only this case uses the long-named setter. Its argument is produced by
                        // AxisModel.orj.
                        trendLineStyle.__n4b227777d4dd1fc61c6f884f(GetAxisModel().orj(ikn));
                        break;
                    case 11:
                        trendLineStyle.uva(GetAxisModel().oqy(ikn));
                        break;
                    case 12:
                        ikq();
                        break;
                    default:
                        ikr();
                        break;
                }
            }
            else
            {
                ikr();
            }
        }

        return trendLineStyle;
    }

    /// <summary>
    /// Collects the charts, axes and other parts of one plot area into a new AxisCollection. The
    /// loop bound and every key of the lookup table come from PdfNamedAction.b with the same key
    /// value.
    /// </summary>
    private AxisCollection ReadPlotArea()
    {
        int key = 19;
        AxisCollection plotArea = new AxisCollection();
        while (ikn.TryMoveToAttribute(PdfNamedAction.b("", key)))
        {
            string localName = ikn.LocalName();
            int itemType;
            if ((localName != null) && GlyphNameMaps.CharCodeMap53 == null)
            {
                Dictionary<string, int> dictionary =
                    new Dictionary<string, int>(24)
                        {
                            { PdfNamedAction.b("", key), 0},
                            { PdfNamedAction.b("", key), 1},
                            { PdfNamedAction.b("", key), 2},
                            { PdfNamedAction.b("", key), 3},
                            { PdfNamedAction.b("", key), 4},
                            { PdfNamedAction.b("", key), 5},
                            { PdfNamedAction.b("", key), 6},
                            { PdfNamedAction.b("", key), 7},
                            { PdfNamedAction.b("", key), 8},
                            { PdfNamedAction.b("", key), 9},
                            { PdfNamedAction.b("", key), 10},
                            { PdfNamedAction.b("", key), 11},
                            { PdfNamedAction.b("", key), 12},
                            { PdfNamedAction.b("", key), 13},
                            { PdfNamedAction.b("", key), 14},
                            { PdfNamedAction.b("", key), 15},
                            { PdfNamedAction.b("", key), 16},
                            { PdfNamedAction.b("", key), 17},
                            { PdfNamedAction.b("", key), 18},
                            { PdfNamedAction.b("", key), 19},
                            { PdfNamedAction.b("", key), 20},
                            { PdfNamedAction.b("", key), 21},
                            { PdfNamedAction.b("", key), 22},
                            { PdfNamedAction.b("", key), 23}
                        };
                GlyphNameMaps.CharCodeMap53 = dictionary;
            }

            if ((localName != null) && GlyphNameMaps.CharCodeMap53.TryGetValue(localName, out itemType))
            {
                // Sixteen table entries (0 to 15) all lead to ReadChart, and each call adds one
                // new ChartBase. ReadChart works out the chart kind itself through ParseChartType.
                // That method throws ArgumentException for a name its own table lacks, and nothing
                // here catches it.
                switch (itemType)
                {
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
                        plotArea.AddSeries(ReadChart());
                        break;
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                        // Four entries (16 to 19) share one path. The serializer reads the axis
                        // element at the cursor and the result is registered on the collection, so
                        // every axis kind ends up in the same place.
                        plotArea.RegisterAxis(GetAxisSerializer().WriteAxis(ikn));
                        break;
                    case 20:
                        plotArea.SetTheme(GetAxisModel().orm(ikn));
                        break;
                    case 21:
                        plotArea.SetPalette(GetAxisModel().orh(ikn));
                        break;
                    case 22:
                        // The grid object already held by the collection is passed to the
                        // AxisModel to fill in place, rather than being replaced.
                        GetAxisModel().oqz(ikn, plotArea.GetGrid());
                        break;
                    case 23:
                        ikq();
                        break;
                    default:
                        ikr();
                        break;
                }
            }
            else
            {
                ikr();
            }
        }

        return plotArea;
    }

    /// <summary>
    /// Reads the chart.
    /// </summary>
    /// <returns></returns>
    private ChartBase ReadChart()
    {
        // Builds one chart of the kind named by the current element, then reads its settings and
        // series from the children.
        int key = 4;
        // The element name is captured before the loop moves the cursor. It is used twice: to
        // choose the chart kind and as the bound for the child loop.
        string chartName = ikn.LocalName();
        DmlChartType kind = ParseChartType(chartName);
        // ParseChartType throws ArgumentException for an unknown name before the factory is
        // called, so an unrecognised chart element ends the read of the whole part with an
        // exception.
        ChartBase series = ChartFactory.CreateChart(kind);
        DataPoint dataLblsCollection;
        // Inside the loop, LocalName now returns the child's name, which is why it is read again
        // on each pass instead of reusing chartName.
        while (ikn.TryMoveToAttribute(chartName))
        {
            string dmlChartType = ikn.LocalName();
            int chartType;
            if ((dmlChartType != null) && GlyphNameMaps.CharCodeMap54 == null)
            {
                Dictionary<string, int> dictionary =
                    new Dictionary<string, int>(32)
                        {
                            { PdfNamedAction.b("", key), 0},
                            { PdfNamedAction.b("", key), 1},
                            { PdfNamedAction.b("", key), 2},
                            { PdfNamedAction.b("", key), 3},
                            { PdfNamedAction.b("", key), 4},
                            { PdfNamedAction.b("", key), 5},
                            { PdfNamedAction.b("", key), 6},
                            { PdfNamedAction.b("", key), 7},
                            { PdfNamedAction.b("", key), 8},
                            { PdfNamedAction.b("", key), 9},
                            { PdfNamedAction.b("", key), 10},
                            { PdfNamedAction.b("", key), 11},
                            { PdfNamedAction.b("", key), 12},
                            { PdfNamedAction.b("", key), 13},
                            { PdfNamedAction.b("", key), 14},
                            { PdfNamedAction.b("", key), 15},
                            { PdfNamedAction.b("", key), 16},
                            { PdfNamedAction.b("", key), 17},
                            { PdfNamedAction.b("", key), 18},
                            { PdfNamedAction.b("", key), 19},
                            { PdfNamedAction.b("", key), 20},
                            { PdfNamedAction.b("", key), 21},
                            { PdfNamedAction.b("", key), 22},
                            { PdfNamedAction.b("", key), 23},
                            { PdfNamedAction.b("", key), 24},
                            { PdfNamedAction.b("", key), 25},
                            { PdfNamedAction.b("", key), 26},
                            { PdfNamedAction.b("", key), 27},
                            { PdfNamedAction.b("", key), 28},
                            { PdfNamedAction.b("", key), 29},
                            { PdfNamedAction.b("", key), 30},
                            { PdfNamedAction.b("", key), 31}
                        };
                GlyphNameMaps.CharCodeMap54 = dictionary;
            }

            if ((dmlChartType != null) && GlyphNameMaps.CharCodeMap54.TryGetValue(dmlChartType, out chartType))
            {
                switch (chartType)
                {
                    case 0:
                        // Assigns one axis id per occurrence, with 0 as the default when the
                        // attribute is absent. A chart with two axis id children makes two calls.
                        series.AssignAxisId(ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 0));
                        break;
                    case 1:
                        series.GetAttributes().SetValue(DmlChartAttrs.DLbls, GetAxisModel().oqz(ikn));
                        break;
                    case 2:
                        // The visibility flag is set to true before the line settings are read.
                        // The settings are written into the object already stored under DropLines,
                        // and the cast requires that stored value to be an ActionElement.
                        series.GetAttributes().SetValue(DmlChartAttrs.IsDropLinesVisible, true);
                        GetAxisModel().oqy(ikn, (ActionElement)series.GetAttributes().GetValue(DmlChartAttrs.DropLines));
                        break;
                    case 3:
                        // A series whose value count is zero is read but not added. For example, a
                        // series element with no values leaves the chart's series unchanged.
                        dataLblsCollection = GetPlotAreaReader().uyd(ikn);
                        if (dataLblsCollection.GetValueCount() > 0)
                            series.AddSeries(dataLblsCollection);
                        break;
                    case 4:
                        series.GetAttributes().SetValue(DmlChartAttrs.VaryColors,
                                         ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 5:
                        series.GetAttributes().SetValue(DmlChartAttrs.Grouping,
                                         ChartEnumParser.ziy(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 6:
                        // Integer settings fall back to fixed defaults when the attribute is
                        // missing. A child with no value gives a GapDepth of 150, and GapWidth
                        // below works the same way.
                        series.GetAttributes().SetValue(DmlChartAttrs.GapDepth,
                                         ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 150));
                        break;
                    case 7:
                        series.GetAttributes().SetValue(DmlChartAttrs.BarDir,
                                         ChartEnumParser.zix(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 8:
                        series.GetAttributes().SetValue(DmlChartAttrs.GapWidth,
                                         ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 150));
                        break;
                    case 9:
                        series.GetAttributes().SetValue(DmlChartAttrs.Shape,
                                ChartEnumParser.zjs(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 10:
                        series.GetAttributes().SetValue(DmlChartAttrs.Overlap,
                                         ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 0));
                        break;
                    case 11:
                        // As with the drop lines case, no visibility flag is set here. The object
                        // stored under SerLines is only filled in place.
                        GetAxisModel().oqy(ikn, (ActionElement)series.GetAttributes().GetValue(DmlChartAttrs.SerLines));
                        break;
                    case 12:
                        series.GetAttributes().SetValue(DmlChartAttrs.Bubble3D,
                                         ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 13:
                        series.GetAttributes().SetValue(DmlChartAttrs.BubbleScale,
                                         ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 0));
                        break;
                    case 14:
                        series.GetAttributes().SetValue(DmlChartAttrs.ShowNegBubbles,
                                         ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 15:
                        series.GetAttributes().SetValue(DmlChartAttrs.SizeRepresents,
                                         ChartEnumParser.zjt(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 16:
                        series.GetAttributes().SetValue(DmlChartAttrs.FirstSliceAng,
                                         ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 0));
                        break;
                    case 17:
                        // When the attribute is absent, the hole size is stored as 10.
                        series.GetAttributes().SetValue(DmlChartAttrs.HoleSize,
                                         ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 10));
                        break;
                    case 18:
                        series.GetAttributes().SetValue(DmlChartAttrs.IsHiLowLinesVisible, true);
                        // This follows the same order as drop lines: the flag is set true first,
                        // then the stored HiLowLines object is filled.
                        GetAxisModel().oqy(ikn, (ActionElement)series.GetAttributes().GetValue(DmlChartAttrs.HiLowLines));
                        break;
                    case 19:
                        series.GetAttributes().SetValue(DmlChartAttrs.ShowMarker,
                                         ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 20:
                        series.GetAttributes().SetValue(DmlChartAttrs.Smooth,
                                         ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 21:
                        // The object stored under UpDownBars is cast to UpDownBarsData and filled
                        // in place. No flag is set for it.
                        GetAxisModel().oqy(ikn, (UpDownBarsData)series.GetAttributes().GetValue(DmlChartAttrs.UpDownBars));
                        break;
                    case 22:
                        series.GetAttributes().SetValue(DmlChartAttrs.CustSplit,
                                         GetAxisModel().orf(ikn));
                        break;
                    case 23:
                        series.GetAttributes().SetValue(DmlChartAttrs.OfPieType,
                                         ChartEnumParser.zjm(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 24:
                        // A missing attribute gives a second pie size of 75. The split position in
                        // the next case is read as a double that defaults to 0.
                        series.GetAttributes().SetValue(DmlChartAttrs.SecondPieSize,
                                         ikn.GetAttributeInt(PdfNamedAction.b("oqb", key), 75));
                        break;
                    case 25:
                        series.GetAttributes().SetValue(DmlChartAttrs.SplitPos,
                                         ikn.GetAttributeDouble(PdfNamedAction.b("oqb", key), 0d));
                        break;
                    case 26:
                        series.GetAttributes().SetValue(DmlChartAttrs.SplitType,
                                         ChartEnumParser.zju(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 27:
                        series.GetAttributes().SetValue(DmlChartAttrs.RadarStyle,
                                         ChartEnumParser.zjq(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 28:
                        series.GetAttributes().SetValue(DmlChartAttrs.ScatterStyle,
                                         ChartEnumParser.zjr(ikn.GetAttribute(PdfNamedAction.b("oqb", key), "")));
                        break;
                    case 29:
                        series.GetAttributes().SetValue(DmlChartAttrs.BandFmts,
                                         GetAxisModel().org(ikn));
                        break;
                    case 30:
                        series.GetAttributes().SetValue(DmlChartAttrs.Wireframe,
                                         ikn.GetAttributeBool(PdfNamedAction.b("oqb", key), true));
                        break;
                    case 31:
                        ikq();
                        break;
                    default:
                        ikr();
                        break;
                }
            }
            else
            {
                ikr();
            }
        }

        // Runs once after every child has been read, so it sees all the series added by the
        // data-point case.
        series.ComputeStackedTotals();
        return series;
    }

    /// <summary>
    /// Parses the specified type.
    /// </summary>
    /// <param name="name">The type.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ParseChartType(string name)
    {
        int key = 15;
        int kind;

        // Builds the name table only on the first non-null call and keeps it in a static field. A
        // null name skips both the build and the lookup and falls through to the throw.
        if ((name != null) && GlyphNameMaps.CharCodeMap55 == null)
        {
            Dictionary<string, int> dictionary =
                new Dictionary<string, int>(16)
                    {
                        { PdfNamedAction.b("", key), 0},
                        { PdfNamedAction.b("", key), 1},
                        { PdfNamedAction.b("", key), 2},
                        { PdfNamedAction.b("", key), 3},
                        { PdfNamedAction.b("", key), 4},
                        { PdfNamedAction.b("", key), 5},
                        { PdfNamedAction.b("", key), 6},
                        { PdfNamedAction.b("", key), 7},
                        { PdfNamedAction.b("", key), 8},
                        { PdfNamedAction.b("", key), 9},
                        { PdfNamedAction.b("", key), 10},
                        { PdfNamedAction.b("", key), 11},
                        { PdfNamedAction.b("", key), 12},
                        { PdfNamedAction.b("", key), 13},
                        { PdfNamedAction.b("", key), 14},
                        { PdfNamedAction.b("", key), 15}
                    };
            GlyphNameMaps.CharCodeMap55 = dictionary;
        }

        if ((name != null) && GlyphNameMaps.CharCodeMap55.TryGetValue(name, out kind))
        {
            // Maps each of the sixteen table values to one DmlChartType. Every value the table can
            // hold has its own return.
            switch (kind)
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

        // Reached for a null name or one not in the table. For a null name the concatenation gives
        // the message "Value '' is not valid.". No method shown here catches the exception, so it
        // passes up through ReadChart, ReadPlotArea and the levels above it to whoever called
        // ReadChartPart.
        throw new ArgumentException("Value '" + name + "' is not valid.");
    }
}
