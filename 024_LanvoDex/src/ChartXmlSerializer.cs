/*
 * Reads a chart element into a ControlNode. The outer ReadChart takes a string from the part's
 * "Char" entries, loads an XmlDocument from it through dse(), and re-reads that document through a
 * new PackagePart. Parsing then goes down four levels: chart space, chart element, plot area,
 * chart groups. Each level is a loop that looks up child element names in an OperatorTable
 * dictionary and switches on the integer it finds. The four codecs are built lazily from dse() and
 * kept for the serializer's lifetime, so every nested reader shares the same instances.
 */
using System;
using System.Collections;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartXmlSerializer : ChartSerializerBase
{
	/// <summary>
	/// The four codec fields start null and are filled on first use by the matching property below.
	/// Read them through those properties; used directly, they may still be null.
	/// </summary>
	private ExtensionCodec extensions;

	private TextCodec texts;

	private ShapeCodec shapes;

	private SeriesCodec series;

	/// <summary>
	/// Each property builds its codec from dse() on first access and returns that same instance
	/// afterwards.
	/// </summary>
	private ShapeCodec Shapes
	{
		get
		{
			if (shapes == null)
			{
				shapes = new ShapeCodec(dse());
			}
			return shapes;
		}
	}

	private SeriesCodec Series
	{
		get
		{
			if (series == null)
			{
				series = new SeriesCodec(dse());
			}
			return series;
		}
	}

	private ExtensionCodec Extensions
	{
		get
		{
			if (extensions == null)
			{
				extensions = new ExtensionCodec(dse());
			}
			return extensions;
		}
	}

	private TextCodec Texts
	{
		get
		{
			if (texts == null)
			{
				texts = new TextCodec(dse());
			}
			return texts;
		}
	}

	public ChartXmlSerializer(ReaderContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Returns null in three cases: the part is not on a "c:chart" element, the collected text
	/// fails AlignmentHelper.ablu, or no document comes back for it. Only after all three checks
	/// pass is a node built and filled from a fresh part over the loaded document.
	/// </summary>
	internal ControlNode ReadChart(PackagePart part)
	{
		if (part.fqc() != "c:chart")
		{
			return null;
		}
		string text = null;
		// Scans every child entry. If "Char" appears more than once, the last value wins. If it
		// never appears, text stays null and AlignmentHelper.ablu decides what happens next.
		while (part.fql())
		{
			string name = part.fqc();
			if (name != null && name == "Char")
			{
				text = part.fqe();
			}
		}
		if (!AlignmentHelper.ablu(text))
		{
			return null;
		}
		XmlDocument document = dse().__n4b227777d4dd1fc61c6f884f().__n4e07408562bedb8b60ce05c1(text);
		if (document == null)
		{
			return null;
		}
		// The node is built with the same text that was used to load the document.
		ControlNode chart = new ControlNode(text);
		PackagePart chartPart = new PackagePart(PartUriFactory.aekg(document), (Hashtable)null);
		ReadChart(chartPart, chart);
		return chart;
	}

	/// <summary>
	/// dsf(part) is called before ReadChartSpace, which reads everything through ElementReader.
	/// </summary>
	internal void ReadChart(PackagePart part, ControlNode chart)
	{
		dsf(part);
		ReadChartSpace(chart);
	}

	/// <summary>
	/// Loops until the reader leaves the "c:chart" element. Unknown names go to dsh and cases 11–13
	/// go to dsg; neither ends the loop. chart.fum and chart.fus are called with different argument
	/// types, so the case decides the overload: case 0 passes an AxisOptions, case 1 a bool, case 8
	/// an int.
	/// </summary>
	private void ReadChartSpace(ControlNode chart)
	{
		while (ElementReader.__ne7f6c011776e8db7cd330b54("c:chart"))
		{
			string text = ElementReader.fqc();
			int value;
			if (text != null && OperatorTable.afjd.TryGetValue(text, out value))
			{
				switch (value)
				{
				case 0:
					// ReadChartElement consumes child elements in its own loop before this loop
					// resumes.
					chart.fum(ReadChartElement());
					break;
				case 1:
					chart.fum(ElementReader.fqd("Char", true));
					break;
				case 2:
					chart.fuq(ElementReader.fqd("Char", ""));
					break;
				case 3:
					chart.fus(ElementReader.fqd("Char", ""));
					break;
				case 4:
					chart.fum(Shapes.mui(ElementReader));
					break;
				case 5:
					chart.fum(Shapes.mup(ElementReader));
					break;
				case 6:
					chart.fus(ElementReader.fqd("Char", true));
					break;
				case 7:
					Shapes.muj(ElementReader, chart.Header());
					break;
				case 8:
					chart.fum(ElementReader.fqd("Char", 0));
					break;
				case 9:
					Shapes.mui(ElementReader, chart.Toolbar());
					break;
				case 10:
					chart.fum(ElementReader.fqd("Char", ""));
					// Texts.fyj runs only after fum has stored the string, and it receives both
					// the node and its Title().
					Texts.fyj(chart, chart.Title());
					break;
				case 11:
				case 12:
				case 13:
					dsg();
					break;
				}
			}
			else
			{
				dsh();
			}
		}
	}

	/// <summary>
	/// Builds an AxisOptions with the same loop shape, using table afje. Case 6 nests ReadPlotArea,
	/// so the whole plot area is read before this loop continues.
	/// </summary>
	private AxisOptions ReadChartElement()
	{
		AxisOptions options = new AxisOptions();
		while (ElementReader.__ne7f6c011776e8db7cd330b54("c:chart"))
		{
			string text = ElementReader.fqc();
			int value;
			if (text != null && OperatorTable.afje.TryGetValue(text, out value))
			{
				switch (value)
				{
				case 0:
					options.lnb(ElementReader.fqd("Char", true));
					break;
				case 1:
					options.lne(Shapes.mus(ElementReader));
					break;
				case 2:
					// The raw string goes through ValueConverter.fse before lnc stores it.
					options.lnc(ValueConverter.fse(ElementReader.fqd("Char", "")));
					break;
				case 3:
					options.lnb(Shapes.mus(ElementReader));
					break;
				case 4:
					options.lnc(Shapes.muk(ElementReader));
					break;
				case 5:
					options.lnc(Shapes.mum(ElementReader));
					break;
				case 6:
					options.lnc(ReadPlotArea());
					break;
				case 7:
					options.lnc(ElementReader.fqd("Char", true));
					break;
				case 8:
					options.lne(ElementReader.fqd("Char", true));
					break;
				case 9:
					options.lnc(Shapes.mus(ElementReader));
					break;
				case 10:
					options.__n4b227777d4dd1fc61c6f884f(Shapes.mun(ElementReader));
					break;
				case 11:
					options.lnc(Shapes.muo(ElementReader));
					break;
				case 12:
					dsg();
					break;
				}
			}
			else
			{
				dsh();
			}
		}
		return options;
	}

	/// <summary>
	/// All sixteen cases 0–15 go to ReadChartGroup. That method throws ArgumentException unless the
	/// current element name is one of the sixteen names GetChartType accepts. Each group that is
	/// read becomes a ChartHost added through rlz. Cases 16–19 share one extension reader.
	/// </summary>
	private AxisCollection ReadPlotArea()
	{
		AxisCollection plotArea = new AxisCollection();
		while (ElementReader.__ne7f6c011776e8db7cd330b54("c:chart"))
		{
			string text = ElementReader.fqc();
			int value;
			if (text != null && OperatorTable.afjf.TryGetValue(text, out value))
			{
				switch (value)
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
					plotArea.rlz(ReadChartGroup());
					break;
				case 16:
				case 17:
				case 18:
				case 19:
					plotArea.rlx(Extensions.yis(ElementReader));
					break;
				case 20:
					plotArea.rlx(Shapes.muu(ElementReader));
					break;
				case 21:
					plotArea.rlx(Shapes.mur(ElementReader));
					break;
				case 22:
					// Unlike cases 20 and 21, case 22 passes the object from rlx() for muj to
					// fill, instead of storing a returned value.
					Shapes.muj(ElementReader, plotArea.rlx());
					break;
				case 23:
					dsg();
					break;
				}
			}
			else
			{
				dsh();
			}
		}
		return plotArea;
	}

	/// <summary>
	/// Captures the current element name before looping. The name both chooses the chart type and
	/// marks where the loop ends, so the loop stops at the end of this group rather than at
	/// "c:chart". For example, on "c:barChart" the type is BarChart and children are read until
	/// that element closes.
	/// </summary>
	private ChartHost ReadChartGroup()
	{
		string text = ElementReader.fqc();
		// Throws ArgumentException before anything is created if the name is not one of
		// GetChartType's sixteen.
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType chartType = GetChartType(text);
		ChartHost chart = ChartFactory.rma(chartType);
		while (ElementReader.__ne7f6c011776e8db7cd330b54(text))
		{
			string text2 = ElementReader.fqc();
			int value;
			if (text2 != null && OperatorTable.afjg.TryGetValue(text2, out value))
			{
				switch (value)
				{
				case 0:
					chart.dqc(ElementReader.fqd("Char", 0));
					break;
				case 1:
					chart.dpy().zul(DmlChartAttrs.DLbls, Shapes.mux(ElementReader));
					break;
				case 2:
					// The visibility flag is set before the lines are read, so it is true even
					// when the element carries nothing. The one-argument zul yields the stored
					// value, which is cast to AxisLine and filled by mui.
					chart.dpy().zul(DmlChartAttrs.IsDropLinesVisible, true);
					Shapes.mui(ElementReader, (AxisLine)chart.dpy().zul(DmlChartAttrs.DropLines));
					break;
				case 3:
				{
					// A series is attached only when utd() is above zero. A series whose utd() is
					// 0 is still read, which advances the reader, but it is then dropped.
					ChartSeries chartSeries = Series.fyp(ElementReader);
					if (chartSeries.utd() > 0)
					{
						chart.__n5feceb66ffc86f38d952786c(chartSeries);
					}
					break;
				}
				case 4:
					chart.dpy().zul(DmlChartAttrs.VaryColors, ElementReader.fqd("Char", true));
					break;
				case 5:
					chart.dpy().zul(DmlChartAttrs.Grouping, ValueConverter.frz(ElementReader.fqd("Char", "")));
					break;
				case 6:
					// The literal passed with "Char" differs per attribute: 150 for GapDepth and
					// GapWidth, 10 for HoleSize, 75 for SecondPieSize, 0.0 for SplitPos. Its type
					// also decides whether fqd gives back an int, a double, a bool or a string.
					chart.dpy().zul(DmlChartAttrs.GapDepth, ElementReader.fqd("Char", 150));
					break;
				case 7:
					chart.dpy().zul(DmlChartAttrs.BarDir, ValueConverter.fry(ElementReader.fqd("Char", "")));
					break;
				case 8:
					chart.dpy().zul(DmlChartAttrs.GapWidth, ElementReader.fqd("Char", 150));
					break;
				case 9:
					chart.dpy().zul(DmlChartAttrs.Shape, ValueConverter.fst(ElementReader.fqd("Char", "")));
					break;
				case 10:
					chart.dpy().zul(DmlChartAttrs.Overlap, ElementReader.fqd("Char", 0));
					break;
				case 11:
					Shapes.mui(ElementReader, (AxisLine)chart.dpy().zul(DmlChartAttrs.SerLines));
					break;
				case 12:
					chart.dpy().zul(DmlChartAttrs.Bubble3D, ElementReader.fqd("Char", true));
					break;
				case 13:
					chart.dpy().zul(DmlChartAttrs.BubbleScale, ElementReader.fqd("Char", 0));
					break;
				case 14:
					chart.dpy().zul(DmlChartAttrs.ShowNegBubbles, ElementReader.fqd("Char", true));
					break;
				case 15:
					chart.dpy().zul(DmlChartAttrs.SizeRepresents, ValueConverter.fsu(ElementReader.fqd("Char", "")));
					break;
				case 16:
					chart.dpy().zul(DmlChartAttrs.FirstSliceAng, ElementReader.fqd("Char", 0));
					break;
				case 17:
					chart.dpy().zul(DmlChartAttrs.HoleSize, ElementReader.fqd("Char", 10));
					break;
				case 18:
					chart.dpy().zul(DmlChartAttrs.IsHiLowLinesVisible, true);
					Shapes.mui(ElementReader, (AxisLine)chart.dpy().zul(DmlChartAttrs.HiLowLines));
					break;
				case 19:
					chart.dpy().zul(DmlChartAttrs.ShowMarker, ElementReader.fqd("Char", true));
					break;
				case 20:
					chart.dpy().zul(DmlChartAttrs.Smooth, ElementReader.fqd("Char", true));
					break;
				case 21:
					// UpDownBars is cast to ArrowSizing rather than AxisLine, so a different mui
					// overload fills it.
					Shapes.mui(ElementReader, (ArrowSizing)chart.dpy().zul(DmlChartAttrs.UpDownBars));
					break;
				case 22:
					chart.dpy().zul(DmlChartAttrs.CustSplit, Shapes.muq(ElementReader));
					break;
				case 23:
					chart.dpy().zul(DmlChartAttrs.OfPieType, ValueConverter.fsn(ElementReader.fqd("Char", "")));
					break;
				case 24:
					chart.dpy().zul(DmlChartAttrs.SecondPieSize, ElementReader.fqd("Char", 75));
					break;
				case 25:
					chart.dpy().zul(DmlChartAttrs.SplitPos, ElementReader.fqd("Char", 0.0));
					break;
				case 26:
					chart.dpy().zul(DmlChartAttrs.SplitType, ValueConverter.fsv(ElementReader.fqd("Char", "")));
					break;
				case 27:
					chart.dpy().zul(DmlChartAttrs.RadarStyle, ValueConverter.fsr(ElementReader.fqd("Char", "")));
					break;
				case 28:
					chart.dpy().zul(DmlChartAttrs.ScatterStyle, ValueConverter.fss(ElementReader.fqd("Char", "")));
					break;
				case 29:
					chart.dpy().zul(DmlChartAttrs.BandFmts, Shapes.mul(ElementReader));
					break;
				case 30:
					chart.dpy().zul(DmlChartAttrs.Wireframe, ElementReader.fqd("Char", true));
					break;
				case 31:
					dsg();
					break;
				}
			}
			else
			{
				dsh();
			}
		}
		// dqd runs once, after every child of the group has been consumed, so it sees all the
		// attributes and series set above.
		chart.dqd();
		return chart;
	}

	/// <summary>
	/// Maps a chart-group element name to its DmlChartType. Any other name, including null, falls
	/// to default and throws ArgumentException with an empty message.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType(string elementName)
	{
		switch (elementName)
		{
		case "c:areaChart_3D":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart;
		case "c:lineChart_3D":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart;
		case "c:pie3DChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart;
		case "c:doughnutChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
		case "c:barChart3D":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart;
		case "c:surface3D":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
		case "c:ofPieChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart;
		case "c:barChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart;
		case "c:stockChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart;
		case "c:pieChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart;
		case "c:scatterChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart;
		case "c:radarChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart;
		case "c:bubbleChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart;
		case "c:surfaceChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart;
		case "c:lineChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart;
		case "c:areaChart":
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart;
		default:
			throw new ArgumentException("");
		}
	}
}
