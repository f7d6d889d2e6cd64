/*
 * Walks the rows of a LayoutCollection one at a time and tracks element groups from row to row by
 * matching each tracked cursor against the overlapping cursors in the next row. The constructor
 * runs Build to completion, so Regions only returns a finished result. For each row, a single
 * overlap is stored as a pair to merge later. Several overlaps split the group into new pending
 * groups, and unclaimed cursors also start pending groups. Conflicting pairs are then separated,
 * pairs are merged, pending groups are promoted, and retired groups that pass the grid test are
 * partitioned into region cells. All steps share state through the four collections and the pairs
 * table.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class RegionLayout
	{
	/// <summary>
	/// Position of the row last returned by NextView; it starts at -1 so the first increment yields
	/// row 0.
	/// </summary>
	private int index;
	/// <summary>
	/// Maps a tracked cursor to its only overlapping cursor in the current row; it is rebuilt per
	/// row, cleared by MergePairs, and null before the first row is matched.
	/// </summary>
	private Hashtable pairs;
	/// <summary>
	/// Two-member partitions whose spacing is below this (0.2) are split into separate cells in
	/// BuildRegions.
	/// </summary>
	private static readonly double SpacingThreshold;

	internal RegionLayout(LayoutCollection source)
		{
		pendingItems = new LayoutCollection();
		sourceElements = new LayoutCollection();
		existingItems = new LayoutCollection();
		layoutSource = source;
		regionCells = new LayoutCollection();
		index = -1;
		Build();
		}

	private void Build()
		{
		bool more = true;
		while (more)
			{
			ItemView view = NextView();
			if (view != null)
				{
				MatchSources(view);
				AddUnmatched(view);
				}
			else
				{
				// With no rows left, every still-tracked group is retired so the final
				// BuildRegions pass can turn it into regions.
				existingItems.AddAll(sourceElements);
				sourceElements.Clear();
				more = false;
				}
			ResolvePending();
			MergePairs();
			PromotePending();
			BuildRegions();
			}

		layoutSource.Normalize();
		regionCells.Normalize();
		}

	private ItemView NextView()
		{
		index++;
		if (index < layoutSource.Count())
			{
			return new ItemView(((LayoutList)layoutSource).Get(index));
			}

		return null;
		}

	private void MatchSources(ItemView view)
		{
		pairs = new Hashtable();
		// Cursors claimed by an earlier source in this row are skipped, so each cursor joins at
		// most one source.
		foreach (Cursor source in sourceElements)
			{
			ElementList matches = FindMatches(source, view);
			if (matches.IsEmpty())
				{
				continue;
				}

			// One overlap becomes a pair; more than one retires the source's element to
			// existingItems, releases it and starts a pending group per match.
			if (matches.Count() == 1)
				{
				pairs.Add(source, matches.Get(0));
				}
			else
				{
				((LayoutList)existingItems).Add(source.Element());
				source.Release();
				foreach (Cursor match in matches)
					{
					((LayoutList)pendingItems).Add(new ElementGroup(match));
					}
				}

			// Claimed cursors are skipped later by AddUnmatched, so they are not added twice.
			ClaimMatches(view, matches);
			}
		ResolveConflicts();
		}

	private void ResolveConflicts()
		{
		ElementList conflicts = this.CollectConflicts(sourceElements, true);
		conflicts.AddRange(this.CollectConflicts(existingItems, false));
		this.Separate(conflicts);
		// When the next row continues this one, pairs whose combined area touches an element of
		// the next row are also separated; passing false collects only the pair keys.
		if (index + 1 < layoutSource.Count() && GeometryUtil.IsContinuation(((LayoutList)layoutSource).Get(index), ((LayoutList)layoutSource).Get(index + 1)))
			{
			conflicts = this.CollectConflicts((IEnumerable)((LayoutList)layoutSource).Get(index + 1), false);
			this.Separate(conflicts);
			}
		}

	private static void ClaimMatches(ItemView view, ElementList matches)
		{
		foreach (Cursor match in matches)
			{
			view.MarkTaken(match.Index());
			}
		}

	private static ElementList FindMatches(Cursor source, ItemView view)
		{
		ElementList matches = new ElementList();
		for (int i = 0; i < view.Cursors().Count(); i++)
			{
			if (view.IsTaken(i))
				{
				continue;
				}

			Cursor candidate = view.Cursors().Get(i);
			if (GeometryUtil.Overlaps(source.Element(), candidate.Element()) || GeometryUtil.Overlaps(candidate.Element(), source.Element()))
				{
				matches.Add(candidate);
				}
			}

		return matches;
		}

	private void AddUnmatched(ItemView view)
		{
		for (int i = 0; i < view.Cursors().Count(); i++)
			{
			if (view.IsTaken(i))
				{
				continue;
				}

			ElementGroup group = new ElementGroup(view.Cursors().Get(i));
			((LayoutList)pendingItems).Add(group);
			}
		}

	private void ResolvePending()
		{
		ElementList conflicts = this.CollectConflicts(pendingItems, true);
		this.Separate(conflicts);
		}

	private void MergePairs()
		{
		if (pairs == null)
			{
			return;
			}

		LayoutCollection moved = new LayoutCollection();
		foreach (Cursor key in pairs.Keys)
			{
			ElementGroup group = (ElementGroup)key.Element();
			PointF origin = group.Origin();
			group.Add((Cursor)pairs[key]);
			// A changed origin releases the old key cursor and re-adds the group to sourceElements
			// after Normalize.
			if (origin != group.Origin())
				{
				((LayoutList)moved).Add(group);
				key.Release();
				}
			}

		pairs.Clear();
		sourceElements.Normalize();
		if (moved.Size() == 0)
			{
			return;
			}

		sourceElements.AddAll(moved);
		}

	private void PromotePending()
		{
		sourceElements.AddAll(pendingItems);
		pendingItems.Clear();
		}

	private void BuildRegions()
		{
		foreach (Cursor item in existingItems)
			{
			ElementGroup group = item.Element() as ElementGroup;
			// Items that are not grid groups are dropped when existingItems is cleared below.
			if (group == null || !this.IsGrid(group))
				{
				continue;
				}

			LayoutBlock block = new LayoutBlock();
			foreach (Cursor member in group)
				{
				block.VisitChildren(member.Element());
				}

			foreach (Cursor member in group)
				{
				member.Release();
				}

			ArrayList parts = CellSource.Partition(block);
			foreach (LayoutBlock part in parts)
				{
				// A part with 2 cells and spacing 0.15 adds both cell elements separately; spacing
				// 0.2 or more keeps the part as one region.
				if (part.Count() == 2 && part.Spacing() < SpacingThreshold)
					{
					foreach (Cursor cell in part)
						{
						((LayoutList)regionCells).Add(cell.Element());
						}
					}
				else
					{
					((LayoutList)regionCells).Add(part);
					}
				}
			}

		existingItems.Clear();
		}

	private bool IsGrid(ElementGroup group)
		{
		return GeometryUtil.IsGrid(group);
		}

	/// <summary>
	/// For each pair, the union of both bounds is checked: an empty union flags both cursors,
	/// otherwise any other candidate touching it flags the key, plus the candidate when
	/// includeCandidates is true. Returns empty while pairs is null.
	/// </summary>
	private ElementList CollectConflicts(IEnumerable candidates, bool includeCandidates)
		{
		ElementList found = new ElementList();
		if (pairs != null)
			{
			foreach (Cursor key in pairs.Keys)
				{
				if (found.Contains(key))
					{
					continue;
					}

				Cursor partner = (Cursor)pairs[key];
				RectangleF area = RectangleF.Union(key.Element().Bounds(), partner.Element().Bounds());
				if (area.IsEmpty)
					{
					found.Add(key);
					found.Add(partner);
					continue;
					}

				foreach (Cursor other in candidates)
					{
					if (Cursor.AreSame(other, key) || found.Contains(other) || !Touches(area, other.Element()))
						{
						continue;
						}

					if (includeCandidates)
						{
						found.Add(other);
						}

					if (!found.Contains(key))
						{
						found.Add(key);
						}
					}
				}
			}

		return found;
		}

	private void Separate(ElementList conflicts)
		{
		LayoutCollection groups = new LayoutCollection();
		LayoutCollection released = new LayoutCollection();
		// A flagged pair key drops its pair so MergePairs skips it, and its partner restarts as a
		// pending group; every flagged element is retired and its cursor released.
		foreach (Cursor cursor in conflicts)
			{
			if (pairs.ContainsKey(cursor))
				{
				Cursor partner = (Cursor)pairs[cursor];
				ElementGroup group = new ElementGroup(partner);
				((LayoutList)groups).Add(group);
				pairs.Remove(cursor);
				}

			((LayoutList)released).Add(cursor.Element());
			cursor.Release();
			}
		pendingItems.AddAll(groups);
		existingItems.AddAll(released);
		}

	private static bool Touches(RectangleF area, LayoutElement element)
		{
		// Touching means IsApart is false in either argument order.
		return !GeometryUtil.IsApart(element.Bounds(), area) | !GeometryUtil.IsApart(area, element.Bounds());
		}

	internal LayoutCollection Regions()
		{
		return regionCells;
		}

	static RegionLayout()
		{
		SpacingThreshold = 0.2f;
		}
	}
