/*
 * Holds a text line as a main element list plus optional separate superscript and subscript lists,
 * merges other lines and groups into it, and turns its content into ordered text segments.
 * Constructors, merges and appends all recompute the cached bounds, which start from an empty
 * rectangle and grow to cover the superscript and subscript elements. The style field caches a
 * dominant font style that Style computes on demand, and a successful merge resets it to
 * Undefined. SplitIntoSegments collects regular, superscript and subscript runs plus inline
 * objects, sorts them, and joins runs that continue each other using computed spaces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class LineBox : ElementList
{
	/// <summary>
	/// A style counts as dominant only when its runs cover more than 70% of the line's characters;
	/// for example, 80 bold characters out of 100 gives 0.8, which passes.
	/// </summary>
	private static readonly float StyleShareThreshold = 0.7f;

	private static readonly IComparer SegmentComparer = TextSegment.CreateComparer();

	private bool hasSuperscript;

	private bool hasSubscript;

	private ElementList superscripts;

	private ElementList subscripts;

	private RectangleF bounds;

	private FontStyle style;

	/// <summary>
	/// Copies the elements in list order and recomputes the bounds after each one is added.
	/// </summary>
	internal LineBox(ElementList elements)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			Add(elements.GetElement(i));
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Each holder is released right after its element is taken into this line.
	/// </summary>
	internal LineBox(ElementHolderCollection holders)
	{
		foreach (ElementHolder holder in holders)
		{
			Add(holder.Element);
			holder.Release();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal LineBox(ArrayList items)
		: base(items)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal LineBox(TextRun run)
		: base((LayoutElement)run)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// The node is marked with the line bounds, and also with the subscript and superscript bounds
	/// when those lists exist, so one node can carry up to three marks.
	/// </summary>
	internal override void AddItem(ContentNode node)
	{
		base.AddItem(node);
		RegionMarker.Mark(node, Bounds, RegionMarker.Line);
		if (hasSubscript)
		{
			subscripts.AddItem(node);
			RegionMarker.Mark(node, subscripts.Bounds, RegionMarker.Subscript);
		}
		if (hasSuperscript)
		{
			superscripts.AddItem(node);
			RegionMarker.Mark(node, superscripts.Bounds, RegionMarker.Superscript);
		}
	}

	/// <summary>
	/// A TextRun or InlineObject goes to the base merge and counts as merged whatever that returns.
	/// Another LineBox adds its regular elements here, its subscripts through AppendSubscript and
	/// its superscripts through AppendRegular. Element lists and groups add their holders'
	/// elements. Any other type leaves the line unchanged and returns false.
	/// </summary>
	internal override bool TryMerge(LayoutElement element)
	{
		bool merged = true;
		if (element is TextRun || element is InlineObject)
		{
			base.TryMerge(element);
		}
		else
		{
			LineBox line = element as LineBox;
			if (line != null)
			{
				for (int i = 0; i < line.Count; i++)
				{
					Add(line.GetElement(i));
				}
				if (line.hasSubscript)
				{
					for (int i = 0; i < line.subscripts.Count; i++)
					{
						AppendSubscript(line.subscripts.GetElement(i));
					}
				}
				if (line.hasSuperscript)
				{
					for (int i = 0; i < line.superscripts.Count; i++)
					{
						AppendRegular(line.superscripts.GetElement(i));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementHolder holder in list)
					{
						Add(holder.Element);
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementHolder holder in group)
						{
							Add(holder.Element);
						}
					}
					else
					{
						merged = false;
					}
				}
			}
		}
		// Refreshing bounds and clearing the cached style only on success makes the next Style
		// read recompute from the new content.
		if (merged)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}
		return merged;
	}

	/// <summary>
	/// Fills the superscript list, creating it on first use. A TextRun is added as is, and a
	/// LineBox is flattened, so its regular, subscript and superscript elements all land in this
	/// one list. Any other type throws.
	/// </summary>
	internal void AppendRegular(LayoutElement element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (element is TextRun)
		{
			superscripts.Add(element);
		}
		else
		{
			if (!(element is LineBox))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 18));
			}
			LineBox line = (LineBox)element;
			for (int i = 0; i < line.Count; i++)
			{
				superscripts.Add(line.GetElement(i));
			}
			if (line.hasSubscript)
			{
				for (int i = 0; i < line.subscripts.Count; i++)
				{
					superscripts.Add(line.subscripts.GetElement(i));
				}
			}
			if (line.hasSuperscript)
			{
				for (int i = 0; i < line.superscripts.Count; i++)
				{
					superscripts.Add(line.superscripts.GetElement(i));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AppendRegular for the subscript list, flattening every list of a given LineBox into
	/// the subscripts.
	/// </summary>
	internal void AppendSubscript(LayoutElement element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (element is TextRun)
		{
			subscripts.Add(element);
		}
		else
		{
			if (!(element is LineBox))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 6));
			}
			LineBox line = (LineBox)element;
			for (int i = 0; i < line.Count; i++)
			{
				subscripts.Add(line.GetElement(i));
			}
			if (line.hasSubscript)
			{
				for (int i = 0; i < line.subscripts.Count; i++)
				{
					subscripts.Add(line.subscripts.GetElement(i));
				}
			}
			if (line.hasSuperscript)
			{
				for (int i = 0; i < line.superscripts.Count; i++)
				{
					subscripts.Add(line.superscripts.GetElement(i));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Superscript boxes may raise the top edge, and subscript boxes may lower the bottom edge.
	/// Both kinds may widen the left and right edges. For example, with bounds from 10 to 50 and a
	/// box from 5 to 60, X moves to 5 and the width grows 40 to 45, then to 55.
	/// </summary>
	private void UpdateBounds()
	{
		base.RefreshBounds();
		bounds = RectangleHelper.Empty();
		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.Count; i++)
			{
				RectangleF box = superscripts.GetElement(i).Bounds;
				if (bounds.Top > box.Top)
				{
					bounds.Height += bounds.Top - box.Top;
					bounds.Y = box.Y;
				}
				if (bounds.Left > box.Left)
				{
					bounds.Width += bounds.Left - box.Left;
					bounds.X = box.X;
				}
				if (bounds.Right < box.Right)
				{
					bounds.Width += box.Right - bounds.Right;
				}
			}
		}
		if (hasSubscript)
		{
			for (int i = 0; i < subscripts.Count; i++)
			{
				RectangleF box = subscripts.GetElement(i).Bounds;
				if (bounds.Bottom < box.Bottom)
				{
					bounds.Height += box.Bottom - bounds.Bottom;
				}
				if (bounds.Left > box.Left)
				{
					bounds.Width += bounds.Left - box.Left;
					bounds.X = box.X;
				}
				if (bounds.Right < box.Right)
				{
					bounds.Width += box.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Flags are tested independently, so a run that is both bold and italic adds its length to
	/// both shares. For example, with 100 characters of which 75 are bold and 90 are italic, Bold
	/// and Italic are both ORed in. When no share passes, the style becomes Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < Count; i++)
		{
			LayoutElement element = GetElement(i);
			int length = element.Text.Length;
			if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += length;
			}
			if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += length;
			}
			if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += length;
			}
			totalLength += length;
		}
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= totalLength;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > StyleShareThreshold)
			{
				switch (i)
				{
				case 0:
					style |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					style |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					style |= FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Returns an ordered mix of TextSegment and InlineObject items. Segments that continue one
	/// another are gathered into a shared buffer joined by computed gap spaces. A segment is
	/// emitted with the buffered text once the next item does not continue it. The remainder is
	/// passed by reference so that fractional space widths carry over between gap calculations.
	/// </summary>
	internal ArrayList SplitIntoSegments(bool preserveLayout, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty)
		{
			return result;
		}
		ArrayList items = CollectSegments(preserveLayout);
		StringBuilder text = new StringBuilder(Count);
		TextSegment current = null;
		TextSegment previous = null;
		int addedSpaces = 0;
		float remainder = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextSegment segment = items[index] as TextSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first item gets indentation, measured from the supplied line start.
					string leading = segment.GetLeadingSpaces(lineStart, spaceWidth, ref remainder);
					if (leading.Length > 0)
					{
						segment.Text = leading + segment.Text;
					}
				}
				if (current != null)
				{
					text.Append(current.Text);
					// The gap is measured from the right edge of the pending segment to this
					// segment.
					string gap = segment.GetLeadingSpaces(current.Left + current.Size.Width, spaceWidth, ref remainder);
					addedSpaces += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!segment.IsContinuationOf(current))
					{
						current.Text = text.ToString();
						current.CharCount += addedSpaces;
						text.Length = 0;
						addedSpaces = 0;
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							// A pending superscript or subscript segment takes the anchor of the
							// segment that follows it.
							current.Anchor = segment.Anchor;
						}
						result.Add(current);
					}
				}
			}
			else
			{
				InlineObject inline = items[index] as InlineObject;
				if (inline != null)
				{
					if (current != null)
					{
						text.Append(current.Text);
						// In Normal mode the distance to the object is turned into spaces using
						// the average character width. For example, a ratio of 3.7 gives 3 whole
						// spaces, and the fraction 0.7 exceeds 0.6, so 4 spaces are added. A ratio
						// of 0.5 adds none.
						if (mode == RecognitionMode.Normal)
						{
							StringBuilder padding = new StringBuilder();
							float distance = inline.Bounds.Right - current.Bounds.Right;
							double ratio = distance / current.AverageCharWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int spaces = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < spaces; i++)
								{
									padding.Append(' ');
								}
							}
							text.Append(padding.ToString());
						}
						current.Text = text.ToString();
						current.CharCount += addedSpaces;
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							current.Anchor = segment.Anchor;
						}
						result.Add(current);
					}
					// An inline object ends any run, so all join state resets before the object is
					// emitted.
					previous = null;
					current = null;
					result.Add(inline);
					text.Length = 0;
					addedSpaces = 0;
				}
			}
			// Tracks the segment before the current one so that the final join can measure its
			// gap.
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		// The last segment gets any buffered text prepended, along with a gap computed from the
		// previous segment. A one-space gap of the suffix string also raises the character count.
		if (current != null)
		{
			if (text.Length != 0 && previous != null)
			{
				string gap = previous.GetLeadingSpaces(current.Left + current.Size.Width, spaceWidth, ref remainder);
				if (gap == PdfNamedAction.b("", 5))
				{
					addedSpaces++;
				}
				current.CharCount += addedSpaces;
				current.Text = text.ToString() + gap + current.Text;
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Items are gathered as superscripts, then subscripts, then regular elements, but the comparer
	/// sort sets the final order. Elements in the main list that are neither runs nor inline
	/// objects are skipped.
	/// </summary>
	private ArrayList CollectSegments(bool preserveLayout)
	{
		ArrayList segments = new ArrayList();
		if (hasSuperscript)
		{
			foreach (ElementHolder holder in superscripts)
			{
				TextRun run = holder.Element as TextRun;
				if (run != null)
				{
					segments.Add(new TextSegment(run, preserveLayout, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (ElementHolder holder in subscripts)
			{
				TextRun run = holder.Element as TextRun;
				if (run != null)
				{
					segments.Add(new TextSegment(run, preserveLayout, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementHolder holder in this)
		{
			TextRun run = holder.Element as TextRun;
			if (run != null)
			{
				segments.Add(new TextSegment(run, preserveLayout, SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineObject inline = holder.Element as InlineObject;
				if (inline != null)
				{
					segments.Add(inline);
				}
			}
		}
		segments.Sort(SegmentComparer);
		return segments;
	}

	/// <summary>
	/// Returns only the subscript holders followed by the superscript holders, and the main
	/// elements are excluded.
	/// </summary>
	internal ElementHolderCollection Fragments
	{
		get
		{
			ElementHolderCollection fragments = new ElementHolderCollection();
			if (hasSubscript)
			{
				foreach (ElementHolder holder in subscripts)
				{
					fragments.Add(holder);
				}
			}
			if (hasSuperscript)
			{
				foreach (ElementHolder holder in superscripts)
				{
					fragments.Add(holder);
				}
			}
			return fragments;
		}
	}

	/// <summary>
	/// When both extra lists are absent, this returns the base text. Otherwise the elements of all
	/// three lists are sorted by position, concatenated, and a fixed suffix string is appended.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!(hasSubscript | hasSuperscript))
			{
				return base.Text;
			}
			ArrayList elements = new ArrayList();
			for (int i = 0; i < Count; i++)
			{
				elements.Add(GetElement(i));
			}
			if (hasSubscript)
			{
				for (int i = 0; i < subscripts.Count; i++)
				{
					elements.Add(subscripts.GetElement(i));
				}
			}
			if (hasSuperscript)
			{
				for (int i = 0; i < superscripts.Count; i++)
				{
					elements.Add(superscripts.GetElement(i));
				}
			}
			ElementSorter.SortByPosition(elements);
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < elements.Count; i++)
			{
				builder.Append(((LayoutElement)elements[i]).Text);
			}
			builder.Append(PdfNamedAction.b("", 5));
			return builder.ToString();
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (style == FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return style;
		}
	}

	/// <summary>
	/// When the main list is empty, the getter falls back to the first subscript, then the first
	/// superscript, and throws when all are empty. The setter moves every list and the cached
	/// bounds by the same offset, measured from the base location.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (Count != 0)
			{
				return base.Location;
			}
			if (hasSubscript)
			{
				return subscripts.GetElement(0).Location;
			}
			if (hasSuperscript)
			{
				return superscripts.GetElement(0).Location;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 6));
		}
		set
		{
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(offset);
			if (hasSubscript)
			{
				subscripts.Offset(offset);
			}
			if (hasSuperscript)
			{
				superscripts.Offset(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool HasSubscript
	{
		get
		{
			return hasSubscript;
		}
	}

	internal bool HasSuperscript
	{
		get
		{
			return hasSuperscript;
		}
	}
}
