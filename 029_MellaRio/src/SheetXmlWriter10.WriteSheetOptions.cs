using System;

internal partial class SheetXmlWriter10
{
	private void WriteSheetOptions(ChartElementFormat format)
	{
		writer.WriteStartElement("ec");
		if (SpreadsheetHelpers.IsBlankCategory(this.sheet.puf()))
		{
			writer.WriteAttributeString("bg", format.IsLocked() ? "1" : "0");
		}
		else
		{
			writer.WriteAttributeString("f", format.IsLocked() ? "1" : "0");
		}
		WriteWorksheetProperties(format);
		WritePageScale(sheet.pun());
		writer.WriteEndElement();
	}

	private void WritePrintOptions(ChartElementFormat format)
	{
		writer.WriteStartElement("dxf");
		writer.WriteAttributeString("reposPath", format.IsLocked() ? "1" : "0");
		WriteWorksheetProperties(format);
		WritePageScale(sheet.puo());
		writer.WriteEndElement();
	}

	private void WriteWorksheetProperties(ChartElementFormat format)
	{
		if (format.IsHidden())
		{
			writer.WriteAttributeString("r", "1");
		}
		else
		{
			writer.WriteAttributeString("r", "0");
		}
		writer.WriteAttributeString("rt", "0");
		writer.WriteAttributeString("ra", "0");
		if (!format.IsFilled())
		{
			writer.WriteAttributeString("pt", "line");
		}
		WriteMarginValues(format);
		WriteColors(format);
		WriteCellFormat(format);
		CompleteSection(format);
	}

	private void WriteMarginValues(ChartElementFormat format)
	{
		if (!format.IsDefault())
		{
			writer.WriteAttributeString("ct", format.Width().ToString());
		}
		if (!format.IsAutoSize())
		{
			int num = (int)(format.Width() / format.MinimumSize() + 0.5);
			writer.WriteAttributeString("cc", num.ToString());
		}
		if (!format.HasAlternate())
		{
			writer.WriteAttributeString("aA", format.AlternateValue().ToString());
		}
		if (!format.IsAutomatic())
		{
			writer.WriteAttributeString("cr", format.NumericValue().ToString());
		}
	}

	private void WritePageScale(ChartElementFormat format)
	{
		switch (format.ValueMode2())
		{
		case ValueKind5.WhiteFontColor:
		case ValueKind5.BianryValue:
			writer.WriteAttributeString("nc", format.Scale().ToString());
			break;
		case ValueKind5.Automatic:
			writer.WriteAttributeString("nc", "0");
			break;
		}
	}

	private void CompleteSection(ChartElementFormat format)
	{
		format.ColumnIndex();
	}

	private void WriteCellFormat(ChartElementFormat format)
	{
		switch (format.Unit())
		{
		case SaveMode.ID_Background:
			writer.WriteAttributeString("pc", "0");
			writer.WriteAttributeString("pi", "18");
			break;
		case SaveMode.smallCross:
			writer.WriteAttributeString("pc", "0");
			writer.WriteAttributeString("pi", "2");
			break;
		case SaveMode.Bars:
			writer.WriteAttributeString("pi", "23");
			break;
		case SaveMode.Gray50:
		default:
			writer.WriteAttributeString("pi", "4");
			break;
		}
		writer.WriteAttributeString("pf", EnumTextConverter2.ToInvariantString(format.Glow().aicg()));
	}

	private void WriteColors(ChartElementFormat format)
	{
		switch (format.LineType())
		{
		case RowLayout2.Thin:
			writer.WriteAttributeString("bc", "1");
			break;
		case RowLayout2.Medium:
			writer.WriteAttributeString("bp", "2");
			break;
		}
		switch (format.FillType())
		{
		case RowLayout2.Thin:
			writer.WriteAttributeString("ba", "0");
			break;
		case RowLayout2.Medium:
			writer.WriteAttributeString("ba", "1");
			break;
		}
	}

	private void WritePageSetupSection()
	{
		writer.WriteStartElement("c-styles");
		writer.WriteStartElement("c-dxf");
		WritePageSetupDetails();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WritePageSetupDetails()
	{
		writer.WriteStartElement("dxf");
		writer.WriteAttributeString("ct", SpreadsheetHelpers.FormatTwoDecimals(this.sheetProvider.GetWidthCharacters()) + "g");
		writer.WriteAttributeString("cr", SpreadsheetHelpers.FormatTwoDecimals(this.sheetProvider.GetHeightCharacters()) + "g");
		writer.WriteAttributeString("fid", this.FormatSymbol(this.sheetProvider.StyleValue().puf()));
		writer.WriteAttributeString("i", (string)this.attributeValues[this.sheetRelationKey]);
		this.WriteHeaderFooterItem(this.sheet.pui(), this.printTitlesKey);
		this.WritePrintSettings();
		this.WriteSeriesData();
		writer.WriteEndElement();
	}

	private void WriteHeaderFooterItem(TextBlock2 item, string key)
	{
		if (this.HasContent(item))
		{
			writer.WriteStartElement("fm");
			writer.WriteAttributeString("mid", SpreadsheetHelpers.FormatTwoDecimals(this.ConvertWidthToPoints(item.GetLeft())) + "g");
			writer.WriteAttributeString("sid", SpreadsheetHelpers.FormatTwoDecimals(this.ConvertHeightToPoints(item.GetTop())) + "g");
			writer.WriteAttributeString("i", (string)this.attributeValues[key]);
			writer.WriteStartElement("t");
			writer.WriteString(item.GetText());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	private bool HasContent(TextBlock2 item)
	{
		if (item == null)
		{
			return false;
		}
		if (item.GetText() == null)
		{
			return false;
		}
		if (item.GetText() == "")
		{
			return false;
		}
		if (item.GetTextLocked())
		{
			return false;
		}
		return true;
	}

	private void WritePrintSettings()
	{
		if (!sheet.puz())
		{
			return;
		}
		writer.WriteStartElement("bgp");
		try
		{
			try
			{
				if (sheet.put() != null)
				{
					if (sheet.put().Mode != AlignmentKind.Default)
					{
						writer.WriteAttributeString("u", this.GetUnitName(sheet.put().Mode));
					}
					writer.WriteAttributeString("x", SpreadsheetHelpers.FormatTwoDecimals(this.ConvertWidthToPoints(sheet.put().GetLeft())) + "g");
					writer.WriteAttributeString("y", SpreadsheetHelpers.FormatTwoDecimals(this.ConvertHeightToPoints(sheet.put().GetTop())) + "g");
					writer.WriteAttributeString("i", (string)this.attributeValues[this.backgroundRelationKey]);
					if (sheet.put().GetBottom() > 0)
					{
						writer.WriteAttributeString("w", SpreadsheetHelpers.FormatTwoDecimals(sheet.StyledCell.GetWidthCharacters() * sheet.put().GetBottom() / 4000d) + "g");
					}
					if (sheet.put().GetRight() > 0)
					{
						writer.WriteAttributeString("h", SpreadsheetHelpers.FormatTwoDecimals(sheet.StyledCell.GetHeightCharacters() * sheet.put().GetRight() / 4000d) + "g");
					}
				}
			}
			catch (Exception)
			{
			}
		}
		finally
		{
			// the one-flag SheetContext setter ptd(bool) this reset calls is held by no member
#if MELLARIO_UNSETTLED_CHARTBACKGROUNDFLAG
			sheet.ptd(false);
#endif
		}
		writer.WriteEndElement();
	}
}
