/*
 * Reads a chart description from XML into a ChartPart. ReadChart resolves a referenced XML
 * document by name, wraps it in a new reader and hands it to WriteChart. ReadChartSpace then walks
 * the top-level children and descends through ReadChartElement, ReadPlotArea and ReadChartGroup,
 * each looping while ReadToElement accepts the name of its enclosing element. At every level,
 * local names map to small integers through a string-to-index table in LookupTables, built on
 * first use and then shared, and a switch on that index stores attributes or delegates to helpers
 * that are created on first access. After a plot area is read, a default label and bar axis
 * positions are filled in, and after the whole part is read, a default label is added when none
 * was read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// The base holds the current reader; the four helpers below are created from oyr() on first access
/// and reused for every element this instance reads.
/// </summary>
internal class ChartReader : ActionBase2
{
  /// <summary>
  /// Backing fields for the lazily created helpers; each stays null until its property is first
  /// read.
  /// </summary>
  private ChartAxisBuilder axisBuilder;
  private LayoutWriter layoutWriter;
  private ChartLayout2 layout;
  private ActionSerializer serializer;

  public ChartReader(ActionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Created from oyr() on first access and cached, so every layout element read by this instance
  /// goes through one ChartLayout2; the other three properties follow the same pattern.
  /// </summary>
  private ChartLayout2 Layout
  {
    get
    {
      if (this.layout == null)
        this.layout = new ChartLayout2(this.oyr());
      return this.layout;
    }
  }

  /// <summary>
  /// Used only by the dataPoints case of ReadChartGroup.
  /// </summary>
  private ActionSerializer Serializer
  {
    get
    {
      if (this.serializer == null)
        this.serializer = new ActionSerializer(this.oyr());
      return this.serializer;
    }
  }

  /// <summary>
  /// Used only for the corner, arc, rectangle and ellipse cases of ReadPlotArea.
  /// </summary>
  private ChartAxisBuilder AxisBuilder
  {
    get
    {
      if (this.axisBuilder == null)
        this.axisBuilder = new ChartAxisBuilder(this.oyr());
      return this.axisBuilder;
    }
  }

  /// <summary>
  /// Used only by the templatePageSpanCount case of ReadChartSpace.
  /// </summary>
  private LayoutWriter Writer
  {
    get
    {
      if (this.layoutWriter == null)
        this.layoutWriter = new LayoutWriter(this.oyr());
      return this.layoutWriter;
    }
  }

  /// <summary>
  /// Returns null unless three things hold: the reader is on a userInfo element, the guard accepts
  /// a userRef name found among its following siblings, and a document exists for that name;
  /// otherwise it builds a ChartPart named after the reference and fills it from that document.
  /// </summary>
  internal ChartPart ReadChart(XmlReaderBase reader)
  {
    if (reader.CurrentLocalName() != "userInfo")
      return (ChartPart) null;
    string name = null;
    // If several userRef siblings occur, the last one wins, because name is overwritten on every
    // match.
    while (reader.MoveToNextSibling())
    {
      if (reader.CurrentLocalName() == "userRef")
        name = reader.CurrentValue();
    }
    // A null name, meaning no userRef sibling was seen, is passed to Guard.abpq like any other
    // value.
    if (!Guard.abpq(name))
      return (ChartPart) null;
    XmlDocument elementContent = this.oyr().__nef2d127de37b942baad06145().__n4b227777d4dd1fc61c6f884f(name);
    if (elementContent == null)
      return (ChartPart) null;
    ChartPart userinfo = new ChartPart(name);
    // A fresh reader is built over the resolved document, so the chart content is not read from
    // the caller's reader; the Hashtable argument is null here.
    this.WriteChart(new XmlReaderBase(PartNameFactory.vaw(elementContent), (Hashtable) null), userinfo);
    return userinfo;
  }

  /// <summary>
  /// Passes the reader to oys and only then starts ReadChartSpace, whose descendants take no reader
  /// parameter and read through ReaderSource or oyq().
  /// </summary>
  internal void WriteChart(XmlReaderBase reader, ChartPart part)
  {
    this.oys(reader);
    this.ReadChartSpace(part);
  }

  /// <summary>
  /// Stores each recognised child of userInfo into part; null or unlisted names go to oyu, while
  /// the recognised names with indexes 12 to 14 go to oyt without storing anything.
  /// </summary>
  private void ReadChartSpace(ChartPart part)
  {
    // ReadToElement is given the enclosing element name, and the loop ends when it returns false.
    while (this.ReaderSource.ReadToElement("userInfo"))
    {
      string name = this.ReaderSource.CurrentLocalName();
      if (name == null)
      {
        this.oyu();
        continue;
      }
      // The table is built once and then shared; Dictionary.Add throws on a duplicate key, so a
      // repeated name fails on the first read, and each index must stay in step with its case
      // label below.
      if (LookupTables.aumc == null)
      {
        Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
        dictionary.Add("user", 0);
        dictionary.Add("userAbbr", 1);
        dictionary.Add("userNumber", 2);
        dictionary.Add("pageSpanCount", 3);
        dictionary.Add("pageCount", 4);
        dictionary.Add("pageCurrent", 5);
        dictionary.Add("pagePosition", 6);
        dictionary.Add("pageRange", 7);
        dictionary.Add("pageSet", 8);
        dictionary.Add("templateUser", 9);
        dictionary.Add("templatePageSpanCount", 10);
        dictionary.Add("templatePageCount", 11);
        dictionary.Add("templatePageCurrent", 12);
        dictionary.Add("templatePagePosition", 13);
        dictionary.Add("templatePageRange", 14);
        LookupTables.aumc = dictionary;
      }
      int num;
      if (!LookupTables.aumc.TryGetValue(name, out num))
      {
        this.oyu();
        continue;
      }
      switch (num)
      {
        // part.ouz and part.ovd are overloads for different value types, and the argument type
        // picks which runs, for example ChartContext2 for user and bool for userAbbr.
        case 0:
          part.ouz(this.ReadChartElement());
          break;
        case 1:
          // Every boolean attribute read in this file defaults to true, so an element without the
          // attribute yields true.
          part.ouz(this.ReaderSource.GetAttributeBoolOrDefault("userAbbr", true));
          break;
        case 2:
          part.oux(this.ReaderSource.GetAttributeOrDefault("userNumber", ""));
          break;
        case 3:
          part.ovd(this.ReaderSource.GetAttributeOrDefault("pageSpanCount", ""));
          break;
        case 4:
          part.ouz(this.Layout.yxb(this.ReaderSource));
          break;
        case 5:
          part.ouz(this.Layout.yxi(this.ReaderSource));
          break;
        case 6:
          part.ovd(this.ReaderSource.GetAttributeBoolOrDefault("pagePosition", true));
          break;
        case 7:
          // pageRange and templateUser return nothing here; Layout reads the element together with
          // the object obtained from part through ovh or ovj.
          this.Layout.yxc(this.ReaderSource, part.ovh());
          break;
        case 8:
          part.ouz(this.ReaderSource.GetAttributeIntOrDefault("pageSet", 0));
          break;
        case 9:
          this.Layout.yxb(this.ReaderSource, part.ovj());
          break;
        case 10:
          part.ouz(this.ReaderSource.GetAttributeOrDefault("templatePageSpanCount", ""));
          // The string attribute is put on part before Writer.ajbq runs with part and part.ovk(),
          // so the value is already there when ajbq is called.
          this.Writer.ajbq(part, part.ovk());
          break;
        case 11:
          // templatePageCount has its own nested structure, which ReadExtensions reads.
          this.ReadExtensions(part);
          break;
        case 12:
        case 13:
        case 14:
          this.oyt();
          break;
        default:
          this.oyu();
          break;
      }
    }
    // A default AxisLabel tagged floatInspector is attached only when nothing was set through
    // part.ovh() during the loop, so a value read from the element is never replaced.
    if (part.ovh().yvy() == null)
    {
      AxisLabel label = new AxisLabel();
      label.ahkz("floatInspector");
      part.ovh().yvz((ChartBlock) new AnnotationActionWrapper((ActionNode) label));
    }
  }

  /// <summary>
  /// Reads through oyq() rather than ReaderSource. Inside maxRef, only delegate children are
  /// stored, as an int from emptyRef defaulting to 0, and part.ouz is called once per delegate;
  /// minRef goes to oyt and any other name to oyu.
  /// </summary>
  private void ReadExtensions(ChartPart part)
  {
    while (this.oyq().ReadToElement("valueRef"))
    {
      string name = this.oyq().CurrentLocalName();
      if (name == "maxRef")
      {
        while (this.oyq().ReadToElement("maxRef"))
        {
          if (this.oyq().CurrentLocalName() == "delegate")
            part.ouz(this.oyq().GetAttributeIntOrDefault("emptyRef", 0));
          else
            this.oyt();
        }
      }
      else if (name == "minRef")
        this.oyt();
      else
        this.oyu();
    }
  }

  /// <summary>
  /// Builds a ChartContext2 from the children of a dateTime element; most entries set one value
  /// through the ahna, ahnb or ahnd overloads, taken either from an attribute or from a Layout
  /// reader.
  /// </summary>
  private ChartContext2 ReadChartElement()
  {
    ChartContext2 chart = new ChartContext2();
    while (this.ReaderSource.ReadToElement("dateTime"))
    {
      string name = this.ReaderSource.CurrentLocalName();
      if (name == null)
      {
        this.oyu();
        continue;
      }
      if (LookupTables.aumd == null)
      {
        // Capacity 13 matches the entry count; the table follows the same build-once and
        // no-duplicates rule as the one in ReadChartSpace.
        Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
        dictionary.Add("locale", 0);
        dictionary.Add("longVersion", 1);
        dictionary.Add("shortVersion", 2);
        dictionary.Add("monthUpperCapitalized", 3);
        dictionary.Add("monthLowerCapitalized", 4);
        dictionary.Add("monthUpperShorten", 5);
        dictionary.Add("monthLowerShorten", 6);
        dictionary.Add("dayOfWeekUpperCapitalized", 7);
        dictionary.Add("dayOfWeekUpperShorten", 8);
        dictionary.Add("dayOfWeekLowerShorten", 9);
        dictionary.Add("dateReversed", 10);
        dictionary.Add("noMonthDay", 11);
        dictionary.Add("monthDateTwoDigitYear", 12);
        LookupTables.aumd = dictionary;
      }
      int num;
      if (!LookupTables.aumd.TryGetValue(name, out num))
      {
        this.oyu();
        continue;
      }
      switch (num)
      {
        case 0:
          chart.ahna(this.ReaderSource.GetAttributeBoolOrDefault("locale", true));
          break;
        case 1:
          chart.ahnd(this.Layout.yxl(this.ReaderSource));
          break;
        case 2:
          chart.ahnb(EnumParsers.ParseDisplayBlanksAs(this.ReaderSource.GetAttributeOrDefault("shortVersion", "")));
          break;
        case 3:
          chart.ahna(this.Layout.yxl(this.ReaderSource));
          break;
        case 4:
          chart.ahnb(this.Layout.yxd(this.ReaderSource));
          break;
        case 5:
          chart.ahnb(this.Layout.yxf(this.ReaderSource));
          break;
        case 6:
          // The context being built is passed in, so the ChartRenderer2 is created with it before
          // the plot area's own children are read.
          chart.ahnb(this.ReadPlotArea(chart));
          break;
        case 7:
          chart.ahnb(this.ReaderSource.GetAttributeBoolOrDefault("dayOfWeekUpperCapitalized", true));
          break;
        case 8:
          chart.ahnd(this.ReaderSource.GetAttributeBoolOrDefault("dayOfWeekUpperShorten", true));
          break;
        case 9:
          chart.ahnb(this.Layout.yxl(this.ReaderSource));
          break;
        case 10:
          chart.__n4b227777d4dd1fc61c6f884f(this.Layout.yxg(this.ReaderSource));
          break;
        case 11:
          chart.ahnb(this.Layout.yxh(this.ReaderSource));
          break;
        case 12:
          this.oyt();
          break;
        default:
          this.oyu();
          break;
      }
    }
    return chart;
  }

  /// <summary>
  /// Reads the children of paint: the 16 chart-type names become groups; corner, arc, rectangle and
  /// ellipse become axes; fill, linear and borderWidth set style, title and layout info; extent
  /// goes to oyt.
  /// </summary>
  private ChartRenderer2 ReadPlotArea(ChartContext2 context)
  {
    ChartRenderer2 plotArea = new ChartRenderer2(context);
    while (this.ReaderSource.ReadToElement("paint"))
    {
      string name = this.ReaderSource.CurrentLocalName();
      if (name == null)
      {
        this.oyu();
        continue;
      }
      if (LookupTables.aume == null)
      {
        Dictionary<string, int> dictionary = new Dictionary<string, int>(24);
        dictionary.Add("bar", 0);
        dictionary.Add("bar3D", 1);
        dictionary.Add("line", 2);
        dictionary.Add("line3D", 3);
        dictionary.Add("area", 4);
        dictionary.Add("area3D", 5);
        dictionary.Add("stock", 6);
        dictionary.Add("surface", 7);
        dictionary.Add("scatter", 8);
        dictionary.Add("pie", 9);
        dictionary.Add("pie3D", 10);
        dictionary.Add("doughnut", 11);
        dictionary.Add("bubble", 12);
        dictionary.Add("surface3D", 13);
        dictionary.Add("radar", 14);
        dictionary.Add("ofPie", 15);
        dictionary.Add("corner", 16);
        dictionary.Add("arc", 17);
        dictionary.Add("rectangle", 18);
        dictionary.Add("ellipse", 19);
        dictionary.Add("fill", 20);
        dictionary.Add("linear", 21);
        dictionary.Add("borderWidth", 22);
        dictionary.Add("extent", 23);
        LookupTables.aume = dictionary;
      }
      int num;
      if (!LookupTables.aume.TryGetValue(name, out num))
      {
        this.oyu();
        continue;
      }
      switch (num)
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
          // ReadChartGroup starts while the reader is still on the group element and reads its
          // name to pick the chart type; these 16 names match the keys of ParseChartType exactly,
          // so it does not throw on this path, and a name added to this range must also be added
          // there.
          plotArea.AddGroup(this.ReadChartGroup());
          break;
        case 16:
        case 17:
        case 18:
        case 19:
          plotArea.AddAxis(this.AxisBuilder.BuildAxis(this.ReaderSource));
          break;
        case 20:
          plotArea.SetStyle(this.Layout.yxn(this.ReaderSource));
          break;
        case 21:
          plotArea.SetTitle(this.Layout.yxk(this.ReaderSource));
          break;
        case 22:
          this.Layout.yxc(this.ReaderSource, plotArea.LayoutInfo());
          break;
        case 23:
          this.oyt();
          break;
        default:
          this.oyu();
          break;
      }
    }
    // Both defaults run only after every group and axis is read, since AddDefaultLabel counts the
    // groups and PositionBarAxes inspects each one.
    ChartReader.AddDefaultLabel(plotArea);
    this.PositionBarAxes(plotArea);
    return plotArea;
  }

  /// <summary>
  /// Adds a margin label only when the plot area holds exactly one group of pie, 3D pie, doughnut
  /// or of-pie type and no layout entry was read; for example, one pie group gets the label, while
  /// a pie plus a bar group (count 2) or a lone line group gets none.
  /// </summary>
  private static void AddDefaultLabel(ChartRenderer2 plotArea)
  {
    if (plotArea.Groups().Count != 1)
      return;
    ChartBase group = (ChartBase) plotArea.Groups()[0];
    switch (group.__n5feceb66ffc86f38d952786c())
    {
      case DmlChartType.PieChart:
      case DmlChartType.Pie3DChart:
      case DmlChartType.DoughnutChart:
      case DmlChartType.OfPieChart:
        if (plotArea.LayoutInfo().yvy() == null)
        {
          AxisLabel label = new AxisLabel();
          label.ahkz("margin");
          plotArea.LayoutInfo().yvz((ChartBlock) new AnnotationActionWrapper((ActionNode) label));
        }
        break;
    }
  }

  /// <summary>
  /// For each bar or 3D bar group whose BarDir attribute is Bar, moves its two axes: Origin() goes
  /// to Left when its uzq() is false, and the second axis goes to Bottom when its uzq() is true,
  /// each followed by ApplyAxisStyle on that axis. Groups of other types and bars with other
  /// directions are left as read.
  /// </summary>
  private void PositionBarAxes(ChartRenderer2 plotArea)
  {
    foreach (ChartBase group in plotArea.Groups())
    {
      switch (group.__n5feceb66ffc86f38d952786c())
      {
        case DmlChartType.BarChart:
        case DmlChartType.Bar3DChart:
          BarDirection barDirection = (BarDirection) group.GetAttributes().anie(DmlChartAttrs.BarDir);
          if (barDirection == BarDirection.Bar)
          {
            // The cast throws InvalidCastException if a bar group does not implement IPositioned.
            IPositioned chart1 = (IPositioned) group;
            if (!chart1.Origin().uzq())
            {
              chart1.Origin().uyp(AxisPosition.Left);
              ChartAxisBuilder.ApplyAxisStyle(chart1.Origin());
            }
            if (chart1.__n4e07408562bedb8b60ce05c1().uzq())
            {
              chart1.__n4e07408562bedb8b60ce05c1().uyp(AxisPosition.Bottom);
              ChartAxisBuilder.ApplyAxisStyle(chart1.__n4e07408562bedb8b60ce05c1());
            }
          }
          break;
      }
    }
  }

  /// <summary>
  /// Reads one chart group: the current element's name picks the chart type, ChartBuilder.aezx
  /// creates the group, and the loop passes that same name to ReadToElement.
  /// </summary>
  private ChartBase ReadChartGroup()
  {
    string str = this.ReaderSource.CurrentLocalName();
    DmlChartType chartType = ChartReader.ParseChartType(str);
    ChartBase Object = ChartBuilder.aezx(chartType);
    while (this.ReaderSource.ReadToElement(str))
    {
      string name = this.ReaderSource.CurrentLocalName();
      if (name == null)
      {
        this.oyu();
        continue;
      }
      // The attribute names read below often differ from the element names (ratio, groupType,
      // cubeType, style), and several elements share one attribute name, so renaming a key here
      // does not change which attribute is read.
      if (LookupTables.StringIndexTableAumf == null)
      {
        Dictionary<string, int> dictionary = new Dictionary<string, int>(32);
        dictionary.Add("categoryColorMap", 0);
        dictionary.Add("dataLabels", 1);
        dictionary.Add("downDropLines", 2);
        dictionary.Add("dataPoints", 3);
        dictionary.Add("dataLabel", 4);
        dictionary.Add("barProportionate", 5);
        dictionary.Add("gapDepth", 6);
        dictionary.Add("barRule", 7);
        dictionary.Add("gapWidth", 8);
        dictionary.Add("dataPointStyle", 9);
        dictionary.Add("gapOverlap", 10);
        dictionary.Add("upDropLines", 11);
        dictionary.Add("depth", 12);
        dictionary.Add("depthMultiplier", 13);
        dictionary.Add("scaledPie", 14);
        dictionary.Add("dataPointsColor", 15);
        dictionary.Add("startAngle", 16);
        dictionary.Add("innerRadius", 17);
        dictionary.Add("hiLowLines", 18);
        dictionary.Add("showMarker", 19);
        dictionary.Add("categoryDataPoints", 20);
        dictionary.Add("upFormat", 21);
        dictionary.Add("intercept", 22);
        dictionary.Add("plotOptions", 23);
        dictionary.Add("outerRadius", 24);
        dictionary.Add("originRatio", 25);
        dictionary.Add("intercepts", 26);
        dictionary.Add("chartFormat", 27);
        dictionary.Add("dataPointColor", 28);
        dictionary.Add("bandFormat", 29);
        dictionary.Add("categoryDataPoint", 30);
        dictionary.Add("downFormat", 31);
        LookupTables.StringIndexTableAumf = dictionary;
      }
      int num;
      if (!LookupTables.StringIndexTableAumf.TryGetValue(name, out num))
      {
        this.oyu();
        continue;
      }
      switch (num)
      {
        case 0:
          Object.AddAxisId(this.ReaderSource.GetAttributeIntOrDefault("categoryColorMap", 0));
          break;
        case 1:
          Object.GetAttributes().anie(DmlChartAttrs.DLbls, this.Layout.yxq(this.ReaderSource));
          break;
        case 2:
          // downDropLines and hiLowLines first set the matching visibility flag to true, then pass
          // the LineStyle held under DropLines or HiLowLines to Layout.yxb with the reader, so the
          // element's presence alone sets the flag.
          Object.GetAttributes().anie(DmlChartAttrs.IsDropLinesVisible, true);
          this.Layout.yxb(this.ReaderSource, (LineStyle) Object.GetAttributes().anie(DmlChartAttrs.DropLines));
          break;
        case 3:
          ChartSeries series = this.Serializer.WriteAction(this.ReaderSource);
          // A series whose aqnc() is 0 is read but not added to the group.
          if (series.aqnc() > 0)
            Object.__n5feceb66ffc86f38d952786c(series);
          break;
        case 4:
          Object.GetAttributes().anie(DmlChartAttrs.VaryColors, this.ReaderSource.GetAttributeBoolOrDefault("showDataPointColor", true));
          break;
        case 5:
          Object.GetAttributes().anie(DmlChartAttrs.Grouping, EnumParsers.ParseGrouping(this.ReaderSource.GetAttributeOrDefault("groupType", "")));
          break;
        case 6:
          // Defaults when the attribute is absent: gap depth and gap width 150; overlap, bubble
          // scale and first slice angle 0; hole size 10; second pie size 75; split position 0.0.
          Object.GetAttributes().anie(DmlChartAttrs.GapDepth, this.ReaderSource.GetAttributeIntOrDefault("ratio", 150));
          break;
        case 7:
          Object.GetAttributes().anie(DmlChartAttrs.BarDir, EnumParsers.ParseBarDirection(this.ReaderSource.GetAttributeOrDefault("cubeType", "")));
          break;
        case 8:
          Object.GetAttributes().anie(DmlChartAttrs.GapWidth, this.ReaderSource.GetAttributeIntOrDefault("ratio", 150));
          break;
        case 9:
          Object.GetAttributes().anie(DmlChartAttrs.Shape, EnumParsers.ParseShape(this.ReaderSource.GetAttributeOrDefault("displayName", "")));
          break;
        case 10:
          Object.GetAttributes().anie(DmlChartAttrs.Overlap, this.ReaderSource.GetAttributeIntOrDefault("ratio", 0));
          break;
        case 11:
          this.Layout.yxb(this.ReaderSource, (LineStyle) Object.GetAttributes().anie(DmlChartAttrs.SerLines));
          break;
        case 12:
          Object.GetAttributes().anie(DmlChartAttrs.Bubble3D, this.ReaderSource.GetAttributeBoolOrDefault("distance", true));
          break;
        case 13:
          Object.GetAttributes().anie(DmlChartAttrs.BubbleScale, this.ReaderSource.GetAttributeIntOrDefault("ratio", 0));
          break;
        case 14:
          Object.GetAttributes().anie(DmlChartAttrs.ShowNegBubbles, this.ReaderSource.GetAttributeBoolOrDefault("showNegative", true));
          break;
        case 15:
          Object.GetAttributes().anie(DmlChartAttrs.SizeRepresents, EnumParsers.ParseSizeRepresents(this.ReaderSource.GetAttributeOrDefault("barProportionate", "")));
          break;
        case 16:
          Object.GetAttributes().anie(DmlChartAttrs.FirstSliceAng, this.ReaderSource.GetAttributeIntOrDefault("startAngle", 0));
          break;
        case 17:
          Object.GetAttributes().anie(DmlChartAttrs.HoleSize, this.ReaderSource.GetAttributeIntOrDefault("innerRadius", 10));
          break;
        case 18:
          Object.GetAttributes().anie(DmlChartAttrs.IsHiLowLinesVisible, true);
          this.Layout.yxb(this.ReaderSource, (LineStyle) Object.GetAttributes().anie(DmlChartAttrs.HiLowLines));
          break;
        case 19:
          Object.GetAttributes().anie(DmlChartAttrs.ShowMarker, this.ReaderSource.GetAttributeBoolOrDefault("marker", true));
          break;
        case 20:
          Object.GetAttributes().anie(DmlChartAttrs.Smooth, this.ReaderSource.GetAttributeBoolOrDefault("curve", true));
          break;
        case 21:
          this.Layout.yxb(this.ReaderSource, (RenderSettings) Object.GetAttributes().anie(DmlChartAttrs.UpDownBars));
          break;
        case 22:
          Object.GetAttributes().anie(DmlChartAttrs.CustSplit, this.Layout.yxj(this.ReaderSource));
          break;
        case 23:
          Object.GetAttributes().anie(DmlChartAttrs.OfPieType, EnumParsers.ParseOfPieType(this.ReaderSource.GetAttributeOrDefault("plotOptions", "")));
          break;
        case 24:
          Object.GetAttributes().anie(DmlChartAttrs.SecondPieSize, this.ReaderSource.GetAttributeIntOrDefault("outerRadius", 75));
          break;
        case 25:
          Object.GetAttributes().anie(DmlChartAttrs.SplitPos, this.ReaderSource.GetAttributeDoubleOrDefault("ratio", 0.0));
          break;
        case 26:
          Object.GetAttributes().anie(DmlChartAttrs.SplitType, EnumParsers.ParseSplitType(this.ReaderSource.GetAttributeOrDefault("splitType", "")));
          break;
        case 27:
          Object.GetAttributes().anie(DmlChartAttrs.RadarStyle, EnumParsers.ParseRadarStyle(this.ReaderSource.GetAttributeOrDefault("style", "")));
          break;
        case 28:
          Object.GetAttributes().anie(DmlChartAttrs.ScatterStyle, EnumParsers.ParseScatterStyle(this.ReaderSource.GetAttributeOrDefault("style", "")));
          break;
        case 29:
          // bandFormat reads through oyq() rather than ReaderSource, as ReadExtensions does.
          this.Layout.yxb(this.oyq(), (BandFormatsModel) Object.GetAttributes().anie(DmlChartAttrs.BandFmts));
          break;
        case 30:
          Object.GetAttributes().anie(DmlChartAttrs.Wireframe, this.ReaderSource.GetAttributeBoolOrDefault("wireFrame", true));
          break;
        case 31:
          this.oyt();
          break;
        default:
          this.oyu();
          break;
      }
    }
    // PopulateValues runs once, after all children are read, so it sees every axis id, series and
    // attribute set above.
    Object.PopulateValues();
    return Object;
  }

  /// <summary>
  /// Maps a group element name to its DmlChartType; for example, pie3D gives index 9 and then
  /// Pie3DChart. A null or unknown name throws ArgumentException with the message BindItem, and the
  /// table is built on the first call and then shared.
  /// </summary>
  private static DmlChartType ParseChartType(string name)
  {
    if (LookupTables.aumg == null)
    {
      Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
      dictionary.Add("area3D", 0);
      dictionary.Add("area", 1);
      dictionary.Add("bar3D", 2);
      dictionary.Add("bar", 3);
      dictionary.Add("bubble", 4);
      dictionary.Add("doughnut", 5);
      dictionary.Add("line3D", 6);
      dictionary.Add("line", 7);
      dictionary.Add("ofPie", 8);
      dictionary.Add("pie3D", 9);
      dictionary.Add("pie", 10);
      dictionary.Add("radar", 11);
      dictionary.Add("scatter", 12);
      dictionary.Add("stock", 13);
      dictionary.Add("surface3D", 14);
      dictionary.Add("surface", 15);
      LookupTables.aumg = dictionary;
    }
    int num;
    if (name != null && LookupTables.aumg.TryGetValue(name, out num))
    {
      switch (num)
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
    throw new ArgumentException("BindItem");
  }
}
