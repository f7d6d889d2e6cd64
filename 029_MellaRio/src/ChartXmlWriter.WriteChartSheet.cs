/*
 * Writes the XML for a chart that stands as its own sheet, the drawing that places that chart, and
 * a chart's data table element, all into an XmlWriter the caller supplies. WriteChartSheet emits a
 * chartsheet document with a sheet view, protection, page margins, page setup and header/footer,
 * then a drawing reference keyed by the given relationship id. WriteChartEx emits a drawing
 * document holding one absolute anchor at the origin, sized from the chart, whose graphic refers
 * to the chart part by relationship id. Both call WriteStartDocument, so each needs a writer with
 * nothing written yet.
 */
#pragma warning disable 1591

using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using MellaRio.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using System.Xml.Serialization;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ChartXmlWriter
{

	#region Methods
	/// <summary>
	/// The chartsheet root opened here stays open until the last WriteEndElement, so every element
	/// written in between nests inside it. The name argument becomes the relationship id of the
	/// drawing reference.
	/// </summary>
	internal void WriteChartSheet(XmlWriter writer, XlsChart chart, string name)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (chart == null)
			throw new ArgumentNullException("chart");
		// A null name and an empty name are both reported as ArgumentOutOfRangeException.
		if (name == null)
			throw new ArgumentOutOfRangeException("name");
		if (name.Length == 0)
			throw new ArgumentOutOfRangeException("name");
		writer.WriteStartDocument();
		writer.WriteStartElement(OfficePackageConstants.Chartsheet_Tag, WorksheetXmlWriter5.Worksheet);
		writer.WriteAttributeString("xmlns", "r", null, WorksheetXmlWriter5.OfficeDocumentRelation);
		writer.WriteElementString(WorksheetXmlWriter5.SheetPr, string.Empty);
		writer.WriteStartElement(WorksheetXmlWriter5.SheetViews);
		writer.WriteStartElement(WorksheetXmlWriter5.SheetView);
		// Zoom is passed with 100 as its default value, and ZoomToFit below with false.
		WorksheetXmlWriter5.WriteIntAttribute(writer, WorksheetXmlWriter5.ZoomScaleAttr, chart.Zoom, 100);
		writer.WriteAttributeString(WorksheetXmlWriter5.WorkbookViewId, WorksheetXmlWriter5.ZeroString);
		WorksheetXmlWriter5.WriteAttribute(writer, OfficePackageConstants.ZoomToFit_Attribute, chart.ZoomToFit, false);
		// Closes sheetView, then sheetViews.
		writer.WriteEndElement();
		writer.WriteEndElement();
		XlsWorkbook book = chart.ParentWorkbook;
		// Protection and the legacy drawing go through the workbook's worksheet writer instance,
		// while margins, page setup and header/footer use static helpers.
		WorksheetXmlWriter5 sheetWriter = book.DataHolder.GetWorksheetWriter();
		sheetWriter.WriteSheetProtection(writer, chart);
		IPageSetupBase pageSetup = chart.PageSetup;
		// One EmptyRelationSource instance is shared by the three page calls below.
		IPageSetupTarget pageSetupTarget = new EmptyRelationSource();
		WorksheetXmlWriter5.WritePageMargins(writer, pageSetup, pageSetupTarget);
		WorksheetXmlWriter5.WritePageSetup(writer, pageSetup, pageSetupTarget);
		WorksheetXmlWriter5.WriteHeaderFooter(writer, chart.PageSetupBase, pageSetupTarget);

		writer.WriteStartElement(XMLTags.Worksheet_Drawing);
		// The id attribute is written in the office-document relationship namespace declared on
		// the root as prefix r.
		writer.WriteAttributeString(WorksheetXmlWriter5.eId, WorksheetXmlWriter5.OfficeDocumentRelation, name);
		writer.WriteEndElement();
		sheetWriter.WriteLegacyDrawing(writer, chart);
		WorksheetXmlWriter5.WriteHeaderFooterDrawing(writer, chart, new NullWriteContext(), null);
		// Closes the chartsheet root element.
		writer.WriteEndElement();
	}

	public void WriteChartEx(XmlWriter writer, XlsChart chart, string chartPartName)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (chart == null)
			throw new ArgumentNullException("chart");
		// The declaration is written with standalone set to true.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(WorksheetXmlWriter5.SpreadsheetDrawingPrefix, OfficePackageConstants.WorksheetDrawing_Tag, WorksheetXmlWriter5.SpreadsheetDrawingNamespace);
		writer.WriteAttributeString(Tags.xmlns, OfficeXmlConstants.DrawingMLNamespacePrefix, null, OfficeXmlConstants.DrawingMLNamespace);
		writer.WriteStartElement(OfficePackageConstants.AbsoluteAnchor_Tag, WorksheetXmlWriter5.SpreadsheetDrawingNamespace);
		writer.WriteStartElement(OfficePackageConstants.Position_Tag, WorksheetXmlWriter5.SpreadsheetDrawingNamespace);
		writer.WriteAttributeString(OfficePackageConstants.X_Attribute, WorksheetXmlWriter5.ZeroString);
		writer.WriteAttributeString(OfficePackageConstants.Y_Attribute, WorksheetXmlWriter5.ZeroString);
		writer.WriteEndElement();
		// Each dimension falls back to its own fixed value when not positive; for example Width 0
		// and Height 500 give a size of 8666049 by 500. Positive values are truncated by the int
		// cast, so 1234.7 becomes 1234.
		Size size = new Size(chart.Width > 0 ? (int)chart.Width : 8666049,
			chart.Height > 0 ? (int)chart.Height : 6293304);
		WorksheetXmlWriter5.WriteSheetSize(writer, size);
		writer.WriteStartElement(OfficePackageConstants.ChartsNamespacePrefix, WorksheetXmlWriter5.SpreadsheetDrawingNamespace);
		writer.WriteAttributeString(OfficePackageConstants.Macro_Attribute, string.Empty);
		writer.WriteStartElement(OfficePackageConstants.Chart_Tag, OfficeXmlConstants.ChartMLNamespace);
		writer.WriteStartElement(OfficePackageConstants.Chart_Tag, OfficeXmlConstants.ChartMLNamespace);
		// One child carries the fixed id value and the chart's Name; the next holds a layout
		// element set to true.
		writer.WriteAttributeString(WorksheetXmlWriter5.eId, OfficePackageConstants.Id_Value);
		writer.WriteAttributeString(OfficePackageConstants.Value_Tag, chart.Name);
		writer.WriteEndElement();
		writer.WriteStartElement(OfficePackageConstants.Chart_Tag, OfficeXmlConstants.ChartMLNamespace);
		writer.WriteStartElement(OfficePackageConstants.Layout_Tag, OfficeXmlConstants.ChartMLNamespace);
		writer.WriteAttributeString(OfficePackageConstants.Value_Tag, OfficePackageConstants.True_Value);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		// The offset is written with all four values zero.
		ShapeXmlWriter.WriteOff(writer, WorksheetXmlWriter5.SpreadsheetDrawingNamespace, OfficeXmlConstants.DrawingMLNamespace, 0, 0, 0, 0);
		writer.WriteStartElement(OfficePackageConstants.Graphic_Tag, OfficeXmlConstants.DrawingMLNamespace);
		writer.WriteStartElement(OfficePackageConstants.GraphicData_Tag, OfficeXmlConstants.DrawingMLNamespace);
		writer.WriteAttributeString(OfficePackageConstants.Uri_Attribute, OfficeXmlConstants.ChartMLNamespace);
		writer.WriteStartElement(OfficePackageConstants.ChartsNamespacePrefix, OfficePackageConstants.Chart_Tag, OfficeXmlConstants.ChartMLNamespace);
		// chartPartName is written unchecked, unlike name in WriteChartSheet.
		writer.WriteAttributeString(WorksheetXmlWriter5.eId, WorksheetXmlWriter5.OfficeDocumentRelation, chartPartName);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		// Closes the element opened before the chart-namespace children, after graphicData and
		// graphic were closed.
		writer.WriteEndElement();
		writer.WriteElementString(XmlSerializationHelper.ChildShapes, WorksheetXmlWriter5.SpreadsheetDrawingNamespace, string.Empty);
		// Closes the absolute anchor, then the drawing root.
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when the chart has no data table.
	/// </summary>
	private void WriteDataTable(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (chart == null)
			throw new ArgumentNullException("chart");
		if (!chart.HasDataTable)
			return;
		IChartDataTable dataTable = chart.DataTable;
		writer.WriteStartElement(OfficeXmlConstants.ChartMLNamespacePrefix, OfficePackageConstants.DataTable_Tag);
		ChartTextAreaWriter.WriteBooleanElement(writer, OfficePackageConstants.HorzBorder_Tag, dataTable.HasHorzBorder);
		ChartTextAreaWriter.WriteBooleanElement(writer, OfficePackageConstants.VertBorder_Tag, dataTable.HasVertBorder);
		ChartTextAreaWriter.WriteBooleanElement(writer, OfficePackageConstants.Outline_Tag, dataTable.HasBorders);
		ChartTextAreaWriter.WriteBooleanElement(writer, OfficePackageConstants.ShowKeys_Tag, dataTable.ShowSeriesKeys);
		// The text area is written only when its paragraph type equals Default; the workbook is
		// reached through the data table's parent chart, and 10 is passed to WriteTextArea.
		bool hasTextArea = ((IChartTextAreaExtended)dataTable.TextArea).ParagraphType != ChartParagraphType.Default;
		if (!hasTextArea)
		{
			ChartDataTableXls dataTableXls = dataTable as ChartDataTableXls;
			XlsWorkbook book = ((dataTableXls.Parent as XlsChart)).ParentWorkbook;
			WriteTextArea(writer, dataTable.TextArea, book, 10);
		}
		// Closes the data table element.
		writer.WriteEndElement();
	}
	#endregion
}
