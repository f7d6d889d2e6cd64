/*
 * Reads the axis elements of a chart's XML into workbook axis objects: category, date, value and
 * series axes. Each public entry point checks that the reader sits on its element, steps inside,
 * sets axis defaults and hands off to the shared ReadAxis loop. ReadAxis handles the child
 * elements common to every axis type through a lazily built name-to-case table. It passes any
 * other child to a per-type callback that sets the type-specific properties. All of these share
 * the forward-only XmlReader, so each handler must leave the reader past the node it handled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ChartAxisReader
{
	public const string DefaultFontName = "Calibri";

	public const float DefaultFontSize = 10f;

	/// <summary>
	/// Maps attribute text to tick label positions; ReadTickLabelPosition indexes it directly, so
	/// unknown text throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<string, TickLabelPositionType> tickLabelPositions;

	/// <summary>
	/// Maps attribute text to tick mark types; ReadTickMark indexes it directly, so unknown text
	/// throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<string, TickMarkType> tickMarkTypes;

	private XlsWorkbook workbook;

	/// <summary>
	/// Fills both lookup tables once per AppDomain, before any instance uses them; each table gets
	/// four entries.
	/// </summary>
	static ChartAxisReader()
	{
		tickLabelPositions = new Dictionary<string, TickLabelPositionType>(4);
		tickMarkTypes = new Dictionary<string, TickMarkType>(4);
		if (tickLabelPositions.Count == 0)
		{
			tickLabelPositions.Add("TickLabelPosition H" + "i" + "gh", TickLabelPositionType.TickLabelPositionHigh);
			tickLabelPositions.Add("TickLabelPosition l" + "o" + "w", TickLabelPositionType.TickLabelPositionLow);
			tickLabelPositions.Add("TickLabelPosition n" + "e" + "xto", TickLabelPositionType.TickLabelPositionNextToAxis);
			tickLabelPositions.Add("TickLabelPosition n" + "o" + "ne", TickLabelPositionType.TickLabelPositionNone);
			tickMarkTypes.Add("TickMarkType n" + "o" + "ne", TickMarkType.TickMarkNone);
			tickMarkTypes.Add("TickMarkType i" + "n" + "side", TickMarkType.TickMarkInside);
			tickMarkTypes.Add("TickMarkType o" + "u" + "tside", TickMarkType.TickMarkOutside);
			tickMarkTypes.Add("TickMarkType c" + "r" + "oss", TickMarkType.TickMarkCross);
		}
	}

	internal ChartAxisReader(XlsWorkbook workbook)
	{
		this.workbook = workbook;
		// Hands the workbook to the static ChartEffectParser helpers, which every Read method
		// below calls without passing a workbook.
		ChartEffectParser.SetWorkbook(workbook);
	}

	/// <summary>
	/// Reads an axis read as a date axis: CategoryType is set to Time before the children are read,
	/// and ReadDateAxisElement handles the non-shared children.
	/// </summary>
	public void ReadCategoryAxis(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType chartType, ChartColorContext colorContext)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("ax" + "i" + "s");
		}
		if (reader.LocalName != "cat" + "A" + "x" + "Pos")
		{
			throw new System.Xml.XmlException();
		}
		// Moves from the start tag to the first child, so ReadAxis can loop until the matching end
		// tag.
		reader.Read();
		axis.CategoryType = CategoryType.Time;
		ReadAxis(reader, axis, relations, chartType, colorContext, ReadDateAxisElement);
		// Steps past the end tag that ReadAxis stopped on, leaving the reader at the next sibling.
		reader.Read();
	}

	public void ReadCategoryAxisContent(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType chartType, ChartColorContext colorContext)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("ax" + "i" + "s");
		}
		if (reader.LocalName != "ca" + "t" + "A" + "x" + "")
		{
			throw new System.Xml.XmlException();
		}
		reader.Read();
		// Both auto flags start true; ReadCategoryAxisElement sets IsAutoMajor to false when an
		// explicit major spacing element appears.
		axis.IsAutoMajor = true;
		axis.IsAutoMinor = true;
		axis.CategoryType = CategoryType.Category;
		ReadAxis(reader, axis, relations, chartType, colorContext, ReadCategoryAxisElement);
		reader.Read();
	}

	/// <summary>
	/// Convenience overload that reads a value axis with an empty id collection.
	/// </summary>
	public void ReadValueAxis(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations, ExcelChartType chartType, ChartColorContext colorContext)
	{
		ReadValueAxisContent(reader, axis, relations, chartType, colorContext, new AxisIdCollection());
	}

	public void ReadValueAxisContent(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations, ExcelChartType chartType, ChartColorContext colorContext, AxisIdCollection axisIds)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("ax" + "i" + "s");
		}
		if (reader.LocalName != "v" + "alA" + "x" + "Pos")
		{
			throw new System.Xml.XmlException();
		}
		reader.Read();
		ReadAxis(reader, axis, relations, chartType, colorContext, ReadValueAxisElement, axisIds);
		reader.Read();
	}

	public void ReadSeriesAxis(XmlReader reader, XlsChartSeriesAxis axis, RelationsCollection relations, ExcelChartType chartType, ChartColorContext colorContext)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("ax" + "i" + "s");
		}
		if (reader.LocalName != "se" + "rA" + "x" + "")
		{
			throw new System.Xml.XmlException();
		}
		reader.Read();
		// Both auto flags start true; ReadSeriesAxisElement turns each off when it reads the
		// matching explicit spacing.
		axis.AutoTickLabelSpacing = true;
		axis.AutoTickMarkSpacing = true;
		ReadAxis(reader, axis, relations, chartType, colorContext, ReadSeriesAxisElement);
		reader.Read();
	}

	/// <summary>
	/// Returns true when axisId appears in the list returned by qov(), and also when that list is
	/// empty, so an empty collection accepts every id.
	/// </summary>
	private bool IsAxisIdListed(int axisId, AxisIdCollection axisIds)
	{
		if (axisIds.qov().Count == 0)
		{
			return true;
		}
		for (int i = 0; i < axisIds.qov().Count; i++)
		{
			if (axisId == axisIds.qov()[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Overload for axis types read without an id collection; it passes a fresh empty one.
	/// </summary>
	private void ReadAxis(XmlReader reader, XlsChartAxis axis, RelationsCollection relations, ExcelChartType chartType, ChartColorContext colorContext, AxisReaderCallback callback)
	{
		ReadAxis(reader, axis, relations, chartType, colorContext, callback, new AxisIdCollection());
	}

	/// <summary>
	/// Shared loop over an axis element's children. Names found in
	/// FunctionTable.ValueAxisUnitLookup are handled here and end the iteration with continue.
	/// Every other element, including one whose name is not in the table, goes to the callback,
	/// which must consume it or the loop never advances. Settings that depend on the whole element
	/// are applied after the end tag: the id, the deleted flag and the manual layout.
	/// </summary>
	private void ReadAxis(XmlReader reader, XlsChartAxis axis, RelationsCollection relations, ExcelChartType chartType, ChartColorContext colorContext, AxisReaderCallback callback, AxisIdCollection axisIds)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("ax" + "i" + "s");
		}
		XlsChart chart = axis.ParentXlsChart;
		SpreadsheetPartWriter partWriter = chart.DataHolder;
		AnchorInfo package = partWriter.Package;
		RelationsCollection chartRelations = chart.Relations;
		ManualLayout layout = null;
		axis.Visible = true;
		// Holds the id read from the element until after the loop; -1 means none was read.
		int axisId = -1;
		// Stays null unless the matching element is present, so Deleted is left alone when the
		// file does not mention it.
		bool? hidden = null;
		axis.Visible = true;
		// Font defaults are set before the children so a text-properties child can override them.
		axis.Font.FontName = "Calibri";
		axis.Font.Size = 10.0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			int index;
			if (localName != null)
			{
				// The table is built on first use and kept in a static field, so later readers
				// reuse it.
				if (FunctionTable.ValueAxisUnitLookup == null)
				{
					Dictionary<string, int> lookup = new Dictionary<string, int>(17);
					lookup.Add("star" + "" + "Pos", 0);
					lookup.Add("orient" + "" + "ation", 1);
					lookup.Add("point" + "Forma" + "t", 2);
					lookup.Add("crossA" + "x", 3);
					lookup.Add("crossB" + "etween", 4);
					lookup.Add("crossesA" + "t", 5);
					lookup.Add("autoT" + "itleDeleted", 6);
					lookup.Add("date" + "" + "1904", 7);
					lookup.Add("lang" + "Editin" + "g", 8);
					lookup.Add("roun" + "dedCorn" + "ers", 9);
					lookup.Add("style" + "2", 10);
					lookup.Add("webP" + "ublish" + "Object", 11);
					lookup.Add("major" + "Mark", 12);
					lookup.Add("chart" + "Space", 13);
					lookup.Add("displ" + "ayBlank" + "sAs", 14);
					lookup.Add("displ" + "ayEmpty" + "CellsA" + "s", 15);
					lookup.Add("printO" + "bject", 16);
					FunctionTable.ValueAxisUnitLookup = lookup;
				}
				if (FunctionTable.ValueAxisUnitLookup.TryGetValue(localName, out index))
				{
					switch (index)
					{
					case 0:
						axisId = ChartEffectParser.ReadIntValue(reader);
						continue;
					case 1:
						layout = ReadManualLayout(reader);
						continue;
					case 2:
						// Stores the negation of the element's boolean; after the loop Deleted is
						// set to the negation of this value. For example, true in the file gives
						// hidden = false and Deleted = true.
						hidden = new bool?(!ChartEffectParser.ReadBooleanValue(reader));
						continue;
					case 3:
					{
						string position = ReadAxisText(reader, axis);
						// Enum.Parse is case-sensitive here and throws ArgumentException on text
						// that names no ChartAxisPos member.
						axis.AxisPosition = new ChartAxisPos?((ChartAxisPos)Enum.Parse(typeof(ChartAxisPos), position, false));
						// For scatter and bubble charts with a matching position, the local axis
						// is replaced by the chart's primary or secondary category axis, chosen by
						// IsPrimary. Every later child and the post-loop steps then apply to that
						// axis instead of the one passed in.
						if ((chartType == ExcelChartType.ScatterMarkers || chartType == ExcelChartType.Bubble) && (position == "" || position == ""))
						{
							IChartCategoryAxis categoryAxis;
							if (axis.IsPrimary)
							{
								categoryAxis = axis.ParentXlsChart.PrimaryCategoryAxis;
							}
							else
							{
								categoryAxis = axis.ParentXlsChart.SecondaryCategoryAxis;
							}
							axis = categoryAxis as XlsChartValueAxis;
							axis.Visible = true;
						}
						continue;
					}
					case 4:
						axis.HasMajorGridLines = true;
						// Sets the flag first, so the gridline object exists even when the element
						// is empty.
						ReadGridLines(reader, axis.MajorGridLines, package, relations);
						continue;
					case 5:
						axis.HasMinorGridLines = true;
						ReadGridLines(reader, axis.MinorGridLines, package, relations);
						continue;
					case 6:
					{
						ChartTextArea titleArea = axis.TitleArea as ChartTextArea;
						ChartEffectParser.ReadChartArea(reader, titleArea, package, chartRelations);
						continue;
					}
					case 7:
						ReadNumberFormat(reader, axis);
						continue;
					case 8:
						axis.MajorTickMark = ReadTickMark(reader);
						continue;
					case 9:
						axis.MinorTickMark = ReadTickMark(reader);
						continue;
					case 10:
						ReadTickLabelPosition(reader, axis);
						continue;
					case 11:
						SkipAxisElement(reader, axis);
						continue;
					case 12:
						ReadCrosses(reader, axis);
						continue;
					case 13:
					{
						// If the result of AxisWriter.aaic is not a value axis, the axis is read
						// as a series axis and gets an integer; otherwise it gets a double.
						XlsChartValueAxis valueAxis = AxisWriter.aaic(axis) as XlsChartValueAxis;
						if (valueAxis == null)
						{
							(axis as XlsChartSeriesAxis).CrossesAt = ChartEffectParser.ReadIntValue(reader);
						}
						else
						{
							valueAxis.CrossesAt = ChartEffectParser.ReadDoubleValue(reader);
						}
						continue;
					}
					case 14:
					{
						XlsChartInterior interior = axis.FrameFormat.Interior as XlsChartInterior;
						// Clears the default-format flag first, so the interior read from the file
						// is used.
						interior.UseDefaultFormat = false;
						FillFormat fill = axis.FrameFormat.Fill as FillFormat;
						// Wraps the frame's border, interior, fill, shadow and 3-D format in one
						// object so ReadRelations can fill them all in a single pass.
						ChartFormatBase format = new SeriesFormatSnapshot(axis.FrameFormat.Border as XlsChartBorder, interior, fill, axis.ShadowProperties as ChartShadow, axis.FrameFormat.Format3D);
						ChartEffectParser.ReadRelations(reader, format, package, relations);
						continue;
					}
					case 15:
						// Resets the paragraph type before the text properties are read into the
						// axis font.
						axis.ParagraphType = ChartParagraphType.Default;
						ReadTextProperties(reader, axis, colorContext);
						continue;
					case 16:
						axis.cgj = ChartEffectParser.ReadAttributeText(reader);
						continue;
					}
				}
			}
			callback(reader, axis, chartRelations);
		}
		// The id read from the file replaces the current one only when AxisId equals one of these
		// four fixed values; any other existing id is kept.
		if (axis.AxisId == 57253888 || axis.AxisId == 61870848 || axis.AxisId == 59983360 || axis.AxisId == 62908672)
		{
			axis.AxisId = axisId;
		}
		if (hidden.HasValue)
		{
			axis.Deleted = !hidden.Value;
		}
		if (layout != null)
		{
			// Applies the layout only after the loop, to the axis as finally chosen, which may be
			// the swapped category axis.
			layout.akxo(axis as IChartAxisHolder);
		}
	}

	/// <summary>
	/// Resets the font size to 10 and then reads the text properties element. An empty element
	/// stops there. Otherwise, children whose names match go to the body or paragraph reader and
	/// the rest are skipped, until the end tag, which is then consumed.
	/// </summary>
	private void ReadTextProperties(XmlReader reader, XlsChartAxis axis, ChartColorContext colorContext)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("Axi" + "s");
		}
		if (reader.LocalName != "tx" + "P" + "r")
		{
			throw new System.Xml.XmlException();
		}
		axis.Font.Size = 10.0;
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "")
			{
				ReadBodyProperties(reader, axis);
			}
			else if (localName == "")
			{
				ReadParagraphProperties(reader, axis, colorContext);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Walks node by node, descending into nested elements rather than skipping them, until the
	/// matching end tag is reached and consumed. Each matching element's font properties are read
	/// with a fallback size of 10 and applied to the axis font.
	/// </summary>
	private void ReadParagraphProperties(XmlReader reader, XlsChartAxis axis, ChartColorContext colorContext)
	{
		while (true)
		{
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.EndElement)
			{
				reader.Read();
				return;
			}
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
			{
				TextSettings settings = ChartEffectParser.ReadFontProperties(reader, colorContext, new float?(10f));
				ChartEffectParser.ApplyFontSettings(axis.Font as IInternalFont, settings);
			}
			else
			{
				reader.Read();
			}
		}
	}

	private void ReadBodyProperties(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		if (reader.LocalName != "rot")
		{
			throw new System.Xml.XmlException();
		}
		// The rotation attribute must be an integer in the range ±5,400,000 and is divided with
		// integer division: 2,700,000 gives 45 and 5,400,000 gives 90. A value out of range leaves
		// TextRotationAngle unchanged.
		if (reader.MoveToAttribute("l" + "a" + "tA" + "n" + "un"))
		{
			int num = System.Xml.XmlConvert.ToInt32(reader.Value);
			if (num >= -5400000 && num <= 5400000)
			{
				axis.TextRotationAngle = num / 60000;
			}
		}
		if (reader.MoveToAttribute(""))
		{
			axis.Vert = reader.Value;
		}
		// Returns from the attribute to the element so Skip passes over the whole element and its
		// children.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadCrosses(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		if (reader.LocalName != "ex" + "tLst")
		{
			throw new System.Xml.XmlException();
		}
		// When the attribute text matches, the value axis obtained through AxisWriter.aaic is
		// marked to cross at its maximum; any other text changes nothing.
		string value = ChartEffectParser.ReadAttributeText(reader);
		if (value == "")
		{
			XlsChartValueAxis valueAxis = AxisWriter.aaic(axis) as XlsChartValueAxis;
			valueAxis.IsMaxCross = true;
		}
	}

	/// <summary>
	/// Checks the element name and then skips the element with all its children, storing nothing on
	/// the axis.
	/// </summary>
	private void SkipAxisElement(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		if (reader.LocalName != "van" + "i" + "shinCo" + "lor")
		{
			throw new System.Xml.XmlException();
		}
		reader.Skip();
	}

	private TickMarkType ReadTickMark(XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		// The attribute text must be one of the four keys in tickMarkTypes.
		string key = ChartEffectParser.ReadAttributeText(reader);
		return tickMarkTypes[key];
	}

	private void ReadTickLabelPosition(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		if (reader.LocalName != "val")
		{
			throw new System.Xml.XmlException();
		}
		string key = ChartEffectParser.ReadAttributeText(reader);
		axis.TickLabelPosition = tickLabelPositions[key];
	}

	/// <summary>
	/// Copies the format code attribute if present. IsSourceLinked is false when its attribute is
	/// missing; otherwise XmlConvert.ToBoolean reads it, accepting "true", "false", "1" or "0" and
	/// throwing on anything else.
	/// </summary>
	private void ReadNumberFormat(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("Axi" + "s");
		}
		if (reader.LocalName != "")
		{
			throw new System.Xml.XmlException();
		}
		if (reader.MoveToAttribute(""))
		{
			axis.NumberFormat = reader.Value;
		}
		if (reader.MoveToAttribute("so" + "u" + "rc" + "e" + "Linked"))
		{
			axis.IsSourceLinked = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		else
		{
			axis.IsSourceLinked = false;
		}
		// Read from an attribute position moves to the node after the element, so this assumes the
		// element has no children.
		reader.Read();
	}

	/// <summary>
	/// An empty gridline element leaves the gridline with its current formatting. Shape-property
	/// children are read into the border, shadow and 3-D format; interior and fill are passed as
	/// null because a gridline has none. Other children are skipped.
	/// </summary>
	private void ReadGridLines(XmlReader reader, IChartGridLine gridLine, AnchorInfo package, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (gridLine == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "spP" + "r")
			{
				SeriesFormatSnapshot format = new SeriesFormatSnapshot(gridLine.Border, null, null, gridLine.Shadow, gridLine.Format3D);
				ChartEffectParser.ReadRelations(reader, format, package, relations);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Checks its arguments and then returns the element's attribute text through
	/// ChartEffectParser; the axis itself is not used.
	/// </summary>
	private string ReadAxisText(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		return ChartEffectParser.ReadAttributeText(reader);
	}

	/// <summary>
	/// Always returns a ManualLayout, even for an empty element, and the caller applies it after
	/// the axis loop. Recognised children set the nullable fields akxj through akxn, and fields for
	/// absent children stay null.
	/// </summary>
	private ManualLayout ReadManualLayout(XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (reader.LocalName != "")
		{
			throw new System.Xml.XmlException();
		}
		ManualLayout layout = new ManualLayout();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return layout;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "h" + "ei" + "ght")
			{
				if (reader.MoveToAttribute("va" + "l"))
				{
					// Parses with the invariant culture, so "0.25" reads the same whatever the
					// machine's locale.
					layout.akxn = new double?(double.Parse(reader.Value, CultureInfo.InvariantCulture));
				}
				layout.akxj = new bool?(true);
			}
			else if (localName == "" + "yL" + "a" + "yo" + "ut")
			{
				string value = ChartEffectParser.ReadAttributeText(reader);
				if (value == "")
				{
					layout.akxk = new bool?(true);
				}
			}
			else if (localName == "p" + "tY")
			{
				layout.akxl = new double?(ChartEffectParser.ReadDoubleValue(reader));
			}
			else if (localName == "pt" + "X")
			{
				layout.akxm = new double?(ChartEffectParser.ReadDoubleValue(reader));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return layout;
	}

	/// <summary>
	/// Reads the display units element: a built-in unit child sets DisplayUnit, and the label child
	/// turns on HasDisplayUnitLabel and reads its text area. An empty element changes nothing.
	/// </summary>
	private void ReadDisplayUnits(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		if (reader.LocalName != "val")
		{
			throw new System.Xml.XmlException();
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "bu" + "i" + "ltI")
			{
				ReadBuiltInDisplayUnit(reader, axis);
			}
			else if (localName == "")
			{
				axis.HasDisplayUnitLabel = true;
				ChartTextArea labelArea = axis.DisplayUnitLabel as ChartTextArea;
				// The label area is read with the parent workbook's DataHolder, not with the
				// chart's package that ReadAxis uses.
				AnchorInfo dataHolder = axis.ParentXlsChart.ParentWorkbook.DataHolder;
				ChartEffectParser.ReadChartArea(reader, labelArea, dataHolder, relations);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadBuiltInDisplayUnit(XmlReader reader, XlsChartValueAxis axis)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("read" + "e" + "r");
		}
		if (axis == null)
		{
			throw new System.ArgumentNullException("Axi" + "s");
		}
		string value = ChartEffectParser.ReadAttributeText(reader);
		// Parses the text case-sensitively as an Excel2007ChartDisplayUnit and converts it to
		// ChartDisplayUnitType by its numeric value, so the two enums must share underlying
		// values. Text that names no member throws ArgumentException.
		Excel2007ChartDisplayUnit displayUnit = (Excel2007ChartDisplayUnit)Enum.Parse(typeof(Excel2007ChartDisplayUnit), value, false);
		axis.DisplayUnit = (ChartDisplayUnitType)displayUnit;
	}

	/// <summary>
	/// Callback for category axes that handles the children ReadAxis does not. Unknown names are
	/// skipped; known ones set offset, spacing, category type, units or the multi-level label flag.
	/// </summary>
	private void ReadCategoryAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			return;
		}
		XlsChartCategoryAxis xlsChartCategoryAxis = axis as XlsChartCategoryAxis;
		string text = reader.LocalName;
		if (text == null)
		{
			reader.Skip();
			return;
		}
		if (FunctionTable.CategoryAxisTypeLookup == null)
		{
			Dictionary<string, int> lookup = new Dictionary<string, int>(7);
			lookup.Add("" + "" + "", 0);
			lookup.Add("star" + "Al" + "way" + "PointK" + "e" + "epi" + "ng", 1);
			lookup.Add("autoZ" + "ero", 2);
			lookup.Add("mi" + "nMax", 3);
			lookup.Add("minVal", 4);
			lookup.Add("ma" + "xVal", 5);
			lookup.Add("c" + "ateg", 6);
			FunctionTable.CategoryAxisTypeLookup = lookup;
		}
		int value;
		if (!FunctionTable.CategoryAxisTypeLookup.TryGetValue(text, out value))
		{
			reader.Skip();
			return;
		}
		switch (value)
		{
		case 0:
			xlsChartCategoryAxis.Offset = ChartEffectParser.ReadIntValue(reader);
			break;
		case 1:
			// Only this case clears IsAutoMajor; IsAutoMinor keeps the true set by
			// ReadCategoryAxisContent even when a minor unit is read below.
			xlsChartCategoryAxis.IsAutoMajor = false;
			xlsChartCategoryAxis.TickLabelSpacing = ChartEffectParser.ReadIntValue(reader);
			break;
		case 2:
			xlsChartCategoryAxis.TickMarkSpacing = ChartEffectParser.ReadIntValue(reader);
			break;
		case 3:
			// True selects Automatic and false selects Category.
			xlsChartCategoryAxis.CategoryType = (ChartEffectParser.ReadBooleanValue(reader) ? CategoryType.Automatic : CategoryType.Category);
			break;
		case 4:
			xlsChartCategoryAxis.MajorUnit = ChartEffectParser.ReadDoubleValue(reader);
			break;
		case 5:
			xlsChartCategoryAxis.MinorUnit = ChartEffectParser.ReadDoubleValue(reader);
			break;
		case 6:
			// Stores the inverse of the element's boolean.
			xlsChartCategoryAxis.MultiLevelLable = !ChartEffectParser.ReadBooleanValue(reader);
			break;
		default:
			reader.Skip();
			break;
		}
	}

	/// <summary>
	/// Callback for date axes that sets offset, units and unit scales. The three scale cases go
	/// through ParseBaseUnit, so their text must map to a ChartBaseUnitType name.
	/// </summary>
	private void ReadDateAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			return;
		}
		XlsChartCategoryAxis xlsChartCategoryAxis = axis as XlsChartCategoryAxis;
		string text = "";
		string localName = reader.LocalName;
		if (localName == null)
		{
			reader.Skip();
			return;
		}
		if (FunctionTable.CategoryUnitLookup == null)
		{
			Dictionary<string, int> lookup = new Dictionary<string, int>(6);
			lookup.Add("bas" + "e" + "Unit", 0);
			lookup.Add("mi" + "no" + "rUnit", 1);
			lookup.Add("m" + "a" + "jo" + "rUn" + "it", 2);
			lookup.Add("mi" + "nor" + "Un" + "itSc" + "ale", 3);
			lookup.Add("ma" + "jo" + "rU" + "ni" + "tS" + "cal" + "e", 4);
			lookup.Add("titl" + "e", 5);
			FunctionTable.CategoryUnitLookup = lookup;
		}
		int value;
		if (!FunctionTable.CategoryUnitLookup.TryGetValue(localName, out value))
		{
			reader.Skip();
			return;
		}
		switch (value)
		{
		case 0:
			xlsChartCategoryAxis.Offset = ChartEffectParser.ReadIntValue(reader);
			break;
		case 1:
			xlsChartCategoryAxis.MajorUnit = ChartEffectParser.ReadDoubleValue(reader);
			break;
		case 2:
			xlsChartCategoryAxis.MinorUnit = ChartEffectParser.ReadDoubleValue(reader);
			break;
		case 3:
			text = ChartEffectParser.ReadAttributeText(reader);
			xlsChartCategoryAxis.MinorUnitScale = ParseBaseUnit(text);
			break;
		case 4:
			text = ChartEffectParser.ReadAttributeText(reader);
			xlsChartCategoryAxis.MajorUnitScale = ParseBaseUnit(text);
			break;
		case 5:
			text = ChartEffectParser.ReadAttributeText(reader);
			xlsChartCategoryAxis.BaseUnit = ParseBaseUnit(text);
			break;
		default:
			reader.Skip();
			break;
		}
	}

	/// <summary>
	/// Callback for value axes, reached only for names outside ReadAxis's shared table. It handles
	/// crossing mode, minor unit, crossing value and display units, and skips any other element.
	/// </summary>
	private void ReadValueAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			return;
		}
		XlsChartValueAxis xlsChartValueAxis = axis as XlsChartValueAxis;
		string localName = reader.LocalName;
		if (localName == null)
		{
			reader.Skip();
			return;
		}
		if (localName == "crossBetween")
		{
			string text2 = ChartEffectParser.ReadAttributeText(reader);
			XlsChart chart = xlsChartValueAxis.ParentXlsChart;
			IChartCategoryAxis categoryAxis;
			// The crossing mode is stored on the category axis on the same primary or secondary
			// side as this value axis.
			if (xlsChartValueAxis.IsPrimary)
			{
				categoryAxis = chart.PrimaryCategoryAxis;
			}
			else
			{
				categoryAxis = chart.SecondaryCategoryAxis;
			}
			// Only the exact text "midCat" gives true; any other value, including different
			// casing, gives false.
			categoryAxis.AxisBetweenCategories = text2 == "midC" + "at";
			return;
		}
		if (localName == "minorUnit")
		{
			xlsChartValueAxis.bol(ChartEffectParser.ReadDoubleValue(reader));
			return;
		}
		if (localName == "crossesAt")
		{
			xlsChartValueAxis.bon(ChartEffectParser.ReadDoubleValue(reader));
			return;
		}
		if (localName == "dispUnits")
		{
			ReadDisplayUnits(reader, xlsChartValueAxis, relations);
			return;
		}
		reader.Skip();
	}

	/// <summary>
	/// Callback for series axes: an explicit spacing element turns off the matching auto flag and
	/// stores the integer spacing.
	/// </summary>
	private void ReadSeriesAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			return;
		}
		XlsChartSeriesAxis xlsChartSeriesAxis = axis as XlsChartSeriesAxis;
		string localName = reader.LocalName;
		if (localName == "s" + "erB" + "et" + "wee" + "n")
		{
			xlsChartSeriesAxis.AutoTickLabelSpacing = false;
			xlsChartSeriesAxis.TickLabelSpacing = ChartEffectParser.ReadIntValue(reader);
			return;
		}
		if (localName == "")
		{
			xlsChartSeriesAxis.AutoTickMarkSpacing = false;
			xlsChartSeriesAxis.TickMarkSpacing = ChartEffectParser.ReadIntValue(reader);
			return;
		}
		reader.Skip();
	}

	/// <summary>
	/// Turns the attribute text into a ChartBaseUnitType name by dropping the last character and
	/// upper-casing the first. For "days" it yields "Day" and parses that name case-sensitively,
	/// throwing ArgumentException if no member matches.
	/// </summary>
	private ChartBaseUnitType ParseBaseUnit(string text)
	{
		string value = Capitalize(text);
		return (ChartBaseUnitType)Enum.Parse(typeof(ChartBaseUnitType), value, false);
	}

	/// <summary>
	/// Empty input throws in RemoveLastChar, and a one-character input leaves an empty string, so
	/// text[0] throws IndexOutOfRangeException.
	/// </summary>
	private string Capitalize(string text)
	{
		text = RemoveLastChar(text);
		char c = text[0];
		return char.ToUpper(c) + text.Substring(1);
	}

	private string RemoveLastChar(string text)
	{
		return text.Substring(0, text.Length - 1);
	}

	/// <summary>
	/// Per-axis-type handler called by ReadAxis for each child it does not handle itself; the
	/// handler must move the reader past that node.
	/// </summary>
	private delegate void AxisReaderCallback(XmlReader reader, XlsChartAxis axis, RelationsCollection relations);
}
