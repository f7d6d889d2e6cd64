internal partial class SheetRecordWriter
{
	/// <summary>
	/// Builds one level of an outline tree under parent. Each item of the field at this level
	/// becomes a child ReceiveState that holds the pending records matching it. Filters are then
	/// applied to those children, and the method recurses into the next level for each child that
	/// is not visible and still has records.
	/// </summary>
	private void FillOutlineNodes(ReceiveState parent, RecordList2 fields, int level, bool hasColumns)
	{
		PivotField2 field = fields.GetField(level);
		EntryList5 items = field.GetItems();
		bool isPlaceholder = field.IsPlaceholder();
		// order stays null unless a sorted index array exists for this level; when it does, items
		// are visited in that order while Position keeps each item's own index.
		int[] order = null;
		if (field.IsKindPending())
		{
			// This rebuilds rowIndexes and colMap for every pending field on both axes before this
			// level's entry is picked.
			AllocateIndexArrays();
			if (field.GetLevel() == -1)
			{
				if (fields.Kind() != MellaRio.AxisTypes.Column)
				{
					if (rowIndexes != null)
					{
						order = rowIndexes[level];
					}
				}
				else if (colMap != null)
				{
					order = colMap[level];
				}
			}
		}
		for (int index = 0; index < items.Count(); index++)
		{
			// When order is [2,0,1], the first child is built from item 2 and gets Position 2.
			CellRecord4 item = (order == null) ? items.ItemAt(index) : items.ItemAt(order[index]);
			int position = (order == null) ? index : order[index];
			// Placeholder fields and calculated items get a child that shares the parent's whole
			// pending list instead of a filtered one.
			if (isPlaceholder || item.IsCalculated())
			{
				ReceiveState node = new ReceiveState();
				parent.Completed.Add(node);
				node.Request = item;
				node.Position = position;
				node.Pending = parent.Pending;
				continue;
			}
			// Without a range group, records are matched directly on the item index within the
			// parent field. An item gets no child when the field has no parent index or when
			// nothing matches.
			if (field.sxCache == null || field.sxCache.RangeGroup == null)
			{
				int itemIndex = item.ItemIndex();
				int baseIndex = field.GetParentIndex();
				if (baseIndex < 0)
				{
					continue;
				}
				System.Collections.ArrayList matches = CollectMatching(parent.Pending, baseIndex, itemIndex);
				if (matches == null || matches.Count == 0)
				{
					continue;
				}
				ReceiveState matchNode = new ReceiveState();
				parent.Completed.Add(matchNode);
				matchNode.Request = item;
				matchNode.Position = position;
				matchNode.Pending = matches;
				continue;
			}
			// With a range group, the item expands to several source values: grouped items when
			// there are any, day values otherwise. The records matching each value are appended
			// into one list.
			int baseFieldIndex = field.sxCache.RangeGroup.parentIndex;
			System.Collections.ArrayList values;
			if (field.sxCache.GroupItems != null && field.sxCache.GroupItems.Count != 0)
			{
				values = CollectGroupedItems(index, field, item);
			}
			else
			{
				values = CollectDayValues(index, field, item, baseFieldIndex);
			}
			// found is reassigned by every call, so only merged accumulates across values.
			System.Collections.ArrayList found = new System.Collections.ArrayList();
			System.Collections.ArrayList merged = new System.Collections.ArrayList();
			for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
			{
				int value = (int)values[valueIndex];
				int sourceIndex = baseFieldIndex;
				if (sourceIndex < 0)
				{
					continue;
				}
				found = CollectMatching(parent.Pending, sourceIndex, value);
				if (found == null || found.Count == 0)
				{
					continue;
				}
				merged.AddRange(found);
			}
			if (merged.Count == 0)
			{
				continue;
			}
			ReceiveState groupNode = new ReceiveState();
			parent.Completed.Add(groupNode);
			groupNode.Request = item;
			groupNode.Position = position;
			groupNode.Pending = merged;
		}
		// This applies the field's own top setting, ranking children by the value field selected
		// by its rank.
		if (field.IsOption2048Set())
		{
			int rank = field.GetRank();
			PivotField2 valueField = context.Values().GetField(rank);
			WriteSegments(valueField, parent, field.IsOption4096Set(), field.GetSize());
		}
		// Each reader whose RankIndex equals this field's index applies its filter. Top-item and
		// top-percent readers use the first Top10 style entry, and extended functions prune
		// groups.
		if (context.GetDocument() != null && context.GetDocument().Count > 0)
		{
			for (int readerIndex = 0; readerIndex < context.GetDocument().Count; readerIndex++)
			{
				CellValueReader reader = context.GetDocument()[readerIndex];
				int rankIndex = reader.RankIndex;
				int depth = reader.Depth;
				if (context.Values().Count() == 0)
				{
					continue;
				}
				PivotField2 target = context.Values().GetField(depth);
				CellRangeState state = reader.Sheet;
				if (rankIndex != field.GetIndex())
				{
					continue;
				}
				if (reader.FormatStyle == ValueKind6.TopItems || reader.FormatStyle == ValueKind6.TopPercent)
				{
					StyleEntryCollection styles = state.CellStore();
					for (int styleIndex = 0; styleIndex < styles.Count; styleIndex++)
					{
						StyleEntry2 entry = styles.GetEntry(styleIndex);
						if (entry.Kind() != ChartType2.Top10)
						{
							continue;
						}
						ItemState filter = (ItemState)entry.Value();
						bool top = filter.IsReadOnly;
						bool percent = filter.IsEnabled;
						int limit = filter.Priority;
						// A percent limit is taken of the whole entries count with integer
						// division. So 10 percent of 250 entries keeps 25, while 3 percent of 20
						// gives 0, which is raised to 1.
						if (percent)
						{
							limit = limit * entries.Count / 100;
							if (limit == 0)
							{
								limit = 1;
							}
						}
						WriteSegments(target, parent, top, limit);
						// Only the first Top10 entry of a reader is applied.
						break;
					}
				}
				else if (SpreadsheetCodec.IsExtendedFunction(reader.FormatStyle))
				{
					PruneGroups(target, parent, state);
				}
			}
		}
		// Filtering runs before recursion, so removed children are never expanded, and nothing
		// recurses past the last field.
		for (int childIndex = 0; childIndex < parent.Completed.Count; childIndex++)
		{
			ReceiveState child = (ReceiveState)parent.Completed[childIndex];
			if (child.Request.IsVisible())
			{
				continue;
			}
			if (child.Pending == null)
			{
				continue;
			}
			if (level + 1 == fields.Count())
			{
				continue;
			}
			FillOutlineNodes(child, fields, level + 1, hasColumns);
		}
		if (hasColumns)
		{
			for (int clearIndex = 0; clearIndex < parent.Completed.Count; clearIndex++)
			{
				ReceiveState current = parent;
				current.Pending = null;
			}
		}
	}
	/// <summary>
	/// Writes one cell per name field in the rows just above BaseIndex, one column right of
	/// BaseColumn. It then resets and detaches every cell in the block from BaseIndex to FirstRow
	/// and from BaseColumn to ColumnSpan.
	/// </summary>
	private void LayoutRowSegments()
	{
		int key = 14;
		Cell cell = null;
		// Revision is the name count and sets both the loop bound and the row offset, so with
		// BaseIndex 10 and 3 names the cells go to rows 6, 7 and 8.
		context.Revision = context.Names().Count();
		if (context.Revision > 0)
		{
			int rowOffset = context.BaseIndex - context.Revision - 1;
			for (int nameIndex = 0; nameIndex < context.Revision; nameIndex++)
			{
				PivotField2 field = context.Names().GetField(nameIndex);
				// Fields with this offset get no cell.
				if (field.GetOffset() == 32765)
				{
					continue;
				}
				// An unmodified field, or one where exactly one item is not counted by
				// CountMatching, shows the value of the item at its offset. Any other field gets a
				// fixed decoded text parsed into the cell.
				if (!field.GetIsModified() || field.GetItems().Count() - field.GetItems().CountMatching() == 1)
				{
					cell = allocator.GetCellOrCreate(rowOffset + nameIndex, context.BaseColumn + 1);
					cell.SetObject(field.GetItems().ItemAt(field.GetOffset()).GetValue());
				}
				else
				{
					cell = allocator.GetCellOrCreate(rowOffset + nameIndex, context.BaseColumn + 1);
					cell.ParseAndSetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key));
				}
			}
		}
		for (int row = context.BaseIndex; row <= context.FirstRow; row++)
		{
			for (int column = context.BaseColumn; column <= context.ColumnSpan; column++)
			{
				cell = allocator.GetCellOrCreate(row, column);
				if (cell != null)
				{
					cell.SetState(-1);
					cell.DetachFromSheet();
				}
			}
		}
	}
	/// <summary>
	/// Fills rowIndexes and colMap only for pending fields whose level is -1. Both arrays are sized
	/// by processedFlags.Length and created on first need, so an axis without such a field leaves
	/// its array null.
	/// </summary>
	private void AllocateIndexArrays()
	{
		PivotField2 rowField;
		PivotField2 columnField;
		for (int rowIndex = 0; rowIndex < context.Rows().Count(); rowIndex++)
		{
			rowField = context.Rows().GetField(rowIndex);
			if (!rowField.IsKindPending())
			{
				continue;
			}
			if (rowField.GetLevel() != -1)
			{
				continue;
			}
			if (rowIndexes == null)
			{
				rowIndexes = new int[processedFlags.Length][];
			}
			rowIndexes[rowIndex] = CollectIndexes(rowField);
		}
		for (int columnIndex = 0; columnIndex < context.Columns().Count(); columnIndex++)
		{
			columnField = context.Columns().GetField(columnIndex);
			if (!columnField.IsKindPending())
			{
				continue;
			}
			if (columnField.GetLevel() != -1)
			{
				continue;
			}
			if (colMap == null)
			{
				colMap = new int[processedFlags.Length][];
			}
			colMap[columnIndex] = CollectIndexes(columnField);
		}
	}
	/// <summary>
	/// Builds the row tree in secondaryState and the column tree in primaryState, each rooted on
	/// all entries. The root's pending list is dropped afterwards, leaving only its children. Row
	/// filling is told whether any column fields exist.
	/// </summary>
	private void BuildRootGroups()
	{
		if (context.Rows().Count() != 0)
		{
			secondaryState = new ReceiveState();
			secondaryState.Pending = entries;
			FillOutlineNodes(secondaryState, context.Rows(), 0, !(context.Columns().Count() == 0));
			secondaryState.Pending = null;
		}
		if (context.Columns().Count() == 0)
		{
			return;
		}
		primaryState = new ReceiveState();
		primaryState.Pending = entries;
		FillOutlineNodes(primaryState, context.Columns(), 0, false);
		primaryState.Pending = null;
	}
	/// <summary>
	/// Returns item indexes ordered by value through MixedValueComparer, or null for either of the
	/// two excluded field indexes.
	/// </summary>
	private int[] CollectIndexes(PivotField2 field)
	{
		if (field.GetIndex() == -2)
		{
			return null;
		}
		if (field.GetIndex() == 65534)
		{
			return null;
		}
		bool descending = field.IsOption1024Set();
		int[] result = new int[field.GetItems().Count()];
		// SortedList.Add throws ArgumentException on a duplicate key, so two items with equal
		// values under the comparer make this method fail.
		System.Collections.SortedList sortedList = new System.Collections.SortedList(new MixedValueComparer(descending));
		int emptyIndex = -1;
		EntryList5 items = field.GetItems();
		for (int index = 0; index < items.Count(); index++)
		{
			if (items.ItemAt(index).GetValue() != null)
			{
				sortedList.Add(items.ItemAt(index).GetValue(), index);
			}
			else if (items.ItemAt(index).Record == null)
			{
				emptyIndex = index;
			}
		}
		int count = 0;
		// The empty item goes first when ascending and last when descending. For values 5, empty,
		// 3, with a comparer that puts 3 before 5, ascending gives [1, 2, 0].
		if (!descending && emptyIndex >= 0)
		{
			result[count++] = emptyIndex;
		}
		System.Collections.IEnumerator enumerator = sortedList.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			result[count++] = (int)enumerator.Current;
		}
		if (descending && emptyIndex >= 0)
		{
			result[count++] = emptyIndex;
		}
		return result;
	}
	/// <summary>
	/// Ranks children by the value resolved for each one against field, and keeps those ValueIndex
	/// reports. The rest are removed after their pending parameter sets are flagged as modified.
	/// </summary>
	private void WriteSegments(PivotField2 field, ReceiveState parent, bool top, int limit)
	{
		ValueIndex valueIndex = new ValueIndex(top, limit);
		for (int index = 0; index < parent.Completed.Count; index++)
		{
			ReceiveState node = (ReceiveState)parent.Completed[index];
			object value = ResolveNode(node.Request, null, node.Pending, true, field, index, null);
			value = NormalizeValue(value);
			valueIndex.AddValue(value, node.Position);
		}
		System.Collections.Hashtable kept = valueIndex.ToHashtable();
		for (int index = 0; index < parent.Completed.Count; index++)
		{
			ReceiveState node = (ReceiveState)parent.Completed[index];
			// Kept entries are looked up by Position, the item's own index, not by the child's
			// place in the list.
			if (kept[node.Position] != null)
			{
				continue;
			}
			if (node.Pending != null)
			{
				for (int pendingIndex = 0; pendingIndex < node.Pending.Count; pendingIndex++)
				{
					ParameterSet2 parameters = (ParameterSet2)node.Pending[pendingIndex];
					parameters.IsModified = true;
				}
			}
			// index-- keeps the loop on the element that shifts into the removed slot.
			parent.Completed.RemoveAt(index--);
		}
	}
}
