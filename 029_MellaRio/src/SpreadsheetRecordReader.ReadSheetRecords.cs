/*
 * Finishes a sheet after its records are read and parses one bounded block of chart records.
 * ReadSheetRecords picks a chart type from the series count and chart groups, trims series text
 * runs, sets drawing scale modes, applies a merged style or shadow flag bits to the merge region
 * of each qualifying entry, and then numbers objects through LayoutObjectBlocks when mergeCount is
 * nonzero. ProcessRecord reads a header that sets the view bounds, then dispatches record ids in a
 * loop until the nesting depth returns to zero. Instance fields such as entries, sections,
 * recordData and the reader are shared by all these methods.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SpreadsheetRecordReader
{
	private void ReadSheetRecords()
	{
		if (!hasPending)
		{
			Workbook.GetView().GetLayer().ColorType(ColorKind.None);
			Workbook.GetView().GetSurface().SetVisible(false);
		}

		// The base type comes from the group returned by GetGroup(false) and can then be promoted
		// to a stock variant. For example, 4 series in two groups, where group 0 is disabled,
		// group 1 is enabled and is Line, and the base is Column, gives StockVolumeHighLowClose.
		// With 5 series and group 1 also Hidden, the result is StockVolumeOpenHighLowClose.
		FunctionId chartType = Workbook.ChartGroups().GetGroup(false).Kind();
		int groupCount = Workbook.ChartGroups().Count;

		if (Workbook.Series().Count == 3)
		{
			if (groupCount == 1 && chartType == FunctionId.Line && Workbook.ChartFormats.GetGroup(0).IsEditable())
				chartType = FunctionId.StockHighLowClose;
		}
		else if (Workbook.Series().Count == 4)
		{
			if (groupCount == 1)
			{
				if (chartType == FunctionId.Line && Workbook.ChartGroups().GetGroup(0).Hidden())
					chartType = FunctionId.StockOpenHighLowClose;
			}
			else if (groupCount == 2
				&& !Workbook.ChartGroups().GetGroup(0).Enabled()
				&& Workbook.ChartGroups().GetGroup(1).Enabled()
				&& chartType == FunctionId.Column
				&& Workbook.ChartGroups().GetGroup(1).Kind() == FunctionId.Line)
			{
				chartType = FunctionId.StockVolumeHighLowClose;
			}
		}
		else if (Workbook.Series().Count == 5)
		{
			if (groupCount == 2
				&& !Workbook.ChartGroups().GetGroup(0).Enabled()
				&& Workbook.ChartGroups().GetGroup(1).Enabled()
				&& chartType == FunctionId.Column
				&& Workbook.ChartGroups().GetGroup(1).Kind() == FunctionId.Line
				&& Workbook.ChartGroups().GetGroup(1).Hidden())
			{
				chartType = FunctionId.StockVolumeOpenHighLowClose;
			}
		}

		Workbook.SetChartType(chartType);

		// Only series cells that have both a formula and a text run have that run truncated.
		foreach (CellEntry cell in Workbook.Series())
		{
			if (cell.Formula() != null && cell.PeekTextRun() != null)
				cell.PeekTextRun().Truncate();
		}

		// This is skipped when the drawing list is null or empty. Each drawing that is not already
		// Fixed gets its context table set to Fixed and its own state set to Stretch.
		if (Workbook.DrawingList() != null && Workbook.DrawingList().Count != 0)
		{
			foreach (DrawingObject drawing in Workbook.DrawingObjects())
			{
				if (drawing.State() != ScaleMode.Fixed)
				{
					drawing.get_Context().Table().Kind(ScaleMode.Fixed);
					drawing.State(ScaleMode.Stretch);
				}
			}
		}

		// The style starts as currentStyle, and the Scope of keyed elements 0 and 1 is ORed into
		// it. When there is no currentStyle, the first non-null keyed element becomes the style.
		if (currentStyle != null || flagByte != 0)
		{
			StyledCell2 style = currentStyle;

			if (elementsByKey != null)
			{
				if (elementsByKey[0] != null)
				{
					if (style != null)
						style.Cursor.Scope |= ((StyledCell2)elementsByKey[0]).Cursor.Scope;
					else
						style = (StyledCell2)elementsByKey[0];
				}

				if (elementsByKey[1] != null)
				{
					if (style != null)
						style.Cursor.Scope |= ((StyledCell2)elementsByKey[1]).Cursor.Scope;
					else
						style = (StyledCell2)elementsByKey[1];
				}
			}

			// Only entries with Flags 0 are styled. The loop index is an entry's position in
			// entries, and that position is what section rows are compared against.
			for (int index = 0; index < entries.Count; index++)
			{
				BufferState entry = (BufferState)entries[index];
				if (entry.Flags != 0)
					continue;

				CellEntry cell = (CellEntry)entry.Payload;
				bool excluded = false;

				if (sections != null)
				{
					for (int k = 0; k < sections.Count; k++)
					{
						RangeReference2 range = (RangeReference2)sections[k];
						// An entry is excluded when any section's Row equals its index and its
						// Column is 65535.
						if (range.Row == index && range.Column == 65535)
						{
							excluded = true;
							break;
						}
					}
				}

				if (excluded)
					continue;

				CellFormat3 region = cell.MergeRegion();

				if (style != null)
				{
					style.WriteSpan(region, -1, sections);
				}
				else
				{
					// Without a style, each of bits 1, 2, 16 and 32 turns on one shadow type, and
					// bits 4 and 8 are ignored. For example, flagByte 0x21 turns on Outer and
					// Reflection.
					if ((flagByte & 1) != 0)
						region.ApplyFlag(ShadowType.Outer, true);
					if ((flagByte & 2) != 0)
						region.ApplyFlag(ShadowType.Inner, true);
					if ((flagByte & 16) != 0)
						region.ApplyFlag(ShadowType.Perspective, true);
					if ((flagByte & 32) != 0)
						region.ApplyFlag(ShadowType.Reflection, true);
				}
			}
		}

		// Revision is set to mergeCount even when it is zero, but object layout runs only for a
		// nonzero count.
		Workbook.Revision = mergeCount;

		if (mergeCount != 0)
			LayoutObjectBlocks();

		if (ShapeCollection2.IsFormType(Workbook.GetChartType()))
		{
			// For form-type charts, the panel colour is cleared unless the read completed, and the
			// panel is then copied to the secondary panel.
			if (!isCompleted)
				Workbook.Panel.ColorType(ColorKind.None);

			Workbook.SecondaryPanelOrCreate.CopyFrom(Workbook.Panel);
		}
	}

	/// <summary>
	/// Entries with Flags 0 are numbered first, in list order, and entries with Flags 1 continue
	/// the numbering; entries with other flags get no position. Each shape's index is its position
	/// minus the series count. For example, with three Flags-0 entries and 3 series, the first
	/// shape gets position 3 and index 0.
	/// </summary>
	private void LayoutObjectBlocks()
	{
		int position = 0;

		for (int i = 0; i < entries.Count; i++)
		{
			BufferState entry = (BufferState)entries[i];
			if (entry.Flags == 0)
			{
				if (entry.OwnerToken != null)
					entry.OwnerToken.Position = position;
				position++;
			}
		}

		int seriesCount = Workbook.Series().Count;

		for (int i = 0; i < entries.Count; i++)
		{
			BufferState entry = (BufferState)entries[i];
			if (entry.Flags == 1)
			{
				if (entry.OwnerToken != null)
					entry.OwnerToken.Position = position;

				SpreadsheetShape shape = (SpreadsheetShape)entry.Payload;
				shape.SetIndex(position - seriesCount);
				position++;
			}
		}
	}

	private void ProcessRecord()
	{
		ReadPayload();
		// A first byte of 1 selects the primary axes. The four Int16 values at offsets 2, 6, 10
		// and 14 give the view bounds.
		bool isPrimary = recordData[0] == 1;
		int left = BitConverter.ToInt16(recordData, 2);
		int top = BitConverter.ToInt16(recordData, 6);
		int width = BitConverter.ToInt16(recordData, 10);
		int height = BitConverter.ToInt16(recordData, 14);
		Workbook.GetView().SetBounds(left, top, width, height);

		// These locals persist across records: element is chosen by 4125 and used by later
		// records. The colour is reset by each 4125, set by 4126 and read by 4134.
		ChartElementFormat element = null;
		int depth = 0;
		Color color = Color.Empty;
		bool autoColor = true;
		StyledCell2 style = null;

		while (true)
		{
			recordId = reader.ReadUInt16(buffer);

			switch (recordId)
			{
				case 10:
				case 574:
					throw new IOException();

				case 2134:
					ReadColumnWidth(element);
					break;

				case 2135:
					style = ReadRecord(element, false);
					if (style.Cursor != null)
						style.WriteParagraph(element, element.DataLabels(), pendingCells);
					break;

				// Payloads are collected only at depth 2; at any other depth the length-prefixed
				// record is skipped.
				case 2206:
					if (depth == 2)
					{
						if (element.Items == null)
							element.Items = new ArrayList();
						element.Items.Add(ReadRecordPayload());
					}
					else
					{
						recordLength = reader.ReadUInt16(buffer);
						reader.SkipBytes(recordLength);
					}
					break;

				case 4116:
					ReadCellRecords(isPrimary);
					break;

				case 4125:
					ReadPayload();
					autoColor = true;
					color = Color.Empty;
					byte axisType = recordData[0];
					switch (axisType)
					{
						case 0:
							element = isPrimary ? Workbook.PrimaryCategoryAxis() : Workbook.SecondaryCategoryAxis();
							break;
						case 1:
							element = isPrimary ? Workbook.PrimaryValueAxis() : Workbook.SecondaryValueAxis();
							break;
						case 2:
							element = Workbook.SeriesAxis();
							break;
					}
					element.IsFilled(true);
					break;

				case 4126:
					color = ReadColor(element, out autoColor);
					break;

				case 4127:
					ProcessDoubleRecord(element);
					break;

				case 4128:
					ReadFormatFlags(element);
					break;

				case 4129:
					ReadCell(element);
					break;

				case 4133:
					style = new StyledCell2(Styles, Workbook);
					ReadRecordValue(style, true);
					if (style.GetCursor() != null)
						style.CopyStyle(Workbook, isPrimary);
					break;

				case 4134:
					int index = ReadIndexValue();
					if (index != -1)
					{
						// The glow is enabled only when some cursor uses this font index. Its
						// colour is set only when the font does not match the last read colour.
						element.Glow().SetSelectedIndex(index);
						LayoutCursor cursor = FindBorderByIndex(index);
						element.Glow().SetEnabledValue(cursor != null);
						FontInfo2 font = FindCellFormat(index);
						if (!MatchesCellFormat(font, color))
							element.Glow().BuildRecords().SetColor(color);
					}
					break;

				case 4147:
					// Depth rises before the block end is written and falls after the terminator
					// is written. Returning at zero ends the block.
					depth++;
					WriteEndOfBlock();
					break;

				case 4148:
					WriteTerminator();
					depth--;
					if (depth == 0)
						return;
					break;

				case 4149:
					ReadBeginRecord();
					break;

				case 4174:
					ReadFontName(element);
					break;

				case 4175:
					ApplyFrameGeometry(Workbook.GetView(), !isPrimary);
					break;

				case 4194:
					ReadCellFormat(element);
					break;

				default:
					// Unknown ids are skipped by reading a 16-bit length and skipping that many
					// bytes.
					recordLength = reader.ReadUInt16(buffer);
					reader.SkipBytes(recordLength);
					break;
			}
		}
	}

	private byte[] ReadRecordPayload()
	{
		ReadPayload();
		// The Int32 at offset 12 gives the payload length, and the data starts at offset 16. For
		// example, a 40-byte record allows lengths from 0 to 24.
		int length = BitConverter.ToInt32(recordData, 12);
		if (length < 0 || length > recordData.Length - 16)
			throw new IOException();
		byte[] payload = new byte[length];
		Array.Copy(recordData, 16, payload, 0, length);
		return payload;
	}

	internal static bool MatchesCellFormat(FontInfo2 font, Color color)
	{
		// With no colour given, the font matches when its measured width is -1 or above 56.
		// Otherwise the font's colour must equal the given colour.
		if (color.IsEmpty)
		{
			if (font.MeasuredWidth() == -1)
				return true;

			return font.MeasuredWidth() > 56;
		}

		return font.Color().Equals(color);
	}

	private FontInfo2 FindCellFormat(int index)
	{
		return Styles.GetFont(index);
	}

	private LayoutCursor FindBorderByIndex(int index)
	{
		// This returns the first cursor with a matching FontIndex, or null if there is none.
		foreach (LayoutCursor cursor in Workbook.Cursors())
		{
			if (cursor.FontIndex == index)
				return cursor;
		}

		return null;
	}
}
