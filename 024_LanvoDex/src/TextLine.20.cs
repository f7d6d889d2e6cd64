/*
 * Builds and holds one text line: a main list of elements plus two optional side lists, "leading"
 * and "trailing", which other code fills through AddLeading and AddTrailing. Every change to these
 * lists calls UpdateBounds, which refreshes the cached rectangle that Bounds returns. The Style
 * getter works the line's font style out lazily, and any successful TryAppend resets it so it is
 * worked out again. SplitIntoFragments turns the line into text: CollectFragments wraps all three
 * lists in sorted TextFragment objects, then joins neighbours into runs with spaces inserted for
 * the horizontal gaps.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Drawing;

internal class TextLine : ElementList2
{
	/// <summary>
	/// Fraction of the main list's characters that a style must exceed before ComputeStyle sets
	/// that style's flag; the static constructor sets it to 0.7.
	/// </summary>
	private static float styleThreshold;

	/// <summary>
	/// Sort order for the list that CollectFragments builds; it comes from
	/// TextFragment.CreateComparer in the static constructor.
	/// </summary>
	private static IComparer fragmentComparer;

	/// <summary>
	/// Set by AddLeading before the element's type is checked, so it stays true even when that call
	/// throws.
	/// </summary>
	private bool hasLeading;

	private ElementList2 leading;

	private bool hasTrailing;

	private ElementList2 trailing;

	/// <summary>
	/// Cached rectangle returned by Bounds; UpdateBounds rebuilds it and the Location setter shifts
	/// it.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Cached result for the Style getter; the Undefined value means it must be worked out again.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	internal TextLine(ElementList2 source)
	{
		for (int i = 0; i < source.ItemCount(); i++)
		{
			AddElement(source.ItemAt(i));
			// Runs after each added element, so the cached bounds track the list as it grows.
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ElementList entries)
	{
		IEnumerator enumerator = entries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementEntry entry = (ElementEntry)enumerator.Current;
				AddElement(entry.GetElement());
				// Each entry is detached from the source list right after its element is copied
				// in.
				entry.Detach();
				UpdateBounds();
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
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements) : base(elements)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(TextBlock block) : base((Element)block)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(ElementVisitor visitor)
	{
		base.Render(visitor);
		OutlinePainter.Draw(visitor, Bounds, OutlinePainter.LineColor);
		if (hasTrailing)
		{
			trailing.Render(visitor);
			OutlinePainter.Draw(visitor, trailing.Bounds, OutlinePainter.TrailingColor);
		}
		if (hasLeading)
		{
			leading.Render(visitor);
			OutlinePainter.Draw(visitor, leading.Bounds, OutlinePainter.LeadingColor);
		}
	}

	/// <summary>
	/// Accepts text blocks, other lines, element lists and line layouts, and returns false for any
	/// other type without changing anything. A merged TextLine keeps its structure: its main items
	/// go to this main list, its trailing items to this trailing list, and its leading items to
	/// this leading list.
	/// </summary>
	internal override bool TryAppend(Element element)
	{
		bool appended = true;
		if (element is TextBlock || element is TextBlock2)
		{
			// The base call's result is ignored, so this branch always reports success.
			base.TryAppend(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.ItemCount(); i++)
				{
					AddElement(line.ItemAt(i));
				}
				if (line.hasTrailing)
				{
					for (int j = 0; j < line.trailing.ItemCount(); j++)
					{
						AddTrailing(line.trailing.ItemAt(j));
					}
				}
				if (line.hasLeading)
				{
					for (int k = 0; k < line.leading.ItemCount(); k++)
					{
						AddLeading(line.leading.ItemAt(k));
					}
				}
			}
			else
			{
				ElementList2 list = element as ElementList2;
				if (list != null)
				{
					IEnumerator enumerator = list.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							ElementEntry entry = (ElementEntry)enumerator.Current;
							AddElement(entry.GetElement());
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
				}
				else
				{
					LineLayout layout = element as LineLayout;
					if (layout != null)
					{
						IEnumerator enumerator2 = layout.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								ElementEntry entry2 = (ElementEntry)enumerator2.Current;
								AddElement(entry2.GetElement());
							}
						}
						finally
						{
							IDisposable disposable2 = enumerator2 as IDisposable;
							if (disposable2 != null)
							{
								disposable2.Dispose();
							}
						}
					}
					else
					{
						appended = false;
					}
				}
			}
		}
		if (appended)
		{
			UpdateBounds();
			// Clears the cached style so the next Style read works it out from the new contents.
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return appended;
	}

	/// <summary>
	/// A TextBlock is added as it is. A TextLine is flattened: its main, trailing and leading items
	/// all go into this leading list. Any other type throws, but by then the flag is already set
	/// and the list created.
	/// </summary>
	internal void AddLeading(Element element)
	{
		hasLeading = true;
		if (leading == null)
		{
			leading = new ElementList2();
		}
		if (element is TextBlock)
		{
			leading.AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 19));
			}
			for (int i = 0; i < line.ItemCount(); i++)
			{
				leading.AddElement(line.ItemAt(i));
			}
			if (line.hasTrailing)
			{
				for (int j = 0; j < line.trailing.ItemCount(); j++)
				{
					leading.AddElement(line.trailing.ItemAt(j));
				}
			}
			if (line.hasLeading)
			{
				for (int k = 0; k < line.leading.ItemCount(); k++)
				{
					leading.AddElement(line.leading.ItemAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of AddLeading for the trailing list. A TextLine's main, leading and trailing items
	/// all end up in this trailing list, and any other type throws after the flag has been set.
	/// </summary>
	internal void AddTrailing(Element element)
	{
		hasTrailing = true;
		if (trailing == null)
		{
			trailing = new ElementList2();
		}
		if (element is TextBlock)
		{
			trailing.AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 11));
			}
			for (int i = 0; i < line.ItemCount(); i++)
			{
				trailing.AddElement(line.ItemAt(i));
			}
			if (line.hasTrailing)
			{
				for (int j = 0; j < line.trailing.ItemCount(); j++)
				{
					trailing.AddElement(line.trailing.ItemAt(j));
				}
			}
			if (line.hasLeading)
			{
				for (int k = 0; k < line.leading.ItemCount(); k++)
				{
					trailing.AddElement(line.leading.ItemAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Grows the cached rectangle, starting from Geometry.EmptyBounds, to cover the side lists.
	/// Leading items can move its top, left and right edges; trailing items can move its bottom,
	/// left and right edges.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		bounds = Geometry.EmptyBounds();
		if (hasLeading)
		{
			for (int i = 0; i < leading.ItemCount(); i++)
			{
				RectangleF item = leading.ItemAt(i).Bounds;
				if (bounds.Top > item.Top)
				{
					// Moving the top up by the difference keeps the bottom edge fixed. For
					// example, top 100 with height 20 and an item at top 95 gives height 25 with Y
					// set to 95.
					bounds.Height += bounds.Top - item.Top;
					bounds.Y = item.Y;
				}
				if (bounds.Left > item.Left)
				{
					bounds.Width += bounds.Left - item.Left;
					bounds.X = item.X;
				}
				if (bounds.Right < item.Right)
				{
					bounds.Width += item.Right - bounds.Right;
				}
			}
		}
		if (!hasTrailing)
		{
			return;
		}
		for (int j = 0; j < trailing.ItemCount(); j++)
		{
			RectangleF item = trailing.ItemAt(j).Bounds;
			if (bounds.Bottom < item.Bottom)
			{
				bounds.Height += item.Bottom - bounds.Bottom;
			}
			if (bounds.Left > item.Left)
			{
				bounds.Width += bounds.Left - item.Left;
				bounds.X = item.X;
			}
			if (bounds.Right < item.Right)
			{
				bounds.Width += item.Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Sums character counts per style over the main list only, turns them into shares, and sets
	/// each flag whose share is above styleThreshold. For example, 8 bold characters out of 10 give
	/// a share of 0.8, which sets Bold; 3 bold and 2 regular give 0.6 and 0.4, which is below the
	/// threshold for both, so the style becomes Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < ItemCount(); i++)
		{
			Element item = ItemAt(i);
			int length = item.Text.Length;
			// An element can count toward more than one share, so the shares can add up to more
			// than 1.
			if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				shares[0] += length;
			}
			if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				shares[1] += length;
			}
			if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				shares[2] += length;
			}
			total += length;
		}
		for (int j = 0; j < 3; j++)
		{
			shares[j] /= total;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (!(shares[k] > styleThreshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				// The flags are OR-ed onto the value the field already holds.
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				found = true;
				break;
			case 1:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				found = true;
				break;
			case 2:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				found = true;
				break;
			}
		}
		if (!found)
		{
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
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
	/// Walks the sorted fragments and gathers the text of fragments that can be joined into a
	/// buffer. When the next fragment cannot join the current one, or a TextBlock2 interrupts, the
	/// buffer is written into the current fragment and that fragment is emitted. TextBlock2 items
	/// go to the result unchanged, between the text runs. carry passes a leftover value between
	/// GetGapSpaces calls across the whole line.
	/// </summary>
	internal ArrayList SplitIntoFragments(bool exact, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		ArrayList items = CollectFragments(exact);
		StringBuilder text = new StringBuilder(ItemCount());
		TextFragment current = null;
		TextFragment previous = null;
		// Counts the gap spaces inserted since the last flush; it is added to the flushed
		// fragment's space count.
		int addedSpaces = 0;
		float carry = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextFragment fragment = items[index] as TextFragment;
			if (fragment == null)
			{
				TextBlock2 block = items[index] as TextBlock2;
				if (block != null)
				{
					if (current != null)
					{
						text.Append(current.GetText());
						if (mode == RecognitionMode.Normal)
						{
							StringBuilder padding = new StringBuilder();
							float gap = block.Bounds.Right - current.GetBounds().Right;
							float spaceSize = current.GetSpaceWidth();
							// Works out how many space widths fit between the current fragment's
							// right edge and the block's right edge. For example, a gap of 25 with
							// spaces 10 wide gives 2.5, so 2 spaces, because the fraction 0.5 is
							// not above 0.6; a gap of 27 gives 2.7, so 3 spaces.
							double spaces = gap / spaceSize;
							if (spaces > 0.6f)
							{
								int whole = (int)Math.Floor(spaces);
								int count = (spaces - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									padding.Append(' ');
								}
							}
							text.Append(padding.ToString());
						}
						current.SetText(text.ToString());
						current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
						if (current.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(fragment.GetBaseline());
						}
						result.Add(current);
					}
					// Resets the run state so that the next text fragment starts a new run after
					// the block.
					previous = null;
					current = null;
					result.Add(block);
					text.Length = 0;
					addedSpaces = 0;
				}
			}
			else
			{
				// Only the first sorted item gets indent spaces, measured from lineStart.
				if (index == 0)
				{
					string indent = fragment.GetGapSpaces(lineStart, spaceWidth, ref carry);
					if (indent.Length > 0)
					{
						fragment.SetText(string.Concat(indent, fragment.GetText()));
					}
				}
				if (current != null)
				{
					text.Append(current.GetText());
					// Gap spaces are measured from the right edge of the current fragment (X plus
					// width) to the new fragment.
					string gapText = fragment.GetGapSpaces(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
					addedSpaces += gapText.Length;
					if (gapText.Length > 0)
					{
						text.Append(gapText);
					}
					// When the two can join, the current fragment is not emitted: its text stays
					// in the buffer and the new fragment becomes current.
					if (!fragment.CanJoin(current))
					{
						current.SetText(text.ToString());
						current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
						text.Length = 0;
						addedSpaces = 0;
						if (current.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(fragment.GetBaseline());
						}
						result.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = fragment;
		}
		// The last fragment is always emitted. Any buffered text from fragments joined before it
		// is put in front of its own text, with tail spaces between.
		if (current != null)
		{
			if (text.Length != 0 && previous != null)
			{
				string tail = previous.GetGapSpaces(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
				if (tail == PdfNamedAction.b("", 7))
				{
					addedSpaces++;
				}
				current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
				current.SetText(string.Concat(text.ToString(), tail, current.GetText()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Leading items are wrapped as superscript fragments, trailing items as subscript fragments,
	/// and main TextBlocks as regular fragments. TextBlock2 items are passed through unwrapped, and
	/// other element types are dropped. The mix is then sorted with fragmentComparer.
	/// </summary>
	private ArrayList CollectFragments(bool exact)
	{
		ArrayList fragments = new ArrayList();
		if (hasLeading)
		{
			IEnumerator enumerator = leading.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ElementEntry entry = (ElementEntry)enumerator.Current;
					TextBlock block = entry.GetElement() as TextBlock;
					if (block != null)
					{
						fragments.Add(new TextFragment(block, exact, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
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
		}
		if (hasTrailing)
		{
			IEnumerator enumerator2 = trailing.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ElementEntry entry2 = (ElementEntry)enumerator2.Current;
					TextBlock block2 = entry2.GetElement() as TextBlock;
					if (block2 != null)
					{
						fragments.Add(new TextFragment(block2, exact, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
					}
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
		}
		IEnumerator enumerator3 = GetEnumerator();
		try
		{
			while (enumerator3.MoveNext())
			{
				ElementEntry entry3 = (ElementEntry)enumerator3.Current;
				TextBlock block3 = entry3.GetElement() as TextBlock;
				if (block3 != null)
				{
					fragments.Add(new TextFragment(block3, exact, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
					continue;
				}
				TextBlock2 table = entry3.GetElement() as TextBlock2;
				if (table != null)
				{
					fragments.Add(table);
				}
			}
		}
		finally
		{
			IDisposable disposable3 = enumerator3 as IDisposable;
			if (disposable3 != null)
			{
				disposable3.Dispose();
			}
		}
		fragments.Sort(fragmentComparer);
		return fragments;
	}

	/// <summary>
	/// Returns a new list holding the trailing entries followed by the leading entries; the main
	/// list is not included.
	/// </summary>
	internal ElementList Runs
	{
		get
		{
			ElementList runs = new ElementList();
			if (hasTrailing)
			{
				IEnumerator enumerator = trailing.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ElementEntry entry = (ElementEntry)enumerator.Current;
						runs.AddEntry(entry);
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
			}
			if (hasLeading)
			{
				IEnumerator enumerator2 = leading.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						ElementEntry entry2 = (ElementEntry)enumerator2.Current;
						runs.AddEntry(entry2);
					}
				}
				finally
				{
					IDisposable disposable2 = enumerator2 as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
			}
			return runs;
		}
	}

	internal override string Text
	{
		get
		{
			string result;
			// With side lists present, all elements are combined, sorted into reading order and
			// joined, then a fixed suffix is appended; otherwise the base text is used.
			if (hasTrailing | hasLeading)
			{
				ArrayList parts = new ArrayList();
				for (int i = 0; i < ItemCount(); i++)
				{
					parts.Add(ItemAt(i));
				}
				if (hasTrailing)
				{
					for (int j = 0; j < trailing.ItemCount(); j++)
					{
						parts.Add(trailing.ItemAt(j));
					}
				}
				if (hasLeading)
				{
					for (int k = 0; k < leading.ItemCount(); k++)
					{
						parts.Add(leading.ItemAt(k));
					}
				}
				ListHelper.SortByReadingOrder(parts);
				StringBuilder stringBuilder = new StringBuilder();
				for (int l = 0; l < parts.Count; l++)
				{
					stringBuilder.Append(((Element)parts[l]).Text);
				}
				stringBuilder.Append(PdfNamedAction.b("", 6));
				result = stringBuilder.ToString();
			}
			else
			{
				result = base.Text;
			}
			return result;
		}
	}

	/// <summary>
	/// Works the style out only when the cached value is Undefined, which is the value every
	/// constructor and every successful TryAppend leave.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return style;
		}
	}

	internal override PointF Location
	{
		get
		{
			// Falls back to the first trailing element, then the first leading element, and throws
			// when all three lists are empty.
			if (ItemCount() != 0)
			{
				return base.Location;
			}
			if (hasTrailing)
			{
				return trailing.ItemAt(0).Location;
			}
			if (hasLeading)
			{
				return leading.ItemAt(0).Location;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", 17));
		}
		set
		{
			// The shift is measured from the main list's location and then applied to every list
			// and to the cached bounds, so the side lists keep their positions relative to the
			// line.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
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

	static TextLine()
	{
		styleThreshold = 0.7f;
		fragmentComparer = TextFragment.CreateComparer();
	}
}
