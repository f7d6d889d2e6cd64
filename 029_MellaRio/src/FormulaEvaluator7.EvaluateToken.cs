/*
 * Turns one parsed formula token into a value by switching on the first byte of the node's payload
 * and reading the remaining bytes as a literal, a cell or range address, a defined-name index or
 * an extern-sheet index. Literal tags return strings, booleans, doubles or the first child node.
 * Reference tags become one cell value through ResolveCellReference or a grid through
 * BuildValueGridWithFlag, on a sheet taken from the workbook in Context. Names holding a formula
 * instead of fixed bounds are parsed and evaluated through ResolveValue, and a CellAnchor result
 * is turned back into a cell or grid. References into another book go to RangeEvaluator with the
 * shared cachedResults, and unusable indexes yield ErrorValue2 values.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator7
{
	/// <summary>
	/// The cell is the one being evaluated and supplies the base row and column. Some branches
	/// check it for null and others dereference it directly.
	/// </summary>
	private object EvaluateToken(DocumentNode node, Cell cell)
	{
		byte[] payload = node.Payload();
		// Byte 0 selects the token kind, and each branch reads its operands at fixed offsets after
		// it, so the payload must be long enough for the chosen tag.
		switch (payload[0])
		{
		case 23:
			{
				// Bytes 1-2 hold the length in characters; Encoding.Unicode uses two bytes per
				// UTF-16 code unit, so a length of 5 reads 10 bytes starting at offset 3.
				int length = BitConverter.ToUInt16(payload, 1);
				if (length != 0)
				{
					return Encoding.Unicode.GetString(payload, 3, length * 2);
				}
				return "";
			}
		case 24:
			{
				// Byte 1 picks the sub-kind; only 25 and 29 are handled, and any other value falls
				// through to a #REF result.
				if (payload[1] == 25)
				{
					int row = 0;
					int column = 0;
					// Without a cell, the refs are read against row 0 and column 0.
					if (cell != null)
					{
						row = cell.Row();
						column = cell.Column();
					}
					var workbook = Context.GetWorkbook();
					// ReadRefs returning null gives #REF; otherwise refs[0] is an extern-sheet
					// index and refs[1] to refs[4] are passed on as row and column bounds.
					int[] refs = FormulaCodec.ReadRefs(workbook, payload, 0, row, column);
					if (refs == null)
					{
						return ErrorValue2.Ref;
					}
					int sheetIndex = workbook.GetExternSheets().GetSheetIndex(refs[0]);
					// With flag bit 0x08 of byte 5 set, the grid covers only column refs[2] and is
					// built with the flag true; otherwise it spans columns refs[2] to refs[4].
					if ((payload[5] & 8) != 0)
					{
						return BuildValueGridWithFlag(node, workbook.GetSheet(sheetIndex), cell, refs[1], refs[3], refs[2], refs[2], true);
					}
					if (!FormulaHelper.HasNumericToken(node))
					{
						return BuildValueGridWithFlag(node, workbook.GetSheet(sheetIndex), cell, refs[1], refs[3], refs[2], refs[4], false);
					}
					// When the node has a numeric token, only one cell is read: the evaluated
					// cell's row at column refs[2].
					return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, cell.Row(), refs[2]);
				}
				if (payload[1] == 29)
				{
					// Bytes 2-5 hold a 32-bit binding index for the writer from rfn(); when rfn()
					// is null the code falls through to #REF.
					int bindingIndex = BitConverter.ToInt32(payload, 2);
					var workbook = Context.GetWorkbook();
					if (workbook.rfn() != null)
					{
						return ((SheetRecordWriter)workbook.rfn()).ResolveBinding(bindingIndex);
					}
				}
				return ErrorValue2.Ref;
			}
		case 28:
			return CodeConverter.ByteToToken(payload[1]);
		case 29:
			// Any nonzero byte 1 yields true.
			return payload[1] != 0;
		case 30:
			// Under a parent with this name, the literal is replaced by 1.0 and is not read from
			// the payload.
			if (node.Parent() != null && node.Parent().Name() == "")
			{
				return 1d;
			}
			// Bytes 1-2 are read as an unsigned 16-bit integer, so the result lies between 0.0 and
			// 65535.0.
			return (double)BitConverter.ToUInt16(payload, 1);
		case 31:
			if (node.Parent() != null && node.Parent().Name() == "")
			{
				return 1d;
			}
			// Bytes 1-8 are read as an IEEE 754 double.
			return BitConverter.ToDouble(payload, 1);
		case 32:
		case 64:
		case 96:
			// These tags carry their value as the first child node, and a node without children
			// yields null.
			if (node.Children() == null || node.Children().Count == 0)
			{
				return null;
			}
			return node.Children()[0];
		case 35:
		case 67:
		case 99:
			{
				var workbook = Context.GetWorkbook();
				// An empty name table yields null before the index is checked.
				if (workbook.rft().Count == 0)
				{
					return null;
				}
				ushort nameIndex = BitConverter.ToUInt16(payload, 1);
				// Name indexes are 1-based: 0, or any value above the table size, gives #NAME, and
				// the record is fetched at nameIndex - 1.
				if (nameIndex == 0 || nameIndex > workbook.rft().Count)
				{
					return ErrorValue2.Name;
				}
				CellRecord record = workbook.rft().ouq(nameIndex - 1);
				int[] bounds;
				if (cell == null)
				{
					bounds = record.GetBounds(0, 0, false);
				}
				else
				{
					bounds = record.GetBounds(cell.Row(), cell.Column(), false);
				}
				int sheetIndex;
				int firstRow;
				int firstColumn;
				int lastRow;
				int lastColumn;
				// When bounds is not null, the name refers to a fixed area: bounds[0] is an
				// extern-sheet index, and bounds[1] to bounds[4] are the first row, first column,
				// last row and last column.
				if (bounds != null)
				{
					firstRow = bounds[1];
					firstColumn = bounds[2];
					lastRow = bounds[3];
					lastColumn = bounds[4];
					int bookIndex = workbook.GetExternSheets().GetBookIndex(bounds[0]);
					sheetIndex = workbook.GetExternSheets().GetSheetIndex(bounds[0]);
					if (sheetIndex < 0 || sheetIndex >= 65535)
					{
						return ErrorValue2.Ref;
					}
					// For another book, a single cell is read directly and an area is evaluated by
					// RangeEvaluator with the shared cache.
					if (bookIndex != workbook.GetSelfIndex())
					{
						if (firstRow == lastRow && firstColumn == lastColumn)
						{
							return RangeEvaluator.ExtractCellValue(workbook, bookIndex, sheetIndex, firstRow, firstColumn);
						}
						return RangeEvaluator.EvaluateReference(node, bookIndex, workbook, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cachedResults, null);
					}
					if (firstRow == lastRow && firstColumn == lastColumn)
					{
						return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, firstRow, firstColumn);
					}
					// For tag 67 outside an array formula, a one-row or one-column area is
					// intersected with the evaluated cell. For example, a single-row area over
					// columns 0 to 4, evaluated from a cell in column 2, returns the value at that
					// row and column 2. When the cell lies outside the span, the whole grid is
					// built.
					if (payload[0] == 67 && cell != null && !cell.IsArray())
					{
						try
						{
							if (firstRow == lastRow)
							{
								if (cell.Column() <= lastColumn && cell.Column() >= firstColumn)
								{
									return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, firstRow, cell.Column());
								}
							}
							else if (firstColumn == lastColumn && cell.Row() <= lastRow && cell.Row() >= firstRow)
							{
								return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, cell.Row(), firstColumn);
							}
						}
						catch (Exception ex)
						{
							// A failure during that lookup is rethrown as a CriteriaException with
							// EvaluationFailed, and only the message is kept.
							throw new CriteriaException(StatusCode.EvaluationFailed, ex.Message);
						}
					}
					return BuildValueGridWithFlag(node, workbook.GetSheet(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
				}
				// A name with neither bounds nor formula text gives #NAME.
				if (string.IsNullOrEmpty(record.Formula()) || record.Formula() == "")
				{
					return ErrorValue2.Name;
				}
				// The name's formula is parsed relative to the cell and evaluated recursively, and
				// any result other than a CellAnchor is returned as is.
				DocumentNode parsed = workbook.rhn().ParseFormulaFromReference(record, cell);
				object value = ResolveValue(parsed, cell);
				if (!(value is CellAnchor))
				{
					return value;
				}
				// The anchor's sheet and range go through the same single-cell, intersection and
				// grid steps as above, here without the exception wrapping.
				CellAnchor anchor = (CellAnchor)value;
				sheetIndex = anchor.SheetIndex;
				firstRow = anchor.Range.FirstRow;
				firstColumn = anchor.Range.FirstColumn;
				lastRow = anchor.Range.LastRow;
				lastColumn = anchor.Range.LastColumn;
				if (firstRow == lastRow && firstColumn == lastColumn)
				{
					return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, firstRow, firstColumn);
				}
				if (payload[0] == 67 && cell != null && !cell.IsArray())
				{
					if (firstRow == lastRow)
					{
						if (cell.Column() <= lastColumn && cell.Column() >= firstColumn)
						{
							return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, firstRow, cell.Column());
						}
					}
					else if (firstColumn == lastColumn && cell.Row() <= lastRow && cell.Row() >= firstRow)
					{
						return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, cell.Row(), firstColumn);
					}
				}
				return BuildValueGridWithFlag(node, workbook.GetSheet(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
		case 36:
		case 68:
		case 100:
			{
				// The row is a 32-bit value at offset 1, and ReadUInt14 reads the column at offset
				// 5.
				int row = BitConverter.ToInt32(payload, 1);
				int column = ReferenceCodec.ReadUInt14(payload, 5);
				bool asAnchor = false;
				// Depending on the parent's name, and in one case the grandparent's, the reference
				// is returned unevaluated as a CellAnchor or is replaced by 1.0.
				if (node.Parent() != null)
				{
					string parentName = node.Parent().Name();
					if (parentName != null)
					{
						if (parentName == "" || parentName == "")
						{
							asAnchor = true;
						}
						else if (parentName == "")
						{
							DocumentNode grandParent = node.Parent().Parent();
							asAnchor = grandParent != null && grandParent.Name() == "";
						}
						else if (parentName == "" || parentName == "")
						{
							return 1d;
						}
					}
				}
				if (asAnchor)
				{
					// The anchor is a one-cell range on the worksheet of the evaluated cell's
					// context, in the form the name branch above unpacks.
					CellAnchor anchor = default(CellAnchor);
					anchor.Range.FirstRow = row;
					anchor.Range.LastRow = row;
					anchor.Range.FirstColumn = column;
					anchor.Range.LastColumn = column;
					anchor.SheetIndex = cell.Context().GetWorksheet().GetIndex();
					return anchor;
				}
				return ResolveCellReference(node, cell.Context().GetWorksheet(), cell, row, column);
			}
		case 37:
		case 69:
		case 101:
			{
				int firstRow;
				int firstColumn;
				int lastRow;
				int lastColumn;
				// ReadBounds reads all four bounds from offset 1, and the grid flag is true only
				// for tag 101.
				ReadBounds(payload, 1, out firstRow, out firstColumn, out lastRow, out lastColumn);
				return BuildValueGridWithFlag(node, cell.Context().GetWorksheet(), cell, firstRow, lastRow, firstColumn, lastColumn, payload[0] == 101);
			}
		case 44:
		case 76:
		case 108:
			{
				// The row and column are decoded relative to the evaluated cell, and byte 6 is
				// passed to both decoders.
				int row = ReferenceCodec.DecodeRow20(payload, 1, cell.Row(), payload[6]);
				int column = ReferenceCodec.DecodeColumn20(payload, 5, cell.Column(), payload[6]);
				return ResolveCellReference(node, cell.Context().GetWorksheet(), cell, row, column);
			}
		case 45:
		case 77:
		case 109:
			{
				// The first row and column are decoded with byte 10 and the last row and column
				// with byte 12, each relative to the evaluated cell.
				int firstRow = ReferenceCodec.DecodeRow20(payload, 1, cell.Row(), payload[10]);
				int lastRow = ReferenceCodec.DecodeRow20(payload, 5, cell.Row(), payload[12]);
				int firstColumn = ReferenceCodec.DecodeColumn20(payload, 9, cell.Column(), payload[10]);
				int lastColumn = ReferenceCodec.DecodeColumn20(payload, 11, cell.Column(), payload[12]);
				return BuildValueGridWithFlag(node, cell.Context().GetWorksheet(), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
		case 57:
		case 89:
		case 105:
			{
				// Bytes 1-2 index the extern-sheet table, and bytes 3-4 hold a 1-based name index.
				int refIndex = BitConverter.ToUInt16(payload, 1);
				ushort nameIndex = BitConverter.ToUInt16(payload, 3);
				var workbook = Context.GetWorkbook();
				int bookIndex = workbook.GetExternSheets().GetBookIndex(refIndex);
				int sheetIndex = workbook.GetExternSheets().GetSheetIndex(refIndex);
				// The other-book case is handled before the sheet and name checks, and it passes
				// the 0-based name index.
				if (bookIndex != workbook.GetSelfIndex())
				{
					return RangeEvaluator.EvaluateCell(node, workbook, bookIndex, sheetIndex, nameIndex - 1, true, cachedResults);
				}
				if (sheetIndex == -1)
				{
					return ErrorValue2.Ref;
				}
				if (nameIndex == 0 || nameIndex > workbook.rft().Count)
				{
					return ErrorValue2.Name;
				}
				CellRecord record = workbook.rft().ouq(nameIndex - 1);
				int[] bounds;
				if (cell == null)
				{
					bounds = record.GetBounds(0, 0, false);
				}
				else
				{
					bounds = record.GetBounds(cell.Row(), cell.Column(), false);
				}
				if (bounds == null)
				{
					// Without bounds or formula text, this branch gives #N/A instead of the #NAME
					// given by the other name branch.
					if (string.IsNullOrEmpty(record.Formula()) || record.Formula() == "")
					{
						return ErrorValue2.NA;
					}
					object result;
					try
					{
						DocumentNode parsed = workbook.rhn().ParseFormulaFromReference(record, cell);
						result = ResolveValue(parsed, cell);
					}
					catch (Exception)
					{
						// A parse or evaluation failure becomes #N/A only under a parent with this
						// name; any other failure propagates unchanged.
						if (node.Parent() != null && node.Parent().Name() == "")
						{
							result = ErrorValue2.NA;
						}
						else
						{
							throw;
						}
					}
					return result;
				}
				int firstRow = bounds[1];
				int firstColumn = bounds[2];
				int lastRow = bounds[3];
				int lastColumn = bounds[4];
				// The sheet comes from the extern-sheet entry named by the bounds, not from the
				// one in the payload.
				sheetIndex = workbook.GetExternSheets().GetSheetIndex(bounds[0]);
				if (firstRow == lastRow && firstColumn == lastColumn)
				{
					return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, firstRow, firstColumn);
				}
				return BuildValueGridWithFlag(node, workbook.GetSheet(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
		case 58:
		case 90:
		case 122:
			{
				int refIndex = BitConverter.ToUInt16(payload, 1);
				var workbook = Context.GetWorkbook();
				if (refIndex >= workbook.GetExternSheets().Count)
				{
					return ErrorValue2.Ref;
				}
				// The book is read from ColumnIndex and the first sheet from RowIndex; for a span
				// of sheets, SheetIndex gives the last sheet.
				CellAddress address = workbook.GetExternSheets().GetEntry(refIndex);
				int bookIndex = address.ColumnIndex;
				int sheetIndex = address.RowIndex;
				int row = BitConverter.ToInt32(payload, 3);
				int column = ReferenceCodec.ReadUInt14(payload, 7);
				if (bookIndex != workbook.GetSelfIndex())
				{
					return RangeEvaluator.ExtractCellValue(workbook, bookIndex, sheetIndex, row, column);
				}
				if (sheetIndex < 0 || sheetIndex >= workbook.Count)
				{
					return ErrorValue2.Ref;
				}
				// A span of sheets under a parent with this name returns a one-row array with one
				// value per sheet: sheets 2 to 4 give 3 values, all read from the same cell.
				if (address.RowIndex != address.SheetIndex && node.Parent() != null && node.Parent().Name() == "")
				{
					if (address.SheetIndex < address.RowIndex || address.SheetIndex >= workbook.Count)
					{
						return ErrorValue2.Ref;
					}
					object[][] values = new object[1][];
					values[0] = new object[address.SheetIndex - address.RowIndex + 1];
					for (int index = address.RowIndex; index <= address.SheetIndex; index++)
					{
						values[0][index - address.RowIndex] = ResolveCellReference(node, workbook.GetSheet(index), cell, row, column);
					}
					return values;
				}
				return ResolveCellReference(node, workbook.GetSheet(sheetIndex), cell, row, column);
			}
		case 59:
		case 91:
		case 123:
			{
				int refIndex = BitConverter.ToUInt16(payload, 1);
				var workbook = Context.GetWorkbook();
				if (refIndex >= workbook.GetExternSheets().Count)
				{
					return ErrorValue2.Ref;
				}
				CellAddress address = workbook.GetExternSheets().GetEntry(refIndex);
				int bookIndex = address.ColumnIndex;
				int sheetIndex = address.RowIndex;
				int firstRow = BitConverter.ToInt32(payload, 3);
				int lastRow = BitConverter.ToInt32(payload, 7);
				int firstColumn = ReferenceCodec.ReadUInt14(payload, 11);
				int lastColumn = ReferenceCodec.ReadUInt14(payload, 13);
				if (bookIndex != workbook.GetSelfIndex())
				{
					return RangeEvaluator.EvaluateReference(node, bookIndex, workbook, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cachedResults, null);
				}
				if (sheetIndex < 0 || sheetIndex >= workbook.Count)
				{
					return ErrorValue2.Ref;
				}
				if (address.RowIndex != address.SheetIndex && node.Parent() != null && node.Parent().Name() == "")
				{
					if (address.SheetIndex < address.RowIndex || address.SheetIndex >= workbook.Count)
					{
						return ErrorValue2.Ref;
					}
					object[][] values = new object[1][];
					values[0] = new object[address.SheetIndex - address.RowIndex + 1];
					for (int index = address.RowIndex; index <= address.SheetIndex; index++)
					{
						// Here each sheet's value comes from ResolveRangeValue on the parent node,
						// not from a grid.
						values[0][index - address.RowIndex] = ResolveRangeValue(node.Parent(), workbook.GetSheet(index), cell, firstRow, lastRow, firstColumn, lastColumn);
					}
					return values;
				}
				return BuildValueGridWithFlag(node, workbook.GetSheet(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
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
			// These tags always evaluate to #REF.
			return ErrorValue2.Ref;
		default:
			return null;
		}
	}
}
