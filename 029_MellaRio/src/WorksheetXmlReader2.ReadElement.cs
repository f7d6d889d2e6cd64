using System.Xml;

internal partial class WorksheetXmlReader2
{
	private ChartElementFormat ReadElement(XmlTextReader reader, string elementName)
	{
		ChartElementFormat format = this.ResolveFormat(elementName);
		format.Name = elementName;
		BuildOptions options = new BuildOptions();
		options.Source = format;
		this.elementList.Add(options);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				options.SourceLabel = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				this.ReadCell(reader, format);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string kind = this.ReadStringValue(reader);
				if (ShapeCollection2.IsFormControl(this.relationships.GetFunctionId()) || ShapeCollection2.IsAutoShapeType(this.relationships.GetFunctionId()))
				{
					if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) || kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
					{
						format.Kind(RowHeightMode.Auto);
					}
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				format.TextFormat().SetTextDefault(true);
				if (this.relationships.GetFunctionId() == FunctionId.Chart)
				{
					if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
					{
						format.TextFormat().SetRotation(90);
					}
					else if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
					{
						format.TextFormat().SetRotation(0);
					}
				}
				this.ReadSeriesBody(reader, format.TextFormat(), false);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				ElementRecord line = format.LineOrCreate();
				bool hasFill = this.ReadOptionalRecord(reader, format.EffectReflection());
				if (!hasFill)
				{
					line.SetCellType(FillPatternMode.None);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				ElementRecord secondLine = format.SecondLine();
				bool hasFill = this.ReadOptionalRecord(reader, format.EffectSoftEdge());
				if (!hasFill)
				{
					secondLine.SetCellType(FillPatternMode.None);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
				if (text != null)
				{
					format.Glow().SetFormatString(text);
				}
				text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
				if (text != null)
				{
					CellEditor editor = format.Glow();
					editor.SetFormatIsAuto(text != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
				}
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				format.IsFilled(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.FillType(EnumTextConverter2.ParseOptionKind(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.LineType(EnumTextConverter2.ParseOptionKind(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.Unit(EnumTextConverter2.ParseChartAxisKind(text));
					// .xlsx chart read into SheetContext (charts drawn to PDF/image): the chart's Controls list, whose first item this hides, is held in no file
#if MELLARIO_UNSETTLED_CHART_CONTROLS
					if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
						&& EnumTextConverter2.IsBasicToken(this.relationships.GetFunctionId())
						&& format.Kind() == RowHeightMode.Auto
						&& this.relationships.Controls.Count > 0)
					{
						this.relationships.Controls.GetItem(0).SetVisible(false);
					}
#endif
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				this.ReadSectionBody(reader, format.EffectShadow());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				FormulaWriter writer = this.ReadItemEntry(reader);
				writer.WriteHeader(format.Glow(), this.relationships, this.workbookContext);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				options.TargetLabel = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				options.ReferenceText = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				options.NamePrefix = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
					{
						format.Marker(Precision2.None);
					}
					else if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
					{
						format.Marker(Precision2.High);
					}
					else
					{
						format.Marker(Precision2.Low);
					}
					format.IsLinked = true;
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.Glow().SetProtection(EnumTextConverter2.ParseAlignmentMode(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.Frame(EnumTextConverter2.ParseMode2(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					double num = EnumTextConverter2.ParseDouble(text);
					if (num != 0d)
					{
						format.Width(num);
					}
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.SecondFrame(EnumTextConverter2.ParseMode2(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.MinimumSize(EnumTextConverter2.ParseDouble(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.ThirdFrame(EnumTextConverter2.ParseMode2(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.Glow().SetScale(EnumTextConverter2.ParseInt(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.ColumnCount(EnumTextConverter2.ParseInt(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					format.ColumnIndex(EnumTextConverter2.ParseInt(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				options.NameSuffix = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				format.IsEnabledRaw(false);
				this.ReadNestedContent(reader, format);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				format.IsInitialized(this.ReadStringValue(reader) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return format;
	}

	private void ReadNestedContent(XmlTextReader reader, ChartElementFormat format)
	{
		int num = 1;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
				{
					string text = this.ReadStringValue(reader);
					format.LinkedSeries(EnumTextConverter2.ParseValueKind3(text));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) && !reader.IsEmptyElement)
				{
					this.ReadRow(reader, format.DataLabels());
					format.IsEnabledRaw(true);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
