/*
 * Groups layout elements into a text block with two extra lists, and keeps a cached rectangle that
 * covers all three. The first list is tagged superscript and the second subscript when the block
 * is split into segments. Constructors, TryMerge and the AddTo methods route elements through the
 * collector interface and then call UpdateBounds. Merging also resets the cached font style, so
 * Style recomputes it from character shares on the next read. SplitIntoSegments sorts all three
 * lists by position and joins neighbouring text into strings with gap text, emitting non-text
 * elements between them.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal class TextBlock : ElementList
{
	/// <summary>
	/// A style counts toward Style only when its share of characters exceeds this fraction, which
	/// the static constructor sets to 0.7.
	/// </summary>
	private static readonly float StyleThreshold;

	/// <summary>
	/// Orders the mixed text segments and non-text elements in CollectSegments.
	/// </summary>
	private static readonly IComparer SegmentComparer;

	/// <summary>
	/// Set once AddToSecond runs. Every access to secondList checks it first, because the list is
	/// created on first use.
	/// </summary>
	internal bool hasSecondList;

	/// <summary>
	/// Set once AddToFirst runs, and guards firstList in the same way.
	/// </summary>
	internal bool hasFirstList;

	/// <summary>
	/// Cached result of ComputeStyle. Undefined means it must be recomputed on the next read of
	/// Style.
	/// </summary>
	private FontStyle style;

	/// <summary>
	/// Its items can push the block's top edge upward, and they become Superscript segments.
	/// </summary>
	private ElementList firstList;

	/// <summary>
	/// Its items can push the block's bottom edge downward, and they become Subscript segments.
	/// </summary>
	private ElementList secondList;

	/// <summary>
	/// Union of the base layout bounds with both extra lists, recomputed by UpdateBounds after
	/// every change.
	/// </summary>
	private RectangleF bounds;

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Bounds are recomputed after each collected element, so they stay current throughout the
	/// loop.
	/// </summary>
	internal TextBlock(ElementList elements)
	{
		for (int i = 0; i < elements.GetCount(); i++)
		{
			((IElementCollector)this).Collect(elements.GetElement(i));
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Each run item is released right after its element is collected.
	/// </summary>
	internal TextBlock(RunList runs)
	{
		foreach (RunItem item in runs)
		{
			((IElementCollector)this).Collect(item.GetElement());
			item.Release();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextBlock(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal TextBlock(TextElement element)
		: base((LayoutElement)element)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Writes the base content and the whole block rectangle, then the second list before the
	/// first, each tagged with its own kind.
	/// </summary>
	internal override void Add(DocumentWriter writer)
	{
		base.Add(writer);
		StyleWriter.Write(writer, Bounds, StyleWriter.BlockKind);
		if (hasSecondList)
		{
			((LayoutElement)secondList).Add(writer);
			StyleWriter.Write(writer, secondList.Bounds, StyleWriter.SecondListKind);
		}
		if (hasFirstList)
		{
			((LayoutElement)firstList).Add(writer);
			StyleWriter.Write(writer, firstList.Bounds, StyleWriter.FirstListKind);
		}
	}

	/// <summary>
	/// Returns false only when the element is none of the handled types, and then the bounds and
	/// cached style are left as they were. The result of base.TryMerge is not used, so text and
	/// non-text elements always count as merged.
	/// </summary>
	internal override bool TryMerge(LayoutElement element)
	{
		bool merged = true;
		if (element is TextElement || element is NonTextElement)
		{
			base.TryMerge(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.GetCount(); i++)
				{
					((IElementCollector)this).Collect(((ElementList)block).GetElement(i));
				}
				// A merged block's extra lists go into this block's matching lists, so superscript
				// and subscript roles are kept.
				if (block.hasSecondList)
				{
					for (int j = 0; j < block.secondList.GetCount(); j++)
					{
						AddToSecond(block.secondList.GetElement(j));
					}
				}
				if (block.hasFirstList)
				{
					for (int k = 0; k < block.firstList.GetCount(); k++)
					{
						AddToFirst(block.firstList.GetElement(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (RunItem item in list)
					{
						((IElementCollector)this).Collect(item.GetElement());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (RunItem item in group)
						{
							((IElementCollector)this).Collect(item.GetElement());
						}
					}
					else
					{
						merged = false;
					}
				}
			}
		}
		if (merged)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}
		return merged;
	}

	/// <summary>
	/// Accepts only a TextElement or a TextBlock and throws for anything else. A block is flattened
	/// into the first list together with both of its own extra lists, so their separate roles are
	/// lost.
	/// </summary>
	internal void AddToFirst(LayoutElement element)
	{
		hasFirstList = true;
		if (firstList == null)
		{
			firstList = new ElementList();
		}
		if (element is TextElement)
		{
			((IElementCollector)firstList).Collect(element);
		}
		else
		{
			if (!(element is TextBlock))
			{
				throw new InvalidOperationException("");
			}
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < ((ElementList)block).GetCount(); i++)
			{
				((IElementCollector)firstList).Collect(((ElementList)block).GetElement(i));
			}
			if (block.hasSecondList)
			{
				for (int j = 0; j < block.secondList.GetCount(); j++)
				{
					((IElementCollector)firstList).Collect(block.secondList.GetElement(j));
				}
			}
			if (block.hasFirstList)
			{
				for (int k = 0; k < block.firstList.GetCount(); k++)
				{
					((IElementCollector)firstList).Collect(block.firstList.GetElement(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddToFirst for the second list, including the flattening of a block's two extra
	/// lists.
	/// </summary>
	internal void AddToSecond(LayoutElement element)
	{
		hasSecondList = true;
		if (secondList == null)
		{
			secondList = new ElementList();
		}
		if (element is TextElement)
		{
			((IElementCollector)secondList).Collect(element);
		}
		else
		{
			if (!(element is TextBlock))
			{
				throw new InvalidOperationException("");
			}
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < ((ElementList)block).GetCount(); i++)
			{
				((IElementCollector)secondList).Collect(((ElementList)block).GetElement(i));
			}
			if (block.hasSecondList)
			{
				for (int j = 0; j < block.secondList.GetCount(); j++)
				{
					((IElementCollector)secondList).Collect(block.secondList.GetElement(j));
				}
			}
			if (block.hasFirstList)
			{
				for (int k = 0; k < block.firstList.GetCount(); k++)
				{
					((IElementCollector)secondList).Collect(block.firstList.GetElement(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the rectangle produced after the base layout update. First-list items can only
	/// raise the top or widen the sides, and second-list items can only lower the bottom or widen
	/// the sides. For example, with Top 10 and Height 20, an item at Top 4 gives Y 4 and Height 26.
	/// </summary>
	private void UpdateBounds()
	{
		base.UpdateLayout();
		bounds = BoundsFactory.Create();
		if (hasFirstList)
		{
			for (int i = 0; i < firstList.GetCount(); i++)
			{
				RectangleF itemBounds = firstList.GetElement(i).Bounds;
				if (bounds.Top > itemBounds.Top)
				{
					// Height grows by the same amount Y moves up, so the bottom edge stays fixed.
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
		if (hasSecondList)
		{
			for (int j = 0; j < secondList.GetCount(); j++)
			{
				RectangleF itemBounds = secondList.GetElement(j).Bounds;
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
	/// Measures each flag's share of the main list's characters. An element carrying both Bold and
	/// Italic counts toward both shares. With 10 characters, all Regular and 8 Bold, the shares are
	/// 1.0 and 0.8, so Regular and Bold are both set. When no share passes the threshold, the style
	/// becomes Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			if ((base.GetElement(i).Style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += base.GetElement(i).Text.Length;
			}
			if ((base.GetElement(i).Style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += base.GetElement(i).Text.Length;
			}
			if ((base.GetElement(i).Style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += base.GetElement(i).Text.Length;
			}
			total += base.GetElement(i).Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// With zero total characters this is 0/0, which gives NaN. No comparison passes, so
			// the result is Mixed.
			shares[i] /= total;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > StyleThreshold)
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

	/// <summary>
	/// Returns an empty list for an empty block. Otherwise it returns text segments and non-text
	/// elements in sorted order. Text from adjacent segments accumulates in the builder and is
	/// stored on the last segment of each run when that run is flushed.
	/// </summary>
	internal ArrayList SplitIntoSegments(bool flag, RecognitionMode mode, float lineStart, float spacing)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		ArrayList segments = CollectSegments(flag);
		StringBuilder text = new StringBuilder(GetCount());
		TextSegment current = null;
		TextSegment previous = null;
		int padding = 0;
		float carry = 0f;
		for (int h = 0; h < segments.Count; h++)
		{
			TextSegment segment = segments[h] as TextSegment;
			if (segment != null)
			{
				if (h == 0)
				{
					// Only the first segment gets leading gap text, measured from lineStart.
					string leading = segment.GetGapText(lineStart, spacing, ref carry);
					if (leading.Length > 0)
					{
						segment.SetText(leading + segment.GetText());
					}
				}
				if (current != null)
				{
					text.Append(current.GetText());
					// The gap is measured from the right edge of the previous segment, which is
					// its X plus its width.
					string gap = segment.GetGapText(current.GetX() + current.GetSize().Width, spacing, ref carry);
					padding += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					// A segment that is not adjacent ends the run: the accumulated text and
					// padding move onto the previous segment, which is then emitted.
					if (!segment.IsAdjacentTo(current))
					{
						current.SetText(text.ToString());
						current.SetPadding(current.GetPadding() + padding);
						text.Length = 0;
						padding = 0;
						if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetTrailing(segment.GetTrailing());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				NonTextElement element = segments[h] as NonTextElement;
				if (element != null)
				{
					if (current != null)
					{
						text.Append(current.GetText());
						// In Flow mode, trailing spaces fill the distance to the element's right
						// edge, in units of the segment's character width. A ratio of 2.5 gives 2
						// spaces, 2.7 gives 3, and 0.5 gives none.
						if (mode == RecognitionMode.Flow)
						{
							StringBuilder spaces = new StringBuilder();
							float gapWidth = element.Bounds.Right - current.GetBounds().Right;
							float charWidth = current.GetCharWidth();
							double spaceCount = gapWidth / charWidth;
							if (spaceCount > 0.6f)
							{
								int whole = (int)Math.Floor(spaceCount);
								int count = (spaceCount - whole > 0.6f) ? (whole + 1) : whole;
								for (int v = 0; v < count; v++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetPadding(current.GetPadding() + padding);
						if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetTrailing(segment.GetTrailing());
						}
						result.Add(current);
					}
					// A non-text element always closes the current run, so text never joins across
					// it.
					previous = null;
					current = null;
					result.Add(element);
					text.Length = 0;
					padding = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// After a non-text element, segment is null here, so the next text segment starts a
			// fresh run.
			current = segment;
		}
		if (current != null)
		{
			// The final segment takes any accumulated text in front of its own, joined by gap text
			// measured from the previous segment. An empty gap still adds one to the padding.
			if (text.Length != 0 && previous != null)
			{
				string gap = previous.GetGapText(current.GetX() + current.GetSize().Width, spacing, ref carry);
				if (gap == "")
				{
					padding++;
				}
				current.SetPadding(current.GetPadding() + padding);
				current.SetText(text.ToString() + gap + current.GetText());
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Collects the first list, the second list and then the main list, tagging each with its
	/// superscript state. The sort afterwards puts everything into position order whatever list it
	/// came from.
	/// </summary>
	private ArrayList CollectSegments(bool flag)
	{
		ArrayList segments = new ArrayList();
		if (hasFirstList)
		{
			foreach (RunItem item in firstList)
			{
				TextElement element = item.GetElement() as TextElement;
				if (element != null)
				{
					segments.Add(new TextSegment(element, flag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSecondList)
		{
			foreach (RunItem item in secondList)
			{
				TextElement element = item.GetElement() as TextElement;
				if (element != null)
				{
					segments.Add(new TextSegment(element, flag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (RunItem item in this)
		{
			TextElement element = item.GetElement() as TextElement;
			if (element != null)
			{
				segments.Add(new TextSegment(element, flag, SuperscriptStateEnum.Regular));
			}
			else
			{
				NonTextElement other = item.GetElement() as NonTextElement;
				if (other != null)
				{
					segments.Add(other);
				}
			}
		}
		segments.Sort(SegmentComparer);
		return segments;
	}

	/// <summary>
	/// Yields the second-list items followed by the first-list items, and does not include the main
	/// list.
	/// </summary>
	internal RunList Runs
	{
		get
		{
			RunList runs = new RunList();
			if (hasSecondList)
			{
				foreach (RunItem item in secondList)
				{
					runs.Add(item);
				}
			}
			if (hasFirstList)
			{
				foreach (RunItem item in firstList)
				{
					runs.Add(item);
				}
			}
			return runs;
		}
	}

	/// <summary>
	/// With either extra list present, elements from all three lists are sorted by position before
	/// their text is concatenated, so superscripts and subscripts appear where they sit on the
	/// page.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (hasSecondList || hasFirstList)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < GetCount(); i++)
				{
					arrayList.Add(base.GetElement(i));
				}
				if (hasSecondList)
				{
					for (int j = 0; j < secondList.GetCount(); j++)
					{
						arrayList.Add(secondList.GetElement(j));
					}
				}
				if (hasFirstList)
				{
					for (int k = 0; k < firstList.GetCount(); k++)
					{
						arrayList.Add(firstList.GetElement(k));
					}
				}
				ListHelper.SortByPosition(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int l = 0; l < arrayList.Count; l++)
				{
					stringBuilder.Append(((LayoutElement)arrayList[l]).Text);
				}
				stringBuilder.Append("");
				return stringBuilder.ToString();
			}
			return base.Text;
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
	/// When the main list is empty, the origin comes from the first element of the second list,
	/// then the first list. It throws only when all three are empty.
	/// </summary>
	internal override PointF Origin
	{
		get
		{
			if (GetCount() != 0)
			{
				return base.Origin;
			}
			if (hasSecondList)
			{
				return secondList.GetElement(0).Origin;
			}
			if (hasFirstList)
			{
				return firstList.GetElement(0).Origin;
			}
			throw new InvalidOperationException("");
		}
		set
		{
			// The offset is measured from the main list's origin, and all three lists are then
			// moved by the same amount.
			PointF offset = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
			Offset(offset);
			if (hasSecondList)
			{
				secondList.Offset(offset);
			}
			if (hasFirstList)
			{
				firstList.Offset(offset);
			}
			// The cached rectangle is shifted rather than recomputed, since every element moved by
			// the same offset.
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool HasSecondList
	{
		get
		{
			return hasSecondList;
		}
	}

	internal bool HasFirstList
	{
		get
		{
			return hasFirstList;
		}
	}

	static TextBlock()
	{
		StyleThreshold = 0.7f;
		SegmentComparer = TextSegment.CreateComparer();
	}
}
