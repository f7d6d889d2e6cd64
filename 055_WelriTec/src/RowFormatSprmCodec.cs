/*
 * Converts table row, cell and border formatting between the in-memory model (RowFormat, TableRow,
 * TableCell, Borders, Paddings) and packed property records (sprm lists in a ByteReader,
 * TableRowSprms, BordersSprm, BorderRecord). The Read methods decode operands and stored numbers
 * into model properties, and the Write methods go the other way, often through keyed dispatchers
 * that take a property key. Lengths are stored as 20 times the model value and border widths as 8
 * times, so every read divides by the factor its write multiplies by. Some write paths change the
 * Border objects they encode, because they swap styles they cannot store for Single before
 * writing.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class RowFormatSprmCodec
{
	/// <summary>
	/// Loads the row's sprm list from the properties, then turns the row-level sprms it knows into
	/// model values: a header flag, the owning table's preferred width, and the grid-before and
	/// grid-after widths.
	/// </summary>
	public static void ReadRowFormat(ContentProperties properties, RowFormat rowFormat)
	{
		// The sprm list is stored on the row format, so WriteRowSprms can later rebuild output
		// from it.
		rowFormat.Sprms = properties.GetSprms();
		// The header flag is set only when the sprm exists, its boolean operand is true and the
		// row format belongs to a row; a false operand leaves IsHeader unchanged.
		if (rowFormat.Sprms != null && rowFormat.Sprms.Contains(13316) && rowFormat.Sprms.Get(13316).GetBool() && rowFormat.OwnerRow != null)
		{
			rowFormat.OwnerRow.IsHeader = true;
		}
		// Each width operand has one unit byte followed by a 16-bit value, low byte first.
		if (rowFormat.Sprms.Contains(62996))
		{
			Sprm sprm = rowFormat.Sprms.Get(62996);
			byte[] array = sprm.GetOperand();
			// Example: operand [2, 0x88, 0x13] gives value 0x88 + (0x13 << 8) = 5000.
			int value = array[1] + (array[2] << 8);
			Table table = rowFormat.OwnerRow.Owner as Table;
			switch (Convert.ToInt32(sprm.GetOperand()[0]))
			{
			case 1:
				table.PreferredTableWidth.SetUnit(FtsWidth.Auto);
				table.PreferredTableWidth.SetValue(0f);
				break;
			case 2:
				table.PreferredTableWidth.SetUnit(FtsWidth.Percentage);
				// Percentages are stored as 50 times the percent, and the division is on integers,
				// so a value of 5000 becomes 100.
				table.PreferredTableWidth.SetValue((float)(value / 50));
				break;
			case 3:
				table.PreferredTableWidth.SetUnit(FtsWidth.Point);
				table.PreferredTableWidth.SetValue((float)value);
				break;
			default:
				table.PreferredTableWidth.SetUnit(FtsWidth.None);
				table.PreferredTableWidth.SetValue(0f);
				break;
			}
			// The table's resolved width settings are copied back onto the row format, so the row
			// keeps the same unit and value the table has now.
			rowFormat.IsAutoResized = table.TableFormat.IsAutoResized;
			rowFormat.TableWidthType = (WidthType)table.PreferredTableWidth.GetUnit();
			rowFormat.TableWidth = table.PreferredTableWidth.GetValue();
		}
		// Unit bytes other than 2 and 3 match no case, so the grid-before width keeps its earlier
		// unit and value.
		if (rowFormat.Sprms.Contains(62999))
		{
			Sprm sprm2 = rowFormat.Sprms.Get(62999);
			byte[] array2 = sprm2.GetOperand();
			int value2 = array2[1] + (array2[2] << 8);
			switch (Convert.ToInt32(sprm2.GetOperand()[0]))
			{
			case 2:
				rowFormat.GridBeforeWidth.SetUnit(FtsWidth.Percentage);
				rowFormat.GridBeforeWidth.SetValue((float)value2);
				break;
			case 3:
				rowFormat.GridBeforeWidth.SetUnit(FtsWidth.Point);
				rowFormat.GridBeforeWidth.SetValue((float)value2);
				break;
			}
			// A positive width marks exactly one grid column before the row's first cell; a zero
			// width leaves GridBefore as it was.
			if (rowFormat.GridBeforeWidth.GetValue() > 0f)
			{
				rowFormat.GridBefore = 1;
			}
		}
		// Same operand layout and unit handling as the grid-before sprm, but for the space after
		// the row's last cell.
		if (rowFormat.Sprms.Contains(63000))
		{
			Sprm sprm3 = rowFormat.Sprms.Get(63000);
			byte[] array3 = sprm3.GetOperand();
			int value3 = array3[1] + (array3[2] << 8);
			switch (Convert.ToInt32(sprm3.GetOperand()[0]))
			{
			case 2:
				rowFormat.GridAfterWidth.SetUnit(FtsWidth.Percentage);
				rowFormat.GridAfterWidth.SetValue((float)value3);
				break;
			case 3:
				rowFormat.GridAfterWidth.SetUnit(FtsWidth.Point);
				rowFormat.GridAfterWidth.SetValue((float)value3);
				break;
			}
			if (rowFormat.GridAfterWidth.GetValue() > 0f)
			{
				rowFormat.GridAfter = 1;
			}
		}
	}

	/// <summary>
	/// Appends the row's base sprms to the properties after removing codes that other paths write.
	/// It does nothing when the row format has no sprm list.
	/// </summary>
	public static void WriteRowSprms(ContentProperties properties, RowFormat rowFormat)
	{
		if (rowFormat.Sprms == null)
		{
			return;
		}
		// A clone is edited, so the Remove calls below leave the row format's own BaseSprms
		// unchanged.
		ByteReader sprms = ((FormatBase)rowFormat).BaseSprms.Clone();
		if (rowFormat.PendingSprms != null)
		{
			// Pending sprms are merged into the clone first. The 54803 code is then removed
			// whenever the base list holds it, so that code from BaseSprms is not carried into the
			// output.
			rowFormat.PendingSprms.Merge(sprms);
			if (((FormatBase)rowFormat).BaseSprms.Contains(54803))
			{
				sprms.Remove(((FormatBase)rowFormat).BaseSprms.Get(54803).GetCode());
			}
		}
		// These four codes are removed from every output whether or not they are present.
		sprms.Remove(25707);
		sprms.Remove(9238);
		sprms.Remove(26185);
		sprms.Remove(9239);
		// The remaining items are appended after whatever the properties list already holds.
		// Nothing here drops duplicates that were already in it.
		properties.GetSprms().GetItems().AddRange(sprms.GetItems());
	}

	/// <summary>
	/// Copies each side of a border record set into the matching model border. The diagonal-down
	/// record feeds the Horizontal border and the diagonal-up record feeds the Vertical border.
	/// </summary>
	internal static void WriteBorders(BorderRecords records, Borders borders)
	{
		ReadBorderFormatting(records.Left(), borders.Left);
		ReadBorderFormatting(records.Right(), borders.Right);
		ReadBorderFormatting(records.Top(), borders.Top);
		ReadBorderFormatting(records.Bottom(), borders.Bottom);
		// The same side mapping is used when writing in WriteTableBorders, so a read followed by a
		// write keeps each record in its slot.
		ReadBorderFormatting(records.DiagonalDown(), borders.Horizontal);
		ReadBorderFormatting(records.DiagonalUp(), borders.Vertical);
	}

	/// <summary>
	/// Writes one row property, chosen by its model key, into a sprm list. Keys not listed here are
	/// ignored.
	/// </summary>
	internal static void WriteRowProperty(int key, RowFormat rowFormat, ByteReader sprms)
	{
		switch (key)
		{
		case 2:
			WriteRowHeight(rowFormat, sprms);
			break;
		case 52:
			WriteCellSpacing(rowFormat.CellSpacing, sprms);
			break;
		case 53:
			WriteLeftIndent(rowFormat.LeftIndent, sprms);
			break;
		case 104:
			sprms.SetBool(22027, rowFormat.Bidi);
			break;
		case 105:
			sprms.SetShort(21504, (short)rowFormat.HorizontalAlignment);
			break;
		// A sprm is written only when rows may not break across pages, so the default case adds
		// nothing.
		case 106:
			if (!rowFormat.IsBreakAcrossPages)
			{
				sprms.SetBool(13315, !rowFormat.IsBreakAcrossPages);
			}
			break;
		// AutoFit adds the flag, and any other layout removes an existing flag, so switching the
		// layout back does not leave a stale sprm.
		case 121:
			if (rowFormat.LayoutType == LayoutType.AutoFit)
			{
				sprms.SetBool(13845, true);
			}
			else if (sprms.Contains(13845))
			{
				sprms.Remove(13845);
			}
			break;
		}
	}

	/// <summary>
	/// Copies one row attribute, chosen by key, into a TableRowSprms structure, scaling lengths by
	/// 20 and rounding. Example: a height of 12.3 becomes Math.Round(246) = 246.
	/// </summary>
	internal static void WriteRowAttribute(int key, RowFormat rowFormat, TableRowSprms row)
	{
		switch (key)
		{
		case 2:
			// Rounds to the nearest whole value before the cast, so a height of 0.74 becomes 14.8
			// and is stored as 15.
			row.SetHeight((short)Math.Round((double)(rowFormat.Height * 20f)));
			break;
		case 52:
		{
			float cellSpacing = rowFormat.CellSpacing;
			if (cellSpacing >= 0f)
			{
				row.SetCellSpacing((int)Math.Round((double)(cellSpacing * 20f)));
			}
			break;
		}
		case 53:
			row.SetLeftIndent((short)Math.Round((double)(rowFormat.LeftIndent * 20f)));
			break;
		case 103:
			row.SetAutoResized(rowFormat.IsAutoResized);
			break;
		case 104:
			row.SetBidi(rowFormat.Bidi);
			break;
		// A row-level shading takes the color. Without one, the row color goes only into cells
		// that have no back color, so colors set on single cells are kept.
		case 108:
			if (row.GetRowShading() != null)
			{
				row.GetRowShading().SetBackColor(rowFormat.BackColor);
			}
			else
			{
				// Every cell from 0 to GetCellCount()-1 is visited, and GetShadings() is indexed
				// in parallel with the cells.
				for (int i = 0; i < row.GetCellCount(); i++)
				{
					Color color = row.GetShadings()[i].GetBackColor();
					if (color.IsEmpty)
					{
						row.GetShadings()[i].SetBackColor(rowFormat.BackColor);
					}
				}
			}
			break;
		case 121:
			row.SetLayoutType(rowFormat.LayoutType);
			break;
		}
	}

	/// <summary>
	/// Writes one cell property, chosen by key, into the cell at cellIndex of a TableRowSprms. Keys
	/// 5, 7 and 13 need the format to belong to a TableCell and do nothing otherwise.
	/// </summary>
	internal static void WriteCellProperty(int key, CellFormat cellFormat, TableRowSprms row, int cellIndex)
	{
		TableCell tableCell;
		switch (key)
		{
		case 1:
			WriteCellBorders(row.GetCell(cellIndex), cellFormat.Borders);
			break;
		case 2:
			row.GetCell(cellIndex).SetVerticalAlignment((byte)cellFormat.VerticalAlignment);
			break;
		case 3:
			WritePaddings(row.GetCellPaddings()[cellIndex], cellFormat.Paddings);
			break;
		case 4:
			row.GetShadings()[cellIndex].SetBackColor(cellFormat.BackColor);
			break;
		case 5:
			tableCell = cellFormat.OwnerBase as TableCell;
			if (tableCell != null)
			{
				row.GetShadings()[cellIndex].SetForeColor(tableCell.ForeColor);
			}
			break;
		// A merge start sets both the restart and merged flags, while a continuation sets only the
		// merged flag. ReadRowFormatting reads the flags back in that same order.
		case 6:
			if (cellFormat.VerticalMerge == CellMerge.Start)
			{
				row.GetCell(cellIndex).SetVerticalRestart(true);
				row.GetCell(cellIndex).SetVerticallyMerged(true);
			}
			else if (cellFormat.VerticalMerge == CellMerge.Continue)
			{
				row.GetCell(cellIndex).SetVerticallyMerged(true);
			}
			break;
		case 7:
			tableCell = cellFormat.OwnerBase as TableCell;
			if (tableCell != null)
			{
				row.GetShadings()[cellIndex].SetTexture(tableCell.TextureStyle);
			}
			break;
		// A horizontal merge start sets FirstMerged and clears Merged. A continuation only sets
		// Merged and leaves FirstMerged as it is.
		case 8:
			if (cellFormat.HorizontalMerge == CellMerge.Start)
			{
				row.GetCell(cellIndex).SetFirstMerged(true);
				row.GetCell(cellIndex).SetMerged(false);
			}
			else if (cellFormat.HorizontalMerge == CellMerge.Continue)
			{
				row.GetCell(cellIndex).SetMerged(true);
			}
			break;
		case 10:
			row.GetCell(cellIndex).SetFitText(cellFormat.FitText);
			break;
		case 11:
			row.GetCell(cellIndex).SetTextDirection(cellFormat.TextDirection);
			break;
		// Rewrites the width of every cell in the row from the owner row's cells, not just the
		// cell at cellIndex, each scaled by 20 and rounded.
		case 12:
		{
			tableCell = cellFormat.OwnerBase as TableCell;
			TableRow ownerRow = tableCell.OwnerRow;
			for (int i = 0; i < row.GetCellCount(); i++)
			{
				row.SetCellWidth(i, (short)Math.Round((double)(ownerRow.Cells[i].Width * 20f)));
			}
			break;
		}
		case 13:
			tableCell = cellFormat.OwnerBase as TableCell;
			if (tableCell != null)
			{
				row.GetCell(cellIndex).SetWidthUnit(cellFormat.WidthUnit);
			}
			break;
		}
	}

	public static void ReadTableRowGrid(TableRowSprms row, TableRow tableRow, ISection section)
	{
		short gridIndex = 0;
		bool spanned = false;
		Table ownerTable = tableRow.OwnerTable;
		float gridWidth = ownerTable.GetGridWidth(ownerTable);
		// gridIndex counts the grid columns used so far, and spanned records that an earlier cell
		// in the row covered more than one column.
		for (int i = 0; i < row.GetCellCount(); i++)
		{
			TableCell tableCell = tableRow.Cells[i];
			float width = tableCell.Width;
			float cellWidth = ownerTable.GetCellWidth(tableCell, gridWidth);
			if (tableCell.CellFormat.VerticalMerge == CellMerge.Continue)
			{
				cellWidth = ownerTable.GetCellWidth(tableRow, tableCell, gridWidth);
			}
			// Cells wider than 1638 keep their own width scaled by 20 and use one grid column.
			if (width > 1638f)
			{
				gridIndex++;
				row.SetCellWidth(i, (short)Math.Round((double)(tableCell.Width * 20f)));
			}
			else if ((width == 0f || tableCell.GridSpan > 1) && tableRow.OwnerTable.ToDocGrid.Count != 0)
			{
				short spanWidth = 0;
				// If the grid is too short for the span, spanWidth stays 0 and is written as 0.
				if (tableCell.GridSpan != 1)
				{
					if (tableRow.OwnerTable.ToDocGrid.Count > tableCell.GridSpan + gridIndex)
					{
						spanWidth = (short)Math.Round((double)(tableRow.OwnerTable.ToDocGrid[tableCell.GridSpan + gridIndex] - tableRow.OwnerTable.ToDocGrid[gridIndex]));
						spanned = true;
					}
				}
				else if (spanned)
				{
					if (tableRow.OwnerTable.ToDocGrid.Count > gridIndex + 1)
					{
						spanWidth = (short)Math.Round((double)(tableRow.OwnerTable.ToDocGrid[gridIndex + 1] - tableRow.OwnerTable.ToDocGrid[gridIndex]));
					}
				}
				else if (tableRow.OwnerTable.ToDocGrid.Count > i + 1)
				{
					spanWidth = (short)Math.Round((double)(tableRow.OwnerTable.ToDocGrid[i + 1] - tableRow.OwnerTable.ToDocGrid[i]));
				}
				// Advances by the whole span so that later cells read grid positions after the
				// columns this cell covers.
				gridIndex += tableCell.GridSpan;
				row.SetCellWidth(i, spanWidth);
			}
			else
			{
				gridIndex++;
				row.SetCellWidth(i, (short)Math.Round((double)cellWidth));
			}
		}
		// The record's own boundaries are kept unless it asks for default ones.
		if (!row.UseDefaultBoundaries())
		{
			return;
		}
		// Without borders or paddings the boundaries are 0, 6, 12 and so on. Borders change this
		// to -5 + 16j. Non-empty paddings override both to -108 + 222j, for example j = 2 gives
		// 336.
		short offset = 0;
		short step = 6;
		if (!tableRow.RowFormat.Borders.NoBorder)
		{
			offset = -5;
			step = 16;
		}
		if (!tableRow.RowFormat.Paddings.IsEmpty)
		{
			offset = -108;
			step = 222;
		}
		for (int j = 0; j < row.CellBoundaries.Length; j++)
		{
			row.CellBoundaries[j] = (short)(offset + step * j);
		}
	}

	/// <summary>
	/// Encodes one model border into a border record. It first replaces styles the record does not
	/// take: Cleared and Hairline become Single, and None without HasNoneStyle becomes Single
	/// unless the border is the Vertical or Horizontal one. These replacements change the Border
	/// object itself.
	/// </summary>
	private static void WriteBorderRecord(Border border, BorderRecord record)
	{
		// Color and width are saved before the type changes and assigned again afterwards, so the
		// record gets the border's original color and width.
		if (border.BorderType == BorderStyle.Cleared)
		{
			Color color = border.Color;
			float lineWidth = border.LineWidth;
			border.BorderType = BorderStyle.Single;
			border.Color = color;
			border.LineWidth = lineWidth;
		}
		else if (border.BorderType != BorderStyle.None || border.HasNoneStyle)
		{
			if (border.BorderType == BorderStyle.Hairline)
			{
				border.BorderType = BorderStyle.Single;
			}
		}
		else if (border.BorderPosition != Border.BorderPositions.Vertical && border.BorderPosition != Border.BorderPositions.Horizontal)
		{
			border.BorderType = BorderStyle.Single;
		}
		// A border still None at this point (inner borders only) writes nothing, so the record
		// keeps its earlier contents.
		if (border.BorderType != BorderStyle.None)
		{
			record.SetBorderType((byte)border.BorderType);
			record.SetColorIndex((byte)ColorConverter.ToIndex(border.Color));
			record.SetColor(border.Color);
			// Width is stored in eighths, for example 0.75 becomes 6. The byte cast keeps this
			// within 0-255 only for widths below 32.
			record.SetLineWidth((byte)(border.LineWidth * 8f));
			record.SetShadow(border.Shadow);
		}
	}

	/// <summary>
	/// Encodes one model border into a cell border sprm. Hairline is changed to Single on the
	/// Border object before the other checks run.
	/// </summary>
	private static void WriteBorderSprm(Border border, BorderSprm sprm)
	{
		if (border.BorderType == BorderStyle.Hairline)
		{
			border.BorderType = BorderStyle.Single;
		}
		// Default borders, and None borders without HasNoneStyle, leave the sprm untouched.
		if (border.IsDefault)
		{
			return;
		}
		// A cleared border is written as 255 in all four fields. ReadBorderSprm reads a terminator
		// sprm back as a Cleared border.
		if (border.BorderType == BorderStyle.Cleared)
		{
			sprm.Level((byte)255);
			sprm.Reserved((byte)255);
			sprm.Code((byte)255);
			sprm.PackedByte((byte)255);
			return;
		}
		if (border.BorderType == BorderStyle.None && !border.HasNoneStyle)
		{
			return;
		}
		// When a sprm marked by the previous clear is reused for a real style, its packed byte is
		// reset to 0 so the 255 written there earlier does not remain.
		if (sprm.Level() == 255 && (byte)border.BorderType != 255)
		{
			sprm.PackedByte((byte)0);
		}
		sprm.Level((byte)border.BorderType);
		// Width is stored in eighths and color as the nearest palette index, so a color outside
		// the palette comes back as its closest entry.
		sprm.Code((byte)(border.LineWidth * 8f));
		sprm.IsFlagged(border.Shadow);
		sprm.Reserved((byte)ColorConverter.ToNearestIndex(border.Color));
	}

	/// <summary>
	/// Decodes a border record into a model border through InitFormatting, dividing the stored
	/// width by 8. Example: 6 becomes 0.75.
	/// </summary>
	internal static void ReadBorderFormatting(BorderRecord record, Border border)
	{
		Color color = record.GetColor();
		float lineWidth = record.GetLineWidth() / 8f;
		BorderStyle borderType = (BorderStyle)record.GetBorderType();
		bool shadow = record.GetShadow();
		border.InitFormatting(color, lineWidth, borderType, shadow);
	}

	/// <summary>
	/// Decodes a cell border sprm into a model border. An all-zero sprm leaves the border as it
	/// was, and a terminator marks it Cleared without HasNoneStyle.
	/// </summary>
	private static void ReadBorderSprm(BorderSprm sprm, Border border)
	{
		if (IsNilBorder(sprm))
		{
			return;
		}
		if (sprm.IsTerminator())
		{
			border.BorderType = BorderStyle.Cleared;
			border.HasNoneStyle = false;
			return;
		}
		// The color comes from a palette index, so exact colors come only from ReadBorderColors,
		// which runs after this.
		Color color = ColorConverter.FromIndex((int)sprm.Reserved());
		float lineWidth = sprm.Code() / 8f;
		BorderStyle borderType = (BorderStyle)sprm.Level();
		bool shadow = sprm.IsFlagged();
		border.InitFormatting(color, lineWidth, borderType, shadow);
	}

	/// <summary>
	/// All three fields zero means the sprm holds no border; the packed byte is not checked.
	/// </summary>
	private static bool IsNilBorder(BorderSprm sprm)
	{
		return sprm.Reserved() == 0 && sprm.Code() == 0 && sprm.Level() == 0;
	}

	/// <summary>
	/// Stores the four paddings scaled by 20 and rounded, for example 5.4 becomes 108.
	/// </summary>
	public static void WritePaddings(PaddingSprms target, Paddings paddings)
	{
		target.SetLeft((short)Math.Round((double)(paddings.Left * 20f)));
		target.SetRight((short)Math.Round((double)(paddings.Right * 20f)));
		target.SetTop((short)Math.Round((double)(paddings.Top * 20f)));
		target.SetBottom((short)Math.Round((double)(paddings.Bottom * 20f)));
	}

	/// <summary>
	/// Divides the stored paddings by 20. A null source resets all four paddings to zero instead of
	/// leaving old values.
	/// </summary>
	public static void ReadPaddings(PaddingSprms source, Paddings paddings)
	{
		if (source != null)
		{
			paddings.Left = source.GetLeft() / 20f;
			paddings.Right = source.GetRight() / 20f;
			paddings.Top = source.GetTop() / 20f;
			paddings.Bottom = source.GetBottom() / 20f;
		}
		else
		{
			paddings.Left = 0f;
			paddings.Right = 0f;
			paddings.Top = 0f;
			paddings.Bottom = 0f;
		}
	}

	/// <summary>
	/// Replaces palette-index border colors with exact RGB colors from the sprm. A side whose
	/// stored color equals the constant below keeps the color ReadBorderSprm gave it.
	/// </summary>
	private static void ReadBorderColors(BordersSprm cell, Borders borders)
	{
		if (cell.GetBottomColor() != 4278190080u)
		{
			borders.Bottom.Color = ColorConverter.FromRgb(cell.GetBottomColor());
		}
		if (cell.GetLeftColor() != 4278190080u)
		{
			borders.Left.Color = ColorConverter.FromRgb(cell.GetLeftColor());
		}
		if (cell.GetTopColor() != 4278190080u)
		{
			borders.Top.Color = ColorConverter.FromRgb(cell.GetTopColor());
		}
		if (cell.GetRightColor() != 4278190080u)
		{
			borders.Right.Color = ColorConverter.FromRgb(cell.GetRightColor());
		}
	}

	/// <summary>
	/// Reads the four side borders of a cell sprm and then their exact colors. The two arrays pair
	/// each sprm with its border in the order Left, Top, Right, Bottom.
	/// </summary>
	internal static void ReadBorders(BordersSprm cell, Borders borders, bool keepReadState = false)
	{
		BorderSprm[] array = new BorderSprm[4]
		{
			cell.GetLeftBorder(),
			cell.GetTopBorder(),
			cell.GetRightBorder(),
			cell.GetBottomBorder()
		};
		Border[] borderArray = new Border[4]
		{
			borders.Left,
			borders.Top,
			borders.Right,
			borders.Bottom
		};
		// The normal path reads each border as-is. The keepReadState path sets IsRead to true
		// during the read and then restores the saved flag, so the border's read state is the same
		// afterwards.
		if (!keepReadState)
		{
			for (int i = 0; i < array.Length; i++)
			{
				ReadBorderSprm(array[i], borderArray[i]);
			}
		}
		else
		{
			for (int j = 0; j < array.Length; j++)
			{
				bool isRead = borderArray[j].IsRead;
				borderArray[j].IsRead = true;
				ReadBorderSprm(array[j], borderArray[j]);
				borderArray[j].IsRead = isRead;
			}
		}
		// Colors are applied last so they overwrite the palette colors set during the border
		// reads.
		ReadBorderColors(cell, borders);
	}

	/// <summary>
	/// Sets the four border types from consecutive bytes starting at offset, in the order Top,
	/// Left, Bottom, Right.
	/// </summary>
	internal static void ReadBorderTypes(byte[] data, Borders borders, int offset)
	{
		if (offset < data.Length)
		{
			borders.Top.BorderType = (BorderStyle)data[offset];
			borders.Left.BorderType = (BorderStyle)data[offset + 1];
			borders.Bottom.BorderType = (BorderStyle)data[offset + 2];
			borders.Right.BorderType = (BorderStyle)data[offset + 3];
		}
	}

	/// <summary>
	/// Writes a cell's borders into its sprm. If any side has a style, only the sides with a style
	/// are encoded, and then their colors.
	/// </summary>
	private static void WriteCellBorders(BordersSprm cell, Borders borders)
	{
		// The colors call follows the side writes because WriteBorderSprm may change a side's
		// BorderType, and WriteBorderColors checks that type.
		if (borders.Left.BorderType != BorderStyle.None || borders.Right.BorderType != BorderStyle.None || borders.Top.BorderType != BorderStyle.None || borders.Bottom.BorderType != BorderStyle.None)
		{
			if (borders.Left.BorderType != BorderStyle.None)
			{
				WriteBorderSprm(borders.Left, cell.GetLeftBorder());
			}
			if (borders.Right.BorderType != BorderStyle.None)
			{
				WriteBorderSprm(borders.Right, cell.GetRightBorder());
			}
			if (borders.Top.BorderType != BorderStyle.None)
			{
				WriteBorderSprm(borders.Top, cell.GetTopBorder());
			}
			if (borders.Bottom.BorderType != BorderStyle.None)
			{
				WriteBorderSprm(borders.Bottom, cell.GetBottomBorder());
			}
			WriteBorderColors(cell, borders);
			return;
		}
		// When all four sides are None, each side with HasNoneStyle and a color that is neither
		// empty nor black gets white written as its stored color.
		if (borders.Left.HasNoneStyle && !borders.Left.Color.IsEmpty && borders.Left.Color != Color.Black)
		{
			cell.SetLeftColor(ColorConverter.ToRgb(Color.White));
		}
		if (borders.Right.HasNoneStyle && !borders.Right.Color.IsEmpty && borders.Right.Color != Color.Black)
		{
			cell.SetRightColor(ColorConverter.ToRgb(Color.White));
		}
		if (borders.Top.HasNoneStyle && !borders.Top.Color.IsEmpty && borders.Top.Color != Color.Black)
		{
			cell.SetTopColor(ColorConverter.ToRgb(Color.White));
		}
		if (borders.Bottom.HasNoneStyle && !borders.Bottom.Color.IsEmpty && borders.Bottom.Color != Color.Black)
		{
			cell.SetBottomColor(ColorConverter.ToRgb(Color.White));
		}
	}

	/// <summary>
	/// Writes exact RGB colors only for sides whose color key is set and whose style is not None,
	/// so unset colors keep what the sprm already holds.
	/// </summary>
	private static void WriteBorderColors(BordersSprm cell, Borders borders)
	{
		if (borders.Bottom.HasKey(1) && borders.Bottom.BorderType != BorderStyle.None)
		{
			cell.SetBottomColor(ColorConverter.ToRgb(borders.Bottom.Color));
		}
		if (borders.Left.HasKey(1) && borders.Left.BorderType != BorderStyle.None)
		{
			cell.SetLeftColor(ColorConverter.ToRgb(borders.Left.Color));
		}
		if (borders.Top.HasKey(1) && borders.Top.BorderType != BorderStyle.None)
		{
			cell.SetTopColor(ColorConverter.ToRgb(borders.Top.Color));
		}
		if (borders.Right.HasKey(1) && borders.Right.BorderType != BorderStyle.None)
		{
			cell.SetRightColor(ColorConverter.ToRgb(borders.Right.Color));
		}
	}

	/// <summary>
	/// Writes cell spacing only when the scaled value is positive, so zero or negative spacing adds
	/// nothing.
	/// </summary>
	private static void WriteCellSpacing(float cellSpacing, ByteReader sprms)
	{
		int value = (int)Math.Round((double)(cellSpacing * 20f));
		if (value > 0)
		{
			// The first four operand bytes are fixed, and bytes 4-5 take the 16-bit value in the
			// platform's byte order. Example: spacing 1.5 gives 30.
			byte[] operand = new byte[] { 0, 1, 15, 3, 0, 0 };
			byte[] bytes = BitConverter.GetBytes((ushort)value);
			bytes.CopyTo(operand, 4);
			sprms.SetBytes(54835, operand);
		}
	}

	/// <summary>
	/// Parses the existing sprm list into a TableRowSprms, changes only the left indent, and writes
	/// the structure back, so the indent is set through the same structure that holds the row's
	/// other values.
	/// </summary>
	private static void WriteLeftIndent(float leftIndent, ByteReader sprms)
	{
		short value = (short)Math.Round((double)(leftIndent * 20f));
		TableRowSprms row = new TableRowSprms();
		row.ReadFrom(sprms);
		row.SetLeftIndent(value);
		row.WriteTo(sprms);
	}

	/// <summary>
	/// Needs the format's owner to be a TableRow. The height is scaled by 20, and heights that are
	/// not AtLeast are stored as the bitwise complement.
	/// </summary>
	private static void WriteRowHeight(RowFormat rowFormat, ByteReader sprms)
	{
		TableRow tableRow = rowFormat.OwnerBase as TableRow;
		short height = (short)Math.Round((double)(tableRow.Height * 20f));
		// Example: 12 scales to 240. AtLeast stores 240, and any other height type stores ~240 =
		// -241, so the sign of the stored value carries the height type.
		int value = tableRow.HeightType == TableRowHeightType.AtLeast ? height : ~height;
		height = (short)value;
		sprms.SetShort(37895, height);
	}

	/// <summary>
	/// Returns the sprm with this code, adding an empty one first if the list has none, so callers
	/// always get an entry they can fill.
	/// </summary>
	private static Sprm GetOrAddSprm(int code, ByteReader sprms)
	{
		Sprm sprm = sprms.Get(code);
		if (sprm == null)
		{
			sprm = new Sprm(code);
			sprms.Add(sprm);
		}
		return sprm;
	}

	/// <summary>
	/// Writes floating-table positioning into the row record, with distances and positions scaled
	/// by 20.
	/// </summary>
	internal static void WriteTablePositioning(TableRowSprms row, RowFormat.TablePositioning positioning)
	{
		row.SetWrapAround(positioning.Options.WrapTextAround);
		// Convert.ToInt16 rounds to the nearest value, with ties going to the even number, and
		// throws OverflowException when the scaled value falls outside the short range.
		row.SetDistanceFromTop(Convert.ToInt16(positioning.DistanceFromTop * 20f));
		row.SetDistanceFromBottom(Convert.ToInt16(positioning.DistanceFromBottom * 20f));
		row.SetDistanceFromLeft(Convert.ToInt16(positioning.DistanceFromLeft * 20f));
		row.SetDistanceFromRight(Convert.ToInt16(positioning.DistanceFromRight * 20f));
		row.SetHorizPosition(Convert.ToInt16(positioning.HorizPosition * 20f));
		row.SetVertPosition(Convert.ToInt16(positioning.VertPosition * 20f));
		row.SetHorizPositionAbs(positioning.HorizPositionAbs);
		row.SetVertPositionAbs(positioning.VertPositionAbs);
		row.SetHorizRelationTo(positioning.HorizRelationTo);
		row.SetVertRelationTo(positioning.VertRelationTo);
	}

	/// <summary>
	/// Reverses WriteTablePositioning, dividing distances and positions by 20 and copying the flags
	/// and relation settings unchanged.
	/// </summary>
	internal static void ReadTablePositioning(TableRowSprms row, RowFormat.TablePositioning positioning)
	{
		positioning.Options.WrapTextAround = row.GetWrapAround();
		positioning.DistanceFromTop = row.GetDistanceFromTop() / 20f;
		positioning.DistanceFromBottom = row.GetDistanceFromBottom() / 20f;
		positioning.DistanceFromLeft = row.GetDistanceFromLeft() / 20f;
		positioning.DistanceFromRight = row.GetDistanceFromRight() / 20f;
		positioning.HorizPosition = row.GetHorizPosition() / 20f;
		positioning.VertPosition = row.GetVertPosition() / 20f;
		positioning.HorizPositionAbs = row.GetHorizPositionAbs();
		positioning.VertPositionAbs = row.GetVertPositionAbs();
		positioning.HorizRelationTo = row.GetHorizRelationTo();
		positioning.VertRelationTo = row.GetVertRelationTo();
	}

	/// <summary>
	/// Decodes a row record into the model: first each cell's shading, alignment, borders,
	/// paddings, merge flags, text direction and fit, then the row-level values.
	/// </summary>
	public static void ReadRowFormatting(TableRowSprms row, TableRow tableRow, bool reserved)
	{
		// The loop stops at once when the model row has no cells, and then only the row-level
		// values are read.
		for (int i = 0; i < row.GetCellCount() && tableRow.Cells.Count > 0; i++)
		{
			// A record with more cells than the model row causes a DLSException whose message
			// holds both counts.
			if (i > tableRow.Cells.Count - 1)
			{
				string message = string.Format(BookmarkStart.GetResourceString("", 13), row.GetCellCount(), tableRow.Cells.Count);
				throw new DLSException(message);
			}
			TableCell tableCell = tableRow.Cells[i];
			CellFormat cellFormat = tableCell.CellFormat;
			Borders borders = cellFormat.Borders;
			BordersSprm cell = row.GetCell(i);
			// An empty stored back color leaves the cell's back color as it was. Fore color and
			// texture are always copied.
			if (row.GetShadings()[i].GetBackColor() != Color.Empty)
			{
				cellFormat.BackColor = row.GetShadings()[i].GetBackColor();
			}
			tableCell.ForeColor = row.GetShadings()[i].GetForeColor();
			tableCell.TextureStyle = row.GetShadings()[i].GetTexture();
			cellFormat.VerticalAlignment = (VerticalAlignment)cell.GetVerticalAlignment();
			ReadBorders(cell, borders, false);
			PaddingSprms paddings = row.GetCellPaddings()[i];
			if (paddings != null)
			{
				ReadPaddings(paddings, cellFormat.Paddings);
				cellFormat.SamePaddingsAsTable = false;
			}
			// The flags are checked continue-first, so a cell that has both restart and merged
			// flags ends up as CellMerge.Start.
			if (cell.IsVerticallyMerged())
			{
				cellFormat.VerticalMerge = CellMerge.Continue;
			}
			if (cell.IsVerticalRestart())
			{
				cellFormat.VerticalMerge = CellMerge.Start;
			}
			// Likewise, FirstMerged is checked after Merged and takes priority, giving
			// CellMerge.Start.
			if (cell.IsMerged())
			{
				cellFormat.HorizontalMerge = CellMerge.Continue;
			}
			if (cell.IsFirstMerged())
			{
				cellFormat.HorizontalMerge = CellMerge.Start;
			}
			tableCell.CellFormat.TextDirection = cell.GetTextDirection();
			tableCell.CellFormat.FitText = cell.GetFitText();
		}
		// Row-level values are read after the cell loop. ReadPaddings resets row paddings to zero
		// when the record has none.
		ReadTablePositioning(row, tableRow.RowFormat.Positioning);
		ReadPaddings(row.GetPaddings(), tableRow.RowFormat.Paddings);
		tableRow.RowFormat.LeftIndent = row.GetLeftIndent() / 20f;
		if (row.GetRowShading() != null)
		{
			tableRow.RowFormat.BackColor = row.GetRowShading().GetBackColor();
			tableRow.RowFormat.TextureStyle = row.GetRowShading().GetTexture();
		}
		// A zero stored height leaves the model height unchanged. A positive value means AtLeast
		// and a negative one Exactly, and the magnitude divided by 20 gives the height, for
		// example 240 gives 12.
		if (row.GetHeight() != 0)
		{
			tableRow.HeightType = row.GetHeight() > 0 ? TableRowHeightType.AtLeast : TableRowHeightType.Exactly;
			tableRow.Height = Math.Abs(row.GetHeight()) / 20f;
		}
		tableRow.IsHeader = row.GetHeader();
		// Negative stored spacing leaves the row's CellSpacing unchanged.
		float cellSpacing = row.GetCellSpacing() / 20f;
		if (cellSpacing >= 0f)
		{
			tableRow.RowFormat.CellSpacing = cellSpacing;
		}
		tableRow.RowFormat.IsAutoResized = row.GetAutoResized();
		tableRow.RowFormat.Bidi = row.GetBidi();
		tableRow.RowFormat.LayoutType = row.GetLayoutType();
	}

	/// <summary>
	/// Copies the six border records into the row format's borders, with the same side and diagonal
	/// mapping as WriteBorders; the tableRow argument is not read.
	/// </summary>
	public static void WriteRowBorders(BorderRecords records, RowFormat rowFormat, TableRow tableRow)
	{
		Borders borders = rowFormat.Borders;
		ReadBorderFormatting(records.Left(), borders.Left);
		ReadBorderFormatting(records.Right(), borders.Right);
		ReadBorderFormatting(records.Top(), borders.Top);
		ReadBorderFormatting(records.Bottom(), borders.Bottom);
		ReadBorderFormatting(records.DiagonalDown(), borders.Horizontal);
		ReadBorderFormatting(records.DiagonalUp(), borders.Vertical);
	}

	/// <summary>
	/// Copies stored cell widths divided by 20 into the model cells. It stops at the shorter of the
	/// two cell counts, so extra cells on either side are left alone.
	/// </summary>
	public static void WriteCellWidths(TableRowSprms row, TableRow tableRow)
	{
		for (int i = 0; i < tableRow.Cells.Count && i < row.GetCellCount(); i++)
		{
			tableRow.Cells[i].Width = row.GetCellWidth(i) / 20f;
		}
	}

	/// <summary>
	/// Encodes every model cell and then the row-level values into a row record, reversing
	/// ReadRowFormatting.
	/// </summary>
	public static void WriteCellProperties(TableRowSprms row, TableRow tableRow)
	{
		for (int i = 0; i < tableRow.Cells.Count; i++)
		{
			TableCell tableCell = tableRow.Cells[i];
			CellFormat cellFormat = tableCell.CellFormat;
			Borders borders = cellFormat.Borders;
			BordersSprm cell = row.GetCell(i);
			// Shading precedence is the cell's own back color (key 4), then the row's shading (key
			// 108), then the table format's shading. A cell with none of these keeps the stored
			// shading.
			if (cellFormat.HasKey(4))
			{
				row.GetShadings()[i].SetBackColor(cellFormat.BackColor);
				row.GetShadings()[i].SetForeColor(tableCell.ForeColor);
				row.GetShadings()[i].SetTexture(tableCell.TextureStyle);
			}
			else if (tableRow.RowFormat.HasKey(108))
			{
				RowFormat rowFormat = tableRow.RowFormat;
				row.GetShadings()[i].SetBackColor(rowFormat.BackColor);
				row.GetShadings()[i].SetTexture(rowFormat.TextureStyle);
			}
			else if (tableRow.OwnerTable.TableFormat.HasKey(108))
			{
				RowFormat tableFormat = tableRow.OwnerTable.TableFormat;
				row.GetShadings()[i].SetBackColor(tableFormat.BackColor);
				row.GetShadings()[i].SetTexture(tableFormat.TextureStyle);
			}
			// Vertical alignment and borders are written for every cell. Paddings are written only
			// for cells that do not share the table's paddings.
			cell.SetVerticalAlignment((byte)cellFormat.VerticalAlignment);
			if (!cellFormat.SamePaddingsAsTable)
			{
				WritePaddings(row.GetCellPaddings()[i], cellFormat.Paddings);
			}
			WriteCellBorders(cell, borders);
			if (cellFormat.VerticalMerge == CellMerge.Start)
			{
				cell.SetVerticalRestart(true);
				cell.SetVerticallyMerged(true);
			}
			else if (cellFormat.VerticalMerge == CellMerge.Continue)
			{
				cell.SetVerticallyMerged(true);
			}
			if (cellFormat.HorizontalMerge == CellMerge.Start)
			{
				cell.SetFirstMerged(true);
				cell.SetMerged(false);
			}
			else if (cellFormat.HorizontalMerge == CellMerge.Continue)
			{
				cell.SetMerged(true);
			}
			if (tableCell.CellFormat.TextDirection != TextDirection.TopToBottom)
			{
				cell.SetTextDirection(tableCell.CellFormat.TextDirection);
			}
			if (tableCell.CellFormat.FitText)
			{
				cell.SetFitText(tableCell.CellFormat.FitText);
			}
			if (tableCell.WidthUnit != FtsWidth.None)
			{
				cell.SetWidthUnit(tableCell.WidthUnit);
			}
			// The unit byte 2 means percent and 3 means points, the same codes ReadRowFormat
			// decodes. None and Auto write a width only when it is positive, and then in points.
			FtsWidth widthType = tableCell.WidthType;
			switch (widthType)
			{
			case FtsWidth.None:
			case FtsWidth.Auto:
				if (tableCell.Width > 0f)
				{
					cell.SetWidthUnit((byte)3);
					cell.Width.SetValue((ushort)Math.Round((double)(tableCell.Width * 20f)));
				}
				break;
			// Percentages are stored as 50 times the Scaling value, for example 25 becomes 1250,
			// which matches ReadRowFormat's division by 50.
			case FtsWidth.Percentage:
				cell.SetWidthUnit((byte)2);
				cell.Width.SetValue((ushort)Math.Round((double)(tableCell.Scaling * 50f)));
				break;
			case FtsWidth.Point:
				cell.SetWidthUnit((byte)3);
				cell.Width.SetValue((ushort)Math.Round((double)(tableCell.Width * 20f)));
				break;
			default:
				// ftsDxaSys stores the width rounded without scaling, and the unit byte is set
				// only by the earlier WidthUnit check.
				if (widthType == FtsWidth.ftsDxaSys)
				{
					cell.Width.SetValue((ushort)Math.Round((double)tableCell.Width));
				}
				break;
			}
		}
		// The row shading color is written on every call, and it goes through whatever
		// GetRowShading returns.
		row.GetRowShading().SetBackColor(tableRow.RowFormat.BackColor);
		if (tableRow.Height > 0f)
		{
			short height = (short)Math.Round((double)(tableRow.Height * 20f));
			row.SetHeight((short)(tableRow.HeightType == TableRowHeightType.AtLeast ? height : ~height));
		}
		row.SetLeftIndent((short)Math.Round((double)(tableRow.RowFormat.LeftIndent * 20f)));
		// A percentage table width takes Scaling from the Docx table format when one is present,
		// or from TableFormat otherwise, and multiplies it by 50.
		if (tableRow.OwnerTable.PreferredTableWidth.GetUnit() == FtsWidth.Percentage)
		{
			row.SetTableWidthType(FtsWidth.Percentage);
			row.SetTableWidth((short)(tableRow.OwnerTable.DocxTableFormat.HasFormat ? tableRow.OwnerTable.DocxTableFormat.Format.Scaling * 50f : tableRow.OwnerTable.TableFormat.Scaling * 50f));
		}
		else
		{
			row.SetTableWidth((tableRow.OwnerTable.ToDocGrid.Count > 0 && tableRow.OwnerTable.DocxTableFormat.HasFormat) ? (short)tableRow.OwnerTable.ToDocGrid[tableRow.OwnerTable.ToDocGrid.Count - 1] : (short)Math.Round((double)(tableRow.OwnerTable.Width * 20f)));
		}
		WritePaddings(row.GetPaddings(), tableRow.RowFormat.Paddings);
		WriteTablePositioning(row, tableRow.RowFormat.Positioning);
		row.SetHeader(tableRow.IsHeader);
		float cellSpacing = tableRow.RowFormat.CellSpacing;
		if (cellSpacing >= 0f)
		{
			row.SetCellSpacing((int)Math.Round((double)(cellSpacing * 20f)));
		}
		row.SetAutoResized(tableRow.RowFormat.IsAutoResized);
		row.SetLayoutType(tableRow.RowFormat.LayoutType);
		row.SetBidi(tableRow.RowFormat.Bidi);
	}

	/// <summary>
	/// Encodes the row format's six borders into border records, with Horizontal going to
	/// DiagonalDown and Vertical to DiagonalUp. Through WriteBorderRecord this may change the
	/// borders' styles.
	/// </summary>
	public static void WriteTableBorders(BorderRecords records, RowFormat rowFormat)
	{
		Borders borders = rowFormat.Borders;
		WriteBorderRecord(borders.Left, records.Left());
		WriteBorderRecord(borders.Right, records.Right());
		WriteBorderRecord(borders.Top, records.Top());
		WriteBorderRecord(borders.Bottom, records.Bottom());
		WriteBorderRecord(borders.Horizontal, records.DiagonalDown());
		WriteBorderRecord(rowFormat.Borders.Vertical, records.DiagonalUp());
	}
}
