/*
 * Groups layout elements into a paragraph that stores them line by line in an ElementGrid and
 * answers spatial questions about them. Each add or remove marks the paragraph dirty, and the
 * first later read of Bounds, Center, FontSize, Location, Density or Style runs Recalculate to
 * rebuild the cached aggregates from the children. The paragraph is its own enumerator over the
 * grid's cursor, so every foreach, aggregate and search shares one cursor position. Searches that
 * run in the middle of another walk save and restore that position with PushPosition and
 * PopPosition. Region, neighbour and alignment queries return ElementPositionList objects that
 * point back into the grid, so callers can remove or revisit the elements they find.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// A composite, block-level element whose children may themselves be paragraphs, as
/// FindInRegionRecursive and Compact show.
/// </summary>
internal class ParagraphElement : LayoutElement, IElementCursor, IEnumerator, IEnumerable
{
	internal ParagraphElement()
	{
		// New paragraphs start dirty, so the first aggregate read runs Recalculate, which sets
		// zero defaults when the paragraph is empty.
		this.isDirty = true;
		this.grid = new ElementGrid();
	}

	internal ParagraphElement(ArrayList elements)
	{
		this.isDirty = true;
		this.grid = new ElementGrid();
		// Each element goes through Add, so each one gets this paragraph as its parent and causes
		// its own invalidation.
		foreach (LayoutElement element in elements)
		{
			this.Add(element);
		}
	}

	internal virtual bool Add(LayoutElement element)
	{
		// Add always returns true; the grid decides which line the element lands on.
		this.grid.Add(element);
		element.SetParent(this);
		this.Invalidate();
		return true;
	}

	internal void AddAll(ParagraphElement other)
	{
		// Enumerating other resets other's shared cursor, so it must not be walked elsewhere while
		// this runs.
		foreach (ElementPosition position in other)
		{
			this.Add(position.GetElement());
		}
	}

	internal ArrayList GetElements()
	{
		ArrayList arrayList = new ArrayList();
		// Flattens the grid in line order, then in element order within each line, into a new list
		// that callers may change freely.
		for (int i = 0; i < this.grid.GetLineCount(); i++)
		{
			for (int j = 0; j < this.grid.GetLine(i).Count; j++)
			{
				arrayList.Add(this.grid.GetLine(i)[j]);
			}
		}
		return arrayList;
	}

	internal override void Invalidate()
	{
		// Clearing the cached style and setting isDirty makes the next aggregate read rebuild
		// every cached value.
		this.style = FontStyle.Undefined;
		this.isDirty = true;
		base.Invalidate();
	}

	internal override void Render(RenderTarget target)
	{
		PointF origin = this.Location;
		// The marker is a 2-unit horizontal stroke starting at Location; reading Location may
		// trigger Recalculate first.
		PointF end = new PointF(origin.X + 2f, this.Location.Y);
		LineShape marker = LineShape.Create(this.Location, end);
		marker.SetPen(new ShapePen(ShapeColor.Highlight));
		target.AddShape(marker);
		// Children render after the marker, in the grid's cursor order.
		foreach (ElementPosition position in this)
		{
			position.GetElement().Render(target);
		}
	}

	internal ElementPositionList Sort(PageElementSortDimensionEnum dimension, bool descending)
	{
		// The same list object is reused on every call, so a list returned earlier is cleared and
		// refilled by the next call.
		if (this.sortedPositions != null)
		{
			this.sortedPositions.Clear();
			this.sortedPositions.Sort(dimension, descending);
		}
		else
		{
			this.sortedPositions = new ElementPositionList(dimension, descending);
		}
		// Adds one position for every element in every line, then sorts the whole set in a single
		// pass.
		for (int i = 0; i < this.LineCount; i++)
		{
			for (int j = 0; j < this.grid.GetLine(i).Count; j++)
			{
				this.sortedPositions.Add(new ElementPosition(i, j, this.grid));
			}
		}
		this.sortedPositions.Sort(dimension, descending);
		return this.sortedPositions;
	}

	internal virtual void AddRange(ArrayList elements)
	{
		// The grid receives the whole batch in one call; parents are set afterwards and the
		// paragraph is invalidated only once.
		this.grid.AddRange(elements);
		foreach (LayoutElement element in elements)
		{
			element.SetParent(this);
		}
		this.Invalidate();
	}

	internal bool ContainsTable()
	{
		bool result = false;
		// Only direct children are checked; a table nested in a child paragraph is not found.
		foreach (ElementPosition position in this)
		{
			if (position.GetElement() is TableElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void Remove(LayoutElement element)
	{
		this.grid.Remove(element);
		this.Invalidate();
	}

	void IElementCursor.Reset()
	{
		this.grid.Reset();
	}

	public override void Reset()
	{
		this.grid.Reset();
	}

	bool IElementCursor.MoveToNextLine()
	{
		// Advances the cursor to the next line without moving to an element in it.
		return this.grid.MoveToNextLine();
	}

	bool IElementCursor.MoveNext()
	{
		// Unlike the public MoveNext, this one stays on the current line and returns false at its
		// end.
		return this.grid.MoveNext();
	}

	public override bool MoveNext()
	{
		bool result = this.grid.MoveNext();
		// When the current line runs out, skips forward line by line, including empty lines, until
		// an element is found or no lines remain.
		while (!result && this.grid.MoveToNextLine())
		{
			result = this.grid.MoveNext();
		}
		return result;
	}

	internal IElementCursor GetCursor()
	{
		// Returns this object after a reset, so every cursor handed out shares one position.
		IElementCursor cursor = this;
		cursor.Reset();
		return cursor;
	}

	public override IEnumerator GetEnumerator()
	{
		// As with GetCursor, the enumerator is the paragraph itself, so a new foreach rewinds any
		// walk that is already in progress.
		IEnumerator result = this;
		result.Reset();
		return result;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	internal bool HasCurrent()
	{
		return this.grid.HasCurrent();
	}

	internal ElementPositionList FindIntersecting(RectangleF region)
	{
		// By default an element must both intersect the region and satisfy LayoutGeometry.Contains
		// with it.
		return this.FindIntersecting(region, true);
	}

	internal ExtractedParagraph Extract(RectangleF region)
	{
		// Selects elements whose overlap with the region is more than 2 units wide and more than 2
		// units tall.
		ElementPositionList found = this.FindInRegion(region, 2f, false);
		ExtractedParagraph extracted = new ExtractedParagraph();
		foreach (ElementPosition position in found)
		{
			((ParagraphElement)extracted).Add(position.GetElement());
			// Each found element is removed from this paragraph after being copied into the
			// extracted one; Compact then drops any lines and nested paragraphs left empty.
			position.Remove();
		}
		this.Compact();
		return extracted;
	}

	internal ElementPositionList FindIntersecting(RectangleF region, bool requireContainment)
	{
		ElementPositionList result = null;
		// An empty region returns null rather than an empty list, so callers must check for null.
		if (region.IsEmpty)
		{
			return null;
		}
		result = new ElementPositionList();
		// Saving the cursor lets this search run inside another enumeration of the same paragraph
		// without disturbing it.
		this.grid.PushPosition();
		foreach (ElementPosition position in this)
		{
			RectangleF intersection = RectangleF.Intersect(position.GetElement().Bounds, region);
			// With requireContainment false, any non-empty intersection qualifies.
			if (!intersection.IsEmpty && (!requireContainment || LayoutGeometry.Contains(position.GetElement().Bounds, region)))
			{
				result.Add(position);
			}
		}
		this.grid.PopPosition();
		return result;
	}

	internal ElementPositionList FindInRegion(RectangleF region, float tolerance)
	{
		return this.FindInRegion(region, tolerance, true);
	}

	internal ElementPositionList FindInRegionRecursive(RectangleF region, float tolerance)
	{
		ElementPositionList result = new ElementPositionList();
		// Only elements that match at this level are descended into, and nested paragraphs are
		// replaced by their own matches, so the result holds only non-paragraph positions, which
		// may point into child grids.
		ElementPositionList found = this.FindInRegion(region, tolerance);
		foreach (ElementPosition position in found)
		{
			if (position.GetElement() is ParagraphElement)
			{
				result.AddRange(((ParagraphElement)position.GetElement()).FindInRegionRecursive(region, tolerance));
			}
			else
			{
				result.Add(position);
			}
		}
		return result;
	}

	/// <summary>
	/// measureOverlap picks the test: true uses IsMostlyInside, which works with area and coverage
	/// ratios, and false uses IsLargeEnough, which compares absolute intersection sizes with
	/// tolerance.
	/// </summary>
	internal ElementPositionList FindInRegion(RectangleF region, float tolerance, bool measureOverlap)
	{
		ElementPositionList result = null;
		if (region.IsEmpty)
		{
			return null;
		}
		result = new ElementPositionList();
		this.grid.PushPosition();
		foreach (ElementPosition position in this)
		{
			RectangleF intersection = RectangleF.Intersect(position.GetElement().Bounds, region);
			// Like FindIntersecting, this returns null for an empty region and keeps the caller's
			// cursor position.
			if (!intersection.IsEmpty && (measureOverlap ? IsMostlyInside(position, tolerance, intersection, region) : IsLargeEnough(tolerance, intersection)))
			{
				result.Add(position);
			}
		}
		this.grid.PopPosition();
		return result;
	}

	private static bool IsMostlyInside(ElementPosition position, float tolerance, RectangleF intersection, RectangleF region)
	{
		// Here tolerance acts as a fraction: for a 10x10 region and a 6x10 intersection the ratio
		// is 60/100 = 0.6, which passes a tolerance of 0.5.
		if (LayoutGeometry.Area(intersection) / LayoutGeometry.Area(region) > tolerance)
		{
			return true;
		}
		// The next two checks apply the same tolerance to ExtentRatio, once with the element as
		// the first argument and once with the region, each only when the matching CoverageRatio
		// is exactly 1.
		if (LayoutGeometry.CoverageRatio(position.GetElement().Bounds, region) == 1f && LayoutGeometry.ExtentRatio(position.GetElement().Bounds, region) > tolerance)
		{
			return true;
		}
		if (LayoutGeometry.CoverageRatio(region, position.GetElement().Bounds) != 1f)
		{
			return false;
		}
		return LayoutGeometry.ExtentRatio(region, position.GetElement().Bounds) > tolerance;
	}

	private static bool IsLargeEnough(float tolerance, RectangleF intersection)
	{
		// Both sides must exceed tolerance, so an intersection of 5 by 1.5 fails a tolerance of 2.
		return intersection.Width > tolerance && intersection.Height > tolerance;
	}

	internal ElementPositionList FindFirstAbove(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		// Backward search through earlier lines that stops at the first line with matches and
		// keeps going past lines that do not overlap.
		bool forward = false;
		bool stopAtFirst = true;
		return this.SearchLines(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
	}

	internal ElementPositionList FindFirstAboveAdjacent(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAtFirst = true;
		// Like FindFirstAbove, but the search also stops at the first non-empty line that does not
		// overlap the start line.
		return this.SearchLines(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, forward, stopAtFirst, true);
	}

	internal ElementPositionList FindFirstBelowAdjacent(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAtFirst = true;
		// Forward searches stop at a non-overlapping line even without the stopAtGap flag, so this
		// behaves the same as FindFirstBelow.
		return this.SearchLines(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, forward, stopAtFirst, true);
	}

	internal ElementPositionList FindFirstBelow(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAtFirst = true;
		return this.SearchLines(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
	}

	internal ElementPositionList FindBelowAndBeside(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAtFirst = false;
		// Collects matches from every overlapping line below, then adds nearby elements on the
		// position's own line except the reference.
		ElementPositionList result = this.SearchLines(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
		ArrayList sameLine = this.FindNear(position.GetElement(), this[position.GetLineIndex()], horizontalTolerance, verticalTolerance);
		foreach (int index in sameLine)
		{
			if (index != position.GetElementIndex())
			{
				// Same-line positions are merged through Include rather than appended with Add.
				result.Include(new ElementPosition(position.GetLineIndex(), index, this.grid));
			}
		}
		return result;
	}

	internal ElementPositionList FindAboveAndBeside(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAtFirst = false;
		// Mirror of FindBelowAndBeside that searches upward; with stopAtFirst false it may also
		// pass over lines that do not overlap.
		ElementPositionList result = this.SearchLines(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
		ArrayList sameLine = this.FindNear(position.GetElement(), this[position.GetLineIndex()], horizontalTolerance, verticalTolerance);
		foreach (int index in sameLine)
		{
			if (index != position.GetElementIndex())
			{
				result.Include(new ElementPosition(position.GetLineIndex(), index, this.grid));
			}
		}
		return result;
	}

	internal ElementPositionList FindAlignedLeft(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool leftSide = true;
		bool stopAtFirst = false;
		// ScanAligned does not read either tolerance; alignment is decided entirely by
		// LayoutGeometry.IsAligned.
		return this.ScanAligned(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, leftSide, stopAtFirst);
	}

	internal ElementPositionList FindAlignedRight(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool leftSide = false;
		bool stopAtFirst = false;
		return this.ScanAligned(position.GetLineIndex(), position.GetElementIndex(), verticalTolerance, horizontalTolerance, leftSide, stopAtFirst);
	}

	internal virtual bool Compact()
	{
		// Child paragraphs are compacted depth-first, and a child left with no elements is removed
		// from this grid during the walk.
		foreach (ElementPosition position in this)
		{
			if (position.GetElement() is ParagraphElement)
			{
				ParagraphElement child = (ParagraphElement)position.GetElement();
				child.Compact();
				if (child.ElementCount == 0)
				{
					position.Remove();
				}
			}
		}
		base.Invalidate();
		// The result is the grid's report from removing empty lines.
		return this.grid.RemoveEmptyLines();
	}

	internal ElementPosition GetPosition(int lineIndex, int elementIndex)
	{
		// Builds a position on this grid without checking that the indices exist.
		return new ElementPosition(lineIndex, elementIndex, this.grid);
	}

	internal void Rearrange()
	{
		this.grid.Rearrange();
	}

	internal bool IsEmpty()
	{
		bool result = true;
		// A paragraph with zero lines counts as empty, and so does one whose lines are all empty.
		for (int i = 0; i < this.grid.GetLineCount(); i++)
		{
			if (this[i].GetCount() != 0)
			{
				return false;
			}
		}
		return result;
	}

	internal void Detach(LayoutElement element)
	{
		this.grid.Detach(element);
	}

	private void DetachFromParent()
	{
		this.grid.TrimLines();
		// The loop ends only once Detach leaves GetParent returning null.
		while (this.GetParent() != null)
		{
			((ParagraphElement)this.GetParent()).Detach(this);
		}
	}

	internal static FontStyle GetCommonStyle(IEnumerable positions)
	{
		FontStyle fontStyle = FontStyle.Undefined;
		bool first = true;
		foreach (ElementPosition position in positions)
		{
			// The first element sets the style; the first later element with a different style
			// turns the result into Mixed and ends the scan, and no positions give Undefined.
			if (first)
			{
				fontStyle = position.GetElement().Style;
				first = false;
			}
			else if (fontStyle != position.GetElement().Style)
			{
				fontStyle = FontStyle.Mixed;
				break;
			}
		}
		return fontStyle;
	}

	internal static PointF GetAverageCenter(IEnumerable positions)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (ElementPosition position in positions)
		{
			LayoutElement element = position.GetElement();
			sumX += element.Center.X;
			sumY += element.Center.Y;
			count += 1f;
		}
		// With no positions, count is zero and float division gives NaN; Recalculate calls this
		// only for non-empty paragraphs.
		return new PointF(sumX / count, sumY / count);
	}

	internal static float GetAverageFontSize(IEnumerable positions)
	{
		float sum = 0f;
		int count = 0;
		foreach (ElementPosition position in positions)
		{
			LayoutElement element = position.GetElement();
			sum += element.FontSize;
			count++;
		}
		// The same empty-input case applies here: 0 divided by 0 as float gives NaN.
		return sum / (float)count;
	}

	internal static float GetDensity(IEnumerable positions, float width, float height)
	{
		float total = 0f;
		foreach (ElementPosition position in positions)
		{
			LayoutElement element = position.GetElement();
			// Images count their full area, while other elements are weighted by their own
			// Density; a 10x20 image (200) plus a 10x10 element of density 0.5 (50) in a 50x10 box
			// gives 250/500 = 0.5.
			if (element is ImageElement)
			{
				total += element.Bounds.Width * element.Bounds.Height;
			}
			else
			{
				total += element.Density * element.Bounds.Width * element.Bounds.Height;
			}
		}
		// A zero-area box returns 0 instead of dividing by zero.
		if (width * height == 0f)
		{
			return 0f;
		}
		return total / (width * height);
	}

	private ElementPositionList ScanAligned(int lineIndex, int elementIndex, float verticalTolerance, float horizontalTolerance, bool leftSide, bool stopAtFirst)
	{
		ElementPositionList result = new ElementPositionList();
		LayoutElement reference = this[lineIndex].ElementAt(elementIndex);
		bool found = false;
		// Scans every line of the paragraph, not only nearby ones, and skips the reference element
		// itself and space elements.
		for (int line = 0; line < this.LineCount; line++)
		{
			for (int index = 0; index < this.grid.GetLine(line).Count; index++)
			{
				if (line == lineIndex && index == elementIndex)
				{
					continue;
				}
				LayoutElement candidate = this[line].ElementAt(index);
				if (candidate is SpaceElement)
				{
					continue;
				}
				// When looking left, the first candidate whose right edge lies past the
				// reference's right edge ends the scan of that line.
				if (leftSide && candidate.Bounds.Right > reference.Bounds.Right)
				{
					break;
				}
				bool aligned = LayoutGeometry.IsAligned(reference, candidate);
				// Candidates on the left side need only be aligned; on the right side a candidate
				// must also start at or after the reference's left edge.
				bool onSide = leftSide || candidate.Bounds.Left >= reference.Bounds.Left;
				if (aligned && onSide)
				{
					result.Add(new ElementPosition(line, index, this.grid));
					found = true;
					if (stopAtFirst)
					{
						break;
					}
				}
			}
			// Returns as soon as a line has produced a match in stop-at-first mode; both current
			// callers pass false, so they scan every line.
			if (found && stopAtFirst)
			{
				return result;
			}
		}
		return result;
	}

	private ElementPositionList SearchLines(int lineIndex, int elementIndex, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirst)
	{
		return this.SearchLines(lineIndex, elementIndex, verticalTolerance, horizontalTolerance, forward, stopAtFirst, false);
	}

	private ElementPositionList SearchLines(int lineIndex, int elementIndex, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirst, bool stopAtGap)
	{
		ElementPositionList result = new ElementPositionList();
		// The reference stays fixed while current moves one line per iteration away from
		// lineIndex, up or down.
		LayoutElement reference = this[lineIndex].ElementAt(elementIndex);
		int current = lineIndex;
		ElementLine startLine = this[lineIndex];
		bool searching;
		do
		{
			searching = true;
			if (forward)
			{
				current++;
			}
			else
			{
				current--;
			}
			// Leaving the grid in either direction ends the search.
			if (forward ? current >= this.LineCount : current < 0)
			{
				searching = false;
			}
			else
			{
				ElementLine line = this[current];
				// Empty lines and lines with empty bounds are passed over without ending the
				// search.
				if (line.GetCount() != 0 && !line.Bounds.IsEmpty)
				{
					// Only lines that overlap the start line, as LayoutGeometry.LinesOverlap
					// defines it, are searched for nearby elements.
					if (LayoutGeometry.LinesOverlap(startLine, line))
					{
						ArrayList matches = this.FindNear(reference, line, horizontalTolerance, verticalTolerance);
						if (matches.Count != 0)
						{
							foreach (int index in matches)
							{
								result.Add(new ElementPosition(current, index, this.grid));
							}
							// In stop-at-first mode only the first overlapping line with matches
							// contributes, and it may add several positions.
							if (stopAtFirst)
							{
								searching = false;
							}
						}
					}
					else if (forward || stopAtGap)
					{
						// A non-overlapping line ends forward searches always, and backward
						// searches only when stopAtGap is set.
						searching = false;
					}
				}
			}
		}
		while (searching);
		return result;
	}

	private ArrayList FindNear(LayoutElement element, ElementLine line, float horizontalTolerance, float verticalTolerance)
	{
		ArrayList indices = new ArrayList();
		for (int i = 0; i < line.GetCount(); i++)
		{
			LayoutElement candidate = line.ElementAt(i);
			if (candidate is SpaceElement)
			{
				continue;
			}
			// A candidate matches when it is vertically closer than verticalTolerance and either
			// overlaps the element horizontally or is horizontally closer than
			// horizontalTolerance.
			if (LayoutGeometry.VerticalDistance(element, candidate) < verticalTolerance && (LayoutGeometry.OverlapsHorizontally(element, candidate) || LayoutGeometry.HorizontalDistance(element, candidate) < horizontalTolerance))
			{
				indices.Add(i);
			}
		}
		return indices;
	}

	private void Recalculate()
	{
		// Clearing isDirty first keeps the property reads made during the update, such as Bounds
		// in UpdateDensity, from starting Recalculate again.
		this.isDirty = false;
		if (!this.IsEmpty())
		{
			// The updaters enumerate the paragraph, so the caller's cursor is saved around them.
			this.grid.PushPosition();
			this.DetachFromParent();
			this.UpdateCenter();
			this.UpdateFontSize();
			this.UpdateLocation();
			this.UpdateDensity();
			this.UpdateStyle();
			this.grid.PopPosition();
			return;
		}
		// An empty paragraph gets zero and default values instead of the NaN that the averages
		// would give.
		this.center = default(PointF);
		this.fontSize = 0f;
		this.location = default(PointF);
		this.density = 0f;
		this.style = FontStyle.Undefined;
	}

	private void UpdateCenter()
	{
		this.center = ParagraphElement.GetAverageCenter(this);
	}

	private void UpdateFontSize()
	{
		this.fontSize = ParagraphElement.GetAverageFontSize(this);
	}

	private void UpdateLocation()
	{
		if (this.grid.GetLineCount() == 0 || this.grid.GetLine(0).Count == 0)
		{
			throw new InvalidOperationException("A paragraph without any words is invalid.");
		}
		// The paragraph's location is the location of the first element of the first line.
		this.location = ((LayoutElement)this.grid.GetLine(0)[0]).Location;
	}

	private void UpdateDensity()
	{
		this.density = ParagraphElement.GetDensity(this, this.Bounds.Width, this.Bounds.Height);
	}

	private void UpdateStyle()
	{
		this.style = ParagraphElement.GetCommonStyle(this);
	}

	internal int LineCount
	{
		get
		{
			return this.grid.GetLineCount();
		}
	}

	internal ElementLine this[int index]
	{
		get
		{
			// Each read wraps the grid line in a new ElementLine; writing replaces the line's
			// contents with value.ToArrayList().
			return new ElementLine(this.grid.GetLine(index));
		}
		set
		{
			this.grid.SetLine(index, value.ToArrayList());
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			// Bounds come from the grid, but reading them still runs any pending recalculation
			// first.
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.grid.GetBounds();
		}
	}

	internal override string Text
	{
		get
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < this.grid.GetLineCount(); i++)
			{
				foreach (LayoutElement element in this.grid.GetLine(i))
				{
					stringBuilder.Append(element.Text);
				}
				// A fixed string is appended after every line, including the last.
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("\u000728ע\u0038㤺ࠪ䬲䴢䄺\ue65aࠄ㼴锞㔴ߖ≔ռＸԚ㐂盀\uf61a읰", 12));
			}
			return stringBuilder.ToString();
		}
	}

	internal override PointF Center
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.center;
		}
	}

	internal override float FontSize
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.fontSize;
		}
	}

	internal override PointF Location
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.location;
		}
		set
		{
			// A stored location can be replaced by Recalculate on the next read if the paragraph
			// is dirty.
			this.location = value;
		}
	}

	internal override float Density
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.density;
		}
	}

	internal double LineDistance
	{
		get
		{
			return this.grid.GetLineDistance();
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.style;
		}
	}

	ElementPosition IElementCursor.Current
	{
		get
		{
			return this.grid.GetCurrent();
		}
	}

	public override object Current
	{
		get
		{
			return this.grid.GetCurrent();
		}
	}

	internal int ElementCount
	{
		get
		{
			// Counts elements across all lines by summing line counts, with no need for a
			// recalculation.
			int count = 0;
			for (int i = 0; i < this.grid.GetLineCount(); i++)
			{
				count += this.grid.GetLine(i).Count;
			}
			return count;
		}
	}

	internal override bool IsComposite
	{
		get
		{
			return true;
		}
	}

	internal override float Rotation
	{
		get
		{
			float result = float.NegativeInfinity;
			for (int i = 0; i < this.LineCount; i++)
			{
				// Compares the kept signed value with each line's absolute rotation, then keeps
				// the signed one: for lines with -5 then 3, -inf < 5 keeps -5, then -5 < 3 keeps
				// 3.
				if (result < Math.Abs(this[i].Rotation))
				{
					result = this[i].Rotation;
				}
			}
			// No lines leave the sentinel in place, and 0 is returned.
			if (result == float.NegativeInfinity)
			{
				return 0f;
			}
			return result;
		}
	}

	internal override string FontName
	{
		get
		{
			string text = string.Empty;
			if (this.IsEmpty())
			{
				return string.Empty;
			}
			text = this[0].ElementAt(0).FontName;
			foreach (ElementPosition position in this)
			{
				string current = position.GetElement().FontName;
				if (current != text)
				{
					text = LanvoDex.Actions.PdfNamedAction.DecodeString("\u001b", 6);
					break;
				}
			}
			return text;
		}
	}

	internal override float LineSpacing
	{
		get
		{
			if (this.IsEmpty())
			{
				return 0f;
			}
			float sum = 0f;
			for (int i = 0; i < this.LineCount; i++)
			{
				// Empty lines are included in both the sum and the divisor.
				sum += this[i].LineSpacing;
			}
			return sum / (float)this.LineCount;
		}
	}

	internal override bool IsBlock
	{
		get
		{
			return true;
		}
	}

	private bool isDirty;

	private FontStyle style;

	private PointF center;

	private float fontSize;

	private PointF location;

	private float density;

	/// <summary>
	/// Reused by Sort to hold and return the sorted positions.
	/// </summary>
	private ElementPositionList sortedPositions;

	/// <summary>
	/// Holds every child element by line and also carries the shared enumeration cursor and its
	/// saved positions.
	/// </summary>
	private ElementGrid grid;

	private static int undefinedIndex = -1;

	private static float undefinedDistance = float.PositiveInfinity;
}
