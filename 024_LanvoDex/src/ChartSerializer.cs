/// <summary>
/// Reads a chart part into an in-memory chart model by walking its XML with a cursor-style reader.
/// ReadChart(ActionNode) takes an id from the current element's attributes and loads that part's
/// XML. It then installs a fresh reader and descends ReadChartSpace, ReadChartElement, ReadPlotArea
/// and ReadPlot. Each level loops over its children, maps each local name to a case number through
/// a dictionary kept in OperatorTable and built on first use, and then stores a value, hands the
/// reader to a helper, or skips the element. The four helpers are created lazily from the same
/// context and reused for the serializer's lifetime.
/// </summary>
internal class ChartSerializer : BaseChartWriter
{
	/// <summary>
	/// Created by GetTextWriter on first use; only the axis cases of ReadPlotArea ask for it.
	/// </summary>
	private TextWriter textWriter;

	/// <summary>
	/// Created by GetShapeWriter on first use; only the user-shapes case of ReadChartSpace needs
	/// it.
	/// </summary>
	private ShapeWriter shapeWriter;

	/// <summary>
	/// Created by GetSeriesWriter on first use; it handles most nested formats, labels, titles and
	/// layouts at every level.
	/// </summary>
	private SeriesWriter seriesWriter;

	/// <summary>
	/// Created by GetAxisWriter on first use; ReadPlot uses it to read series.
	/// </summary>
	private AxisWriter axisWriter;

	/// <summary>
	/// Only forwards the context to the base class; all four helper fields stay null until a
	/// reading method first asks for them.
	/// </summary>
	public ChartSerializer(ElementContext2 context)
		: base(context)
	{
	}

	/// <summary>
	/// Returns the cached SeriesWriter, building it with GetContext() on the first call, so every
	/// read through this serializer shares one instance.
	/// </summary>
	private SeriesWriter GetSeriesWriter()
	{
		if (seriesWriter == null)
		{
			seriesWriter = new SeriesWriter(GetContext());
		}
		return seriesWriter;
	}

	/// <summary>
	/// Same lazy pattern: one AxisWriter per serializer, built on first request.
	/// </summary>
	private AxisWriter GetAxisWriter()
	{
		if (axisWriter == null)
		{
			axisWriter = new AxisWriter(GetContext());
		}
		return axisWriter;
	}

	/// <summary>
	/// Same lazy pattern for the TextWriter that reads axes.
	/// </summary>
	private TextWriter GetTextWriter()
	{
		if (textWriter == null)
		{
			textWriter = new TextWriter(GetContext());
		}
		return textWriter;
	}

	/// <summary>
	/// Same lazy pattern for the ShapeWriter that reads user shapes.
	/// </summary>
	private ShapeWriter GetShapeWriter()
	{
		if (shapeWriter == null)
		{
			shapeWriter = new ShapeWriter(GetContext());
		}
		return shapeWriter;
	}

	/// <summary>
	/// Returns null in three cases: the current element has the wrong name, no usable id attribute
	/// is found, or the part cannot be loaded. Otherwise the caller's node is used only for its
	/// attributes, and the chart body is read from a separate reader over the loaded part.
	/// </summary>
	internal XmlElementNode ReadChart(ActionNode node)
	{
		if (node.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			return null;
		}
		string relationId = null;
		// Walks every attribute of the element; if the matching name appears more than once, the
		// last value wins.
		while (node.MoveToNextAttribute())
		{
			string name = node.LocalName();
			if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				relationId = node.Value();
			}
		}
		// A missing or empty id stops here, before the document is asked to load anything.
		if (!StringHelper.HasValue(relationId))
		{
			return null;
		}
		// LoadPartXml resolves the id to an XML document; a null result makes the whole read
		// return null rather than an empty chart.
		System.Xml.XmlDocument document = GetContext().GetDocument()
			.LoadPartXml(relationId);
		if (document == null)
		{
			return null;
		}
		// The result node is constructed with the id, so each returned chart carries the id it was
		// loaded from.
		XmlElementNode chart = new XmlElementNode(relationId);
		// A new reader over the loaded part; the null second argument means no lookup table is
		// handed to it.
		ActionNode reader = new ActionNode(XmlConverter.CreateReader(document), (System.Collections.Hashtable)null);
		// Switches the serializer's Reader to the part reader; after this, Reader no longer refers
		// to the caller's node.
		ReadChart(reader, chart);
		return chart;
	}

	/// <summary>
	/// SetReader must run before ReadChartSpace because every Read method in this class works
	/// through the Reader property; the node is expected to already sit on the chart-space root.
	/// </summary>
	internal void ReadChart(ActionNode node, XmlElementNode chart)
	{
		SetReader(node);
		ReadChartSpace(chart);
	}

	private void ReadChartSpace(XmlElementNode chart)
	{
		// MoveToNextChild with the parent's name limits the loop to that element's children and
		// ends when its end is reached.
		while (Reader.MoveToNextChild(LanvoDex.Actions.PdfNamedAction.b("", 15)))
		{
			string name = Reader.LocalName();
			// A child without a local name cannot be matched and is skipped as unknown.
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}
			// The name table is built on the first call and kept in OperatorTable, so later calls
			// only look it up; its capacity of 14 equals the number of entries added.
			if (OperatorTable.ChartSpaceElements == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(14);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 13);
				OperatorTable.ChartSpaceElements = dictionary;
			}
			// Names missing from the table are skipped as unknown, so unexpected elements do not
			// stop the loop.
			if (!OperatorTable.ChartSpaceElements.TryGetValue(name, out int value))
			{
				SkipUnknownElement();
				continue;
			}
			switch (value)
			{
			// The nested chart element is parsed by ReadChartElement, which recurses further down
			// through the plot area to the individual plots.
			case 0:
				chart.Set(ReadChartElement());
				break;
			case 1:
				// The literal passed to ReadAttribute selects its overload: true for bool, an
				// empty string for string, 0 for int.
				chart.Set(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 15), true));
				break;
			case 2:
				chart.Format(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 15), ""));
				break;
			case 3:
				chart.Option(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 15), ""));
				break;
			case 4:
				chart.Set(GetSeriesWriter().ReadFormat(Reader));
				break;
			case 5:
				chart.Set(GetSeriesWriter().ReadTextBody(Reader));
				break;
			case 6:
				chart.Option(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 15), true));
				break;
			case 7:
				// Fills the chart's existing shape-properties object in place instead of replacing
				// it through Set.
				GetSeriesWriter().ReadShapeProperties(Reader, chart.ShapeProperties());
				break;
			case 8:
				chart.Set(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 15), 0));
				break;
			case 9:
				// Like case 7, the format object the chart already holds is filled in place.
				GetSeriesWriter().ReadFormat(Reader, chart.Format());
				break;
			case 10:
				// Set runs before ReadUserShapes, which receives the same chart, so the stored
				// string is already on the chart during that call.
				chart.Set(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 15), ""));
				GetShapeWriter().ReadUserShapes(chart, chart.UserShapes());
				break;
			case 11:
			// These three names are recognised but their content is ignored; they go to
			// SkipElement rather than SkipUnknownElement.
			case 12:
			case 13:
				SkipElement();
				break;
			default:
				SkipUnknownElement();
				break;
			}
		}
	}

	/// <summary>
	/// Builds a SeriesAttributes from the children of the current element. Each recognised child
	/// updates one member through Assign, Store or Apply. The method stops when MoveToNextChild
	/// reports the end of this element.
	/// </summary>
	private SeriesAttributes ReadChartElement()
	{
		SeriesAttributes chart = new SeriesAttributes();
		while (Reader.MoveToNextChild(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}
			// Built once like the chart-space table; capacity 13 matches the 13 entries.
			if (OperatorTable.ChartElements == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(13);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 12);
				OperatorTable.ChartElements = dictionary;
			}
			if (!OperatorTable.ChartElements.TryGetValue(name, out int value))
			{
				SkipUnknownElement();
				continue;
			}
			switch (value)
			{
			case 0:
				chart.Assign(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 8), true));
				break;
			case 1:
				// ReadSurface serves three cases here (1, 3 and 9); which member receives the
				// result depends only on calling Store, Assign or Apply.
				chart.Store(GetSeriesWriter().ReadSurface(Reader));
				break;
			case 2:
				// The raw attribute string is converted by ChartAttrConverter before being stored,
				// so the chart keeps a typed value rather than text.
				chart.Apply(ChartAttrConverter.ToBlanksAs(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 8), "")));
				break;
			case 3:
				chart.Assign(GetSeriesWriter().ReadSurface(Reader));
				break;
			case 4:
				chart.Apply(GetSeriesWriter().ReadLegend(Reader));
				break;
			case 5:
				chart.Apply(GetSeriesWriter().ReadTitle(Reader));
				break;
			case 6:
				// Descends into the plot area; the returned AxisAttributes holds every plot, axis,
				// data table and layout found there.
				chart.Apply(ReadPlotArea());
				break;
			case 7:
				chart.Apply(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 8), true));
				break;
			case 8:
				chart.Store(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 8), true));
				break;
			case 9:
				chart.Apply(GetSeriesWriter().ReadSurface(Reader));
				break;
			case 10:
				// Pivot formats are read as a whole by SeriesWriter and stored through their own
				// setter.
				chart.SetPivotFormats(GetSeriesWriter().ReadPivotFormats(Reader));
				break;
			case 11:
				chart.Apply(GetSeriesWriter().ReadView3D(Reader));
				break;
			case 12:
				// Recognised but ignored child.
				SkipElement();
				break;
			default:
				SkipUnknownElement();
				break;
			}
		}
		return chart;
	}

	/// <summary>
	/// Collects every plot and axis element under the plot area. One plot area can hold several
	/// plots; for example, a bar plot followed by a line plot gives two AddChart calls on the same
	/// object.
	/// </summary>
	private AxisAttributes ReadPlotArea()
	{
		AxisAttributes plotArea = new AxisAttributes();
		while (Reader.MoveToNextChild(LanvoDex.Actions.PdfNamedAction.b("", 9)))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}
			// Built once; capacity 24 matches the 24 entries.
			if (OperatorTable.PlotAreaElements == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(24);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 13);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 14);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 15);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 16);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 17);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 18);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 19);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 20);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 21);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 22);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), 23);
				OperatorTable.PlotAreaElements = dictionary;
			}
			if (!OperatorTable.PlotAreaElements.TryGetValue(name, out int value))
			{
				SkipUnknownElement();
				continue;
			}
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
				// Cases 0 to 15 all go to ReadPlot, which picks the plot type from the element
				// name through GetChartType; a name that GetChartType does not know throws
				// ArgumentException there.
				plotArea.AddChart(ReadPlot());
				break;
			case 16:
			case 17:
			case 18:
			case 19:
				// Four axis cases share one reader; TextWriter.ReadAxis works out the kind from
				// the reader itself.
				plotArea.Element(GetTextWriter().ReadAxis(Reader));
				break;
			case 20:
				plotArea.Element(GetSeriesWriter().ReadDataTable(Reader));
				break;
			case 21:
				// The layout is read by SeriesWriter and stored on the plot area through the same
				// Element method.
				plotArea.Element(GetSeriesWriter().ReadLayout(Reader));
				break;
			case 22:
				// Shape properties are written into the object returned by plotArea.Element(), not
				// stored through a setter.
				GetSeriesWriter().ReadShapeProperties(Reader, plotArea.Element());
				break;
			case 23:
				// Recognised but ignored child of the plot area.
				SkipElement();
				break;
			default:
				SkipUnknownElement();
				break;
			}
		}
		return plotArea;
	}

	/// <summary>
	/// Reads one plot element. Its name is captured before the loop because LocalName changes once
	/// the reader moves to a child, and the loop bound needs the parent name. Attributes go into
	/// the plot created by ChartFactory for that type, and Complete runs once all children are
	/// read.
	/// </summary>
	private Annotation ReadPlot()
	{
		string elementName = Reader.LocalName();
		// Throws ArgumentException for a null or unrecognised name, so no plot is created for
		// unknown plot types.
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType chartType = GetChartType(elementName);
		Annotation plot = ChartFactory.Create(chartType);
		while (Reader.MoveToNextChild(elementName))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}
			// Built once; capacity 32 matches the 32 entries.
			if (OperatorTable.ChartTypeElements == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(32);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 13);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 14);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 15);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 16);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 17);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 18);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 19);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 20);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 21);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 22);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 23);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 24);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 25);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 26);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 27);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 28);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 29);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 30);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 31);
				OperatorTable.ChartTypeElements = dictionary;
			}
			if (!OperatorTable.ChartTypeElements.TryGetValue(name, out int value))
			{
				SkipUnknownElement();
				continue;
			}
			switch (value)
			{
			case 0:
				// Each occurrence adds one axis id, so a plot with two axis-id children ends up
				// with two ids in reading order.
				plot.AddAxisId(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 0));
				break;
			case 1:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DLbls, GetSeriesWriter().ReadDataLabels(Reader));
				break;
			case 2:
				// Presence alone marks the lines visible; the format is then read into the style
				// object returned by the property getter.
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsDropLinesVisible, true);
				GetSeriesWriter().ReadFormat(Reader, (ChartGridStyle)plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines));
				break;
			case 3:
				// A series that reads back with a count of zero is dropped, so the plot gets only
				// series with data.
				ChartBounds series = GetAxisWriter().ReadSeries(Reader);
				if (series.Count() > 0)
				{
					plot.AddSeries(series);
				}
				break;
			case 4:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.VaryColors, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), true));
				break;
			case 5:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, ChartAttrConverter.ToGrouping(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 6:
				// Integer literals here are passed to the int overload: GapDepth and GapWidth pass
				// 150, HoleSize 10, SecondPieSize 75, the others 0.
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 150));
				break;
			case 7:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BarDir, ChartAttrConverter.ToBarDirection(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 8:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapWidth, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 150));
				break;
			case 9:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape, ChartAttrConverter.ToShape(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 10:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Overlap, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 0));
				break;
			case 11:
				// Unlike drop lines and high-low lines, no visibility flag is set here; only the
				// format object is filled.
				GetSeriesWriter().ReadFormat(Reader, (ChartGridStyle)plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SerLines));
				break;
			case 12:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Bubble3D, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), true));
				break;
			case 13:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BubbleScale, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 0));
				break;
			case 14:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowNegBubbles, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), true));
				break;
			case 15:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SizeRepresents, ChartAttrConverter.ToSizeRepresents(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 16:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.FirstSliceAng, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 0));
				break;
			case 17:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HoleSize, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 10));
				break;
			case 18:
				// Same two-step handling as case 2: set the visibility flag, then fill the style
				// object in place.
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsHiLowLinesVisible, true);
				GetSeriesWriter().ReadFormat(Reader, (ChartGridStyle)plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HiLowLines));
				break;
			case 19:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowMarker, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), true));
				break;
			case 20:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Smooth, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), true));
				break;
			case 21:
				// Up-down bars use their own format type, so the property value is cast to
				// UpDownBarsFormat instead of ChartGridStyle.
				GetSeriesWriter().ReadFormat(Reader, (UpDownBarsFormat)plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.UpDownBars));
				break;
			case 22:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.CustSplit, GetSeriesWriter().ReadCustomSplit(Reader));
				break;
			case 23:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.OfPieType, ChartAttrConverter.ToOfPieType(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 24:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SecondPieSize, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 75));
				break;
			case 25:
				// SplitPos passes 0.0, which selects the double overload of ReadAttribute.
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitPos, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), 0.0));
				break;
			case 26:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitType, ChartAttrConverter.ToSplitType(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 27:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.RadarStyle, ChartAttrConverter.ToRadarStyle(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 28:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ScatterStyle, ChartAttrConverter.ToScatterStyle(Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), "")));
				break;
			case 29:
				// Band formats are read as a whole by SeriesWriter and stored under one property
				// key.
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BandFmts, GetSeriesWriter().ReadBandFormats(Reader));
				break;
			case 30:
				plot.Attributes().Property(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Wireframe, Reader.ReadAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), true));
				break;
			case 31:
				// Recognised but ignored child of a plot.
				SkipElement();
				break;
			default:
				SkipUnknownElement();
				break;
			}
		}
		// Complete runs only after every child has been applied, so it sees all series, axis ids
		// and attributes of the plot.
		plot.Complete();
		return plot;
	}

	/// <summary>
	/// Maps a plot element name to a DmlChartType. A null name, a name missing from the table, or
	/// an out-of-range case number each throw ArgumentException. The table maps 16 names to the
	/// numbers 0 through 15, and each number returns one enum value, so the default branch is only
	/// reached if the table changes.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType(string name)
	{
		if (name == null)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		// Built once and reused; capacity 16 matches the 16 entries.
		if (OperatorTable.ChartTypeNames == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(16);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 0);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 1);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 2);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 3);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 4);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 5);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 6);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 7);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 8);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 9);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 10);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 11);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 12);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 13);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 14);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 15);
			OperatorTable.ChartTypeNames = dictionary;
		}
		if (!OperatorTable.ChartTypeNames.TryGetValue(name, out int value))
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		switch (value)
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
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
	}
}
