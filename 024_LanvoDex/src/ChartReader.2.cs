/*
 * Reads a chart part into a ChartNode. ReadNode takes a path from the entries of the current
 * element, loads the XML document for that path, and passes a reader over that document to
 * WriteNode. ReadChartSpace, ReadChart, ReadPlotArea and ReadChartType then walk nested levels of
 * elements. Each loops over child names, turns each name into a case number through a dictionary
 * cached in a static ActionIndex field, and stores what it reads on the object it is building.
 * Helper objects are created lazily from ogh() and reused. After a plot area is read, it may get
 * default text, and bar chart axes get positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Below WriteNode, the reading methods take no reader argument. They pull every name and value
/// from the base class's ogf, and in two places from ogg(), so the read position is state shared by
/// all of them and by the helpers they pass it to.
/// </summary>
internal class ChartReader : ActionParserBase
{
    /// <summary>
    /// These four helpers stay null until their Get method first runs. From then on, the same
    /// instance serves every later element this reader handles.
    /// </summary>
    private AxisWriter axisWriter;
    private ShapeWriter shapeWriter;
    private ElementHelper elementHelper;
    private ActionStateLoader stateLoader;

    public ChartReader(ParseContext context) : base(context)
    {
    }

    /// <summary>
    /// Returns the cached ElementHelper, or builds it from ogh() on the first call. The state
    /// loader, axis writer and shape writer getters below follow the same create-once pattern, so
    /// each is built at most once per ChartReader.
    /// </summary>
    private ElementHelper GetElementHelper()
    {
        if(this.elementHelper != null)
        {
            return this.elementHelper;
        }
        this.elementHelper = new ElementHelper(this.ogh());
        return this.elementHelper;
    }

    private ActionStateLoader GetStateLoader()
    {
        if(this.stateLoader != null)
        {
            return this.stateLoader;
        }
        this.stateLoader = new ActionStateLoader(this.ogh());
        return this.stateLoader;
    }

    private AxisWriter GetAxisWriter()
    {
        if(this.axisWriter != null)
        {
            return this.axisWriter;
        }
        this.axisWriter = new AxisWriter(this.ogh());
        return this.axisWriter;
    }

    private ShapeWriter GetShapeWriter()
    {
        if(this.shapeWriter != null)
        {
            return this.shapeWriter;
        }
        this.shapeWriter = new ShapeWriter(this.ogh());
        return this.shapeWriter;
    }

    /// <summary>
    /// Returns null in three cases: the current element's name does not match the expected one,
    /// BitFlags.aawg rejects the path that was collected, or no XML document comes back for that
    /// path. In every other case it returns a new ChartNode filled from that document.
    /// </summary>
    internal ChartNode ReadNode(ElementReader reader)
    {
        if(reader.oan() != LanvoDex.Actions.PdfNamedAction.b("", 14))
        {
            return null;
        }
        String path = null;
        // Walks each entry the reader yields through oaw. If the matching name appears more than
        // once, the last value wins, because path is overwritten on every match.
        while(reader.oaw())
        {
            String name = reader.oan();
            if(name != null && name == LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                path = reader.oap();
            }
        }
        // Whether path is usable, including when no entry matched and it is still null, is decided
        // entirely by BitFlags.aawg.
        if(!BitFlags.aawg(path))
        {
            return null;
        }
        // The path goes to a lookup chain reached through ogh(). A null document ends the read
        // before any ChartNode exists, so the caller gets null rather than an empty node.
        XmlDocument document = this.ogh().__nef2d127de37b942baad06145().__n4b227777d4dd1fc61c6f884f(path);
        if(document == null)
        {
            return null;
        }
        // The node keeps the same path that located the document.
        ChartNode node = new ChartNode(path);
        // A fresh ElementReader over the loaded document takes over for the rest of the parse. The
        // caller's reader is not used after this point.
        ElementReader partReader = new ElementReader(NodeNameFormatter.uhp(document), (Hashtable)null);
        this.WriteNode(partReader, node);
        return node;
    }

    /// <summary>
    /// Can be called directly with a reader that is already positioned, which skips the path lookup
    /// that ReadNode does.
    /// </summary>
    internal void WriteNode(ElementReader reader, ChartNode node)
    {
        // ogi receives the reader before ReadChartSpace runs. ReadChartSpace has no reader
        // parameter, so this call is the only way the reader passed here can reach the parsing.
        this.ogi(reader);
        this.ReadChartSpace(node);
    }

    /// <summary>
    /// Reads the top-level children of the chart part into the node. For example, a name mapped to
    /// 0 builds the whole chart through ReadChart, and a name mapped to 11 goes to ReadChildValues.
    /// </summary>
    private void ReadChartSpace(ChartNode node)
    {
        while(this.ogf.oas(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            String name = this.ogf.oan();
            int index;
            // A null name must not reach TryGetValue, which throws ArgumentNullException for a
            // null key, so ogk is called instead.
            if(name == null)
            {
                this.ogk();
                continue;
            }
            // The name table is built on first use and kept in a static field, so every
            // ChartReader shares it from then on. Its initial capacity of 15 equals its entry
            // count.
            if(ActionIndex.atsq == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(15)
                {
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 19), 14 }
                };
                ActionIndex.atsq = table;
            }
            // Names missing from the table take the same ogk path as null names.
            if(!ActionIndex.atsq.TryGetValue(name, out index))
            {
                this.ogk();
                continue;
            }
            switch(index)
            {
                case 0:
                    // oco is overloaded. Here it gets the ChartAxisOwner from ReadChart, while
                    // cases 3, 4, 5, 6 and 8 pass it a string, helper results, a bool and an int.
                    node.oco(this.ReadChart());
                    break;
                case 1:
                    // The type of the second argument given to oao (bool, string, int or double
                    // across this file) selects which overload runs, and so what type of value
                    // comes back.
                    node.ocq(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
                    break;
                case 2:
                    node.ocs(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 19), ""));
                    break;
                case 3:
                    node.oco(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 19), ""));
                    break;
                case 4:
                    node.oco(this.GetElementHelper().ydt(this.ogf));
                    break;
                case 5:
                    node.oco(this.GetElementHelper().yeb(this.ogf));
                    break;
                case 6:
                    node.oco(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
                    break;
                case 7:
                    // Cases 7 and 9 do not assign a new value. They pass objects the node already
                    // holds, from ocx() and ocz(), to helper methods that fill them in place.
                    this.GetElementHelper().ydw(this.ogf, node.ocx());
                    break;
                case 8:
                    node.oco(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 19), 0));
                    break;
                case 9:
                    this.GetElementHelper().ydv(this.ogf, node.ocz());
                    break;
                case 10:
                    // ocq is assigned before aiif runs, so aiif is called with the node after that
                    // value is already stored, together with node.oda().
                    node.ocq(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 19), ""));
                    this.GetShapeWriter().aiif(node, node.oda());
                    break;
                case 11:
                    this.ReadChildValues(node);
                    break;
                case 12:
                // These three known names go to ogj, while unknown names go to ogk, so the two
                // groups are handled by different base methods.
                case 13:
                case 14:
                    this.ogj();
                    break;
                default:
                    this.ogk();
                    break;
            }
        }
        // Runs only after all children are read. ocx() gets a default ChartTextElement only when
        // ycs() is still null, so a value read from the document is kept.
        if(node.ocx().ycs() == null)
        {
            ChartTextElement text = new ChartTextElement();
            text.agrm(LanvoDex.Actions.PdfNamedAction.b("", 19));
            node.ocx().yct(new ChartItemWrapper(text));
        }
    }

    /// <summary>
    /// Reads through ogg() instead of ogf. For each child whose name matches the first expected
    /// name, its own children are scanned. Each matching grandchild passes to node.oco an int that
    /// oao reads with 0 as its second argument, and other grandchildren go to ogj.
    /// </summary>
    private void ReadChildValues(ChartNode node)
    {
        while(this.ogg().oas(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            String name = this.ogg().oan();
            // A null name is sent to ogk before any string comparison is made.
            if(name == null)
            {
                this.ogk();
                continue;
            }
            if(name == LanvoDex.Actions.PdfNamedAction.b("", 0))
            {
                while(this.ogg().oas(LanvoDex.Actions.PdfNamedAction.b("", 0)))
                {
                    String childName = this.ogg().oan();
                    if(childName != null && childName == LanvoDex.Actions.PdfNamedAction.b("", 0))
                    {
                        node.oco(this.ogg().oao(LanvoDex.Actions.PdfNamedAction.b("", 0), 0));
                    }
                    else
                    {
                        this.ogj();
                    }
                }
            }
            else if(name == LanvoDex.Actions.PdfNamedAction.b("", 0))
            {
                // This second known name goes to ogj without looking at its children.
                this.ogj();
            }
            else
            {
                // Any other name goes to ogk, the same path ReadChartSpace uses for unknown names.
                this.ogk();
            }
        }
    }

    /// <summary>
    /// Builds a ChartAxisOwner from the children of the current element, using a cached table of 13
    /// names. agtn, agtp and agtr are each called with several argument types: bools, parsed enums,
    /// helper results and the plot area builder.
    /// </summary>
    private ChartAxisOwner ReadChart()
    {
        ChartAxisOwner chart = new ChartAxisOwner();
        while(this.ogf.oas(LanvoDex.Actions.PdfNamedAction.b("", 18)))
        {
            String name = this.ogf.oan();
            int index;
            if(name == null)
            {
                this.ogk();
                continue;
            }
            // Built once and shared through ActionIndex, like the ReadChartSpace table. The
            // initial capacity of 13 equals the number of entries.
            if(ActionIndex.atsr == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13)
                {
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 18), 12 }
                };
                ActionIndex.atsr = table;
            }
            if(!ActionIndex.atsr.TryGetValue(name, out index))
            {
                this.ogk();
                continue;
            }
            switch(index)
            {
                case 0:
                    chart.agtn(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
                    break;
                case 1:
                    chart.agtn(this.GetElementHelper().yee(this.ogf));
                    break;
                case 2:
                    // The string that oao returns is converted by ChartEnumParser.amng before agtp
                    // receives it.
                    chart.agtp(ChartEnumParser.amng(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 18), "")));
                    break;
                case 3:
                    chart.agtr(this.GetElementHelper().yee(this.ogf));
                    break;
                case 4:
                    chart.agtp(this.GetElementHelper().ydx(this.ogf));
                    break;
                case 5:
                    chart.agtp(this.GetElementHelper().ydz(this.ogf));
                    break;
                case 6:
                    // ReadPlotArea is given this same chart object. The ChartBuilder it returns is
                    // therefore constructed with a reference to the owner that then receives it
                    // through agtp.
                    chart.agtp(this.ReadPlotArea(chart));
                    break;
                case 7:
                    chart.agtp(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
                    break;
                case 8:
                    chart.agtr(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
                    break;
                case 9:
                    chart.agtp(this.GetElementHelper().yee(this.ogf));
                    break;
                case 10:
                    // The one place in ReadChart where the helper result goes to a method other
                    // than agtn, agtp or agtr.
                    chart.__n4b227777d4dd1fc61c6f884f(this.GetElementHelper().yef(this.ogf));
                    break;
                case 11:
                    chart.agtp(this.GetElementHelper().ydv(this.ogf));
                    break;
                case 12:
                    this.ogj();
                    break;
                default:
                    this.ogk();
                    break;
            }
        }
        return chart;
    }

    /// <summary>
    /// Reads the plot area into a ChartBuilder tied to the given owner. Its 24 names fall into
    /// chart-type elements, axes, two other helper-read items, one item filled in place, and one
    /// name sent to ogj.
    /// </summary>
    private ChartBuilder ReadPlotArea(ChartAxisOwner owner)
    {
        ChartBuilder builder = new ChartBuilder(owner);
        while(this.ogf.oas(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            String name = this.ogf.oan();
            int index;
            if(name == null)
            {
                this.ogk();
                continue;
            }
            if(ActionIndex.atss == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(24)
                {
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 14 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 15 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 16 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 17 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 18 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 19 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 20 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 21 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 22 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 17), 23 }
                };
                ActionIndex.atss = table;
            }
            if(!ActionIndex.atss.TryGetValue(name, out index))
            {
                this.ogk();
                continue;
            }
            switch(index)
            {
                // Sixteen names lead to ReadChartType, the same count as the names ParseChartType
                // accepts. ReadChartType reads the current name again to pick the concrete chart
                // type. builder.apuk is called once for each such child.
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
                    builder.apuk(this.ReadChartType());
                    break;
                case 16:
                case 17:
                case 18:
                case 19:
                    // The four axis names share one AxisWriter call, which reads from ogf.
                    // Whatever it returns goes to apuj, the same method used for cases 20 and 21.
                    builder.apuj(this.GetAxisWriter().uhn(this.ogf));
                    break;
                case 20:
                    builder.apuj(this.GetElementHelper().yei(this.ogf));
                    break;
                case 21:
                    builder.apuj(this.GetElementHelper().yed(this.ogf));
                    break;
                case 22:
                    // The helper fills the object returned by builder.apup() in place.
                    // EnsureDefaultItem later checks that same object for ycs().
                    this.GetElementHelper().ydw(this.ogf, builder.apup());
                    break;
                case 23:
                    this.ogj();
                    break;
                default:
                    this.ogk();
                    break;
            }
        }
        // EnsureDefaultItem and AdjustBarAxes run only after the loop, once every chart-type
        // element has been given to the builder. Running them inside the loop would see a partial
        // list.
        EnsureDefaultItem(builder);
        this.AdjustBarAxes(builder);
        return builder;
    }

    /// <summary>
    /// Acts only when apuk() holds exactly one chart-type element of the pie, 3D pie, doughnut or
    /// of-pie kind. For example, a plot area whose only chart type is a pie, and whose apup() has
    /// no ycs() value, gets a ChartTextElement. A pie plus a bar chart gives a Count of 2, and
    /// nothing changes.
    /// </summary>
    private static void EnsureDefaultItem(ChartBuilder builder)
    {
        if(builder.apuk().Count != 1)
        {
            return;
        }
        // The entry is cast to ChartElement. The only values this file passes to apuk are the
        // ChartElement results of ReadChartType.
        ChartElement element = (ChartElement)builder.apuk()[0];
        switch(element.__n5feceb66ffc86f38d952786c())
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart:
                // The text is set only when none exists, so a value read earlier from the plot
                // area's children is kept.
                if(builder.apup().ycs() == null)
                {
                    ChartTextElement text = new ChartTextElement();
                    text.agrm(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    builder.apup().yct(new ChartItemWrapper(text));
                }
                break;
        }
    }

    /// <summary>
    /// Changes only bar and 3D bar elements whose BarDir attribute equals BarDirection.Bar. Bars
    /// with any other direction, and every other chart type, are skipped.
    /// </summary>
    private void AdjustBarAxes(ChartBuilder builder)
    {
        foreach(ChartElement element in builder.apuk())
        {
            if(element.__n5feceb66ffc86f38d952786c() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart && element.__n5feceb66ffc86f38d952786c() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart)
            {
                continue;
            }
            // amox with one argument returns the stored attribute as an object, which is cast back
            // to BarDirection. A null value would throw here, because unboxing null to an enum
            // fails.
            LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection direction = (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection)element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BarDir);
            if(direction != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar)
            {
                continue;
            }
            // Every bar element that gets this far must implement IOutlineNode, or this cast
            // throws InvalidCastException.
            IOutlineNode outline = (IOutlineNode)element;
            // The two tests are opposite. Items() gets Left and an uho pass only when its ugm() is
            // false, while the second object gets Bottom and uho only when its ugm() is true.
            if(!outline.Items().ugm())
            {
                outline.Items().ufg(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left);
                AxisWriter.uho(outline.Items());
            }
            if(outline.__n4e07408562bedb8b60ce05c1().ugm())
            {
                outline.__n4e07408562bedb8b60ce05c1().ufg(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom);
                AxisWriter.uho(outline.__n4e07408562bedb8b60ce05c1());
            }
        }
    }

    /// <summary>
    /// Creates a chart-type element from the current element's name and fills its attribute set
    /// from the children. The loop passes the element's own name to oas, where the other readers
    /// pass a fixed name, so one loop serves all sixteen types. A null or unrecognised name throws
    /// ArgumentException before any child is read.
    /// </summary>
    private ChartElement ReadChartType()
    {
        String elementName = this.ogf.oan();
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType chartType = ParseChartType(elementName);
        // The factory receives only the parsed type. All further values come from the children
        // read below.
        ChartElement element = ChartTypeFactory.aegq(chartType);
        while(this.ogf.oas(elementName))
        {
            String name = this.ogf.oan();
            int index;
            if(name == null)
            {
                this.ogk();
                continue;
            }
            // Holds 32 names shared by all chart types, so a child that applies to only some types
            // is still accepted for any of them.
            if(ActionIndex.atst == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(32)
                {
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 14 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 15 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 16 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 17 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 18 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 19 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 20 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 21 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 22 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 23 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 24 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 25 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 26 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 27 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 28 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 29 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 30 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 31 }
                };
                ActionIndex.atst = table;
            }
            if(!ActionIndex.atst.TryGetValue(name, out index))
            {
                this.ogk();
                continue;
            }
            switch(index)
            {
                case 0:
                    element.inl(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 0));
                    break;
                case 1:
                    // amox with two arguments stores an attribute on ing(), and amox with one
                    // argument fetches it. Cases 2, 11, 18, 21 and 29 use the fetch form to get an
                    // object that a helper then fills.
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DLbls, this.GetElementHelper().ydw(this.ogf));
                    break;
                case 2:
                    // The visibility flag is set to true before the lines are read. The flag is
                    // therefore on whenever this child appears, even if ydv finds nothing inside
                    // it.
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsDropLinesVisible, true);
                    // The AxisLine already stored under DropLines is fetched and passed to ydv to
                    // be filled in place, not replaced.
                    this.GetElementHelper().ydv(this.ogf, (AxisLine)element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines));
                    break;
                case 3:
                    ChartAttributeReader series = this.GetStateLoader().ReadState(this.ogf);
                    // A result whose apts() is 0 is dropped, so the element is only given series
                    // data that reports a positive count.
                    if(series.apts() > 0)
                    {
                        element.__n5feceb66ffc86f38d952786c(series);
                    }
                    break;
                case 4:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.VaryColors, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), true));
                    break;
                case 5:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, ChartEnumParser.amnb(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 6:
                    // GapDepth and GapWidth both give 150 to oao, HoleSize gives 10 and
                    // SecondPieSize gives 75. Each of these is an int, so the int overload runs.
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 150));
                    break;
                case 7:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BarDir, ChartEnumParser.amna(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 8:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapWidth, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 150));
                    break;
                case 9:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape, ChartEnumParser.amnv(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 10:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Overlap, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 0));
                    break;
                case 11:
                    this.GetElementHelper().ydv(this.ogf, (AxisLine)element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SerLines));
                    break;
                case 12:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Bubble3D, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), true));
                    break;
                case 13:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BubbleScale, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 0));
                    break;
                case 14:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowNegBubbles, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), true));
                    break;
                case 15:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SizeRepresents, ChartEnumParser.amnw(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 16:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.FirstSliceAng, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 0));
                    break;
                case 17:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HoleSize, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 10));
                    break;
                case 18:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsHiLowLinesVisible, true);
                    // Same order as DropLines: the flag is set first, then the stored HiLowLines
                    // object is filled.
                    this.GetElementHelper().ydv(this.ogf, (AxisLine)element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HiLowLines));
                    break;
                case 19:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowMarker, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), true));
                    break;
                case 20:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Smooth, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), true));
                    break;
                case 21:
                    // UpDownBars is filled through a separate ydv overload that takes an
                    // UpDownBarsSettings object instead of an AxisLine.
                    this.GetElementHelper().ydv(this.ogf, (UpDownBarsSettings)element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.UpDownBars));
                    break;
                case 22:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.CustSplit, this.GetElementHelper().yec(this.ogf));
                    break;
                case 23:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.OfPieType, ChartEnumParser.amnp(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 24:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SecondPieSize, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 75));
                    break;
                case 25:
                    // 0d is a double literal, so SplitPos goes through the double overload of oao,
                    // unlike the int reads elsewhere in this method.
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitPos, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), 0d));
                    break;
                case 26:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitType, ChartEnumParser.amnx(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 27:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.RadarStyle, ChartEnumParser.amnt(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 28:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ScatterStyle, ChartEnumParser.amnu(this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), "")));
                    break;
                case 29:
                    // Band formats are read through ogg() rather than ogf, as ReadChildValues
                    // does.
                    this.GetElementHelper().ydv(this.ogg(), (EntryStore)element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BandFmts));
                    break;
                case 30:
                    element.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Wireframe, this.ogf.oao(LanvoDex.Actions.PdfNamedAction.b("", 10), true));
                    break;
                case 31:
                    this.ogj();
                    break;
                default:
                    this.ogk();
                    break;
            }
        }
        // inm runs once, after all children have been read and before the element goes back to
        // ReadPlotArea.
        element.inm();
        return element;
    }

    /// <summary>
    /// Maps an element name to one of sixteen DmlChartType values through a cached table with 16
    /// entries. A null or unknown name throws ArgumentException rather than falling back to a
    /// default. Nothing in this class catches it, so it propagates out through ReadPlotArea,
    /// ReadChart and ReadNode.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ParseChartType(string name)
    {
        int index;
        // Checked before the lookup because TryGetValue would throw ArgumentNullException on a
        // null key. This throws an ArgumentException instead.
        if(name == null)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        if(ActionIndex.atsu == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(16)
            {
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 9 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 10 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 11 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 12 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 13 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 14 },
                { LanvoDex.Actions.PdfNamedAction.b("", 16), 15 }
            };
            ActionIndex.atsu = table;
        }
        if(!ActionIndex.atsu.TryGetValue(name, out index))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        // Case numbers match the table values 0 to 15 one to one. For example, a name stored with
        // value 3 returns BarChart.
        switch(index)
        {
            case 0:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart;
            case 1:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart;
            case 2:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart;
            case 3:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart;
            case 4:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart;
            case 5:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
            case 6:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart;
            case 7:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart;
            case 8:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart;
            case 9:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart;
            case 10:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart;
            case 11:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart;
            case 12:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart;
            case 13:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart;
            case 14:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
            case 15:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart;
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }
}
