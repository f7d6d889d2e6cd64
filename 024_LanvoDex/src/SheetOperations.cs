/*
 * Restructures the cells of an ElementBuffer. ProcessSheet gathers runs of font-run and styled
 * cells in each row into sequences, splits two-item sequences whose vertical gap is large, then
 * wraps leftover loose items, normalizing between steps. Each pass collects its results in a side
 * buffer and folds them in with MergeFrom. VisitNodes and the two write methods pass the buffer on
 * to alignment, emission or scaled layout.
 */
using System;

internal class SheetOperations
{
	internal static void WriteDefaultCell(ElementBuffer buffer)
	{
		LayoutPass.LayoutAtScale(buffer, Defaults2.Scale());
	}

	internal static void WriteMeasuredCell(ElementBuffer buffer)
	{
		// The buffer's own weight replaces the default scale.
		float y = (float)buffer.Weight();
		LayoutPass.LayoutAtScale(buffer, y);
	}

	internal static void VisitNodes(ElementBuffer buffer)
	{
		// Alignment runs only when Normalize returns true, but emission always happens.
		if (buffer.Normalize())
		{
			ElementAligner aligner = new ElementAligner(buffer);
			buffer.MergeFrom(aligner.Align());
		}
		Emitter.Emit(buffer);
	}

	internal static void ProcessSheet(ElementBuffer buffer)
	{
		CollectRowGroups(buffer);
		buffer.Normalize();
		MergeSeparatedPairs(buffer);
		// GroupNodes runs after both merge passes, so any loose item they leave ends up wrapped in
		// a sequence.
		GroupNodes(buffer);
		buffer.Normalize();
	}

	private static bool MergeSeparatedPairs(ElementBuffer buffer)
	{
		ElementBuffer merged = new ElementBuffer();
		foreach (CellCursor item in buffer)
		{
			ElementSequence sequence = item.Current as ElementSequence;
			bool flag = false;
			if (sequence != null && sequence.Count() == 2)
			{
				float gap = (float)BoxRelations.VerticalGapRatio(sequence.ItemAt(0), sequence.ItemAt(1));
				ElementGroup2 rowGroup = buffer.BuildRow(item, gap, 0f);
				// A split needs the gap to exceed twice the distance to the nearby row group. For
				// example, gap 6 and distance 2 give 3 > 2. The column check runs only when the
				// row check fails.
				flag = !rowGroup.IsEmpty() && gap / rowGroup.DistanceTo(sequence) > 2.0;
				if (!flag)
				{
					ElementGroup2 columnGroup = buffer.BuildColumn(item, gap, 0f);
					flag = !columnGroup.IsEmpty() && gap / columnGroup.DistanceTo(sequence) > 2.0;
				}
			}
			if (flag)
			{
				// Both members become separate items in merged, and the pair's slot gets a default
				// item.
				foreach (CellCursor part in sequence)
				{
					merged.Add(part.Current);
				}
				item.AddDefaultItem();
			}
		}
		buffer.MergeFrom(merged);
		return !merged.AllSlotsEmpty();
	}

	private static bool CollectRowGroups(ElementBuffer buffer)
	{
		bool flag = false;
		ElementBuffer collected = new ElementBuffer();
		for (int i = 0; i < buffer.Count(); i++)
		{
			ElementCollection row = buffer.ItemAt(i);
			ElementGroup2 group = new ElementGroup2();
			bool flag2 = false;
			// Column 0 is skipped, and only font-run or styled cells feed the group.
			for (int num = 1; num < row.TotalCount(); num++)
			{
				if (row[num] is FontRunEnumerator || row[num] is StyledGroup)
				{
					if (!group.Accepts(buffer.CreateEntry(i, num)))
					{
						// A group that a new piece does not extend is merged before it is cleared.
						if (!group.IsEmpty())
						{
							MergeGroup(group, collected, buffer);
						}
						group.Clear();
						flag2 = false;
					}
					if (num != 1)
					{
						// On bool, &= does not short-circuit, so TryExtend and its merge into
						// group still run when flag2 is already false. Column 1 gets no trimmed
						// extension.
						flag2 &= TryExtend(num, i, group, buffer, true);
					}
					flag2 &= TryExtend(num, i, group, buffer, false);
					// flag2 can turn true only here, so the flush below fires only on the row's
					// last cell.
					flag2 |= num == row.TotalCount() - 1;
					if (!group.IsEmpty())
					{
						group.AddCell(buffer.CreateEntry(i, num));
					}
				}
				if (flag2 && !group.IsEmpty())
				{
					MergeGroup(group, collected, buffer);
				}
			}
		}
		buffer.MergeFrom(collected);
		return flag;
	}

	private static bool TryExtend(int column, int rowIndex, ElementGroup2 group, ElementBuffer buffer, bool trimmed)
	{
		ElementGroup2 candidate;
		if (trimmed)
		{
			candidate = buffer.BuildTrimmedCell(buffer.CreateEntry(rowIndex, column), 0f, 1f);
		}
		else
		{
			candidate = buffer.BuildBorderedCell(buffer.CreateEntry(rowIndex, column), 0f, 1f);
		}
		// Walking backwards keeps RemoveAt from shifting cells that have not been checked yet.
		for (int num = candidate.CellCount() - 1; num >= 0; num--)
		{
			if (candidate.CellAt(num).Current is ElementSequence && BoxRelations.IsTallAspect(candidate.CellAt(num).Current))
			{
				candidate.RemoveAt(num);
			}
		}
		// Returns true when the candidate could not be merged into group.
		return !group.TryMerge(candidate);
	}

	private static void MergeGroup(ElementGroup2 group, ElementBuffer collected, ElementBuffer buffer)
	{
		ElementGroup2 target = buffer.LayoutInRect(group.GetBounds());
		if (target == null)
		{
			return;
		}
		target.Absorb(group);
		bool flag = false;
		foreach (CellCursor item in target)
		{
			if (item.Current is ElementSequence && BoxRelations.IsTallAspect(item.Current))
			{
				flag = true;
				break;
			}
		}
		// The group is collected only when the combined target holds no tall-aspect sequence.
		if (!flag)
		{
			ElementSequence sequence = new ElementSequence();
			foreach (CellCursor part in group)
			{
				sequence.Add(part.Current);
				part.AddDefaultItem();
			}
			collected.Add(sequence);
		}
	}

	internal static void GroupNodes(ElementBuffer buffer)
	{
		foreach (CellCursor item in buffer)
		{
			// Sequences and layouts stay as they are, and any other item becomes a one-element
			// sequence.
			if (item.Current is ElementSequence || item.Current is ElementLayout)
			{
				continue;
			}
			ElementSequence sequence = new ElementSequence();
			sequence.Add(item.Current);
			item.Current = sequence;
		}
	}
}
