/*
 * Applies cell formats to regions of a grid. Each method works out a block of context.Grid (or
 * context.SecondaryGrid) from the context anchors minus their base offsets. Most methods may skip
 * rows or columns whose label does not start with a prefix from
 * RecordTableEnumerator.SetDefaultValue. For each target cell they build a new RecordFlags, set
 * position flags through SetBorderFlags and SetAlignmentFlags, and pass the cell, format, flags,
 * an integer index and the matching cellTables or borderNeighbourLinks entry to
 * RecordCopier.CopyWithIndex. Labels are indexed relative to the first row or column of their
 * block, so rowLabels[0] belongs to the first data row.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter
{
	/// <summary>
	/// Covers rows 1 through AnchorRight-1-BaseIndex, which are the rows above the first data row
	/// used elsewhere (AnchorRight-BaseIndex), in each column from AnchorBottom-BaseColumn on whose
	/// label carries the prefix; row 0 is never touched here.
	/// </summary>
	private void WriteRowCells(CellFormat7 aFormat, bool aIncludeAll)
	{
		int aLastRow = context.AnchorRight - 1 - context.BaseIndex;
		int aFirstColumn = context.AnchorBottom - context.BaseColumn;

		for (int aColumn = aFirstColumn; aColumn < columnCount2; aColumn++)
		{
			string aLabel = (string)columnLabels[aColumn - aFirstColumn];
			// The prefix is fetched once per column; a null label and a non-matching label are
			// both skipped.
			string aPrefix = RecordTableEnumerator.SetDefaultValue("", 4);

			if (aLabel == null || !aLabel.StartsWith(aPrefix))
			{
				continue;
			}

			for (int aRow = 1; aRow <= aLastRow; aRow++)
			{
				RecordFlags aFlags = new RecordFlags();
				// Row positions are measured against the span 1..aLastRow, so row 1 is treated as
				// the first edge and aLastRow as the last.
				SetBorderFlags(aFlags, aRow, 1, aLastRow);
				aFlags.Option3 = true;
				aFlags.Option4 = true;
				RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
					DefaultStyleIndex, cellTables[aRow, aColumn]);
			}
		}
	}

	/// <summary>
	/// Walks the data rows and, for those whose row label has the prefix, formats every column from
	/// 0 to AnchorBottom-1-BaseColumn with index 19.
	/// </summary>
	private void WriteColumnCells(CellFormat7 aFormat, bool aIncludeAll)
	{
		int aLastColumn = context.AnchorBottom - 1 - context.BaseColumn;
		int aFirstRow = context.AnchorRight - context.BaseIndex;

		for (int aRow = aFirstRow; aRow < columnCount; aRow++)
		{
			string aLabel = (string)rowLabels[aRow - aFirstRow];
			string aPrefix = RecordTableEnumerator.SetDefaultValue("", 10);

			if (aLabel == null || !aLabel.StartsWith(aPrefix))
			{
				continue;
			}

			for (int aColumn = 0; aColumn <= aLastColumn; aColumn++)
			{
				RecordFlags aFlags = new RecordFlags();
				SetAlignmentFlags(aFlags, aColumn, 0, aLastColumn);
				aFlags.Option1 = true;
				aFlags.Option2 = true;
				RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
					19, cellTables[aRow, aColumn]);
			}
		}
	}

	/// <summary>
	/// Same row and column span as WriteColumnCells, but it selects rows by the prefix obtained
	/// with 2 instead of 10.
	/// </summary>
	private void WriteHeaderCells(CellFormat7 aFormat)
	{
		int aLastColumn = context.AnchorBottom - 1 - context.BaseColumn;
		int aFirstRow = context.AnchorRight - context.BaseIndex;

		for (int aRow = aFirstRow; aRow < columnCount; aRow++)
		{
			string aLabel = (string)rowLabels[aRow - aFirstRow];

			if (aLabel == null || !aLabel.StartsWith(RecordTableEnumerator.SetDefaultValue("", 2)))
			{
				continue;
			}

			for (int aColumn = 0; aColumn <= aLastColumn; aColumn++)
			{
				RecordFlags aFlags = new RecordFlags();
				SetAlignmentFlags(aFlags, aColumn, 0, aLastColumn);
				aFlags.Option1 = true;
				aFlags.Option2 = true;
				RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
					19, cellTables[aRow, aColumn]);
			}
		}
	}

	/// <summary>
	/// Writes only row 0, across the columns from AnchorBottom-BaseColumn to columnCount2-1, and
	/// does nothing when context has no rows.
	/// </summary>
	private void WriteLeftBlocks(CellFormat7 aFormat)
	{
		if (context.Rows().Count() <= 0)
		{
			return;
		}

		int aFirstColumn = context.AnchorBottom - context.BaseColumn;
		int aRow = 0;

		for (int aColumn = aFirstColumn; aColumn < columnCount2; aColumn++)
		{
			RecordFlags aFlags = new RecordFlags();
			// Alignment positions are relative to aFirstColumn, so the first written column counts
			// as the leading edge, not column 0.
			SetAlignmentFlags(aFlags, aColumn, aFirstColumn, columnCount2 - 1);
			aFlags.Option1 = true;
			aFlags.Option2 = true;
			RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
				22, cellTables[aRow, aColumn]);
		}
	}

	private void WriteRightBlocks(CellFormat7 aFormat)
	{
		if (context.Columns().Count() <= 0)
		{
			return;
		}

		int aLastColumn = context.AnchorBottom - 1 - context.BaseColumn;
		// Uses the single row just above the first data row, AnchorRight-1-BaseIndex, and returns
		// early when context has no columns.
		int aRow = context.AnchorRight - 1 - context.BaseIndex;

		for (int aColumn = 0; aColumn <= aLastColumn; aColumn++)
		{
			RecordFlags aFlags = new RecordFlags();
			SetAlignmentFlags(aFlags, aColumn, 0, aLastColumn);
			aFlags.Option1 = true;
			aFlags.Option2 = true;
			RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
				22, cellTables[aRow, aColumn]);
		}
	}

	/// <summary>
	/// Needs at least two columns in context, otherwise it writes nothing.
	/// </summary>
	private void WriteMatchingRows(CellFormat7 aFormat)
	{
		if (context.Columns().Count() <= 1)
		{
			return;
		}

		int aFirstRow = context.AnchorRight - context.BaseIndex;
		int aLastRow = columnCount - 1;

		// With option one set, the last row is pulled back by one, or in row mode by the number of
		// values.
		if (context.IsOptionOneSet())
		{
			if (mode != MellaRio.AxisTypes.Row)
			{
				aLastRow--;
			}
			else if (context.Columns().Count() > 1)
			{
				aLastRow -= context.Values().Count();
			}
		}

		for (int aRow = aFirstRow; aRow <= aLastRow; aRow++)
		{
			string aLabel = (string)rowLabels[aRow - aFirstRow];

			if (aLabel == null || !aLabel.StartsWith(RecordTableEnumerator.SetDefaultValue("", 2)))
			{
				continue;
			}

			// The label text after the prefix is split on '+' and parsed, so a label of prefix
			// plus "1+3" yields [1, 3].
			string theOriginalColumn = aLabel.Substring(RecordTableEnumerator.SetDefaultValue("", 2).Length);
			char[] split = { '+' };
			int[] aColArray = ParseIntegers(theOriginalColumn.Split(split));

			// Only labels whose first number is 1 continue; an empty or unparsable list is
			// skipped.
			if (aColArray == null || aColArray.Length == 0 || aColArray[0] != 1)
			{
				continue;
			}

			// One flags object with all four options set is shared by every copy made for this
			// row.
			RecordFlags aFlags = new RecordFlags();
			aFlags.Option2 = true;
			aFlags.Option3 = true;
			aFlags.Option4 = true;
			aFlags.Option1 = true;

			int aFirstColumn = 0;
			int aLastColumn = 0;

			// A single number that is not in excludedIndexes widens the span to every column
			// through AnchorBottom-1-BaseColumn; for example [1] covers the full width, while [1,
			// 3] or an excluded row formats column 0 only.
			if (aColArray.Length == 1 && !excludedIndexes.Contains(aRow - aFirstRow))
			{
				aLastColumn = context.AnchorBottom - 1 - context.BaseColumn;
			}

			for (int aColumn = aFirstColumn; aColumn <= aLastColumn; aColumn++)
			{
				RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
					DefaultStyleIndex, cellTables[aRow, aColumn]);
			}
		}
	}

	/// <summary>
	/// Writes a single row, row Rows().Count() or row 0 when there are none, across the columns
	/// from AnchorBottom-BaseColumn on.
	/// </summary>
	private void WriteFooterRows(CellFormat7 aFormat)
	{
		int aFirstColumn = context.AnchorBottom - context.BaseColumn;
		int aRow = 0;

		if (context.Rows().Count() > 0)
		{
			aRow = context.Rows().Count();
		}

		for (int aColumn = aFirstColumn; aColumn < columnCount2; aColumn++)
		{
			string aLabel = (string)columnLabels[aColumn - aFirstColumn];

			// The label test is the reverse of the other methods here: columns whose label starts
			// with the prefix are skipped, and null labels are written.
			if (aLabel != null && aLabel.StartsWith(RecordTableEnumerator.SetDefaultValue("", 2)))
			{
				continue;
			}

			RecordFlags aFlags = new RecordFlags();
			RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
				24, cellTables[aRow, aColumn]);
		}
	}

	/// <summary>
	/// When flushPending is set, it first formats a Names().Count() by 2 block of SecondaryGrid
	/// with borderNeighbourLinks. It then formats every Grid cell, with border and alignment
	/// measured against the whole grid.
	/// </summary>
	private void WriteAllBlocks(CellFormat7 aFormat)
	{
		if (flushPending)
		{
			for (int aName = 0; aName < context.Names().Count(); aName++)
			{
				for (int aColumn = 0; aColumn < 2; aColumn++)
				{
					RecordFlags aFlags = new RecordFlags();
					SetBorderFlags(aFlags, aName, 0, context.Names().Count() - 1);
					SetAlignmentFlags(aFlags, aColumn, 0, 1);
					RecordCopier.CopyWithIndex(context.SecondaryGrid[aName, aColumn], aFormat, aFlags,
						0, borderNeighbourLinks[aName, aColumn]);
				}
			}
		}

		for (int aRow = 0; aRow < columnCount; aRow++)
		{
			for (int aColumn = 0; aColumn < columnCount2; aColumn++)
			{
				RecordFlags aFlags = new RecordFlags();
				SetBorderFlags(aFlags, aRow, 0, columnCount - 1);
				SetAlignmentFlags(aFlags, aColumn, 0, columnCount2 - 1);
				RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
					0, cellTables[aRow, aColumn]);
			}
		}
	}

	/// <summary>
	/// Formats column 0 of SecondaryGrid for each name, but only while flushPending is set.
	/// </summary>
	private void WriteRowBlocks(CellFormat7 aFormat)
	{
		if (!flushPending)
		{
			return;
		}

		for (int aName = 0; aName < context.Names().Count(); aName++)
		{
			RecordFlags aFlags = new RecordFlags();
			aFlags.Option3 = true;
			aFlags.Option4 = true;
			SetBorderFlags(aFlags, aName, 0, context.Names().Count() - 1);
			RecordCopier.CopyWithIndex(context.SecondaryGrid[aName, 0], aFormat, aFlags,
				1, borderNeighbourLinks[aName, 0]);
		}
	}

	/// <summary>
	/// Same as WriteRowBlocks, but for column 1 of SecondaryGrid, with index 2.
	/// </summary>
	private void WriteRowBlocksAlt(CellFormat7 aFormat)
	{
		if (!flushPending)
		{
			return;
		}

		for (int aName = 0; aName < context.Names().Count(); aName++)
		{
			RecordFlags aFlags = new RecordFlags();
			aFlags.Option3 = true;
			aFlags.Option4 = true;
			SetBorderFlags(aFlags, aName, 0, context.Names().Count() - 1);
			RecordCopier.CopyWithIndex(context.SecondaryGrid[aName, 1], aFormat, aFlags,
				2, borderNeighbourLinks[aName, 1]);
		}
	}

	/// <summary>
	/// Alternates two formats across the data columns in repeating groups of aFirstCount then
	/// aSecondCount columns, only when context.Hidden() is true. Both counts being zero makes the
	/// period zero and the modulo throws.
	/// </summary>
	private void WriteRowRange(CellFormat7 aFirstFormat, CellFormat7 aSecondFormat, int aFirstCount, int aSecondCount)
	{
		if (!context.Hidden())
		{
			return;
		}

		int aPeriod = aFirstCount + aSecondCount;
		int aFirstColumn = context.AnchorBottom - context.BaseColumn;
		int aFirstRow = context.AnchorRight - context.BaseIndex;

		for (int aColumn = aFirstColumn; aColumn < columnCount2; aColumn++)
		{
			// For example, with counts 2 and 1 the period is 3: offsets 0 and 1 get the first
			// format at positions 0 and 1, and offset 2 gets the second format at position 0.
			int aOffset = (aColumn - aFirstColumn) % aPeriod;

			if (aOffset >= 0 && aOffset < aFirstCount && aFirstFormat != null)
			{
				RecordFlags aFlags = new RecordFlags();
				SetAlignmentFlags(aFlags, aOffset, 0, aFirstCount - 1);

				// The flags object is created once per column, so its alignment carries into every
				// row while SetBorderFlags is called again for each row's position.
				for (int aRow = aFirstRow; aRow < columnCount; aRow++)
				{
					SetBorderFlags(aFlags, aRow, aFirstRow, columnCount - 1);
					RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFirstFormat, aFlags,
						3, cellTables[aRow, aColumn]);
				}
			}

			// A negative result means the column belongs to the first group; a null format leaves
			// its group unwritten.
			int aSecondOffset = aOffset - aFirstCount;

			if (aSecondOffset >= 0 && aSecondOffset < aSecondCount && aSecondFormat != null)
			{
				RecordFlags aFlags = new RecordFlags();
				SetAlignmentFlags(aFlags, aSecondOffset, 0, aSecondCount - 1);

				for (int aRow = aFirstRow; aRow < columnCount; aRow++)
				{
					SetBorderFlags(aFlags, aRow, aFirstRow, columnCount - 1);
					RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aSecondFormat, aFlags,
						4, cellTables[aRow, aColumn]);
				}
			}
		}
	}

	/// <summary>
	/// Same banding as WriteRowRange but applied to data rows from column 0, gated on
	/// context.Printable(), with indexes 5 and 6.
	/// </summary>
	private void WriteColumnRange(CellFormat7 aFirstFormat, CellFormat7 aSecondFormat, int aFirstCount, int aSecondCount)
	{
		if (!context.Printable())
		{
			return;
		}

		int aPeriod = aFirstCount + aSecondCount;
		int aFirstColumn = 0;
		int aFirstRow = context.AnchorRight - context.BaseIndex;

		for (int aRow = aFirstRow; aRow < columnCount; aRow++)
		{
			int aOffset = (aRow - aFirstRow) % aPeriod;

			if (aOffset >= 0 && aOffset < aFirstCount && aFirstFormat != null)
			{
				RecordFlags aFlags = new RecordFlags();
				// Here the band offset feeds the border flags and each column feeds the alignment,
				// which is the reverse of the roles in WriteRowRange.
				SetBorderFlags(aFlags, aOffset, 0, aFirstCount - 1);

				for (int aColumn = aFirstColumn; aColumn < columnCount2; aColumn++)
				{
					SetAlignmentFlags(aFlags, aColumn, aFirstColumn, columnCount2 - 1);
					RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFirstFormat, aFlags,
						5, cellTables[aRow, aColumn]);
				}
			}

			int aSecondOffset = aOffset - aFirstCount;

			if (aSecondOffset >= 0 && aSecondOffset < aSecondCount && aSecondFormat != null)
			{
				RecordFlags aFlags = new RecordFlags();
				SetBorderFlags(aFlags, aSecondOffset, 0, aSecondCount - 1);

				for (int aColumn = aFirstColumn; aColumn < columnCount2; aColumn++)
				{
					SetAlignmentFlags(aFlags, aColumn, aFirstColumn, columnCount2 - 1);
					RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aSecondFormat, aFlags,
						6, cellTables[aRow, aColumn]);
				}
			}
		}
	}

	/// <summary>
	/// Formats every row across columns 0 through AnchorBottom-1-BaseColumn with index 8, only when
	/// context.Visible() is true.
	/// </summary>
	private void WriteTopBlocks(CellFormat7 aFormat)
	{
		if (!context.Visible())
		{
			return;
		}

		// Returns only when both columns and rows are empty; either one present is enough to
		// write.
		if (context.Columns().Count() <= 0 && context.Rows().Count() <= 0)
		{
			return;
		}

		int aLastColumn = context.AnchorBottom - 1 - context.BaseColumn;

		for (int aRow = 0; aRow < columnCount; aRow++)
		{
			for (int aColumn = 0; aColumn <= aLastColumn; aColumn++)
			{
				RecordFlags aFlags = new RecordFlags();
				SetBorderFlags(aFlags, aRow, 0, columnCount - 1);
				SetAlignmentFlags(aFlags, aColumn, 0, aLastColumn);
				RecordCopier.CopyWithIndex(context.Grid[aRow, aColumn], aFormat, aFlags,
					8, cellTables[aRow, aColumn]);
			}
		}
	}
}
