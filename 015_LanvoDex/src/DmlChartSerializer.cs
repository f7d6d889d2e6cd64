/*
 * Turns a chart part of a document into a ContainerElement tree. ReadChartPart takes a
 * relationship id from the current element's namespace declarations, loads the referenced part as
 * an XmlDocument from the context data, re-serializes it into a new XmlContentReader and hands it
 * to WriteChartPart. From there, nested loops descend one level at a time: the chart-space
 * children, then the chart, its plot area, and each chart group. Each level passes leaf elements
 * to helper readers that are created lazily. Every level maps element names to switch indexes
 * through dictionaries cached in SymbolTables, and skips any name it does not map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Uses Reader, SetReader, GetContext, SkipElement and SkipUnknownElement from its ActionBase base,
/// and SetReader has to run before any Read method touches Reader.
/// </summary>
internal class DmlChartSerializer : ActionBase
{
	/// <summary>
	/// Each helper reader stays null until its property below first creates it with this
	/// serializer's context. After that, the same instance is reused for every later element this
	/// object reads.
	/// </summary>
	private NamedActionHandler2 axisReader;
	private ChartShapeLoader shapeLoader;
	private ChartPartReader partReader;
	private NamedActionReader2 seriesReader;

	/// <summary>
	/// Holds no state of its own at construction; the context passed to the base is what the lazy
	/// properties later hand to each helper they create.
	/// </summary>
	public DmlChartSerializer(ActionContext context) : base(context)
	{
	}

	/// <summary>
	/// Creates the part reader on first access and caches it, so a chart with no element needing it
	/// never builds one; the three properties below follow the same pattern.
	/// </summary>
	private ChartPartReader PartReader
	{
		get
		{
			if (partReader == null)
			{
				partReader = new ChartPartReader(GetContext());
			}
			return partReader;
		}
	}

	private NamedActionReader2 SeriesReader
	{
		get
		{
			if (seriesReader == null)
			{
				seriesReader = new NamedActionReader2(GetContext());
			}
			return seriesReader;
		}
	}

	/// <summary>
	/// Supplies the builder used for each axis that ReadPlotArea registers on the plotter.
	/// </summary>
	private NamedActionHandler2 AxisReader
	{
		get
		{
			if (axisReader == null)
			{
				axisReader = new NamedActionHandler2(GetContext());
			}
			return axisReader;
		}
	}

	private ChartShapeLoader ShapeLoader
	{
		get
		{
			if (shapeLoader == null)
			{
				shapeLoader = new ChartShapeLoader(GetContext());
			}
			return shapeLoader;
		}
	}

	/// <summary>
	/// Returns null without reading further in three cases: the current element's local name does
	/// not match, no non-empty relationship id is found, or the context has no part document for
	/// that id. Otherwise the returned container is named by the relationship id and holds whatever
	/// WriteChartPart read from the part.
	/// </summary>
	internal ContainerElement ReadChartPart(XmlContentReader reader)
	{
		int stringKey = 1;
		if (reader.LocalName() != PdfNamedAction.b("", stringKey))
		{
			return null;
		}

		string relationshipId = null;
		// Scans the current element's namespace declarations. Each declaration whose local name
		// matches puts its value in the relationship id, so a later match overwrites an earlier
		// one.
		while (reader.MoveToFirstNamespaceDeclaration())
		{
			string name = reader.LocalName();
			if (name != null && name == PdfNamedAction.b("", stringKey))
			{
				relationshipId = reader.Value();
			}
		}

		// A null id and an empty id both stop here, before any lookup in the part store.
		if (!DataUtilities.IsNonEmpty(relationshipId))
		{
			return null;
		}

		XmlDocument document = GetContext().Data().GetPartDocument(relationshipId);
		if (document == null)
		{
			return null;
		}

		ContainerElement container = new ContainerElement(relationshipId);
		Hashtable namespaces = null;
		// The loaded document is serialized to a string and given to a new reader, with namespaces
		// passed as null. WriteChartPart installs that reader through SetReader, so afterwards
		// Reader no longer refers to the reader passed into ReadChartPart.
		XmlContentReader partContentReader = new XmlContentReader(XmlUtilities.ToXmlString(document), namespaces);
		WriteChartPart(partContentReader, container);
		return container;
	}

	/// <summary>
	/// Installs the reader first, because every Read method below works on Reader rather than
	/// taking a reader parameter. It then fills the container from the chart-space children.
	/// </summary>
	internal void WriteChartPart(XmlContentReader reader, ContainerElement container)
	{
		SetReader(reader);
		ReadChartSpaceElements(container);
	}

	/// <summary>
	/// Reads children while Reader.IsStartElement accepts the key-derived name, dispatching each
	/// child by its local name. A null local name, or a name missing from the table, goes to
	/// SkipUnknownElement and the loop continues. Indexes 11 to 13 are known names but are still
	/// passed to SkipElement.
	/// </summary>
	private void ReadChartSpaceElements(ContainerElement container)
	{
		int stringKey = 2;
		while (Reader.IsStartElement(PdfNamedAction.b("", stringKey)))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}

			// The lookup table is built once, on the first element seen, and stored in a static
			// field. It is therefore shared by all serializer instances and reused by every later
			// call, and its index values must stay in step with the switch cases below.
			if (SymbolTables.ChartSpaceNames == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(14);
				names.Add(PdfNamedAction.b("", stringKey), 0);
				names.Add(PdfNamedAction.b("", stringKey), 1);
				names.Add(PdfNamedAction.b("", stringKey), 2);
				names.Add(PdfNamedAction.b("", stringKey), 3);
				names.Add(PdfNamedAction.b("", stringKey), 4);
				names.Add(PdfNamedAction.b("", stringKey), 5);
				names.Add(PdfNamedAction.b("", stringKey), 6);
				names.Add(PdfNamedAction.b("", stringKey), 7);
				names.Add(PdfNamedAction.b("", stringKey), 8);
				names.Add(PdfNamedAction.b("", stringKey), 9);
				names.Add(PdfNamedAction.b("", stringKey), 10);
				names.Add(PdfNamedAction.b("", stringKey), 11);
				names.Add(PdfNamedAction.b("", stringKey), 12);
				names.Add(PdfNamedAction.b("", stringKey), 13);
				SymbolTables.ChartSpaceNames = names;
			}

			int index;
			if (!SymbolTables.ChartSpaceNames.TryGetValue(name, out index))
			{
				SkipUnknownElement();
				continue;
			}

			switch (index)
			{
				case 0:
					container.Parent(ReadChart());
					break;
				case 1:
					// Boolean attributes here and below are read with true as the fallback
					// argument. Integer attributes use the fallback given in each call.
					container.IsHidden(Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 2:
					container.Title(Reader.GetAttribute(PdfNamedAction.b("", stringKey), ""));
					break;
				case 3:
					container.Label(Reader.GetAttribute(PdfNamedAction.b("", stringKey), ""));
					break;
				case 4:
					container.Format(PartReader.ReadSeriesEntry(Reader));
					break;
				case 5:
					container.Style(PartReader.ReadMarker(Reader));
					break;
				case 6:
					container.IsLocked(Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 7:
					PartReader.ReadShapeProperties(Reader, container.Options());
					break;
				case 8:
					container.Level(Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 0));
					break;
				case 9:
					PartReader.ReadTextProperties(Reader, container.Layout());
					break;
				case 10:
					// The identifier is stored on the container first, because LoadChart is then
					// given the value read back from it.
					container.Identifier(Reader.GetAttribute(PdfNamedAction.b("", stringKey), ""));
					ShapeLoader.LoadChart(container, container.Identifier());
					break;
				case 11:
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
	/// Builds a ChartSettings from the chart element's children, using the same loop, lookup and
	/// skip pattern as ReadChartSpaceElements. Indexes 1, 3 and 9 all go through
	/// ReadCategoryReference but land in PrimaryAxis, SecondaryAxis and CategoryAxis. Reordering
	/// the table therefore changes which property receives which reference.
	/// </summary>
	private ChartSettings ReadChart()
	{
		int stringKey = 10;
		ChartSettings chart = new ChartSettings();
		while (Reader.IsStartElement(PdfNamedAction.b("", stringKey)))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}

			if (SymbolTables.ChartNames == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(13);
				names.Add(PdfNamedAction.b("", stringKey), 0);
				names.Add(PdfNamedAction.b("", stringKey), 1);
				names.Add(PdfNamedAction.b("", stringKey), 2);
				names.Add(PdfNamedAction.b("", stringKey), 3);
				names.Add(PdfNamedAction.b("", stringKey), 4);
				names.Add(PdfNamedAction.b("", stringKey), 5);
				names.Add(PdfNamedAction.b("", stringKey), 6);
				names.Add(PdfNamedAction.b("", stringKey), 7);
				names.Add(PdfNamedAction.b("", stringKey), 8);
				names.Add(PdfNamedAction.b("", stringKey), 9);
				names.Add(PdfNamedAction.b("", stringKey), 10);
				names.Add(PdfNamedAction.b("", stringKey), 11);
				names.Add(PdfNamedAction.b("", stringKey), 12);
				SymbolTables.ChartNames = names;
			}

			int index;
			if (!SymbolTables.ChartNames.TryGetValue(name, out index))
			{
				SkipUnknownElement();
				continue;
			}

			switch (index)
			{
				case 0:
					chart.ShowTitle = Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true);
					break;
				case 1:
					chart.PrimaryAxis = PartReader.ReadCategoryReference(Reader);
					break;
				case 2:
					// The attribute text, or an empty string when the attribute is absent, is
					// handed to ChartEnumParser, which decides what empty maps to.
					chart.DisplayBlanks = ChartEnumParser.ParseDisplayBlanksAs(Reader.GetAttribute(PdfNamedAction.b("", stringKey), ""));
					break;
				case 3:
					chart.SecondaryAxis = PartReader.ReadCategoryReference(Reader);
					break;
				case 4:
					chart.TextStyle = PartReader.ReadDataLabels(Reader);
					break;
				case 5:
					chart.Appearance = PartReader.ReadSeriesFormat(Reader);
					break;
				case 6:
					// The plot area is read by its own nested loop, which in turn reads every
					// chart group inside it.
					chart.LayoutInfo = ReadPlotArea();
					break;
				case 7:
					chart.ShowLegend = Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true);
					break;
				case 8:
					chart.ShowDataTable = Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true);
					break;
				case 9:
					chart.CategoryAxis = PartReader.ReadCategoryReference(Reader);
					break;
				case 10:
					chart.ChartHost = PartReader.ReadValueAxis(Reader);
					break;
				case 11:
					chart.Gridlines = PartReader.ReadChartSpace(Reader);
					break;
				case 12:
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
	/// Collects chart groups and axes into a ChartPlotter. Indexes 0 to 15 are chart-group
	/// elements, and each becomes one DmlChartBase added through AddSeries, so a plot area with
	/// three groups yields three entries. Indexes 16 to 19 are axes, each built by AxisReader and
	/// registered. Indexes 20 to 22 go to PartReader, and 23 is skipped.
	/// </summary>
	private ChartPlotter ReadPlotArea()
	{
		int stringKey = 15;
		ChartPlotter plotter = new ChartPlotter();
		while (Reader.IsStartElement(PdfNamedAction.b("", stringKey)))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}

			if (SymbolTables.NameIndex69 == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(24);
				names.Add(PdfNamedAction.b("", stringKey), 0);
				names.Add(PdfNamedAction.b("", stringKey), 1);
				names.Add(PdfNamedAction.b("", stringKey), 2);
				names.Add(PdfNamedAction.b("", stringKey), 3);
				names.Add(PdfNamedAction.b("", stringKey), 4);
				names.Add(PdfNamedAction.b("", stringKey), 5);
				names.Add(PdfNamedAction.b("", stringKey), 6);
				names.Add(PdfNamedAction.b("", stringKey), 7);
				names.Add(PdfNamedAction.b("", stringKey), 8);
				names.Add(PdfNamedAction.b("", stringKey), 9);
				names.Add(PdfNamedAction.b("", stringKey), 10);
				names.Add(PdfNamedAction.b("", stringKey), 11);
				names.Add(PdfNamedAction.b("", stringKey), 12);
				names.Add(PdfNamedAction.b("", stringKey), 13);
				names.Add(PdfNamedAction.b("", stringKey), 14);
				names.Add(PdfNamedAction.b("", stringKey), 15);
				names.Add(PdfNamedAction.b("", stringKey), 16);
				names.Add(PdfNamedAction.b("", stringKey), 17);
				names.Add(PdfNamedAction.b("", stringKey), 18);
				names.Add(PdfNamedAction.b("", stringKey), 19);
				names.Add(PdfNamedAction.b("", stringKey), 20);
				names.Add(PdfNamedAction.b("", stringKey), 21);
				names.Add(PdfNamedAction.b("", stringKey), 22);
				names.Add(PdfNamedAction.b("", stringKey), 23);
				SymbolTables.NameIndex69 = names;
			}

			int index;
			if (!SymbolTables.NameIndex69.TryGetValue(name, out index))
			{
				SkipUnknownElement();
				continue;
			}

			switch (index)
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
					// ReadChartGroup takes the chart type from the current element name, so it has
					// to be called while Reader is still on the group's start element.
					plotter.AddSeries(ReadChartGroup());
					break;
				case 16:
				case 17:
				case 18:
				case 19:
					plotter.RegisterAxis(AxisReader.BuildAction(Reader));
					break;
				case 20:
					plotter.SetTheme(PartReader.ReadGridLines(Reader));
					break;
				case 21:
					plotter.SetPalette(PartReader.ReadTrendline(Reader));
					break;
				case 22:
					PartReader.ReadShapeProperties(Reader, plotter.GetGrid());
					break;
				case 23:
					SkipElement();
					break;
				default:
					SkipUnknownElement();
					break;
			}
		}
		return plotter;
	}

	/// <summary>
	/// Creates a chart object whose type comes from the group element's own local name, then reads
	/// that element's children until IsStartElement no longer accepts that name. An unrecognised
	/// group name makes ParseChartType throw ArgumentException before any child is read. Each known
	/// child either sets one value in the chart's attribute store or adds a data point.
	/// </summary>
	private DmlChartBase ReadChartGroup()
	{
		int stringKey = 8;
		// Captured before the loop because the loop condition has to keep testing the group name
		// while Reader moves through the children.
		string elementName = Reader.LocalName();
		DmlChartType chartType = ParseChartType(elementName);
		DmlChartBase chart = DmlChartFactory.Create(chartType);
		while (Reader.IsStartElement(elementName))
		{
			string name = Reader.LocalName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}

			if (SymbolTables.ChartGroupNames == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(32);
				names.Add(PdfNamedAction.b("", stringKey), 0);
				names.Add(PdfNamedAction.b("", stringKey), 1);
				names.Add(PdfNamedAction.b("", stringKey), 2);
				names.Add(PdfNamedAction.b("", stringKey), 3);
				names.Add(PdfNamedAction.b("", stringKey), 4);
				names.Add(PdfNamedAction.b("", stringKey), 5);
				names.Add(PdfNamedAction.b("", stringKey), 6);
				names.Add(PdfNamedAction.b("", stringKey), 7);
				names.Add(PdfNamedAction.b("", stringKey), 8);
				names.Add(PdfNamedAction.b("", stringKey), 9);
				names.Add(PdfNamedAction.b("", stringKey), 10);
				names.Add(PdfNamedAction.b("", stringKey), 11);
				names.Add(PdfNamedAction.b("", stringKey), 12);
				names.Add(PdfNamedAction.b("", stringKey), 13);
				names.Add(PdfNamedAction.b("", stringKey), 14);
				names.Add(PdfNamedAction.b("", stringKey), 15);
				names.Add(PdfNamedAction.b("", stringKey), 16);
				names.Add(PdfNamedAction.b("", stringKey), 17);
				names.Add(PdfNamedAction.b("", stringKey), 18);
				names.Add(PdfNamedAction.b("", stringKey), 19);
				names.Add(PdfNamedAction.b("", stringKey), 20);
				names.Add(PdfNamedAction.b("", stringKey), 21);
				names.Add(PdfNamedAction.b("", stringKey), 22);
				names.Add(PdfNamedAction.b("", stringKey), 23);
				names.Add(PdfNamedAction.b("", stringKey), 24);
				names.Add(PdfNamedAction.b("", stringKey), 25);
				names.Add(PdfNamedAction.b("", stringKey), 26);
				names.Add(PdfNamedAction.b("", stringKey), 27);
				names.Add(PdfNamedAction.b("", stringKey), 28);
				names.Add(PdfNamedAction.b("", stringKey), 29);
				names.Add(PdfNamedAction.b("", stringKey), 30);
				names.Add(PdfNamedAction.b("", stringKey), 31);
				SymbolTables.ChartGroupNames = names;
			}

			int index;
			if (!SymbolTables.ChartGroupNames.TryGetValue(name, out index))
			{
				SkipUnknownElement();
				continue;
			}

			switch (index)
			{
				case 0:
					chart.AssignAxisId(Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 0));
					break;
				case 1:
					chart.GetAttributes().SetValue(DmlChartAttrs.DLbls, PartReader.ReadDataTable(Reader));
					break;
				case 2:
					// The visibility flag is set as soon as the element is present. The stored
					// DropLines value is cast and passed to ReadSeriesProperties rather than
					// replaced. That value must be an ElementConfig or null; any other type makes
					// the cast throw InvalidCastException.
					chart.GetAttributes().SetValue(DmlChartAttrs.IsDropLinesVisible, true);
					PartReader.ReadSeriesProperties(Reader, (ElementConfig)chart.GetAttributes().GetValue(DmlChartAttrs.DropLines));
					break;
				case 3:
					// A series is kept only when it has at least one value. A series with zero
					// values is still read, but is then discarded.
					DataPoint series = SeriesReader.ReadAction(Reader);
					if (series.GetValueCount() > 0)
					{
						chart.AddDataPoint(series);
					}
					break;
				case 4:
					chart.GetAttributes().SetValue(DmlChartAttrs.VaryColors, Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 5:
					chart.GetAttributes().SetValue(DmlChartAttrs.Grouping, ChartEnumParser.ParseGrouping(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 6:
					// Numeric fallbacks differ per attribute: 150 for GapDepth and GapWidth, 10
					// for HoleSize, 75 for SecondPieSize and 0 for the others. For example, a
					// gap-depth element without the attribute stores 150.
					chart.GetAttributes().SetValue(DmlChartAttrs.GapDepth, Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 150));
					break;
				case 7:
					chart.GetAttributes().SetValue(DmlChartAttrs.BarDir, ChartEnumParser.ParseBarDirection(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 8:
					chart.GetAttributes().SetValue(DmlChartAttrs.GapWidth, Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 150));
					break;
				case 9:
					chart.GetAttributes().SetValue(DmlChartAttrs.Shape, ChartEnumParser.ParseShape(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 10:
					chart.GetAttributes().SetValue(DmlChartAttrs.Overlap, Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 0));
					break;
				case 11:
					PartReader.ReadSeriesProperties(Reader, (ElementConfig)chart.GetAttributes().GetValue(DmlChartAttrs.SerLines));
					break;
				case 12:
					chart.GetAttributes().SetValue(DmlChartAttrs.Bubble3D, Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 13:
					chart.GetAttributes().SetValue(DmlChartAttrs.BubbleScale, Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 0));
					break;
				case 14:
					chart.GetAttributes().SetValue(DmlChartAttrs.ShowNegBubbles, Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 15:
					chart.GetAttributes().SetValue(DmlChartAttrs.SizeRepresents, ChartEnumParser.ParseSizeRepresents(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 16:
					chart.GetAttributes().SetValue(DmlChartAttrs.FirstSliceAng, Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 0));
					break;
				case 17:
					chart.GetAttributes().SetValue(DmlChartAttrs.HoleSize, Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 10));
					break;
				case 18:
					// Same pattern as for drop lines: the flag is set first, then the stored
					// HiLowLines ElementConfig is passed on to be filled.
					chart.GetAttributes().SetValue(DmlChartAttrs.IsHiLowLinesVisible, true);
					PartReader.ReadSeriesProperties(Reader, (ElementConfig)chart.GetAttributes().GetValue(DmlChartAttrs.HiLowLines));
					break;
				case 19:
					chart.GetAttributes().SetValue(DmlChartAttrs.ShowMarker, Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 20:
					chart.GetAttributes().SetValue(DmlChartAttrs.Smooth, Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 21:
					// The UpDownBars value is cast to ChartElement2 and passed to ReadLegend, so
					// the same cast rule applies as for the ElementConfig entries.
					PartReader.ReadLegend(Reader, (ChartElement2)chart.GetAttributes().GetValue(DmlChartAttrs.UpDownBars));
					break;
				case 22:
					chart.GetAttributes().SetValue(DmlChartAttrs.CustSplit, PartReader.ReadSeriesIndexes(Reader));
					break;
				case 23:
					chart.GetAttributes().SetValue(DmlChartAttrs.OfPieType, ChartEnumParser.ParseOfPieType(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 24:
					chart.GetAttributes().SetValue(DmlChartAttrs.SecondPieSize, Reader.GetAttributeInt(PdfNamedAction.b("", stringKey), 75));
					break;
				case 25:
					// SplitPos is the only value in this switch read as a double, with 0 as its
					// fallback.
					chart.GetAttributes().SetValue(DmlChartAttrs.SplitPos, Reader.GetAttributeDouble(PdfNamedAction.b("", stringKey), 0d));
					break;
				case 26:
					chart.GetAttributes().SetValue(DmlChartAttrs.SplitType, ChartEnumParser.ParseSplitType(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 27:
					chart.GetAttributes().SetValue(DmlChartAttrs.RadarStyle, ChartEnumParser.ParseRadarStyle(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 28:
					chart.GetAttributes().SetValue(DmlChartAttrs.ScatterStyle, ChartEnumParser.ParseScatterStyle(Reader.GetAttribute(PdfNamedAction.b("", stringKey), "")));
					break;
				case 29:
					chart.GetAttributes().SetValue(DmlChartAttrs.BandFmts, PartReader.ReadErrorBars(Reader));
					break;
				case 30:
					chart.GetAttributes().SetValue(DmlChartAttrs.Wireframe, Reader.GetAttributeBool(PdfNamedAction.b("", stringKey), true));
					break;
				case 31:
					SkipElement();
					break;
				default:
					SkipUnknownElement();
					break;
			}
		}
		// Runs once, after every child has been read, so the stacked totals see every data point
		// added in the loop.
		chart.ComputeStackedTotals();
		return chart;
	}

	/// <summary>
	/// Maps a chart-group element name to one of sixteen DmlChartType values through its own cached
	/// table. A null name skips the lookup, and both a null name and an unmatched name reach the
	/// throw, so callers get ArgumentException rather than a default type.
	/// </summary>
	private static DmlChartType ParseChartType(string elementName)
	{
		int stringKey = 18;
		if (elementName != null)
		{
			if (SymbolTables.ChartTypeNames == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(16);
				names.Add(PdfNamedAction.b("", stringKey), 0);
				names.Add(PdfNamedAction.b("", stringKey), 1);
				names.Add(PdfNamedAction.b("", stringKey), 2);
				names.Add(PdfNamedAction.b("", stringKey), 3);
				names.Add(PdfNamedAction.b("", stringKey), 4);
				names.Add(PdfNamedAction.b("", stringKey), 5);
				names.Add(PdfNamedAction.b("", stringKey), 6);
				names.Add(PdfNamedAction.b("", stringKey), 7);
				names.Add(PdfNamedAction.b("", stringKey), 8);
				names.Add(PdfNamedAction.b("", stringKey), 9);
				names.Add(PdfNamedAction.b("", stringKey), 10);
				names.Add(PdfNamedAction.b("", stringKey), 11);
				names.Add(PdfNamedAction.b("", stringKey), 12);
				names.Add(PdfNamedAction.b("", stringKey), 13);
				names.Add(PdfNamedAction.b("", stringKey), 14);
				names.Add(PdfNamedAction.b("", stringKey), 15);
				SymbolTables.ChartTypeNames = names;
			}

			int index;
			if (SymbolTables.ChartTypeNames.TryGetValue(elementName, out index))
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
		// The exception message also comes from PdfNamedAction.b, using this method's key.
		throw new ArgumentException(PdfNamedAction.b("", stringKey));
	}
}
