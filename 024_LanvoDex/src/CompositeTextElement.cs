/*
 * Builds one text element out of a run of page elements and keeps superscript and subscript pieces
 * in two side lists. Constructors and CanMerge fill the main list; CollectSuperscripts and
 * CollectSubscripts fill the side lists, and each of these recomputes the cached bounds so they
 * cover every piece. Style is computed lazily from character counts and cleared again after a
 * merge. SplitIntoLines sorts all pieces into TextSegment and Section entries and joins each
 * visual line's text into one segment, inserting gap spaces between pieces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;


internal class CompositeTextElement : ElementList
{
	/// <summary>
	/// A style is adopted only when more than this fraction of the text's characters carry it; for
	/// example, 75 bold characters out of 100 gives 0.75 and yields Bold.
	/// </summary>
	private static float styleThreshold;

	/// <summary>
	/// Orders the combined segment list in CollectSegments, so segments from the body and both
	/// script lists are interleaved by this comparer and not by list.
	/// </summary>
	private static IComparer segmentComparer;

	/// <summary>
	/// The script lists are created lazily by the Collect methods; these flags guard every access,
	/// so a list is read only after it has been created.
	/// </summary>
	private bool hasSuperscript;

	private bool hasSubscript;

	private ElementList superscripts;

	private ElementList subscripts;

	/// <summary>
	/// Cached box covering the body plus any script pieces; RecalculateBounds rebuilds it and the
	/// Location setter shifts it.
	/// </summary>
	private RectangleF bounds;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	internal CompositeTextElement(ElementList source)
	{
		// Bounds are recomputed after each single addition, so a source with n elements triggers n
		// recalculations.
		int index = 0;
		while (true)
		{
			if (index >= source.GetCount())
			{
				break;
			}
			((ElementContainer)this).Add(source.GetElement(index));
			RecalculateBounds();
			index++;
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeTextElement(RunCollection runs)
	{
		foreach (ElementNode node in runs)
		{
			((ElementContainer)this).Add(node.GetElement());
			// The node is detached after its element is taken, so the element leaves the run
			// collection it came from.
			node.Detach();
			RecalculateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeTextElement(ArrayList elements)
		: base(elements)
	{
		RecalculateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal CompositeTextElement(Column column)
		: base((Element)column)
	{
		RecalculateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		// The outlines drawn here use separate pens for the whole box and for each script list's
		// box.
		RenderHelper.DrawBounds(context, Bounds, RenderHelper.ElementPen);
		if (hasSubscript)
		{
			subscripts.Draw(context);
			RenderHelper.DrawBounds(context, subscripts.Bounds, RenderHelper.SubscriptPen);
		}
		if (hasSuperscript)
		{
			superscripts.Draw(context);
			RenderHelper.DrawBounds(context, superscripts.Bounds, RenderHelper.SuperscriptPen);
		}
	}

	/// <summary>
	/// Merging happens here and not just a check: matching elements are appended to this element in
	/// place. Column and Section go to the base implementation; a composite brings its body plus
	/// both script lists; any other list or group brings its children. Only an unrecognized type
	/// returns false and leaves bounds and style untouched.
	/// </summary>
	internal override bool CanMerge(Element element)
	{
		bool merged = true;
		if (element is Column || element is Section)
		{
			base.CanMerge(element);
		}
		else
		{
			CompositeTextElement other = element as CompositeTextElement;
			if (other != null)
			{
				for (int i = 0; i < other.GetCount(); i++)
				{
					((ElementContainer)this).Add(other.GetElement(i));
				}
				// The other element's script pieces are folded into this element's own script
				// lists, so a merged element keeps its sub and superscripts separate from the
				// body.
				if (other.hasSubscript)
				{
					for (int j = 0; j < other.subscripts.GetCount(); j++)
					{
						CollectSubscripts(other.subscripts.GetElement(j));
					}
				}
				if (other.hasSuperscript)
				{
					for (int k = 0; k < other.superscripts.GetCount(); k++)
					{
						CollectSuperscripts(other.superscripts.GetElement(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementNode node in list)
					{
						((ElementContainer)this).Add(node.GetElement());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementNode node in group)
						{
							((ElementContainer)this).Add(node.GetElement());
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
			RecalculateBounds();
			// Resetting style makes the Style getter recompute it the next time it is read, which
			// picks up the newly merged characters.
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return merged;
	}

	/// <summary>
	/// A Column is stored as is; a composite is flattened so that its body, its subscripts and its
	/// superscripts all land in this element's superscript list. Any other element type throws.
	/// </summary>
	internal void CollectSuperscripts(Element element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (element is Column)
		{
			((ElementContainer)superscripts).Add(element);
		}
		else
		{
			if (!(element is CompositeTextElement))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
			}
			CompositeTextElement other = (CompositeTextElement)element;
			for (int i = 0; i < other.GetCount(); i++)
			{
				((ElementContainer)superscripts).Add(other.GetElement(i));
			}
			if (other.hasSubscript)
			{
				for (int j = 0; j < other.subscripts.GetCount(); j++)
				{
					((ElementContainer)superscripts).Add(other.subscripts.GetElement(j));
				}
			}
			if (other.hasSuperscript)
			{
				for (int k = 0; k < other.superscripts.GetCount(); k++)
				{
					((ElementContainer)superscripts).Add(other.superscripts.GetElement(k));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirror of CollectSuperscripts: every piece of a composite argument, including that
	/// argument's own superscripts, goes into the subscript list.
	/// </summary>
	internal void CollectSubscripts(Element element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (element is Column)
		{
			((ElementContainer)subscripts).Add(element);
		}
		else
		{
			if (!(element is CompositeTextElement))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
			}
			CompositeTextElement other = (CompositeTextElement)element;
			for (int i = 0; i < other.GetCount(); i++)
			{
				((ElementContainer)subscripts).Add(other.GetElement(i));
			}
			if (other.hasSubscript)
			{
				for (int j = 0; j < other.subscripts.GetCount(); j++)
				{
					((ElementContainer)subscripts).Add(other.subscripts.GetElement(j));
				}
			}
			if (other.hasSuperscript)
			{
				for (int k = 0; k < other.superscripts.GetCount(); k++)
				{
					((ElementContainer)subscripts).Add(other.superscripts.GetElement(k));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Starts from the rebuilt base box and grows it. Superscripts can only push the top up and the
	/// sides out; subscripts can only push the bottom down and the sides out. Example: a box at
	/// Y=20 with height 10 and a superscript whose top is 15 becomes Y=15 with height 15.
	/// </summary>
	private void RecalculateBounds()
	{
		base.UpdateLayout();
		bounds = BoundsHelper.Create();
		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.GetCount(); i++)
			{
				if (bounds.Top > superscripts.GetElement(i).Bounds.Top)
				{
					bounds.Height += bounds.Top - superscripts.GetElement(i).Bounds.Top;
					bounds.Y = superscripts.GetElement(i).Bounds.Y;
				}
				if (bounds.Left > superscripts.GetElement(i).Bounds.Left)
				{
					bounds.Width += bounds.Left - superscripts.GetElement(i).Bounds.Left;
					bounds.X = superscripts.GetElement(i).Bounds.X;
				}
				if (bounds.Right < superscripts.GetElement(i).Bounds.Right)
				{
					bounds.Width += superscripts.GetElement(i).Bounds.Right - bounds.Right;
				}
			}
		}
		if (!hasSubscript)
		{
			return;
		}
		for (int j = 0; j < subscripts.GetCount(); j++)
		{
			if (bounds.Bottom < subscripts.GetElement(j).Bounds.Bottom)
			{
				bounds.Height += subscripts.GetElement(j).Bounds.Bottom - bounds.Bottom;
			}
			if (bounds.Left > subscripts.GetElement(j).Bounds.Left)
			{
				bounds.Width += bounds.Left - subscripts.GetElement(j).Bounds.Left;
				bounds.X = subscripts.GetElement(j).Bounds.X;
			}
			if (bounds.Right < subscripts.GetElement(j).Bounds.Right)
			{
				bounds.Width += subscripts.GetElement(j).Bounds.Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Counts the characters of body elements that carry each flag, divides each count by the total
	/// length and ORs in every flag above the threshold. Script lists are ignored. When no flag
	/// passes, the style becomes Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int totalLength = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			if ((base.GetElement(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += base.GetElement(i).Text.Length;
			}
			if ((base.GetElement(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += base.GetElement(i).Text.Length;
			}
			if ((base.GetElement(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += base.GetElement(i).Text.Length;
			}
			totalLength += base.GetElement(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= totalLength;
		}
		bool matched = false;
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > styleThreshold)
			{
				switch (k)
				{
				case 0:
					style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					matched = true;
					break;
				case 1:
					style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					matched = true;
					break;
				case 2:
					style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					matched = true;
					break;
				}
			}
		}
		if (!matched)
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
	/// Returns a list of TextSegment and Section objects. Text of segments on one visual line is
	/// collected in the builder with gap spaces, then written into a single segment when the next
	/// segment starts a new line. A Section closes the open line and is added as its own entry.
	/// </summary>
	internal ArrayList SplitIntoLines(bool segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty())
		{
			return lines;
		}
		ArrayList segments = CollectSegments(segmentOption);
		StringBuilder text = new StringBuilder(GetCount());
		TextSegment current = null;
		TextSegment previous = null;
		int addedLength = 0;
		// Shared by ref across every GetGapSpaces call in this pass, so its value carries from one
		// gap to the next.
		float carry = 0f;
		for (int i = 0; i < segments.Count; i++)
		{
			TextSegment segment = segments[i] as TextSegment;
			if (segment == null)
			{
				Section section = segments[i] as Section;
				if (section != null)
				{
					if (current != null)
					{
						text.Append(current.GetText());
						// Right padding toward the section edge is added only in the default
						// recognition mode.
						if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							StringBuilder padding = new StringBuilder();
							// The gap is measured in character widths; a fractional part above 0.6
							// rounds up. For example, 3.7 gives 4 spaces, 3.5 gives 3 and 0.5
							// gives none.
							double ratio = (section.Bounds.Right - current.GetBounds().Right) / current.GetCharWidth();
							if (ratio > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									padding.Append(' ');
								}
							}
							text.Append(padding.ToString());
						}
						current.SetText(text.ToString());
						// addedLength counts the gap characters inserted for the current line, so
						// the segment's length covers them too.
						current.SetLength(current.GetLength() + addedLength);
						if (current.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetLineInfo(segment.GetLineInfo());
						}
						lines.Add(current);
					}
					previous = null;
					current = null;
					lines.Add(section);
					// Clearing the builder and the counter means the text after the section starts
					// a fresh line.
					text.Length = 0;
					addedLength = 0;
				}
			}
			else
			{
				// Only the first entry in sort order gets leading spaces, measured from the
				// caller's startX.
				if (i == 0)
				{
					string leading = segment.GetGapSpaces(startX, spaceWidth, ref carry);
					if (leading.Length > 0)
					{
						segment.SetText(leading + segment.GetText());
					}
				}
				if (current != null)
				{
					text.Append(current.GetText());
					// The gap runs from the right edge of the previous segment, which is its X
					// plus its width, to this segment.
					string gap = segment.GetGapSpaces(current.GetX() + current.GetBounds().Width, spaceWidth, ref carry);
					addedLength += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					// On a line change, the segment that ends the line receives the text joined so
					// far and is emitted. The new segment then becomes current, with an empty
					// builder.
					if (!segment.IsSameLine(current))
					{
						current.SetText(text.ToString());
						current.SetLength(current.GetLength() + addedLength);
						text.Length = 0;
						addedLength = 0;
						if (current.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetLineInfo(segment.GetLineInfo());
						}
						lines.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		if (current == null)
		{
			return lines;
		}
		// Text remains in the builder only when the last line joined more than one segment; its
		// text is prefixed onto the final segment together with a trailing gap.
		if (text.Length != 0 && previous != null)
		{
			string trailing = previous.GetGapSpaces(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
			// One particular trailing value adds one more character to the length count.
			if (trailing == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				addedLength++;
			}
			current.SetLength(current.GetLength() + addedLength);
			current.SetText(text.ToString() + trailing + current.GetText());
		}
		lines.Add(current);
		return lines;
	}

	/// <summary>
	/// Superscripts and subscripts become TextSegments tagged with their state. Body Columns are
	/// tagged Regular and body Sections pass through unchanged. The final sort decides the order,
	/// so the order in which they are added here does not.
	/// </summary>
	private ArrayList CollectSegments(bool segmentOption)
	{
		ArrayList segments = new ArrayList();
		if (hasSuperscript)
		{
			foreach (ElementNode node in superscripts)
			{
				Column column = node.GetElement() as Column;
				if (column != null)
				{
					segments.Add(new TextSegment(column, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (ElementNode node in subscripts)
			{
				Column column = node.GetElement() as Column;
				if (column != null)
				{
					segments.Add(new TextSegment(column, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementNode node in this)
		{
			Column column = node.GetElement() as Column;
			if (column != null)
			{
				segments.Add(new TextSegment(column, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				Section section = node.GetElement() as Section;
				if (section != null)
				{
					segments.Add(section);
				}
			}
		}
		segments.Sort(segmentComparer);
		return segments;
	}

	/// <summary>
	/// Yields only the subscript nodes followed by the superscript nodes; body elements are not
	/// included.
	/// </summary>
	internal RunCollection FlattenRuns
	{
		get
		{
			RunCollection runs = new RunCollection();
			if (hasSubscript)
			{
				foreach (ElementNode node in subscripts)
				{
					runs.AddRun(node);
				}
			}
			if (hasSuperscript)
			{
				foreach (ElementNode node in superscripts)
				{
					runs.AddRun(node);
				}
			}
			return runs;
		}
	}

	internal override string Text
	{
		get
		{
			// Without script pieces the base text is returned. With them, body and script elements
			// are sorted by position and concatenated, and a newline is appended.
			if (!(hasSubscript || hasSuperscript))
			{
				return base.Text;
			}
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < GetCount(); i++)
			{
				arrayList.Add(base.GetElement(i));
			}
			if (hasSubscript)
			{
				for (int j = 0; j < subscripts.GetCount(); j++)
				{
					arrayList.Add(subscripts.GetElement(j));
				}
			}
			if (hasSuperscript)
			{
				for (int k = 0; k < superscripts.GetCount(); k++)
				{
					arrayList.Add(superscripts.GetElement(k));
				}
			}
			ElementSorter.SortByPosition(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int l = 0; l < arrayList.Count; l++)
			{
				stringBuilder.Append(((Element)arrayList[l]).Text);
			}
			stringBuilder.Append(Environment.NewLine);
			return stringBuilder.ToString();
		}
	}

	internal new RectangleF LayoutBounds
	{
		get
		{
			return base.LayoutBounds;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			// Recomputes whenever the field holds the enum's default value. ComputeStyle ORs into
			// the existing field rather than overwriting it.
			if (style == default(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle))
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
			// An element whose body is empty takes its position from the first subscript, then
			// from the first superscript, and throws when none exist.
			if (GetCount() != 0)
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
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		set
		{
			// The delta is measured from the body's location, then applied to the body, to both
			// script lists and to the cached bounds, without recalculating them.
			PointF delta = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(delta);
			if (hasSubscript)
			{
				subscripts.Offset(delta);
			}
			if (hasSuperscript)
			{
				superscripts.Offset(delta);
			}
			bounds.X += delta.X;
			bounds.Y += delta.Y;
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

	static CompositeTextElement()
	{
		styleThreshold = 0.7f;
		segmentComparer = TextSegment.CreateComparer();
	}
}
