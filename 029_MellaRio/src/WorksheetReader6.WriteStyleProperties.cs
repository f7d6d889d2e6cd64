// Written from its callers: the styles reader's dxfs (WorksheetReader3.ReadDxfs) and the
// conditional-format reader's rule style (WorksheetReader6.ReadRecordTree) read a dxf element with ReadTableDefinition and put its
// parts on a new CellFormat7. The parts go on as WorksheetReader3.ApplyXf/ApplyFill/ApplyBorder put a cell xf's on:
// font (only the properties the dxf names, CellStyle8.ExportTo), number format, fill, border, alignment, protection;
// a part the dxf lacks is left alone (a numFmt without formatCode reads as a record with no name).
internal partial class WorksheetReader6
{
	internal static void WriteStyleProperties(CellFormat7 format, WorkbookParts parts)
	{
		if (parts.Sheets != null)
		{
			parts.Sheets.ExportTo(format.Rules());
		}
		if (parts.Charts != null && parts.Charts.Name() != "")
		{
			format.SetTagChecked(parts.Charts.Index, parts.Charts.Name(), parts.Charts.IsHidden);
		}
		if (parts.Formats != null)
		{
			if (parts.Formats.Range != null)
			{
				ShapeTemplate.ApplyTo(parts.Formats.Range, format);
			}
			else if (parts.Formats.Style != null)
			{
				parts.Formats.Style.Write(format);
			}
		}
		if (parts.Styles != null)
		{
			parts.Styles.Serialize(format);
		}
		if (parts.State != null)
		{
			parts.State.WriteTo(format, false);
		}
		if (parts.Toggle != null)
		{
			parts.Toggle.Write(format);
		}
	}

	// The size of an array formula's range ("A1:B3", or one cell) as the counts of rows and of columns Cell.FillRange
	// takes; as the twin StyleSheetReader4.ParseIndexRange (StyleSheetReader4.11, out of the build) counts them.
	private static void ParseRangeBounds(string range, out int rowCount, out int columnCount)
	{
		int position = range.IndexOf(':');
		if (position < 0)
		{
			rowCount = 1;
			columnCount = 1;
			return;
		}
		int firstRow;
		int firstColumn;
		int lastRow;
		int lastColumn;
		FormatDetector.ParseCellAddress(range.Substring(0, position), out firstRow, out firstColumn);
		FormatDetector.ParseCellAddress(range.Substring(position + 1), out lastRow, out lastColumn);
		rowCount = lastRow - firstRow + 1;
		columnCount = lastColumn - firstColumn + 1;
	}

	// A data validation's errorStyle (ReadFormat, WorksheetReader6.ReadFormat) as SharedFormula.ResultMode: the three styles of
	// AccessMode (stop, the default, warning, information), as PacketCodec reads them from the DV record.
	private static AccessMode ParseErrorStyle(string text)
	{
		if (text == "warning")
		{
			return AccessMode.Warning;
		}
		if (text == "information")
		{
			return AccessMode.Information;
		}
		return AccessMode.Stop;
	}
}
