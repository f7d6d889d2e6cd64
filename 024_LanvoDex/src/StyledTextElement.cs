/*
 * Builds one styled text block from layout elements. It holds a main element list plus two
 * optional side lists, a leading run and a trailing run, each created on first use and marked by
 * its own flag. Constructors, AppendElements and the two Flatten methods add elements and then
 * rebuild a combined rectangle over all three lists. SplitIntoLines turns the contents into
 * position-sorted TextRun objects and merges them into lines, with block elements as separate
 * entries. Style is computed lazily and cached until an append resets it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class StyledTextElement : ElementList
{
	/// <summary>
	/// Bounds are rebuilt after every single addition, not once at the end; the font style is reset
	/// to Undefined so that Style recomputes it on first read.
	/// </summary>
	internal StyledTextElement(ElementList A_0)
	{
		for (int i = 0; i < A_0.Count; i++)
		{
			((IElementSink)this).Add(A_0.GetElement(i));
			BoundTheRectangle();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Each wrapper's element is taken before the wrapper is detached, so the element survives the
	/// detach.
	/// </summary>
	internal StyledTextElement(ElementWrapperCollection A_0)
	{
		foreach (ElementWrapper item in A_0)
		{
			((IElementSink)this).Add(item.Element);
			item.Detach();
			BoundTheRectangle();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal StyledTextElement(ArrayList A_0)
		: base(A_0)
	{
		BoundTheRectangle();
		fontStyle = FontStyle.Undefined;
	}

	internal StyledTextElement(TextElement A_0)
		: base((LayoutElement)A_0)
	{
		BoundTheRectangle();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Side lists are drawn only when their flag is set, because the lists don't exist until
	/// FlattenInto or FlattenTrailing creates them; each list gets its own marker outline.
	/// </summary>
	internal override void Render(RenderContext A_0)
	{
		base.Render(A_0);
		RenderHelper.DrawBounds(A_0, this.Bounds, RenderHelper.MainMarker);
		if (this.hasTrailingRun)
		{
			((LayoutElement)this.trailingElements).Render(A_0);
			RenderHelper.DrawBounds(A_0, this.trailingElements.Bounds, RenderHelper.TrailingMarker);
		}
		if (this.hasLeadingRun)
		{
			((LayoutElement)this.leadingElements).Render(A_0);
			RenderHelper.DrawBounds(A_0, this.leadingElements.Bounds, RenderHelper.LeadingMarker);
		}
	}

	/// <summary>
	/// The StyledTextElement test must come before the ElementList test: a StyledTextElement is
	/// itself an ElementList and would otherwise lose its side runs. For any unhandled kind the
	/// result is false, and bounds and style stay as they were.
	/// </summary>
	internal override bool AppendElements(LayoutElement A_0)
	{
		bool result = true;
		if (A_0 is TextElement || A_0 is BlockElement)
		{
			base.AppendElements(A_0);
		}
		else
		{
			StyledTextElement other = A_0 as StyledTextElement;
			if (other != null)
			{
				// Each group keeps its role: the other block's main elements join this main list,
				// its trailing elements go through FlattenTrailing and its leading elements
				// through FlattenInto.
				for (int i = 0; i < other.Count; i++)
				{
					((IElementSink)this).Add(other.GetElement(i));
				}
				if (other.hasTrailingRun)
				{
					for (int j = 0; j < other.trailingElements.Count; j++)
					{
						FlattenTrailing(other.trailingElements.GetElement(j));
					}
				}
				if (other.hasLeadingRun)
				{
					for (int k = 0; k < other.leadingElements.Count; k++)
					{
						FlattenInto(other.leadingElements.GetElement(k));
					}
				}
			}
			else
			{
				ElementList list = A_0 as ElementList;
				if (list != null)
				{
					foreach (ElementWrapper item in list)
					{
						((IElementSink)this).Add(item.Element);
					}
				}
				else
				{
					ElementSource source = A_0 as ElementSource;
					if (source != null)
					{
						foreach (ElementWrapper item2 in source)
						{
							((IElementSink)this).Add(item2.Element);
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
			BoundTheRectangle();
			fontStyle = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// A TextElement goes into the leading list as is. A StyledTextElement is flattened, so its
	/// main, trailing and leading elements all land in the leading list in that order. Any other
	/// type throws, but the flag and the list have already been set by then.
	/// </summary>
	internal void FlattenInto(LayoutElement A_0)
	{
		this.hasLeadingRun = true;
		if (this.leadingElements == null)
		{
			this.leadingElements = new ElementList();
		}
		if (A_0 is TextElement)
		{
			((IElementSink)this.leadingElements).Add(A_0);
		}
		else
		{
			if (!(A_0 is StyledTextElement))
			{
				throw new InvalidOperationException(PdfNamedAction.b("\0\u0001\u0002\u0003\u0004\u0005\u0006\a\b\t\n\u000b\f", 0));
			}
			StyledTextElement other = (StyledTextElement)A_0;
			for (int i = 0; i < other.Count; i++)
			{
				((IElementSink)this.leadingElements).Add(other.GetElement(i));
			}
			if (other.hasTrailingRun)
			{
				for (int j = 0; j < other.trailingElements.Count; j++)
				{
					((IElementSink)this.leadingElements).Add(other.trailingElements.GetElement(j));
				}
			}
			if (other.hasLeadingRun)
			{
				for (int k = 0; k < other.leadingElements.Count; k++)
				{
					((IElementSink)this.leadingElements).Add(other.leadingElements.GetElement(k));
				}
			}
		}
		BoundTheRectangle();
	}

	/// <summary>
	/// Mirrors FlattenInto for the trailing list, with the same flattening order and the same
	/// exception for unsupported types.
	/// </summary>
	internal void FlattenTrailing(LayoutElement A_0)
	{
		this.hasTrailingRun = true;
		if (this.trailingElements == null)
		{
			this.trailingElements = new ElementList();
		}
		if (A_0 is TextElement)
		{
			((IElementSink)this.trailingElements).Add(A_0);
		}
		else
		{
			if (!(A_0 is StyledTextElement))
			{
				throw new InvalidOperationException(PdfNamedAction.b("\0\u0001\u0002\u0003\u0004\u0005\u0006\a\b\t\n\u000b\f", 7));
			}
			StyledTextElement other = (StyledTextElement)A_0;
			for (int i = 0; i < other.Count; i++)
			{
				((IElementSink)this.trailingElements).Add(other.GetElement(i));
			}
			if (other.hasTrailingRun)
			{
				for (int j = 0; j < other.trailingElements.Count; j++)
				{
					((IElementSink)this.trailingElements).Add(other.trailingElements.GetElement(j));
				}
			}
			if (other.hasLeadingRun)
			{
				for (int k = 0; k < other.leadingElements.Count; k++)
				{
					((IElementSink)this.trailingElements).Add(other.leadingElements.GetElement(k));
				}
			}
		}
		BoundTheRectangle();
	}

	/// <summary>
	/// After the base recalculation the rectangle is restarted as empty and only widened. Leading
	/// elements can move the top up and push the left and right edges out. Trailing elements can
	/// move the bottom down and push the left and right edges out.
	/// </summary>
	private void BoundTheRectangle()
	{
		base.RecalculateBounds();
		this.bounds = RectHelper.CreateEmpty();
		if (this.hasLeadingRun)
		{
			for (int i = 0; i < this.leadingElements.Count; i++)
			{
				if (this.bounds.Top > this.leadingElements.GetElement(i).Bounds.Top)
				{
					// Height grows by the amount the top moves, so the bottom stays put. Example:
					// Y 10, height 20, element top 4 gives height 26 and Y 4, so the bottom is
					// still 30.
					this.bounds.Height += this.bounds.Top - this.leadingElements.GetElement(i).Bounds.Top;
					this.bounds.Y = this.leadingElements.GetElement(i).Bounds.Y;
				}
				if (this.bounds.Left > this.leadingElements.GetElement(i).Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.leadingElements.GetElement(i).Bounds.Left;
					this.bounds.X = this.leadingElements.GetElement(i).Bounds.X;
				}
				if (this.bounds.Right < this.leadingElements.GetElement(i).Bounds.Right)
				{
					this.bounds.Width += this.leadingElements.GetElement(i).Bounds.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasTrailingRun)
		{
			for (int j = 0; j < this.trailingElements.Count; j++)
			{
				if (this.bounds.Bottom < this.trailingElements.GetElement(j).Bounds.Bottom)
				{
					// Example: bottom 30 and element bottom 36 add 6 to the height; the top is
					// untouched.
					this.bounds.Height += this.trailingElements.GetElement(j).Bounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > this.trailingElements.GetElement(j).Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.trailingElements.GetElement(j).Bounds.Left;
					this.bounds.X = this.trailingElements.GetElement(j).Bounds.X;
				}
				if (this.bounds.Right < this.trailingElements.GetElement(j).Bounds.Right)
				{
					this.bounds.Width += this.trailingElements.GetElement(j).Bounds.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Only the main list is counted. An element with several style flags adds its length to each
	/// matching sum, so the fractions need not add up to 1. Example: 100 characters with 80 bold
	/// and 30 italic gives 0.8 and 0.3, so only Bold passes the 0.7 threshold. With zero total
	/// characters, every fraction is the float NaN, no comparison passes and the result is Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < this.Count; i++)
		{
			if ((GetElement(i).Style & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += GetElement(i).Text.Length;
			}
			if ((GetElement(i).Style & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += GetElement(i).Text.Length;
			}
			if ((GetElement(i).Style & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += GetElement(i).Text.Length;
			}
			num += GetElement(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= num;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > thresholdRatio)
			{
				switch (k)
				{
				case 0:
					this.fontStyle |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					this.fontStyle |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					this.fontStyle |= FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			this.fontStyle = FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the rectangle kept by BoundTheRectangle and shifted by Offset.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// Walks the sorted runs while holding the pending run in current and the line's text so far in
	/// the builder. Each new text run appends the pending run's text plus the gap text from the
	/// pending run's right edge, measured as Left plus width. The ref remainder carries the
	/// leftover fraction from one gap computation to the next. The merged text of a line ends up on
	/// that line's last run.
	/// </summary>
	internal ArrayList SplitIntoLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList arrayList = new ArrayList();
		if (IsEmpty)
		{
			return arrayList;
		}
		ArrayList runs = CollectRuns(A_0);
		StringBuilder stringBuilder = new StringBuilder(this.Count);
		TextRun current = null;
		TextRun previous = null;
		int num = 0;
		float remainder = 0f;
		for (int i = 0; i < runs.Count; i++)
		{
			TextRun run = runs[i] as TextRun;
			if (run != null)
			{
				// Only the first run gets an indent, worked out from the starting position A_2 to
				// the run's own position.
				if (i == 0)
				{
					string indent = run.GetGapText(A_2, A_3, ref remainder);
					if (indent.Length > 0)
					{
						run.SetText(indent + run.Text);
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text);
					string gap = run.GetGapText(current.Left + current.Size.Width, A_3, ref remainder);
					num += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// The gap toward the run that starts the next line has already been appended,
					// so it stays on the flushed line. The count of gap characters is added to the
					// flushed run's space count.
					if (!run.IsSameLine(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetSpaceCount(current.SpaceCount + num);
						stringBuilder.Length = 0;
						num = 0;
						// Superscript and subscript runs take the anchor of the run that follows
						// them.
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor);
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				// A block closes the pending line and is then emitted as its own entry. In Flow
				// mode, padding equals the distance to the block's right edge divided by the space
				// width, rounded up only when the fraction exceeds 0.6. Example: 3.7 gives 4
				// spaces, 3.5 gives 3, and 0.5 gives none.
				BlockElement block = runs[i] as BlockElement;
				if (block != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text);
						if (A_1 == RecognitionMode.Flow)
						{
							StringBuilder spaces = new StringBuilder();
							double ratio = (block.Bounds.Right - current.Bounds.Right) / current.SpaceWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetSpaceCount(current.SpaceCount + num);
						if (current.SuperscriptState != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor);
						}
						arrayList.Add(current);
					}
					previous = null;
					current = null;
					arrayList.Add(block);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			// After a block, run is null, so current becomes null and the next text run starts a
			// new line.
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		// The last pending run is flushed with the builder's text and the tail gap in front of its
		// own text. One extra space is counted when the tail equals the comparison string.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string tail = previous.GetGapText(current.Left + current.Size.Width, A_3, ref remainder);
				if (tail == PdfNamedAction.b("\u0002\u0005\u0006 ", 19))
				{
					num++;
				}
				current.SetSpaceCount(current.SpaceCount + num);
				current.SetText(stringBuilder.ToString() + tail + current.Text);
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Leading elements become Superscript runs, trailing elements Subscript runs and main text
	/// elements Regular runs. Blocks are kept as they are and other element types are dropped. The
	/// shared comparer then sorts the whole list, so the three groups end up interleaved rather
	/// than in the order they were added.
	/// </summary>
	private ArrayList CollectRuns(bool A_0)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasLeadingRun)
		{
			foreach (ElementWrapper item in this.leadingElements)
			{
				TextElement textElement = item.Element as TextElement;
				if (textElement != null)
				{
					arrayList.Add(new TextRun(textElement, A_0, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasTrailingRun)
		{
			foreach (ElementWrapper item2 in this.trailingElements)
			{
				TextElement textElement2 = item2.Element as TextElement;
				if (textElement2 != null)
				{
					arrayList.Add(new TextRun(textElement2, A_0, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper item3 in this)
		{
			TextElement textElement3 = item3.Element as TextElement;
			if (textElement3 != null)
			{
				arrayList.Add(new TextRun(textElement3, A_0, SuperscriptStateEnum.Regular));
			}
			else
			{
				BlockElement block = item3.Element as BlockElement;
				if (block != null)
				{
					arrayList.Add(block);
				}
			}
		}
		arrayList.Sort(lineComparer);
		return arrayList;
	}

	/// <summary>
	/// Builds a new collection on each call, holding only the side-list wrappers, trailing first;
	/// main-list elements are left out.
	/// </summary>
	internal ElementWrapperCollection Children
	{
		get
		{
			ElementWrapperCollection collection = new ElementWrapperCollection();
			if (this.hasTrailingRun)
			{
				foreach (ElementWrapper item in this.trailingElements)
				{
					collection.Add(item);
				}
			}
			if (this.hasLeadingRun)
			{
				foreach (ElementWrapper item2 in this.leadingElements)
				{
					collection.Add(item2);
				}
			}
			return collection;
		}
	}

	/// <summary>
	/// With side runs present, all three lists are merged, sorted with ListSorter and joined, and a
	/// fixed suffix string is appended. Without side runs the base text is returned unchanged.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (this.hasTrailingRun || this.hasLeadingRun)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.Count; i++)
				{
					arrayList.Add(GetElement(i));
				}
				if (this.hasTrailingRun)
				{
					for (int i = 0; i < this.trailingElements.Count; i++)
					{
						arrayList.Add(this.trailingElements.GetElement(i));
					}
				}
				if (this.hasLeadingRun)
				{
					for (int i = 0; i < this.leadingElements.Count; i++)
					{
						arrayList.Add(this.leadingElements.GetElement(i));
					}
				}
				ListSorter.Sort(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < arrayList.Count; i++)
				{
					stringBuilder.Append(((LayoutElement)arrayList[i]).Text);
				}
				stringBuilder.Append(PdfNamedAction.b("", 6));
				return stringBuilder.ToString();
			}
			return base.Text;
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
	/// The cache is cleared by the constructors and by a successful AppendElements. The Flatten
	/// methods don't clear it, which matches ComputeFontStyle reading only the main list.
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (this.fontStyle == FontStyle.Undefined)
			{
				ComputeFontStyle();
			}
			return this.fontStyle;
		}
	}

	/// <summary>
	/// Falls back in order: main list, then the first trailing element, then the first leading
	/// element. It throws when all three are empty.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (this.Count != 0)
			{
				return base.Location;
			}
			if (this.hasTrailingRun)
			{
				return this.trailingElements.GetElement(0).Location;
			}
			if (this.hasLeadingRun)
			{
				return this.leadingElements.GetElement(0).Location;
			}
			throw new InvalidOperationException(PdfNamedAction.b("(ditdfd@a\0\u0001\u0002\u0003\u0004\u0005\u0006\a\b\t\n\u000b\f", 17));
		}
	}

	/// <summary>
	/// The shift is measured from the main list's base location, not from the fallback Location.
	/// Example: base at (10,20) and target (15,18) move every list and the stored bounds by (5,-2),
	/// keeping them aligned.
	/// </summary>
	internal override void Offset(PointF A_0)
	{
		PointF pointF = new PointF(A_0.X - base.Location.X, A_0.Y - base.Location.Y);
		Translate(pointF);
		if (this.hasTrailingRun)
		{
			this.trailingElements.Translate(pointF);
		}
		if (this.hasLeadingRun)
		{
			this.leadingElements.Translate(pointF);
		}
		this.bounds.X += pointF.X;
		this.bounds.Y += pointF.Y;
	}

	internal bool HasTrailingRun
	{
		get
		{
			return this.hasTrailingRun;
		}
	}

	internal bool HasLeadingRun
	{
		get
		{
			return this.hasLeadingRun;
		}
	}

	/// <summary>
	/// The 0.7 threshold is used by ComputeFontStyle. One comparer is shared by every instance for
	/// sorting in CollectRuns.
	/// </summary>
	static StyledTextElement()
	{
		thresholdRatio = 0.7f;
		lineComparer = TextRun.CreateComparer();
	}
}
