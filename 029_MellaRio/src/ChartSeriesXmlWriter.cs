/*
 * Serializes an XlsChart into a DrawingML chartSpace element through a caller-supplied XmlWriter.
 * WriteChart opens chartSpace with the c and a namespace declarations, writes chart-level
 * settings, then a nested chart element holding title, pivot formats, view settings, walls and
 * floor, plot content and legend, and after closing it writes chart area, text properties, the
 * relation and pivot extensions. Several parts are kept on the chart as raw XML streams, which are
 * rewound to position 0 and copied into the output by ShapeParser.WriteNodeFromStream, so their
 * positions change as a side effect.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartSeriesXmlWriter
{
    public const int FormatIdPrimary = 8666049;
    public const int FormatIdSecondary = 6293304;

    /// <summary>
    /// Child elements come out in exactly the order of these calls, so moving a call reorders the
    /// XML. A_2 is only passed on to WriteChartRelation.
    /// </summary>
    public void WriteChart(XmlWriter A_0, XlsChart A_1, string A_2)
	{
		RelationsCollection relationsCollection = null;
		if (A_0 == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("chart");
		}
		A_0.WriteStartElement("c", "chartSpace", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		A_0.WriteAttributeString("xmlns", "c", null, "http://schemas.openxmlformats.org/drawingml/2006/chart");
		A_0.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
		// roundedCorners is always written; it is true only when a plot area exists and has round
		// corners.
		if (A_1.HasPlotArea && A_1.PlotArea.IsBorderCornersRound)
		{
			ChartXmlHelper.awqz(A_0, "roundedCorners", true);
		}
		else
		{
			ChartXmlHelper.awqz(A_0, "roundedCorners", false);
		}
		if (A_1.AlternateContent != null)
		{
			// Rewinding matters because the stream may already have been read; otherwise the copy
			// would start mid-stream.
			A_1.AlternateContent.Position = 0L;
			ShapeParser.WriteNodeFromStream(A_0, A_1.AlternateContent);
		}
		// Zero or a negative style omits the element.
		if (A_1.Style > 0)
		{
			ChartXmlHelper.awqz(A_0, "style", A_1.Style.ToString());
		}
		WritePivotSource(A_0, A_1);
		// Any nonzero InnerProtection produces the same empty protection element; its value is not
		// written.
		if (A_1.InnerProtection != 0)
		{
			A_0.WriteElementString("protection", "http://schemas.openxmlformats.org/drawingml/2006/chart", string.Empty);
		}
		A_0.WriteStartElement("chart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		A_1.DataHolder.get_Package();
		relationsCollection = A_1.Relations;
		if (A_1.HasChartTitle)
		{
			ChartXmlHelper.WriteTextAreaElement(A_0, A_1.ChartTitleArea, A_1.ParentWorkbook, relationsCollection, 18.0);
		}
		bool? hasAutoTitle = A_1.HasAutoTitle;
		if (hasAutoTitle.HasValue)
		{
			A_0.WriteStartElement("autoTitleDeleted", "http://schemas.openxmlformats.org/drawingml/2006/chart");
			// The flag is inverted: HasAutoTitle true writes val "0", false writes "1", and null
			// omits the element.
			A_0.WriteAttributeString("val", A_1.HasAutoTitle.Value ? "0" : "1");
			A_0.WriteEndElement();
		}
		WritePivotFormats(A_0, A_1);
		// Only a chart with no series and a pivot table gets the pivot chart format; every other
		// chart gets 3D view settings.
		if (A_1.Series.Count == 0 && A_1.HasPivotTable)
		{
			WritePivotChartFormat(A_0, A_1);
		}
		else
		{
			Write3DViewSettings(A_0, A_1);
		}
		if (A_1.SupportWallsAndFloor)
		{
			if (A_1.HasFloor)
			{
				this.WriteWallOrFloor(A_0, A_1.Floor, "floor", A_1);
			}
			if (A_1.HasWalls)
			{
				this.WriteWallOrFloor(A_0, A_1.Walls, "sideWall", A_1);
				// The same Walls object is written twice, once as sideWall and once as backWall.
				this.WriteWallOrFloor(A_0, A_1.Walls, "backWall", A_1);
			}
		}
		WriteChartContent(A_0, A_1, relationsCollection);
		if (A_1.HasLegend)
		{
			this.WriteLegend(A_0, A_1.Legend, A_1);
		}
		ChartXmlHelper.awqz(A_0, "plotVisOnly", A_1.PlotVisibleOnly);
		// The enum member name of the cast value becomes the dispBlanksAs value.
		ChartXmlHelper.awqz(A_0, "dispBlanksAs", ((XLSXChartPlotEmpty)A_1.DisplayBlanksAs).ToString());
		// Closes chart; what follows are further chartSpace children.
		A_0.WriteEndElement();
		if (A_1.HasChartArea)
		{
			IChartFrameFormat chartArea = A_1.ChartArea;
			if (chartArea != null)
			{
				ChartXmlHelper.awqz(A_0, (IChartFillBorder)chartArea, A_1, chartArea.IsBorderCornersRound);
			}
		}
		WriteDefaultTextProperties(A_0, A_1);
		this.WriteChartRelation(A_0, A_1, A_2);
		WritePivotFieldButtons(A_0, A_1);
		// Page setup is written only for embedded charts.
		if (A_1.IsEmbeded)
		{
			WritePageSetup(A_0, A_1, relationsCollection);
		}
		// Closes chartSpace.
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Copies the stored default text property XML into the output; a null stream writes nothing.
	/// </summary>
	private void WriteDefaultTextProperties(XmlWriter A_0, XlsChart A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("chart");
		}
		Stream defaultTextProperty = A_1.DefaultTextProperty;
		if (defaultTextProperty != null)
		{
			defaultTextProperty.Position = 0L;
			ShapeParser.WriteNodeFromStream(A_0, defaultTextProperty);
		}
	}

	/// <summary>
	/// Writes nothing without a pivot table; otherwise wraps c14:pivotOptions in extLst and ext,
	/// adding an element with val "1" for each enabled button flag and omitting disabled ones
	/// rather than writing "0".
	/// </summary>
	private void WritePivotFieldButtons(XmlWriter A_0, XlsChart A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("chart");
		}
		if (!A_1.HasPivotTable)
		{
			return;
		}
		A_0.WriteStartElement("c", "extLst", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		A_0.WriteStartElement("c", "ext", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		A_0.WriteAttributeString("uri", "{781A3756-C4B2-4CAC-9D66-4F8BD8637D16}");
		A_0.WriteAttributeString("xmlns", "c14", null, "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
		A_0.WriteStartElement("c14", "pivotOptions", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
		if (A_1.ShowReportFilterFieldButtons)
		{
			A_0.WriteStartElement("c14", "dropZoneFilter", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
			A_0.WriteAttributeString("val", "1");
			A_0.WriteEndElement();
		}
		if (A_1.DisplayAxisFieldButtons)
		{
			A_0.WriteStartElement("c14", "dropZoneCategories", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
			A_0.WriteAttributeString("val", "1");
			A_0.WriteEndElement();
		}
		if (A_1.DisplayValueFieldButtons)
		{
			A_0.WriteStartElement("c14", "dropZoneData", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
			A_0.WriteAttributeString("val", "1");
			A_0.WriteEndElement();
		}
		if (A_1.DisplayLegendFieldButtons)
		{
			A_0.WriteStartElement("c14", "dropZoneSeries", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
			A_0.WriteAttributeString("val", "1");
			A_0.WriteEndElement();
		}
		if (A_1.DisplayEntireFieldButtons)
		{
			A_0.WriteStartElement("c14", "dropZonesVisible", "http://schemas.microsoft.com/office/drawing/2007/8/2/chart");
			A_0.WriteAttributeString("val", "1");
			A_0.WriteEndElement();
		}
		// The three closes end pivotOptions, ext and extLst in that order.
		A_0.WriteEndElement();
		A_0.WriteEndElement();
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Copies the stored pivot formats XML when present, rewinding it first; unlike the other
	/// methods it checks the chart before the writer.
	/// </summary>
	private void WritePivotFormats(XmlWriter A_0, XlsChart A_1)
	{
		if (A_1 == null)
		{
			throw new ArgumentNullException("chart");
		}
		if (A_0 == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (A_1.PivotFormatsStream != null)
		{
			A_1.PivotFormatsStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(A_0, A_1.PivotFormatsStream);
		}
	}
}
