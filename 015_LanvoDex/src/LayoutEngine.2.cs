/*
 * Repeatedly groups the elements of a page collection into PageLayout containers until a full pass
 * changes nothing. ReflowPages runs four passes in a fixed order, and each pass returns whether it
 * merged anything. MergeAligned builds groups of sprᰳ blocks with CollectColumn, measures the Y
 * spacing between members, and wraps runs of similar spacing into new layouts. AbsorbNeighbours
 * and MergeLayouts fold neighbouring elements into existing layouts. Each pass collects elements
 * whose location changed into a separate sprᷫ and passes it to pages.ᜀ only after its enumeration
 * of pages has finished.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayoutEngine
{
	/// <summary>
	/// HasSimilarSpacing divides the difference of two spacings by the first; e.g. 10 and 12 give
	/// 0.2 and count as similar, while 10 and 14 give 0.4 and do not.
	/// </summary>
	internal static readonly float ToleranceRatio = 0.34f;

	internal static readonly float DefaultWeight = 1f;

	/// <summary>
	/// IsRunComplete accepts any run whose member count reaches this value, whatever spacing
	/// follows it.
	/// </summary>
	internal static readonly int MaxSegments = 3;

	internal static void ReflowPages(sprᷫ pages)
	{
		bool changed;
		// The loop only stops once a whole round of passes reports no merge.
		do
		{
			changed = false;
			// The two MergeAligned calls differ only in the weight passed on to pages.ᜄ when
			// CollectColumn searches for candidates.
			changed |= MergeAligned(pages, 1f);
			pages.ᜤ();
			changed |= AbsorbNeighbours(pages);
			changed |= MergeLayouts(pages);
			changed |= MergeAligned(pages, 2f);
			pages.ᜤ();
		}
		while (changed);
	}

	private static bool MergeAligned(sprᷫ pages, float weight)
	{
		bool changed = false;
		ElementCollection group = new ElementCollection();
		sprᷫ moved = new sprᷫ();
		IEnumerator enumerator = pages.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				group.ᜅ();
				CollectColumn(group, item, pages, weight);
				// Groups for which group.ᜇ() holds are skipped before any location is captured.
				if (group.ᜇ())
				{
					continue;
				}
				// Locations are captured before the item is added and the group is split, so
				// RecordMoved can compare each member's old position with its new one.
				ArrayList locations = GetLocations(group);
				group.ᜃ(item);
				bool merged = SplitIntoLayouts(group);
				if (merged)
				{
					RecordMoved(moved, locations, group);
				}
				changed |= merged;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (!moved.ᜡ())
		{
			pages.ᜀ(moved);
		}
		return changed;
	}

	/// <summary>
	/// Pairs locations[i] with group member i, so both must keep the order from GetLocations;
	/// PlaceholderElement members are never recorded.
	/// </summary>
	private static void RecordMoved(sprᷫ moved, ArrayList locations, ElementCollection group)
	{
		for (int i = 0; i < locations.Count; i++)
		{
			LayoutItem item = group.ᜁ(i);
			if ((object)item.ᜇ() is PlaceholderElement)
			{
				continue;
			}
			if (item.ᜇ().ᜂ() != (PointF)locations[i])
			{
				((sprᤵ)moved).ᜀ(item.ᜇ());
				item.ᜆ();
			}
		}
	}

	private static ArrayList GetLocations(ElementCollection group)
	{
		ArrayList locations = new ArrayList(group.ᜐ());
		for (int i = 0; i < group.ᜐ(); i++)
		{
			locations.Add(group.ᜁ(i).ᜇ().ᜂ());
		}
		return locations;
	}

	/// <summary>
	/// For each PageLayout, every neighbour from pages.ᜅ that passes Comparer.ᜃ is resolved into
	/// the layout and ᜆ is called on it.
	/// </summary>
	private static bool AbsorbNeighbours(sprᷫ pages)
	{
		bool changed = false;
		sprᷫ moved = new sprᷫ();
		IEnumerator enumerator = pages.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				if (!(item.ᜇ() is PageLayout))
				{
					continue;
				}
				PageLayout layout = (PageLayout)item.ᜇ();
				bool merged = false;
				ElementCollection neighbours = pages.ᜅ(item, 0f, 0f);
				// The location is taken before absorbing, so a layout that shifts while it grows
				// is recorded in moved.
				PointF location = layout.ᜂ();
				IEnumerator inner = neighbours.GetEnumerator();
				try
				{
					while (inner.MoveNext())
					{
						LayoutItem neighbour = (LayoutItem)inner.Current;
						DocumentElement element = neighbour.ᜇ();
						if (Comparer.ᜃ(element, (DocumentElement)layout))
						{
							layout.ResolveChildren(element);
							neighbour.ᜆ();
							merged = true;
						}
					}
				}
				finally
				{
					IDisposable disposable = inner as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				if (location != layout.ᜂ())
				{
					((sprᤵ)moved).ᜀ((DocumentElement)layout);
					item.ᜆ();
				}
				// Only absorption sets changed; a layout that moved without absorbing anything
				// does not.
				changed |= merged;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (!moved.ᜡ())
		{
			pages.ᜀ(moved);
		}
		return changed;
	}

	private static bool MergeLayouts(sprᷫ pages)
	{
		sprᷫ moved = new sprᷫ();
		bool changed = false;
		IEnumerator enumerator = pages.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				if (!(item.ᜇ() is PageLayout))
				{
					continue;
				}
				PageLayout layout = (PageLayout)item.ᜇ();
				PointF location = layout.ᜂ();
				bool merged = false;
				ElementCollection neighbours = pages.ᜅ(item, 0f, 0f);
				IEnumerator inner = neighbours.GetEnumerator();
				try
				{
					while (inner.MoveNext())
					{
						LayoutItem neighbour = (LayoutItem)inner.Current;
						// The neighbour's location is taken before the merge, so MergeItem moving
						// it is recorded as well.
						PointF neighbourLocation = neighbour.ᜇ().ᜂ();
						if (Comparer.ᜏ(neighbour.ᜇ(), layout))
						{
							// merged is assigned, not combined, so it holds the result from the
							// last neighbour that passed Comparer.ᜏ.
							merged = MergeItem(layout, neighbour);
						}
						if (neighbour.ᜇ().ᜂ() != neighbourLocation)
						{
							((sprᤵ)moved).ᜀ(neighbour.ᜇ());
							neighbour.ᜆ();
						}
					}
				}
				finally
				{
					IDisposable disposable = inner as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				if (item.ᜇ().ᜂ() != location)
				{
					((sprᤵ)moved).ᜀ(item.ᜇ());
					item.ᜆ();
				}
				changed |= merged;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (!moved.ᜡ())
		{
			pages.ᜀ(moved);
		}
		return changed;
	}

	/// <summary>
	/// A PageLayout neighbour is merged as a whole; sprᰳ or ChildNode elements are appended one at
	/// a time; any other element type throws InvalidOperationException.
	/// </summary>
	private static bool MergeItem(PageLayout layout, LayoutItem item)
	{
		bool merged = false;
		if (item.ᜇ() is PageLayout)
		{
			PageLayout other = (PageLayout)item.ᜇ();
			merged = MergeLayoutPair(layout, other);
		}
		else if ((object)item.ᜇ() is sprᰳ || (object)item.ᜇ() is ChildNode)
		{
			if (AppendElement(layout, item.ᜇ()))
			{
				item.ᜆ();
				merged = true;
			}
		}
		else
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		return merged;
	}

	/// <summary>
	/// The layout with the larger Height times Width receives the other's children, and a tie keeps
	/// first as the target; e.g. 10 by 20 (200) against 15 by 15 (225) makes second the target.
	/// source.ᜤ runs only if at least one child moved.
	/// </summary>
	private static bool MergeLayoutPair(PageLayout first, PageLayout second)
	{
		bool merged = false;
		double firstArea = first.ᜇ().Height * first.ᜇ().Width;
		double secondArea = second.ᜇ().Height * second.ᜇ().Width;
		PageLayout target;
		PageLayout source;
		if (secondArea > firstArea)
		{
			target = second;
			source = first;
		}
		else
		{
			target = first;
			source = second;
		}
		IEnumerator enumerator = source.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				if (AppendElement(target, item.ᜇ()))
				{
					item.ᜆ();
					merged = true;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (merged)
		{
			source.ᜤ();
		}
		return merged;
	}

	/// <summary>
	/// Stops at the first child whose Y passes Comparer.ᜀ against the element's Y while Comparer.ᜎ
	/// holds for the layout. A layout with no children returns false.
	/// </summary>
	private static bool AppendElement(PageLayout layout, DocumentElement element)
	{
		bool appended = false;
		IEnumerator enumerator = layout.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				DocumentElement existing = item.ᜇ();
				PointF location = element.ᜂ();
				if (Comparer.ᜀ(location.Y, existing.ᜂ().Y) && Comparer.ᜎ(layout, element))
				{
					layout.ResolveChildren(element);
					appended = true;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return appended;
	}

	/// <summary>
	/// Depth first: it recurses from each accepted sprᰳ candidate. Items that are not sprᰳ, or
	/// whose ᜍ() is zero, add nothing.
	/// </summary>
	private static void CollectColumn(ElementCollection group, LayoutItem item, sprᷫ pages, float weight)
	{
		sprᰳ block = (object)item.ᜇ() as sprᰳ;
		if (block == null)
		{
			return;
		}
		if (block.ᜍ() == 0)
		{
			return;
		}
		ElementCollection candidates = pages.ᜄ(item, weight, DefaultWeight);
		IEnumerator enumerator = candidates.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem candidate = (LayoutItem)enumerator.Current;
				sprᰳ candidateBlock = (object)candidate.ᜇ() as sprᰳ;
				if (candidateBlock == null)
				{
					continue;
				}
				if (!Fitter.ᜀ(block, candidateBlock, pages))
				{
					continue;
				}
				// The reference check against current members keeps an element from being added
				// twice, which also stops the recursion from cycling.
				bool isNew = true;
				IEnumerator members = group.GetEnumerator();
				try
				{
					while (members.MoveNext())
					{
						LayoutItem member = (LayoutItem)members.Current;
						if ((object)member.ᜇ() == (object)candidate.ᜇ())
						{
							isNew = false;
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable = members as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				if (isNew)
				{
					group.ᜄ(candidate);
					CollectColumn(group, candidate, pages, weight);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Each run starts at the next member and extends while the following spacing is similar to the
	/// run's first spacing. For spacings 10, 11, 30: 11 is similar (0.1), 30 is not (2.0), so the
	/// run has three members and MaxSegments accepts it.
	/// </summary>
	private static bool SplitIntoLayouts(ElementCollection group)
	{
		bool changed = false;
		ArrayList spacings = GetSpacings(group);
		IEnumerator enumerator = group.GetEnumerator();
		int index = 0;
		while (index < spacings.Count)
		{
			ElementCollection run = new ElementCollection();
			enumerator.MoveNext();
			run.ᜄ((LayoutItem)enumerator.Current);
			float spacing = (float)spacings[index];
			LayoutItem first = (LayoutItem)enumerator.Current;
			int count = 1;
			bool similar;
			// The do-while adds at least one more member, so every run has two or more.
			do
			{
				similar = HasSimilarSpacing(index, spacing, spacings);
				count++;
				enumerator.MoveNext();
				run.ᜄ((LayoutItem)enumerator.Current);
				index++;
			}
			while (similar);
			if (IsRunComplete(count, index, spacing, spacings))
			{
				PageLayout layout = new PageLayout();
				IEnumerator members = run.GetEnumerator();
				while (members.MoveNext())
				{
					layout.ResolveChildren(((LayoutItem)members.Current).ᜇ());
					((LayoutItem)members.Current).ᜆ();
				}
				// The new layout, holding every run member resolved in order, is handed to the
				// run's first item.
				first.ᜀ((DocumentElement)layout);
				changed = true;
			}
			// Skips the spacing that ended the run, which keeps index aligned with the next member
			// the shared enumerator returns.
			index++;
		}
		return changed;
	}

	/// <summary>
	/// Within one inner pass, every spacing is measured from the same anchor item. Only a later
	/// outer iteration moves the anchor to the last current item.
	/// </summary>
	private static ArrayList GetSpacings(ElementCollection group)
	{
		ArrayList spacings = new ArrayList();
		LayoutItem previous = null;
		LayoutItem current = null;
		sprᩘ cursor = group.ᜏ();
		while (cursor.ᜁ())
		{
			if (LayoutItem.ᜁ(previous, (LayoutItem)null))
			{
				cursor.ᜂ();
				previous = cursor.ᜃ();
				cursor.ᜁ();
			}
			else
			{
				previous = current;
			}
			while (cursor.ᜂ())
			{
				current = cursor.ᜃ();
				spacings.Add(current.ᜇ().ᜂ().Y - previous.ᜇ().ᜂ().Y);
			}
		}
		return spacings;
	}

	/// <summary>
	/// Also complete when no spacing follows index, or when the next one is larger; e.g. with count
	/// 2 and spacing 10, a next spacing of 25 completes the run, but 5 does not.
	/// </summary>
	private static bool IsRunComplete(int count, int index, float spacing, ArrayList spacings)
	{
		bool result = false;
		if (count >= MaxSegments)
		{
			result = true;
		}
		else if (index + 1 >= spacings.Count)
		{
			result = true;
		}
		else
		{
			float next = (float)spacings[index + 1];
			if (next > spacing)
			{
				result = true;
			}
		}
		return result;
	}

	private static bool HasSimilarSpacing(int index, float spacing, ArrayList spacings)
	{
		bool result = false;
		if (index + 1 >= spacings.Count)
		{
			return result;
		}
		float next = (float)spacings[index + 1];
		// A zero spacing gives float Infinity or NaN here rather than an exception; both fail the
		// comparison, so the spacings count as dissimilar.
		float ratio = Math.Abs(spacing - next) / spacing;
		if (ratio < ToleranceRatio)
		{
			result = true;
		}
		return result;
	}
}
