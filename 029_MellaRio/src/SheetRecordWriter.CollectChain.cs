/*
 * Chooses which column or row view indexes survive a chain of group filters, and sorts group nodes
 * into per-axis lists ordered by level. CollectChain picks a level from the last one or two
 * groups, BuildIndexList seeds candidates by Kind for that level, and AppendChildren prunes them
 * group by group; at level 3 a final pass may narrow the result further. ExpandTree sends each
 * group to InsertNode, which keeps every list in ascending level order. All methods read the
 * shared context, columnViews, cellViews and recordIndex.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter
{
	/// <summary>
	/// Groups must be non-empty, since the last element is read at once. The list may be shortened
	/// in place when a trailing group is turned into a parent filter. The resulting level is 0, 1
	/// or 3.
	/// </summary>
	private ArrayList CollectChain(ArrayList groups, MellaRio.AxisTypes axis, bool skipTotals)
	{
		byte level = 0;
		CellFormat6 last = (CellFormat6)groups[groups.Count - 1];
		bool hasParent = false;
		int parentIndex = 0;

		// If the last group reports BuildFlags above 1, its Bold setting picks level 3 over level
		// 1.
		if (last.BuildFlags() > 1)
		{
			if (last.Bold)
			{
				level = 3;
			}
			else
			{
				level = 1;
			}
		}
		else if ((short)last.Span() == -2 && groups.Count >= 2 && ((CellFormat6)groups[groups.Count - 2]).BuildFlags() > 1)
		{
			// A trailing group whose Span is -2 defers to the group before it when that group has
			// BuildFlags above 1.
			CellFormat6 previous = (CellFormat6)groups[groups.Count - 2];
			if (previous.Bold)
			{
				level = 3;
			}
			else
			{
				level = 1;
				if (last.Items.Count > 0)
				{
					// The trailing group is dropped and its first item is kept as parentIndex, so
					// AppendChildren only keeps views whose GroupLevel equals it.
					hasParent = true;
					parentIndex = (int)last.Items[0];
					groups.RemoveAt(groups.Count - 1);
				}
			}
		}
		else if (axis == MellaRio.AxisTypes.Column && groups.Count < context.Columns().GetCount())
		{
			// Column axis only, with fewer groups than columns. For example, with 3 columns a
			// field at level 1 (below 2) that has totals yields level 3.
			int field = (short)last.Span();
			int fieldLevel;
			if (field != -2)
			{
				fieldLevel = context.Cells().GetItem(field).GetLevel();
			}
			else
			{
				fieldLevel = recordIndex;
			}
			if (field >= 0 && fieldLevel < context.Columns().GetCount() - 1 && context.Cells().GetItem(field).HasTotals())
			{
				level = 3;
			}
		}

		ArrayList indexes = BuildIndexList(axis, level);
		if (indexes.Count == 0)
		{
			// With no candidates the group loop is skipped.
			return indexes;
		}

		for (int i = 0; i < groups.Count; i++)
		{
			// Only the last group is flagged, because at level 3 it alone must match the view's
			// level exactly.
			AppendChildren((CellFormat6)groups[i], indexes, axis, i == groups.Count - 1, level, hasParent, parentIndex);
		}

		if (level != 3)
		{
			return indexes;
		}

		short span = (short)((CellFormat6)groups[groups.Count - 1]).Span();
		// The narrowing pass needs a real field that has totals and is not collapsed.
		if (span == -2 || !context.Cells().GetItem(span).HasTotals() || context.Cells().GetItem(span).HasFlag(Flag.Collapsed))
		{
			return indexes;
		}

		ArrayList filtered = new ArrayList();
		for (int i = 0; i < indexes.Count; i++)
		{
			BiffRecord2 view = (BiffRecord2)columnViews[(int)indexes[i]];
			// skipTotals keeps only non-None, non-total kinds; otherwise only None kinds are kept.
			if (skipTotals)
			{
				if (view.Kind != NumberFormatKind.None && view.Kind != NumberFormatKind.Subtotal && view.Kind != NumberFormatKind.GrandTotal)
				{
					filtered.Add(indexes[i]);
				}
			}
			else if (view.Kind == NumberFormatKind.None)
			{
				filtered.Add(indexes[i]);
			}
		}

		// If the filter would empty the list, the unfiltered indexes are returned instead.
		if (filtered.Count > 0)
		{
			indexes = filtered;
		}
		return indexes;
	}

	private void AppendChildren(CellFormat6 group, ArrayList indexes, MellaRio.AxisTypes axis, bool isLast, byte level, bool hasParent, int parentIndex)
	{
		// Removals are gathered first and applied after the loops, so the loop positions stay
		// valid while iterating.
		ArrayList removed = new ArrayList();

		if (group.Items.Count > 0)
		{
			for (int i = 0; i < indexes.Count; i++)
			{
				bool remove = true;
				BiffRecord2 view;
				if (axis != MellaRio.AxisTypes.Column)
				{
					view = (BiffRecord2)cellViews[(int)indexes[i]];
				}
				else
				{
					view = (BiffRecord2)columnViews[(int)indexes[i]];
				}

				short field = (short)group.Span();
				// For Span -2 or 254 the level comes from recordIndex and the compared value from
				// GroupLevel, not from Payload.
				bool useGroupLevel = field == -2 || field == 254;
				int fieldLevel;
				if (useGroupLevel)
				{
					fieldLevel = recordIndex;
				}
				else
				{
					fieldLevel = context.Cells().GetItem(field).GetLevel();
				}

				bool parentMatches = !hasParent || view.GroupLevel() == parentIndex;
				bool levelMatches = !(isLast && level == 3) || fieldLevel == view.Column - 1;
				// The level must not exceed Column - 1. For example, with Column 3, levels 0 to 2
				// are tested, and a level-3 last group needs exactly 2.
				if (parentMatches && levelMatches && fieldLevel <= view.Column - 1)
				{
					for (int j = 0; j < group.Items.Count; j++)
					{
						int value;
						if (useGroupLevel)
						{
							value = view.GroupLevel();
						}
						else
						{
							value = view.Payload[fieldLevel];
						}
						if (value == (int)group.Items[j])
						{
							remove = false;
							break;
						}
					}
				}

				if (remove)
				{
					removed.Add(indexes[i]);
				}
			}
		}

		// Italic groups also drop views that are not active; an index removed twice only matches
		// on the first Remove.
		if (group.Italic)
		{
			for (int i = 0; i < indexes.Count; i++)
			{
				int index = (int)indexes[i];
				BiffRecord2 view;
				if (axis != MellaRio.AxisTypes.Column)
				{
					view = (BiffRecord2)cellViews[index];
				}
				else
				{
					view = (BiffRecord2)columnViews[index];
				}
				if (!view.IsActive())
				{
					removed.Add(index);
				}
			}
		}

		for (int i = 0; i < removed.Count; i++)
		{
			indexes.Remove(removed[i]);
		}
	}

	private ArrayList BuildIndexList(MellaRio.AxisTypes axis, byte level)
	{
		// Level 0 keeps None kinds, and level 1 keeps non-None, non-total kinds. On the column
		// axis, level 3 excludes only Subtotal. Any other case keeps all views, and any other axis
		// gets an empty list.
		ArrayList result = new ArrayList();

		if (axis == MellaRio.AxisTypes.Column)
		{
			for (int i = 0; i < columnViews.Count; i++)
			{
				BiffRecord2 view = (BiffRecord2)columnViews[i];
				bool add;
				if (level == 1)
				{
					add = view.Kind != NumberFormatKind.None && view.Kind != NumberFormatKind.Subtotal && view.Kind != NumberFormatKind.GrandTotal;
				}
				else if (level == 0)
				{
					add = view.Kind == NumberFormatKind.None;
				}
				else if (level == 3)
				{
					add = view.Kind != NumberFormatKind.Subtotal;
				}
				else
				{
					add = true;
				}
				if (add)
				{
					result.Add(i);
				}
			}
		}
		else if (axis == MellaRio.AxisTypes.Row)
		{
			for (int i = 0; i < cellViews.Count; i++)
			{
				BiffRecord2 view = (BiffRecord2)cellViews[i];
				bool add;
				if (level == 1)
				{
					add = view.Kind != NumberFormatKind.None && view.Kind != NumberFormatKind.Subtotal && view.Kind != NumberFormatKind.GrandTotal;
				}
				else if (level == 0)
				{
					add = view.Kind == NumberFormatKind.None;
				}
				else
				{
					add = true;
				}
				if (add)
				{
					result.Add(i);
				}
			}
		}

		return result;
	}

	private void ExpandTree(ArrayList groups, ArrayList columnGroups, ArrayList rowGroups, ArrayList dataGroups)
	{
		for (int i = 0; i < groups.Count; i++)
		{
			CellFormat6 group = (CellFormat6)groups[i];
			short field = (short)group.Span();

			// Fields -2 and 254 go to the list for the current mode at level recordIndex; in any
			// other mode the group is skipped.
			if (field == -2 || field == 254)
			{
				if (mode == MellaRio.AxisTypes.Column)
				{
					InsertNode(recordIndex, group, columnGroups);
				}
				else if (mode == MellaRio.AxisTypes.Row)
				{
					InsertNode(recordIndex, group, rowGroups);
				}
				continue;
			}

			MellaRio.AxisTypes fieldAxis = context.Cells().GetItem(field).kind;
			if (fieldAxis == MellaRio.AxisTypes.Column)
			{
				InsertNode(context.Cells().GetItem(field).GetLevel(), group, columnGroups);
			}
			else if (fieldAxis == MellaRio.AxisTypes.Row)
			{
				InsertNode(context.Cells().GetItem(field).GetLevel(), group, rowGroups);
			}
			else if (fieldAxis == MellaRio.AxisTypes.Data)
			{
				InsertNode(context.Cells().GetItem(field).GetLevel(), group, dataGroups);
			}
		}
	}

	/// <summary>
	/// The node goes before the first entry with a higher level, so equal levels keep their arrival
	/// order. For example, with levels [0,2,2], inserting level 2 appends it at the end, while
	/// level 1 lands at index 1.
	/// </summary>
	private void InsertNode(int level, CellFormat6 node, ArrayList nodes)
	{
		bool inserted = false;
		for (int i = 0; i < nodes.Count; i++)
		{
			CellFormat6 current = (CellFormat6)nodes[i];
			int currentLevel;
			short field = (short)current.Span();
			if (field == -2 || field == 254)
			{
				currentLevel = recordIndex;
			}
			else
			{
				currentLevel = context.Cells().GetItem(field).GetLevel();
			}

			if (level < currentLevel)
			{
				nodes.Insert(i, node);
				inserted = true;
				break;
			}
		}

		if (!inserted)
		{
			nodes.Add(node);
		}
	}

	private object NullToDefault(object value)
	{
		// Non-null values are returned unchanged; only null takes the fallback call.
		if (value != null)
		{
			return value;
		}
		return RecordTableEnumerator.b(string.Empty, 19);
	}
}
