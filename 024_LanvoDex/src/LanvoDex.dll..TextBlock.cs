/*
 * Groups page text and gap elements into a block, and works out its bounds, font style, text and
 * word list from those members and from two side groups. CollectRuns fills startElements, whose
 * members may widen the box upward or sideways and become superscript runs. CollectBreaks fills
 * endElements, whose members may widen it downward or sideways and become subscript runs. Each
 * constructor and each successful Add copies members in and then calls UpdateBounds, so the cached
 * bounds stay in step. Add also resets the cached font style, which Style recomputes lazily.
 * SplitIntoWords sorts all runs with the shared comparer and merges neighbouring runs into words,
 * splitting at gaps and at runs that do not continue the one before.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextBlock : ElementGroup
{
	/// <summary>
	/// SplitIntoWords compares the spacing string it computes for the final run with this value,
	/// and a match adds one to the offset.
	/// </summary>
	private const string GapMarker = "<unreadable>";

	/// <summary>
	/// Share of total text length that a style must exceed for DetectFontStyle to count it; the
	/// static constructor sets it to 0.7.
	/// </summary>
	private static float threshold;

	/// <summary>
	/// Orders runs and gaps in CollectWordRuns; TextRun.CreateComparer creates it once, in the
	/// static constructor.
	/// </summary>
	private static IComparer wordComparer;

	/// <summary>
	/// Set by CollectRuns and never cleared here; when true, startElements exists and is included
	/// in bounds, drawing, text and word splitting.
	/// </summary>
	private bool isClosed;

	/// <summary>
	/// Set by CollectBreaks and never cleared here; when true, endElements exists and is included
	/// in bounds, drawing, text and word splitting.
	/// </summary>
	private bool isOpen;

	private ElementGroup startElements;

	private ElementGroup endElements;

	/// <summary>
	/// Cached box returned by Bounds; UpdateBounds rebuilds it and the Location setter shifts it.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Undefined means not yet computed; Style fills it on the first read after construction or
	/// Add.
	/// </summary>
	private PageElement.FontStyle fontStyle;

	internal TextBlock(ElementGroup group)
	{
		// UpdateBounds runs after every copied element, so an empty group leaves bounds at its
		// default value.
		for (int i = 0; i < group.Count(); i++)
		{
			((ElementList)this).AddItem(group.ElementAt(i));
			UpdateBounds();
		}
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ElementSequence sequence)
	{
		foreach (ElementNode node in sequence)
		{
			((ElementList)this).AddItem(node.Element());
			// Each node is detached once its element has been copied into this block.
			node.Detach();
			UpdateBounds();
		}
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(TextElement element)
		: base((LayoutElement)element)
	{
		UpdateBounds();
		fontStyle = PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Side groups are drawn, each with its own frame, only when their flag is set, because they
	/// stay null until CollectRuns or CollectBreaks creates them.
	/// </summary>
	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		Painter.DrawFrame(context, Bounds, Painter.BlockPen);
		if (isOpen)
		{
			endElements.Draw(context);
			Painter.DrawFrame(context, endElements.Bounds, Painter.EndPen);
		}
		if (isClosed)
		{
			startElements.Draw(context);
			Painter.DrawFrame(context, startElements.Bounds, Painter.StartPen);
		}
	}

	/// <summary>
	/// Text and gap elements go straight to the base list. A TextBlock gives up its members, and
	/// its end and start groups are replayed through CollectBreaks and CollectRuns so they keep
	/// their roles here. Plain groups and columns are flattened. Any other type returns false and
	/// leaves bounds and style untouched.
	/// </summary>
	internal override bool Add(LayoutElement element)
	{
		bool result = true;
		if (element is TextElement || element is GapElement)
		{
			base.Add(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.Count(); i++)
				{
					((ElementList)this).AddItem(block.ElementAt(i));
				}
				if (block.isOpen)
				{
					for (int j = 0; j < block.endElements.Count(); j++)
					{
						CollectBreaks(block.endElements.ElementAt(j));
					}
				}
				if (block.isClosed)
				{
					for (int k = 0; k < block.startElements.Count(); k++)
					{
						CollectRuns(block.startElements.ElementAt(k));
					}
				}
			}
			else
			{
				ElementGroup group = element as ElementGroup;
				if (group != null)
				{
					foreach (ElementNode node in group)
					{
						((ElementList)this).AddItem(node.Element());
					}
				}
				else
				{
					LayoutColumns columns = element as LayoutColumns;
					if (columns != null)
					{
						foreach (ElementNode node in columns)
						{
							((ElementList)this).AddItem(node.Element());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		if (result)
		{
			UpdateBounds();
			fontStyle = PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Adds to startElements, creating the group on first use. A TextElement is added as it is; a
	/// TextBlock is flattened, so its members and both of its side groups all land in
	/// startElements. Any other type throws InvalidOperationException.
	/// </summary>
	internal void CollectRuns(LayoutElement element)
	{
		isClosed = true;
		if (startElements == null)
		{
			startElements = new ElementGroup();
		}
		if (element is TextElement)
		{
			((ElementList)startElements).AddItem(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("Строка имеет неверный тип аргумента для этого метода!");
			}
			for (int i = 0; i < block.Count(); i++)
			{
				((ElementList)startElements).AddItem(block.ElementAt(i));
			}
			if (block.isOpen)
			{
				for (int j = 0; j < block.endElements.Count(); j++)
				{
					((ElementList)startElements).AddItem(block.endElements.ElementAt(j));
				}
			}
			if (block.isClosed)
			{
				for (int k = 0; k < block.startElements.Count(); k++)
				{
					((ElementList)startElements).AddItem(block.startElements.ElementAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of CollectRuns for endElements and isOpen: a TextBlock's members and both of its side
	/// groups all land in endElements, and other non-text types throw.
	/// </summary>
	internal void CollectBreaks(LayoutElement element)
	{
		isOpen = true;
		if (endElements == null)
		{
			endElements = new ElementGroup();
		}
		if (element is TextElement)
		{
			((ElementList)endElements).AddItem(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("Строка имеет неверный тип аргумента для этого метода!");
			}
			for (int i = 0; i < block.Count(); i++)
			{
				((ElementList)endElements).AddItem(block.ElementAt(i));
			}
			if (block.isOpen)
			{
				for (int j = 0; j < block.endElements.Count(); j++)
				{
					((ElementList)endElements).AddItem(block.endElements.ElementAt(j));
				}
			}
			if (block.isClosed)
			{
				for (int k = 0; k < block.startElements.Count(); k++)
				{
					((ElementList)endElements).AddItem(block.startElements.ElementAt(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base box and grows it to cover the side groups. Start elements can lower Top
	/// and Left or raise Right; end elements can raise Bottom, lower Left or raise Right. Example:
	/// a base box with Y 100 and Height 20, plus a start element whose Top is 92, gives Height 28
	/// and Y 92, which keeps Bottom at 120.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		bounds = PageGeometry.LastBounds();
		if (isClosed)
		{
			for (int i = 0; i < startElements.Count(); i++)
			{
				if (bounds.Top > startElements.ElementAt(i).Bounds.Top)
				{
					bounds.Height += bounds.Top - startElements.ElementAt(i).Bounds.Top;
					bounds.Y = startElements.ElementAt(i).Bounds.Y;
				}
				if (bounds.Left > startElements.ElementAt(i).Bounds.Left)
				{
					bounds.Width += bounds.Left - startElements.ElementAt(i).Bounds.Left;
					bounds.X = startElements.ElementAt(i).Bounds.X;
				}
				if (bounds.Right < startElements.ElementAt(i).Bounds.Right)
				{
					bounds.Width += startElements.ElementAt(i).Bounds.Right - bounds.Right;
				}
			}
		}
		// With no end group, endElements is still null, so the method stops here.
		if (!isOpen)
		{
			return;
		}
		for (int j = 0; j < endElements.Count(); j++)
		{
			if (bounds.Bottom < endElements.ElementAt(j).Bounds.Bottom)
			{
				bounds.Height += endElements.ElementAt(j).Bounds.Bottom - bounds.Bottom;
			}
			if (bounds.Left > endElements.ElementAt(j).Bounds.Left)
			{
				bounds.Width += bounds.Left - endElements.ElementAt(j).Bounds.Left;
				bounds.X = endElements.ElementAt(j).Bounds.X;
			}
			if (bounds.Right < endElements.ElementAt(j).Bounds.Right)
			{
				bounds.Width += endElements.ElementAt(j).Bounds.Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Sums text length for each style flag (one element can count toward several), divides each
	/// sum by the total length, and ORs in every style whose share exceeds threshold. If none does,
	/// the style becomes Mixed. Example: 100 characters with 80 bold gives a bold share of 0.8,
	/// which is above 0.7, so Bold is added.
	/// </summary>
	private void DetectFontStyle()
	{
		float[] lengths = new float[3];
		int total = 0;
		for (int i = 0; i < Count(); i++)
		{
			if ((ElementAt(i).Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
			{
				lengths[0] += ElementAt(i).Text.Length;
			}
			if ((ElementAt(i).Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
			{
				lengths[1] += ElementAt(i).Text.Length;
			}
			if ((ElementAt(i).Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
			{
				lengths[2] += ElementAt(i).Text.Length;
			}
			total += ElementAt(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			lengths[j] /= total;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (!(lengths[k] > threshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				fontStyle |= PageElement.FontStyle.Regular;
				found = true;
				break;
			case 1:
				fontStyle |= PageElement.FontStyle.Bold;
				found = true;
				break;
			case 2:
				fontStyle |= PageElement.FontStyle.Italic;
				found = true;
				break;
			}
		}
		if (!found)
		{
			fontStyle = PageElement.FontStyle.Mixed;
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
	/// Buffers each run's text, inserting the spacing that SpacingBefore returns between runs. When
	/// a run does not continue the previous one, the buffered text is stored on the earlier run and
	/// that run is emitted as a word. Gap elements flush the buffer and are emitted themselves. An
	/// empty block returns an empty list.
	/// </summary>
	internal ArrayList SplitIntoWords(bool preserveLayout, RecognitionMode mode, float lineStart, float tolerance)
	{
		ArrayList words = new ArrayList();
		if (IsEmpty())
		{
			return words;
		}
		ArrayList runs = CollectWordRuns(preserveLayout);
		StringBuilder text = new StringBuilder(Count());
		TextRun current = null;
		TextRun previous = null;
		int offset = 0;
		// Passed by ref to every SpacingBefore call, so spacing state carries from one run to the
		// next.
		float carry = 0f;
		for (int i = 0; i < runs.Count; i++)
		{
			TextRun run = runs[i] as TextRun;
			if (run != null)
			{
				// Only the first sorted run gets leading spacing, measured from lineStart and
				// prefixed to its text.
				if (i == 0)
				{
					string leading = run.SpacingBefore(lineStart, tolerance, ref carry);
					if (leading.Length > 0)
					{
						run.SetText(leading + run.Text());
					}
				}
				if (current != null)
				{
					text.Append(current.Text());
					// Spacing is measured from the previous run's right edge, its start X plus its
					// width.
					string spacing = run.SpacingBefore(current.StartX() + current.Size().Width, tolerance, ref carry);
					// Counts the spacing characters inserted since the last flush; the count is
					// added to the emitted run's offset.
					offset += spacing.Length;
					if (spacing.Length > 0)
					{
						text.Append(spacing);
					}
					if (!run.ContinuesFrom(current))
					{
						current.SetText(text.ToString());
						current.SetOffset(current.Offset() + offset);
						text.Length = 0;
						offset = 0;
						// Superscript and subscript runs take the end bounds of the run that
						// follows them.
						if (current.Script() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetEndBounds(run.EndBounds());
						}
						words.Add(current);
					}
				}
			}
			else
			{
				GapElement gap = runs[i] as GapElement;
				if (gap != null)
				{
					if (current != null)
					{
						text.Append(current.Text());
						// Only in the default recognition mode does a gap become spaces. The
						// distance from the run's right edge to the gap's right edge is divided by
						// the run's space width. A ratio of 0.6 or less gives no spaces; otherwise
						// the count is the floor, plus one when the fraction part exceeds 0.6.
						// Example: width 10 and distance 25 give ratio 2.5, so two spaces;
						// distance 28 gives 2.8, so three.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float distance = gap.Bounds.Right - current.TextBounds().Right;
							float spaceWidth = current.SpaceWidth();
							double ratio = distance / spaceWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetOffset(current.Offset() + offset);
						if (current.Script() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetEndBounds(run.EndBounds());
						}
						words.Add(current);
					}
					// Tracking restarts after a gap, so the next run begins a new word.
					previous = null;
					current = null;
					words.Add(gap);
					text.Length = 0;
					offset = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// When the item is a gap, run is null here, so current becomes null.
			current = run;
		}
		// The last run is flushed after the loop. If text is buffered, the buffered text and the
		// spacing computed from the previous run are prefixed to the last run's own text.
		if (current != null)
		{
			if (text.Length != 0 && previous != null)
			{
				string tail = previous.SpacingBefore(current.StartX() + current.Size().Width, tolerance, ref carry);
				if (tail == GapMarker)
				{
					offset++;
				}
				current.SetOffset(current.Offset() + offset);
				current.SetText(text.ToString() + tail + current.Text());
			}
			words.Add(current);
		}
		return words;
	}

	/// <summary>
	/// Wraps start-group elements as superscript runs, end-group elements as subscript runs and the
	/// block's own text elements as regular runs. Gap elements are kept as they are and any other
	/// type is dropped. Everything is then sorted with wordComparer.
	/// </summary>
	private ArrayList CollectWordRuns(bool preserveLayout)
	{
		ArrayList runs = new ArrayList();
		if (isClosed)
		{
			foreach (ElementNode node in startElements)
			{
				TextElement element = node.Element() as TextElement;
				if (element != null)
				{
					runs.Add(new TextRun(element, preserveLayout, PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (isOpen)
		{
			foreach (ElementNode node in endElements)
			{
				TextElement element = node.Element() as TextElement;
				if (element != null)
				{
					runs.Add(new TextRun(element, preserveLayout, PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementNode node in this)
		{
			TextElement element = node.Element() as TextElement;
			if (element != null)
			{
				runs.Add(new TextRun(element, preserveLayout, PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				GapElement gap = node.Element() as GapElement;
				if (gap != null)
				{
					runs.Add(gap);
				}
			}
		}
		runs.Sort(wordComparer);
		return runs;
	}

	/// <summary>
	/// Returns only the side-group nodes, end group first and then start group; the block's own
	/// members are not included.
	/// </summary>
	internal ElementSequence FlattenElements
	{
		get
		{
			ElementSequence sequence = new ElementSequence();
			if (isOpen)
			{
				foreach (ElementNode node in endElements)
				{
					sequence.AddNode(node);
				}
			}
			if (isClosed)
			{
				foreach (ElementNode node in startElements)
				{
					sequence.AddNode(node);
				}
			}
			return sequence;
		}
	}

	/// <summary>
	/// When either side group exists, the members and side elements are merged, put in order by
	/// ReadingOrder.Sort, and joined with one trailing space; otherwise the base text is returned.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (isOpen || isClosed)
			{
				ArrayList elements = new ArrayList();
				for (int i = 0; i < Count(); i++)
				{
					elements.Add(base.ElementAt(i));
				}
				if (isOpen)
				{
					for (int j = 0; j < endElements.Count(); j++)
					{
						elements.Add(endElements.ElementAt(j));
					}
				}
				if (isClosed)
				{
					for (int k = 0; k < startElements.Count(); k++)
					{
						elements.Add(startElements.ElementAt(k));
					}
				}
				ReadingOrder.Sort(elements);
				StringBuilder stringBuilder = new StringBuilder();
				for (int m = 0; m < elements.Count; m++)
				{
					stringBuilder.Append(((LayoutElement)elements[m]).Text);
				}
				stringBuilder.Append(" ");
				return stringBuilder.ToString();
			}
			return base.Text;
		}
	}

	/// <summary>
	/// Computed lazily on the first read after construction or Add, then cached.
	/// </summary>
	internal override PageElement.FontStyle Style
	{
		get
		{
			if (fontStyle == PageElement.FontStyle.Undefined)
			{
				DetectFontStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// With no members, the getter falls back to the first end element, then to the first start
	/// element, and throws if neither exists. The setter moves the members and both side groups by
	/// the same delta and shifts the cached bounds instead of rebuilding them.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (Count() != 0)
			{
				return base.Location;
			}
			if (isOpen)
			{
				return endElements.ElementAt(0).Location;
			}
			if (isClosed)
			{
				return startElements.ElementAt(0).Location;
			}
			Count();
			throw new InvalidOperationException("Строка не содержит элемент PointF ToFlowDoucmentElementPoint. Возможно, будет корректно только для метода AddText");
		}
		set
		{
			// The delta is taken from base.Location before anything moves.
			PointF delta = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(delta);
			if (isOpen)
			{
				endElements.Offset(delta);
			}
			if (isClosed)
			{
				startElements.Offset(delta);
			}
			bounds.X += delta.X;
			bounds.Y += delta.Y;
		}
	}

	internal bool IsOpen
	{
		get
		{
			return isOpen;
		}
	}

	internal bool IsClosed
	{
		get
		{
			return isClosed;
		}
	}

	/// <summary>
	/// Sets up the shared threshold and comparer once for all blocks.
	/// </summary>
	static TextBlock()
	{
		threshold = 0.7f;
		wordComparer = TextRun.CreateComparer();
	}
}
