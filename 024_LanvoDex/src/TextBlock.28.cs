/*
 * Turns a group of positioned text pieces into one text block that keeps its superscripts and
 * subscripts in two side groups. It also keeps a bounding box that covers all three groups. The
 * constructors, AcceptElement and the Append methods fill the groups and refresh the cached bounds
 * after each change. Style is worked out lazily from the character share of each font flag, and
 * any new content resets it. BuildFragments sorts regular, superscript and subscript fragments
 * together with inline elements into one sequence. It then merges neighbouring fragments into
 * runs, adding spacing text between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class TextBlock : ElementGroup
{
	/// <summary>
	/// Share of characters, from 0 to 1, that a font flag must exceed before ComputeStyle gives it
	/// to the whole block; set to 0.7 in the static constructor.
	/// </summary>
	private static float dominantStyleRatio;

	/// <summary>
	/// Comparer that CollectFragments uses to sort fragments and inline elements into the order
	/// BuildFragments merges them in.
	/// </summary>
	private static IComparer fragmentComparer;

	/// <summary>
	/// Cached style; Undefined means it must be computed again, and every constructor and any
	/// successful AcceptElement set it back to Undefined.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	/// <summary>
	/// Set by AppendSubscript; while false, the subscripts group may be null and is never read.
	/// </summary>
	private bool hasSubscripts;

	private bool hasSuperscripts;

	private ElementGroup subscripts;

	private ElementGroup superscripts;

	/// <summary>
	/// Union of the main items' bounds with all superscript and subscript bounds, rebuilt by
	/// UpdateBounds and returned by Bounds.
	/// </summary>
	private RectangleF bounds;

	internal TextBlock(ElementGroup group)
	{
		// Copies the items one at a time and refreshes the bounds after each. No scripts exist
		// yet, so the cache just follows base.Bounds.
		int num = 0;
		while (true)
		{
			bool flag = num < group.ItemCount();
			if (!flag)
			{
				break;
			}
			base.Add(group.GetItem(num));
			this.UpdateBounds();
			num++;
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(LayoutItemList items)
	{
		// Adds each item's element and then calls Measure on the item before the bounds are
		// refreshed.
		foreach (LayoutItem item in items)
		{
			base.Add(item.GetElement());
			item.Measure();
			this.UpdateBounds();
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ArrayList elements) : base(elements)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(TextElement element) : base((PageItem)element)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(Document document)
	{
		base.Render(document);
		// The block outline is drawn first, then each script group renders and gets its own
		// outline in its own pen.
		ElementRenderer.DrawOutline(document, this.Bounds, ElementRenderer.BlockPen);
		if (this.hasSubscripts)
		{
			this.subscripts.Render(document);
			ElementRenderer.DrawOutline(document, this.subscripts.Bounds, ElementRenderer.SubscriptPen);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.Render(document);
			ElementRenderer.DrawOutline(document, this.superscripts.Bounds, ElementRenderer.SuperscriptPen);
		}
	}

	/// <summary>
	/// Returns false, and leaves bounds and style untouched, when the element is not one of the
	/// handled kinds. The TextBlock test has to come before the ElementGroup test, because a
	/// TextBlock is also an ElementGroup and would otherwise lose its scripts.
	/// </summary>
	internal override bool AcceptElement(PageItem element)
	{
		bool flag = true;
		if (element is TextElement || element is InlineElement)
		{
			base.AcceptElement(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				// A merged block's main items join this block's main items. Its scripts go through
				// AppendSubscript and AppendSuperscript, so they stay scripts here.
				for (int i = 0; i < block.ItemCount(); i++)
				{
					base.Add(block.GetItem(i));
				}
				if (block.hasSubscripts)
				{
					for (int j = 0; j < block.subscripts.ItemCount(); j++)
					{
						this.AppendSubscript(block.subscripts.GetItem(j));
					}
				}
				if (block.hasSuperscripts)
				{
					for (int k = 0; k < block.superscripts.ItemCount(); k++)
					{
						this.AppendSuperscript(block.superscripts.GetItem(k));
					}
				}
			}
			else
			{
				ElementGroup group = element as ElementGroup;
				if (group != null)
				{
					foreach (LayoutItem item in group)
					{
						base.Add(item.GetElement());
					}
				}
				else
				{
					LayoutItemSet set = element as LayoutItemSet;
					if (set != null)
					{
						foreach (LayoutItem item in set)
						{
							base.Add(item.GetElement());
						}
					}
					else
					{
						flag = false;
					}
				}
			}
		}
		if (flag)
		{
			this.UpdateBounds();
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return flag;
	}

	/// <summary>
	/// A TextBlock argument is flattened: its main items and both of its script groups all become
	/// superscripts here, so nested scripts lose their kind. Any type other than TextElement or
	/// TextBlock throws.
	/// </summary>
	internal void AppendSuperscript(PageItem element)
	{
		this.hasSuperscripts = true;
		if (this.superscripts == null)
		{
			this.superscripts = new ElementGroup();
		}
		if (element is TextElement)
		{
			this.superscripts.Add(element);
		}
		else if (element is TextBlock)
		{
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < block.ItemCount(); i++)
			{
				this.superscripts.Add(block.GetItem(i));
			}
			if (block.hasSubscripts)
			{
				for (int j = 0; j < block.subscripts.ItemCount(); j++)
				{
					this.superscripts.Add(block.subscripts.GetItem(j));
				}
			}
			if (block.hasSuperscripts)
			{
				for (int k = 0; k < block.superscripts.ItemCount(); k++)
				{
					this.superscripts.Add(block.superscripts.GetItem(k));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.ResolveString("", 16));
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Same as AppendSuperscript but fills the subscripts group. A TextBlock's main items and both
	/// of its script groups all become subscripts.
	/// </summary>
	internal void AppendSubscript(PageItem element)
	{
		this.hasSubscripts = true;
		if (this.subscripts == null)
		{
			this.subscripts = new ElementGroup();
		}
		if (element is TextElement)
		{
			this.subscripts.Add(element);
		}
		else if (element is TextBlock)
		{
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < block.ItemCount(); i++)
			{
				this.subscripts.Add(block.GetItem(i));
			}
			if (block.hasSubscripts)
			{
				for (int j = 0; j < block.subscripts.ItemCount(); j++)
				{
					this.subscripts.Add(block.subscripts.GetItem(j));
				}
			}
			if (block.hasSuperscripts)
			{
				for (int k = 0; k < block.superscripts.ItemCount(); k++)
				{
					this.subscripts.Add(block.superscripts.GetItem(k));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.ResolveString("", 14));
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from the main items' bounds and widens them. Superscripts can only raise the top or
	/// widen the sides, and subscripts can only lower the bottom or widen the sides. Example: a
	/// main top of 100 and a superscript top of 94 add 6 to the height and move Y to 94.
	/// </summary>
	private void UpdateBounds()
	{
		this.bounds = base.Bounds;
		if (this.hasSuperscripts)
		{
			for (int i = 0; i < this.superscripts.ItemCount(); i++)
			{
				RectangleF itemBounds = this.superscripts.GetItem(i).Bounds;
				if (this.bounds.Top > itemBounds.Top)
				{
					// The height grows by the same amount the top moves up, so the bottom edge
					// stays where it was.
					this.bounds.Height += this.bounds.Top - itemBounds.Top;
					this.bounds.Y = itemBounds.Y;
				}
				if (this.bounds.Left > itemBounds.Left)
				{
					this.bounds.Width += this.bounds.Left - itemBounds.Left;
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right)
				{
					this.bounds.Width += itemBounds.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasSubscripts)
		{
			for (int j = 0; j < this.subscripts.ItemCount(); j++)
			{
				RectangleF itemBounds = this.subscripts.GetItem(j).Bounds;
				if (this.bounds.Bottom < itemBounds.Bottom)
				{
					this.bounds.Height += itemBounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > itemBounds.Left)
				{
					this.bounds.Width += this.bounds.Left - itemBounds.Left;
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right)
				{
					this.bounds.Width += itemBounds.Right - this.bounds.Right;
				}
			}
		}
	}

	private void ComputeStyle()
	{
		// Slots 0, 1 and 2 collect the text lengths of Regular, Bold and Italic items. An item
		// with several flags counts toward each of them.
		float[] array = new float[3];
		int totalLength = 0;
		for (int i = 0; i < this.ItemCount(); i++)
		{
			LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle itemStyle = base.GetItem(i).Style;
			if ((itemStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += base.GetItem(i).Text.Length;
			}
			if ((itemStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += base.GetItem(i).Text.Length;
			}
			if ((itemStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += base.GetItem(i).Text.Length;
			}
			totalLength += base.GetItem(i).Text.Length;
		}
		// Turns the counts into shares. Example: 9 bold characters out of 12 gives 0.75, which is
		// above 0.7, so Bold is set.
		for (int j = 0; j < 3; j++)
		{
			array[j] /= totalLength;
		}
		bool flag = false;
		// More than one flag can pass the threshold, for example all-bold-italic text sets both
		// Bold and Italic. If none passes, the block is Mixed.
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > TextBlock.dominantStyleRatio)
			{
				switch (k)
				{
				case 0:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					flag = true;
					break;
				case 1:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					flag = true;
					break;
				case 2:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// Walks the sorted fragments and builds up one run in stringBuilder until the next fragment is
	/// not a continuation of the current one. The run is then stored as the current fragment's
	/// text, and addedLength, the count of inserted spacing characters, is added to its character
	/// count. The same carry value is passed by ref to every BuildSpacing call in one pass.
	/// </summary>
	internal ArrayList BuildFragments(bool applyStyles, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList arrayList = new ArrayList();
		if (this.IsEmpty())
		{
			return arrayList;
		}
		ArrayList arrayList2 = this.CollectFragments(applyStyles);
		StringBuilder stringBuilder = new StringBuilder(this.ItemCount());
		StyledFragment current = null;
		StyledFragment previous = null;
		int addedLength = 0;
		float carry = 0f;
		int i = 0;
		while (i < arrayList2.Count)
		{
			StyledFragment fragment = arrayList2[i] as StyledFragment;
			if (fragment == null)
			{
				InlineElement inline = arrayList2[i] as InlineElement;
				if (inline != null)
				{
					// An inline element closes the open run. The run is emitted before the inline
					// element, and both current and previous are cleared so that the next fragment
					// starts a new run.
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							RectangleF inlineBounds = inline.Bounds;
							float gap = inlineBounds.Right - current.GetBounds().Right;
							float charWidth = current.GetSpaceWidth();
							// The gap to the inline element is measured in space widths. Example:
							// a gap of 25 with a width of 10 gives 2.5, which becomes 2 spaces,
							// while 2.7 becomes 3 spaces and 0.5 gives no spaces.
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.GetCharCount() + addedLength);
						if (current.GetState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(fragment.GetBaseline());
						}
						arrayList.Add(current);
					}
					previous = null;
					current = null;
					arrayList.Add(inline);
					stringBuilder.Length = 0;
					addedLength = 0;
				}
			}
			else
			{
				// Only the first entry in the sorted list gets leading spacing, measured from
				// lineStart.
				if (i == 0)
				{
					string leading = fragment.BuildSpacing(lineStart, spaceWidth, ref carry);
					if (leading.Length > 0)
					{
						fragment.SetText(leading + fragment.GetText());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.GetText());
					// Spacing fills the gap from the right edge of the current fragment to the
					// next fragment. It is appended to the current run whether or not the run
					// continues.
					string spacing = fragment.BuildSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
					addedLength += spacing.Length;
					if (spacing.Length > 0)
					{
						stringBuilder.Append(spacing);
					}
					if (!fragment.IsContinuationOf((object)current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.GetCharCount() + addedLength);
						stringBuilder.Length = 0;
						addedLength = 0;
						// A superscript or subscript run takes the baseline of the fragment that
						// follows it.
						if (current.GetState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(fragment.GetBaseline());
						}
						arrayList.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = fragment;
			i++;
		}
		// The last fragment is never flushed inside the loop. Any pending run text and spacing are
		// put in front of its text here, and one extra character is counted when the spacing
		// equals the string resolved for index 0.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string value = previous.BuildSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
				if (value == PdfNamedAction.ResolveString("", 0))
				{
					addedLength++;
				}
				current.SetCharCount(current.GetCharCount() + addedLength);
				current.SetText(stringBuilder.ToString() + value + current.GetText());
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Superscript and subscript TextElements become fragments tagged with their script state. Main
	/// items become Regular fragments, or stay as inline elements. Other element kinds are dropped,
	/// and the final sort sets the order.
	/// </summary>
	private ArrayList CollectFragments(bool applyStyles)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasSuperscripts)
		{
			foreach (LayoutItem item in this.superscripts)
			{
				TextElement element = item.GetElement() as TextElement;
				if (element != null)
				{
					arrayList.Add(new StyledFragment(element, applyStyles, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscripts)
		{
			foreach (LayoutItem item in this.subscripts)
			{
				TextElement element = item.GetElement() as TextElement;
				if (element != null)
				{
					arrayList.Add(new StyledFragment(element, applyStyles, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (LayoutItem item in this)
		{
			TextElement element = item.GetElement() as TextElement;
			if (element != null)
			{
				arrayList.Add(new StyledFragment(element, applyStyles, SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineElement inline = item.GetElement() as InlineElement;
				if (inline != null)
				{
					arrayList.Add(inline);
				}
			}
		}
		arrayList.Sort(TextBlock.fragmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Holds only the script items, subscripts first and then superscripts. The main items are not
	/// included.
	/// </summary>
	internal LayoutItemList Items
	{
		get
		{
			LayoutItemList list = new LayoutItemList();
			if (this.hasSubscripts)
			{
				foreach (LayoutItem item in this.subscripts)
				{
					list.Add(item);
				}
			}
			if (this.hasSuperscripts)
			{
				foreach (LayoutItem item in this.superscripts)
				{
					list.Add(item);
				}
			}
			return list;
		}
	}

	internal override string Text
	{
		get
		{
			string result;
			// With scripts present, all three groups are merged and sorted by position before
			// their texts are joined, and the string resolved for index 15 is added at the end.
			if (this.hasSubscripts || this.hasSuperscripts)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.ItemCount(); i++)
				{
					arrayList.Add(base.GetItem(i));
				}
				if (this.hasSubscripts)
				{
					for (int j = 0; j < this.subscripts.ItemCount(); j++)
					{
						arrayList.Add(this.subscripts.GetItem(j));
					}
				}
				if (this.hasSuperscripts)
				{
					for (int l = 0; l < this.superscripts.ItemCount(); l++)
					{
						arrayList.Add(this.superscripts.GetItem(l));
					}
				}
				ElementOrdering.SortByPosition(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				int num = 0;
				while (num < arrayList.Count)
				{
					stringBuilder.Append(((PageItem)arrayList[num]).Text);
					num++;
				}
				stringBuilder.Append(PdfNamedAction.ResolveString("", 15));
				result = stringBuilder.ToString();
			}
			else
			{
				result = base.Text;
			}
			return result;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			// The style is computed only on first read after a change, because AcceptElement and
			// the constructors reset it to Undefined.
			if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				this.ComputeStyle();
			}
			return this.style;
		}
	}

	internal override PointF Location
	{
		get
		{
			// An empty main group falls back to the first subscript, then to the first
			// superscript. With no items at all, the getter throws.
			if (this.ItemCount() != 0)
			{
				return base.Location;
			}
			if (this.hasSubscripts)
			{
				return this.subscripts.GetItem(0).Location;
			}
			if (this.hasSuperscripts)
			{
				return this.superscripts.GetItem(0).Location;
			}
			throw new InvalidOperationException(PdfNamedAction.ResolveString("", 8));
		}
		set
		{
			// The offset is taken from the main group's location, and all three groups move by it.
			// The cached bounds are shifted by the same amount rather than rebuilt.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			this.Offset(offset);
			if (this.hasSubscripts)
			{
				this.subscripts.Offset(offset);
			}
			if (this.hasSuperscripts)
			{
				this.superscripts.Offset(offset);
			}
			this.bounds.X += offset.X;
			this.bounds.Y += offset.Y;
		}
	}

	internal bool HasSubscripts
	{
		get
		{
			return this.hasSubscripts;
		}
	}

	internal bool HasSuperscripts
	{
		get
		{
			return this.hasSuperscripts;
		}
	}

	static TextBlock()
	{
		TextBlock.dominantStyleRatio = 0.7f;
		TextBlock.fragmentComparer = StyledFragment.CreateComparer();
	}
}
