/// <summary>
/// Regroups a page layout's elements into text blocks and sets its spacing. Render merges runs of
/// content or text slots within each row into new TextBlocks, splits two-row blocks whose row gap
/// is large relative to their elements back into parts, and then wraps every other element that is
/// neither a TextBlock nor a BoxSequence in its own TextBlock. Each pass collects new elements in a
/// scratch PageLayout and merges them back through MergeFrom. The spacing methods apply either the
/// default spacing or the layout's measured average size.
/// </summary>
internal class ElementWriter
{
	internal static void ResetSpacing(PageLayout layout)
	{
		SpacingHelper.ApplySpacing(layout, Defaults2.DefaultSpacing());
	}

	internal static void ApplyMeasuredSpacing(PageLayout layout)
	{
		float single = (float)layout.AverageSize();
		SpacingHelper.ApplySpacing(layout, single);
	}

	internal static void WriteElements(PageLayout layout)
	{
		// Cursor bounds are set only when Start succeeds, but item alignment runs either way.
		if (layout.Start())
		{
			ElementCursor cursor = new ElementCursor(layout);
			layout.SetBounds(cursor.Bounds());
		}
		TextLineAligner.AlignItems(layout);
	}

	internal static void Render(PageLayout layout)
	{
		SplitRows(layout);
		layout.Start();
		SplitWideBlocks(layout);
		BuildElements(layout);
		layout.Start();
	}

	private static bool SplitWideBlocks(PageLayout layout)
	{
		PageLayout result = new PageLayout();
		foreach (IPageElement element in layout)
		{
			TextBlock block = element.Content() as TextBlock;
			bool split = false;
			if (block != null && block.RowCount() == 2)
			{
				// The row gap is tried as a wrap distance first, then as a split distance; for
				// example, a gap of 30 over an average metric of 12 gives 2.5, which is above 2.0,
				// so the block is split.
				float gap = (float)GeometryHelper2.Distance(block.GetItem(0), block.GetItem(1));
				PageElementList wrapped = layout.WrapElement(element, gap, 0f);
				split = !wrapped.IsEmpty() && gap / wrapped.AverageMetric(block) > 2.0;
				if (!split)
				{
					PageElementList parts = layout.SplitElement(element, gap, 0f);
					split = !parts.IsEmpty() && gap / parts.AverageMetric(block) > 2.0;
				}
			}
			if (split)
			{
				// The split block's children are added to result one by one, and its own element
				// is removed.
				foreach (IPageElement child in block)
				{
					((ElementGroup)result).AddElement(child.Content());
				}
				element.Remove();
			}
		}
		layout.MergeFrom(result);
		// True when the pass produced no visible elements.
		return !result.HasVisibleElements();
	}

	private static bool SplitRows(PageLayout layout)
	{
		bool changed = false;
		PageLayout result = new PageLayout();
		for (int row = 0; row < layout.RowCount(); row++)
		{
			LayoutGroup group = ((ElementGroup)layout).GetItem(row);
			PageElementList pending = new PageElementList();
			bool flush = false;
			// Index starts at 1, so a group's first item never joins a run.
			for (int index = 1; index < group.GetTotalCount(); index++)
			{
				if (group.GetItem(index) is ContentGroup || group.GetItem(index) is TextElement)
				{
					// A slot not already pending starts a new run; the previous one is merged first.
					if (!pending.Contains(layout.CreateSlot(row, index)))
					{
						if (!pending.IsEmpty())
						{
							MergePending(pending, result, layout);
						}
						pending.Clear();
						flush = false;
					}
					if (index != 1)
					{
						flush &= IsSlotUncovered(index, row, pending, layout, true);
					}
					flush &= IsSlotUncovered(index, row, pending, layout, false);
					// The group's last item always flushes any non-empty run.
					flush |= index == group.GetTotalCount() - 1;
					if (!pending.IsEmpty())
					{
						pending.AddIfAbsent(layout.CreateSlot(row, index));
					}
				}
				if (flush && !pending.IsEmpty())
				{
					MergePending(pending, result, layout);
				}
			}
		}
		layout.MergeFrom(result);
		return changed;
	}

	private static bool IsSlotUncovered(int index, int row, PageElementList pending, PageLayout layout, bool partial)
	{
		PageElementList candidates;
		if (partial)
		{
			candidates = layout.LayoutElementPartial(layout.CreateSlot(row, index), 0f, 1f);
		}
		else
		{
			candidates = layout.LayoutElementPlain(layout.CreateSlot(row, index), 0f, 1f);
		}
		// Iterating backwards keeps RemoveAt from shifting the indices still to be visited.
		for (int i = candidates.Count() - 1; i >= 0; i--)
		{
			if (candidates.ItemAt(i).Content() is TextBlock && GeometryHelper2.IsFlat(candidates.ItemAt(i).Content()))
			{
				candidates.RemoveAt(i);
			}
		}
		// True when a candidate other than a flat TextBlock lies outside the pending run.
		return !pending.ContainsAll(candidates);
	}

	private static void MergePending(PageElementList pending, PageLayout result, PageLayout layout)
	{
		PageElementList covered = layout.LayoutWithin(pending.GetBounds());
		if (covered == null)
		{
			return;
		}
		// The run's own members are removed, so only other elements inside its bounds are checked.
		covered.RemoveAllFrom(pending);
		bool hasFlatBlock = false;
		foreach (IPageElement element in covered)
		{
			if (element.Content() is TextBlock && GeometryHelper2.IsFlat(element.Content()))
			{
				hasFlatBlock = true;
				break;
			}
		}
		// A flat TextBlock inside the bounds keeps the run from merging.
		if (hasFlatBlock)
		{
			return;
		}
		TextBlock block = new TextBlock();
		foreach (IPageElement element in pending)
		{
			block.AddElement(element.Content());
			element.Remove();
		}
		((ElementGroup)result).AddElement(block);
	}

	internal static void BuildElements(PageLayout layout)
	{
		foreach (IPageElement element in layout)
		{
			// Skipping existing blocks keeps repeated calls from nesting TextBlocks.
			if (element.Content() is TextBlock || element.Content() is BoxSequence)
			{
				continue;
			}
			TextBlock block = new TextBlock();
			block.AddElement(element.Content());
			element.SetContent(block);
		}
	}

	public ElementWriter()
	{
	}
}
