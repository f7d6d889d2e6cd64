using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
	private void ReadView3D(XmlTextReader reader)
	{
		int key = 16;
		bool autoScaling = true;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string rotationX = ReadStringValue(reader);
				if (rotationX != null)
				{
					apjf.SetRotationX(EnumTextConverter2.ParseInt(rotationX));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string heightPercent = ReadStringValue(reader);
				if (heightPercent != null)
				{
					apjf.SetHeightPercent(EnumTextConverter2.ParseShort(heightPercent));
					autoScaling = false;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string rotationY = ReadStringValue(reader);
				if (rotationY != null)
				{
					apjf.SetRotationY(EnumTextConverter2.ParseInt(rotationY));
					apjm = true;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string depthPercent = ReadStringValue(reader);
				if (depthPercent != null)
				{
					apjf.SetDepthPercent(EnumTextConverter2.ParseInt(depthPercent));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string rightAngleAxes = ReadStringValue(reader);
				SheetContext context = apjf;
				context.RightAngleAxes = rightAngleAxes != RecordTableEnumerator.GetString("", key);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string perspective = ReadStringValue(reader);
				if (perspective != null)
				{
					apjf.SetPerspective(EnumTextConverter2.ParseShort(perspective));
				}
				apjf.SetRightAngleAxes(false);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		if (!autoScaling)
		{
			apjf.SetAutoScaling(false);
		}
	}

	private void ReadLegend(XmlTextReader reader)
	{
		int key = 8;
		BinaryPart legend = apjf.GetLegend();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetString("", key) && !reader.IsEmptyElement)
			{
				ChartAnchorRecord layout = ReadOptionalRecord(reader);
				if (layout != null)
				{
					layout.ApplyChartSize(apjf, legend);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string position = ReadStringValue(reader);
				if (position != null)
				{
					legend.SetModeDirect(EnumTextConverter2.ParseFormulaTokenType(position));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) && !reader.IsEmptyElement)
			{
				ReadFormula(reader, legend);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) && !reader.IsEmptyElement)
			{
				ReadSheetProperties(reader, legend.GetFormat());
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) && !reader.IsEmptyElement)
			{
				FormulaWriter textProperties = ReadItemEntry(reader);
				if (textProperties.CurrentFormatting != null)
				{
					textProperties.ApplyScaledValue(apjf, false);
					legend.SetFontIndex(EnumTextConverter2.AddNewEntry(textProperties.CurrentFormatting, apje));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string overlay = ReadStringValue(reader);
				if (overlay == RecordTableEnumerator.GetString("", key))
				{
					legend.IsVisible(true);
				}
				else
				{
					legend.IsVisible(false);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadPlotArea(XmlTextReader reader)
	{
		int key = 15;
		reader.Read();
		apjf.GetAxisGroup().SetHasSeriesAxis(false);
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ChartAnchorRecord layout = ReadOptionalRecord(reader);
				if (layout != null)
				{
					layout.ApplyDefaults(apjf);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) || reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				bool is3D = reader.LocalName.IndexOf(RecordTableEnumerator.GetString("", key)) != -1;
				ReadRecordValue(reader, is3D);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) || reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				bool is3D = reader.LocalName.IndexOf(RecordTableEnumerator.GetString("", key)) != -1;
				ReadRecordGroup(reader, is3D);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) || reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				bool is3D = reader.LocalName.IndexOf(RecordTableEnumerator.GetString("", key)) != -1;
				ReadRowCells(reader, is3D);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadCell(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) || reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				bool is3D = reader.LocalName.IndexOf(RecordTableEnumerator.GetString("", key)) != -1;
				ReadStringCell(reader, is3D);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadFormulaCell(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadCategoryElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadTitleElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadSeriesElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadDataLabelElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) || reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				bool is3D = reader.LocalName.IndexOf(RecordTableEnumerator.GetString("", key)) != -1;
				ReadRecordElement(reader, is3D);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadElement(reader, RecordTableEnumerator.GetString("", key));
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadElement(reader, RecordTableEnumerator.GetString("", key));
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				ReadElement(reader, RecordTableEnumerator.GetString("", key));
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				apjf.GetAxisGroup().SetHasSeriesAxis(true);
				ReadElement(reader, RecordTableEnumerator.GetString("", key));
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) && !reader.IsEmptyElement)
			{
				ReadSheetProperties(reader, apjf.GetPlotArea().GetFormat());
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				apjf.SetHasDataTable(true);
				NodeState dataTable = apjf.GetDataTable();
				ReadSheetElement(reader, dataTable);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		if (apjh.Count > 0)
		{
			ApplyLinkedStyles();
		}
	}
}
