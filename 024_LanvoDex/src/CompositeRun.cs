/*
 * Groups shape elements into one run with a main item list plus optional leading and trailing side
 * lists, which CollectSegments tags as superscript and subscript. Elements enter through the
 * constructors, Add, AddToLeading and AddToTrailing, and each of these recomputes the cached
 * bounds (Add only when it accepts the element). Layout registers the main area and then each side
 * list's area. MergeSegments turns the run into position-sorted text segments joined by gap text
 * and split by rows. The font style is computed on first request and cached until the next
 * accepted Add resets it to Undefined.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class CompositeRun : ShapeList
{
	/// <summary>
	/// Share of the run's text length that one style must exceed to count as dominant in
	/// ComputeFontStyle; set to 0.7 in the static constructor.
	/// </summary>
	private static readonly float StyleThreshold;

	/// <summary>
	/// Orders the mixed list of TextSegment2 objects and Row objects built by CollectSegments.
	/// </summary>
	private static readonly IComparer SegmentComparer;

	/// <summary>
	/// Set by AddToLeading; every access to leading is guarded by this flag because the list stays
	/// null until the first leading add.
	/// </summary>
	private bool hasLeading;

	/// <summary>
	/// Set by AddToTrailing; guards every access to trailing the same way hasLeading guards
	/// leading.
	/// </summary>
	private bool hasTrailing;

	private ShapeList leading;

	private ShapeList trailing;

	/// <summary>
	/// Cached box returned by Bounds2, widened only by side-list items in RecalculateBounds and
	/// shifted by SetOrigin.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Undefined means not computed yet; GetFontStyle computes it lazily and every accepted Add
	/// resets it.
	/// </summary>
	private FontStyle fontStyle;

	static CompositeRun()
	{
		StyleThreshold = 0.7f;
		SegmentComparer = TextSegment2.CreateComparer();
	}

	internal CompositeRun(ShapeList source)
	{
		// Items go through Add one at a time, so nested runs and lists are flattened, and elements
		// of unsupported types are dropped because Add returns false for them.
		int index = 0;
		while (index < source.ItemCount())
		{
			Add(source.GetItem(index));
			RecalculateBounds();
			index++;
		}
		fontStyle = FontStyle.Undefined;
	}

	internal CompositeRun(ItemList items)
	{
		foreach (ElementItem item in items)
		{
			Add(item.GetElement());
			item.Release();
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal CompositeRun(ArrayList items)
		: base(items)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal CompositeRun(Container container)
		: base((BaseElement)container)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Main items are laid out first, then trailing, then leading, each registered under its own
	/// area kind so later lookups can tell sub- and superscript regions from the main text.
	/// </summary>
	internal override void Layout(LayoutContext context)
	{
		base.LayoutItems(context);
		LayoutHelper.Register(context, Bounds2(), LayoutHelper.OwnArea);
		if (hasTrailing)
		{
			trailing.Layout(context);
			LayoutHelper.Register(context, trailing.Bounds2(), LayoutHelper.TrailingArea);
		}
		if (hasLeading)
		{
			leading.Layout(context);
			LayoutHelper.Register(context, leading.Bounds2(), LayoutHelper.LeadingArea);
		}
	}

	/// <summary>
	/// Containers and rows are stored directly. A nested CompositeRun is flattened: its main items
	/// go through Add and its side lists into this run's side lists. ShapeList and LineGroup
	/// children are added recursively. Any other type returns false and leaves the bounds and font
	/// style untouched.
	/// </summary>
	internal override bool Add(BaseElement element)
	{
		bool added = true;
		if (element is Container || element is Row)
		{
			base.Add(element);
		}
		else
		{
			CompositeRun run = element as CompositeRun;
			if (run != null)
			{
				for (int i = 0; i < run.ItemCount(); i++)
				{
					Add(run.GetItem(i));
				}
				if (run.hasTrailing)
				{
					for (int i = 0; i < run.trailing.ItemCount(); i++)
					{
						AddToTrailing(run.trailing.GetItem(i));
					}
				}
				if (run.hasLeading)
				{
					for (int i = 0; i < run.leading.ItemCount(); i++)
					{
						AddToLeading(run.leading.GetItem(i));
					}
				}
			}
			else
			{
				ShapeList list = element as ShapeList;
				if (list != null)
				{
					foreach (ElementItem item in list)
					{
						Add(item.GetElement());
					}
				}
				else
				{
					LineGroup group = element as LineGroup;
					if (group != null)
					{
						foreach (ElementItem item in group)
						{
							Add(item.GetElement());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		if (added)
		{
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// A nested run's main, trailing and leading items all land in this leading list, so its own
	/// sub- and superscripts become plain leading items. Types other than Container and
	/// CompositeRun throw InvalidOperationException.
	/// </summary>
	internal void AddToLeading(BaseElement element)
	{
		hasLeading = true;
		if (leading == null)
		{
			leading = new ShapeList();
		}
		if (element is Container)
		{
			leading.Add(element);
		}
		else if (element is CompositeRun)
		{
			CompositeRun run = (CompositeRun)element;
			for (int i = 0; i < run.ItemCount(); i++)
			{
				leading.Add(run.GetItem(i));
			}
			if (run.hasTrailing)
			{
				for (int i = 0; i < run.trailing.ItemCount(); i++)
				{
					leading.Add(run.trailing.GetItem(i));
				}
			}
			if (run.hasLeading)
			{
				for (int i = 0; i < run.leading.ItemCount(); i++)
				{
					leading.Add(run.leading.GetItem(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 8));
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirrors AddToLeading for the trailing list; a nested run's leading items also end up here.
	/// </summary>
	internal void AddToTrailing(BaseElement element)
	{
		hasTrailing = true;
		if (trailing == null)
		{
			trailing = new ShapeList();
		}
		if (element is Container)
		{
			trailing.Add(element);
		}
		else if (element is CompositeRun)
		{
			CompositeRun run = (CompositeRun)element;
			for (int i = 0; i < run.ItemCount(); i++)
			{
				trailing.Add(run.GetItem(i));
			}
			if (run.hasTrailing)
			{
				for (int i = 0; i < run.trailing.ItemCount(); i++)
				{
					trailing.Add(run.trailing.GetItem(i));
				}
			}
			if (run.hasLeading)
			{
				for (int i = 0; i < run.leading.ItemCount(); i++)
				{
					trailing.Add(run.leading.GetItem(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 15));
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Leading items can only move the top, left and right edges and trailing items only the
	/// bottom, left and right edges. For example, with a top of 10 and a leading item whose top is
	/// 4, the height grows by 6 and Y becomes 4.
	/// </summary>
	private void RecalculateBounds()
	{
		base.ResetBounds();
		bounds = Geometry.EmptyRect();
		if (hasLeading)
		{
			for (int i = 0; i < leading.ItemCount(); i++)
			{
				RectangleF itemBounds = leading.GetItem(i).Bounds2();
				if (bounds.Top > itemBounds.Top)
				{
					bounds.Height += bounds.Top - itemBounds.Top;
					bounds.Y = itemBounds.Y;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
		if (hasTrailing)
		{
			for (int i = 0; i < trailing.ItemCount(); i++)
			{
				RectangleF itemBounds = trailing.GetItem(i).Bounds2();
				if (bounds.Bottom < itemBounds.Bottom)
				{
					bounds.Height += itemBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Adds up text lengths per style bit, so an item carrying several bits counts toward each of
	/// them. For example, bold "abc" plus regular "d" gives a bold share of 3/4 = 0.75, which is
	/// above 0.7, so the run is Bold. Shares of 0.6 and 0.4 exceed nothing and give Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int index = 0; index < ItemCount(); index++)
		{
			BaseElement item = GetItem(index);
			if ((item.GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += item.GetText().Length;
			}
			if ((item.GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += item.GetText().Length;
			}
			if ((item.GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += item.GetText().Length;
			}
			total += item.GetText().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= total;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (!(shares[i] > StyleThreshold))
			{
				continue;
			}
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
		if (!found)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds2()
	{
		return bounds;
	}

	/// <summary>
	/// Walks the sorted segments while holding the previous one in current. Each step appends
	/// current's text and the gap text up to the next segment's left edge. When the next segment
	/// does not continue current, the buffered text is written into current and current is emitted.
	/// A row flushes current, is emitted itself, and resets the buffer.
	/// </summary>
	internal ArrayList MergeSegments(bool option, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		ArrayList segments = CollectSegments(option);
		StringBuilder text = new StringBuilder(ItemCount());
		TextSegment2 current = null;
		TextSegment2 previous = null;
		int added = 0;
		float position = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment2 segment = segments[index] as TextSegment2;
			if (segment != null)
			{
				// Only the first segment gets gap text measured from startX, which covers the
				// space before the run begins.
				if (index == 0)
				{
					string lead = segment.GetGapText(startX, spaceWidth, ref position);
					if (lead.Length > 0)
					{
						segment.SetText(lead + segment.GetText());
					}
				}
				if (current != null)
				{
					text.Append(current.GetText());
					string gap = segment.GetGapText(current.GetLeft() + current.GetSize().Width, spaceWidth, ref position);
					added += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!segment.IsContinuationOf(current))
					{
						current.SetText(text.ToString());
						// Inserted gap characters are added to the char count so the count matches
						// the synthesized text.
						current.SetCharCount(current.GetCharCount() + added);
						text.Length = 0;
						added = 0;
						// A superscript or subscript segment takes the format of the segment that
						// follows it.
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetFormat(segment.GetFormat());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				Row row = segments[index] as Row;
				if (row != null)
				{
					if (current != null)
					{
						text.Append(current.GetText());
						// In Accuracy mode, spaces fill the distance to the row's right edge. For
						// example, a gap of 25 with a space width of 10 gives 2.5, whose fraction
						// 0.5 is not above 0.6, so 2 spaces are added. A gap of 27 gives 2.7 and
						// therefore 3 spaces.
						if (mode == RecognitionMode.Accuracy)
						{
							StringBuilder spaces = new StringBuilder();
							float gapWidth = row.Bounds2().Right - current.GetBounds().Right;
							double spaceCount = gapWidth / current.GetSpaceWidth();
							if (spaceCount > 0.6f)
							{
								int whole = (int)Math.Floor(spaceCount);
								int spaceTotal = (spaceCount - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < spaceTotal; i++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetCharCount(current.GetCharCount() + added);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetFormat(segment.GetFormat());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(row);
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
		// No pending segment remains when the last element was a row or no segments were
		// collected.
		if (current == null)
		{
			return result;
		}
		// With nothing buffered or no predecessor, the last segment is emitted unchanged.
		if (text.Length == 0 || previous == null)
		{
			result.Add(current);
			return result;
		}
		string tail = previous.GetGapText(current.GetLeft() + current.GetSize().Width, spaceWidth, ref position);
		// One more character is counted when the tail gap equals the string returned by
		// PdfNamedAction.b with argument 9.
		if (tail == PdfNamedAction.b("", 9))
		{
			added++;
		}
		current.SetCharCount(current.GetCharCount() + added);
		current.SetText(text.ToString() + tail + current.GetText());
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Leading containers are tagged Superscript, trailing containers Subscript and main containers
	/// Regular. Rows from the main list are kept as they are and other element types are skipped.
	/// The final order comes from SegmentComparer, not from insertion order.
	/// </summary>
	private ArrayList CollectSegments(bool option)
	{
		ArrayList segments = new ArrayList();
		if (hasLeading)
		{
			foreach (ElementItem item in leading)
			{
				Container container = item.GetElement() as Container;
				if (container != null)
				{
					segments.Add(new TextSegment2(container, option, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (ElementItem item in trailing)
			{
				Container container = item.GetElement() as Container;
				if (container != null)
				{
					segments.Add(new TextSegment2(container, option, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementItem item in this)
		{
			Container container = item.GetElement() as Container;
			if (container != null)
			{
				segments.Add(new TextSegment2(container, option, SuperscriptStateEnum.Regular));
			}
			else
			{
				Row row = item.GetElement() as Row;
				if (row != null)
				{
					segments.Add(row);
				}
			}
		}
		segments.Sort(SegmentComparer);
		return segments;
	}

	/// <summary>
	/// Returns only side-list items, trailing before leading; main items are not included.
	/// </summary>
	internal ItemList AllChildren()
	{
		ItemList children = new ItemList();
		if (hasTrailing)
		{
			foreach (ElementItem item in trailing)
			{
				children.Add(item);
			}
		}
		if (hasLeading)
		{
			foreach (ElementItem item in leading)
			{
				children.Add(item);
			}
		}
		return children;
	}

	/// <summary>
	/// Without side lists this defers to the base text. Otherwise all three lists are merged,
	/// sorted by position through LineHelper, concatenated, and a fixed suffix string is appended.
	/// </summary>
	internal override string GetText()
	{
		if (!(hasTrailing || hasLeading))
		{
			return base.GetText();
		}
		ArrayList parts = new ArrayList();
		for (int i = 0; i < ItemCount(); i++)
		{
			parts.Add(GetItem(i));
		}
		if (hasTrailing)
		{
			for (int i = 0; i < trailing.ItemCount(); i++)
			{
				parts.Add(trailing.GetItem(i));
			}
		}
		if (hasLeading)
		{
			for (int i = 0; i < leading.ItemCount(); i++)
			{
				parts.Add(leading.GetItem(i));
			}
		}
		LineHelper.SortByPosition(parts);
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < parts.Count; i++)
		{
			text.Append(((BaseElement)parts[i]).GetText());
		}
		text.Append(PdfNamedAction.b("", 0));
		return text.ToString();
	}

	/// <summary>
	/// Returns the base Bounds(), not the cached box that Bounds2 returns.
	/// </summary>
	internal RectangleF LayoutBounds()
	{
		return Bounds();
	}

	internal override FontStyle GetFontStyle()
	{
		if (fontStyle == FontStyle.Undefined)
		{
			ComputeFontStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Prefers the main list's start point, then the first trailing item, then the first leading
	/// item, and throws when all three are empty.
	/// </summary>
	internal override PointF Origin()
	{
		if (ItemCount() != 0)
		{
			return base.StartPoint();
		}
		if (hasTrailing)
		{
			return trailing.GetItem(0).StartPoint();
		}
		if (hasLeading)
		{
			return leading.GetItem(0).StartPoint();
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 8));
	}

	/// <summary>
	/// The offset is measured from the main start point and applied to the main items, both side
	/// lists and the cached bounds so they stay aligned. For example, origin (10,5) with start
	/// (4,2) gives an offset of (6,3).
	/// </summary>
	internal override void SetOrigin(PointF origin)
	{
		PointF offset = new PointF(origin.X - base.StartPoint().X, origin.Y - base.StartPoint().Y);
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
}
