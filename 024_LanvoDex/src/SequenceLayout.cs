/*
 * Static passes that reshape a ParagraphLayout's items. WriteDefaultValue and WriteLimit both call
 * PageLayout.RunWithScale, with the context default or the layout's width. ProcessItems rebuilds
 * the items with GroupBuilder when Update returns true, then calls SequenceFinisher either way.
 * LayoutAll runs its passes in a fixed order: GroupTextRuns, Update, SplitSpreadBlocks,
 * FlattenGroups, then Update again.
 */
#pragma warning disable 1591

using System;
using System.Linq;

class SequenceLayout
{
	internal static void WriteDefaultValue (ParagraphLayout layout)
	{
		PageLayout.RunWithScale (layout, Context.GetDefaultValue());
	}

	internal static void WriteLimit (ParagraphLayout layout)
	{
		// The width is narrowed to float before it is used as the scale.
		float width = (float)layout.Width();
		PageLayout.RunWithScale (layout, width);
	}

	internal static void ProcessItems (ParagraphLayout layout)
	{
		if (layout.Update())
		{
			GroupBuilder builder = new GroupBuilder(layout);
			layout.SetItems(builder.Build());
		}

		SequenceFinisher.Finish(layout);
	}

	internal static void LayoutAll (ParagraphLayout layout)
	{
		GroupTextRuns(layout);
		layout.Update();
		SplitSpreadBlocks(layout);
		// This pass wraps every item that is neither a LayoutBlockList nor a LayoutElement in its
		// own one-item block.
		FlattenGroups(layout);
		layout.Update();
	}

	private static bool SplitSpreadBlocks (ParagraphLayout layout)
	{
		ParagraphLayout extracted = new ParagraphLayout();
		foreach (ElementWrapper wrapper in layout)
		{
			LayoutBlockList block = wrapper.GetCurrent() as LayoutBlockList;
			bool isSpread = false;
			// Only blocks with exactly two groups are tested for spread.
			if (block != null && block.GroupCount() == 2)
			{
				float distance = (float)GeometryHelper3.GetDistance(block.GetGroup(0), block.GetGroup(1));
				ElementList3 unwrapped = layout.GetUnwrappedLines(wrapper, distance, 0f);
				isSpread = !unwrapped.IsEmpty() && distance / unwrapped.DistanceTo(block) > 2d;
				if (!isSpread)
				{
					ElementList3 wrapped = layout.GetWrappedLines(wrapper, distance, 0f);
					isSpread = !wrapped.IsEmpty() && distance / wrapped.DistanceTo(block) > 2d;
				}
			}

			if (isSpread)
			{
				foreach (ElementWrapper item in block)
				{
					// The items of a spread block are copied out, and the block's wrapper is then
					// blanked.
					extracted.Add(item.GetCurrent());
				}
				wrapper.AddBlankItem();
			}
		}

		// The layout's items are replaced by the extracted items alone. The method returns true if
		// anything was extracted.
		layout.SetItems(extracted);
		return !extracted.HasNoContent();
	}

	private static bool GroupTextRuns (ParagraphLayout layout)
	{
		ParagraphLayout groups = new ParagraphLayout();
		for (int groupIndex = 0; groupIndex < layout.GroupCount(); ++groupIndex)
		{
			ShapeGroup group = layout.GetGroup(groupIndex);
			ElementList3 run = new ElementList3();
			bool closeRun = false;

			// Leaf 0 is never examined, because the loop starts at index 1.
			for (int index = 1; index < group.LeafCount(); ++index)
			{
				if (group.GetItem(index) is TextRunEnumerator || group.GetItem(index) is StyledTextGroup)
				{
					if (!run.TryAppend(layout.CreateElementAt(groupIndex, index)))
					{
						// A run that a new leaf does not extend is collected before it is cleared.
						if (!run.IsEmpty())
						{
							CollectGroup(run, groups, layout);
						}
						run.Clear();
						closeRun = false;
					}

					if (index != 1)
					{
						closeRun &= IsRunBoundary(index, groupIndex, run, layout, true);
					}
					closeRun &= IsRunBoundary(index, groupIndex, run, layout, false);
					// At the group's last leaf the run is marked closed, whatever the boundary
					// checks returned.
					closeRun |= index == group.LeafCount() - 1;

					if (!run.IsEmpty())
					{
						run.Append(layout.CreateElementAt(groupIndex, index));
					}
				}

				if (closeRun && !run.IsEmpty())
				{
					CollectGroup(run, groups, layout);
				}
			}
		}

		layout.SetItems(groups);
		// The result is always false.
		return false;
	}

	private static bool IsRunBoundary (int index, int groupIndex, ElementList3 run, ParagraphLayout layout, bool flowing)
	{
		ElementList3 neighbours;
		if (flowing)
		{
			neighbours = layout.LayoutFlowing(layout.CreateElementAt(groupIndex, index), 0f, 1f);
		}
		else
		{
			neighbours = layout.LayoutFixedFlow(layout.CreateElementAt(groupIndex, index), 0f, 1f);
		}

		// The loop walks backwards so that RemoveAt does not shift items that have not been
		// checked yet. Standalone blocks are dropped from the neighbours, so they never count as
		// an overlap.
		for (int i = neighbours.GetCount() - 1; i >= 0; i--)
		{
			if (neighbours.ItemAt(i).GetCurrent() is LayoutBlockList && GeometryHelper3.IsStandalone(neighbours.ItemAt(i).GetCurrent()))
			{
				neighbours.RemoveAt(i);
			}
		}

		return !run.Overlaps(neighbours);
	}

	private static void CollectGroup (ElementList3 run, ParagraphLayout groups, ParagraphLayout layout)
	{
		ElementList3 overlapping = layout.LayoutWithin(run.Bounds());
		// A null from LayoutWithin leaves the run uncollected.
		if (overlapping == null)
		{
			return;
		}

		// The run's own elements are removed first, so that only other elements can block the
		// grouping.
		overlapping.RemoveAll(run);
		bool hasStandalone = false;
		foreach (ElementWrapper wrapper in overlapping)
		{
			if (wrapper.GetCurrent() is LayoutBlockList && GeometryHelper3.IsStandalone(wrapper.GetCurrent()))
			{
				hasStandalone = true;
				break;
			}
		}

		if (hasStandalone)
		{
			return;
		}

		// The run's items move into a new block, and each source wrapper is blanked.
		LayoutBlockList block = new LayoutBlockList();
		foreach (ElementWrapper wrapper in run)
		{
			block.Add(wrapper.GetCurrent());
			wrapper.AddBlankItem();
		}

		groups.Add(block);
	}

	internal static void FlattenGroups(ParagraphLayout layout)
	{
		foreach (ElementWrapper wrapper in layout)
		{
			if (wrapper.GetCurrent() is LayoutBlockList)
			{
				continue;
			}

			if (wrapper.GetCurrent() is LayoutElement)
			{
				continue;
			}

			LayoutBlockList block = new LayoutBlockList();
			block.Add(wrapper.GetCurrent());
			wrapper.SetCurrent(block);
		}
	}

	public SequenceLayout ()
	{
	}
}
