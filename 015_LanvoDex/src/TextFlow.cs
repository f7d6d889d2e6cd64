/*
 * Groups layout elements into lines and keeps a cursor over them. `lines` holds one ArrayList per
 * line, and `lineIndex`/`itemIndex` mark the cursor, which `AdvanceLine` and `MoveToNextItem` move
 * while skipping EmptyCell items. `PlaceItem` saves the cursor and scans from the top until the
 * element joins a line, either sorted by X or merged into the last figure, or starts a new line.
 * `ExpandBounds` grows a cached rectangle as elements arrive, and `GetBounds` builds it lazily
 * when it is empty. Every `SavePosition` must be paired with a `RestorePosition`, and a static
 * switch, off by default, gates the equal-X insert path.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class TextFlow
{
	private static bool s_flag;

	/// <summary>
	/// Cursor line and item positions; -1 means before the first line or item.
	/// </summary>
	private int lineIndex;

	private int itemIndex;

	private RectangleF bounds;

	/// <summary>
	/// Each entry is an ArrayList of LayoutElement objects forming one line.
	/// </summary>
	private readonly ArrayList lines = new ArrayList();

	/// <summary>
	/// Holds (line, item) pairs pushed by SavePosition, so saves can nest.
	/// </summary>
	private readonly Stack positionStack = new Stack();

	private static bool s_layoutDisabled;

	private static readonly string s_primaryKeyLabel;

	private static readonly string s_secondaryKeyLabel;

	private static readonly float s_tolerance;

	internal TextFlow()
	{
		Reset();
	}

	/// <summary>
	/// Strips EmptyCell items from every line and drops lines left empty. Each RemoveAt is followed
	/// by stepping the index back so the element that slides into that slot is still checked.
	/// Returns true only when a whole line was dropped, not when just cells were removed.
	/// </summary>
	internal bool RemoveSpecialItems()
	{
		bool removed = false;
		for (int lineNo = 0; lineNo < GetLineCount(); lineNo++)
		{
			ArrayList line = (ArrayList)lines[lineNo];
			for (int i = 0; i < line.Count; i++)
			{
				LayoutElement element = (LayoutElement)line[i];
				if (element is EmptyCell)
				{
					line.RemoveAt(i);
					i--;
				}
			}
			if (line.Count == 0)
			{
				lines.RemoveAt(lineNo);
				lineNo--;
				removed = true;
			}
		}
		return removed;
	}

	/// <summary>
	/// Pushes the line index first so that RestorePosition can pop the item index first.
	/// </summary>
	internal void SavePosition()
	{
		positionStack.Push(lineIndex);
		positionStack.Push(itemIndex);
	}

	internal void RestorePosition()
	{
		itemIndex = (int)positionStack.Pop();
		lineIndex = (int)positionStack.Pop();
	}

	internal void AddLine(ArrayList line)
	{
		lines.Add(line);
	}

	internal void AddItem(LayoutElement element)
	{
		PlaceItem(element, false);
	}

	/// <summary>
	/// Only the first line whose scan finds a non-EmptyCell item is compared with the element. The
	/// element joins that line when it is on the same row and has a similar unit size; otherwise a
	/// new line is inserted before it. The cursor is saved and restored, so callers keep their
	/// position.
	/// </summary>
	internal void PlaceItem(LayoutElement element, bool mergeFigures)
	{
		SavePosition();
		bool placed = false;
		Reset();
		while (!placed && AdvanceLine())
		{
			if (!MoveToNextItem())
			{
				placed = TryFillEmptyLine(element);
				continue;
			}
			bool compatible = LayoutGeometry.HasSimilarUnitSize(element, GetCursor().Current);
			PointF location = element.IsEnabled();
			// Two rows match when the IsEnabled Y values fall within s_tolerance or the bound tops
			// fall within 1.5.
			bool sameRow = LayoutGeometry.IsNearlyEqualWithin(location.Y, GetCursor().Current.IsEnabled().Y, s_tolerance)
				|| LayoutGeometry.IsNearlyEqualWithin(element.Bounds().Y, GetCursor().Current.Bounds().Y, 1.5);
			if (sameRow && compatible)
			{
				bool isBox = element is PageElementBox || GetCursor().Current is PageElementBox;
				InsertIntoLine(element, mergeFigures, isBox);
			}
			else
			{
				ArrayList line = new ArrayList();
				line.Add(element);
				lines.Insert(lineIndex, line);
			}
			placed = true;
		}
		// No usable line was found, so the element goes on a new last line.
		if (!placed)
		{
			AppendNewLine(element);
		}
		ExpandBounds(element);
		RestorePosition();
	}

	internal void AddItems(ArrayList elements)
	{
		foreach (object item in elements)
		{
			AddItem(item as LayoutElement);
		}
	}

	internal bool AdvanceLine()
	{
		if (lineIndex < lines.Count - 1)
		{
			lineIndex++;
			itemIndex = -1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false on an unpositioned cursor or at the line's end. In the end case `itemIndex` is
	/// left one past the last item, which lets Insert append.
	/// </summary>
	internal bool MoveToNextItem()
	{
		if (lineIndex == -1)
		{
			return false;
		}
		bool hasNext;
		do
		{
			hasNext = itemIndex < ((ArrayList)lines[lineIndex]).Count - 1;
			itemIndex++;
			if (!hasNext)
			{
				return false;
			}
			GetCursor().Advance();
		}
		while (GetCursor().Current is EmptyCell);
		return true;
	}

	/// <summary>
	/// Searches for the line whose first element has the same IsEnabled Y as the given element,
	/// then removes the element from it by reference.
	/// </summary>
	internal void RemoveItem(LayoutElement element)
	{
		ArrayList line = null;
		for (int i = 0; i < lines.Count; i++)
		{
			line = (ArrayList)lines[i];
			PointF location = element.IsEnabled();
			if (location.Y == ((LayoutElement)line[0]).IsEnabled().Y)
			{
				break;
			}
		}
		if (line != null)
		{
			line.Remove(element);
		}
	}

	internal void Reset()
	{
		lineIndex = -1;
		itemIndex = -1;
	}

	internal void Clear()
	{
		lines.Clear();
	}

	/// <summary>
	/// Widens before moving X and Y so the opposite edge stays put. Example: X=10, W=20 and element
	/// left 5 give W=25, X=5, with the right edge staying at 30. RectangleF.IsEmpty is true for
	/// zero width or height, so a flat rectangle is replaced outright.
	/// </summary>
	internal void ExpandBounds(LayoutElement element)
	{
		if (bounds.IsEmpty)
		{
			bounds = element.Bounds();
			return;
		}
		RectangleF elementBounds = element.Bounds();
		if (elementBounds.Left < bounds.Left)
		{
			bounds.Width += bounds.Left - elementBounds.Left;
			bounds.X = elementBounds.X;
		}
		if (elementBounds.Right > bounds.Right)
		{
			bounds.Width += elementBounds.Right - bounds.Right;
		}
		if (elementBounds.Top < bounds.Top)
		{
			bounds.Height += bounds.Top - elementBounds.Top;
			bounds.Y = elementBounds.Y;
		}
		if (elementBounds.Bottom > bounds.Bottom)
		{
			bounds.Height += elementBounds.Bottom - bounds.Bottom;
		}
	}

	/// <summary>
	/// Rebuilds the cache from scratch by unioning all non-EmptyCell bounds. Empty bounds are
	/// skipped once a total exists.
	/// </summary>
	internal void RecalculateBounds()
	{
		RectangleF total = default(RectangleF);
		foreach (ArrayList line in lines)
		{
			foreach (LayoutElement element in line)
			{
				if (element is EmptyCell)
				{
					continue;
				}
				if (total.IsEmpty)
				{
					total = element.Bounds();
				}
				else if (!element.Bounds().IsEmpty)
				{
					total = RectangleF.Union(element.Bounds(), total);
				}
			}
		}
		bounds = total;
	}

	/// <summary>
	/// Walks backward so that RemoveAt never shifts entries still to be visited. Empty lines are
	/// dropped, and the method returns false in every case.
	/// </summary>
	internal bool RemoveKeyedItems()
	{
		for (int lineNo = GetLineCount() - 1; lineNo >= 0; lineNo--)
		{
			ArrayList line = this[lineNo];
			for (int i = line.Count - 1; i >= 0; i--)
			{
				if (((LayoutElement)line[i]).Label() == s_primaryKeyLabel || ((LayoutElement)line[i]).Label() == s_secondaryKeyLabel)
				{
					line.RemoveAt(i);
				}
			}
			if (line.Count != 0)
			{
				this[lineNo] = line;
			}
			else
			{
				lines.RemoveAt(lineNo);
			}
		}
		return false;
	}

	private void AppendNewLine(LayoutElement element)
	{
		ArrayList line = new ArrayList();
		line.Add(element);
		lines.Add(line);
	}

	/// <summary>
	/// With several lines, the empty line is dropped and `lineIndex` steps back so the next
	/// AdvanceLine lands on the line that took its slot. The method then returns false to keep
	/// scanning. A sole line receives the element.
	/// </summary>
	private bool TryFillEmptyLine(LayoutElement element)
	{
		bool single = lines.Count == 1;
		if (!single)
		{
			lines.RemoveAt(lineIndex);
			lineIndex--;
			return single;
		}
		ArrayList line = (ArrayList)lines[lineIndex];
		line.Add(element);
		return single;
	}

	/// <summary>
	/// Steps through the line to insert the element before the first item, or ScriptGroup member,
	/// with a larger X. On a nearly equal X, a non-box takes the checked insert, while a box is
	/// nudged right by half of s_tolerance and then appended. If no spot is found, the element is
	/// appended or merged into the last sequence.
	/// </summary>
	private void InsertIntoLine(LayoutElement element, bool mergeFigures, bool isBox)
	{
		bool inserted = false;
		do
		{
			ScriptGroup group = GetCursor().Current as ScriptGroup;
			if (group != null)
			{
				IEnumerator enumerator = group.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ListCursor cursor = (ListCursor)enumerator.Current;
						PointF location = element.IsEnabled();
						if (location.X < cursor.Current.IsEnabled().X)
						{
							((ArrayList)lines[lineIndex]).Insert(itemIndex, element);
							return;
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
				// No group member lay to the right, so the loop moves on to the next item.
				continue;
			}
			PointF elementLocation = element.IsEnabled();
			if (elementLocation.X < GetCursor().Current.IsEnabled().X)
			{
				((ArrayList)lines[lineIndex]).Insert(itemIndex, element);
				inserted = true;
				break;
			}
			if (LayoutGeometry.IsNearlyEqual(element.IsEnabled().X, GetCursor().Current.IsEnabled().X))
			{
				if (!isBox)
				{
					InsertAtCursorChecked(element);
					inserted = true;
				}
				else
				{
					PointF shifted = element.IsEnabled();
					shifted.X += s_tolerance / 2f;
					element.SetPosition(shifted);
				}
				break;
			}
		}
		while (MoveToNextItem());
		if (inserted)
		{
			return;
		}
		ArrayList currentLine = (ArrayList)lines[lineIndex];
		bool merged = false;
		if (mergeFigures)
		{
			PageElementSequence last = currentLine[currentLine.Count - 1] as PageElementSequence;
			PageElementSequence figure = element as PageElementSequence;
			if (last != null && figure != null)
			{
				merged = TryMerge(last, figure);
			}
			if (merged)
			{
				// The merged content now lives in `last`, so the emptied figure is not added.
				figure.Clear();
			}
		}
		if (!merged)
		{
			currentLine.Add(element);
		}
	}

	/// <summary>
	/// Two nulls count as equal and one null as unequal. Otherwise family, style and size must all
	/// match exactly.
	/// </summary>
	internal static bool AreEquivalent(FontMetrics2 first, FontMetrics2 second)
	{
		if (first == null || second == null)
		{
			return (object)first == (object)second;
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

	/// <summary>
	/// The margin is 0.5 without a font, or 5% of the font size. For example, size 12 gives 0.6 on
	/// each side.
	/// </summary>
	internal static bool ContainsWithMargin(RectangleF outer, RectangleF inner, FontMetrics2 font)
	{
		RectangleF area = outer;
		float margin = 0.5f;
		if (font != null)
		{
			margin = font.Size * 0.05f;
		}
		area.Inflate(margin, margin);
		return area.Contains(inner);
	}

	private bool TryMerge(PageElementSequence first, PageElementSequence second)
	{
		if (!AreEquivalent(first.Font, second.Font))
		{
			return false;
		}
		RectangleF secondBounds = second.Bounds();
		// Sequences whose horizontal gap reaches the label width of the first font are kept apart.
		if (!(secondBounds.Left - first.Bounds().Right < LayoutGeometry.MeasureLabelWidth(first.Font)))
		{
			return false;
		}
		// Refuses when the second lies inside the first but not the reverse.
		if (ContainsWithMargin(first.Bounds(), second.Bounds(), first.Font)
			&& !ContainsWithMargin(second.Bounds(), first.Bounds(), first.Font))
		{
			return false;
		}
		first.Merge(second);
		return true;
	}

	/// <summary>
	/// s_layoutDisabled starts true, so SetLayoutEnabled(true) must run before this path or it
	/// throws.
	/// </summary>
	private void InsertAtCursorChecked(LayoutElement element)
	{
		if (s_layoutDisabled)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		InsertAtCursor(element);
	}

	/// <summary>
	/// Nudges the element right by 0.025 while its X nearly equals the current item's X, advancing
	/// each time. If the line runs out, it is inserted at the end.
	/// </summary>
	private void InsertAtCursor(LayoutElement element)
	{
		if (!IsDistinctFromCurrent(element))
		{
			return;
		}
		do
		{
			PointF location = element.IsEnabled();
			if (!LayoutGeometry.IsNearlyEqual(location.X, GetCursor().Current.IsEnabled().X))
			{
				break;
			}
			element.SetPosition(new PointF(element.IsEnabled().X + 0.025f, element.IsEnabled().Y));
		}
		while (MoveToNextItem());
		((ArrayList)lines[lineIndex]).Insert(itemIndex, element);
	}

	/// <summary>
	/// Boxes, groups and items with the same label as the cursor item are never inserted here.
	/// </summary>
	private bool IsDistinctFromCurrent(LayoutElement element)
	{
		if (element is ElementBox)
		{
			return false;
		}
		if (element is ElementGroup2)
		{
			return false;
		}
		return GetCursor().Current.Label() != element.Label();
	}

	internal ArrayList this[int index]
	{
		get
		{
			return (ArrayList)lines[index];
		}
		set
		{
			lines[index] = value;
		}
	}

	/// <summary>
	/// Builds a fresh ListCursor from the current indices on each call.
	/// </summary>
	internal ListCursor GetCursor()
	{
		return new ListCursor(lineIndex, itemIndex, this);
	}

	internal int GetLineCount()
	{
		return lines.Count;
	}

	/// <summary>
	/// Computes the cache lazily while preserving the caller's cursor.
	/// </summary>
	internal RectangleF GetBounds()
	{
		if (bounds.IsEmpty)
		{
			SavePosition();
			Reset();
			while (AdvanceLine())
			{
				while (MoveToNextItem())
				{
					ExpandBounds(GetCursor().Current);
				}
			}
			RestorePosition();
		}
		return bounds;
	}

	/// <summary>
	/// Static, so the setting applies to every instance.
	/// </summary>
	internal static void SetLayoutEnabled(bool enabled)
	{
		s_layoutDisabled = !enabled;
	}

	internal static bool GetLayoutEnabled()
	{
		return !s_layoutDisabled;
	}

	/// <summary>
	/// Collects gaps under 1 between neighbours and returns mean plus 1.8 standard deviations, or 0
	/// when there are none. For example, mean 0.2 and deviation 0.1 give 0.38.
	/// </summary>
	internal double MeasureSpacing()
	{
		ArrayList spacings = new ArrayList();
		for (int lineNo = 0; lineNo < GetLineCount(); lineNo++)
		{
			ArrayList line = (ArrayList)lines[lineNo];
			if (line.Count <= 1)
			{
				continue;
			}
			for (int i = 1; i < line.Count; i++)
			{
				LayoutElement previous = (LayoutElement)line[i - 1];
				LayoutElement next = (LayoutElement)line[i];
				double spacing = LayoutGeometry.GetHorizontalGap(previous, next);
				if (spacing < 1d)
				{
					spacings.Add(spacing);
				}
			}
		}
		double mean = 0d;
		double deviation = 0d;
		if (spacings.Count != 0)
		{
			LayoutMetrics.MeanAndStdDev(spacings, out mean, out deviation);
		}
		return mean + 1.8f * deviation;
	}

	static TextFlow()
	{
		s_flag = false;
		s_layoutDisabled = true;
		s_primaryKeyLabel = LanvoDex.Actions.PdfNamedAction.b("", 18);
		s_secondaryKeyLabel = LanvoDex.Actions.PdfNamedAction.b("", 18);
		// Used for row matching and halved when nudging boxes.
		s_tolerance = 0.15f;
	}
}
