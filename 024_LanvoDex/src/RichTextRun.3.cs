/*
 * Groups layout elements into one text run that keeps two side lists for superscript and subscript
 * elements, alongside its main elements. Every path that adds elements recalculates the cached
 * bounds through UpdateBounds, and most of them reset the cached font style to Undefined. Style
 * then recomputes that style lazily from character counts. WrapToLines turns the run into output
 * lines: CollectSegments gathers and sorts segments from all three lists, then adjacent segments
 * are merged with computed spacing and emitted whenever the chain breaks or an inline object
 * intervenes. Text, Origin and MoveBy also take the script lists into account alongside the main
 * elements.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class RichTextRun : ElementList
{
	/// <summary>
	/// Sets the shared 0.7 share that ComputeStyle requires before a style counts as dominant, and
	/// the comparer that CollectSegments uses to order segments.
	/// </summary>
	static RichTextRun()
	{
		styleThreshold = 0.7f;
		segmentComparer = TextSegment.CreateComparer();
	}

	/// <summary>
	/// Copies the elements one at a time and refreshes the bounds after each one, so the bounds
	/// always reflect what has been added so far.
	/// </summary>
	internal RichTextRun(ElementList elements)
	{
		for (int i = 0; i < elements.Count(); i++)
		{
			((IElementSink)this).Add(elements.GetElement(i));
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Each node is released right after its element is taken, so the caller's nodes cannot be used
	/// again once this constructor has run.
	/// </summary>
	internal RichTextRun(NodeCollection nodes)
	{
		foreach (ContentNode item in nodes)
		{
			((IElementSink)this).Add(item.Element());
			item.Release();
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal RichTextRun(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal RichTextRun(TextCell cell)
		: base((LayoutElement)cell)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main elements and an outline of the combined run bounds, then each script list
	/// with its own outline pen, so the script areas can be told apart from the main area.
	/// </summary>
	internal override void Render(LayoutContext context)
	{
		base.Render(context);
		LayoutPainter.DrawBounds(context, Bounds(), LayoutPainter.RunPen);
		if (hasSuperscript)
		{
			superscriptElements.Render(context);
			LayoutPainter.DrawBounds(context, superscriptElements.Bounds(), LayoutPainter.SuperscriptPen);
		}
		if (hasSubscript)
		{
			subscriptElements.Render(context);
			LayoutPainter.DrawBounds(context, subscriptElements.Bounds(), LayoutPainter.SubscriptPen);
		}
	}

	/// <summary>
	/// The RichTextRun test has to come before the ElementList test, because a run is itself an
	/// ElementList. In that branch the incoming run's main elements are copied, and its script
	/// elements are routed through AddSuperscript and AddSubscript so that they keep their role.
	/// Other lists and column groups are flattened into the main list. Any other type leaves the
	/// run unchanged and returns false, which is the only false result.
	/// </summary>
	internal override bool TryAddElement(LayoutElement element)
	{
		bool added = true;
		if (element is TextCell || element is InlineObject)
		{
			base.TryAddElement(element);
		}
		else
		{
			RichTextRun run = element as RichTextRun;
			if (run != null)
			{
				for (int i = 0; i < run.Count(); i++)
				{
					((IElementSink)this).Add(run.GetElement(i));
				}
				if (run.hasSuperscript)
				{
					for (int j = 0; j < run.superscriptElements.Count(); j++)
					{
						AddSuperscript(run.superscriptElements.GetElement(j));
					}
				}
				if (run.hasSubscript)
				{
					for (int k = 0; k < run.subscriptElements.Count(); k++)
					{
						AddSubscript(run.subscriptElements.GetElement(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ContentNode item in list)
					{
						((IElementSink)this).Add(item.Element());
					}
				}
				else
				{
					ColumnGroup group = element as ColumnGroup;
					if (group != null)
					{
						foreach (ContentNode item2 in group)
						{
							((IElementSink)this).Add(item2.Element());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		// Only a successful add refreshes the bounds and clears the cached style, so that Style
		// recomputes it on the next call.
		if (added)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Creates the subscript list on first use. A RichTextRun argument is flattened, so its main,
	/// superscript and subscript elements all land in this run's subscript list. Any type other
	/// than TextCell or RichTextRun throws InvalidOperationException.
	/// </summary>
	internal void AddSubscript(LayoutElement element)
	{
		hasSubscript = true;
		if (subscriptElements == null)
		{
			subscriptElements = new ElementList();
		}
		if (element is TextCell)
		{
			((IElementSink)subscriptElements).Add(element);
		}
		else
		{
			if (!(element is RichTextRun))
			{
				throw new InvalidOperationException(sr.OperationNotSupported);
			}
			RichTextRun run = (RichTextRun)element;
			for (int i = 0; i < run.Count(); i++)
			{
				((IElementSink)subscriptElements).Add(run.GetElement(i));
			}
			if (run.hasSuperscript)
			{
				for (int j = 0; j < run.superscriptElements.Count(); j++)
				{
					((IElementSink)subscriptElements).Add(run.superscriptElements.GetElement(j));
				}
			}
			if (run.hasSubscript)
			{
				for (int k = 0; k < run.subscriptElements.Count(); k++)
				{
					((IElementSink)subscriptElements).Add(run.subscriptElements.GetElement(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSubscript for the superscript list: a RichTextRun argument is flattened and all
	/// three of its element lists go into this run's superscript list.
	/// </summary>
	internal void AddSuperscript(LayoutElement element)
	{
		hasSuperscript = true;
		if (superscriptElements == null)
		{
			superscriptElements = new ElementList();
		}
		if (element is TextCell)
		{
			((IElementSink)superscriptElements).Add(element);
		}
		else
		{
			if (!(element is RichTextRun))
			{
				throw new InvalidOperationException(sr.OperationNotSupported);
			}
			RichTextRun run = (RichTextRun)element;
			for (int i = 0; i < run.Count(); i++)
			{
				((IElementSink)superscriptElements).Add(run.GetElement(i));
			}
			if (run.hasSuperscript)
			{
				for (int j = 0; j < run.superscriptElements.Count(); j++)
				{
					((IElementSink)superscriptElements).Add(run.superscriptElements.GetElement(j));
				}
			}
			if (run.hasSubscript)
			{
				for (int k = 0; k < run.subscriptElements.Count(); k++)
				{
					((IElementSink)superscriptElements).Add(run.subscriptElements.GetElement(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// After refreshing the base bounds, resets the field to PageLayout.EmptyBounds and grows it
	/// using only the script elements. Subscript elements can move the top up and widen the left
	/// and right edges. Superscript elements can move the bottom down and widen the left and right
	/// edges. Height and width are adjusted before X and Y move, so the opposite edge stays fixed.
	/// </summary>
	private void UpdateBounds()
	{
		base.RefreshBounds();
		bounds = PageLayout.EmptyBounds();
		if (hasSubscript)
		{
			for (int i = 0; i < subscriptElements.Count(); i++)
			{
				RectangleF elementBounds = subscriptElements.GetElement(i).Bounds();
				if (bounds.Top > elementBounds.Top)
				{
					bounds.Height += bounds.Top - elementBounds.Top;
					bounds.Y = elementBounds.Y;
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
		if (!hasSuperscript)
		{
			return;
		}
		for (int j = 0; j < superscriptElements.Count(); j++)
		{
			RectangleF elementBounds2 = superscriptElements.GetElement(j).Bounds();
			if (bounds.Bottom < elementBounds2.Bottom)
			{
				bounds.Height += elementBounds2.Bottom - bounds.Bottom;
			}
			if (bounds.Left > elementBounds2.Left)
			{
				bounds.Width += bounds.Left - elementBounds2.Left;
				bounds.X = elementBounds2.X;
			}
			if (bounds.Right < elementBounds2.Right)
			{
				bounds.Width += elementBounds2.Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Counts characters per style flag, then divides each count by the total length to get a
	/// share. For example, a 5-character bold cell plus a 2-character regular cell give bold 5/7 ≈
	/// 0.71, which exceeds 0.7 and sets Bold, and regular 2/7 ≈ 0.29, which sets nothing.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int totalLength = 0;
		for (int i = 0; i < Count(); i++)
		{
			LayoutElement element = GetElement(i);
			int length = element.Text().Length;
			// An element with several flags adds its length to each matching counter, so the
			// shares can add up to more than 1.
			if ((element.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += length;
			}
			if ((element.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += length;
			}
			if ((element.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += length;
			}
			totalLength += length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= totalLength;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			// The comparison is strict, so a share of exactly 0.7 does not qualify. More than one
			// flag can be ORed in.
			if (!(array[k] > styleThreshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				flag = true;
				break;
			case 1:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				flag = true;
				break;
			case 2:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				flag = true;
				break;
			}
		}
		// When no share passes the threshold, the style is replaced outright with Mixed.
		if (!flag)
		{
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Returns an empty list for an empty run. Otherwise it walks the sorted segments, accumulating
	/// text in stringBuilder while each segment continues from the previous one. When the chain
	/// breaks, the accumulated text is stored on current and current is emitted. The extra-space
	/// counts added by SpacingTo are carried onto the emitted segment.
	/// </summary>
	internal ArrayList WrapToLines(bool measureExactly, RecognitionMode mode, float lineStart, float spacing)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty())
		{
			return lines;
		}
		ArrayList items = CollectSegments(measureExactly);
		StringBuilder stringBuilder = new StringBuilder(Count());
		TextSegment current = null;
		TextSegment previous = null;
		int extraSpaces = 0;
		float carry = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			TextSegment next = items[i] as TextSegment;
			if (next != null)
			{
				// Only the first segment gets leading padding, measured from lineStart.
				if (i == 0)
				{
					string leading = next.SpacingTo(lineStart, spacing, ref carry);
					if (leading.Length > 0)
					{
						next.SetContent(leading + next.Content());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Content());
					string gap = next.SpacingTo(current.Left() + current.Size().Width, spacing, ref carry);
					extraSpaces += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// The gap text has already been appended, so an emitted segment ends with the
					// spacing that leads to the next one.
					if (!next.ContinuesFrom(current))
					{
						current.SetContent(stringBuilder.ToString());
						current.SetExtraSpaces(current.ExtraSpaces() + extraSpaces);
						stringBuilder.Length = 0;
						extraSpaces = 0;
						// A script segment takes the baseline of the segment that follows it.
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(next.Baseline());
						}
						lines.Add(current);
					}
				}
			}
			else
			{
				InlineObject inline = items[i] as InlineObject;
				if (inline != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Content());
						// In Layout mode, pads up to the object with spaces, measured in character
						// widths. For example, a 25-unit distance with CharWidth 10 gives a ratio
						// of 2.5: the floor is 2, and the remainder 0.5 is not above 0.6, so 2
						// spaces are added. A ratio of 2.7 gives 3 spaces, and a ratio of 0.6 or
						// less gives none.
						if (mode == RecognitionMode.Layout)
						{
							StringBuilder stringBuilder2 = new StringBuilder();
							double ratio = (inline.Bounds().Right - current.Rectangle().Right) / current.CharWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						current.SetContent(stringBuilder.ToString());
						current.SetExtraSpaces(current.ExtraSpaces() + extraSpaces);
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(next.Baseline());
						}
						lines.Add(current);
					}
					// The inline object ends the chain, so merging restarts with the next segment.
					previous = null;
					current = null;
					lines.Add(inline);
					stringBuilder.Length = 0;
					extraSpaces = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = next;
		}
		// The last segment is emitted with any accumulated text placed in front of it. If the
		// closing gap equals sr.GapText, one more extra space is counted.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string trailing = previous.SpacingTo(current.Left() + current.Size().Width, spacing, ref carry);
				if (trailing == sr.GapText)
				{
					extraSpaces++;
				}
				current.SetExtraSpaces(current.ExtraSpaces() + extraSpaces);
				current.SetContent(stringBuilder.ToString() + trailing + current.Content());
			}
			lines.Add(current);
		}
		return lines;
	}

	/// <summary>
	/// Wraps each TextCell from the subscript, superscript and main lists in a TextSegment tagged
	/// with a script state. Inline objects from the main list are passed through unchanged.
	/// Everything is sorted with segmentComparer, so list order does not survive.
	/// </summary>
	private ArrayList CollectSegments(bool measureExactly)
	{
		ArrayList arrayList = new ArrayList();
		if (hasSubscript)
		{
			foreach (ContentNode item in subscriptElements)
			{
				TextCell cell = item.Element() as TextCell;
				if (cell != null)
				{
					arrayList.Add(new TextSegment(cell, measureExactly, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSuperscript)
		{
			foreach (ContentNode item2 in superscriptElements)
			{
				TextCell cell2 = item2.Element() as TextCell;
				if (cell2 != null)
				{
					arrayList.Add(new TextSegment(cell2, measureExactly, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ContentNode item3 in this)
		{
			TextCell cell3 = item3.Element() as TextCell;
			if (cell3 != null)
			{
				arrayList.Add(new TextSegment(cell3, measureExactly, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineObject inline = item3.Element() as InlineObject;
				if (inline != null)
				{
					arrayList.Add(inline);
				}
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the superscript and subscript nodes, superscript first; the main elements are
	/// not included.
	/// </summary>
	internal NodeCollection AllNodes()
	{
		NodeCollection nodes = new NodeCollection();
		if (hasSuperscript)
		{
			foreach (ContentNode item in superscriptElements)
			{
				nodes.Add(item);
			}
		}
		if (hasSubscript)
		{
			foreach (ContentNode item2 in subscriptElements)
			{
				nodes.Add(item2);
			}
		}
		return nodes;
	}

	/// <summary>
	/// When script elements exist, all elements are sorted by position before their text is joined,
	/// and a trailing space is appended. Otherwise the base text is used.
	/// </summary>
	internal override string Text()
	{
		string result = "";
		if (hasSuperscript || hasSubscript)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < Count(); i++)
			{
				arrayList.Add(GetElement(i));
			}
			if (hasSuperscript)
			{
				for (int j = 0; j < superscriptElements.Count(); j++)
				{
					arrayList.Add(superscriptElements.GetElement(j));
				}
			}
			if (hasSubscript)
			{
				for (int k = 0; k < subscriptElements.Count(); k++)
				{
					arrayList.Add(subscriptElements.GetElement(k));
				}
			}
			ListUtil.SortByPosition(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int l = 0; l < arrayList.Count; l++)
			{
				stringBuilder.Append(((LayoutElement)arrayList[l]).Text());
			}
			stringBuilder.Append(' ');
			result = stringBuilder.ToString();
		}
		else
		{
			result = base.Text();
		}
		return result;
	}

	/// <summary>
	/// Undefined acts as the "not computed" marker, so the style is computed on the first call
	/// after a change and reused afterward.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return style;
	}

	/// <summary>
	/// Falls back to the first superscript element, then the first subscript element, when the main
	/// list is empty. With nothing at all it throws InvalidOperationException.
	/// </summary>
	internal override PointF Origin()
	{
		PointF result;
		if (Count() != 0)
		{
			result = base.Origin();
		}
		else if (hasSuperscript)
		{
			result = superscriptElements.GetElement(0).Origin();
		}
		else
		{
			if (!hasSubscript)
			{
				throw new InvalidOperationException(sr.OperationNotSupported);
			}
			result = subscriptElements.GetElement(0).Origin();
		}
		return result;
	}

	/// <summary>
	/// The delta is measured from the base origin, and the same delta is applied to the main list,
	/// both script lists and the cached bounds, so their relative layout is kept without
	/// recomputing the bounds.
	/// </summary>
	internal override void MoveBy(PointF position)
	{
		PointF delta = new PointF(position.X - base.Origin().X, position.Y - base.Origin().Y);
		Offset(delta);
		if (hasSuperscript)
		{
			superscriptElements.Offset(delta);
		}
		if (hasSubscript)
		{
			subscriptElements.Offset(delta);
		}
		bounds.X += delta.X;
		bounds.Y += delta.Y;
	}

	internal bool IsSuperscript()
	{
		return hasSuperscript;
	}

	internal bool IsSubscript()
	{
		return hasSubscript;
	}
}
