/*
 * Interprets a 14-byte formula token that points at a table and either resolves it to a cell-range
 * reference or writes it out as text. Simplify and AppendTo decode the same fields in the same
 * order: the extern-sheet index at byte 2, an options word at byte 4, the table id at byte 6, and
 * table-relative first and last columns at bytes 10 and 12. Both reject the token when the extern
 * entry names another book, the sheet index is out of range, the table id is not found or bits
 * 0x30 of byte 5 are set. ToArea and GetElement pass their work to the result of Simplify, so each
 * call resolves the token again.
 */
using System;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellRecord5 : ByteSegment
{
	/// <summary>
	/// Passed as the second argument to every CellsColor.Decrypt call in AppendTo.
	/// </summary>
	private const int StringKey = 14;

	/// <summary>
	/// The length of 14 covers the furthest field read, the last column at bytes 12 and 13.
	/// </summary>
	public CellRecord5(byte[] data, int offset)
		: base(data, offset, 14)
	{
	}

	public override ValueKind2 GetValueKind(ParseContext context)
	{
		// Returns the default ValueKind2 whatever the context holds.
		return default(ValueKind2);
	}

	public override Operand Simplify(ParseContext context)
	{
		byte[] data = Data();
		int offset = Offset();
		Workbook2 workbook = context.GetWorkbook();
		ushort refIndex = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = workbook.GetExternSheets().GetBookIndex(refIndex);
		int sheetIndex = workbook.GetExternSheets().GetSheetIndex(refIndex);
		if (bookIndex != workbook.GetSelfBookIndex())
		{
			return ErrorValue.RefError;
		}
		if (sheetIndex < 0)
		{
			return ErrorValue.RefError;
		}
		if (sheetIndex > workbook.Count)
		{
			return ErrorValue.RefError;
		}
		ushort options = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellFormula table = workbook.GetWorksheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null)
		{
			return ErrorValue.RefError;
		}
		// Byte 5 is the high byte of the options word, so this tests option bits 12 and 13; either
		// one set gives ErrorValue.RefError.
		if ((data[offset + 5] & 0x30) != 0)
		{
			return ErrorValue.RefError;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			return ErrorValue.RefError;
		}
		// Stored columns count from the table's first column: a table starting at column 3 with a
		// stored value of 1 gives absolute column 4. Only the first column is range-checked here.
		firstColumn = table.GetFirstColumn() + firstColumn;
		lastColumn = table.GetFirstColumn() + lastColumn;
		int firstRow = table.GetFirstRow();
		int lastRow = table.GetLastRow();
		// The low two bits give the column type and the next five bits the row type; options 0x21
		// give column type 1 and row type 8.
		int columnType = options & 3;
		int rowType = (options >> 2) & 0x1F;
		// Row type 8 narrows the range to the table's last row, and only when the totals row is
		// shown.
		if (rowType == 8)
		{
			if (!table.IsTotalsRowShown())
			{
				return ErrorValue.RefError;
			}
			firstRow = (lastRow = table.GetLastRow());
		}
		else if (rowType == 16)
		{
			// Row type 16 uses the row of the cell being evaluated, taken from the context.
			firstRow = (lastRow = context.Row);
		}
		else
		{
			// Other row types drop the header and totals rows, so table rows 5 to 20 with both
			// become 6 to 19. Column type 0 then spans every table column and ignores the stored
			// columns.
			if (table.HasHeaderRow())
			{
				firstRow++;
			}
			if (table.HasTotalsRow())
			{
				lastRow--;
			}
			if (columnType == 0)
			{
				firstColumn = table.GetFirstColumn();
				lastColumn = table.GetLastColumn();
			}
		}
		return new ReferenceFormula(new CellReference(workbook.GetExternSheets().GetSheet(refIndex), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override AreaTag ToArea(ParseContext context, ValueKind2 kind)
	{
		return Simplify(context).ToArea(context, kind);
	}

	public override Operand GetElement(int row, int column, ParseContext context)
	{
		return Simplify(context).GetElement(row, column, context);
	}

	public override void AppendTo(StringBuilder builder, ParseContext context)
	{
		byte[] data = Data();
		int offset = Offset();
		Workbook2 workbook = context.GetWorkbook();
		ushort refIndex = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = workbook.GetExternSheets().GetBookIndex(refIndex);
		int sheetIndex = workbook.GetExternSheets().GetSheetIndex(refIndex);
		if (bookIndex != workbook.GetSelfBookIndex())
		{
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		if (sheetIndex < 0)
		{
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		if (sheetIndex > workbook.Count)
		{
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		ushort options = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellFormula table = workbook.GetWorksheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null)
		{
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		if ((data[offset + 5] & 0x30) != 0)
		{
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			builder.Append(CellsColor.Decrypt("", StringKey));
		}
		// Clamping to the first column makes an out-of-range last column render as a single
		// column.
		if (lastColumn >= table.GetColumns().Count)
		{
			lastColumn = firstColumn;
		}
		int columnType = options & 3;
		int rowType = (options >> 2) & 0x1F;
		// Row types 8 and 16 write the name, two opening brackets and the escaped column names,
		// the second only when it differs, with fixed fragments from CellsColor.Decrypt between
		// them.
		if (rowType == 8)
		{
			builder.Append(table.GetName());
			builder.Append('[');
			builder.Append('[');
			builder.Append(CellsColor.Decrypt("", StringKey));
			builder.Append(CellsColor.Decrypt("", StringKey));
			builder.Append(NameUtil.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(CellsColor.Decrypt("", StringKey));
			if (lastColumn != firstColumn)
			{
				builder.Append(CellsColor.Decrypt("", StringKey));
				builder.Append(NameUtil.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
				builder.Append(CellsColor.Decrypt("", StringKey));
			}
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		if (rowType == 16)
		{
			builder.Append(table.GetName());
			builder.Append('[');
			builder.Append('[');
			builder.Append(CellsColor.Decrypt("", StringKey));
			builder.Append(CellsColor.Decrypt("", StringKey));
			builder.Append(NameUtil.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(CellsColor.Decrypt("", StringKey));
			if (lastColumn != firstColumn)
			{
				builder.Append(CellsColor.Decrypt("", StringKey));
				builder.Append(NameUtil.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
				builder.Append(CellsColor.Decrypt("", StringKey));
			}
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		// Column type 0 writes only the table name followed by one fixed fragment.
		if (columnType == 0)
		{
			builder.Append(table.GetName());
			builder.Append(CellsColor.Decrypt("", StringKey));
			return;
		}
		// The table name is left out only when the formula's cell is on the same sheet and within
		// the table's full row and column bounds.
		bool insideTable = context.SheetIndex == sheetIndex
			&& context.Row >= table.GetFirstRow()
			&& context.Row <= table.GetLastRow()
			&& context.Column >= table.GetFirstColumn()
			&& context.Column <= table.GetLastColumn();
		if (!insideTable)
		{
			builder.Append(table.GetName());
		}
		builder.Append('[');
		// Two different columns are written as a bracketed pair. A single column is written bare
		// inside the outer bracket.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(NameUtil.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(CellsColor.Decrypt("", StringKey));
			builder.Append(NameUtil.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
			builder.Append(']');
		}
		else
		{
			builder.Append(NameUtil.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
		}
		builder.Append(']');
	}
}
