/*
 * Groups page elements into one text block that can also hold superscript and subscript lists,
 * keeping a combined bounding rectangle and a lazily computed dominant font style. Elements arrive
 * through the constructors, TryAddElement, AddToSuperscripts and AddToSubscripts; each of these
 * recomputes the bounds, and TryAddElement and the constructors also reset the cached style so
 * Style() works it out again. BreakIntoLines merges the main, superscript and subscript text items
 * with images in one sorted order and joins neighbouring items into runs, filling horizontal gaps
 * with gap text. Text(), Location() and MoveBy() all treat the script lists as part of the block.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledTextBlock : ElementList
{
	/// <summary>
	/// Share of the block's characters, 0.7, that one style must exceed to count as dominant in
	/// ComputeStyle.
	/// </summary>
	private static float dominantStyleShare;

	/// <summary>
	/// Comparer that BreakIntoLines uses, through CollectItems, to sort text items and images into
	/// reading order.
	/// </summary>
	private static IComparer itemComparer;

	/// <summary>
	/// Created on the first AddToSuperscripts call; stays null until then, so hasSuperscripts must
	/// be checked before any access.
	/// </summary>
	private ElementList superscripts;

	private ElementList subscripts;

	/// <summary>
	/// Set by AddToSuperscripts and never cleared; it guards every read of superscripts because
	/// that list may be null.
	/// </summary>
	private bool hasSuperscripts;

	private bool hasSubscripts;

	/// <summary>
	/// Cached rectangle returned by Bounds(), rebuilt by UpdateBounds and shifted by MoveBy.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Cached result of Style(); FontStyle.Undefined means it has to be computed again.
	/// </summary>
	private FontStyle style;

	static StyledTextBlock()
	{
		dominantStyleShare = 0.7f;
		itemComparer = ScriptedText.CreateComparer();
	}

	internal StyledTextBlock(ElementList elements)
	{
		for (int i = 0; i < elements.Count(); i++)
		{
			((IElementContainer)this).Add(elements.ElementAt(i));
			// Bounds are recomputed after each element, so they stay current while the block
			// fills.
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal StyledTextBlock(ElementNodeList nodes)
	{
		ElementNode node;
		IEnumerator enumerator = nodes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				node = (ElementNode)enumerator.Current;
				((IElementContainer)this).Add(node.GetElement());
				// Each node is marked used once its element is taken into this block.
				node.MarkUsed();
				UpdateBounds();
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		style = FontStyle.Undefined;
	}

	internal StyledTextBlock(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal StyledTextBlock(ElementFactory element)
		: base(element)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal override void Render(DrawingSurface surface)
	{
		base.Render(surface);
		RenderHelper.DrawRectangle(surface, Bounds(), RenderHelper.BlockPen);
		if (hasSubscripts)
		{
			subscripts.Render(surface);
			RenderHelper.DrawRectangle(surface, subscripts.Bounds(), RenderHelper.SubscriptPen);
		}
		if (hasSuperscripts)
		{
			superscripts.Render(surface);
			RenderHelper.DrawRectangle(surface, superscripts.Bounds(), RenderHelper.SuperscriptPen);
		}
	}

	internal override bool TryAddElement(Element element)
	{
		bool result = true;
		// Plain text and images go straight to the base list; the base call's result is not used,
		// so this path always reports success.
		if (element is ElementFactory || element is ImageItem)
		{
			base.TryAddElement(element);
		}
		else
		{
			// Tested before the ElementList case, because a StyledTextBlock is itself an
			// ElementList and would otherwise lose its script lists.
			StyledTextBlock block = element as StyledTextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.Count(); i++)
				{
					((IElementContainer)this).Add(block.ElementAt(i));
				}
				// Script elements of the merged block keep their role and are added to this
				// block's own script lists.
				if (block.hasSubscripts)
				{
					for (int i = 0; i < block.subscripts.Count(); i++)
					{
						AddToSubscripts(block.subscripts.ElementAt(i));
					}
				}
				if (block.hasSuperscripts)
				{
					for (int i = 0; i < block.superscripts.Count(); i++)
					{
						AddToSuperscripts(block.superscripts.ElementAt(i));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					IEnumerator enumerator = list.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							ElementNode node = (ElementNode)enumerator.Current;
							((IElementContainer)this).Add(node.GetElement());
						}
					}
					finally
					{
						if (enumerator is IDisposable disposable)
						{
							disposable.Dispose();
						}
					}
				}
				else
				{
					GapCalculator gaps = element as GapCalculator;
					if (gaps != null)
					{
						IEnumerator enumerator2 = gaps.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								ElementNode node2 = (ElementNode)enumerator2.Current;
								((IElementContainer)this).Add(node2.GetElement());
							}
						}
						finally
						{
							if (enumerator2 is IDisposable disposable2)
							{
								disposable2.Dispose();
							}
						}
					}
					else
					{
						// Any other element type is refused and leaves the block, its bounds and
						// its cached style unchanged.
						result = false;
					}
				}
			}
		}
		if (result)
		{
			UpdateBounds();
			// Resetting to Undefined makes the next Style() call count the new contents.
			style = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Adds one plain text element, or flattens a whole block (its main, subscript and superscript
	/// elements alike) into the superscript list; any other type throws.
	/// </summary>
	internal void AddToSuperscripts(Element element)
	{
		hasSuperscripts = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (element is StyledTextBlock block)
		{
			for (int i = 0; i < block.Count(); i++)
			{
				((IElementContainer)superscripts).Add(block.ElementAt(i));
			}
			if (block.hasSubscripts)
			{
				for (int i = 0; i < block.subscripts.Count(); i++)
				{
					((IElementContainer)superscripts).Add(block.subscripts.ElementAt(i));
				}
			}
			if (block.hasSuperscripts)
			{
				for (int i = 0; i < block.superscripts.Count(); i++)
				{
					((IElementContainer)superscripts).Add(block.superscripts.ElementAt(i));
				}
			}
		}
		else if (element is ElementFactory)
		{
			((IElementContainer)superscripts).Add(element);
		}
		else
		{
			throw new InvalidOperationException("");
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of AddToSuperscripts: a block's main, subscript and superscript elements all land in
	/// the subscript list, a plain text element is added as is, and other types throw.
	/// </summary>
	internal void AddToSubscripts(Element element)
	{
		hasSubscripts = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (element is StyledTextBlock block)
		{
			for (int i = 0; i < block.Count(); i++)
			{
				((IElementContainer)subscripts).Add(block.ElementAt(i));
			}
			if (block.hasSubscripts)
			{
				for (int i = 0; i < block.subscripts.Count(); i++)
				{
					((IElementContainer)subscripts).Add(block.subscripts.ElementAt(i));
				}
			}
			if (block.hasSuperscripts)
			{
				for (int i = 0; i < block.superscripts.Count(); i++)
				{
					((IElementContainer)subscripts).Add(block.superscripts.ElementAt(i));
				}
			}
		}
		else if (element is ElementFactory)
		{
			((IElementContainer)subscripts).Add(element);
		}
		else
		{
			throw new InvalidOperationException("");
		}
		UpdateBounds();
	}

	/// <summary>
	/// Superscripts can only widen the box upward, left or right, and subscripts only downward,
	/// left or right. For example, if the box top is 100 and a superscript's top is 92, the height
	/// grows by 8 and Y becomes 92.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		bounds = RectangleUtil.Create();
		if (hasSuperscripts)
		{
			for (int i = 0; i < superscripts.Count(); i++)
			{
				if (bounds.Top > superscripts.ElementAt(i).Bounds().Top)
				{
					bounds.Height += bounds.Top - superscripts.ElementAt(i).Bounds().Top;
					bounds.Y = superscripts.ElementAt(i).Bounds().Y;
				}
				if (bounds.Left > superscripts.ElementAt(i).Bounds().Left)
				{
					bounds.Width += bounds.Left - superscripts.ElementAt(i).Bounds().Left;
					bounds.X = superscripts.ElementAt(i).Bounds().X;
				}
				if (bounds.Right < superscripts.ElementAt(i).Bounds().Right)
				{
					bounds.Width += superscripts.ElementAt(i).Bounds().Right - bounds.Right;
				}
			}
		}
		if (hasSubscripts)
		{
			for (int i = 0; i < subscripts.Count(); i++)
			{
				if (bounds.Bottom < subscripts.ElementAt(i).Bounds().Bottom)
				{
					bounds.Height += subscripts.ElementAt(i).Bounds().Bottom - bounds.Bottom;
				}
				if (bounds.Left > subscripts.ElementAt(i).Bounds().Left)
				{
					bounds.Width += bounds.Left - subscripts.ElementAt(i).Bounds().Left;
					bounds.X = subscripts.ElementAt(i).Bounds().X;
				}
				if (bounds.Right < subscripts.ElementAt(i).Bounds().Right)
				{
					bounds.Width += subscripts.ElementAt(i).Bounds().Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Counts characters per style across the main elements, then divides each count by the total.
	/// For example, 10 characters with 8 bold gives a bold share of 0.8, above 0.7, so Bold is set.
	/// One element can count towards several styles, so more than one flag may be set. With no
	/// share above 0.7 the style becomes Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < Count(); i++)
		{
			if ((ElementAt(i).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += (float)ElementAt(i).Text().Length;
			}
			if ((ElementAt(i).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += (float)ElementAt(i).Text().Length;
			}
			if ((ElementAt(i).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += (float)ElementAt(i).Text().Length;
			}
			num += ElementAt(i).Text().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			array[i] /= (float)num;
		}
		bool flag = false;
		for (int j = 0; j < 3; j++)
		{
			if (array[j] > dominantStyleShare)
			{
				switch (j)
				{
				case 0:
					style |= FontStyle.Regular;
					flag = true;
					break;
				case 1:
					style |= FontStyle.Bold;
					flag = true;
					break;
				case 2:
					style |= FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Returns ScriptedText runs and images in sorted order. Text from consecutive items in the
	/// same run gathers in the buffer, with gap text between them, and is written into an item when
	/// the run changes. carry is passed by reference to every GetGapText call, so gap state flows
	/// from one item to the next.
	/// </summary>
	internal ArrayList BreakIntoLines(bool keepSpaces, RecognitionMode mode, float start, float limit)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty())
		{
			return lines;
		}
		ArrayList items = CollectItems(keepSpaces);
		StringBuilder text = new StringBuilder(Count());
		ScriptedText current = null;
		ScriptedText previous = null;
		int extraLength = 0;
		float carry = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			ScriptedText item = items[i] as ScriptedText;
			if (item != null)
			{
				if (i == 0)
				{
					// Only the first item gets lead gap text, measured from the start position up
					// to its own position.
					string lead = item.GetGapText(start, limit, ref carry);
					if (lead.Length > 0)
					{
						item.SetContent(lead + item.Content());
					}
				}
				if (current != null)
				{
					text.Append(current.Content());
					string gap = item.GetGapText(current.Left() + current.TextBounds().Width, limit, ref carry);
					// extraLength adds up the gap characters inserted since the last flush; the
					// flushed item stores them through SetExtraLength.
					extraLength += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!item.IsSameRun(current))
					{
						current.SetContent(text.ToString());
						current.SetExtraLength(current.ExtraLength() + extraLength);
						text.Length = 0;
						extraLength = 0;
						// A superscript or subscript run takes the baseline of the item that
						// follows it.
						if (current.ScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(item.GetBaseline());
						}
						lines.Add(current);
					}
				}
			}
			else
			{
				ImageItem image = items[i] as ImageItem;
				if (image != null)
				{
					if (current != null)
					{
						text.Append(current.Content());
						if (mode == RecognitionMode.Flow)
						{
							StringBuilder spaces = new StringBuilder();
							// In Flow mode the space up to the image is filled with spaces. The
							// count is distance divided by character width; nothing is added at
							// 0.6 or below, and a fractional part above 0.6 rounds up. For
							// example, 23.5 / 5 = 4.7 gives 5 spaces, and 22 / 5 = 4.4 gives 4.
							float distance = image.Bounds().Right - current.TextBounds().Right;
							float charWidth = current.CharWidth();
							double count = distance / charWidth;
							if (count > 0.6f)
							{
								int whole = (int)Math.Floor(count);
								int spaceCount = (count - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < spaceCount; j++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetContent(text.ToString());
						current.SetExtraLength(current.ExtraLength() + extraLength);
						if (current.ScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(item.GetBaseline());
						}
						lines.Add(current);
					}
					// An image ends the current run, so the buffer and counters are reset and the
					// image goes into the output on its own.
					previous = null;
					current = null;
					lines.Add(image);
					text.Length = 0;
					extraLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = item;
		}
		if (current == null)
		{
			return lines;
		}
		// The final item receives any buffered text and a tail gap as a prefix; when the tail gap
		// is empty, one extra character is still counted.
		if (text.Length != 0 && previous != null)
		{
			string tail = previous.GetGapText(current.Left() + current.Size().Width, limit, ref carry);
			if (tail == "")
			{
				extraLength++;
			}
			current.SetExtraLength(current.ExtraLength() + extraLength);
			current.SetContent(text.ToString() + tail + current.Content());
		}
		lines.Add(current);
		return lines;
	}

	/// <summary>
	/// Wraps superscripts, subscripts and main text elements as ScriptedText items tagged with
	/// their script state, adds main-list images unchanged, and sorts the result with itemComparer.
	/// Script elements that are not plain text are skipped.
	/// </summary>
	private ArrayList CollectItems(bool keepSpaces)
	{
		ArrayList arrayList = new ArrayList();
		if (hasSuperscripts)
		{
			foreach (ElementNode item in superscripts)
			{
				ElementFactory element = item.GetElement() as ElementFactory;
				if (element != null)
				{
					arrayList.Add(new ScriptedText(element, keepSpaces, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscripts)
		{
			foreach (ElementNode item2 in subscripts)
			{
				ElementFactory element2 = item2.GetElement() as ElementFactory;
				if (element2 != null)
				{
					arrayList.Add(new ScriptedText(element2, keepSpaces, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementNode item3 in this)
		{
			ElementFactory element3 = item3.GetElement() as ElementFactory;
			if (element3 != null)
			{
				arrayList.Add(new ScriptedText(element3, keepSpaces, SuperscriptStateEnum.Regular));
			}
			else
			{
				ImageItem image = item3.GetElement() as ImageItem;
				if (image != null)
				{
					arrayList.Add(image);
				}
			}
		}
		arrayList.Sort(itemComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the subscript nodes followed by the superscript nodes; main elements are not
	/// included.
	/// </summary>
	internal ElementNodeList CollectRuns()
	{
		ElementNodeList nodes = new ElementNodeList();
		if (hasSubscripts)
		{
			foreach (ElementNode item in subscripts)
			{
				nodes.AddNode(item);
			}
		}
		if (hasSuperscripts)
		{
			foreach (ElementNode item2 in superscripts)
			{
				nodes.AddNode(item2);
			}
		}
		return nodes;
	}

	internal override string Text()
	{
		string result = null;
		// When script lists exist, all elements are sorted together by layout position, so
		// superscript and subscript text sits between the main text in reading order.
		if (hasSubscripts || hasSuperscripts)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < Count(); i++)
			{
				arrayList.Add(base.ElementAt(i));
			}
			if (hasSubscripts)
			{
				for (int i = 0; i < subscripts.Count(); i++)
				{
					arrayList.Add(subscripts.ElementAt(i));
				}
			}
			if (hasSuperscripts)
			{
				for (int i = 0; i < superscripts.Count(); i++)
				{
					arrayList.Add(superscripts.ElementAt(i));
				}
			}
			ElementLayout.SortElements(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < arrayList.Count; i++)
			{
				stringBuilder.Append(((Element)arrayList[i]).Text());
			}
			stringBuilder.Append("");
			result = stringBuilder.ToString();
		}
		else
		{
			result = base.Text();
		}
		return result;
	}

	internal new RectangleF LayoutBounds()
	{
		return base.LayoutBounds();
	}

	internal override FontStyle Style()
	{
		// Computed lazily and kept until TryAddElement resets it.
		if (style == FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return style;
	}

	/// <summary>
	/// Uses the main elements when there are any, otherwise the first subscript, then the first
	/// superscript; an empty block throws.
	/// </summary>
	internal override PointF Location()
	{
		PointF result = default(PointF);
		if (Count() != 0)
		{
			result = base.Location();
		}
		else if (hasSubscripts)
		{
			result = subscripts.ElementAt(0).Location();
		}
		else if (hasSuperscripts)
		{
			result = superscripts.ElementAt(0).Location();
		}
		else
		{
			throw new InvalidOperationException("");
		}
		return result;
	}

	internal override void MoveBy(PointF location)
	{
		// The shift is the target minus the main list's current location. For example, moving from
		// (10,20) to (15,18) gives (5,-2); the main list, both script lists and the cached bounds
		// all move by that amount.
		PointF pointF = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
		Offset(pointF);
		if (hasSubscripts)
		{
			subscripts.Offset(pointF);
		}
		if (hasSuperscripts)
		{
			superscripts.Offset(pointF);
		}
		bounds.X += pointF.X;
		bounds.Y += pointF.Y;
	}

	internal bool HasSubscripts()
	{
		return hasSubscripts;
	}

	internal bool HasSuperscripts()
	{
		return hasSuperscripts;
	}
}
