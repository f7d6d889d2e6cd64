/*
 * Holds a block of page elements with two side lists: a leading list, drawn and split as
 * superscript, and a trailing list, drawn and split as subscript. It keeps one cached rectangle
 * covering all three lists. Content enters through the constructors, CanContain, AppendInline and
 * AppendSegments, and each of these calls RecalculateBounds so the cached rectangle follows the
 * content. BreakLines sorts the block's fragments and words and joins neighbouring fragments into
 * runs, putting gap text or spaces between them. Style is worked out from character counts only
 * when first read, and is reset to Undefined whenever accepted content changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// A block of text elements together with its superscript and subscript parts.
/// </summary>
internal class TextBlock2 : ElementList
{
	/// <summary>
	/// A style must cover more than this share of the main list's characters for CalculateStyle to
	/// report it.
	/// </summary>
	private static readonly float StyleRatioThreshold;
	/// <summary>
	/// Sorts the fragments in CollectFragments, and BreakLines joins runs only in this order.
	/// </summary>
	private static readonly IComparer FragmentOrder;

	/// <summary>
	/// Once set, these flags are never cleared here, and each one being true means its list has
	/// been created.
	/// </summary>
	private bool hasLeading;
	private bool hasTrailing;
	private ElementList leadingElements;
	private ElementList trailingElements;
	private RectangleF bounds;
	/// <summary>
	/// Cached result of CalculateStyle, where Undefined means the next read of Style recomputes it.
	/// </summary>
	private FontStyle style;

	static TextBlock2()
	{
		StyleRatioThreshold = 0.7f;
		FragmentOrder = FormattedFragment.CreateComparer();
	}

	/// <summary>
	/// Adds items one at a time and recomputes bounds after each add.
	/// </summary>
	internal TextBlock2(ElementList source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			((IElementSink)this).Add(source.ItemAt(i));
			RecalculateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextBlock2(ItemCollection nodes)
	{
		foreach (LayoutNode node in nodes)
		{
			((IElementSink)this).Add(node.Element);
			node.Detach();
			RecalculateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextBlock2(ArrayList elements)
		: base(elements)
	{
		RecalculateBounds();
		style = FontStyle.Undefined;
	}

	internal TextBlock2(TextBlock3 block)
		: base((IPageElement)block)
	{
		RecalculateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// The main content is drawn with the block outline, then trailing and leading content each
	/// with its own pen.
	/// </summary>
	internal override void Draw(IDrawingContext context)
	{
		base.Draw(context);
		Renderer.DrawOutline(context, Bounds, Renderer.BlockPen);
		if (hasTrailing)
		{
			((IPageElement)trailingElements).Draw(context);
			Renderer.DrawOutline(context, trailingElements.Bounds, Renderer.SubscriptPen);
		}
		if (hasLeading)
		{
			((IPageElement)leadingElements).Draw(context);
			Renderer.DrawOutline(context, leadingElements.Bounds, Renderer.SuperscriptPen);
		}
	}

	/// <summary>
	/// For a TextBlock2 this merges rather than tests: its main items join the main list, its
	/// trailing items go through AppendSegments and its leading items through AppendInline, so each
	/// keeps its role. ElementList and LineAligner give all their node elements to the main list.
	/// Any other type, except TextBlock3 and TextWord, returns false and leaves the block
	/// unchanged.
	/// </summary>
	internal override bool CanContain(IPageElement element)
	{
		bool accepted = true;
		if (element is TextBlock3 || element is TextWord)
		{
			base.CanContain(element);
		}
		else
		{
			TextBlock2 block = element as TextBlock2;
			if (block != null)
			{
				for (int i = 0; i < block.Count; i++)
					((IElementSink)this).Add(block.ItemAt(i));
				if (block.hasTrailing)
				{
					for (int i = 0; i < block.trailingElements.Count; i++)
						AppendSegments(block.trailingElements.ItemAt(i));
				}
				if (block.hasLeading)
				{
					for (int i = 0; i < block.leadingElements.Count; i++)
						AppendInline(block.leadingElements.ItemAt(i));
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (LayoutNode node in list)
						((IElementSink)this).Add(node.Element);
				}
				else
				{
					LineAligner aligner = element as LineAligner;
					if (aligner != null)
					{
						foreach (LayoutNode node in aligner)
							((IElementSink)this).Add(node.Element);
					}
					else
					{
						accepted = false;
					}
				}
			}
		}
		// Every accepted input, including TextBlock3 and TextWord, refreshes bounds and clears the
		// cached style.
		if (accepted)
		{
			RecalculateBounds();
			style = FontStyle.Undefined;
		}
		return accepted;
	}

	/// <summary>
	/// A TextBlock2 argument is flattened: its main, trailing and leading items all land in the
	/// leading list and lose their own roles. Any type other than TextBlock3 or TextBlock2 throws.
	/// </summary>
	internal void AppendInline(IPageElement element)
	{
		hasLeading = true;
		if (leadingElements == null)
			leadingElements = new ElementList();
		if (element is TextBlock3)
		{
			((IElementSink)leadingElements).Add(element);
		}
		else if (element is TextBlock2)
		{
			TextBlock2 block = (TextBlock2)element;
			for (int i = 0; i < block.Count; i++)
				((IElementSink)leadingElements).Add(block.ItemAt(i));
			if (block.hasTrailing)
			{
				for (int i = 0; i < block.trailingElements.Count; i++)
					((IElementSink)leadingElements).Add(block.trailingElements.ItemAt(i));
			}
			if (block.hasLeading)
			{
				for (int i = 0; i < block.leadingElements.Count; i++)
					((IElementSink)leadingElements).Add(block.leadingElements.ItemAt(i));
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 8));
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirrors AppendInline but fills the trailing list, flattening a TextBlock2 the same way.
	/// </summary>
	internal void AppendSegments(IPageElement element)
	{
		hasTrailing = true;
		if (trailingElements == null)
			trailingElements = new ElementList();
		if (element is TextBlock3)
		{
			((IElementSink)trailingElements).Add(element);
		}
		else if (element is TextBlock2)
		{
			TextBlock2 block = (TextBlock2)element;
			for (int i = 0; i < block.Count; i++)
				((IElementSink)trailingElements).Add(block.ItemAt(i));
			if (block.hasTrailing)
			{
				for (int i = 0; i < block.trailingElements.Count; i++)
					((IElementSink)trailingElements).Add(block.trailingElements.ItemAt(i));
			}
			if (block.hasLeading)
			{
				for (int i = 0; i < block.leadingElements.Count; i++)
					((IElementSink)trailingElements).Add(block.leadingElements.ItemAt(i));
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Starts from the rectangle RectangleUtil.GetCurrent returns after base.UpdateBounds, then
	/// widens it. Leading items may push the top, left and right edges, and trailing items the
	/// bottom, left and right edges. For example, with Y=10 and Height=20 (bottom 30), a leading
	/// item with top 6 gives Height=24 and Y=6, so the bottom stays at 30.
	/// </summary>
	private void RecalculateBounds()
	{
		base.UpdateBounds();
		bounds = RectangleUtil.GetCurrent();
		if (hasLeading)
		{
			for (int i = 0; i < leadingElements.Count; i++)
			{
				RectangleF rect = leadingElements.ItemAt(i).Bounds;
				if (bounds.Top > rect.Top)
				{
					// Height must grow before Y moves, because Top is read from the old Y, and
					// this keeps the bottom edge fixed.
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
		if (hasTrailing)
		{
			for (int i = 0; i < trailingElements.Count; i++)
			{
				RectangleF rect = trailingElements.ItemAt(i).Bounds;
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

	/// <summary>
	/// Weights each main-list element's style flags by its text length, and side lists are ignored.
	/// With 100 characters, 80 of them bold and 20 regular, bold scores 0.8 and becomes the style
	/// while regular scores 0.2 and is dropped. An element with several flags counts toward each,
	/// so more than one flag can pass, and if none passes the style is Mixed.
	/// </summary>
	private void CalculateStyle()
	{
		float[] ratios = new float[3];
		int total = 0;
		for (int i = 0; i < Count; i++)
		{
			IPageElement element = base.ItemAt(i);
			if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
				ratios[0] += element.Text.Length;
			if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
				ratios[1] += element.Text.Length;
			if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
				ratios[2] += element.Text.Length;
			total += element.Text.Length;
		}
		// Turns the character counts into fractions of all the main-list characters.
		for (int i = 0; i < 3; i++)
			ratios[i] /= total;

		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (ratios[i] > StyleRatioThreshold)
			{
				switch (i)
				{
					case 0:
						style |= FontStyle.Regular;
						break;
					case 1:
						style |= FontStyle.Bold;
						break;
					case 2:
						style |= FontStyle.Italic;
						break;
				}
				found = true;
			}
		}
		if (!found)
			style = FontStyle.Mixed;
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Returns an empty list for an empty block. Otherwise it walks the sorted fragments and builds
	/// up the text of consecutive FormattedFragments. A fragment that does not ContinuesFrom the
	/// current one closes the run: the joined text goes into the current fragment, and the run is
	/// added to the result.
	/// </summary>
	internal ArrayList BreakLines(bool keepStyle, RecognitionMode mode, float start, float limit)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty)
			return lines;

		ArrayList fragments = CollectFragments(keepStyle);
		StringBuilder buffer = new StringBuilder(Count);
		FormattedFragment current = null;
		FormattedFragment previous = null;
		int added = 0;
		float carry = 0f;
		for (int index = 0; index < fragments.Count; index++)
		{
			FormattedFragment fragment = fragments[index] as FormattedFragment;
			if (fragment != null)
			{
				// Only the first fragment gets gap text from the start position to itself put in
				// front, and carry is passed through every gap call.
				if (index == 0)
				{
					string prefix = fragment.GetGapText(start, limit, ref carry);
					if (prefix.Length > 0)
						fragment.Text = prefix + fragment.Text;
				}
				if (current != null)
				{
					buffer.Append(current.Text);
					// The gap runs from the right end of the current fragment (Left plus width) to
					// the next one, and its characters count as padding.
					string gap = fragment.GetGapText(current.Left + current.Size.Width, limit, ref carry);
					added += gap.Length;
					if (gap.Length > 0)
						buffer.Append(gap);
					if (!fragment.ContinuesFrom(current))
					{
						current.Text = buffer.ToString();
						current.PaddingCount += added;
						buffer.Length = 0;
						added = 0;
						// A superscript or subscript run takes the baseline of the fragment that
						// follows it.
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
							current.Baseline = fragment.Baseline;
						lines.Add(current);
					}
				}
			}
			else
			{
				// A TextWord closes any open run, is added as it is, and resets the run state.
				TextWord word = fragments[index] as TextWord;
				if (word != null)
				{
					if (current != null)
					{
						buffer.Append(current.Text);
						// In Physical mode the spaces come from distance divided by space width. A
						// distance of 13 with width 5 gives ratio 2.6, which means 2 spaces
						// because the 0.6 remainder is not above 0.6. A ratio of 2.7 gives 3
						// spaces, and a ratio of 0.6 or less gives none.
						if (mode == RecognitionMode.Physical)
						{
							StringBuilder spaces = new StringBuilder();
							float distance = word.Bounds.Right - current.Bounds.Right;
							float spaceWidth = current.SpaceWidth;
							double ratio = distance / spaceWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int n = 0; n < count; n++)
									spaces.Append(' ');
							}
							buffer.Append(spaces.ToString());
						}
						current.Text = buffer.ToString();
						current.PaddingCount += added;
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
							current.Baseline = fragment.Baseline;
						lines.Add(current);
					}
					previous = null;
					current = null;
					lines.Add(word);
					buffer.Length = 0;
					added = 0;
				}
			}
			// previous keeps the last non-null run so the final flush can measure its tail gap.
			if (current != null)
				previous = current;
			current = fragment;
		}

		// If text is still in the buffer, the last run becomes the buffered text, then the tail
		// gap, then the run's own text. A tail equal to the fixed string adds one extra padding
		// character.
		if (current != null)
		{
			if (buffer.Length != 0 && previous != null)
			{
				string tail = previous.GetGapText(current.Left + current.Size.Width, limit, ref carry);
				if (tail == PdfNamedAction.DecryptString("", 18))
					added++;
				current.PaddingCount += added;
				current.Text = string.Concat(buffer.ToString(), tail, current.Text);
			}
			lines.Add(current);
		}
		return lines;
	}

	/// <summary>
	/// Leading blocks become superscript fragments, trailing blocks subscript fragments, and main
	/// TextBlock3 items regular ones. TextWords pass through as they are and other element types
	/// are dropped, then everything is sorted.
	/// </summary>
	private ArrayList CollectFragments(bool keepStyle)
	{
		ArrayList fragments = new ArrayList();
		if (hasLeading)
		{
			foreach (LayoutNode node in leadingElements)
			{
				TextBlock3 block = node.Element as TextBlock3;
				if (block != null)
					fragments.Add(new FormattedFragment(block, keepStyle, SuperscriptStateEnum.Superscript));
			}
		}
		if (hasTrailing)
		{
			foreach (LayoutNode node in trailingElements)
			{
				TextBlock3 block = node.Element as TextBlock3;
				if (block != null)
					fragments.Add(new FormattedFragment(block, keepStyle, SuperscriptStateEnum.Subscript));
			}
		}
		foreach (LayoutNode node in this)
		{
			TextBlock3 block = node.Element as TextBlock3;
			if (block != null)
			{
				fragments.Add(new FormattedFragment(block, keepStyle, SuperscriptStateEnum.Regular));
			}
			else
			{
				TextWord word = node.Element as TextWord;
				if (word != null)
					fragments.Add(word);
			}
		}
		fragments.Sort(FragmentOrder);
		return fragments;
	}

	/// <summary>
	/// Builds a new collection on each read, with trailing nodes first and then leading nodes; main
	/// items are not included.
	/// </summary>
	internal ItemCollection Children
	{
		get
		{
			ItemCollection children = new ItemCollection();
			if (hasTrailing)
			{
				foreach (LayoutNode node in trailingElements)
					children.Add(node);
			}
			if (hasLeading)
			{
				foreach (LayoutNode node in leadingElements)
					children.Add(node);
			}
			return children;
		}
	}

	/// <summary>
	/// With no side lists this is the base text. Otherwise all items are sorted by position, so
	/// superscript and subscript text falls in place among the main text, then joined, and a fixed
	/// suffix is added.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!(hasTrailing | hasLeading))
				return base.Text;

			ArrayList elements = new ArrayList();
			for (int i = 0; i < Count; i++)
				elements.Add(base.ItemAt(i));
			if (hasTrailing)
			{
				for (int i = 0; i < trailingElements.Count; i++)
					elements.Add(trailingElements.ItemAt(i));
			}
			if (hasLeading)
			{
				for (int i = 0; i < leadingElements.Count; i++)
					elements.Add(leadingElements.ItemAt(i));
			}
			ElementSorter.SortByPosition(elements);
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < elements.Count; i++)
				text.Append(((IPageElement)elements[i]).Text);
			text.Append(PdfNamedAction.DecryptString("", 9));
			return text.ToString();
		}
	}

	internal new RectangleF ContentBounds
	{
		get
		{
			return base.ContentBounds;
		}
	}

	/// <summary>
	/// Computed lazily and kept until accepted content resets it.
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (style == FontStyle.Undefined)
				CalculateStyle();
			return style;
		}
	}

	/// <summary>
	/// Uses the main list first, then the first trailing item, then the first leading item, and
	/// throws when none applies.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (Count != 0)
				return base.Location;
			if (hasTrailing)
				return trailingElements.ItemAt(0).Location;
			if (hasLeading)
				return leadingElements.ItemAt(0).Location;
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
		}
		// The delta is measured from the main list's location; for example, moving from (10,20) to
		// (15,18) gives (5,-2). All three lists and the cached bounds shift by the same delta
		// without a recompute.
		set
		{
			PointF origin = base.Location;
			PointF delta = new PointF(value.X - origin.X, value.Y - origin.Y);
			Offset(delta);
			if (hasTrailing)
				trailingElements.Offset(delta);
			if (hasLeading)
				leadingElements.Offset(delta);
			bounds.X += delta.X;
			bounds.Y += delta.Y;
		}
	}

	internal bool HasTrailing
	{
		get
		{
			return hasTrailing;
		}
	}

	internal bool HasLeading
	{
		get
		{
			return hasLeading;
		}
	}
}
