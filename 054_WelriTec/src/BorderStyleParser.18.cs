/*
 * Private helpers for the parser: a trimmer for ASCII spaces, a Roman numeral reader, a reset of
 * list and preformatted state, and nested types for laying out tables. ColumnLayout records the
 * widest cell seen per column, queues vertical span counts, and in LayoutTable pops a map of row
 * index to column widths. It then fills vertically merged areas with continuation cells, assigns
 * final widths, pads rows and stretches a caption row across the grid. EnqueueSpan must be called
 * once per vertical-merge start cell, in the same row and cell order LayoutTable visits, because
 * each count is dequeued there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Presents a conversion logic from HTML to Word document.
/// </summary>
internal partial class BorderStyleParser : ConverterBase, IDisposable
{
	/// <summary>
	/// Only ' ' is trimmed, not tabs or newlines. An empty or all-space string leaves start 0 and
	/// end -1, so Substring(0, 0) returns an empty string.
	/// </summary>
	private string TrimSpaces(string value)
	{
		int start = 0, end = -1;
		char[] chs = value.ToCharArray();
		int i = 0;
		while (i < chs.Length)
		{
			if (chs[i] != ' ')
			{
				start = i;
				break;
			}
			i++;
		}
		i = chs.Length - 1;
		while (i >= 0)
		{
			if (chs[i] != ' ')
			{
				end = i;
				break;
			}
			i--;
		}
		string result = value.Substring(start, end - start + 1);
		return result;
	}	// TrimSpaces method end

	/// <summary>
	/// Reads digits right to left and subtracts a digit smaller than the one to its right. For
	/// "xiv", after uppercasing: V gives 5, I (1 &lt; 5) gives 4, X (10 &gt;= 1) gives 14. Unknown
	/// characters count as 0.
	/// </summary>
	private int RomanToInt(string number)
	{
		int result = 0;

		number = number.ToUpper();

		char[] convertTemp = number.ToCharArray();

		int result1 = 0;
		int result2 = 0;
		int test = 0;
		int i = convertTemp.Length - 1;
		while (i >= 0)
		{
			// result2 holds the value of the digit to the right, or 0 on the first pass, so the
			// rightmost digit is always added.
			result2 = result1;
			result1 = RomanDigitValue(convertTemp[i]);

			if (result1 < result2)
			{
				test -= result1;
			}
			else
			{
				test += result1;
			}
			i--;
		}

		result = test;
		return result;
	}	// RomanToInt method end

	private int RomanDigitValue(char charValue)
	{
		int result = 0;
		switch (charValue)
		{
			case 'I':
				result = 1;
				break;

			case 'V':
				result = 5;
				break;

			case 'X':
				result = 10;
				break;

			case 'L':
				result = 50;
				break;

			case 'C':
				result = 100;
				break;

			case 'D':
				result = 500;
				break;

			case 'M':
				result = 1000;
				break;

			default:
				result = 0;
				break;
		}
		return result;
	}	// RomanDigitValue method end

	private void Reset()
	{
		InPreformatted = false;
		SkipWhitespace = false;
		listLevel = -1;
		ListStyleStack = null;
	}	// Reset method end

	/// <summary>
	/// MergeStack has the same shape as the stack LayoutTable pops: row index mapped to that row's
	/// column widths.
	/// </summary>
	internal class ImportState
	{
		internal Stack<Dictionary<int, ArrayList>> MergeStack
		{
			get
			{
				return mergeStack;
			}
			set
			{
				mergeStack = value;
			}
		}

		private Stack<Dictionary<int, ArrayList>> mergeStack = new Stack<Dictionary<int, ArrayList>>();
	}

	internal partial class ColumnLayout
	{
		private int rowCounter;
		internal float MinWidth;
		internal float MaxWidth;
		internal ArrayList ColumnWidths = new ArrayList();
		private Queue<int> pendingSpans = new Queue<int>();
		private ArrayList mergedColumns = new ArrayList();
		private BitTable bitTable = new BitTable();
		private Dictionary<int, ArrayList> nestedColumnWidths = new Dictionary<int, ArrayList>();

		internal ColumnLayout()
		{
		}

		internal Dictionary<int, ArrayList> NestedColumnWidths
		{
			get
			{
				return nestedColumnWidths;
			}
			set
			{
				nestedColumnWidths = value;
			}
		}

		internal void ResetRowCounter()
		{
			rowCounter = 0;
		}

		/// <summary>
		/// Keeps the largest width seen for each HTML column index. A new index pads the list with
		/// 3f placeholders first: index 2 on an empty list adds three entries, then sets entry 2 to
		/// the cell width.
		/// </summary>
		internal void MeasureCell(TableCell cell)
		{
			float cellWidthDefault = 0.0f;
			float cellWidth = cell.Width;
			if (cell.Width == cellWidthDefault)
			{
				cellWidth = cellWidthDefault;
			}
			if (cell.HTMLColIndex < ColumnWidths.Count)
			{
				if (((float)ColumnWidths[cell.HTMLColIndex]) < cellWidth)
				{
					ColumnWidths[cell.HTMLColIndex] = cellWidth;
				}
			}
			else
			{
				while (cell.HTMLColIndex >= ColumnWidths.Count)
				{
					ColumnWidths.Add(3.0f);
				}
				ColumnWidths[cell.HTMLColIndex] = cellWidth;
			}
		}

		internal void IncrementRowCounter()
		{
			rowCounter += 1;
		}

		internal void EnqueueSpan(int mergeTimes)
		{
			pendingSpans.Enqueue(mergeTimes);
		}

		/// <summary>
		/// Uses the largest row count in NestedColumnWidths as the column count, then takes each
		/// column's maximum over all rows, skipping rows too short for it. Rows [10, 20] and [15]
		/// give [15, 20]. Rows are read by keys 0..Count-1, so the keys must be contiguous.
		/// </summary>
		private ArrayList BuildColumnWidths(Dictionary<int, ArrayList> rowcollayout)
		{
			int maxCols = 0;
			ArrayList widthOfCellsEach = new ArrayList();
			for (int i = 0; i < NestedColumnWidths.Count; i++)
			{
				if (maxCols < NestedColumnWidths[i].Count)
				{
					maxCols = NestedColumnWidths[i].Count;
				}
			}
			// compute each column width after coming to the maxCols
			for (int j = 0; j < maxCols; j++)
			{
				float widthEach = 0f;
				for (int p = 0; p < rowcollayout.Count; p++)
				{
					ArrayList rowWidths = rowcollayout[p];
					if (j < rowWidths.Count && widthEach < (float)rowWidths[j])
					{
						widthEach = (float)rowWidths[j];
					}
				}
				widthOfCellsEach.Add(widthEach);
			}
			return widthOfCellsEach;
		}	// BuildColumnWidths method end

		internal void LayoutTable(Table table, Stack<Dictionary<int, ArrayList>> layoutstack)
		{
			// The popped map must hold an entry for every row index, because each row below reads
			// nestedColumnWidths[rowIndex].
			nestedColumnWidths = layoutstack.Pop();

			int rowIndex = 0;
			foreach (TableRow row in table.Rows)
			{
				ColumnWidths = nestedColumnWidths[rowIndex];
				int curRowCounts = row.Cells.Count;
				for (int cIndex = 0; cIndex < curRowCounts; cIndex++)
				{
					TableCell cell = row.Cells[cIndex];
					if (cell.CellFormat.VerticalMerge != CellMerge.Start)
					{
						continue;
					}
					int cellColIndex = cell.GetCellIndex();
					int targetRowIndex = cell.OwnerRow.GetRowIndex() + 1;
					// The count is dequeued before the end-of-table check, so the queue stays
					// aligned with the start cells even when a span runs past the last row.
					int cellMergeTimes = pendingSpans.Dequeue();
					int cC = cell.all;
					// merged starts at 1 because the start cell already covers its own row. A span
					// of 3 adds continuation cells to the next two rows.
					for (int merged = 1; merged < cellMergeTimes; merged++)
					{
						if (table.Rows.Count <= targetRowIndex)
						{
							break;
						}
						for (int spanIndex = 0; spanIndex < cC; spanIndex++)
						{
							int htmlColIndex = cellColIndex + spanIndex;
							TableCell cloneCell = (TableCell)cell.Clone();
							cloneCell.Items.Clear();
							int insertIndex = 0;
							// Places the clone after every cell whose HTML column index is at or
							// below the target column, so the cells stay in column order.
							while (insertIndex < table.Rows[targetRowIndex].Cells.Count
								&& htmlColIndex >= table.Rows[targetRowIndex].Cells[insertIndex].HTMLColIndex)
							{
								insertIndex++;
							}
							table.Rows[targetRowIndex].Cells.Insert(insertIndex, cloneCell);
							cloneCell.CellFormat.VerticalMerge = CellMerge.Continue;
							// For a block spanning several columns, the first clone starts a
							// horizontal merge and the others continue it.
							if (cC > 1)
							{
								if (spanIndex != 0)
								{
									cloneCell.CellFormat.HorizontalMerge = CellMerge.Continue;
								}
								else
								{
									cloneCell.CellFormat.HorizontalMerge = CellMerge.Start;
								}
							}
							if (table.Rows[targetRowIndex].Cells.Count > ColumnWidths.Count)
							{
								ColumnWidths.Add(3f);
							}
						}
						targetRowIndex++;
					}
				}
				rowIndex++;
			}	// foreach statement end- By rows

			ColumnWidths = BuildColumnWidths(nestedColumnWidths);
			int rowCount = table.Rows.Count;
			for (int i_Row = 0; i_Row < rowCount; i_Row++)
			{
				mergedColumns.Clear();
				int cellCount = table.Rows[i_Row].Cells.Count;
				for (int cIndex = 0; cIndex < cellCount; cIndex++)
				{
					TableCell cell = table.Rows[i_Row].Cells[cIndex];
					// Width 0 or the 3f placeholder means no width was set. In a single-row table,
					// text-only cells stay at 3f and are collected for DistributeExtraWidth. All
					// other cells take the column width.
					if ((cell.Width == 0 || cell.Width == 3f) && cIndex < ColumnWidths.Count)
					{
						if (IsCellTextOnly(cell)
							&& cell.OwnerRow.PreviousSibling == null
							&& cell.OwnerRow.NextSibling == null)
						{
							cell.Width = 3f;
							mergedColumns.Add(cIndex);
						}
						else
						{
							cell.Width = (float)ColumnWidths[cIndex];
						}
					}
					foreach (Table tableInCell in cell.Tables)
					{
						ApplyColumnWidths(tableInCell, cell.Width);
					}
				}
				DistributeExtraWidth(mergedColumns, table.Rows[i_Row], ColumnWidths);
			}

			if (table.Rows.Count > 1)
			{
				foreach (TableRow row in table.Rows)
				{
					// Runs only when the table grid has at least two more entries than there are
					// column widths. Rows short of cells are then padded, and cells still at 3f
					// get WidthUnit 1.
					if (table.TableGrid.Count - 1 <= ColumnWidths.Count)
					{
						continue;
					}
					int colCount = ColumnWidths.Count;
					for (int col = 0; col < colCount; col++)
					{
						if (row.Cells.Count < col + 1)
						{
							row.AddCell(true);
						}
						TableCell cell = row.Cells[col];
						cell.Width = (float)ColumnWidths[col];
						if (cell.Width == 3f)
						{
							cell.WidthUnit = 1;
						}
					}
				}
			}

			// Spans the caption across the grid. The first cell starts the merge, and one
			// continuation cell is added per further column, so three columns add two cells.
			// Positive widths are given in points.
			if (table.Rows[0].IsHtmlCaption && ColumnWidths.Count > 1)
			{
				TableRow captionRow = table.Rows[0];
				TableCell firstCell = captionRow.Cells[0];
				captionRow.Cells[0].CellFormat.HorizontalMerge = CellMerge.Start;
				for (int col = 0; col < ColumnWidths.Count; col++)
				{
					float width = (float)ColumnWidths[col];
					if (col == 0)
					{
						if (width > 0f)
						{
							firstCell.Width = width;
							firstCell.WidthType = FtsWidth.Point;
						}
					}
					else
					{
						TableCell mergedCell = captionRow.AddCell();
						mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
						if (width > 0f)
						{
							mergedCell.Width = width;
							mergedCell.WidthType = FtsWidth.Point;
						}
					}
				}
			}

			ResetColumnGrid(table);
		}	// LayoutTable method end
	}	// ColumnLayout class end
}	// class end
