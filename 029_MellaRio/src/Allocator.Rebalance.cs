using System.Collections;

#region Allocator Class
internal partial class Allocator : System.Collections.IEnumerable
{
	#region Method
	/// <summary>
	/// Takes border edges from the neighbouring cells where the format has none.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <param name="row">The row.</param>
	/// <param name="column">The column.</param>
	private void Rebalance(CellFormat7 format, int row, int column)
	{
		// A format with no Annotation(), or a Top edge whose ayeb() is 0, counts as having no top
		// border and may borrow one.
		if (format.Annotation() == null || format.Annotation2().ysb(BorderEdge.Top).ayeb() == 0)
		{
			// The row above is consulted only when HasValue(row - 1) is false; the row below
			// follows the same rule with row + 1.
			if (!HasValue(row - 1))
			{
				Cell upRow = GetCellOrCreate(row - 1, column);
				if (upRow != null)
				{
					CellFormat7 north = upRow.CreateCellRange();
					if (north.Annotation() != null && north.Annotation2().ysb(BorderEdge.Bottom).ayeb() != 0)
					{
						// The style value is copied first, then aydw is passed to fqf; both come
						// from the neighbour's facing edge, so Top takes the cell above's Bottom.
						format.Annotation2().ysb(BorderEdge.Top).aydz(north.Annotation2().ysb(BorderEdge.Bottom).ayeb());
						format.Annotation2().ysb(BorderEdge.Top).aydw.fqf(north.Annotation2().ysb(BorderEdge.Bottom).aydw);
					}
				}
			}
		}

		if (format.Annotation() == null || format.Annotation2().ysb(BorderEdge.Bottom).ayeb() == 0)
		{
			if (!HasValue(row + 1))
			{
				Cell downRow = GetCellOrCreate(row + 1, column);
				if (downRow != null)
				{
					CellFormat7 south = downRow.CreateCellRange();
					if (south.Annotation() != null && south.Annotation2().ysb(BorderEdge.Top).ayeb() != 0)
					{
						format.Annotation2().ysb(BorderEdge.Bottom).aydz(south.Annotation2().ysb(BorderEdge.Top).ayeb());
						format.Annotation2().ysb(BorderEdge.Bottom).aydw.fqf(south.Annotation2().ysb(BorderEdge.Top).aydw);
					}
				}
			}
		}

		// Left and right neighbours are consulted without any HasValue check, unlike the rows
		// above and below.
		if (format.Annotation() == null || format.Annotation2().ysb(BorderEdge.Left).ayeb() == 0)
		{
			Cell leftCol = GetCellOrCreate(row, column - 1);
			if (leftCol != null)
			{
				CellFormat7 west = leftCol.CreateCellRange();
				if (west.Annotation() != null && west.Annotation2().ysb(BorderEdge.Right).ayeb() != 0)
				{
					format.Annotation2().ysb(BorderEdge.Left).aydz(west.Annotation2().ysb(BorderEdge.Right).ayeb());
					format.Annotation2().ysb(BorderEdge.Left).aydw.fqf(west.Annotation2().ysb(BorderEdge.Right).aydw);
				}
			}
		}

		if (format.Annotation() == null || format.Annotation2().ysb(BorderEdge.Right).ayeb() == 0)
		{
			Cell rightCol = GetCellOrCreate(row, column + 1);
			if (rightCol != null)
			{
				CellFormat7 east = rightCol.CreateCellRange();
				if (east.Annotation() != null && east.Annotation2().ysb(BorderEdge.Left).ayeb() != 0)
				{
					format.Annotation2().ysb(BorderEdge.Right).aydz(east.Annotation2().ysb(BorderEdge.Left).ayeb());
					format.Annotation2().ysb(BorderEdge.Right).aydw.fqf(east.Annotation2().ysb(BorderEdge.Left).aydw);
				}
			}
		}
	}

	/// <summary>
	/// Builds the format of a cell.
	/// </summary>
	/// <param name="row">The row.</param>
	/// <param name="column">The column.</param>
	/// <returns></returns>
	public CellFormat7 BuildNode(int row, int column)
	{
		int index = GetNodeHeight(row, column);
		// When no cell, row or column supplies an index, 15 is used as the default format index.
		if (index == -1)
			index = 15;
		CellFormat7 obj = new CellFormat7(Context());
		obj.AttachTo(Context(), index);

		// Borders are borrowed after AttachTo, so they are applied on top of the attached format.
		Rebalance(obj, row, column);

		return obj;
	}

	internal int GetNodeHeight(int row, int column)
	{
		Cell inner = aeca.GetOrCreateCell(row, column, true, false, false);
		return MeasureHeight(inner, row, column);
	}

	/// <summary>
	/// Order of precedence: the cell's own CompareResult, then the row's Velocity() if it has a
	/// selection, then the column entry; -1 means none found.
	/// </summary>
	internal int MeasureHeight(Cell cell, int row, int column)
	{
		if (cell != null && cell.CompareResult != -1)
			return cell.CompareResult;

		Track modelRow = aeca.FindOrInsertBlock(row, true, false);
		if (modelRow != null && modelRow.HasSelection())
			return modelRow.Velocity();

		int colBlockItemIndex = aech.BinarySearchIndex(column);
		// With no column block item, the result of FindEntryIndex(column) is returned as is.
		if (colBlockItemIndex == -1)
			return aech.FindEntryIndex(column);

		AttributeValue model = aech.ReadEntry(colBlockItemIndex);
		if (model.IsHandleValid())
		{
			return model.GetHandle();
		}
		return -1;
	}

	// called by nothing built; the sheet's pivot table list has no list of its tables' areas (roc())
#if MELLARIO_COLLECTENTRIES_UNUSED
	internal System.Collections.ArrayList CollectEntries() 
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		if (owner.Pictures != null)
		{
			System.Collections.Hashtable table = owner.Pictures.CellMap;
			if (table != null && table.Count > 0)
			{
				System.Collections.IDictionaryEnumerator e = table.GetEnumerator();
				while (e.MoveNext())
				{
					// Null values in the table are skipped; each other value is parsed into a
					// RangeBounds.
					ParsedEntry item = (ParsedEntry)e.Value;
					if (item == null)
						continue;
					RangeBounds line = EnumTextConverter2.ParseRange(item.Value);
					list.Add(line);
				}
			}
		}
		if (owner.Colors != null)
		{
			System.Collections.ArrayList colors = owner.Colors.roc();
			list.AddRange(colors);
		}

		// An empty result gives null, never an empty list, so callers must check for null.
		if (list.Count != 0)
			return list;
		return null;
	}
#endif
	#endregion
}
#endregion
