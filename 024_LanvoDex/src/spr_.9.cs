/*
 * Reads a chart description from an XML-style element stream into an sprἤ object. LoadChart checks
 * the current element and its type attribute, fetches chart markup through jhk(), wraps it in a
 * new ActionSource and passes it to SaveChart. SaveChart hands the reader to jhl and then goes
 * down through ReadChart, ReadChartInfo, ReadPlotArea and ReadChartGroup, sending each child
 * element name to a setter or a helper reader. Helper readers are built lazily from jhk() and
 * reused by this instance. After parsing, fills and axis positions are filled in where the markup
 * left them unset.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class sprṍ : ActionBase4
{
	public sprṍ(sprᴅ conversionContext)
		: base(conversionContext)
	{

	}

	/// <summary>
	/// Cache for the helper behind ascChartReader. It is shared by ReadChart, ReadChartInfo,
	/// ReadPlotArea and ReadChartGroup for many sub-elements.
	/// </summary>
	private ByteWriter2 reader_ascChart;

	/// <summary>
	/// Builds the helper from jhk() on first access only, so every later access returns the same
	/// instance. The other three reader properties below follow the same pattern.
	/// </summary>
	private ByteWriter2 ascChartReader
	{
		get
		{
			if (this.reader_ascChart == null)
			{
				this.reader_ascChart = new ByteWriter2(jhk());
			}

			return this.reader_ascChart;
		}
	}

	/// <summary>
	/// Cache for the helper that ReadChartGroup uses to read series elements.
	/// </summary>
	private sprἲ reader_autoTitleDeleted;

	private sprἲ autoTitleDeletedReader
	{
		get
		{
			if (this.reader_autoTitleDeleted == null)
			{
				this.reader_autoTitleDeleted = new sprἲ(jhk());
			}

			return this.reader_autoTitleDeleted;
		}
	}

	/// <summary>
	/// Cache for the helper that ReadPlotArea uses for axis elements. Its static ApplyRotation is
	/// also used by AssureBarAxes.
	/// </summary>
	private PageBuilder reader_axPos;

	private PageBuilder axPosReader
	{
		get
		{
			if (this.reader_axPos == null)
			{
				this.reader_axPos = new PageBuilder(jhk());
			}

			return this.reader_axPos;
		}
	}

	/// <summary>
	/// Cache for the helper that ReadChart uses to load footer text into the chart.
	/// </summary>
	private sprᴦ reader_chartText;

	private sprᴦ chartTextReader
	{
		get
		{
			if (this.reader_chartText == null)
			{
				this.reader_chartText = new sprᴦ(jhk());
			}

			return this.reader_chartText;
		}
	}

	/// <summary>
	/// Returns null in three cases: the current element's local name does not match, the type
	/// attribute is rejected by sprḬ.ᜋ, or no markup is found for that type. Otherwise it returns a
	/// new sprἤ filled from the fetched markup.
	/// </summary>
	internal sprἤ LoadChart(ActionSource reader)
	{
		if (reader.GetLocalName() != PdfNamedAction.DecodeString("", 16))
		{
			return null;
		}

		string type = null;
		// Scans every attribute of the element. If the matching attribute appears more than once,
		// the last value wins. If it never appears, type stays null and is left to the sprḬ.ᜋ
		// check.
		while (reader.MoveToNextAttribute())
		{
			var attributeName = reader.GetLocalName();
			if (attributeName == null)
			{
				continue;
			}

			if (attributeName == PdfNamedAction.DecodeString("", 16))
			{
				type = reader.GetValue();
			}
		}

		if (!sprḬ.ᜋ(type))
		{
			return null;
		}

		var chartXml = jhk().ᜁ().ᜄ(type);
		if (chartXml == null)
		{
			return null;
		}

		var areaChart = new sprἤ(type);
		// The fetched markup gets its own ActionSource, so parsing it does not move the caller's
		// reader.
		var xmlReader = new ActionSource(XmlHelper.ᜀ(chartXml), (Hashtable)null);

		// SaveChart fills areaChart in place; nothing is returned from it.
		SaveChart(xmlReader, areaChart);
		return areaChart;
	}

	/// <summary>
	/// Passes the reader to jhl before ReadChart runs. ReadChart reads only through jhi and never
	/// uses the parameter, so this call order must be kept.
	/// </summary>
	internal void SaveChart(ActionSource reader, sprἤ chartXml)
	{
		jhl(reader);
		ReadChart(chartXml);
	}

	/// <summary>
	/// Reads child elements until TryReadElement returns false for the closing name. Each name is
	/// compared against the branches in order, and the first match wins. A null name, or a name
	/// that no branch matches, goes to jhn. The three names grouped near the end go to jhm.
	/// </summary>
	private void ReadChart(sprἤ chartXml)
	{
		while (jhi.TryReadElement(PdfNamedAction.DecodeString("", 6)))
		{
			var elementName = jhi.GetLocalName();
			if (elementName == null)
			{
				jhn();
				continue;
			}

			if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				chartXml.ᜀ(ReadChartInfo());
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				// GetAttributeBool falls back to true, so an element that is present but has no
				// value attribute counts as true.
				chartXml.ᜁ(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 6), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				chartXml.ᜂ(jhi.GetAttribute(PdfNamedAction.DecodeString("", 6), ""));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				chartXml.ᜀ(jhi.GetAttribute(PdfNamedAction.DecodeString("", 6), ""));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				chartXml.ᜀ(ascChartReader.ᜅ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				chartXml.ᜀ(ascChartReader.ᜍ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				chartXml.ᜀ(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 6), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				// Unlike the setter branches, this branch and the Options branch fill an object
				// the chart already holds, in place, instead of storing a returned value.
				ascChartReader.ᜁ(jhi, chartXml.Style());
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				chartXml.ᜀ(jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 6), 0));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				ascChartReader.ᜀ(jhi, chartXml.Options());
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				// Stores the attribute first, then lets chartTextReader read the footer content
				// into the object returned by chartXml.Footer().
				chartXml.ᜁ(jhi.GetAttribute(PdfNamedAction.DecodeString("", 6), ""));
				chartTextReader.LoadXml(chartXml, chartXml.Footer());
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6))
			{
				ReadAlternateContent(chartXml);
			}
			else if (elementName == PdfNamedAction.DecodeString("", 6)
				|| elementName == PdfNamedAction.DecodeString("", 6)
				|| elementName == PdfNamedAction.DecodeString("", 6))
			{
				jhm();
			}
			else
			{
				jhn();
			}
		}

		// When no fill was read for the chart style, a ContainerFill with a fixed color text is
		// assigned, so a chart with no explicit fill still gets one.
		if (chartXml.Style().ᜁ() == null)
		{
			var fillColor = new CssColorValue();
			fillColor.Text = PdfNamedAction.DecodeString("", 6);
			chartXml.Style().ᜀ(new ContainerFill(fillColor));
		}
	}

	/// <summary>
	/// Reads through jhj() instead of jhi. Only one child name inside the first branch sets a
	/// value: an integer read with a default of 0. Every other child under that branch is passed to
	/// jhm.
	/// </summary>
	private void ReadAlternateContent(sprἤ chartXml)
	{
		while (jhj().TryReadElement(PdfNamedAction.DecodeString("", 18)))
		{
			var elementName = jhj().GetLocalName();
			if (elementName == null)
			{
				jhn();
				continue;
			}

			if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				while (jhj().TryReadElement(PdfNamedAction.DecodeString("", 18)))
				{
					var childName = jhj().GetLocalName();
					if (childName != null && childName == PdfNamedAction.DecodeString("", 18))
					{
						chartXml.ᜀ(jhj().GetAttributeInt(PdfNamedAction.DecodeString("", 18), 0));
					}
					else
					{
						jhm();
					}
				}
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				jhm();
			}
			else
			{
				jhn();
			}
		}
	}

	/// <summary>
	/// Builds a FrameInfo from the child elements, using the same first-match dispatch as
	/// ReadChart. Several branches pass the same reader call, ᜑ, to different FrameInfo setters, so
	/// the branch order decides which setter receives which element.
	/// </summary>
	private FrameInfo ReadChartInfo()
	{
		var chartInfo = new FrameInfo();
		while (jhi.TryReadElement(PdfNamedAction.DecodeString("", 9)))
		{
			var elementName = jhi.GetLocalName();
			if (elementName == null)
			{
				jhn();
				continue;
			}

			if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜂ(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 9), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜂ(ascChartReader.ᜑ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				// The attribute text is turned into an enum value by EnumValueParsers before it is
				// stored.
				chartInfo.ᜀ(EnumValueParsers.ParseDisplayBlanksAs(jhi.GetAttribute(PdfNamedAction.DecodeString("", 9), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜁ(ascChartReader.ᜑ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜀ(ascChartReader.ᜏ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜀ(ascChartReader.ᜐ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				// The FrameInfo being built is passed down so that the plot area renderer is
				// created with its owner.
				chartInfo.ᜀ(ReadPlotArea(chartInfo));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜀ(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 9), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜁ(jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 9), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜀ(ascChartReader.ᜑ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜀ(ascChartReader.ᜈ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				chartInfo.ᜀ(ascChartReader.ᜀ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 9))
			{
				jhm();
			}
			else
			{
				jhn();
			}
		}

		return chartInfo;
	}

	/// <summary>
	/// A ChartSeriesRenderer is created for the owning FrameInfo and filled from the child
	/// elements. Sixteen names start a chart group and four names go to the axis reader. Data,
	/// series layout and layout have their own branches.
	/// </summary>
	private ChartSeriesRenderer ReadPlotArea(FrameInfo chartInfo)
	{
		var plotArea = new ChartSeriesRenderer(chartInfo);
		while (jhi.TryReadElement(PdfNamedAction.DecodeString("", 11)))
		{
			var elementName = jhi.GetLocalName();
			if (elementName == null)
			{
				jhn();
				continue;
			}

			if (elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11))
			{
				// ReadChartGroup takes the chart type from the current element's name, so it must
				// run while the reader is still on that group element. Each call adds one group.
				plotArea.AddGroup(ReadChartGroup());
			}
			else if (elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11)
				|| elementName == PdfNamedAction.DecodeString("", 11))
			{
				plotArea.Axes(axPosReader.ConfigureAction(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 11))
			{
				plotArea.Data(ascChartReader.ᜆ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 11))
			{
				plotArea.LayoutSeries(ascChartReader.ᜊ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 11))
			{
				ascChartReader.ᜁ(jhi, plotArea.Layout());
			}
			else if (elementName == PdfNamedAction.DecodeString("", 11))
			{
				jhm();
			}
			else
			{
				jhn();
			}
		}

		// Both post-steps look at the finished group list, so they run only after the loop has
		// read every child.
		ApplyDefaultFill(plotArea);
		AssureBarAxes(plotArea);
		return plotArea;
	}

	/// <summary>
	/// Acts only when the plot area has exactly one group, so zero groups or mixed groups are left
	/// alone. For example, a single DoughnutChart group with no layout fill receives a fill, but a
	/// pie group next to a bar group receives none.
	/// </summary>
	private static void ApplyDefaultFill(ChartSeriesRenderer plotArea)
	{
		if (plotArea.Groups().Count != 1)
		{
			return;
		}

		var group = (ChartModel)plotArea.Groups()[0];
		switch (group.ᜀ())
		{
			case DmlChartType.PieChart:
			case DmlChartType.Pie3DChart:
			case DmlChartType.DoughnutChart:
			case DmlChartType.OfPieChart:
				if (plotArea.Layout().ᜁ() == null)
				{
					var fillColor = new CssColorValue();
					fillColor.Text = PdfNamedAction.DecodeString("", 11);
					plotArea.Layout().ᜀ(new ContainerFill(fillColor));
				}
				break;
		}
	}

	/// <summary>
	/// Looks only at BarChart and Bar3DChart groups whose BarDir attribute is Horizontal. The
	/// explicit cast to GroupSeriesView throws InvalidCastException for a group of any other
	/// runtime type.
	/// </summary>
	private void AssureBarAxes(ChartSeriesRenderer plotArea)
	{
		foreach (ChartModel group in plotArea.Groups())
		{
			if (group.ᜀ() != DmlChartType.BarChart && group.ᜀ() != DmlChartType.Bar3DChart)
			{
				continue;
			}

			var barDirection = (BarDirection)group.ᜐ().ᜀ(DmlChartAttrs.BarDir);
			if (barDirection != BarDirection.Horizontal)
			{
				continue;
			}

			var view = (GroupSeriesView)group;
			// The two axes are tested differently. The first axis gets Left when its ᜋ() check is
			// false, and the second gets Bottom when its ᜋ() check is true. Each change is
			// followed by ApplyRotation on that same axis.
			if (!view.ᜀ().ᜋ())
			{
				view.ᜀ().ᜀ(AxisPosition.Left);
				PageBuilder.ApplyRotation(view.ᜀ());
			}

			if (view.ᜁ().ᜋ())
			{
				view.ᜁ().ᜀ(AxisPosition.Bottom);
				PageBuilder.ApplyRotation(view.ᜁ());
			}
		}
	}

	/// <summary>
	/// GetTypeFromChartNode throws for a null or unknown element name, so an unrecognized group
	/// aborts the whole read rather than being skipped. The group reads children until the end of
	/// its own element name, and group.ᜎ() runs once after all children are read.
	/// </summary>
	private ChartModel ReadChartGroup()
	{
		var chartTypeNode = jhi.GetLocalName();
		var chartType = GetTypeFromChartNode(chartTypeNode);
		var group = sprᢉ.ᜀ(chartType);

		while (jhi.TryReadElement(chartTypeNode))
		{
			var elementName = jhi.GetLocalName();
			if (elementName == null)
			{
				jhn();
				continue;
			}

			if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜃ(jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 0));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.DLbls, ascChartReader.ᜁ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				// The drop-lines flag is set to true simply because the element is present. Its
				// format is then read into the AxisGroup object already stored under DropLines.
				// Hi-low lines follow the same pattern.
				group.ᜐ().ᜀ(DmlChartAttrs.IsDropLinesVisible, true);
				ascChartReader.ᜀ(jhi, (AxisGroup)group.ᜐ().ᜀ(DmlChartAttrs.DropLines));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				// A series is added only if it has at least one point, so empty series are dropped
				// from the group.
				var series = autoTitleDeletedReader.ᜀ(jhi);
				if (series.PointCount() > 0)
				{
					group.ᜀ(series);
				}
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.VaryColors, jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 18), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.Grouping, EnumValueParsers.ParseGrouping(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				// When the attribute is missing, GapDepth and GapWidth default to 150, HoleSize to
				// 10 and SecondPieSize to 75. The other integer attributes default to 0 and
				// SplitPos defaults to 0.0.
				group.ᜐ().ᜀ(DmlChartAttrs.GapDepth, jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 150));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.BarDir, EnumValueParsers.ParseBarDirection(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.GapWidth, jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 150));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.Shape, EnumValueParsers.ParseShape(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.Overlap, jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 0));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				ascChartReader.ᜀ(jhi, (AxisGroup)group.ᜐ().ᜀ(DmlChartAttrs.SerLines));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.Bubble3D, jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 18), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.BubbleScale, jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 0));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.ShowNegBubbles, jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 18), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.SizeRepresents, EnumValueParsers.ParseSizeRepresents(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.FirstSliceAng, jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 0));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.HoleSize, jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 10));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.IsHiLowLinesVisible, true);
				ascChartReader.ᜀ(jhi, (AxisGroup)group.ᜐ().ᜀ(DmlChartAttrs.HiLowLines));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.ShowMarker, jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 18), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.Smooth, jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 18), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				// Like the line formats above, up-down bars are read into an object already stored
				// on the group, not set from a return value.
				ascChartReader.ᜀ(jhi, (UpDownBarsFormat)group.ᜐ().ᜀ(DmlChartAttrs.UpDownBars));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.CustSplit, ascChartReader.ᜋ(jhi));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.OfPieType, EnumValueParsers.ParseOfPieType(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.SecondPieSize, jhi.GetAttributeInt(PdfNamedAction.DecodeString("", 18), 75));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.SplitPos, jhi.GetAttributeDouble(PdfNamedAction.DecodeString("", 18), 0.0));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.SplitType, EnumValueParsers.ParseSplitType(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.RadarStyle, EnumValueParsers.ParseRadarStyle(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.ScatterStyle, EnumValueParsers.ParseScatterStyle(jhi.GetAttribute(PdfNamedAction.DecodeString("", 18), "")));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				ascChartReader.ᜀ(jhj(), (BandFormats)group.ᜐ().ᜀ(DmlChartAttrs.BandFmts));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				group.ᜐ().ᜀ(DmlChartAttrs.Wireframe, jhi.GetAttributeBool(PdfNamedAction.DecodeString("", 18), true));
			}
			else if (elementName == PdfNamedAction.DecodeString("", 18))
			{
				jhm();
			}
			else
			{
				jhn();
			}
		}

		group.ᜎ();
		return group;
	}

	/// <summary>
	/// Maps a group element name to one of sixteen DmlChartType values by comparing the name in
	/// order, so the first match wins. A null name throws ArgumentException before any comparison,
	/// and a name that matches nothing throws at the end.
	/// </summary>
	private static DmlChartType GetTypeFromChartNode(string chartTypeNode)
	{
		string chartStyle = chartTypeNode;
		if (chartStyle == null)
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("", 10));
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.Area3DChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.AreaChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.Bar3DChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.BarChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.BubbleChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.DoughnutChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.Line3DChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.LineChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.OfPieChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.Pie3DChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.PieChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.RadarChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.ScatterChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.StockChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.Surface3DChart;
		}

		if (chartStyle == PdfNamedAction.DecodeString("", 10))
		{
			return DmlChartType.SurfaceChart;
		}

		throw new ArgumentException(PdfNamedAction.DecodeString("", 10));
	}
}
