/*
 * Turns chart XML text into a DrawingPart object graph. ReadPageEntry takes a text value from an
 * ActionContext, loads it as an XmlDocument and wraps it in a new ActionContext. It then hands
 * that context to WritePageEntry, which passes it to ohn before ReadDrawing walks the child
 * elements. Every element reader follows one pattern: it loops while oby reports another child of
 * the current element and looks up the child's name in a static table on ActionNameTable that is
 * built on first use. It dispatches on the table index, and null or unlisted names go to ohp.
 * Reading is depth-first (ReadDrawing → ReadChartHost → ReadPlotArea → ReadChart), and each plot
 * area is adjusted only after all of its children have been read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// The reader members ReaderHelper, ohl, ohm, ohn, ohp and oho are not declared here, so they come
/// from ActionParserBase; this class only adds the chart-specific dispatch on top of them.
/// </summary>
internal class DmlChartSerializer : ActionParserBase
{
    /// <summary>
    /// These four helpers stay null until their Get method first needs them, then one instance is
    /// reused for every later read through this serializer.
    /// </summary>
    private ShapeFormat shapeFormat;
    private ChartDrawingWriter drawingWriter;
    private ActionCache actionCache;
    private NamedActionReader actionReader;

    /// <summary>
    /// Only forwards the provider to the base class; no helper is created here, so a serializer
    /// that never reads a chart never builds them.
    /// </summary>
    public DmlChartSerializer(IComponentProvider provider)
        :
        base(provider)
    {
    }

    #region Helper
    /// <summary>
    /// Builds the ActionCache from ohm() on the first call and returns that same cached object on
    /// every call after, so state kept in the cache is shared across all elements this serializer
    /// reads.
    /// </summary>
    private ActionCache GetActionCache()
    {
        if (this.actionCache == null)
        {
            this.actionCache = new ActionCache(this.ohm());
        }
        return this.actionCache;

    }
    /// <summary>
    /// Same lazy pattern as GetActionCache: one NamedActionReader per serializer, created from
    /// ohm() on first use and used by ReadChart for its case 3.
    /// </summary>
    private NamedActionReader GetActionReader()
    {
        if (this.actionReader == null)
        {
            this.actionReader = new NamedActionReader(this.ohm());
        }
        return this.actionReader;

    }
    /// <summary>
    /// Same lazy pattern; the ShapeFormat instance serves ReadPlotArea's cases 16 to 19, while
    /// AlignBarAxes uses only the static ShapeFormat.uiy.
    /// </summary>
    private ShapeFormat GetShapeFormat()
    {
        if (this.shapeFormat == null)
        {
            this.shapeFormat = new ShapeFormat(this.ohm());
        }
        return this.shapeFormat;

    }
    /// <summary>
    /// Same lazy pattern; the writer is first needed when ReadDrawing reaches its case 10.
    /// </summary>
    private ChartDrawingWriter GetDrawingWriter()
    {
        if (this.drawingWriter == null)
        {
            this.drawingWriter = new ChartDrawingWriter(this.ohm());
        }
        return this.drawingWriter;

    }
    #endregion

    #region Element

    /// <summary>
    /// Entry point: returns null when the current name does not match, when no usable text is
    /// found, or when the text does not load as a document; otherwise it returns a DrawingPart
    /// filled by WritePageEntry.
    /// </summary>
    internal DrawingPart ReadPageEntry(ActionContext source)
    {
        // Precondition: the context must be positioned on the expected name, otherwise nothing is
        // consumed beyond this obt call and null is returned.
        if (source.obt() != PdfNamedAction.b("", 4))
            return null;
        string text = null;
        // Scans every child reported by occ; when the matching name occurs more than once, each
        // later obv overwrites text, so the last occurrence wins.
        while (source.occ())
        {
            string name = source.obt();
            if (name != null && name == PdfNamedAction.b("", 4))
                text = source.obv();
        }
        // text stays null when no child matched, and aaxq decides whether the collected text is
        // worth loading; when it rejects the text the method returns null at the end.
        if (StringUtil.aaxq(text))
        {
            XmlDocument document = this.ohm().__nef2d127de37b942baad06145().__n4b227777d4dd1fc61c6f884f(text);
            // A null document from the loader ends the read without building a DrawingPart.
            if (document == null)
                return null;
            // The part keeps the raw text it was parsed from, and the loaded document is used only
            // to feed the reader below.
            DrawingPart renderContext = new DrawingPart(text);
            // The parsed document is wrapped in a fresh ActionContext with a null Hashtable, so
            // the nested read starts from the document root and does not use the outer context.
            ActionContext context = new ActionContext(XmlBuilder.uiz(document), (Hashtable)null);
            this.WritePageEntry(context, renderContext);
            return renderContext;
        }
        return null;
    }
    /// <summary>
    /// Order matters: the context goes to ohn first, and only then does ReadDrawing read through
    /// ReaderHelper; calling ReadDrawing alone would read from whatever context was set before.
    /// </summary>
    internal void WritePageEntry(ActionContext context, DrawingPart part)
    {
        this.ohn(context);
        this.ReadDrawing(part);
    }

    /// <summary>
    /// Fills part from the children of the current element, then makes sure part.oec() has a yec
    /// value, adding a default fill when the input supplied none.
    /// </summary>
    private void ReadDrawing(DrawingPart part)
    {
        while (this.ReaderHelper.oby(PdfNamedAction.b("", 3)))
        {
            string name = this.ReaderHelper.obt();
            int index;
            // A null child name is passed to ohp and the loop moves on, so one bad node does not
            // end the read.
            if (name == null)
            {
                this.ohp();
                continue;
            }
            // The name table is static on ActionNameTable, so it is built once and shared by every
            // serializer; its capacity of 15 matches the 15 entries added.
            if (ActionNameTable.atts == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                dictionary.Add(PdfNamedAction.b("", 3), 0);
                dictionary.Add(PdfNamedAction.b("", 3), 1);
                dictionary.Add(PdfNamedAction.b("", 3), 2);
                dictionary.Add(PdfNamedAction.b("", 3), 3);
                dictionary.Add(PdfNamedAction.b("", 3), 4);
                dictionary.Add(PdfNamedAction.b("", 3), 5);
                dictionary.Add(PdfNamedAction.b("", 3), 6);
                dictionary.Add(PdfNamedAction.b("", 3), 7);
                dictionary.Add(PdfNamedAction.b("", 3), 8);
                dictionary.Add(PdfNamedAction.b("", 3), 9);
                dictionary.Add(PdfNamedAction.b("", 3), 10);
                dictionary.Add(PdfNamedAction.b("", 3), 11);
                dictionary.Add(PdfNamedAction.b("", 3), 12);
                dictionary.Add(PdfNamedAction.b("", 3), 13);
                dictionary.Add(PdfNamedAction.b("", 3), 14);
                ActionNameTable.atts = dictionary;
            }
            // Names outside the table go to ohp just like null names, so unknown elements are
            // tolerated rather than rejected.
            if (!ActionNameTable.atts.TryGetValue(name, out index))
            {
                this.ohp();
                continue;
            }
            switch (index)
            {
                case 0:
                    // Index 0 descends into a nested reader, which consumes the whole subtree
                    // before control returns to this loop.
                    part.odt(this.ReadChartHost());
                    break;
                case 1:
                    // The second argument given to obu has the type of the value being read (bool
                    // here, string or int in other cases), and that argument picks which overload
                    // runs.
                    part.odv(this.ReaderHelper.obu(PdfNamedAction.b("", 3), true));
                    break;
                case 2:
                    part.odx(this.ReaderHelper.obu(PdfNamedAction.b("", 3), ""));
                    break;
                case 3:
                    part.odt(this.ReaderHelper.obu(PdfNamedAction.b("", 3), ""));
                    break;
                case 4:
                    part.odt(this.GetActionCache().yfd(this.ReaderHelper));
                    break;
                case 5:
                    part.odt(this.GetActionCache().yfl(this.ReaderHelper));
                    break;
                case 6:
                    part.odt(this.ReaderHelper.obu(PdfNamedAction.b("", 3), true));
                    break;
                case 7:
                    // Index 7 returns nothing and instead fills the object already held by
                    // part.oec() in place; this is the same object checked for yec after the loop.
                    this.GetActionCache().yfg(this.ReaderHelper, part.oec());
                    break;
                case 8:
                    part.odt(this.ReaderHelper.obu(PdfNamedAction.b("", 3), 0));
                    break;
                case 9:
                    // Like index 7, index 9 fills an existing object, here part.oee(), instead of
                    // assigning a new one.
                    this.GetActionCache().yff(this.ReaderHelper, part.oee());
                    break;
                case 10:
                    // The string value is set on the part before SaveDrawing runs, so the writer
                    // sees it together with part.oef().
                    part.odv(this.ReaderHelper.obu(PdfNamedAction.b("", 3), ""));
                    this.GetDrawingWriter().SaveDrawing(part, part.oef());
                    break;
                case 11:
                    // The settings element has its own nested loop and reads through ohl() rather
                    // than ReaderHelper.
                    this.ReadDrawingSettings(part);
                    break;
                // Indices 12 to 14 are listed names, but they all go to oho rather than to ohp as
                // unlisted names do.
                case 12:
                case 13:
                case 14:
                    this.oho();
                    break;
                default:
                    this.ohp();
                    break;
            }
        }
        // The check runs after the loop, so a yec value set while reading (for example through
        // index 7) is kept and the default below is added only when none exists.
        if (part.oec().yec() != null)
        {
            return;
        }
        // The default is a NamedColor wrapped in a ChartItemWrapper and passed to yed as a
        // FontResource, the same shape ApplyPieDefaults uses for plot areas.
        NamedColor fill = new NamedColor();
        fill.Text = PdfNamedAction.b("", 3);
        part.oec().yed((FontResource)new ChartItemWrapper((IItemList)fill));
    }

    /// <summary>
    /// Reads nested settings: a matching child opens an inner loop in which each matching
    /// grandchild passes an int (with 0 as obu's second argument) to part.odt, and every other
    /// grandchild goes to oho.
    /// </summary>
    private void ReadDrawingSettings(DrawingPart part)
    {
        while (this.ohl().oby(PdfNamedAction.b("", 2)))
        {
            string text1 = this.ohl().obt();
            if (text1 == null)
            {
                this.ohp();
                continue;
            }
            // The branches are tested in order, so for a given name only the first matching branch
            // runs.
            if (text1 == PdfNamedAction.b("", 2))
            {
                while (this.ohl().oby(PdfNamedAction.b("", 2)))
                {
                    string text2 = this.ohl().obt();
                    if (text2 != null && text2 == PdfNamedAction.b("", 2))
                    {
                        part.odt(this.ohl().obu(PdfNamedAction.b("", 2), 0));
                    }
                    else
                    {
                        this.oho();
                    }
                }
            }
            else if (text1 == PdfNamedAction.b("", 2))
            {
                this.oho();
            }
            else
            {
                // Any name that neither branch matches goes to ohp, the same as an unlisted name
                // in the other readers.
                this.ohp();
            }
        }
    }

    /// <summary>
    /// Builds and returns a new ChartHost2; when the element has no children the host comes back
    /// with no values set rather than null.
    /// </summary>
    private ChartHost2 ReadChartHost()
    {
        ChartHost2 host = new ChartHost2();
        while (this.ReaderHelper.oby(PdfNamedAction.b("", 2)))
        {
            string text1 = this.ReaderHelper.obt();
            int index;
            if (text1 == null)
            {
                this.ohp();
                continue;
            }
            // Same lazy static table as in ReadDrawing, here with 13 entries and stored in
            // ActionNameTable.attt.
            if (ActionNameTable.attt == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add(PdfNamedAction.b("", 2), 0);
                dictionary.Add(PdfNamedAction.b("", 2), 1);
                dictionary.Add(PdfNamedAction.b("", 2), 2);
                dictionary.Add(PdfNamedAction.b("", 2), 3);
                dictionary.Add(PdfNamedAction.b("", 2), 4);
                dictionary.Add(PdfNamedAction.b("", 2), 5);
                dictionary.Add(PdfNamedAction.b("", 2), 6);
                dictionary.Add(PdfNamedAction.b("", 2), 7);
                dictionary.Add(PdfNamedAction.b("", 2), 8);
                dictionary.Add(PdfNamedAction.b("", 2), 9);
                dictionary.Add(PdfNamedAction.b("", 2), 10);
                dictionary.Add(PdfNamedAction.b("", 2), 11);
                dictionary.Add(PdfNamedAction.b("", 2), 12);
                ActionNameTable.attt = dictionary;
            }
            if (!ActionNameTable.attt.TryGetValue(text1, out index))
            {
                this.ohp();
                continue;
            }
            switch (index)
            {
                case 0:
                    host.agus(this.ReaderHelper.obu(PdfNamedAction.b("", 2), true));
                    break;
                case 1:
                    host.agus(this.GetActionCache().yfo(this.ReaderHelper));
                    break;
                case 2:
                    // Index 2 reads a string and converts it with ActionFactory.amor before
                    // storing, so the host gets a converted value rather than the raw text.
                    host.aguu(ActionFactory.amor(this.ReaderHelper.obu(PdfNamedAction.b("", 2), "")));
                    break;
                case 3:
                    host.aguw(this.GetActionCache().yfo(this.ReaderHelper));
                    break;
                case 4:
                    host.aguu(this.GetActionCache().yfh(this.ReaderHelper));
                    break;
                case 5:
                    host.aguu(this.GetActionCache().yfj(this.ReaderHelper));
                    break;
                case 6:
                    // The host is passed in so that the AxisCollection built for the plot area is
                    // created against it; ReadPlotArea returns only after its whole subtree is
                    // read.
                    host.aguu(this.ReadPlotArea(host));
                    break;
                case 7:
                    host.aguu(this.ReaderHelper.obu(PdfNamedAction.b("", 2), true));
                    break;
                case 8:
                    host.aguw(this.ReaderHelper.obu(PdfNamedAction.b("", 2), true));
                    break;
                case 9:
                    host.aguu(this.GetActionCache().yfo(this.ReaderHelper));
                    break;
                case 10:
                    // Index 10 stores the yfp result through a separately named setter rather than
                    // agus, aguu or aguw.
                    host.__n4b227777d4dd1fc61c6f884f(this.GetActionCache().yfp(this.ReaderHelper));
                    break;
                case 11:
                    host.aguu(this.GetActionCache().yff(this.ReaderHelper));
                    break;
                case 12:
                    // Index 12 is listed but goes to oho rather than being read.
                    this.oho();
                    break;
                default:
                    this.ohp();
                    break;
            }
        }
        return host;
    }
    /// <summary>
    /// Collects the charts and formatting of one plot area into a new AxisCollection, then applies
    /// ApplyPieDefaults and AlignBarAxes once every child has been read, because both inspect the
    /// full chart list.
    /// </summary>
    private AxisCollection ReadPlotArea(ChartHost2 host)
    {
        AxisCollection dml = new AxisCollection(host);
        while (this.ReaderHelper.oby(PdfNamedAction.b("", 3)))
        {
            string text1 = this.ReaderHelper.obt();
            int index;
            if (text1 == null)
            {
                this.ohp();
                continue;
            }
            // Static table with 24 entries stored in ActionNameTable.attu and built on first use.
            if (ActionNameTable.attu == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(24);
                dictionary.Add(PdfNamedAction.b("", 3), 0);
                dictionary.Add(PdfNamedAction.b("", 3), 1);
                dictionary.Add(PdfNamedAction.b("", 3), 2);
                dictionary.Add(PdfNamedAction.b("", 3), 3);
                dictionary.Add(PdfNamedAction.b("", 3), 4);
                dictionary.Add(PdfNamedAction.b("", 3), 5);
                dictionary.Add(PdfNamedAction.b("", 3), 6);
                dictionary.Add(PdfNamedAction.b("", 3), 7);
                dictionary.Add(PdfNamedAction.b("", 3), 8);
                dictionary.Add(PdfNamedAction.b("", 3), 9);
                dictionary.Add(PdfNamedAction.b("", 3), 10);
                dictionary.Add(PdfNamedAction.b("", 3), 11);
                dictionary.Add(PdfNamedAction.b("", 3), 12);
                dictionary.Add(PdfNamedAction.b("", 3), 13);
                dictionary.Add(PdfNamedAction.b("", 3), 14);
                dictionary.Add(PdfNamedAction.b("", 3), 15);
                dictionary.Add(PdfNamedAction.b("", 3), 16);
                dictionary.Add(PdfNamedAction.b("", 3), 17);
                dictionary.Add(PdfNamedAction.b("", 3), 18);
                dictionary.Add(PdfNamedAction.b("", 3), 19);
                dictionary.Add(PdfNamedAction.b("", 3), 20);
                dictionary.Add(PdfNamedAction.b("", 3), 21);
                dictionary.Add(PdfNamedAction.b("", 3), 22);
                dictionary.Add(PdfNamedAction.b("", 3), 23);
                ActionNameTable.attu = dictionary;
            }
            if (!ActionNameTable.attu.TryGetValue(text1, out index))
            {
                this.ohp();
                continue;
            }
            switch (index)
            {
                // Sixteen names share one path: ReadChart reads the current name again and picks
                // the chart type itself, matching the sixteen entries in GetChartType's table.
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
                    dml.apvm(this.ReadChart());
                    break;
                case 16:
                case 17:
                case 18:
                case 19:
                    // Indices 16 to 19 are all read by the same ShapeFormat.uix call and added
                    // through apvl.
                    dml.apvl(this.GetShapeFormat().uix(this.ReaderHelper));
                    break;
                case 20:
                    dml.apvl(this.GetActionCache().yfs(this.ReaderHelper));
                    break;
                case 21:
                    dml.apvl(this.GetActionCache().yfn(this.ReaderHelper));
                    break;
                case 22:
                    // Index 22 fills the collection's own apvr() object in place; ApplyPieDefaults
                    // later checks that same object.
                    this.GetActionCache().yfg(this.ReaderHelper, dml.apvr());
                    break;
                case 23:
                    this.oho();
                    break;
                default:
                    this.ohp();
                    break;
            }
        }
        // Order matters: both adjustments read apvm(), so they must run after the loop has added
        // every chart.
        ApplyPieDefaults(dml);
        this.AlignBarAxes(dml);
        return dml;
    }
    /// <summary>
    /// Adds a default yec value only when the plot area holds exactly one chart and that chart is a
    /// pie, 3D pie, doughnut or of-pie chart. For example, a pie plus a bar gives a count of 2, and
    /// a single LineChart hits the default case; neither is changed.
    /// </summary>
    private static void ApplyPieDefaults(AxisCollection axes)
    {
        if (axes.apvm().Count != 1)
        {
            return;
        }
        // Entries of apvm() are cast to ChartContext, which holds because ReadPlotArea adds only
        // ReadChart results through apvm.
        ChartContext chart = (ChartContext)axes.apvm()[0];
        switch (chart.__n5feceb66ffc86f38d952786c())
        {
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                break;
            default:
                return;
        }
        // A yec value already read from the input (for example through ReadPlotArea's index 22) is
        // left as it is.
        if ((axes.apvr().yec() != null))
        {
            return;
        }
        NamedColor fill = new NamedColor();
        // The default fill carries the literal text "c:chart", unlike ReadDrawing's default, which
        // takes its text from PdfNamedAction.b.
        fill.Text = "c:chart";
        axes.apvr().yed((FontResource)new ChartItemWrapper((IItemList)fill));
    }
    /// <summary>
    /// For every BarChart or Bar3DChart whose BarDir attribute is BarDirection.Bar, sets positions
    /// on the chart's two axes and passes each changed axis to ShapeFormat.uiy; charts of other
    /// types or other bar directions are left as they are.
    /// </summary>
    private void AlignBarAxes(AxisCollection axes)
    {
        foreach (ChartContext chart in axes.apvm())
        {
            DmlChartType chartType = chart.__n5feceb66ffc86f38d952786c();
            if (chartType != DmlChartType.BarChart && chartType != DmlChartType.Bar3DChart)
            {
                continue;
            }
            // BarDir is stored by ReadChart's index 7 through ActionFactory.amol, and the value
            // from the attribute store is cast back to BarDirection here.
            BarDirection direction = (BarDirection)chart.iog().amqi(DmlChartAttrs.BarDir);
            if (direction != BarDirection.Bar)
            {
                continue;
            }
            // The double cast through object means every chart passing the filters must also be a
            // ChartAxisSet, or an InvalidCastException ends the loop.
            ChartAxisSet axisSet = (ChartAxisSet)(object)chart;
            // The first axis is moved to Left only when uhw() is false, while the second axis
            // below is moved to Bottom only when uhw() is true.
            if (!axisSet.__nd4735e3a265e16eee03f5971().uhw())
            {
                axisSet.__nd4735e3a265e16eee03f5971().ugq(AxisPosition.Left);
                ShapeFormat.uiy(axisSet.__nd4735e3a265e16eee03f5971());
            }
            if (axisSet.__n4e07408562bedb8b60ce05c1().uhw())
            {
                axisSet.__n4e07408562bedb8b60ce05c1().ugq(AxisPosition.Bottom);
                ShapeFormat.uiy(axisSet.__n4e07408562bedb8b60ce05c1());
            }
        }
    }
    /// <summary>
    /// The current element name does two jobs: it selects the chart type through GetChartType and
    /// ChartFactory.aeia, and it is the name oby checks to keep reading children of this chart.
    /// After the loop, chart.iom() runs once with every child already applied.
    /// </summary>
    private ChartContext ReadChart()
    {
        string key = this.ReaderHelper.obt();
        //按名称捕获相应的图表类型
        DmlChartType chartTypefromName = GetChartType(key);
        ChartContext chart = ChartFactory.aeia(chartTypefromName);
        while (this.ReaderHelper.oby(key))
        {
            string name = this.ReaderHelper.obt();
            int index;
            if (name == null)
            {
                this.ohp();
                continue;
            }
            // Static table with 32 entries stored in ActionNameTable.attv.
            if (ActionNameTable.attv == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(32);
                dictionary.Add(PdfNamedAction.b("", 4), 0);
                dictionary.Add(PdfNamedAction.b("", 4), 1);
                dictionary.Add(PdfNamedAction.b("", 4), 2);
                dictionary.Add(PdfNamedAction.b("", 4), 3);
                dictionary.Add(PdfNamedAction.b("", 4), 4);
                dictionary.Add(PdfNamedAction.b("", 4), 5);
                dictionary.Add(PdfNamedAction.b("", 4), 6);
                dictionary.Add(PdfNamedAction.b("", 4), 7);
                dictionary.Add(PdfNamedAction.b("", 4), 8);
                dictionary.Add(PdfNamedAction.b("", 4), 9);
                dictionary.Add(PdfNamedAction.b("", 4), 10);
                dictionary.Add(PdfNamedAction.b("", 4), 11);
                dictionary.Add(PdfNamedAction.b("", 4), 12);
                dictionary.Add(PdfNamedAction.b("", 4), 13);
                dictionary.Add(PdfNamedAction.b("", 4), 14);
                dictionary.Add(PdfNamedAction.b("", 4), 15);
                dictionary.Add(PdfNamedAction.b("", 4), 16);
                dictionary.Add(PdfNamedAction.b("", 4), 17);
                dictionary.Add(PdfNamedAction.b("", 4), 18);
                dictionary.Add(PdfNamedAction.b("", 4), 19);
                dictionary.Add(PdfNamedAction.b("", 4), 20);
                dictionary.Add(PdfNamedAction.b("", 4), 21);
                dictionary.Add(PdfNamedAction.b("", 4), 22);
                dictionary.Add(PdfNamedAction.b("", 4), 23);
                dictionary.Add(PdfNamedAction.b("", 4), 24);
                dictionary.Add(PdfNamedAction.b("", 4), 25);
                dictionary.Add(PdfNamedAction.b("", 4), 26);
                dictionary.Add(PdfNamedAction.b("", 4), 27);
                dictionary.Add(PdfNamedAction.b("", 4), 28);
                dictionary.Add(PdfNamedAction.b("", 4), 29);
                dictionary.Add(PdfNamedAction.b("", 4), 30);
                dictionary.Add(PdfNamedAction.b("", 4), 31);
                ActionNameTable.attv = dictionary;
            }
            if (!ActionNameTable.attv.TryGetValue(name, out index))
            {
                this.ohp();
                continue;
            }
            switch (index)
            {
                case 0:
                    chart.iol(this.ReaderHelper.obu(PdfNamedAction.b("", 4), 0));
                    break;
                case 1:
                    // Most cases store their value in the chart's attribute store through
                    // iog().amqi, keyed by a DmlChartAttrs member.
                    chart.iog().amqi(DmlChartAttrs.DLbls, this.GetActionCache().yfg(this.ReaderHelper));
                    break;
                case 2:
                    // The visibility flag is set first, then the existing DropLines object taken
                    // from the attribute store is filled in place; that stored value must already
                    // be an AxisLine for the cast to succeed.
                    chart.iog().amqi(DmlChartAttrs.IsDropLinesVisible, true);
                    this.GetActionCache().yff(this.ReaderHelper, (AxisLine)chart.iog().amqi(DmlChartAttrs.DropLines));
                    break;
                case 3:
                    {
                        // The action read here is applied only when apuu() reports more than 0; an
                        // empty result leaves the chart unchanged.
                        ActionBuilder builder = this.GetActionReader().ReadAction(this.ReaderHelper);
                        if (builder.apuu() > 0)
                        {
                            chart.__n5feceb66ffc86f38d952786c(builder);
                        }
                        break;
                    }
                case 4:
                    chart.iog().amqi(DmlChartAttrs.VaryColors, this.ReaderHelper.obu(PdfNamedAction.b("", 4), true));
                    break;
                case 5:
                    // Enumerated attributes such as Grouping, BarDir, Shape and SizeRepresents are
                    // read as strings and converted by a matching ActionFactory method before
                    // being stored.
                    chart.iog().amqi(DmlChartAttrs.Grouping, ActionFactory.amom(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 6:
                    // The literal passed as obu's second argument also sets the stored value's
                    // type: int for GapDepth and GapWidth (150), HoleSize (10) and SecondPieSize
                    // (75), and double for SplitPos (0d).
                    chart.iog().amqi(DmlChartAttrs.GapDepth, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 150));
                    break;
                case 7:
                    chart.iog().amqi(DmlChartAttrs.BarDir, ActionFactory.amol(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 8:
                    chart.iog().amqi(DmlChartAttrs.GapWidth, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 150));
                    break;
                case 9:
                    chart.iog().amqi(DmlChartAttrs.Shape, ActionFactory.ampg(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 10:
                    chart.iog().amqi(DmlChartAttrs.Overlap, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 0));
                    break;
                case 11:
                    // SerLines, like DropLines and HiLowLines, is an object already in the
                    // attribute store that is filled in place rather than replaced.
                    this.GetActionCache().yff(this.ReaderHelper, (AxisLine)chart.iog().amqi(DmlChartAttrs.SerLines));
                    break;
                case 12:
                    chart.iog().amqi(DmlChartAttrs.Bubble3D, this.ReaderHelper.obu(PdfNamedAction.b("", 4), true));
                    break;
                case 13:
                    chart.iog().amqi(DmlChartAttrs.BubbleScale, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 0));
                    break;
                case 14:
                    chart.iog().amqi(DmlChartAttrs.ShowNegBubbles, this.ReaderHelper.obu(PdfNamedAction.b("", 4), true));
                    break;
                case 15:
                    chart.iog().amqi(DmlChartAttrs.SizeRepresents, ActionFactory.amph(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 16:
                    chart.iog().amqi(DmlChartAttrs.FirstSliceAng, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 0));
                    break;
                case 17:
                    chart.iog().amqi(DmlChartAttrs.HoleSize, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 10));
                    break;
                case 18:
                    // Same pattern as index 2: the visibility flag is set, then the stored
                    // HiLowLines object is filled.
                    chart.iog().amqi(DmlChartAttrs.IsHiLowLinesVisible, true);
                    this.GetActionCache().yff(this.ReaderHelper, (AxisLine)chart.iog().amqi(DmlChartAttrs.HiLowLines));
                    break;
                case 19:
                    chart.iog().amqi(DmlChartAttrs.ShowMarker, this.ReaderHelper.obu(PdfNamedAction.b("", 4), true));
                    break;
                case 20:
                    chart.iog().amqi(DmlChartAttrs.Smooth, this.ReaderHelper.obu(PdfNamedAction.b("", 4), true));
                    break;
                case 21:
                    // UpDownBars is cast to Style2 and filled in place, so the attribute store
                    // must already hold a Style2 under that key.
                    this.GetActionCache().yff(this.ReaderHelper, (Style2)chart.iog().amqi(DmlChartAttrs.UpDownBars));
                    break;
                case 22:
                    chart.iog().amqi(DmlChartAttrs.CustSplit, this.GetActionCache().yfm(this.ReaderHelper));
                    break;
                case 23:
                    chart.iog().amqi(DmlChartAttrs.OfPieType, ActionFactory.ampa(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 24:
                    chart.iog().amqi(DmlChartAttrs.SecondPieSize, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 75));
                    break;
                case 25:
                    chart.iog().amqi(DmlChartAttrs.SplitPos, this.ReaderHelper.obu(PdfNamedAction.b("", 4), 0d));
                    break;
                case 26:
                    chart.iog().amqi(DmlChartAttrs.SplitType, ActionFactory.ampi(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 27:
                    chart.iog().amqi(DmlChartAttrs.RadarStyle, ActionFactory.ampe(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 28:
                    chart.iog().amqi(DmlChartAttrs.ScatterStyle, ActionFactory.ampf(this.ReaderHelper.obu(PdfNamedAction.b("", 4), "")));
                    break;
                case 29:
                    // BandFmts is read through ohl() rather than ReaderHelper and filled in place
                    // as a BandFormatList.
                    this.GetActionCache().yff(this.ohl(), (BandFormatList)chart.iog().amqi(DmlChartAttrs.BandFmts));
                    break;
                case 30:
                    chart.iog().amqi(DmlChartAttrs.Wireframe, this.ReaderHelper.obu(PdfNamedAction.b("", 4), true));
                    break;
                case 31:
                    this.oho();
                    break;
                default:
                    this.ohp();
                    break;
            }
        }
        // iom runs after all children have been applied, so it sees the complete attribute set for
        // this chart.
        chart.iom();
        return chart;
    }
    /// <summary>
    /// Maps an element name to a DmlChartType through a static sixteen-entry table built on first
    /// use; for example "cm" gives index 6 and then Line3DChart. A null name or an unlisted name
    /// falls through to the exception.
    /// </summary>
    private static DmlChartType GetChartType(string name)
    {
        string key = name;
        int index;
        if (key != null)
        {
            if (ActionNameTable.attw == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(0x10);
                dictionary.Add("patt", 0);
                dictionary.Add("menElement", 1);
                dictionary.Add("VALUETYPE", 2);
                dictionary.Add("spi", 3);
                dictionary.Add("ArchivedHref", 4);
                dictionary.Add("id", 5);
                dictionary.Add("cm", 6);
                dictionary.Add("divider", 7);
                dictionary.Add("lang", 8);
                dictionary.Add("qcontrol-align", 9);
                dictionary.Add("env", 10);
                dictionary.Add("http://www.w3.org/2001/vml", 11);
                dictionary.Add("xframe", 12);
                dictionary.Add("r", 13);
                dictionary.Add("Width", 14);
                dictionary.Add("tn", 15);
                ActionNameTable.attw = dictionary;
            }
            if (ActionNameTable.attw.TryGetValue(key, out index))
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
        // Reached for a null name or a name not in the table, so no chart is created for an
        // unknown element.
        throw new ArgumentException(PdfNamedAction.b("", 17));
    }
    #endregion

}
