/*
 * Groups page text elements into one block and keeps two side lists of elements attached above and
 * below it, which later become superscript and subscript segments. Each constructor and merge adds
 * elements and then recomputes cached bounds that enclose the block's own elements plus both side
 * lists. Merges also reset the cached font style, which Style recomputes on demand from the share
 * of characters in each style. BuildSegments takes the sorted segments and inline elements from
 * CollectSegments and joins segments that continue one another, using gap text, into runs that
 * close at each inline element or break. Translate moves all three lists by one delta and shifts
 * the cached bounds without recomputing them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// A block of text elements together with the elements placed above (leading)
/// and below (trailing) it.
/// </summary>
internal class TextBlock : PageElementList
{
	#region Variable

	/// <summary>
	/// Elements placed above the block, created on the first AddLeadingElement call and read only
	/// when hasLeadingElements is set.
	/// </summary>
	private PageElementList leadingElements;
	private PageElementList trailingElements;
	/// <summary>
	/// These flags are set in AddLeadingElement and AddTrailingElement and never cleared; other
	/// members test the flags rather than checking the lists for null.
	/// </summary>
	private bool hasLeadingElements;
	private bool hasTrailingElements;
	/// <summary>
	/// Cached union of the block's own bounds and the bounds of every attached element, returned by
	/// Bounds and kept current by RecalculateBounds and Translate.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Cached result of ComputeFontStyle; Undefined means the next Style read must recompute it.
	/// </summary>
	private FontStyle fontStyle;

	/// <summary>
	/// Fraction of the block's characters that a style must exceed to count as dominant; the static
	/// constructor sets it to 0.7.
	/// </summary>
	private static float styleThreshold;
	/// <summary>
	/// Comparer from TextSegment that orders segments and inline elements together in
	/// CollectSegments.
	/// </summary>
	private static IComparer segmentComparer;

	#endregion
	#region Constructors

	/// <summary>
	/// Ordinary constructor with block elements as parameter
	/// </summary>
	/// <param name="cells"></param>
	internal TextBlock(PageElementList cells)
	{
		// Elements are added one at a time through the interface, and the bounds are recomputed
		// after each addition.
		for (int i = 0; i < cells.Count; i++)
		{
			((IElementList)this).Add(cells.GetElement(i));
			this.RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// For ToFlowDocument
	/// </summary>
	/// <param name="cells"></param>
	internal TextBlock(PageElementCollection cells)
	{
		// Each layout item contributes only its first element cell, and CutConvert is called on
		// the item after that cell is taken.
		foreach (ILayoutItem element in cells)
		{
			((IElementList)this).Add(element.FirstElementCell);
			element.CutConvert();
			this.RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Block built from an already structured element list.
	/// </summary>
	/// <param name="cell"></param>
	internal TextBlock(ArrayList cell)
		: base(cell)
	{
		this.RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// For ToFlowDocument
	/// Each TableCellElement to TextBlock.
	/// </summary>
	/// <param name="cells"></param>
	internal TextBlock(TableCellElement cells)
		: base((ElementBase)cells)
	{
		this.RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}
	#endregion
	#region Methods

	/// <summary>
	/// Writes the block, its bounds and the bounds of the attached elements.
	/// </summary>
	/// <param name="writer"></param>
	internal override void WriteTo(IContentWriter writer)
	{
		// Base content is written first, then the block frame, then the trailing and the leading
		// lists, each with its own bounds color.
		base.WriteTo(writer);
		ContentWriter.WriteBounds(writer, Bounds, ContentWriter.BlockColor);
		if (hasTrailingElements)
		{
			trailingElements.WriteTo(writer);
			ContentWriter.WriteBounds(writer, trailingElements.Bounds, ContentWriter.TrailingColor);
		}
		if (hasLeadingElements)
		{
			leadingElements.WriteTo(writer);
			ContentWriter.WriteBounds(writer, leadingElements.Bounds, ContentWriter.LeadingColor);
		}
	}

	/// <summary>
	/// Merges another element into this block.
	/// </summary>
	/// <param name="element"></param>
	/// <returns>false if the element could not be merged</returns>
	internal override bool MergeElement(ElementBase element)
	{
		bool merged = true;
		// Cells and inline elements go to the base merge; the other accepted kinds are copied in
		// element by element.
		if (element is TableCellElement || element is InlineElement)
		{
			base.MergeElement(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.Count; i++)
				{
					((IElementList)this).Add(block.GetElement(i));
				}
				// Attached elements of a merged block are re-added through AddTrailingElement and
				// AddLeadingElement, which flatten them into this block's side lists.
				if (block.hasTrailingElements)
				{
					for (int i = 0; i < block.trailingElements.Count; i++)
					{
						AddTrailingElement(block.trailingElements.GetElement(i));
					}
				}
				if (block.hasLeadingElements)
				{
					for (int i = 0; i < block.leadingElements.Count; i++)
					{
						AddLeadingElement(block.leadingElements.GetElement(i));
					}
				}
			}
			else
			{
				PageElementList list = element as PageElementList;
				if (list != null)
				{
					foreach (ILayoutItem item in list)
					{
						((IElementList)this).Add(item.FirstElementCell);
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group == null)
					{
						// Any other element type is refused, the block is left unchanged and false
						// is returned.
						merged = false;
					}
					else
					{
						foreach (ILayoutItem item in group)
						{
							((IElementList)this).Add(item.FirstElementCell);
						}
					}
				}
			}
		}
		// After a successful merge the bounds are rebuilt and the font style is reset so that
		// Style recomputes it.
		if (merged)
		{
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return merged;
	}

	/// <summary>
	/// Attaches an element placed above the block.
	/// </summary>
	/// <param name="element"></param>
	internal void AddLeadingElement(ElementBase element)
	{
		hasLeadingElements = true;
		if (leadingElements == null)
		{
			leadingElements = new PageElementList();
		}
		// A cell is added as it is; a text block is flattened, so its own, trailing and leading
		// elements all land in this one leading list and their nesting is lost.
		if (element is TableCellElement)
		{
			((IElementList)leadingElements).Add(element);
		}
		else if (element is TextBlock)
		{
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < block.Count; i++)
			{
				((IElementList)leadingElements).Add(block.GetElement(i));
			}
			if (block.hasTrailingElements)
			{
				for (int i = 0; i < block.trailingElements.Count; i++)
				{
					((IElementList)leadingElements).Add(block.trailingElements.GetElement(i));
				}
			}
			if (block.hasLeadingElements)
			{
				for (int i = 0; i < block.leadingElements.Count; i++)
				{
					((IElementList)leadingElements).Add(block.leadingElements.GetElement(i));
				}
			}
		}
		else
		{
			// Any other element type throws InvalidOperationException.
			throw (new InvalidOperationException("错误类型!"));
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Attaches an element placed below the block.
	/// </summary>
	/// <param name="element"></param>
	internal void AddTrailingElement(ElementBase element)
	{
		// Follows the same flattening rules as AddLeadingElement, but fills the trailing list.
		hasTrailingElements = true;
		if (trailingElements == null)
		{
			trailingElements = new PageElementList();
		}
		if (element is TableCellElement)
		{
			((IElementList)trailingElements).Add(element);
		}
		else if (element is TextBlock)
		{
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < block.Count; i++)
			{
				((IElementList)trailingElements).Add(block.GetElement(i));
			}
			if (block.hasTrailingElements)
			{
				for (int i = 0; i < block.trailingElements.Count; i++)
				{
					((IElementList)trailingElements).Add(block.trailingElements.GetElement(i));
				}
			}
			if (block.hasLeadingElements)
			{
				for (int i = 0; i < block.leadingElements.Count; i++)
				{
					((IElementList)trailingElements).Add(block.leadingElements.GetElement(i));
				}
			}
		}
		else
		{
			throw (new InvalidOperationException("错误类型!"));
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Extends the bounds to cover the leading and trailing elements.
	/// </summary>
	private void RecalculateBounds()
	{
		// Starts from the base bounds of the own elements. Leading elements can only extend the
		// rectangle upward, left or right, and trailing elements only downward, left or right.
		base.CalculateBounds();
		bounds = BoundsProvider.GetBounds();
		if (hasLeadingElements)
		{
			for (int i = 0; i < leadingElements.Count; i++)
			{
				RectangleF elementBounds = leadingElements.GetElement(i).Bounds;
				if (bounds.Top > elementBounds.Top)
				{
					// Height grows before Y moves, so the bottom edge stays fixed; for example,
					// Top 100 and Height 20 with an element Top of 90 give Height 30 and Y 90, and
					// the bottom stays at 120.
					bounds.Height += bounds.Top - elementBounds.Top;
					bounds.Y = elementBounds.Y;
				}
				if (bounds.Left > elementBounds.Left)
				{
					// Width grows before X moves, so the right edge stays fixed while the left
					// edge extends.
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if (bounds.Right < elementBounds.Right)
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
		if (hasTrailingElements)
		{
			for (int i = 0; i < trailingElements.Count; i++)
			{
				RectangleF elementBounds = trailingElements.GetElement(i).Bounds;
				// The bottom extends by increasing Height alone, leaving the top where it is.
				if (bounds.Bottom < elementBounds.Bottom)
				{
					bounds.Height += elementBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > elementBounds.Left)
				{
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if (bounds.Right < elementBounds.Right)
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sets the font style from the share of text in each style.
	/// </summary>
	private void ComputeFontStyle()
	{
		// Index 0 counts regular, 1 bold and 2 italic characters; an element with several flags
		// counts toward each of them, while totalLength counts it once.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < Count; i++)
		{
			ElementBase element = GetElement(i);
			if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += element.Text.Length;
			}
			if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += element.Text.Length;
			}
			if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += element.Text.Length;
			}
			totalLength += element.Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Each count becomes a fraction of all characters; for example, 80 bold characters out
			// of 100 give 0.8, which exceeds 0.7 and sets Bold.
			shares[i] /= totalLength;
		}
		bool found = false;
		// Every style above the threshold is OR-ed in, so overlapping flags can yield a combined
		// style such as bold and italic.
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > styleThreshold)
			{
				switch (i)
				{
					case 0:
						fontStyle |= FontStyle.Regular;
						found = true;
						break;
					case 1:
						fontStyle |= FontStyle.Bold;
						found = true;
						break;
					case 2:
						fontStyle |= FontStyle.Italic;
						found = true;
						break;
				}
			}
		}
		// When no style passes the threshold, for example 50 regular and 50 bold characters, the
		// block is marked Mixed.
		if (!found)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Builds the ordered text segments of the block.
	/// </summary>
	/// <param name="isColculateLineSpace"></param>
	/// <param name="rm"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	/// <returns></returns>
	internal ArrayList BuildSegments(bool isColculateLineSpace, RecognitionMode rm, float width, float height)
	{
		// An empty block yields an empty list.
		ArrayList textset = new ArrayList();
		if (IsEmpty())
		{
			return textset;
		}
		ArrayList pea = CollectSegments(isColculateLineSpace);
		// sb buffers the text of the current run, ft is the pending segment, preFT is the one
		// before it, sbBaseLength counts the inserted gap characters that are later added to the
		// content offset, and position is threaded through every GetGapText call.
		StringBuilder sb = new StringBuilder(Count);
		TextSegment ft = null;
		TextSegment preFT = null;
		int sbBaseLength = 0;
		float position = 0f;
		for (int i = 0; i < pea.Count; i++)
		{
			TextSegment curFT = pea[i] as TextSegment;
			if (curFT == null)
			{
				InlineElement inline = pea[i] as InlineElement;
				if (inline != null)
				{
					// An inline element closes the current run: the buffered text is flushed into
					// ft, and ft is emitted before the inline.
					if (ft != null)
					{
						sb.Append(ft.Text);
						// In the default recognition mode only, spaces fill the distance from ft's
						// right edge to the inline's right edge, measured in ft's character
						// widths. For example, 25 over 10 gives ratio 2.5: floor 2, fraction 0.5
						// not above 0.6, so two spaces; 2.7 gives three, and anything up to 0.6
						// gives none.
						if (rm == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							double ratio = (inline.Bounds.Right - ft.Bounds.Right) / ft.CharWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							sb.Append(spaces.ToString());
						}
						ft.SetText(sb.ToString());
						ft.SetContentOffSet(ft.ContentOffSet + sbBaseLength);
						if (ft.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							ft.SetBaseStyle(curFT.BaseStyle);
						}
						textset.Add(ft);
					}
					// State is cleared so the segment after the inline starts a new run.
					preFT = null;
					ft = null;
					textset.Add(inline);
					sb.Length = 0;
					sbBaseLength = 0;
					continue;
				}
			}
			else
			{
				// Only the first item in sorted order gets leading gap text, measured against the
				// given width.
				if (i == 0)
				{
					string leading = curFT.GetGapText(width, height, ref position);
					if (leading.Length > 0)
					{
						curFT.SetText(string.Concat(leading, curFT.Text));
					}
				}
				if (ft != null)
				{
					sb.Append(ft.Text);
					// The gap from the pending segment's right edge is appended to the run and
					// counted in sbBaseLength.
					string gap = curFT.GetGapText(ft.Left + ft.Size.Width, height, ref position);
					sbBaseLength += gap.Length;
					if (gap.Length > 0)
					{
						sb.Append(gap);
					}
					// A segment that does not continue ft closes the run: ft takes the whole
					// buffer and the shifted offset and is emitted. Otherwise ft's text stays
					// buffered and the last segment of the run later carries it.
					if (!curFT.IsContinuationOf(ft))
					{
						ft.SetText(sb.ToString());
						ft.SetContentOffSet(ft.ContentOffSet + sbBaseLength);
						sb.Length = 0;
						sbBaseLength = 0;
						// A superscript or subscript segment takes the base style of the segment
						// that follows it.
						if (ft.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							ft.SetBaseStyle(curFT.BaseStyle);
						}
						textset.Add(ft);
					}
				}
			}
			// preFT remembers the segment before the pending one; the final gap after the loop is
			// measured from it.
			if (ft != null)
			{
				preFT = ft;
			}
			ft = curFT;
		}
		// ft is null when the last sorted item was an inline element, so nothing is pending.
		if (ft == null)
		{
			return textset;
		}
		// A run still buffered is prepended, together with the final gap, to the last segment's
		// text, and that segment's offset is shifted by the counted gap length.
		if (sb.Length != 0 && preFT != null)
		{
			string lastGap = preFT.GetGapText(ft.Left + ft.Size.Width, height, ref position);
			if (lastGap == LanvoDex.Actions.PdfNamedAction.DecryptString("", 13))
			{
				sbBaseLength++;
			}
			ft.SetContentOffSet(ft.ContentOffSet + sbBaseLength);
			ft.SetText(string.Concat(sb.ToString(), lastGap, ft.Text));
		}
		textset.Add(ft);
		return textset;
	}

	/// <summary>
	/// Collects the text segments of the leading, trailing and own elements in sorted order.
	/// </summary>
	/// <param name="isColculateLineSpace"></param>
	/// <returns></returns>
	private ArrayList CollectSegments(bool isColculateLineSpace)
	{
		// Leading cells become Superscript segments, trailing cells Subscript segments and own
		// cells Regular segments; own inline elements are added as they are, and items of any
		// other kind are skipped.
		ArrayList arrayList = new ArrayList();
		if (hasLeadingElements)
		{
			foreach (ILayoutItem item in leadingElements)
			{
				TableCellElement cell = item.FirstElementCell as TableCellElement;
				if (cell != null)
				{
					arrayList.Add(new TextSegment(cell, isColculateLineSpace, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailingElements)
		{
			foreach (ILayoutItem item in trailingElements)
			{
				TableCellElement cell = item.FirstElementCell as TableCellElement;
				if (cell != null)
				{
					arrayList.Add(new TextSegment(cell, isColculateLineSpace, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ILayoutItem item in this)
		{
			TableCellElement cell = item.FirstElementCell as TableCellElement;
			if (cell != null)
			{
				arrayList.Add(new TextSegment(cell, isColculateLineSpace, SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineElement inline = item.FirstElementCell as InlineElement;
				if (inline != null)
				{
					arrayList.Add(inline);
				}
			}
		}
		// The final order comes from the comparer, not from the order in which the items were
		// added.
		arrayList.Sort(segmentComparer);
		return arrayList;
	}
	#endregion
	#region Properties

	/// <summary>
	/// Bounds of the block including the attached elements
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// The trailing elements followed by the leading elements
	/// </summary>
	internal PageElementCollection Duplicate
	{
		// Holds only the attached elements, trailing before leading, and excludes the block's own
		// elements; the collection is empty when nothing is attached.
		get
		{
			PageElementCollection items = new PageElementCollection();
			if (hasTrailingElements)
			{
				foreach (ILayoutItem item in trailingElements)
				{
					items.Add(item);
				}
			}
			if (hasLeadingElements)
			{
				foreach (ILayoutItem item in leadingElements)
				{
					items.Add(item);
				}
			}
			return items;
		}
	}

	/// <summary>
	/// Text of all elements of the block, in sorted order
	/// </summary>
	internal override string Text
	{
		get
		{
			// With nothing attached the base text is returned directly; otherwise the elements of
			// all three lists are sorted with ElementSorter and concatenated, followed by a suffix
			// from PdfNamedAction.DecryptString.
			if (!(hasTrailingElements || hasLeadingElements))
			{
				return base.Text;
			}
			ArrayList list = new ArrayList();
			for (int i = 0; i < Count; i++)
			{
				list.Add(GetElement(i));
			}
			if (hasTrailingElements)
			{
				for (int i = 0; i < trailingElements.Count; i++)
				{
					list.Add(trailingElements.GetElement(i));
				}
			}
			if (hasLeadingElements)
			{
				for (int i = 0; i < leadingElements.Count; i++)
				{
					list.Add(leadingElements.GetElement(i));
				}
			}
			ElementSorter.Sort(list);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < list.Count; i++)
			{
				stringBuilder.Append(((ElementBase)list[i]).Text);
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Dominant font style of the block
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			// Computed once and cached until a merge resets it to Undefined.
			if (fontStyle == FontStyle.Undefined)
			{
				ComputeFontStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// Location of the first element
	/// </summary>
	internal override PointF Location
	{
		get
		{
			// A block with no own elements falls back to the first trailing element, then to the
			// first leading one; a block with no elements at all throws.
			if (Count != 0)
			{
				return base.Location;
			}
			if (hasTrailingElements)
			{
				return trailingElements.GetElement(0).Location;
			}
			if (hasLeadingElements)
			{
				return leadingElements.GetElement(0).Location;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
		}
	}

	/// <summary>
	/// Moves the block and its attached elements to the given location.
	/// </summary>
	/// <param name="location"></param>
	internal override void Translate(PointF location)
	{
		// The delta is measured from the base location of the block's own elements and applied to
		// all three lists.
		PointF delta = new PointF(location.X - base.Location.X, location.Y - base.Location.Y);
		Offset(delta);
		if (hasTrailingElements)
		{
			trailingElements.Offset(delta);
		}
		if (hasLeadingElements)
		{
			leadingElements.Offset(delta);
		}
		// The cached bounds are shifted by the same delta rather than recomputed, because every
		// part moved equally.
		bounds.X += delta.X;
		bounds.Y += delta.Y;
	}

	internal bool HasTrailingElements
	{
		get
		{
			return hasTrailingElements;
		}
	}

	internal bool HasLeadingElements
	{
		get
		{
			return hasLeadingElements;
		}
	}
	#endregion

	/// <summary>
	/// Sets the threshold and the comparer once, before any instance uses them.
	/// </summary>
	static TextBlock()
	{
		styleThreshold = 0.7f;
		segmentComparer = TextSegment.CreateComparer();
	}
}
