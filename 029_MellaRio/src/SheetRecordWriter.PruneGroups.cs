/*
 * Computes summary values for groups of completed entries and uses them to filter or reorder those
 * entries. PruneGroups and ExpandGroup both evaluate every entry in state.Completed through
 * ResolveNode and NormalizeValue. PruneGroups then drops entries, and ExpandGroup reorders the
 * list by the collector's ordering. ResolveNode either evaluates a stored formula loaded through
 * LoadFromBytes, or computes a statistic, which is the same path ResolveBinding takes for a bound
 * cell. BuildIndexPaths pairs each in-range name field with its selected item.
 */
using System;
using System.Collections;

internal partial class SheetRecordWriter
{
	static SheetRecordWriter()
	{
		DefaultStyleIndex = 50;
	}

	private void PruneGroups(PivotField2 field, ReceiveState state, CellRangeState cellState)
	{
		ReceiveState item;
		object value;
		// Maps the Position of each kept entry to its normalized value; Hashtable.Add throws if
		// two kept entries share a Position.
		Hashtable positions = new Hashtable();
		int index = 0;
		while (index < state.Completed.Count)
		{
			item = (ReceiveState)state.Completed[index];
			value = ResolveNode(item.Request, null, item.Pending, true, field, index, null);
			value = NormalizeValue(value);
			// An entry is kept only when its value is non-null and not already held by cellState.
			if (value != null && !cellState.ContainsCell(value))
			{
				positions.Add(item.Position, value);
			}
			index++;
		}
		index = 0;
		while (index < state.Completed.Count)
		{
			item = (ReceiveState)state.Completed[index];
			// Before a dropped entry is removed, each of its pending ParameterSet2 objects is
			// marked as modified.
			if (!positions.ContainsKey(item.Position))
			{
				if (item.Pending != null)
				{
					for (int pendingIndex = 0; pendingIndex < item.Pending.Count; pendingIndex++)
					{
						ParameterSet2 parameters = (ParameterSet2)item.Pending[pendingIndex];
						parameters.IsModified = true;
					}
				}
				// Decrementing here cancels the index++ below, so the element that shifts into
				// this slot is checked next.
				state.Completed.RemoveAt(index--);
			}
			index++;
		}
	}

	private int[][] BuildIndexPaths(int count)
	{
		// A negative count means the size is found by counting the name fields whose offset lies
		// in range.
		if (count < 0)
		{
			count = 0;
			int fieldIndex = 0;
			while (context.Names().Count() > fieldIndex)
			{
				PivotField2 field = context.Names().anyq(fieldIndex);
				if (field.GetOffset() >= 0 && field.GetOffset() < field.GetItems().oqv())
				{
					count++;
				}
				fieldIndex++;
			}
		}
		// When there are no paths, the result is null rather than an empty array.
		if (count == 0)
		{
			return null;
		}
		int[][] paths = new int[count][];
		int pathIndex = 0;
		int index = 0;
		while (context.Names().Count() > index)
		{
			PivotField2 field = context.Names().anyq(index);
			// This test matches the counting pass, which leaves out an offset equal to oqv().
			if (field.GetOffset() >= 0 && field.GetOffset() < field.GetItems().oqv())
			{
				CellRecord4 item = field.GetItems().oqu(field.GetOffset());
				// Each path holds the field's parent index, then the selected item's ItemIndex.
				paths[pathIndex] = new int[2];
				paths[pathIndex][0] = field.parent.GetIndex();
				paths[pathIndex][1] = item.ItemIndex();
				pathIndex++;
			}
			index++;
		}
		return paths;
	}

	internal object ResolveEmpty(System.Collections.ArrayList items, bool flag, BiffRecord2 first, BiffRecord2 second)
	{
		return null;
	}

	internal object ResolveBinding(int index)
	{
		// Each missing link in the lookup chain (current field, binding entry, sheet record,
		// bindings or cellObjects) ends the lookup with null.
		if (context.Data.CurrentField == null)
		{
			return null;
		}
		if (index >= context.Data.CurrentField.anti.Count)
		{
			return null;
		}
		CellReference3 reference = (CellReference3)context.Data.CurrentField.anti[index];
		if (reference.Index >= context.Data.ajng.Count)
		{
			return null;
		}
		SheetRecord record = (SheetRecord)context.Data.ajng[reference.Index];
		if (bindings == null)
		{
			return null;
		}
		if (cellObjects == null)
		{
			return null;
		}
		BiffRecord2 current = (BiffRecord2)bindings[CurrentIndex];
		BiffRecord2 target = (BiffRecord2)cellObjects[record.antl];
		System.Collections.ArrayList items;
		// For a column cell, items are filtered against the current binding and the column fields;
		// otherwise against the target cell object and the row fields.
		if (context.Cells().anyq(reference.Index).kind == MellaRio.AxisTypes.Column)
		{
			items = FilterItems(current.Entries, current, mode == MellaRio.AxisTypes.Column, context.Columns());
		}
		else
		{
			items = FilterItems(current.Entries, target, mode == MellaRio.AxisTypes.Row, context.Rows());
		}
		int count;
		bool flag;
		PivotField2 field = context.Cells().anyq(record.CountOtherParents());
		System.Collections.ArrayList values = ValueChecks.ReadRowValues(items, false, field, processedFlags, field.GetStyle(), context.Data, 0, null, out count, out flag);
		return Statistics.ComputeStatistic(field.GetStyle(), count, values, flag);
	}

	internal object LoadFromBytes(byte[] data)
	{
		DocumentNode node = null;

		// Null data, or a parse result that is not a DocumentNode, yields null.
		if (data != null)
		{
			node = allocator.Context().rhn().kkk((Cell)null, data, 0) as DocumentNode;
		}

		if (node != null)
		{
			StorageProxy2 proxy = new StorageProxy2(allocator.Context().rgl());
			return proxy.ReadEntry(node, null);
		}
		else
			return null;
	}

	internal object ResolveNode(CellRecord4 node, CellRecord4 parent, System.Collections.ArrayList values, bool includeAll, PivotField2 field, int position, BiffRecord2 record)
	{
		// With an sx definition and at least one value, the calculated field's formula is evaluated in place of a
		// statistic, with this writer as the formula source around it.
		if (field.HasSxDefinition() && values != null && values.Count != 0)
		{
			IsRebuilding = true;
			allocator.Context().SetFormulaSource(this);
			object paths = LoadFromBytes(field.parent.sxCache.anth);
			allocator.Context().SetFormulaSource(null);
			return paths;
		}
		int count;
		bool flag;
		// Without a formula, the values pass through ReadRowValues, and the field's style selects
		// the statistic computed from the count, rows and flag.
		System.Collections.ArrayList rows = ValueChecks.ReadRowValues(values, includeAll, field, processedFlags, field.GetStyle(), context.Data, position, record, out count, out flag);
		return Statistics.ComputeStatistic(field.GetStyle(), count, rows, flag);
	}

	internal object CreatePlaceholder(int index)
	{
		return null;
	}

	private void ExpandGroup(ReceiveState state, RecordList2 fields, int fieldIndex)
	{
		PivotField2 field = fields.anyq(fieldIndex);
		int rank = field.GetRank();
		// A rank outside the range of value fields leaves the order unchanged.
		if (rank >= context.Values().Count())
		{
			return;
		}
		if (rank < 0)
		{
			return;
		}
		PivotField2 valueField = context.Values().anyq(rank);
		// The collector receives each entry's normalized value together with its index, and
		// returns those indices in its own order.
		ValueCollector collector = new ValueCollector(true, field.IsOption1024Set());
		for (int index = 0; index < state.Completed.Count; index++)
		{
			ReceiveState item = (ReceiveState)state.Completed[index];
			object value = ResolveNode(item.Request, null, item.Pending, true, valueField, index, null);
			value = NormalizeValue(value);
			collector.Add(value, index);
		}
		int[] order = collector.ToArray();
		System.Collections.ArrayList sorted = 
			new System.Collections.ArrayList();
		// Completed is replaced by a new list built in that index order.
		for (int orderIndex = 0; orderIndex < order.Length; orderIndex++)
		{
			sorted.Add(state.Completed[order[orderIndex]]);

		}
		state.Completed = sorted;
	}

	private bool HasAlternatives(RecordList2 fields)
	{
		// True only with two or more fields whose last one is not collapsed, not hidden, and not
		// the current anchor when several value fields exist.
		if (fields.Count() > 1)
		{
			PivotField2 last = fields.anyq(fields.Count() - 1);
			if (context.Values().Count() > 1 
				&& last == context.CurrentAnchor())
			{
				return false;
			}
			if (last.HasFlag(Flag.Collapsed))
			{
				return false;
			}
			if (last.HasFlag(Flag.Hidden))
			{
				return false;
			}
			return true;
		}
		return false;
	}
}
