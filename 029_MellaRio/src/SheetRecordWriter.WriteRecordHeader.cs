/*
 * Turns a field's flags into a series of header-mask or body-row writes, places name fields and
 * their chosen item values into sheet cells, and builds the list of source rows that pass the
 * filters. The int[] path is shared between calls: slot 1 carries a code from 1 to 12 chosen from
 * the flags, slot 2 the level plus one, and slot 3 a bit mask in which 512 is set while a body is
 * written. Once the writers change slot 1 they set it back to 0. BuildRecordIndex reads the
 * cellRanges field, so whatever assigns it has to run first for its pair filter to apply.
 */
using System.Collections;

internal partial class SheetRecordWriter
{
	#region Methods

	/// <summary>
	/// When HasFlag(0) is true nothing is written and path is untouched. A dirty writer or a
	/// visible field writes one mask with code 1. Otherwise each set flag adds one mask. For
	/// example, flags 2 and 8 give two calls, with path[1] at 2 and then 5.
	/// </summary>
	private void WriteRecordHeader(int[] path, int level, RecordList2 list, PivotField2 field)
	{
		if (field.HasFlag(0))
		{
			return;
		}

		// This branch skips the flag checks, so flags on a visible field add no further masks.
		if (isDirty || field.IsVisible())
		{
			path[1] = 1;
			WriteIndexMask(path, level);
		}
		else
		{
			if (field.HasFlag((Flag)2))
			{
				path[1] = 2;
				WriteIndexMask(path, level);
			}

			// 128 is tested second and yields code 3, so codes follow this block order rather than
			// bit order; reordering the blocks changes both the codes and the call sequence.
			if (field.HasFlag((Flag)128))
			{
				path[1] = 3;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)4))
			{
				path[1] = 4;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)8))
			{
				path[1] = 5;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)16))
			{
				path[1] = 6;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)32))
			{
				path[1] = 7;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)64))
			{
				path[1] = 8;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)256))
			{
				path[1] = 9;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)512))
			{
				path[1] = 10;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)1024))
			{
				path[1] = 11;
				WriteIndexMask(path, level);
			}

			if (field.HasFlag((Flag)2048))
			{
				path[1] = 12;
				WriteIndexMask(path, level);
			}
		}

		// Leaves slot 1 at 0 whichever codes were written.
		path[1] = 0;
	}

	/// <summary>
	/// Uses the same flag-to-code mapping as the header writer but adds a row with the given cells
	/// for each code. When the list kind equals mode and level is below recordIndex, it writes
	/// header masks instead.
	/// </summary>
	private void WriteRecordBody(int[] path, int level, RecordList2 list, PivotField2 field, ArrayList cells)
	{
		path[2] = level + 1;

		// Bit 512 stays set for the whole body write, including the header branch.
		path[3] |= 512;

		if (list.Kind() == mode && level < recordIndex)
		{
			WriteRecordHeader(path, level, list, field);
		}
		else if (!field.HasFlag(0))
		{
			if (isDirty || field.IsVisible())
			{
				path[1] = 1;
				AddRowWithCells(path, cells);
			}
			else
			{
				if (field.HasFlag((Flag)2))
				{
					path[1] = 2;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)128))
				{
					path[1] = 3;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)4))
				{
					path[1] = 4;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)8))
				{
					path[1] = 5;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)16))
				{
					path[1] = 6;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)32))
				{
					path[1] = 7;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)64))
				{
					path[1] = 8;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)256))
				{
					path[1] = 9;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)512))
				{
					path[1] = 10;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)1024))
				{
					path[1] = 11;
					AddRowWithCells(path, cells);
				}

				if (field.HasFlag((Flag)2048))
				{
					path[1] = 12;
					AddRowWithCells(path, cells);
				}
			}
		}

		// 65023 is 0xFDFF, so this clears the 512 bit set above and also any bit at 65536 or
		// higher, keeping the other low 16 bits.
		path[3] &= 65023;

		path[1] = 0;
	}

	/// <summary>
	/// Writes each name field's text down one column, ending just above BaseIndex, and an item
	/// value one column to the right. It returns index paths sized by how many fields selected an
	/// item, or null if none did.
	/// </summary>
	private int[][] BuildCellRanges()
	{
		int stringKey = 6;

		int column = context.BaseColumn;

		Allocator allocator = context.Book.rob.jvi();

		Cell cell = null;

		CellFormat7 format = null;

		// With 3 name fields and BaseIndex 10, the labels go in rows 7, 8 and 9.
		int firstRow = context.BaseIndex - context.Names().anyp();

		int valueCount = 0;

		int firstState = -1;

		int secondState = -1;

		for (int index = 0; index < context.Names().anyp(); index++)
		{
			PivotField2 field = context.Names().anyq(index);

			cell = allocator.GetCellFlagged(firstRow + index, column, false);

			cell.ParseAndSetText(field.GetText());

			// The format and both state values come from the first cell only and are reused for
			// every later field.
			if (firstState == -1)
			{
				format = cell.CloneRange();

				format.IsStrikethrough(true);

				// Edge 4 is styled twice, so edges 1, 2 and 4 end up with style 6.
				format.Annotation2().ysb((BorderEdge)1).Style((ImageLayer)6);

				format.Annotation2().ysb((BorderEdge)4).Style((ImageLayer)6);

				format.Annotation2().ysb((BorderEdge)2).Style((ImageLayer)6);

				format.Annotation2().ysb((BorderEdge)4).Style((ImageLayer)6);

				cell.CompareKey(format);

				secondState = cell.GetState();

				format.IsStrikethrough(true);

				cell.CompareKey(format);

				firstState = cell.GetState();
			}

			cell.SetState(firstState);

			cell = allocator.GetCellFlagged(firstRow, column + 1, false);

			cell.SetState(secondState);

			// An offset below 0, or at or past the item count, selects no item: the cell gets the
			// text returned for key 6 and the field is not counted.
			if (field.GetOffset() < 0 || field.GetOffset() >= field.GetItems().oqv())
			{
				cell.ParseAndSetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			}
			else
			{
				object value = field.GetItems().oqu(field.GetOffset()).GetValue();

				// A null item value gets the same key 6 text but still counts.
				if (value == null)
				{
					value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				}

				cell.SetObject(value);

				valueCount++;
			}
		}

		if (valueCount != 0)
		{
			return BuildIndexPaths(valueCount);
		}

		return null;
	}

	/// <summary>
	/// Counts name fields the way BuildCellRanges does, without touching cells. For three fields
	/// with four items each and offsets 0, -1 and 5, only offset 0 is in range, so BuildIndexPaths
	/// gets 1.
	/// </summary>
	private int[][] CollectRangeGroups()
	{
		int count = 0;

		for (int index = 0; index < context.Names().anyp(); index++)
		{
			PivotField2 field = context.Names().anyq(index);

			if (field.GetOffset() < 0 || field.GetOffset() >= field.GetItems().oqv())
			{
				continue;
			}

			count++;
		}

		if (count != 0)
		{
			return BuildIndexPaths(count);
		}

		return null;
	}

	/// <summary>
	/// Sets the right-border flag and the line color, then maps the side to a code: 1 to 2, 2 to 3,
	/// 4 to 4 and 8 to 5. Side 3 and any other value leave amij uncalled.
	/// </summary>
	private void ApplyCellBorder(CellFormat7 format, BorderFormat border, int value)
	{
		format.HasRightBorder(true);

		border.line.SetColor((FormulaErrorKind)3, value);

		BorderEdge edge = border.Sides;

		switch (edge)
		{
			case (BorderEdge)1:
				format.amij((RecordKind4)2);
				break;
			case (BorderEdge)2:
				format.amij((RecordKind4)3);
				break;
			case (BorderEdge)3:
				break;
			case (BorderEdge)4:
				format.amij((RecordKind4)4);
				break;
			case (BorderEdge)8:
				format.amij((RecordKind4)5);
				break;
		}
	}

	/// <summary>
	/// First gathers, per parent index, a set of item indexes to exclude: primary items of column,
	/// row and name fields, plus cell-field items whose value the reader's range state contains.
	/// Then it keeps each row only if it passes the cellRanges pairs and none of its values falls
	/// in the set for its position.
	/// </summary>
	internal void BuildRecordIndex()
	{
		processedFlags = context.Data.ItemStoreData.flagged;

		entries = new ArrayList();

		ArrayList records = context.Data.ItemStoreData.rows;

		int groupCount = 0;

		// Sets are indexed by parent index, so each row needs at least processedFlags.Length
		// values for the check below.
		Hashtable[] groups = new Hashtable[processedFlags.Length];

		for (int columnIndex = 0; columnIndex < context.Columns().anyp(); columnIndex++)
		{
			PivotField2 field = context.Columns().anyq(columnIndex);

			if (field.IsPlaceholder())
			{
				continue;
			}

			for (int itemIndex = 0; itemIndex < field.GetItems().oqv(); itemIndex++)
			{
				CellRecord4 item = field.GetItems().oqu(itemIndex);

				if (!item.IsPrimary())
				{
					continue;
				}

				Hashtable group = groups[field.parent.GetIndex()];

				if (group == null)
				{
					group = new Hashtable();
					groups[field.parent.GetIndex()] = group;
					groupCount++;
				}

				// Hashtable.Add throws on a duplicate key, so an item index may reach one parent's
				// set only once across all four passes.
				group.Add(item.ItemIndex(), true);
			}
		}

		for (int rowIndex = 0; rowIndex < context.Rows().anyp(); rowIndex++)
		{
			PivotField2 field = context.Rows().anyq(rowIndex);

			if (field.IsPlaceholder())
			{
				continue;
			}

			for (int itemIndex = 0; itemIndex < field.GetItems().oqv(); itemIndex++)
			{
				CellRecord4 item = field.GetItems().oqu(itemIndex);

				if (!item.IsPrimary())
				{
					continue;
				}

				Hashtable group = groups[field.parent.GetIndex()];

				if (group == null)
				{
					group = new Hashtable();
					groups[field.parent.GetIndex()] = group;
					groupCount++;
				}

				group.Add(item.ItemIndex(), true);
			}
		}

		// Unlike columns and rows, name fields are not checked for placeholders.
		for (int nameIndex = 0; nameIndex < context.Names().anyp(); nameIndex++)
		{
			PivotField2 field = context.Names().anyq(nameIndex);

			for (int itemIndex = 0; itemIndex < field.GetItems().oqv(); itemIndex++)
			{
				CellRecord4 item = field.GetItems().oqu(itemIndex);

				if (!item.IsPrimary())
				{
					continue;
				}

				Hashtable group = groups[field.parent.GetIndex()];

				if (group == null)
				{
					group = new Hashtable();
					groups[field.parent.GetIndex()] = group;
					groupCount++;
				}

				group.Add(item.ItemIndex(), true);
			}
		}

		if (context.GetDocument() != null && context.GetDocument().Count > 0)
		{
			for (int readerIndex = 0; readerIndex < context.GetDocument().Count; readerIndex++)
			{
				CellValueReader reader = context.GetDocument()[readerIndex];

				if (SpreadsheetCodec.IsExtendedFunction(reader.FormatStyle))
				{
					continue;
				}

				int cellIndex = reader.RankIndex;

				CellRangeState state = reader.Sheet;

				PivotField2 field = context.Cells().anyq(cellIndex);

				if (field.IsPlaceholder())
				{
					continue;
				}

				for (int itemIndex = 0; itemIndex < field.GetItems().oqv(); itemIndex++)
				{
					CellRecord4 item = field.GetItems().oqu(itemIndex);

					if (!state.ContainsCell(item.GetValue()))
					{
						continue;
					}

					Hashtable group = groups[field.parent.GetIndex()];

					if (group == null)
					{
						group = new Hashtable();
						groups[field.parent.GetIndex()] = group;
						groupCount++;
					}

					group.Add(item.ItemIndex(), true);
				}
			}
		}

		for (int recordIndex = 0; recordIndex < records.Count; recordIndex++)
		{
			object[] values = (object[])records[recordIndex];

			bool include = true;

			if (cellRanges != null)
			{
				for (int rangeIndex = 0; rangeIndex < cellRanges.Length; rangeIndex++)
				{
					int valueIndex = cellRanges[rangeIndex][0];

					int expected = cellRanges[rangeIndex][1];

					// A null value passes. A non-null value must equal the expected int, and the
					// cast throws if the value is not an int. For pair {2, 7}, a row with 7 or
					// null at index 2 passes and 8 drops it.
					if (values[valueIndex] != null && (int)values[valueIndex] != expected)
					{
						include = false;
						break;
					}
				}

				if (!include)
				{
					continue;
				}
			}

			if (groupCount != 0)
			{
				for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++)
				{
					Hashtable group = groups[groupIndex];

					// Here non-int values are skipped instead of cast.
					if (group == null || values[groupIndex] == null || !(values[groupIndex] is int))
					{
						continue;
					}

					// With set {5} at index 2, a row holding 5 there is dropped, and one holding 7
					// or null is kept.
					if (group[(int)values[groupIndex]] != null)
					{
						include = false;
						break;
					}
				}

				if (!include)
				{
					continue;
				}
			}

			entries.Add(new ParameterSet2(values));
		}
	}

	/// <summary>
	/// Returns null for every input and reads none of its parameters.
	/// </summary>
	internal ArrayList FilterRecords(ArrayList records, BiffRecord2 record, bool flag, RecordList2 list)
	{
		return null;
	}

	#endregion
}
