/*
 * Builds an in-memory chart model from chart XML. ReadChart checks the current element, takes a
 * part name from its attributes, fetches that part's XmlDocument through nkk().Header() and parses
 * it on a fresh XmlElementReader. Parsing descends ReadChartSpace, ReadBarSeries, ReadChartGroup
 * and ReadChartModel, each a loop that maps a child's local name to an integer code through a
 * static Dictionary in ActionCodeTable and switches on it. Those dictionaries are built on first
 * use and then shared by every instance. Four helper objects are created from nkk() on first use
 * and reused for the life of the serializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Holds no state besides four helper caches; all cursor movement goes through nkj and the
/// unqualified nkk, nkl, nkm and nkn calls.
/// </summary>
internal class ChartXmlSerializer : ActionBase2
{
    /// <summary>
    /// These caches stay null until their property is first read, so code should go through the
    /// properties rather than the fields to get the lazy creation.
    /// </summary>
    private SeriesWriter seriesWriter;
    private ExtensionWriter extensionWriter;
    private DmlChartReader chartReader;
    private ActionBuilder2 actionBuilder;

    /// <summary>
    /// Only forwards source to ActionBase2; no helper is created here.
    /// </summary>
    public ChartXmlSerializer(IElementSource source) : base(source)
    {
    }

    /// <summary>
    /// Creates the DmlChartReader from nkk() on first access and returns that same instance
    /// afterwards; every parse level below uses it.
    /// </summary>
    private DmlChartReader ChartReader
    {
        get
        {
            if (chartReader == null)
                chartReader = new DmlChartReader(nkk());
            return chartReader;
        }
    }

    /// <summary>
    /// Only ReadChartModel's code 3 branch reads this property, so a chart without such elements
    /// never creates the builder.
    /// </summary>
    private ActionBuilder2 ActionBuilder
    {
        get
        {
            if (actionBuilder == null)
                actionBuilder = new ActionBuilder2(nkk());
            return actionBuilder;
        }
    }

    /// <summary>
    /// Only reached from ReadChartGroup codes 16 to 19.
    /// </summary>
    private SeriesWriter SeriesWriter
    {
        get
        {
            if (seriesWriter == null)
                seriesWriter = new SeriesWriter(nkk());
            return seriesWriter;
        }
    }

    /// <summary>
    /// Only reached from ReadChartSpace code 10.
    /// </summary>
    private ExtensionWriter ExtensionWriter
    {
        get
        {
            if (extensionWriter == null)
                extensionWriter = new ExtensionWriter(nkk());
            return extensionWriter;
        }
    }

    /// <summary>
    /// Returns null when the current element's local name differs from the expected one, when no
    /// usable part name is found among its attributes, or when nkk().Header() yields no document
    /// for that name; otherwise returns a new ChartPart named after the attribute and filled by
    /// WriteChart.
    /// </summary>
    internal ChartPart ReadChart(XmlElementReader reader)
    {
        // key is passed with every name lookup in this method; each parse method below uses its
        // own key value.
        int key = 2;
        if (reader.LocalName() != PdfNamedAction.b("", key))
            return null;

        // Each matching attribute overwrites this, so if several match, the last one seen is kept.
        string partName = null;
        while (reader.MoveToFirstAttribute())
        {
            string attributeName = reader.LocalName();
            if (attributeName != null && attributeName == PdfNamedAction.b("", key))
                partName = reader.Value();
        }

        // A part name rejected by CommonHelpers.IsNotEmpty ends the read before any document
        // lookup.
        if (!CommonHelpers.IsNotEmpty(partName))
            return null;

        // The document is looked up by the part name just read; a null result returns null before
        // any ChartPart is allocated.
        XmlDocument document = nkk().Header().__n4e07408562bedb8b60ce05c1(partName);
        if (document == null)
            return null;

        // The part is created before parsing so WriteChart can fill it in place; it carries the
        // attribute value as its name.
        ChartPart part = new ChartPart(partName);
        // The fetched XmlDocument is turned back into text and wrapped in a new XmlElementReader
        // with a null Hashtable, so the chart is parsed on a separate reader and the caller's
        // reader is not advanced by the chart contents.
        XmlElementReader partReader = new XmlElementReader(XmlHelper.XmlToString(document), (Hashtable)null);
        this.WriteChart(partReader, part);
        return part;
    }

    /// <summary>
    /// Fills part in place and returns nothing. nkl(reader) must run before ReadChartSpace, since
    /// that method and every method below it read only through nkj.
    /// </summary>
    internal void WriteChart(XmlElementReader reader, ChartPart part)
    {
        nkl(reader);
        this.ReadChartSpace(part);
    }

    private void ReadChartSpace(ChartPart part)
    {
        int key = 1;
        // Runs as long as MoveToNamedElement returns true for the name built from key; each pass
        // handles one child, whose local name is read next.
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", key)))
        {
            string name = nkj.LocalName();
            int code;
            if (name != null)
            {
                // Built on the first call by any instance and kept in the static
                // ActionCodeTable.apif; the capacity 14 matches the 14 codes, 0 to 13, that the
                // switch handles.
                if (ActionCodeTable.apif == null)
                {
                    // The number added with each name is the switch case that name reaches, so
                    // inserting or removing an entry means renumbering every later case in the
                    // switch.
                    Dictionary<string, int> table = new Dictionary<string, int>(14);
                    table.Add(PdfNamedAction.b("", key), 0);
                    table.Add(PdfNamedAction.b("", key), 1);
                    table.Add(PdfNamedAction.b("", key), 2);
                    table.Add(PdfNamedAction.b("", key), 3);
                    table.Add(PdfNamedAction.b("", key), 4);
                    table.Add(PdfNamedAction.b("", key), 5);
                    table.Add(PdfNamedAction.b("", key), 6);
                    table.Add(PdfNamedAction.b("", key), 7);
                    table.Add(PdfNamedAction.b("", key), 8);
                    table.Add(PdfNamedAction.b("", key), 9);
                    table.Add(PdfNamedAction.b("", key), 10);
                    table.Add(PdfNamedAction.b("", key), 11);
                    table.Add(PdfNamedAction.b("", key), 12);
                    table.Add(PdfNamedAction.b("", key), 13);
                    ActionCodeTable.apif = table;
                }
                // Each continue inside the switch jumps to the next loop pass and skips nkn(), so
                // nkn() only runs for a null name or a name not found in the table.
                if (ActionCodeTable.apif.TryGetValue(name, out code))
                {
                    switch (code)
                    {
                        case 0:
                            // ReadBarSeries consumes the nested children itself and returns a
                            // finished BarSeries, which goes to the ngw overload taking that type.
                            part.ngw(ReadBarSeries());
                            continue;
                        case 1:
                            // true is passed as the default here and in every GetAttributeBool
                            // call in this class.
                            part.ngy(nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 2:
                            // "" is passed as the default here and in every GetAttribute call in
                            // this class.
                            part.ngx(nkj.GetAttribute(PdfNamedAction.b("", key), ""));
                            continue;
                        case 3:
                            // ngw is overloaded: this call takes a string, while codes 0, 4, 5, 6
                            // and 8 pass a BarSeries, the ReadTitle and ReadCategoryAxis results,
                            // a bool and an int.
                            part.ngw(nkj.GetAttribute(PdfNamedAction.b("", key), ""));
                            continue;
                        case 4:
                            part.ngw(ChartReader.ReadTitle(nkj));
                            continue;
                        case 5:
                            part.ngw(ChartReader.ReadCategoryAxis(nkj));
                            continue;
                        case 6:
                            part.ngw(nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 7:
                            // The return value is not used; ReadPointFormat writes into the object
                            // that part.nhe() returns.
                            ChartReader.ReadPointFormat(nkj, part.nhe());
                            continue;
                        case 8:
                            part.ngw(nkj.GetAttributeInt(PdfNamedAction.b("", key), 0));
                            continue;
                        case 9:
                            // Same in-place pattern, writing into part.nhg().
                            ChartReader.ReadBodyProperties(nkj, part.nhg());
                            continue;
                        case 10:
                            // The attribute is stored on part before afck runs, so afck receives
                            // part with that value already set, together with part.nhh().
                            part.ngy(nkj.GetAttribute(PdfNamedAction.b("", key), ""));
                            ExtensionWriter.afck(part, part.nhh());
                            continue;
                        case 11:
                        // Codes 11, 12 and 13 share one branch that calls nkm(); unlike unknown
                        // names, these never reach nkn().
                        case 12:
                        case 13:
                            nkm();
                            continue;
                    }
                }
            }
            // Reached only for a null local name or a name missing from apif.
            nkn();
        }
    }

    /// <summary>
    /// Reads one series element's children into a new BarSeries and returns it even if no child
    /// matched, so the caller always gets a non-null object.
    /// </summary>
    private BarSeries ReadBarSeries()
    {
        int key = 6;
        BarSeries series = new BarSeries();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", key)))
        {
            string name = nkj.LocalName();
            int code;
            if (name != null)
            {
                // Thirteen entries, codes 0 to 12, held in the static apig and shared by all
                // instances like apif.
                if (ActionCodeTable.apig == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(13);
                    table.Add(PdfNamedAction.b("", key), 0);
                    table.Add(PdfNamedAction.b("", key), 1);
                    table.Add(PdfNamedAction.b("", key), 2);
                    table.Add(PdfNamedAction.b("", key), 3);
                    table.Add(PdfNamedAction.b("", key), 4);
                    table.Add(PdfNamedAction.b("", key), 5);
                    table.Add(PdfNamedAction.b("", key), 6);
                    table.Add(PdfNamedAction.b("", key), 7);
                    table.Add(PdfNamedAction.b("", key), 8);
                    table.Add(PdfNamedAction.b("", key), 9);
                    table.Add(PdfNamedAction.b("", key), 10);
                    table.Add(PdfNamedAction.b("", key), 11);
                    table.Add(PdfNamedAction.b("", key), 12);
                    ActionCodeTable.apig = table;
                }
                if (ActionCodeTable.apig.TryGetValue(name, out code))
                {
                    switch (code)
                    {
                        case 0:
                            series.adog(nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 1:
                            // The ReadCategoryReference result goes to adog here, to adok for code
                            // 3 and to adoi for code 9, so one reader method feeds three different
                            // setters depending on the element.
                            series.adog(ChartReader.ReadCategoryReference(nkj));
                            continue;
                        case 2:
                            // The attribute string passes through ChartValueConverter.airp first,
                            // and airp's return type picks which adoi overload receives it.
                            series.adoi(ChartValueConverter.airp(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 3:
                            series.adok(ChartReader.ReadCategoryReference(nkj));
                            continue;
                        case 4:
                            series.adoi(ChartReader.ReadChartElement(nkj));
                            continue;
                        case 5:
                            series.adoi(ChartReader.ReadDataPoint(nkj));
                            continue;
                        case 6:
                            // Nests a full ReadChartGroup call; that loop runs to its end and
                            // returns before this series loop moves on to its next child.
                            series.adoi(ReadChartGroup());
                            continue;
                        case 7:
                            series.adoi(nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 8:
                            series.adok(nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 9:
                            series.adoi(ChartReader.ReadCategoryReference(nkj));
                            continue;
                        case 10:
                            // Only the ReadFormula result goes to this member; every other value
                            // uses adog, adoi or adok.
                            series.__n4b227777d4dd1fc61c6f884f(ChartReader.ReadFormula(nkj));
                            continue;
                        case 11:
                            series.adoi(ChartReader.ReadMarkerProperties(nkj));
                            continue;
                        case 12:
                            // nkm() is called and nkn() is skipped, as for the grouped codes in
                            // ReadChartSpace.
                            nkm();
                            continue;
                    }
                }
            }
            // Reached only for a null local name or a name missing from apig.
            nkn();
        }
        return series;
    }

    /// <summary>
    /// Collects chart models and other group-level items into a new ChartGroup, returned even when
    /// no child matched.
    /// </summary>
    private ChartGroup ReadChartGroup()
    {
        int key = 7;
        ChartGroup group = new ChartGroup();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", key)))
        {
            string name = nkj.LocalName();
            int code;
            if (name != null)
            {
                if (ActionCodeTable.apih == null)
                {
                    // Twenty-four entries, codes 0 to 23, in the static apih.
                    Dictionary<string, int> table = new Dictionary<string, int>(24);
                    table.Add(PdfNamedAction.b("", key), 0);
                    table.Add(PdfNamedAction.b("", key), 1);
                    table.Add(PdfNamedAction.b("", key), 2);
                    table.Add(PdfNamedAction.b("", key), 3);
                    table.Add(PdfNamedAction.b("", key), 4);
                    table.Add(PdfNamedAction.b("", key), 5);
                    table.Add(PdfNamedAction.b("", key), 6);
                    table.Add(PdfNamedAction.b("", key), 7);
                    table.Add(PdfNamedAction.b("", key), 8);
                    table.Add(PdfNamedAction.b("", key), 9);
                    table.Add(PdfNamedAction.b("", key), 10);
                    table.Add(PdfNamedAction.b("", key), 11);
                    table.Add(PdfNamedAction.b("", key), 12);
                    table.Add(PdfNamedAction.b("", key), 13);
                    table.Add(PdfNamedAction.b("", key), 14);
                    table.Add(PdfNamedAction.b("", key), 15);
                    table.Add(PdfNamedAction.b("", key), 16);
                    table.Add(PdfNamedAction.b("", key), 17);
                    table.Add(PdfNamedAction.b("", key), 18);
                    table.Add(PdfNamedAction.b("", key), 19);
                    table.Add(PdfNamedAction.b("", key), 20);
                    table.Add(PdfNamedAction.b("", key), 21);
                    table.Add(PdfNamedAction.b("", key), 22);
                    table.Add(PdfNamedAction.b("", key), 23);
                    ActionCodeTable.apih = table;
                }
                if (ActionCodeTable.apih.TryGetValue(name, out code))
                {
                    switch (code)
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
                            // All sixteen codes, 0 to 15, go to ReadChartModel, which reads
                            // nkj.LocalName() again and passes it to ParseChartType; a name
                            // present in apih but absent from apij would make ParseChartType throw
                            // ArgumentException out of the whole parse.
                            group.alkl(this.ReadChartModel());
                            continue;
                        case 16:
                        case 17:
                        case 18:
                        case 19:
                            // Codes 16 to 19 share SeriesWriter.smv, which receives only nkj and
                            // not the matched code.
                            group.alkj(SeriesWriter.smv(nkj));
                            continue;
                        case 20:
                            group.alkj(ChartReader.ReadExtensionList(nkj));
                            continue;
                        case 21:
                            group.alkj(ChartReader.ReadSeriesFill(nkj));
                            continue;
                        case 22:
                            // Writes into group.alkn() in place, like code 7 in ReadChartSpace.
                            ChartReader.ReadPointFormat(nkj, group.alkn());
                            continue;
                        case 23:
                            nkm();
                            continue;
                    }
                }
            }
            // Reached only for a null local name or a name missing from apih.
            nkn();
        }
        return group;
    }

    /// <summary>
    /// The element name at entry chooses the chart type and bounds the loop. The model is created
    /// by ChartModelFactory before any child is read, and ibd() runs after the loop on every path
    /// that does not throw.
    /// </summary>
    private ChartModel ReadChartModel()
    {
        int key = 0;
        // Captured before the loop moves the cursor, because it is needed both by ParseChartType
        // and as the MoveToNamedElement argument on every pass.
        string elementName = nkj.LocalName();
        // Throws ArgumentException for a null or unmatched name; nothing in this class catches it,
        // so the exception leaves ReadChart too.
        DmlChartType chartType = ParseChartType(elementName);
        ChartModel model = ChartModelFactory.CreateChartModel(chartType);
        // Unlike the other loops, this one is bounded by the element's own name instead of a name
        // built from key.
        while (nkj.MoveToNamedElement(elementName))
        {
            string name = nkj.LocalName();
            int code;
            if (name != null)
            {
                if (ActionCodeTable.apii == null)
                {
                    // Thirty-two entries, codes 0 to 31, in the static apii.
                    Dictionary<string, int> table = new Dictionary<string, int>(32);
                    table.Add(PdfNamedAction.b("", key), 0);
                    table.Add(PdfNamedAction.b("", key), 1);
                    table.Add(PdfNamedAction.b("", key), 2);
                    table.Add(PdfNamedAction.b("", key), 3);
                    table.Add(PdfNamedAction.b("", key), 4);
                    table.Add(PdfNamedAction.b("", key), 5);
                    table.Add(PdfNamedAction.b("", key), 6);
                    table.Add(PdfNamedAction.b("", key), 7);
                    table.Add(PdfNamedAction.b("", key), 8);
                    table.Add(PdfNamedAction.b("", key), 9);
                    table.Add(PdfNamedAction.b("", key), 10);
                    table.Add(PdfNamedAction.b("", key), 11);
                    table.Add(PdfNamedAction.b("", key), 12);
                    table.Add(PdfNamedAction.b("", key), 13);
                    table.Add(PdfNamedAction.b("", key), 14);
                    table.Add(PdfNamedAction.b("", key), 15);
                    table.Add(PdfNamedAction.b("", key), 16);
                    table.Add(PdfNamedAction.b("", key), 17);
                    table.Add(PdfNamedAction.b("", key), 18);
                    table.Add(PdfNamedAction.b("", key), 19);
                    table.Add(PdfNamedAction.b("", key), 20);
                    table.Add(PdfNamedAction.b("", key), 21);
                    table.Add(PdfNamedAction.b("", key), 22);
                    table.Add(PdfNamedAction.b("", key), 23);
                    table.Add(PdfNamedAction.b("", key), 24);
                    table.Add(PdfNamedAction.b("", key), 25);
                    table.Add(PdfNamedAction.b("", key), 26);
                    table.Add(PdfNamedAction.b("", key), 27);
                    table.Add(PdfNamedAction.b("", key), 28);
                    table.Add(PdfNamedAction.b("", key), 29);
                    table.Add(PdfNamedAction.b("", key), 30);
                    table.Add(PdfNamedAction.b("", key), 31);
                    ActionCodeTable.apii = table;
                }
                if (ActionCodeTable.apii.TryGetValue(name, out code))
                {
                    switch (code)
                    {
                        case 0:
                            model.ibc(nkj.GetAttributeInt(PdfNamedAction.b("", key), 0));
                            continue;
                        case 1:
                            // Settings go through iay().aisx with a DmlChartAttrs key and a value;
                            // the one-argument form used for DropLines, SerLines, HiLowLines and
                            // UpDownBars returns a stored object that is then filled in place.
                            model.iay().aisx(DmlChartAttrs.DLbls, ChartReader.ReadChartShape(nkj));
                            continue;
                        case 2:
                            // The visibility flag is set to true as soon as the element appears,
                            // before its properties are read into the object stored under
                            // DropLines; that object must be a GdiObjectPair, or the cast throws
                            // InvalidCastException.
                            model.iay().aisx(DmlChartAttrs.IsDropLinesVisible, true);
                            ChartReader.ReadSeriesProperties(nkj, (GdiObjectPair)model.iay().aisx(DmlChartAttrs.DropLines));
                            continue;
                        case 3:
                            // The series is read in full either way, but it is added only when
                            // aljt() is above zero; a result of 0 drops it.
                            ChartSeries series = ActionBuilder.ConvertAction(nkj);
                            if (series.aljt() > 0)
                                model.__n5feceb66ffc86f38d952786c(series);
                            continue;
                        case 4:
                            model.iay().aisx(DmlChartAttrs.VaryColors, nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 5:
                            // Enumerated settings arrive as strings and each passes through its
                            // own ChartValueConverter method: airk for Grouping, airj for BarDir,
                            // aise for Shape, aisf for SizeRepresents, airy for OfPieType, aisg
                            // for SplitType, aisc for RadarStyle and aisd for ScatterStyle.
                            model.iay().aisx(DmlChartAttrs.Grouping, ChartValueConverter.airk(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 6:
                            // 150 is passed as the default for GapDepth, and again for GapWidth;
                            // Overlap uses 0.
                            model.iay().aisx(DmlChartAttrs.GapDepth, nkj.GetAttributeInt(PdfNamedAction.b("", key), 150));
                            continue;
                        case 7:
                            model.iay().aisx(DmlChartAttrs.BarDir, ChartValueConverter.airj(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 8:
                            model.iay().aisx(DmlChartAttrs.GapWidth, nkj.GetAttributeInt(PdfNamedAction.b("", key), 150));
                            continue;
                        case 9:
                            model.iay().aisx(DmlChartAttrs.Shape, ChartValueConverter.aise(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 10:
                            model.iay().aisx(DmlChartAttrs.Overlap, nkj.GetAttributeInt(PdfNamedAction.b("", key), 0));
                            continue;
                        case 11:
                            // Read like DropLines, but no visibility flag is set first.
                            ChartReader.ReadSeriesProperties(nkj, (GdiObjectPair)model.iay().aisx(DmlChartAttrs.SerLines));
                            continue;
                        case 12:
                            model.iay().aisx(DmlChartAttrs.Bubble3D, nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 13:
                            // The default passed here is 0.
                            model.iay().aisx(DmlChartAttrs.BubbleScale, nkj.GetAttributeInt(PdfNamedAction.b("", key), 0));
                            continue;
                        case 14:
                            model.iay().aisx(DmlChartAttrs.ShowNegBubbles, nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 15:
                            model.iay().aisx(DmlChartAttrs.SizeRepresents, ChartValueConverter.aisf(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 16:
                            // FirstSliceAng defaults to 0; HoleSize below defaults to 10.
                            model.iay().aisx(DmlChartAttrs.FirstSliceAng, nkj.GetAttributeInt(PdfNamedAction.b("", key), 0));
                            continue;
                        case 17:
                            model.iay().aisx(DmlChartAttrs.HoleSize, nkj.GetAttributeInt(PdfNamedAction.b("", key), 10));
                            continue;
                        case 18:
                            // Same two-step pattern as drop lines: the flag is set to true, then
                            // the HiLowLines object is filled and cast to GdiObjectPair.
                            model.iay().aisx(DmlChartAttrs.IsHiLowLinesVisible, true);
                            ChartReader.ReadSeriesProperties(nkj, (GdiObjectPair)model.iay().aisx(DmlChartAttrs.HiLowLines));
                            continue;
                        case 19:
                            model.iay().aisx(DmlChartAttrs.ShowMarker, nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 20:
                            model.iay().aisx(DmlChartAttrs.Smooth, nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 21:
                            // The UpDownBars object is cast to LayoutOptions, not GdiObjectPair,
                            // before ReadAxisOptions fills it.
                            ChartReader.ReadAxisOptions(nkj, (LayoutOptions)model.iay().aisx(DmlChartAttrs.UpDownBars));
                            continue;
                        case 22:
                            // Stores the list returned by ReadIndexList as the CustSplit value.
                            model.iay().aisx(DmlChartAttrs.CustSplit, ChartReader.ReadIndexList(nkj));
                            continue;
                        case 23:
                            model.iay().aisx(DmlChartAttrs.OfPieType, ChartValueConverter.airy(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 24:
                            // 75 is passed as the default size.
                            model.iay().aisx(DmlChartAttrs.SecondPieSize, nkj.GetAttributeInt(PdfNamedAction.b("", key), 75));
                            continue;
                        case 25:
                            // The only double attribute in this class, with 0d passed as the
                            // default.
                            model.iay().aisx(DmlChartAttrs.SplitPos, nkj.GetAttributeDouble(PdfNamedAction.b("", key), 0d));
                            continue;
                        case 26:
                            model.iay().aisx(DmlChartAttrs.SplitType, ChartValueConverter.aisg(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 27:
                            model.iay().aisx(DmlChartAttrs.RadarStyle, ChartValueConverter.aisc(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 28:
                            model.iay().aisx(DmlChartAttrs.ScatterStyle, ChartValueConverter.aisd(nkj.GetAttribute(PdfNamedAction.b("", key), "")));
                            continue;
                        case 29:
                            // BandFmts stores whatever ReadPlotArea returns.
                            model.iay().aisx(DmlChartAttrs.BandFmts, ChartReader.ReadPlotArea(nkj));
                            continue;
                        case 30:
                            model.iay().aisx(DmlChartAttrs.Wireframe, nkj.GetAttributeBool(PdfNamedAction.b("", key), true));
                            continue;
                        case 31:
                            // nkm() is called and nkn() is skipped.
                            nkm();
                            continue;
                    }
                }
            }
            // Reached only for a null local name or a name missing from apii.
            nkn();
        }
        // ibd() runs once, after every setting and series above has been applied to the model.
        model.ibd();
        return model;
    }

    /// <summary>
    /// Static lookup from an element local name to DmlChartType through the 16 entries of apij; a
    /// null or unmatched name skips the switch and reaches the throw at the end.
    /// </summary>
    private static DmlChartType ParseChartType(string elementName)
    {
        // The same key is used for the table names and for the exception message.
        int key = 13;
        if (elementName != null)
        {
            if (ActionCodeTable.apij == null)
            {
                // Sixteen entries, codes 0 to 15, each returning a different DmlChartType.
                Dictionary<string, int> table = new Dictionary<string, int>(16);
                table.Add(PdfNamedAction.b("", key), 0);
                table.Add(PdfNamedAction.b("", key), 1);
                table.Add(PdfNamedAction.b("", key), 2);
                table.Add(PdfNamedAction.b("", key), 3);
                table.Add(PdfNamedAction.b("", key), 4);
                table.Add(PdfNamedAction.b("", key), 5);
                table.Add(PdfNamedAction.b("", key), 6);
                table.Add(PdfNamedAction.b("", key), 7);
                table.Add(PdfNamedAction.b("", key), 8);
                table.Add(PdfNamedAction.b("", key), 9);
                table.Add(PdfNamedAction.b("", key), 10);
                table.Add(PdfNamedAction.b("", key), 11);
                table.Add(PdfNamedAction.b("", key), 12);
                table.Add(PdfNamedAction.b("", key), 13);
                table.Add(PdfNamedAction.b("", key), 14);
                table.Add(PdfNamedAction.b("", key), 15);
                ActionCodeTable.apij = table;
            }
            int code;
            if (ActionCodeTable.apij.TryGetValue(elementName, out code))
            {
                switch (code)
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
        // Reached for a null name or a name missing from apij.
        throw new ArgumentException(PdfNamedAction.b("", key));
    }
}
