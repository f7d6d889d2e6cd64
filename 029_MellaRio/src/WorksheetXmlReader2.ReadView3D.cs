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
					relationships.Elevation = EnumTextConverter2.ParseInt(rotationX);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string heightPercent = ReadStringValue(reader);
				if (heightPercent != null)
				{
					relationships.HeightPercent = EnumTextConverter2.ParseShort(heightPercent);
					autoScaling = false;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string rotationY = ReadStringValue(reader);
				if (rotationY != null)
				{
					relationships.Rotation = EnumTextConverter2.ParseInt(rotationY);
					needsFlush = true;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string depthPercent = ReadStringValue(reader);
				if (depthPercent != null)
				{
					relationships.DepthPercent = EnumTextConverter2.ParseInt(depthPercent);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string rightAngleAxes = ReadStringValue(reader);
				SheetContext context = relationships;
				context.RightAngleAxes = rightAngleAxes != RecordTableEnumerator.GetString("", key);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string perspective = ReadStringValue(reader);
				if (perspective != null)
				{
					relationships.Perspective = EnumTextConverter2.ParseShort(perspective);
				}
				relationships.RightAngleAxes = false;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		if (!autoScaling)
		{
			relationships.AutoScaling = false;
		}
	}

	private void ReadLegend(XmlTextReader reader)
	{
		int key = 8;
		BinaryPart legend = relationships.BinaryPart;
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
					layout.ApplyChartSize(relationships, legend);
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
				ReadSectionBody(reader, legend.GetTransition());
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) && !reader.IsEmptyElement)
			{
				FormulaWriter textProperties = ReadItemEntry(reader);
				if (textProperties.CurrentFormatting != null)
				{
					textProperties.ApplyScaledValue(relationships, false);
					legend.SetIndex(EnumTextConverter2.AddNewEntry(textProperties.CurrentFormatting, workbookContext));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				string overlay = ReadStringValue(reader);
				if (overlay == RecordTableEnumerator.GetString("", key))
				{
					legend.IsVisible = true;
				}
				else
				{
					legend.IsVisible = false;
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
		// .xlsx chart read into SheetContext (charts drawn to PDF/image): the axis group with its has-series-axis flag is held in no file
#if MELLARIO_UNSETTLED_SERIES_AXIS_FLAG
		relationships.GetAxisGroup().SetHasSeriesAxis(false);
#endif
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
					layout.ApplyDefaults(relationships);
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
#if MELLARIO_UNSETTLED_SERIES_AXIS_FLAG
				relationships.GetAxisGroup().SetHasSeriesAxis(true);
#endif
				ReadElement(reader, RecordTableEnumerator.GetString("", key));
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key) && !reader.IsEmptyElement)
			{
				// the plot area's shape-properties format (a CellFormat3) is held in no file: its element is skipped
#if MELLARIO_UNSETTLED_PLOT_AREA_FORMAT
				ReadSheetProperties(reader, relationships.GetPlotArea().GetFormat());
#else
				reader.Skip();
#endif
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
			{
				relationships.IsSelected = true;
				NodeState dataTable = relationships.NodeState;
				ReadSheetElement(reader, dataTable);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		if (elementList.Count > 0)
		{
			ApplyLinkedStyles();
		}
	}
}
