/*
 * Merges the page's layout elements into larger groups by running merge passes until none reports
 * a change. Each pass joins text runs that overlap and are evenly spaced vertically, folds items
 * in the same column into an existing list, and merges lists that overlap in both axes. Elements
 * whose location changes are detached from their item and gathered into a separate PageLayout,
 * which is handed back to the page through CopyFrom. Reflow runs after each run-merging pass,
 * before the next pass reads the page.
 */
using System;
using System.Collections;
using System.Drawing;

#pragma warning disable 1591

internal class TextLayoutArranger
{
	#region Fields

	/// <summary>
	/// Tolerance for gaps counting as similar: the relative difference to the group's first gap
	/// must be below this.
	/// </summary>
	internal static readonly float MinRatio = 0.34f;
	/// <summary>
	/// Scale passed to LayoutStacked when searching for overlapping run candidates.
	/// </summary>
	internal static readonly float DefaultScale = 1.0f;
	/// <summary>
	/// A group is closed once its row count reaches this value.
	/// </summary>
	internal static readonly int MaxIndex = 3;

	#endregion

	#region Methods

	/// <summary>
	/// The loop ends only when a full round of all four passes reports no merge, so each merge gets
	/// a chance to enable further ones. The run pass is done twice per round, with 1.0 and then 2.0
	/// passed as the height limit to LayoutStacked.
	/// </summary>
	internal static void Arrange(PageLayout pageDescription)
	{
		bool r = false;
		do
		{
			r = false;
			r |= MergeOverlappingRuns(pageDescription, 1.0f);
			pageDescription.Reflow();

			r |= MergeColumnElements(pageDescription);

			r |= MergeOverlappingLists(pageDescription);

			r |= MergeOverlappingRuns(pageDescription, 2.0f);
			pageDescription.Reflow();
		}
		while (r);
	}

	/// <summary>
	/// Returns true if any group of overlapping runs was merged; extracted elements are handed back
	/// to the page only after the loop over it ends.
	/// </summary>
	private static bool MergeOverlappingRuns(PageLayout pageDescription, float lineMaxHeight)
	{
		bool rv = false;
		PageElementList frameStack = new PageElementList();
		PageLayout lineDescription = new PageLayout();

		foreach (LayoutItem visualElement in pageDescription)
		{
			frameStack.Clear();
			CollectOverlapping(frameStack, visualElement, pageDescription, lineMaxHeight);
			if (frameStack.IsEmpty())
			{
				continue;
			}

			// Locations are recorded before the root is inserted at the front, so they are taken
			// from the overlapping runs only.
			ArrayList baselines = CollectLocations(frameStack);
			frameStack.InsertFirst(visualElement);
			bool hasTextUnderline = GroupEvenlySpaced(frameStack);

			if (hasTextUnderline)
			{
				ExtractMovedElements(lineDescription, baselines, frameStack);
			}
			rv |= hasTextUnderline;
		}

		if (!lineDescription.IsEmpty())
		{
			pageDescription.CopyFrom(lineDescription);
		}

		return rv;
	}

	/// <summary>
	/// Walks only as many positions as locations were recorded, skipping anchors; an item whose
	/// location differs from the one recorded at its position is added to the layout and detached.
	/// </summary>
	private static void ExtractMovedElements(PageLayout pageDescription, ArrayList baselines, PageElementList frameStack)
	{
		for (int bc = 0; bc < baselines.Count; bc++)
		{
			LayoutItem item = frameStack.GetAt(bc);
			if (item.Element() is LayoutAnchor)
			{
				continue;
			}

			if (item.Element().Location() != (PointF)baselines[bc])
			{
				((ElementGroup2)pageDescription).AddElement(item.Element());
				item.Detach();
			}
		}
	}

	private static ArrayList CollectLocations(PageElementList frameStack)
	{
		ArrayList baselines = new ArrayList(frameStack.Count());
		for (int i = 0; i < frameStack.Count(); i++)
		{
			baselines.Add(frameStack.GetAt(i).Element().Location());
		}
		return baselines;
	}

	/// <summary>
	/// For each list, every column neighbour that IsInSameColumn accepts is added to the list and
	/// detached. The list itself is moved out only if adding changed its location, but the method
	/// still reports true for any addition.
	/// </summary>
	private static bool MergeColumnElements(PageLayout pageDescription)
	{
		bool r = false;
		PageLayout lineDescription = new PageLayout();
		foreach (LayoutItem visualElement in pageDescription)
		{
			ElementList2 path = visualElement.Element() as ElementList2;
			if (path == null)
			{
				continue;
			}

			bool hasTextUnderline = false;
			PageElementList frameStack = pageDescription.LayoutColumns(visualElement, 0f, 0f);
			PointF point = path.Location();
			foreach (LayoutItem subVI in frameStack)
			{
				LayoutElement line = subVI.Element();
				if (LayoutGeometry.IsInSameColumn(line, path))
				{
					path.AddElement(line);
					subVI.Detach();
					hasTextUnderline = true;
				}
			}

			if (point != path.Location())
			{
				((ElementGroup2)lineDescription).AddElement(path);
				visualElement.Detach();
			}
			r |= hasTextUnderline;
		}

		if (!lineDescription.IsEmpty())
		{
			pageDescription.CopyFrom(lineDescription);
		}
		return r;
	}

	/// <summary>
	/// Any overlapping neighbour, and the list itself, is moved into the collected layout when
	/// merging changed its location.
	/// </summary>
	private static bool MergeOverlappingLists(PageLayout pageDescription)
	{
		PageLayout lineDescription = new PageLayout();
		bool r = false;
		foreach (LayoutItem vi in pageDescription)
		{
			ElementList2 path = vi.Element() as ElementList2;
			if (path == null)
			{
				continue;
			}

			PointF point = path.Location();
			bool hasTextUnderline = false;
			PageElementList frameStack = pageDescription.LayoutColumns(vi, 0f, 0f);

			foreach (LayoutItem visualElementInLine in frameStack)
			{
				PointF elementPoint = visualElementInLine.Element().Location();
				if (LayoutGeometry.OverlapsInBothAxes(visualElementInLine.Element(), path))
				{
					hasTextUnderline = MergeItem(path, visualElementInLine);
				}

				if (visualElementInLine.Element().Location() != elementPoint)
				{
					((ElementGroup2)lineDescription).AddElement(visualElementInLine.Element());
					visualElementInLine.Detach();
				}
			}

			if (vi.Element().Location() != point)
			{
				((ElementGroup2)lineDescription).AddElement(vi.Element());
				vi.Detach();
			}
			r |= hasTextUnderline;
		}

		if (!lineDescription.IsEmpty())
		{
			pageDescription.CopyFrom(lineDescription);
		}
		return r;
	}

	/// <summary>
	/// Lists are merged with lists, and runs or shapes are appended when they sit on a line of the
	/// list; any other element type throws InvalidOperationException.
	/// </summary>
	private static bool MergeItem(ElementList2 path1, LayoutItem e)
	{
		bool retVal = false;
		ElementList2 path2 = e.Element() as ElementList2;
		if (path2 != null)
		{
			retVal = MergeLists(path1, path2);
		}
		else if (e.Element() is TextRunSequence || e.Element() is LayoutShape)
		{
			if (TryAppendOnLine(path1, e.Element()))
			{
				e.Detach();
				retVal = true;
			}
		}
		else
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
		}

		return retVal;
	}

	/// <summary>
	/// The list with the larger bounding area receives the other's children; on equal area path1
	/// receives them. Example: path1 10×5 = 50, path2 8×8 = 64, so path2 receives.
	/// </summary>
	private static bool MergeLists(ElementList2 path1, ElementList2 path2)
	{
		bool retVal = false;
		ElementList2 longPath;
		ElementList2 shortPath;
		double area1 = path1.Bounds().Height * path1.Bounds().Width;
		double area2 = path2.Bounds().Height * path2.Bounds().Width;

		if (area2 > area1)
		{
			longPath = path2;
			shortPath = path1;
		}
		else
		{
			longPath = path1;
			shortPath = path2;
		}

		foreach (LayoutItem path3 in shortPath)
		{
			if (TryAppendOnLine(longPath, path3.Element()))
			{
				path3.Detach();
				retVal = true;
			}
		}

		// The shorter list is reflowed only if it lost children.
		if (retVal)
		{
			shortPath.Reflow();
		}
		return retVal;
	}

	/// <summary>
	/// Appends path2 once, at the first child whose Y nearly equals path2's Y, provided path2 lies
	/// horizontally within the whole list.
	/// </summary>
	private static bool TryAppendOnLine(ElementList2 path1, LayoutElement path2)
	{
		bool retVal = false;
		foreach (LayoutItem visibilityVI in path1)
		{
			LayoutElement element = visibilityVI.Element();
			PointF ps = path2.Location();
			if (LayoutGeometry.IsNearlyEqual(ps.Y, element.Location().Y)
				&& LayoutGeometry.IsHorizontallyContained(path1, path2))
			{
				path1.AddElement(path2);
				retVal = true;
				break;
			}
		}
		return retVal;
	}

	/// <summary>
	/// Recursively gathers every TextRunSequence reachable through chains of overlapping runs. The
	/// reference check keeps each element to one entry, which also ends the recursion.
	/// </summary>
	private static void CollectOverlapping(PageElementList frameStack, LayoutItem rootVisualElement, PageLayout pageDescription,
		float lineMaxHeight)
	{
		TextRunSequence path = rootVisualElement.Element() as TextRunSequence;
		if (path == null || path.ChildCount() == 0)
		{
			return;
		}

		PageElementList candidates = pageDescription.LayoutStacked(rootVisualElement, lineMaxHeight, DefaultScale);
		foreach (LayoutItem candidate in candidates)
		{
			TextRunSequence other = candidate.Element() as TextRunSequence;
			if (other == null || !RunOverlap.Overlaps(path, other, pageDescription))
			{
				continue;
			}

			bool isNew = true;
			foreach (LayoutItem stackElement in frameStack)
			{
				if (object.ReferenceEquals(stackElement.Element(), candidate.Element()))
				{
					isNew = false;
					break;
				}
			}

			if (!isNew)
			{
				continue;
			}

			frameStack.AddElement(candidate);
			CollectOverlapping(frameStack, candidate, pageDescription, lineMaxHeight);
		}
	}

	/// <summary>
	/// Starting at each gap, the current item plus following items are grouped while each next gap
	/// stays within MinRatio of the group's first gap. The do loop always adds at least one more
	/// item, so a group holds two or more items. A complete group's elements become one new
	/// ElementList2 placed in the first item.
	/// </summary>
	private static bool GroupEvenlySpaced(PageElementList stack)
	{
		bool retVal = false;
		ArrayList gaps = ComputeVerticalGaps(stack);
		IEnumerator enumerator = stack.GetEnumerator();
		int index = 0;

		while (index < gaps.Count)
		{
			PageElementList group = new PageElementList();
			enumerator.MoveNext();
			group.AddElement((LayoutItem)enumerator.Current);
			float distColumn = (float)gaps[index];
			LayoutItem first = (LayoutItem)enumerator.Current;
			int row = 1;
			bool similar;

			do
			{
				similar = HasSimilarGap(index, distColumn, gaps);
				row++;
				enumerator.MoveNext();
				group.AddElement((LayoutItem)enumerator.Current);
				index++;
			}
			while (similar);

			if (IsGroupComplete(row, index, distColumn, gaps))
			{
				ElementList2 merged = new ElementList2();
				foreach (LayoutItem item in group)
				{
					merged.AddElement(item.Element());
					item.Detach();
				}
				first.SetElement(merged);
				retVal = true;
			}

			// Skips the gap that ended the group before starting the next one.
			index++;
		}

		return retVal;
	}

	/// <summary>
	/// Each gap is the Y difference from the previous item to the next in the cursor's
	/// default-sorted order; the previous item carries over between outer iterations.
	/// </summary>
	private static ArrayList ComputeVerticalGaps(PageElementList f)
	{
		ArrayList gaps = new ArrayList();

		LayoutItem viPlow = null;
		LayoutItem viPhigh = null;

		Cursor2 rootPathsStack = f.WithDefaultSort();

		while (rootPathsStack.HasFormattedElements())
		{
			if (LayoutItem.AreEqual(viPlow, null))
			{
				rootPathsStack.Location();
				viPlow = rootPathsStack.AllValid();
				rootPathsStack.HasFormattedElements();
			}
			else
			{
				viPlow = viPhigh;
			}

			while (rootPathsStack.Location())
			{
				viPhigh = rootPathsStack.AllValid();
				gaps.Add(viPhigh.Element().Location().Y - viPlow.Element().Location().Y);
			}
		}

		return gaps;
	}

	/// <summary>
	/// Complete when the row cap is reached, no gap follows, or the next gap is larger than the
	/// group's first gap.
	/// </summary>
	private static bool IsGroupComplete(int row, int index, float distColumn, ArrayList gaps)
	{
		if (row >= MaxIndex)
		{
			return true;
		}
		if (index + 1 >= gaps.Count)
		{
			return true;
		}
		return (float)gaps[index + 1] > distColumn;
	}

	/// <summary>
	/// Example: with a first gap of 10, a next gap of 12 gives 0.2 and counts as similar, while 14
	/// gives 0.4 and does not. A first gap of zero makes the float division give NaN or infinity,
	/// so no gap counts as similar.
	/// </summary>
	private static bool HasSimilarGap(int index, float distColumn, ArrayList gaps)
	{
		if (index + 1 >= gaps.Count)
		{
			return false;
		}
		float next = (float)gaps[index + 1];
		return Math.Abs(distColumn - next) / distColumn < MinRatio;
	}

	#endregion
}
