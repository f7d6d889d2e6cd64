/*
 * Builds one text line out of layout elements, with two optional side lists, leading and trailing,
 * kept apart from the main items. Every change to the items recomputes the cached bounds and
 * clears the cached font style, which Style() then recomputes lazily. BuildSegments gathers the
 * main items and both side lists into one list sorted by segmentComparer. It then walks them and
 * merges runs of text segments, using gap text and padding spaces to turn horizontal distances
 * into characters. Leading items become superscript segments and trailing items become subscript
 * segments.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : RowCollection
{
	internal TextLine(RowCollection rows)
	{
		// Each item is added on its own, so bounds are refreshed after every addition rather than
		// once at the end.
		int index = 0;
		while (index < rows.FlatCount())
		{
			Add(rows.ItemAt(index));
			UpdateBounds();
			index++;
		}
		style = FontStyle.Undefined;
	}

	internal TextLine(ElementCollection3 elements)
	{
		foreach (ItemLocation line in elements)
		{
			// The location is reset after its item is taken, so the enumerated collection is
			// changed while it is being read.
			Add(line.get_Item());
			line.Reset();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextLine(ArrayList items)
		: base(items)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal TextLine(PageElementSequence sequence)
		: base((LayoutElement)sequence)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal override void Render(SizedShape shape)
	{
		base.Render(shape);
		// The line's own bounds are filled after the base render, and each side list is filled
		// with its own colour on top of that.
		ColorPalette2.FillRectangle(shape, Bounds(), ColorPalette2.LineColor);
		if (hasTrailing)
		{
			trailing.Render(shape);
			ColorPalette2.FillRectangle(shape, trailing.Bounds(), ColorPalette2.TrailingColor);
		}
		if (hasLeading)
		{
			leading.Render(shape);
			ColorPalette2.FillRectangle(shape, leading.Bounds(), ColorPalette2.LeadingColor);
		}
	}

	internal override bool Add(LayoutElement element)
	{
		bool flag = true;
		// Sequences and LayoutItem2 instances are stored directly. Any other element is flattened:
		// a TextLine gives its main, trailing and leading items, and RowCollection or ElementList3
		// entries are added one by one through this same method.
		if (!(element is PageElementSequence) && !(element is LayoutItem2))
		{
			TextLine obj = element as TextLine;
			if (obj != null)
			{
				int index = 0;
				while (index < obj.FlatCount())
				{
					Add(obj.ItemAt(index));
					index++;
				}
				if (obj.hasTrailing)
				{
					for (int i = 0; i < obj.trailing.FlatCount(); i++)
					{
						AddTrailing(obj.trailing.ItemAt(i));
					}
				}
				if (obj.hasLeading)
				{
					for (int i = 0; i < obj.leading.FlatCount(); i++)
					{
						AddLeading(obj.leading.ItemAt(i));
					}
				}
			}
			else
			{
				RowCollection obj3 = element as RowCollection;
				if (obj3 != null)
				{
					foreach (ItemLocation line in obj3)
					{
						Add(line.get_Item());
					}
				}
				else
				{
					ElementList3 list = element as ElementList3;
					if (list != null)
					{
						foreach (ItemLocation line in list)
						{
							Add(line.get_Item());
						}
					}
					else
					{
						// An unsupported element adds nothing and returns false, so the bounds and
						// cached style stay as they were.
						flag = false;
					}
				}
			}
		}
		else
		{
			base.Add(element);
		}
		if (flag)
		{
			UpdateBounds();
			// Clearing the style makes the next Style() call run ComputeStyle again over the new
			// items.
			style = FontStyle.Undefined;
		}
		return flag;
	}

	internal void AddLeading(LayoutElement element)
	{
		hasLeading = true;
		if (leading == null)
		{
			leading = new RowCollection();
		}
		// Only a PageElementSequence or a TextLine is accepted; anything else throws. All of a
		// TextLine's items, including its own trailing and leading ones, go into this single
		// leading list.
		if (element is PageElementSequence)
		{
			leading.Add(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < line.FlatCount(); i++)
			{
				leading.Add(line.ItemAt(i));
			}
			if (line.hasTrailing)
			{
				for (int i = 0; i < line.trailing.FlatCount(); i++)
				{
					leading.Add(line.trailing.ItemAt(i));
				}
			}
			if (line.hasLeading)
			{
				for (int i = 0; i < line.leading.FlatCount(); i++)
				{
					leading.Add(line.leading.ItemAt(i));
				}
			}
		}
		UpdateBounds();
	}

	internal void AddTrailing(LayoutElement element)
	{
		hasTrailing = true;
		if (trailing == null)
		{
			trailing = new RowCollection();
		}
		// Same rules as AddLeading, but everything lands in the trailing list.
		if (element is PageElementSequence)
		{
			trailing.Add(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < line.FlatCount(); i++)
			{
				trailing.Add(line.ItemAt(i));
			}
			if (line.hasTrailing)
			{
				for (int i = 0; i < line.trailing.FlatCount(); i++)
				{
					trailing.Add(line.trailing.ItemAt(i));
				}
			}
			if (line.hasLeading)
			{
				for (int i = 0; i < line.leading.FlatCount(); i++)
				{
					trailing.Add(line.leading.ItemAt(i));
				}
			}
		}
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		// The parent is notified before the recomputation. The main items are never read here, so
		// the result depends only on the initial bounds and the two side lists.
		base.NotifyParent();
		bounds = LayoutUtil.InitialBounds();
		// Leading items can only move the top upward and widen the line to either side; they never
		// extend the bottom.
		if (hasLeading)
		{
			for (int index = 0; index < leading.FlatCount(); index++)
			{
				RectangleF rect = leading.ItemAt(index).Bounds();
				if (bounds.Top > rect.Top)
				{
					bounds.Height += bounds.Top - rect.Top;
					bounds.Y = rect.Y;
				}
				if (bounds.Left > rect.Left)
				{
					bounds.Width += bounds.Left - rect.Left;
					bounds.X = rect.X;
				}
				if (bounds.Right < rect.Right)
				{
					bounds.Width += rect.Right - bounds.Right;
				}
			}
		}
		// Trailing items can only move the bottom downward and widen the line; they never move the
		// top.
		if (hasTrailing)
		{
			for (int index = 0; index < trailing.FlatCount(); index++)
			{
				RectangleF rect = trailing.ItemAt(index).Bounds();
				if (bounds.Bottom < rect.Bottom)
				{
					bounds.Height += rect.Bottom - bounds.Bottom;
				}
				if (bounds.Left > rect.Left)
				{
					bounds.Width += bounds.Left - rect.Left;
					bounds.X = rect.X;
				}
				if (bounds.Right < rect.Right)
				{
					bounds.Width += rect.Right - bounds.Right;
				}
			}
		}
	}

	private void ComputeStyle()
	{
		// Slots 0, 1 and 2 hold the character counts for regular, bold and italic, weighted by the
		// length of each element's name. One element can count toward several slots.
		float[] shares = new float[3];
		int total = 0;
		for (int index = 0; index < FlatCount(); index++)
		{
			LayoutElement element = base.ItemAt(index);
			int length = element.Name().Length;
			if ((element.Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += length;
			}
			if ((element.Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += length;
			}
			if ((element.Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += length;
			}
			total += length;
		}
		for (int index = 0; index < 3; index++)
		{
			// Each count becomes a share of all characters. For example, 9 bold characters out of
			// 12 gives 0.75, which is above the 0.7 threshold, so Bold is set. With no characters
			// at all, 0/0 gives NaN, no share passes the test, and the result is Mixed.
			shares[index] /= total;
		}
		bool found = false;
		for (int index = 0; index < 3; index++)
		{
			if (!(shares[index] > styleThreshold))
			{
				continue;
			}
			switch (index)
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
		// If no style reaches the threshold, the line is marked Mixed.
		if (!found)
		{
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal ArrayList BuildSegments(bool flag, RecognitionMode mode, float startX, float tolerance)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		ArrayList items = CollectElements(flag);
		StringBuilder text = new StringBuilder(FlatCount());
		TextSegment current = null;
		TextSegment previous = null;
		int added = 0;
		float spacing = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextSegment segment = items[index] as TextSegment;
			if (segment != null)
			{
				// The first sorted segment is prefixed with the gap text measured from startX.
				if (index == 0)
				{
					string gap = segment.GapText(startX, tolerance, ref spacing);
					if (gap.Length > 0)
					{
						segment.SetText(string.Concat(gap, segment.Text()));
					}
				}
				if (current != null)
				{
					text.Append(current.Text());
					// The separator is based on the distance from the right edge of current to
					// segment. Its length is added to the inserted count, which records how many
					// characters were synthesized.
					string separator = segment.GapText(current.X() + current.Size().Width, tolerance, ref spacing);
					added += separator.Length;
					if (separator.Length > 0)
					{
						text.Append(separator);
					}
					// When segment does not continue current, the buffered text is written into
					// current and current is emitted. Otherwise the text keeps accumulating, and
					// it is joined onto the last segment after the loop.
					if (!segment.Continues(current))
					{
						current.SetText(text.ToString());
						current.SetInsertedCount(current.InsertedCount() + added);
						text.Length = 0;
						added = 0;
						if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.Baseline());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				LayoutItem2 item = items[index] as LayoutItem2;
				if (item != null)
				{
					if (current != null)
					{
						text.Append(current.Text());
						// Only the default recognition mode pads with spaces. With a gap of 25 and
						// a character width of 10, the ratio is 2.5, which gives 2 spaces. A ratio
						// of 2.7 rounds up to 3, and any ratio of 0.6 or less adds none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gap = item.Bounds().Right - current.Box().Right;
							float charWidth = current.CharWidth();
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetInsertedCount(current.InsertedCount() + added);
						if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.Baseline());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					// A LayoutItem2 breaks the run: pending text is flushed and the item is
					// emitted as it stands.
					result.Add(item);
					text.Length = 0;
					added = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		if (current != null)
		{
			// Buffered text from continued segments is placed before the last segment's text, with
			// a separator between them. An empty separator still counts as one inserted character.
			if (text.Length != 0 && previous != null)
			{
				string separator = previous.GapText(current.X() + current.Size().Width, tolerance, ref spacing);
				if (separator == "")
				{
					added++;
				}
				current.SetInsertedCount(current.InsertedCount() + added);
				current.SetText(string.Concat(text.ToString(), separator, current.Text()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Side-list entries that are not sequences are skipped. Main entries are kept only if they are
	/// sequences or LayoutItem2 instances. The result is sorted so BuildSegments reads the items in
	/// comparer order.
	/// </summary>
	private ArrayList CollectElements(bool flag)
	{
		ArrayList result = new ArrayList();
		if (hasLeading)
		{
			foreach (ItemLocation location in leading)
			{
				PageElementSequence sequence = location.get_Item() as PageElementSequence;
				if (sequence != null)
				{
					result.Add(new TextSegment(sequence, flag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (ItemLocation location in trailing)
			{
				PageElementSequence sequence = location.get_Item() as PageElementSequence;
				if (sequence != null)
				{
					result.Add(new TextSegment(sequence, flag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ItemLocation location in this)
		{
			PageElementSequence sequence = location.get_Item() as PageElementSequence;
			if (sequence != null)
			{
				result.Add(new TextSegment(sequence, flag, SuperscriptStateEnum.Regular));
			}
			else
			{
				LayoutItem2 item = location.get_Item() as LayoutItem2;
				if (item != null)
				{
					result.Add(item);
				}
			}
		}
		result.Sort(segmentComparer);
		return result;
	}

	/// <summary>
	/// Only the trailing and then the leading locations are returned; the main items are left out.
	/// </summary>
	internal ElementCollection3 Elements()
	{
		ElementCollection3 result = new ElementCollection3();
		if (hasTrailing)
		{
			foreach (ItemLocation location in trailing)
			{
				result.Add(location);
			}
		}
		if (hasLeading)
		{
			foreach (ItemLocation location in leading)
			{
				result.Add(location);
			}
		}
		return result;
	}

	internal override string Name()
	{
		// With no side items this gives the base name. Otherwise all main and side items are
		// sorted by x and their names are joined in that order.
		if (!(hasTrailing | hasLeading))
		{
			return base.Name();
		}
		ArrayList items = new ArrayList();
		for (int index = 0; index < FlatCount(); index++)
		{
			items.Add(base.ItemAt(index));
		}
		if (hasTrailing)
		{
			for (int index = 0; index < trailing.FlatCount(); index++)
			{
				items.Add(trailing.ItemAt(index));
			}
		}
		if (hasLeading)
		{
			for (int index = 0; index < leading.FlatCount(); index++)
			{
				items.Add(leading.ItemAt(index));
			}
		}
		PointSorter.SortByX(items);
		StringBuilder text = new StringBuilder();
		for (int index = 0; index < items.Count; index++)
		{
			text.Append(((LayoutElement)items[index]).Name());
		}
		text.Append("");
		return text.ToString();
	}

	internal RectangleF LayoutBounds()
	{
		return Bounds4();
	}

	internal override FontStyle Style()
	{
		if (style == FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return style;
	}

	internal override PointF Location2()
	{
		// Falls back to the first trailing item, then the first leading item, and throws when
		// every list is empty.
		if (FlatCount() != 0)
		{
			return base.IsActive();
		}
		if (hasTrailing)
		{
			return trailing.ItemAt(0).IsActive();
		}
		if (hasLeading)
		{
			return leading.ItemAt(0).IsActive();
		}
		throw new InvalidOperationException("");
	}

	internal override void SetLocation(PointF location)
	{
		// The offset is the target minus the current point; for example, moving from (10,20) to
		// (15,18) gives (5,-2). Both side lists move with the main items, and the cached bounds
		// are shifted instead of recomputed.
		PointF offset = new PointF(location.X - base.IsActive().X, location.Y - base.IsActive().Y);
		Offset(offset);
		if (hasTrailing)
		{
			trailing.Offset(offset);
		}
		if (hasLeading)
		{
			leading.Offset(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool HasTrailing()
	{
		return hasTrailing;
	}

	internal bool HasLeading()
	{
		return hasLeading;
	}

	static TextLine()
	{
		// A style must cover more than 70% of the line's characters to be reported. The comparer
		// sets the order used by CollectElements.
		styleThreshold = 0.7f;
		segmentComparer = TextSegment.CreateComparer();
	}
}
