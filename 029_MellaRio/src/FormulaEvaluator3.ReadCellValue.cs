/*
 * Turns one parsed formula token into the value it stands for, choosing the handling by the
 * payload's first byte. Literal tokens are decoded straight from the payload bytes, while
 * reference and name tokens are resolved to sheet coordinates and read through EvaluateCellValue
 * for one cell or ReadRowValues for a range. References into another book, whose book index
 * differs from rgu(), go to RangeEvaluator with the shared valueCache instead. Several branches
 * read cell.Row() or cell.Context(), so those need a non-null cell.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator3
{
	private object ReadCellValue(DocumentNode node, Cell cell)
	{
		byte token = node.Payload()[0];
		switch (token)
		{
		case 23:
			// Bit 0 of payload byte 2 picks the decoder; either way the text is everything after
			// byte 3, so a 13-byte payload yields 10 bytes of text.
			if ((node.Payload()[2] & 1) != 0)
			{
				return Encoding.Unicode.GetString(node.Payload(), 3, node.Payload().Length - 3);
			}
			return StringCodec.ReadUnicodeString(node.Payload(), 3, node.Payload().Length - 3);
		case 24:
		{
			if (node.Payload()[1] == 25)
			{
				byte[] data = node.Payload();
				int currentRow = 0;
				int currentColumn = 0;
				if (cell != null)
				{
					currentRow = cell.Row();
					currentColumn = cell.Column();
				}
				// ReadRefs gets the current cell's row and column, or 0 and 0 when there is no
				// cell; a null result means the reference could not be resolved.
				int[] refs = FormulaCodec.ReadRefs(Context.Sheets(), data, 0, currentRow, currentColumn);
				if (refs == null)
				{
					return ErrorValue2.Reference;
				}
				int refSheet = Context.Sheets().rgr().kma(refs[0]);
				int firstRow = refs[1];
				int column = refs[2];
				int lastRow = refs[3];
				// When bit 3 of payload byte 5 is set, the single column from firstRow to lastRow
				// is read with the final flag set to true.
				if ((data[5] & 8) != 0)
				{
					return ReadRowValues(node, Context.Sheets().rgm(refSheet), cell, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, true);
				}
				if (FormulaHelper.HasNumericToken(node))
				{
					return EvaluateCellValue(node, Context.Sheets().rgm(refSheet), cell, (ushort)cell.Row(), column);
				}
				return ReadRowValues(node, Context.Sheets().rgm(refSheet), cell, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, false);
			}
			if (node.Payload()[1] == 29)
			{
				// The four bytes from offset 2 form the id handed to ResolveBinding; without an
				// rfn() object there is nothing to resolve against.
				int bindingId = BitConverter.ToInt32(node.Payload(), 2);
				if (Context.Sheets().rfn() == null)
				{
					return ErrorValue2.Reference;
				}
				return ((SheetRecordWriter)Context.Sheets().rfn()).ResolveBinding(bindingId);
			}
			if (node.Payload()[1] == 7)
			{
				byte[] data = node.Payload();
				// The stored row is one lower than the row passed on, so a stored 0 starts reading
				// at row 1, and reading runs to the context's Length.
				int row = BitConverter.ToUInt16(data, 2) + 1;
				int column = data[4] & 255;
				return ReadRowValues(node, cell.Context().aect(), cell, row, cell.Context().Length, column, column, false);
			}
			return ErrorValue2.Reference;
		}
		case 28:
			// The token's value comes from its byte 1 alone.
			return CodeConverter.ByteToToken(node.Payload()[1]);
		case 29:
			// Any nonzero byte 1 is true.
			return node.Payload()[1] != 0;
		case 30:
		{
			// When the parent's name matches, the literal is replaced by 1d and the stored number
			// is ignored.
			if (node.Parent() != null)
			{
				string parentName = node.Parent().Name();
				if (parentName != null && parentName == "")
				{
					return 1d;
				}
			}
			return (double)BitConverter.ToUInt16(node.Payload(), 1);
		}
		case 31:
		{
			if (node.Parent() != null)
			{
				string parentName = node.Parent().Name();
				if (parentName != null && parentName == "")
				{
					return 1d;
				}
			}
			return BitConverter.ToDouble(node.Payload(), 1);
		}
		case 32:
		case 64:
		case 96:
			// Returns the first child node itself rather than a value, or null when the node has
			// no children.
			if (node.Children() == null || node.Children().Count == 0)
			{
				return null;
			}
			return node.Children()[0];
		case 35:
		case 67:
		case 99:
		{
			// With no rft() entries the name index can't be looked up, so null is returned before
			// reading it.
			if (Context.Sheets().rft().Count == 0)
			{
				return null;
			}
			ushort nameIndex = BitConverter.ToUInt16(node.Payload(), 1);
			// The stored index is one-based: a stored 1 reads entry 0.
			CellRecord nameRecord = Context.Sheets().rft().ouq(nameIndex - 1);
			// Bounds are taken relative to the current cell, or to row 0, column 0 when there is
			// no cell; null means the entry has no fixed area.
			int[] bounds = (cell == null) ? nameRecord.GetBounds(0, 0, false) : nameRecord.GetBounds(cell.Row(), cell.Column(), false);
			if (bounds == null)
			{
				if (nameRecord.Formula() == null || nameRecord.Formula() == "" || nameRecord.Formula() == "")
				{
					// An entry with no formula text is parsed from offset 0 instead of evaluated.
					return ParseSegment(nameRecord, node, cell, 0);
				}
				try
				{
					// The entry's formula is evaluated with no current cell; any result other than
					// a CellAnchor is returned as is.
					object value = EvaluateToken(Context.Sheets().rhn().kkk(nameRecord, cell), null);
					if (!(value is CellAnchor))
					{
						return value;
					}
					CellAnchor anchor = (CellAnchor)value;
					int anchorSheet = anchor.SheetIndex;
					int top = anchor.Range.abqk;
					int left = anchor.Range.abqm;
					int bottom = anchor.Range.abql;
					int right = anchor.Range.abqn;
					if (top == bottom && left == right)
					{
						return EvaluateCellValue(node, Context.Sheets().rgm(anchorSheet), cell, top, left);
					}
					// For token 67 in a non-array cell, a one-row range yields the cell in the
					// current column and a one-column range yields the cell in the current row;
					// for example row 5, columns 2 to 6, with the cell in column 4, reads (5, 4).
					// Outside the range it falls through to reading the whole range.
					if (token == 67 && cell != null && !cell.IsArray())
					{
						if (top == bottom)
						{
							if (cell.Column() <= right && cell.Column() >= left)
							{
								return EvaluateCellValue(node, Context.Sheets().rgm(anchorSheet), cell, top, cell.Column());
							}
						}
						else if (left == right && cell.Row() <= bottom && cell.Row() >= top)
						{
							return EvaluateCellValue(node, Context.Sheets().rgm(anchorSheet), cell, cell.Row(), left);
						}
					}
					return ReadRowValues(node, Context.Sheets().rgm(anchorSheet), cell, top, bottom, left, right, false);
				}
				catch (Exception)
				{
					// A failed evaluation becomes a Value error only when the parent's name
					// matches; otherwise the exception propagates.
					if (node.Parent() != null && node.Parent().Name() == "")
					{
						return ErrorValue2.Value;
					}
					throw;
				}
			}
			// Bounds hold the reference index first, then first row, first column, last row and
			// last column.
			int firstRow = bounds[1];
			int firstColumn = bounds[2];
			int lastRow = bounds[3];
			int lastColumn = bounds[4];
			int bookIndex = Context.Sheets().rgr().kmb(bounds[0]);
			int sheetIndex = Context.Sheets().rgr().kma(bounds[0]);
			// A sheet index below 0 or at 65535 and above is a Reference error.
			if (sheetIndex < 0 || sheetIndex >= 65535)
			{
				return ErrorValue2.Reference;
			}
			// A reference into another book is resolved by RangeEvaluator, one cell by
			// ExtractCellValue and anything larger by EvaluateReference.
			if (bookIndex != Context.Sheets().rgu())
			{
				if (firstRow == lastRow && firstColumn == lastColumn)
				{
					return RangeEvaluator.ExtractCellValue(Context.Sheets(), bookIndex, sheetIndex, firstRow, firstColumn);
				}
				return RangeEvaluator.EvaluateReference(node, bookIndex, Context.Sheets(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, valueCache, null);
			}
			if (firstRow == lastRow && firstColumn == lastColumn)
			{
				return EvaluateCellValue(node, Context.Sheets().rgm(sheetIndex), cell, firstRow, firstColumn);
			}
			// Same narrowing as above: for token 67 a one-row or one-column range collapses to the
			// cell in line with the current cell.
			if (cell != null && !cell.IsArray() && token == 67)
			{
				if (firstRow == lastRow)
				{
					if (cell.Column() <= lastColumn && cell.Column() >= firstColumn)
					{
						return EvaluateCellValue(node, Context.Sheets().rgm(sheetIndex), cell, firstRow, cell.Column());
					}
				}
				else if (firstColumn == lastColumn && cell.Row() <= lastRow && cell.Row() >= firstRow)
				{
					return EvaluateCellValue(node, Context.Sheets().rgm(sheetIndex), cell, (ushort)cell.Row(), firstColumn);
				}
			}
			return ReadRowValues(node, Context.Sheets().rgm(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
		}
		case 36:
		case 68:
		case 100:
		{
			// The row is the two bytes at offset 1 and the column is the single byte at offset 3,
			// read from the current cell's own context.
			int row = BitConverter.ToUInt16(node.Payload(), 1);
			int column = node.Payload()[3];
			if (node.Parent() != null)
			{
				string parentName = node.Parent().Name();
				if (parentName != null)
				{
					if (parentName == "" || parentName == "")
					{
						// When the parent's name matches, a one-cell CellAnchor is returned in
						// place of the cell's value.
						CellAnchor anchor = default(CellAnchor);
						anchor.Range.abqk = row;
						anchor.Range.abql = row;
						anchor.Range.abqm = column;
						anchor.Range.abqn = column;
						anchor.SheetIndex = cell.Context().aect().RowCount();
						return anchor;
					}
					if (parentName == "" || parentName == "")
					{
						return 1d;
					}
				}
			}
			return EvaluateCellValue(node, cell.Context().aect(), cell, row, column);
		}
		case 37:
		case 69:
		case 101:
		{
			int firstRow = BitConverter.ToUInt16(node.Payload(), 1);
			int lastRow = BitConverter.ToUInt16(node.Payload(), 3);
			int firstColumn = node.Payload()[5];
			int lastColumn = node.Payload()[7];
			// The final flag is true only for token 101.
			return ReadRowValues(node, cell.Context().aect(), cell, firstRow, lastRow, firstColumn, lastColumn, node.Payload()[0] == 101);
		}
		case 42:
		case 43:
		case 60:
		case 61:
		case 74:
		case 75:
		case 92:
		case 93:
		case 106:
		case 107:
		case 124:
		case 125:
			// These tokens always evaluate to a Reference error.
			return ErrorValue2.Reference;
		case 44:
		case 76:
		case 108:
		{
			// Row and column are read together with flag byte 4 and the current cell's row and
			// column, so a null cell cannot be used here.
			int row = ExternalReferenceFormatter.ReadRelativeInt16(node.Payload(), 1, cell.Row(), node.Payload()[4]);
			int column = ExternalReferenceFormatter.ReadRelativeByte(node.Payload(), 3, cell.Column(), node.Payload()[4]);
			return EvaluateCellValue(node, cell.Context().aect(), cell, row, column);
		}
		case 45:
		case 77:
		case 109:
		{
			// The first coordinates use flag byte 6 and the last coordinates use flag byte 8.
			int firstRow = ExternalReferenceFormatter.ReadRelativeInt16(node.Payload(), 1, cell.Row(), node.Payload()[6]);
			int lastRow = ExternalReferenceFormatter.ReadRelativeInt16(node.Payload(), 3, cell.Row(), node.Payload()[8]);
			int firstColumn = ExternalReferenceFormatter.ReadRelativeByte(node.Payload(), 5, cell.Column(), node.Payload()[6]);
			int lastColumn = ExternalReferenceFormatter.ReadRelativeByte(node.Payload(), 7, cell.Column(), node.Payload()[8]);
			return ReadRowValues(node, cell.Context().aect(), cell, firstRow, lastRow, firstColumn, lastColumn, false);
		}
		case 57:
		case 89:
		case 105:
		{
			ushort refIndex = BitConverter.ToUInt16(node.Payload(), 1);
			ushort nameIndex = BitConverter.ToUInt16(node.Payload(), 3);
			// The reference index gives both the book and the sheet; for another book the
			// one-based name index is passed on lowered by one.
			int bookIndex = Context.Sheets().rgr().kmb(refIndex);
			int sheetIndex = Context.Sheets().rgr().kma(refIndex);
			if (bookIndex != Context.Sheets().rgu())
			{
				return RangeEvaluator.EvaluateCell(node, Context.Sheets(), bookIndex, sheetIndex, nameIndex - 1, false, valueCache);
			}
			if (sheetIndex == -1)
			{
				return ErrorValue2.Reference;
			}
			CellRecord nameRecord = Context.Sheets().rft().ouq(nameIndex - 1);
			// Unlike the branch above, the bounds here are always taken at row 0, column 0.
			int[] bounds = nameRecord.GetBounds(0, 0, false);
			if (bounds == null)
			{
				// Here an entry without formula text is a Value error rather than being parsed.
				if (nameRecord.Formula() == null || nameRecord.Formula() == "" || nameRecord.Formula() == "")
				{
					return ErrorValue2.Value;
				}
				try
				{
					// The formula is evaluated with the current cell, unlike the name branch
					// above, which passes null.
					return EvaluateToken(Context.Sheets().rhn().kkk(nameRecord, cell), cell);
				}
				catch (Exception)
				{
					if (node.Parent() != null && node.Parent().Name() == "")
					{
						return ErrorValue2.Value;
					}
					throw;
				}
			}
			int targetSheet = Context.Sheets().rgr().kma(bounds[0]);
			int firstRow = bounds[1];
			int firstColumn = bounds[2];
			int lastRow = bounds[3];
			int lastColumn = bounds[4];
			if (firstRow == lastRow && firstColumn == lastColumn)
			{
				return EvaluateCellValue(node, Context.Sheets().rgm(targetSheet), cell, firstRow, firstColumn);
			}
			return ReadRowValues(node, Context.Sheets().rgm(targetSheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
		}
		case 58:
		case 90:
		case 122:
		{
			int refIndex = BitConverter.ToUInt16(node.Payload(), 1);
			// The index is checked against rgr().Count before klz is asked for it.
			if (refIndex >= Context.Sheets().rgr().Count)
			{
				return ErrorValue2.Reference;
			}
			CellAddress address = Context.Sheets().rgr().klz(refIndex);
			// ColumnIndex is used as the book and RowIndex as the first sheet.
			int bookIndex = address.ColumnIndex;
			int sheetIndex = address.RowIndex;
			int row = BitConverter.ToUInt16(node.Payload(), 3);
			int column = node.Payload()[5];
			if (bookIndex != Context.Sheets().rgu())
			{
				return RangeEvaluator.ExtractCellValue(Context.Sheets(), bookIndex, sheetIndex, row, column);
			}
			if (sheetIndex == -1 || sheetIndex >= Context.Sheets().Count)
			{
				return ErrorValue2.Reference;
			}
			// One sheet is read when RowIndex equals SheetIndex or the parent's name doesn't
			// match; otherwise every sheet from RowIndex to SheetIndex is read.
			if (address.RowIndex == address.SheetIndex || node.Parent() == null || node.Parent().Name() != "")
			{
				return EvaluateCellValue(node, Context.Sheets().rgm(sheetIndex), cell, row, column);
			}
			object[][] values = new object[1][];
			// One row with a slot per sheet: sheets 2 through 4 give three slots, with sheet 2 in
			// slot 0.
			values[0] = new object[address.SheetIndex - address.RowIndex + 1];
			for (int sheet = address.RowIndex; sheet <= address.SheetIndex; sheet++)
			{
				values[0][sheet - address.RowIndex] = EvaluateCellValue(node, Context.Sheets().rgm(sheet), cell, row, column);
			}
			return values;
		}
		case 59:
		case 91:
		case 123:
		{
			int refIndex = BitConverter.ToUInt16(node.Payload(), 1);
			if (refIndex >= Context.Sheets().rgr().Count)
			{
				return ErrorValue2.Reference;
			}
			CellAddress address = Context.Sheets().rgr().klz(refIndex);
			int bookIndex = address.ColumnIndex;
			int sheetIndex = address.RowIndex;
			int firstRow = BitConverter.ToUInt16(node.Payload(), 3);
			int lastRow = BitConverter.ToUInt16(node.Payload(), 5);
			int firstColumn = node.Payload()[7];
			int lastColumn = node.Payload()[9];
			if (bookIndex != Context.Sheets().rgu())
			{
				return RangeEvaluator.EvaluateReference(node, bookIndex, Context.Sheets(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, valueCache, null);
			}
			if (sheetIndex < 0 || sheetIndex >= Context.Sheets().Count)
			{
				return ErrorValue2.Reference;
			}
			if (address.RowIndex == address.SheetIndex || node.Parent() == null || node.Parent().Name() != "")
			{
				// Same sheet-span rule as the single-cell branch above, but each slot holds the
				// whole range read from that sheet.
				return ReadRowValues(node, Context.Sheets().rgm(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			object[][] values = new object[1][];
			values[0] = new object[address.SheetIndex - address.RowIndex + 1];
			for (int sheet = address.RowIndex; sheet <= address.SheetIndex; sheet++)
			{
				values[0][sheet - address.RowIndex] = ReadRowValues(node, Context.Sheets().rgm(sheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			return values;
		}
		default:
			// Unrecognised tokens give null.
			return null;
		}
	}
}
