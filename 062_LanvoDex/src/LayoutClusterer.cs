/*
 * Groups layout items column by column into vertical chains and collects the finished chains into
 * Result. The constructor runs the whole pass, so Result is complete once construction returns.
 * Each column is read, and each current-set item is matched against its not-yet-skipped entries by
 * horizontal containment. A single match becomes a pending pair. Several matches end that group
 * and start new ones. Each step then splits pairs that overlap other items, attaches surviving
 * pairs, promotes pending groups to current, and emits finished tall groups through CurveFitter.
 */
using System.Collections;
using System.Drawing;

internal partial class LayoutClusterer
{
	/// <summary>
	/// Starts at -1 so the first increment in NextRecord reads column 0.
	/// </summary>
	private int columnIndex;

	/// <summary>
	/// Maps a current-set item to its single matched column item. It stays null if there are no
	/// columns, which the pairs == null guards rely on.
	/// </summary>
	private Hashtable pairs;

	private static readonly double splitThreshold;

	internal sprῚ Result
	{
		get
		{
			return mvc;
		}
	}

	internal LayoutClusterer(sprῚ columns)
	{
		mux = new sprῚ();
		muz = new sprῚ();
		muy = new sprῚ();
		mvb = columns;
		mvc = new sprῚ();
		columnIndex = -1;
		Run();
	}

	/// <summary>
	/// A null record still runs the pipeline once more, so groups still current at the end are
	/// flushed through EmitResults.
	/// </summary>
	private void Run()
	{
		bool more = true;
		while (more)
		{
			sprᮣ record = NextRecord();
			if (record != null)
			{
				MatchGroups(record);
				AddUnmatched(record);
			}
			else
			{
				// Moves the remaining current groups into muy so that the following EmitResults
				// call can emit them.
				muy.CopyFrom(muz);
				muz.ClearColumns();
				more = false;
			}
			ProcessPending();
			ApplyPairs();
			MovePendingToCurrent();
			EmitResults();
		}
		mvb.Reflow();
		mvc.Reflow();
	}

	private sprᮣ NextRecord()
	{
		sprᮣ record = null;
		columnIndex++;
		if (columnIndex < mvb.ColumnCount())
		{
			record = new sprᮣ(mvb.GetItemAt(columnIndex));
		}
		return record;
	}

	/// <summary>
	/// An item with no matches stays untouched. An item with two or more matches has its element
	/// moved to muy. Each of its matches then starts a new ElementGroup in mux.
	/// </summary>
	private void MatchGroups(sprᮣ record)
	{
		pairs = new Hashtable();
		foreach (LayoutItem item in muz)
		{
			PageElementList matches = FindOverlapping(item, record);
			if (matches.IsEmpty())
			{
				continue;
			}
			if (matches.Count() != 1)
			{
				muy.AddElement(item.ᜇ());
				item.ᜆ();
				foreach (LayoutItem match in matches)
				{
					ElementGroup group = new ElementGroup(match);
					mux.AddElement(group);
				}
			}
			else
			{
				pairs.Add(item, matches.ᜁ(0));
			}
			MarkMatched(record, matches);
		}
		MergeWithNext();
	}

	/// <summary>
	/// Splits pairs that overlap current items (those items are released too) or items in muy. If
	/// the next column exists and the two columns mutually contain each other vertically, pairs
	/// overlapping the next column's items are split as well.
	/// </summary>
	private void MergeWithNext()
	{
		PageElementList collected = CollectPairs(muz, true);
		collected.UnionWith(CollectPairs(muy, false));
		SplitPairs(collected);
		if (columnIndex + 1 >= mvb.ColumnCount())
		{
			return;
		}
		if (!LayoutGeometry.HasMutualVerticalContainment(mvb.GetItemAt(columnIndex), mvb.GetItemAt(columnIndex + 1)))
		{
			return;
		}
		collected = CollectPairs((IEnumerable)mvb.GetItemAt(columnIndex + 1), false);
		SplitPairs(collected);
	}

	private static void MarkMatched(sprᮣ record, PageElementList matches)
	{
		foreach (LayoutItem match in matches)
		{
			record.ᜂ(match.ᜈ());
		}
	}

	/// <summary>
	/// Tests containment both ways, so a narrow candidate under a wide item matches, and so does
	/// the reverse.
	/// </summary>
	private static PageElementList FindOverlapping(LayoutItem item, sprᮣ record)
	{
		PageElementList result = new PageElementList();
		for (int i = 0; i < record.ᜀ().ᜌ(); i++)
		{
			if (record.ᜁ(i))
			{
				continue;
			}
			LayoutItem candidate = record.ᜀ().ᜁ(i);
			if (LayoutGeometry.IsMostlyWithinHorizontally(item.ᜇ(), candidate.ᜇ()) || LayoutGeometry.IsMostlyWithinHorizontally(candidate.ᜇ(), item.ᜇ()))
			{
				result.AddElement(candidate);
			}
		}
		return result;
	}

	private void AddUnmatched(sprᮣ record)
	{
		for (int i = 0; i < record.ᜀ().ᜌ(); i++)
		{
			if (record.ᜁ(i))
			{
				continue;
			}
			ElementGroup group = new ElementGroup(record.ᜀ().ᜁ(i));
			mux.AddElement(group);
		}
	}

	private void ProcessPending()
	{
		PageElementList collected = CollectPairs(mux, true);
		SplitPairs(collected);
	}

	/// <summary>
	/// Appends each partner to its key's group. Groups whose Location changed are collected and
	/// copied back into muz after the reflow.
	/// </summary>
	private void ApplyPairs()
	{
		if (pairs == null)
		{
			return;
		}
		sprῚ moved = new sprῚ();
		foreach (LayoutItem key in pairs.Keys)
		{
			ElementGroup group = (ElementGroup)key.ᜇ();
			PointF before = group.Location();
			group.Add((LayoutItem)pairs[key]);
			if (before != group.Location())
			{
				moved.AddElement(group);
				key.ᜆ();
			}
		}
		pairs.Clear();
		muz.Reflow();
		if (moved.ElementCount() != 0)
		{
			muz.CopyFrom(moved);
		}
	}

	private void MovePendingToCurrent()
	{
		muz.CopyFrom(mux);
		mux.ClearColumns();
	}

	/// <summary>
	/// Only tall ElementGroups are emitted, and muy is cleared afterwards so none is emitted twice.
	/// </summary>
	private void EmitResults()
	{
		foreach (LayoutItem item in muy)
		{
			ElementGroup group = item.ᜇ() as ElementGroup;
			if (group == null || !IsTallGroup(group))
			{
				continue;
			}
			ElementList2 elements = new ElementList2();
			foreach (LayoutItem member in group)
			{
				elements.AddElement(member.ᜇ());
			}
			foreach (LayoutItem member in group)
			{
				member.ᜆ();
			}
			ArrayList segments = CurveFitter.GetSegments(elements);
			foreach (ElementList2 segment in segments)
			{
				// For example, a two-column segment with Margin 0.15 emits its parts one by one,
				// while one with Margin 0.25 is emitted whole.
				if (segment.ColumnCount() == 2 && segment.Margin() < splitThreshold)
				{
					foreach (LayoutItem part in segment)
					{
						mvc.AddElement(part.ᜇ());
					}
				}
				else
				{
					mvc.AddElement(segment);
				}
			}
		}
		muy.ClearColumns();
	}

	private bool IsTallGroup(ElementGroup group)
	{
		return LayoutGeometry.IsTall(group);
	}

	/// <summary>
	/// If the key/partner union is empty, both are collected at once. Otherwise the key is added
	/// when any other item overlaps the union horizontally. That other item is added only when
	/// includeOthers is true.
	/// </summary>
	private PageElementList CollectPairs(IEnumerable items, bool includeOthers)
	{
		PageElementList result = new PageElementList();
		if (pairs == null)
		{
			return result;
		}
		foreach (LayoutItem key in pairs.Keys)
		{
			if (result.ContainsElement(key))
			{
				continue;
			}
			LayoutItem partner = (LayoutItem)pairs[key];
			RectangleF union = RectangleF.Union(key.ᜇ().Bounds(), partner.ᜇ().Bounds());
			if (union.IsEmpty)
			{
				result.AddElement(key);
				result.AddElement(partner);
				continue;
			}
			foreach (LayoutItem other in items)
			{
				if (LayoutItem.ᜁ(other, key))
				{
					continue;
				}
				if (result.ContainsElement(other))
				{
					continue;
				}
				if (!OverlapsHorizontally(union, other.ᜇ()))
				{
					continue;
				}
				if (includeOthers)
				{
					result.AddElement(other);
				}
				if (!result.ContainsElement(key))
				{
					result.AddElement(key);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Each listed key that still has a partner turns that partner into a new group in mux and is
	/// removed from pairs. Every listed item's element goes to muy.
	/// </summary>
	private void SplitPairs(PageElementList items)
	{
		sprῚ merged = new sprῚ();
		sprῚ released = new sprῚ();
		foreach (LayoutItem item in items)
		{
			if (pairs.ContainsKey(item))
			{
				ElementGroup group = new ElementGroup((LayoutItem)pairs[item]);
				merged.AddElement(group);
				pairs.Remove(item);
			}
			released.AddElement(item.ᜇ());
			item.ᜆ();
		}
		mux.CopyFrom(merged);
		muy.CopyFrom(released);
	}

	/// <summary>
	/// Returns true if either of the two separation checks fails.
	/// </summary>
	private static bool OverlapsHorizontally(RectangleF area, LayoutElement element)
	{
		bool overlaps = !LayoutGeometry.IsSeparatedHorizontallyRects(element.Bounds(), area);
		overlaps |= !LayoutGeometry.IsSeparatedHorizontallyRects(area, element.Bounds());
		return overlaps;
	}

	static LayoutClusterer()
	{
		splitThreshold = 0.20000000298023224;
	}
}
