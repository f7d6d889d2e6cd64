/*
 * Keeps elements in an ordered list of groups, each an ArrayList of Element3 items, and walks them
 * with a cursor made of a group index and an item index that skips MarkerElement items.
 * PlaceElement saves the cursor on a stack, rescans from the start, puts the element in a group by
 * the Y of its point and at a slot by X, can merge adjacent font runs, grows the cached bounds and
 * restores the cursor, so a caller's iteration position survives. Bounds, Spacing and the removal
 * methods read or prune the same group list.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ShapeLayout
{
	private int groupIndex;

	private int itemIndex;

	private RectangleF bounds;

	/// <summary>
	/// Each entry is an ArrayList of Element3; the group and item indexes address this list.
	/// </summary>
	private readonly ArrayList groups = new ArrayList();

	/// <summary>
	/// Holds cursor pairs pushed by SaveState, group index first, so every SaveState must be
	/// matched by one RestoreState.
	/// </summary>
	private readonly Stack states = new Stack();

	/// <summary>
	/// Static, so it is shared by every instance; true means AutoLayout is off and InsertChecked
	/// throws.
	/// </summary>
	private static bool autoLayoutDisabled;

	private static readonly string primaryKey;

	private static readonly string secondaryKey;

	/// <summary>
	/// Used as the vertical tolerance in PlaceElement and, halved to 0.075, as the horizontal shift
	/// in PlaceInGroup.
	/// </summary>
	private static readonly float offset;

	static ShapeLayout()
	{
		autoLayoutDisabled = true;
		primaryKey = PdfNamedAction.b("", 4);
		secondaryKey = PdfNamedAction.b("", 4);
		offset = 0.15f;
	}

	internal ShapeLayout()
	{
		// Sets both indexes to -1 so the first MoveToNextGroup lands on group 0; with the default
		// 0 it would skip the first group.
		this.ResetCursor();
	}

	internal ArrayList this[int index]
	{
		get
		{
			return (ArrayList)this.groups[index];
		}
		set
		{
			this.groups[index] = value;
		}
	}

	internal CellCursor Cursor
	{
		get
		{
			// Builds a new CellCursor from the current indexes on every access.
			return new CellCursor(this.groupIndex, this.itemIndex, this);
		}
	}

	internal int GroupCount
	{
		get
		{
			return this.groups.Count;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			// Computed lazily by a full scan when empty; the cursor is saved and restored around
			// the scan so the caller's position is unchanged.
			if (this.bounds.IsEmpty)
			{
				this.SaveState();
				this.ResetCursor();
				while (this.MoveToNextGroup())
				{
					while (this.AdvanceCursor())
					{
						this.ExpandBounds(this.Cursor.Current);
					}
				}
				this.RestoreState();
			}
			return this.bounds;
		}
	}

	internal static bool AutoLayout
	{
		get
		{
			return !autoLayoutDisabled;
		}
		set
		{
			autoLayoutDisabled = !value;
		}
	}

	internal double Spacing
	{
		get
		{
			// Collects only ratios below 1 from each pair of neighbouring items within a group;
			// pairs across groups are ignored.
			ArrayList gaps = new ArrayList();
			for (int i = 0; i < this.GroupCount; i++)
			{
				ArrayList group = (ArrayList)this.groups[i];
				for (int j = 1; j < group.Count; j++)
				{
					Element3 previous = (Element3)group[j - 1];
					Element3 current = (Element3)group[j];
					double ratio = BoxRelations.HorizontalGapRatio(previous, current);
					if (ratio < 1d)
					{
						gaps.Add(ratio);
					}
				}
			}
			double deviation = 0d;
			double mean = 0d;
			if (gaps.Count != 0)
			{
				ElementStatistics.agoj(gaps, out mean, out deviation);
			}
			// With no qualifying gaps, mean and deviation stay 0, so the result is 0. For example,
			// mean 0.2 and deviation 0.1 give about 0.2 + 1.8 × 0.1 = 0.38.
			return mean + 1.7999999523162842 * deviation;
		}
	}

	internal bool RemoveSpacers()
	{
		bool removed = false;
		for (int i = 0; i < this.GroupCount; i++)
		{
			ArrayList group = (ArrayList)this.groups[i];
			for (int j = 0; j < group.Count; j++)
			{
				Element3 element = (Element3)group[j];
				if (element is MarkerElement)
				{
					group.RemoveAt(j);
					// Steps back so the item shifted into slot j is also checked.
					j--;
				}
			}
			if (group.Count == 0)
			{
				this.groups.RemoveAt(i);
				i--;
				// Reports true only when a whole group was dropped, not when markers alone were
				// removed.
				removed = true;
			}
		}
		return removed;
	}

	internal void SaveState()
	{
		this.states.Push(this.groupIndex);
		this.states.Push(this.itemIndex);
	}

	internal void RestoreState()
	{
		// Pops in reverse push order: item index first, then group index.
		this.itemIndex = (int)this.states.Pop();
		this.groupIndex = (int)this.states.Pop();
	}

	internal void AddGroup(ArrayList group)
	{
		this.groups.Add(group);
	}

	internal void AddElement(Element3 element)
	{
		this.PlaceElement(element, false);
	}

	internal void PlaceElement(Element3 element, bool mergeRuns)
	{
		this.SaveState();
		bool placed = false;
		this.ResetCursor();
		// A group whose items are all markers is handed to AppendToCurrentGroup; the first group
		// with a real item ends the loop either way.
		while (this.MoveToNextGroup())
		{
			if (this.AdvanceCursor())
			{
				PointF location = element.__n4e07408562bedb8b60ce05c1();
				// A new group is inserted before the current one only when the point Y differs
				// beyond 0.15 and the box Y also differs beyond 1.5; otherwise the element joins
				// this group.
				if (!BoxRelations.ApproximatelyEqualWithin(location.Y, this.Cursor.Current.__n4e07408562bedb8b60ce05c1().Y, offset))
				{
					RectangleF box = element.__ne7f6c011776e8db7cd330b54();
					if (!BoxRelations.ApproximatelyEqualWithin(box.Y, this.Cursor.Current.__ne7f6c011776e8db7cd330b54().Y, 1.5))
					{
						ArrayList group = new ArrayList();
						group.Add(element);
						this.groups.Insert(this.groupIndex, group);
						placed = true;
						break;
					}
				}
				bool isLayout = element is ElementLayout || this.Cursor.Current is ElementLayout;
				this.PlaceInGroup(element, mergeRuns, isLayout);
				placed = true;
				break;
			}
			placed = this.AppendToCurrentGroup(element);
			if (placed)
			{
				break;
			}
		}
		if (!placed)
		{
			this.AddNewGroup(element);
		}
		this.ExpandBounds(element);
		this.RestoreState();
	}

	internal void AddElements(ArrayList elements)
	{
		foreach (object item in elements)
		{
			this.AddElement(item as Element3);
		}
	}

	internal bool MoveToNextGroup()
	{
		// Fails on the last group and leaves the cursor unchanged; itemIndex is reset to -1 so
		// AdvanceCursor starts at item 0.
		if (this.groupIndex < this.groups.Count - 1)
		{
			this.groupIndex++;
			this.itemIndex = -1;
			return true;
		}
		return false;
	}

	internal bool AdvanceCursor()
	{
		if (this.groupIndex == -1)
		{
			return false;
		}
		while (true)
		{
			// hasNext is read before the increment, so on failure itemIndex ends at Count, one
			// past the last item; PlaceInGroup and InsertAtCursor rely on this to insert at the
			// end.
			bool hasNext = this.itemIndex < ((ArrayList)this.groups[this.groupIndex]).Count - 1;
			this.itemIndex++;
			if (!hasNext)
			{
				return false;
			}
			this.Cursor.ProcessItems();
			if (!(this.Cursor.Current is MarkerElement))
			{
				return true;
			}
		}
	}

	internal void RemoveElement(Element3 element)
	{
		ArrayList group = null;
		for (int i = 0; i < this.groups.Count; i++)
		{
			group = (ArrayList)this.groups[i];
			PointF location = element.__n4e07408562bedb8b60ce05c1();
			// Exact Y match against each group's first item. If none matches, group is left as the
			// last group scanned and removal is tried there; ArrayList.Remove does nothing when
			// the element is absent.
			if (location.Y == ((Element3)group[0]).__n4e07408562bedb8b60ce05c1().Y)
			{
				break;
			}
		}
		if (group != null)
		{
			group.Remove(element);
		}
	}

	internal void ResetCursor()
	{
		this.groupIndex = -1;
		this.itemIndex = -1;
	}

	internal void ClearGroups()
	{
		this.groups.Clear();
	}

	internal void ExpandBounds(Element3 element)
	{
		if (this.bounds.IsEmpty)
		{
			// An empty bounds adopts the first box as is. A zero-width or zero-height box keeps it
			// empty, so the next element replaces it.
			this.bounds = element.__ne7f6c011776e8db7cd330b54();
			return;
		}
		RectangleF box = element.__ne7f6c011776e8db7cd330b54();
		if (box.Left < this.bounds.Left)
		{
			// Example: bounds X 10 width 20 and box Left 5 give width 25 and X 5, keeping Right at
			// 30.
			this.bounds.Width += this.bounds.Left - box.Left;
			this.bounds.X = box.X;
		}
		if (box.Right > this.bounds.Right)
		{
			this.bounds.Width += box.Right - this.bounds.Right;
		}
		if (box.Top < this.bounds.Top)
		{
			this.bounds.Height += this.bounds.Top - box.Top;
			this.bounds.Y = box.Y;
		}
		if (box.Bottom > this.bounds.Bottom)
		{
			this.bounds.Height += box.Bottom - this.bounds.Bottom;
		}
	}

	internal void RecalculateBounds()
	{
		RectangleF union = default(RectangleF);
		foreach (ArrayList group in this.groups)
		{
			foreach (Element3 element in group)
			{
				if (element is MarkerElement)
				{
					continue;
				}
				if (union.IsEmpty)
				{
					union = element.__ne7f6c011776e8db7cd330b54();
				}
				else
				{
					RectangleF box = element.__ne7f6c011776e8db7cd330b54();
					// Empty boxes are skipped so RectangleF.Union does not stretch the union
					// toward their location.
					if (!box.IsEmpty)
					{
						union = RectangleF.Union(element.__ne7f6c011776e8db7cd330b54(), union);
					}
				}
			}
		}
		this.bounds = union;
	}

	internal bool RemoveKeyedElements()
	{
		bool removed = false;
		// Walks both levels backwards so RemoveAt never shifts an index still to be visited.
		for (int i = this.GroupCount - 1; i >= 0; i--)
		{
			ArrayList group = this[i];
			for (int j = group.Count - 1; j >= 0; j--)
			{
				if (((Element3)group[j]).__n3fdba35f04dc8c462986c992() == primaryKey
					|| ((Element3)group[j]).__n3fdba35f04dc8c462986c992() == secondaryKey)
				{
					group.RemoveAt(j);
				}
			}
			if (group.Count != 0)
			{
				this[i] = group;
			}
			else
			{
				this.groups.RemoveAt(i);
			}
		}
		return removed;
	}

	private void AddNewGroup(Element3 element)
	{
		ArrayList group = new ArrayList();
		group.Add(element);
		this.groups.Add(group);
	}

	private bool AppendToCurrentGroup(Element3 element)
	{
		bool single = this.groups.Count == 1;
		if (!single)
		{
			// With several groups, a group with no real items is dropped and groupIndex stepped
			// back, so the next MoveToNextGroup lands on the group that moved into its slot. With
			// one group, the element is appended to it.
			this.groups.RemoveAt(this.groupIndex);
			this.groupIndex--;
			return single;
		}
		ArrayList group = (ArrayList)this.groups[this.groupIndex];
		group.Add(element);
		return single;
	}

	private void PlaceInGroup(Element3 element, bool mergeRuns, bool isLayout)
	{
		while (true)
		{
			StyledGroup styledGroup = this.Cursor.Current as StyledGroup;
			if (styledGroup != null)
			{
				// For a StyledGroup item, the element goes before the whole item if its X is left
				// of any cell's point.
				foreach (CellCursor cell in styledGroup)
				{
					PointF location = element.__n4e07408562bedb8b60ce05c1();
					if (location.X < cell.Current.__n4e07408562bedb8b60ce05c1().X)
					{
						ArrayList group = (ArrayList)this.groups[this.groupIndex];
						group.Insert(this.itemIndex, element);
						return;
					}
				}
			}
			else
			{
				PointF location = element.__n4e07408562bedb8b60ce05c1();
				if (location.X < this.Cursor.Current.__n4e07408562bedb8b60ce05c1().X)
				{
					ArrayList group = (ArrayList)this.groups[this.groupIndex];
					group.Insert(this.itemIndex, element);
					return;
				}
				if (BoxRelations.ApproximatelyEqual(element.__n4e07408562bedb8b60ce05c1().X, this.Cursor.Current.__n4e07408562bedb8b60ce05c1().X))
				{
					// On an X tie between two non-layout items, InsertChecked decides. If either
					// is an ElementLayout, the element is nudged right by 0.075 and appended at
					// the group end.
					if (!isLayout)
					{
						this.InsertChecked(element);
						return;
					}
					PointF shifted = element.__n4e07408562bedb8b60ce05c1();
					shifted.X += offset / 2f;
					element.__n5feceb66ffc86f38d952786c(shifted);
					break;
				}
			}
			if (!this.AdvanceCursor())
			{
				break;
			}
		}
		ArrayList currentGroup = (ArrayList)this.groups[this.groupIndex];
		bool merged = false;
		if (mergeRuns)
		{
			// Merging only checks the group's last item, which must be a FontRunEnumerator like
			// the element; a merged run is reset and not added.
			FontRunEnumerator previous = currentGroup[currentGroup.Count - 1] as FontRunEnumerator;
			FontRunEnumerator run = element as FontRunEnumerator;
			if (previous != null && run != null)
			{
				merged = this.TryMergeRuns(previous, run);
			}
			if (merged)
			{
				run.Reset2();
			}
		}
		if (!merged)
		{
			currentGroup.Add(element);
		}
	}

	internal static bool AreEquivalent(ScaledFont first, ScaledFont second)
	{
		if (first == null || second == null)
		{
			// Two nulls are equivalent; one null is not.
			return ReferenceEquals(first, second);
		}
		if (!(first.FamilyName == second.FamilyName))
		{
			return false;
		}
		if (first.Style != second.Style)
		{
			return false;
		}
		return first.Size == second.Size;
	}

	internal static bool ContainsWithinMargin(RectangleF outer, RectangleF inner, ScaledFont font)
	{
		RectangleF area = outer;
		float margin = 0.5f;
		if (font != null)
		{
			// Example: font size 12 gives margin 0.6, so outer grows by 0.6 on each side.
			margin = font.Size * 0.05f;
		}
		area.Inflate(margin, margin);
		return area.Contains(inner);
	}

	private bool TryMergeRuns(FontRunEnumerator previous, FontRunEnumerator next)
	{
		if (!AreEquivalent(previous.CurrentFont, next.CurrentFont))
		{
			return false;
		}
		RectangleF nextBox = next.Box();
		// Runs too far apart horizontally, measured against BoxRelations.MeasureTextWidth of the
		// previous font, are not merged.
		if (!(nextBox.Left - previous.Box().Right < BoxRelations.MeasureTextWidth(previous.CurrentFont)))
		{
			return false;
		}
		// Rejects a next run lying inside the previous one unless each contains the other, as
		// nearly identical boxes do.
		if (ContainsWithinMargin(previous.Box(), next.Box(), previous.CurrentFont)
			&& !ContainsWithinMargin(next.Box(), previous.Box(), previous.CurrentFont))
		{
			return false;
		}
		previous.__n5feceb66ffc86f38d952786c(next);
		return true;
	}

	private void InsertChecked(Element3 element)
	{
		if (autoLayoutDisabled)
		{
			// AutoLayout defaults to false, so X ties throw until it is set true.
			throw new InvalidOperationException(PdfNamedAction.b("", 2));
		}
		this.InsertAtCursor(element);
	}

	private void InsertAtCursor(Element3 element)
	{
		// Elements that are not distinct are dropped silently rather than inserted.
		if (!this.IsDistinctFromCurrent(element))
		{
			return;
		}
		while (true)
		{
			PointF location = element.__n4e07408562bedb8b60ce05c1();
			if (!BoxRelations.ApproximatelyEqual(location.X, this.Cursor.Current.__n4e07408562bedb8b60ce05c1().X))
			{
				break;
			}
			// Example: an element at X 100 tied with the current item moves to 100.025, and the
			// cursor advances. If no items remain, itemIndex equals Count and the element is
			// appended.
			float x = element.__n4e07408562bedb8b60ce05c1().X + 0.025f;
			element.__n5feceb66ffc86f38d952786c(new PointF(x, element.__n4e07408562bedb8b60ce05c1().Y));
			if (!this.AdvanceCursor())
			{
				break;
			}
		}
		ArrayList group = (ArrayList)this.groups[this.groupIndex];
		group.Insert(this.itemIndex, element);
	}

	private bool IsDistinctFromCurrent(Element3 element)
	{
		// FooterElement and ElementContainer never pass, so on an X tie they are not added.
		if (element is FooterElement)
		{
			return false;
		}
		if (element is ElementContainer)
		{
			return false;
		}
		return this.Cursor.Current.__n3fdba35f04dc8c462986c992() != element.__n3fdba35f04dc8c462986c992();
	}
}
