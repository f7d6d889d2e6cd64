/*
 * Caches the values of a rectangular cell range, possibly spanning several sheets, and hands them
 * out as row, column or table views for formula evaluation. A SegmentNode holds the bounds and one
 * SegmentCell per sheet. Each SegmentCell starts in kind 0, holding the row collection it was
 * built from, and is loaded on the first BuildNode call. It loads either from the sheet's cell
 * runs (Fill) or, when the format version differs, through RangeEvaluator (Store). Loaded data is
 * trimmed to the span between the first and last value found, with rowOffset and columnOffset
 * marking where that span starts inside the node, and Materialize re-bases it onto any requested
 * range.
 */
using System.Text;

internal class SegmentNode {
	/// <summary>
	/// Its RowIndex and SheetIndex decide whether content is a SegmentCell array (they differ) or a
	/// single SegmentCell (equal). RowIndex is also the first sheet passed to GetSheet, and
	/// ColumnIndex is compared with the cell's FormatVersion in BuildNode.
	/// </summary>
	internal CellAddress Source;
	/// <summary>
	/// MinX and MaxX are inclusive row bounds, MinY and MaxY inclusive column bounds, as the
	/// comparisons in ClassifyOverlap show.
	/// </summary>
	internal int MinX;
	internal int MaxX;
	/// <summary>
	/// Columns are narrowed to short in the constructor, so a column index outside the 16-bit range
	/// would wrap.
	/// </summary>
	internal short MinY;
	internal short MaxY;
	/// <summary>
	/// Holds either one SegmentCell or a SegmentCell array; BuildNode repeats the constructor's
	/// RowIndex/SheetIndex test before casting, so both tests must stay in step.
	/// </summary>
	private object content;
	/// <summary>
	/// Starts at 1 and is bumped on every BuildNode call, even when every segment was already
	/// loaded.
	/// </summary>
	internal int Revision = 1;

	/// <summary>
	/// In the multi-sheet case a CompositeNode is split so that each child gets its own segment;
	/// any other collection becomes a one-element array.
	/// </summary>
	public SegmentNode(CellRange3 range, CellAddress source, IRowCollection rows) {
		Source = source;
		MinX = range.FirstRow();
		MinY = (short)range.FirstColumn();
		MaxX = range.LastRow();
		MaxY = (short)range.LastColumn();
		if (source.RowIndex != source.SheetIndex) {
			if (!(rows is CompositeNode)) {
				content = new SegmentNode.SegmentCell[] { new SegmentNode.SegmentCell(rows) };
				return;
			}
			IRowCollection[] children = ((CompositeNode)rows).GetChildren();
			SegmentNode.SegmentCell[] segments = new SegmentNode.SegmentCell[children.Length];
			content = segments;
			for (int i = 0; i < segments.Length; i++) {
				segments[i] = new SegmentNode.SegmentCell(children[i]);
			}
			return;
		}
		content = new SegmentNode.SegmentCell(rows);
	}

	/// <summary>
	/// Returns 0 for disjoint rectangles, 1 for a partial overlap, 2 when the node lies inside the
	/// query, 4 when the node contains it and 3 when they are equal. Rows are tested first and
	/// columns only decide when rows tie. Example: a node with rows 2..5 and columns 1..3, against
	/// a query with rows 3..4 and columns 1..3, takes the MinX &lt; firstRow branch; none of that
	/// branch's partial tests hold, so the result is 4.
	/// </summary>
	internal int ClassifyOverlap(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		if (MaxX < firstRow || MinX > lastRow || MaxY < firstColumn || MinY > lastColumn) {
			return 0;
		}
		// The node starts above the query, so it can only contain it or overlap it partly.
		if (MinX < firstRow) {
			if (MaxX < lastRow || MinY > firstColumn || MaxY < lastColumn) {
				return 1;
			}
			return 4;
		}
		// The node starts below the query's top, so it can only lie inside it or overlap it
		// partly.
		if (MinX > firstRow) {
			if (MaxX > lastRow || MinY < firstColumn || MaxY > lastColumn) {
				return 1;
			}
			return 2;
		}
		// From here the top rows match, and the bottom row, then the left column, then the right
		// column settle the case the same way.
		if (MaxX < lastRow) {
			if (MinY < firstColumn || MaxY > lastColumn) {
				return 1;
			}
			return 2;
		}
		if (MaxX > lastRow) {
			if (MinY > firstColumn || MaxY < lastColumn) {
				return 1;
			}
			return 4;
		}
		if (MinY < firstColumn) {
			if (MaxY < lastColumn) {
				return 1;
			}
			return 4;
		}
		if (MinY > firstColumn) {
			if (MaxY > lastColumn) {
				return 1;
			}
			return 2;
		}
		if (MaxY < lastColumn) {
			return 2;
		}
		if (MaxY > lastColumn) {
			return 4;
		}
		return 3;
	}

	/// <summary>
	/// Loads any segment still in kind 0 and reuses loaded ones as they are, then returns a view
	/// re-based on range.
	/// </summary>
	public IRowCollection BuildNode(CellRange3 range, FormulaEvaluationCell cell) {
		Revision++;
		bool formatChanged = Source.ColumnIndex != cell.FormatVersion;
		if (Source.RowIndex != Source.SheetIndex) {
			SegmentNode.SegmentCell[] segments = (SegmentNode.SegmentCell[])content;
			IRowCollection[] rows = new IRowCollection[segments.Length];
			for (int i = 0; i < segments.Length; i++) {
				if (segments[i].IsEmpty) {
					if (formatChanged) {
						// Segment i belongs to sheet Source.RowIndex + i.
						segments[i].Store(this, Source.RowIndex + i, cell);
					} else {
						segments[i].Fill(this, cell.Table.GetSheet(Source.RowIndex + i).GetAllocator(), cell);
					}
				}
				rows[i] = segments[i].Materialize(this, range, cell);
			}
			// The per-sheet views are combined into one CompositeNode sized by the requested
			// range.
			return new CompositeNode(rows, range.RowCount, range.ColumnCount);
		}
		SegmentNode.SegmentCell single = (SegmentNode.SegmentCell)content;
		if (single.IsEmpty) {
			if (formatChanged) {
				single.Store(this, Source.RowIndex, cell);
			} else {
				single.Fill(this, cell.Table.GetSheet((int)Source.RowIndex).GetAllocator(), cell);
			}
		}
		return single.Materialize(this, range, cell);
	}

	/// <summary>
	/// Renders the bounds as two formatted corner addresses joined by a colon.
	/// </summary>
	public override string ToString() {
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(FormatDetector.FormatCellAddress(MinX, MinY));
		stringBuilder.Append(':');
		stringBuilder.Append(FormatDetector.FormatCellAddress(MaxX, MaxY));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Kind 0 means not loaded, with data holding the source row collection. Kind 1 is a row array,
	/// kind 2 a column array, and kind 3 a pair of a jagged row table and optional per-row column
	/// offsets. Kinds 1 and 2 can be left with null data when nothing resolved.
	/// </summary>
	private class SegmentCell {
		private object data;

		/// <summary>
		/// ReadRow, ExtractRow and ExtractColumn overwrite these offsets as a side effect, and Fill
		/// and Store read them back afterwards.
		/// </summary>
		private int rowOffset;

		private int columnOffset;

		private byte kind;

		internal SegmentCell(IRowCollection rows) {
			kind = 0;
			data = rows;
		}

		internal bool IsEmpty {
			get {
				return kind == 0;
			}
		}

		/// <summary>
		/// Re-bases the stored span from node to range. For example, node.MinX 10, range.FirstRow()
		/// 8 and rowOffset 3 place the data at row 5 of the view. For kind 1 the column position is
		/// passed first with flag false; for kind 2 the row position is passed first with flag
		/// true. An unloaded segment yields null.
		/// </summary>
		internal IRowCollection Materialize(SegmentNode node, CellRange3 range, FormulaEvaluationCell cell) {
			int currentKind = kind;
			if (currentKind == 3) {
				object[] parts = (object[])data;
				IRangeFormatter[][] table = (IRangeFormatter[][])parts[0];
				int[] offsets = null;
				int firstRow;
				int firstColumn;
				// Without offsets, every row of the table shares columnOffset.
				if (parts[1] != null) {
					offsets = (int[])parts[1];
				}
				firstRow = node.MinX - range.FirstRow() + rowOffset;
				firstColumn = node.MinY - range.FirstColumn() + columnOffset;
				return new CellArrayRange(table, firstRow, firstColumn, offsets, range.RowCount, range.ColumnCount, SlotKind.Array);
			}
			if (currentKind == 2) {
				IRangeFormatter[] column = (IRangeFormatter[])data;
				return new ArrayView(column, true, node.MinX - range.FirstRow() + rowOffset, range.RowCount, node.MinY - range.FirstColumn() + columnOffset, range.ColumnCount, SlotKind.Array);
			}
			if (currentKind == 1) {
				IRangeFormatter[] row = (IRangeFormatter[])data;
				return new ArrayView(row, false, node.MinY - range.FirstColumn() + columnOffset, range.ColumnCount, node.MinX - range.FirstRow() + rowOffset, range.RowCount, SlotKind.Array);
			}
			return null;
		}

		/// <summary>
		/// Consumes the source row collection and clears data first. Its FirstIndex, PreviousIndex,
		/// NextIndex and LastIndex are used as last row, first row, first column and last column
		/// relative to the node; a negative FirstIndex means there is nothing to read.
		/// </summary>
		internal void Fill(SegmentNode node, Allocator sheet, FormulaEvaluationCell cell) {
			if (data == null) {
				kind = 1;
				return;
			}
			IRowCollection rows = (IRowCollection)data;
			data = null;
			int lastRow = rows.FirstIndex();
			if (lastRow < 0) {
				kind = 1;
				return;
			}
			int firstRow = rows.PreviousIndex();
			int firstColumn = rows.NextIndex();
			int lastColumn = rows.LastIndex();
			// Values are resolved against a new FormulaEvaluationCell built from the passed one,
			// not against the caller's instance.
			cell = new FormulaEvaluationCell(cell);
			if (lastRow == firstRow) {
				kind = 1;
				if (lastColumn == firstColumn) {
					Cell single = sheet.GetCellOrCreate(node.MinX + firstRow, node.MinY + firstColumn);
					IRangeFormatter value = FormulaHelpers.ResolveSource(single, cell);
					if (value == null) {
						return;
					}
					data = new IRangeFormatter[] { value };
					rowOffset = firstRow;
					columnOffset = firstColumn;
					return;
				}
				CellRunList runs = sheet.Cells();
				// If no block exists for the row, the search result is negative and the segment
				// stays an empty kind 1.
				int block = runs.SearchBlockOffset(node.MinX + firstRow, 0, runs.Count - 1);
				if (block < 0) {
					return;
				}
				data = ReadRow(runs.BlockAt(block), node.MinY + firstColumn, node.MaxY + columnOffset, cell);
				if (data == null) {
					return;
				}
				rowOffset = firstRow;
				// ReadRow left columnOffset at the absolute column of the first value; subtracting
				// MinY makes it node-relative.
				columnOffset -= node.MinY;
				return;
			}
			if (lastColumn == firstColumn) {
				kind = 2;
				// The array spans the whole row range, so rows without a value stay null.
				data = ReadColumn(sheet.Cells(), node.MinY + firstColumn, node.MinX + firstRow, node.MinX + lastRow, cell, lastRow - firstRow + 1);
				if (data == null) {
					return;
				}
				rowOffset = firstRow;
				columnOffset = firstColumn;
				return;
			}
			CellRunList blocks = sheet.Cells();
			int last = blocks.SearchBlockOffset(node.MinX + lastRow, 0, blocks.Count - 1);
			if (last < 0) {
				// A negative search result is mapped with -n-2 to the block just before the
				// missing row, and below with -n-1 to the block just after, so the loop visits
				// only blocks inside the span.
				last = -last - 2;
			}
			int first = blocks.SearchBlockOffset(node.MinX + firstRow, 0, last);
			if (first < 0) {
				first = -first - 1;
			}
			IRangeFormatter[][] table = null;
			int[] offsets = null;
			int startColumn = node.MinY + firstColumn;
			int endColumn = node.MinY + lastColumn;
			// Scans forward for the first block whose row yields values, then backward from the
			// end for the last. The first backward hit fixes the table length, and later hits only
			// fill slots below it.
			for (; first <= last; first++) {
				Track track = blocks.BlockAt(first);
				IRangeFormatter[] cells = ReadRow(track, startColumn, endColumn, cell);
				if (cells == null) {
					continue;
				}
				// track.channel is used as the block's absolute row.
				rowOffset = track.channel;
				if (first >= last) {
					kind = 1;
					data = cells;
					rowOffset -= node.MinX;
					columnOffset -= node.MinY;
					return;
				}
				IRangeFormatter[] firstCells = cells;
				int firstColumnOffset = columnOffset;
				for (; last > first; last--) {
					track = blocks.BlockAt(last);
					cells = ReadRow(track, startColumn, endColumn, cell);
					if (cells == null) {
						continue;
					}
					if (table == null) {
						table = new IRangeFormatter[track.channel - rowOffset + 1][];
						table[0] = firstCells;
					}
					int index = track.channel - rowOffset;
					table[index] = cells;
					if (offsets != null) {
						offsets[index] = columnOffset - node.MinY;
					} else if (columnOffset != firstColumnOffset) {
						offsets = new int[table.Length];
						offsets[index] = columnOffset - node.MinY;
						columnOffset = firstColumnOffset - node.MinY;
						for (int i = index + 1; i < table.Length; i++) {
							offsets[i] = columnOffset;
						}
					}
				}
				// After the backward scan, last equals first, so the outer loop ends after this
				// pass.
				rowOffset -= node.MinX;
				if (table == null) {
					kind = 1;
					data = firstCells;
					columnOffset = firstColumnOffset - node.MinY;
					return;
				}
				// With per-row offsets the shared columnOffset is zero; otherwise every row uses
				// the first row's relative start.
				if (offsets != null) {
					columnOffset = 0;
				} else {
					columnOffset = firstColumnOffset - node.MinY;
				}
			}
			if (table == null) {
				kind = 1;
				return;
			}
			kind = 3;
			data = new object[] { table, offsets };
		}

		/// <summary>
		/// Returns the resolved values of one block between two absolute columns, trimmed to the
		/// first and last that resolve, and sets columnOffset to the first one's column. It returns
		/// null for an empty block, when every event lies after lastColumn (result -1), or when
		/// nothing resolves. Example: if values resolve at columns 4 and 7 but not at 5 or 6, the
		/// result is a four-slot array with slots 1 and 2 null and columnOffset 4.
		/// </summary>
		private IRangeFormatter[] ReadRow(Track track, int firstColumn, int lastColumn, FormulaEvaluationCell cell) {
			int count = track.Count();
			if (count < 1) {
				return null;
			}
			int last = track.BinarySearchEvent(lastColumn, 0, count - 1);
			if (last == -1) {
				return null;
			}
			if (last < 0) {
				last = -last - 2;
			}
			int first = track.BinarySearchEvent(firstColumn, 0, last);
			if (first < 0) {
				first = -first - 1;
			}
			for (; first <= last; first++) {
				Cell current = track.GetEvent(first);
				if (current.Value == null) {
					continue;
				}
				IRangeFormatter value = FormulaHelpers.ResolveSource(current, cell);
				if (value == null) {
					continue;
				}
				columnOffset = current.Column();
				if (first >= last) {
					return new IRangeFormatter[] { value };
				}
				IRangeFormatter firstValue = value;
				IRangeFormatter[] result = null;
				for (; last > first; last--) {
					current = track.GetEvent(last);
					if (current.Value == null) {
						continue;
					}
					value = FormulaHelpers.ResolveSource(current, cell);
					if (value == null) {
						continue;
					}
					if (result == null) {
						result = new IRangeFormatter[current.Column() - columnOffset + 1];
						result[0] = firstValue;
					}
					result[current.Column() - columnOffset] = value;
				}
				if (result == null) {
					result = new IRangeFormatter[] { firstValue };
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Looks up the exact column in each block between firstRow and lastRow. Each resolved
		/// value goes at its row minus firstRow in an array of the given length, allocated on the
		/// first hit. Returns null when the span has no blocks or no value resolves.
		/// </summary>
		private IRangeFormatter[] ReadColumn(CellRunList runs, int column, int firstRow, int lastRow, FormulaEvaluationCell cell, int length) {
			int count = runs.Count;
			if (count == 0) {
				return null;
			}
			int last = runs.SearchBlockOffset(lastRow, 0, count - 1);
			if (last == -1) {
				return null;
			}
			if (last < 0) {
				last = -last - 2;
			}
			int first = runs.SearchBlockOffset(firstRow, 0, last);
			if (first < 0) {
				first = -first - 1;
			}
			if (first > last) {
				return null;
			}
			IRangeFormatter[] result = null;
			for (; first <= last; first++) {
				Track track = runs.BlockAt(first);
				int index = track.BinarySearchEvent(column, 0, track.Count() - 1);
				// Blocks with no event at this column are skipped.
				if (index <= -1) {
					continue;
				}
				Cell current = track.GetEvent(index);
				if (current.Value == null) {
					continue;
				}
				IRangeFormatter value = FormulaHelpers.ResolveSource(current, cell);
				if (value == null) {
					continue;
				}
				if (result == null) {
					result = new IRangeFormatter[length];
				}
				result[track.channel - firstRow] = value;
			}
			return result;
		}

		/// <summary>
		/// Loads the segment by asking RangeEvaluator for each position inside the node bounds on
		/// the given sheet. A single cell or a single row gives kind 1, a single column kind 2, and
		/// a larger range a kind 3 table spanning the first to the last row holding a value.
		/// </summary>
		internal void Store(SegmentNode node, int sheetIndex, FormulaEvaluationCell cell) {
			data = null;
			if (node.MinX == node.MaxX) {
				kind = 1;
				if (node.MinY != node.MaxY) {
					data = ExtractRow(node, sheetIndex, node.MinX, cell);
					return;
				}
				IRangeFormatter value = FormulaHelpers.WrapValue(RangeEvaluator.ExtractCellValue(cell.Table, (int)node.Source.ColumnIndex, sheetIndex, node.MinX, node.MinY), cell);
				if (value != null) {
					data = new IRangeFormatter[] { value };
				}
				return;
			}
			if (node.MinY == node.MaxY) {
				kind = 2;
				data = ExtractColumn(node, sheetIndex, cell);
				return;
			}
			IRangeFormatter[][] table = null;
			int[] offsets = null;
			for (int row = node.MinX; row <= node.MaxX; row++) {
				IRangeFormatter[] cells = ExtractRow(node, sheetIndex, row, cell);
				if (cells == null) {
					continue;
				}
				// Unlike Fill, rowOffset here is relative to MinX from the start.
				rowOffset = row - node.MinX;
				if (row >= node.MaxX) {
					kind = 1;
					data = cells;
					return;
				}
				int firstColumnOffset = columnOffset;
				IRangeFormatter[] firstCells = cells;
				for (int last = node.MaxX; last > row; last--) {
					cells = ExtractRow(node, sheetIndex, last, cell);
					if (cells == null) {
						continue;
					}
					if (table == null) {
						table = new IRangeFormatter[last - row + 1][];
						table[0] = firstCells;
					}
					table[last - row] = cells;
					if (offsets != null) {
						offsets[last - row] = columnOffset;
					} else if (columnOffset != firstColumnOffset) {
						offsets = new int[table.Length];
						for (int i = last - row + 1; i < table.Length; i++) {
							offsets[i] = firstColumnOffset;
						}
						offsets[last - row] = columnOffset;
					}
				}
				if (table == null) {
					kind = 1;
					data = firstCells;
					return;
				}
				// The backward scan already covered every later row, so the forward loop stops
				// here.
				break;
			}
			if (table == null) {
				kind = 1;
				return;
			}
			kind = 3;
			data = new object[] { table, offsets };
			if (offsets != null) {
				columnOffset = 0;
			}
		}

		/// <summary>
		/// Same trimming as ReadRow, but over every column of the node, with columnOffset relative
		/// to MinY rather than absolute.
		/// </summary>
		private IRangeFormatter[] ExtractRow(SegmentNode node, int sheetIndex, int row, FormulaEvaluationCell cell) {
			IRangeFormatter[] result = null;
			for (int column = node.MinY; column <= node.MaxY; column++) {
				IRangeFormatter value = FormulaHelpers.WrapValue(RangeEvaluator.ExtractCellValue(cell.Table, (int)node.Source.ColumnIndex, sheetIndex, row, column), cell);
				if (value == null) {
					continue;
				}
				columnOffset = column - node.MinY;
				if (column >= node.MaxY) {
					return new IRangeFormatter[] { value };
				}
				IRangeFormatter firstValue = value;
				for (int last = node.MaxY; last > column; last--) {
					value = FormulaHelpers.WrapValue(RangeEvaluator.ExtractCellValue(cell.Table, (int)node.Source.ColumnIndex, sheetIndex, row, last), cell);
					if (value == null) {
						continue;
					}
					if (result == null) {
						result = new IRangeFormatter[last - column + 1];
						result[0] = firstValue;
					}
					result[last - column] = value;
				}
				if (result == null) {
					result = new IRangeFormatter[] { firstValue };
				}
				return result;
			}
			return result;
		}

		/// <summary>
		/// Column counterpart of ExtractRow: it covers MinX to MaxX at column MinY and records the
		/// start in rowOffset.
		/// </summary>
		private IRangeFormatter[] ExtractColumn(SegmentNode node, int sheetIndex, FormulaEvaluationCell cell) {
			IRangeFormatter[] result = null;
			for (int row = node.MinX; row <= node.MaxX; row++) {
				IRangeFormatter value = FormulaHelpers.WrapValue(RangeEvaluator.ExtractCellValue(cell.Table, (int)node.Source.ColumnIndex, sheetIndex, row, node.MinY), cell);
				if (value == null) {
					continue;
				}
				rowOffset = row - node.MinX;
				if (row >= node.MaxX) {
					return new IRangeFormatter[] { value };
				}
				IRangeFormatter firstValue = value;
				for (int last = node.MaxX; last > row; last--) {
					value = FormulaHelpers.WrapValue(RangeEvaluator.ExtractCellValue(cell.Table, (int)node.Source.ColumnIndex, sheetIndex, last, node.MinY), cell);
					if (value == null) {
						continue;
					}
					if (result == null) {
						result = new IRangeFormatter[last - row + 1];
						result[0] = firstValue;
					}
					result[last - row] = value;
				}
				if (result == null) {
					result = new IRangeFormatter[] { firstValue };
				}
				return result;
			}
			return result;
		}
	}
}
