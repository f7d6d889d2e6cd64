/*
 * Groups laid-out text elements and inline objects into one run that also keeps separate lists of
 * superscript and subscript elements. It caches a bounding rectangle that is widened to cover
 * those scripts, and it works out a dominant font style only when asked. The constructors and add
 * methods recompute the bounds after adding content, and the main-content paths reset style to
 * Undefined so the next Style() call recounts it. WrapLines turns all pieces into sorted
 * TextSegments and inline objects, then merges segments on one line into a single segment whose
 * text includes padding for the gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class TextRun : ElementList
{
	internal TextRun(ElementList A_0)
	{
		// Bounds are recomputed after each copied element, so an empty A_0 leaves UpdateBounds
		// uncalled by this constructor.
		for (int i = 0; i < A_0.Count(); i++)
		{
			((ElementCollection)this).AddElement(A_0.GetElement(i));
			this.UpdateBounds();
		}
		// Undefined marks the style as not yet computed, so the first Style() call runs
		// DetermineStyle.
		this.style = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextRun(WrapperList A_0)
	{
		foreach (ElementWrapper baseElement in A_0)
		{
			((ElementCollection)this).AddElement(baseElement.Element());
			// Each wrapper is detached once its element has been taken into this run.
			baseElement.Detach();
			this.UpdateBounds();
		}
		this.style = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextRun(ArrayList A_0) : base(A_0)
	{
		this.UpdateBounds();
		this.style = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextRun(TextElement A_0) : base(A_0)
	{
		this.UpdateBounds();
		this.style = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(RenderContext A_0)
	{
		// The run's own bounds are outlined with the regular pen, and each script list is drawn
		// and outlined with its own pen.
		base.Render(A_0);
		RenderHelper.DrawBounds(A_0, this.Bounds(), RenderHelper.RegularPen);
		if (this.hasSubscripts)
		{
			this.subscripts.Render(A_0);
			RenderHelper.DrawBounds(A_0, this.subscripts.Bounds(), RenderHelper.SubscriptPen);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.Render(A_0);
			RenderHelper.DrawBounds(A_0, this.superscripts.Bounds(), RenderHelper.SuperscriptPen);
		}
	}

	internal override bool AddElement(LayoutElement A_0)
	{
		bool result = true;
		// Plain text and inline objects go straight into the main list; container types below are
		// unpacked element by element.
		if (A_0 is TextElement || A_0 is InlineObject)
		{
			base.AddElement(A_0);
		}
		else
		{
			TextRun textRun = A_0 as TextRun;
			if (textRun != null)
			{
				// A merged TextRun keeps its script roles: main elements join the main list, and
				// its scripts go through AddSubscript and AddSuperscript.
				for (int i = 0; i < textRun.Count(); i++)
				{
					((ElementCollection)this).AddElement(textRun.GetElement(i));
				}
				if (textRun.hasSubscripts)
				{
					for (int i = 0; i < textRun.subscripts.Count(); i++)
					{
						this.AddSubscript(textRun.subscripts.GetElement(i));
					}
				}
				if (textRun.hasSuperscripts)
				{
					for (int i = 0; i < textRun.superscripts.Count(); i++)
					{
						this.AddSuperscript(textRun.superscripts.GetElement(i));
					}
				}
			}
			else
			{
				ElementList elementList = A_0 as ElementList;
				if (elementList != null)
				{
					foreach (ElementWrapper wrapper in elementList)
					{
						((ElementCollection)this).AddElement(wrapper.Element());
					}
				}
				else
				{
					ElementGroup elementGroup = A_0 as ElementGroup;
					if (elementGroup != null)
					{
						foreach (ElementWrapper wrapper in elementGroup)
						{
							((ElementCollection)this).AddElement(wrapper.Element());
						}
					}
					else
					{
						// Any other element type is rejected, and bounds and style are left as
						// they were.
						result = false;
					}
				}
			}
		}
		if (result)
		{
			this.UpdateBounds();
			this.style = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	internal void AddSuperscript(LayoutElement A_0)
	{
		// The flag is set and the list created before the type check, so a rejected argument still
		// leaves hasSuperscripts true. Style is not reset because DetermineStyle counts only main
		// elements.
		this.hasSuperscripts = true;
		if (this.superscripts == null)
		{
			this.superscripts = new ElementList();
		}
		// A TextRun is flattened completely: its main, subscript and superscript elements all land
		// in the superscript list.
		if (A_0 is TextRun)
		{
			TextRun textRun = (TextRun)A_0;
			for (int i = 0; i < textRun.Count(); i++)
			{
				((ElementCollection)this.superscripts).AddElement(textRun.GetElement(i));
			}
			if (textRun.hasSubscripts)
			{
				for (int i = 0; i < textRun.subscripts.Count(); i++)
				{
					((ElementCollection)this.superscripts).AddElement(textRun.subscripts.GetElement(i));
				}
			}
			if (textRun.hasSuperscripts)
			{
				for (int i = 0; i < textRun.superscripts.Count(); i++)
				{
					((ElementCollection)this.superscripts).AddElement(textRun.superscripts.GetElement(i));
				}
			}
		}
		else
		{
			// Only TextElement or TextRun is accepted; anything else throws
			// InvalidOperationException.
			if (!(A_0 is TextElement))
			{
				throw new InvalidOperationException("");
			}
			((ElementCollection)this.superscripts).AddElement(A_0);
		}
		this.UpdateBounds();
	}

	internal void AddSubscript(LayoutElement A_0)
	{
		// This mirrors AddSuperscript: a TextRun's main and script elements all become subscripts,
		// and any type other than TextElement or TextRun throws after the flag is set.
		this.hasSubscripts = true;
		if (this.subscripts == null)
		{
			this.subscripts = new ElementList();
		}
		if (A_0 is TextRun)
		{
			TextRun textRun = (TextRun)A_0;
			for (int i = 0; i < textRun.Count(); i++)
			{
				((ElementCollection)this.subscripts).AddElement(textRun.GetElement(i));
			}
			if (textRun.hasSubscripts)
			{
				for (int i = 0; i < textRun.subscripts.Count(); i++)
				{
					((ElementCollection)this.subscripts).AddElement(textRun.subscripts.GetElement(i));
				}
			}
			if (textRun.hasSuperscripts)
			{
				for (int i = 0; i < textRun.superscripts.Count(); i++)
				{
					((ElementCollection)this.subscripts).AddElement(textRun.superscripts.GetElement(i));
				}
			}
		}
		else
		{
			if (!(A_0 is TextElement))
			{
				throw new InvalidOperationException("");
			}
			((ElementCollection)this.subscripts).AddElement(A_0);
		}
		this.UpdateBounds();
	}

	private void UpdateBounds()
	{
		base.RefreshBounds();
		// The base bounds are refreshed first; the cached rectangle then starts from
		// RectangleFactory.Create() and is only ever grown by the loops below.
		this.bounds = RectangleFactory.Create();
		if (this.hasSuperscripts)
		{
			for (int i = 0; i < this.superscripts.Count(); i++)
			{
				RectangleF rect = this.superscripts.GetElement(i).Bounds();
				// Superscripts can extend the rectangle upward, left and right, never downward.
				// For example, with Top 10 and a superscript Top 6, Height grows by 4 and Y
				// becomes 6, so Bottom stays put.
				if (this.bounds.Top > rect.Top)
				{
					this.bounds.Height += this.bounds.Top - rect.Top;
					this.bounds.Y = rect.Y;
				}
				if (this.bounds.Left > rect.Left)
				{
					// Width grows before X moves, so the right edge stays fixed when the left edge
					// moves out.
					this.bounds.Width += this.bounds.Left - rect.Left;
					this.bounds.X = rect.X;
				}
				if (this.bounds.Right < rect.Right)
				{
					this.bounds.Width += rect.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasSubscripts)
		{
			for (int i = 0; i < this.subscripts.Count(); i++)
			{
				RectangleF rect = this.subscripts.GetElement(i).Bounds();
				// Subscripts can extend the rectangle downward, left and right, never upward.
				if (this.bounds.Bottom < rect.Bottom)
				{
					this.bounds.Height += rect.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > rect.Left)
				{
					this.bounds.Width += this.bounds.Left - rect.Left;
					this.bounds.X = rect.X;
				}
				if (this.bounds.Right < rect.Right)
				{
					this.bounds.Width += rect.Right - this.bounds.Right;
				}
			}
		}
	}

	private void DetermineStyle()
	{
		// Slots 0, 1 and 2 sum the character counts of main elements flagged Regular, Bold and
		// Italic; one element can count in several slots.
		float[] array = new float[3];
		int num = 0;
		for (int num2 = 0; num2 < this.Count(); num2++)
		{
			LayoutElement element = this.GetElement(num2);
			if ((element.Style() & global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += (float)element.Text().Length;
			}
			if ((element.Style() & global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += (float)element.Text().Length;
			}
			if ((element.Style() & global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += (float)element.Text().Length;
			}
			num += element.Text().Length;
		}
		// Each sum becomes a share of all characters. With no characters every slot is 0/0, which
		// is NaN, so no comparison succeeds and the style becomes Mixed.
		for (int i = 0; i < 3; i++)
		{
			array[i] /= (float)num;
		}
		bool flag = false;
		for (int i = 0; i < 3; i++)
		{
			// A flag is kept only when its share exceeds 0.7. With 10 characters, 8 bold gives 0.8
			// and sets Bold, while 7 bold gives exactly 0.7 and does not.
			if (array[i] > TextRun.StyleThreshold)
			{
				switch (i)
				{
				case 0:
					this.style |= global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					flag = true;
					break;
				case 1:
					this.style |= global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					flag = true;
					break;
				case 2:
					this.style |= global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			this.style = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// The result mixes TextSegments and InlineObjects in sorted order. Segments on one line
	/// collapse into the last one, which receives the joined text, so segment texts and offsets are
	/// changed in place.
	/// </summary>
	internal ArrayList WrapLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList arrayList = new ArrayList();
		if (this.IsEmpty())
		{
			return arrayList;
		}
		ArrayList segments = this.GetSegments(A_0);
		StringBuilder stringBuilder = new StringBuilder(this.Count());
		TextSegment current = null;
		TextSegment previous = null;
		int num = 0;
		float position = 0f;
		for (int num3 = 0; num3 < segments.Count; num3++)
		{
			TextSegment segment = segments[num3] as TextSegment;
			if (segment != null)
			{
				// Only a first item that is a TextSegment gets leading padding, measured from A_2;
				// position is carried by ref through every later GetPadding call.
				if (num3 == 0)
				{
					string indent = segment.GetPadding(A_2, A_3, ref position);
					if (indent.Length > 0)
					{
						segment.SetText(string.Concat(indent, segment.Text()));
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text());
					// The gap is measured from the right edge of the previous segment. Its length
					// is added to num so the merged segment's offset later accounts for the
					// inserted characters.
					string gap = segment.GetPadding(current.X() + current.Size().Width, A_3, ref position);
					num += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// On a line change, the builder holds the texts of the whole finished line
					// plus the gap, and that text goes to the last segment of that line.
					if (!segment.IsSameLine(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetOffset(current.Offset() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.SuperscriptState() != global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(segment.Anchor());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				InlineObject inlineObject = segments[num3] as InlineObject;
				if (inlineObject != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text());
						// In Simple mode the horizontal distance to the inline object's right edge
						// becomes spaces of the segment's character width. For example, 2.7 widths
						// gives 3 spaces, 2.5 gives 2, and 0.5 gives none.
						if (A_1 == RecognitionMode.Simple)
						{
							StringBuilder spaces = new StringBuilder();
							float width = inlineObject.Bounds().Right - current.Bounds().Right;
							double count = width / current.CharWidth();
							if (count > 0.6f)
							{
								int whole = (int)Math.Floor(count);
								int total = count - whole > 0.6f ? whole + 1 : whole;
								for (int i = 0; i < total; i++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetOffset(current.Offset() + num);
						if (current.SuperscriptState() != global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(segment.Anchor());
						}
						arrayList.Add(current);
					}
					// An inline object ends the current line, so tracking restarts and the object
					// is emitted on its own.
					previous = null;
					current = null;
					arrayList.Add(inlineObject);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// After an inline object, segment is null, so current becomes null as well.
			current = segment;
		}
		if (current != null)
		{
			// A trailing segment is merged with the pending builder text only when an earlier
			// segment exists. An empty tail still adds one to the offset adjustment.
			if (stringBuilder.Length != 0 && previous != null)
			{
				string tail = previous.GetPadding(current.X() + current.Size().Width, A_3, ref position);
				if (tail == "")
				{
					num++;
				}
				current.SetOffset(current.Offset() + num);
				current.SetText(string.Concat(stringBuilder.ToString(), tail, current.Text()));
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	private ArrayList GetSegments(bool A_0)
	{
		// Script elements are tagged by their list, main TextElements as Regular, and inline
		// objects are passed through. Elements of other types are dropped.
		ArrayList arrayList = new ArrayList();
		if (this.hasSuperscripts)
		{
			foreach (ElementWrapper wrapper in this.superscripts)
			{
				TextElement textElement = wrapper.Element() as TextElement;
				if (textElement != null)
				{
					arrayList.Add(new TextSegment(textElement, A_0, global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscripts)
		{
			foreach (ElementWrapper wrapper in this.subscripts)
			{
				TextElement textElement = wrapper.Element() as TextElement;
				if (textElement != null)
				{
					arrayList.Add(new TextSegment(textElement, A_0, global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper wrapper in this)
		{
			TextElement textElement = wrapper.Element() as TextElement;
			if (textElement != null)
			{
				arrayList.Add(new TextSegment(textElement, A_0, global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineObject inlineObject = wrapper.Element() as InlineObject;
				if (inlineObject != null)
				{
					arrayList.Add(inlineObject);
				}
			}
		}
		// The final order comes from the comparer built in the static constructor, not from
		// insertion order; ArrayList.Sort does not keep equal items in their original order.
		arrayList.Sort(TextRun.SegmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Only subscript and superscript wrappers are returned, subscripts first; main elements are
	/// not included.
	/// </summary>
	internal WrapperList Wrappers()
	{
		WrapperList wrapperList = new WrapperList();
		if (this.hasSubscripts)
		{
			foreach (ElementWrapper item in this.subscripts)
			{
				wrapperList.Add(item);
			}
		}
		if (this.hasSuperscripts)
		{
			foreach (ElementWrapper item2 in this.superscripts)
			{
				wrapperList.Add(item2);
			}
		}
		return wrapperList;
	}

	internal override string Text()
	{
		string result;
		// Without scripts the base text is returned unchanged. Otherwise all elements are
		// reordered by ListUtilities.SortElements, concatenated, and ended with a newline.
		if (!this.hasSubscripts && !this.hasSuperscripts)
		{
			result = base.Text();
		}
		else
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.Count(); i++)
			{
				arrayList.Add(this.GetElement(i));
			}
			if (this.hasSubscripts)
			{
				for (int i = 0; i < this.subscripts.Count(); i++)
				{
					arrayList.Add(this.subscripts.GetElement(i));
				}
			}
			if (this.hasSuperscripts)
			{
				for (int i = 0; i < this.superscripts.Count(); i++)
				{
					arrayList.Add(this.superscripts.GetElement(i));
				}
			}
			ListUtilities.SortElements(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int j = 0; j < arrayList.Count; j++)
			{
				stringBuilder.Append(((LayoutElement)arrayList[j]).Text());
			}
			stringBuilder.Append(Environment.NewLine);
			result = stringBuilder.ToString();
		}
		return result;
	}

	/// <summary>
	/// This returns the base layout bounds, not the script-widened rectangle that Bounds() returns.
	/// </summary>
	internal new RectangleF LayoutBounds()
	{
		return base.LayoutBounds();
	}

	internal override global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (this.style == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			this.DetermineStyle();
		}
		return this.style;
	}

	/// <summary>
	/// The first main element's location is used when present, then the first subscript, then the
	/// first superscript. A run with nothing at all throws.
	/// </summary>
	internal override PointF Location()
	{
		PointF A_ = PointF.Empty;
		if (this.Count() != 0)
		{
			A_ = base.Location();
		}
		else if (this.hasSubscripts)
		{
			A_ = this.subscripts.GetElement(0).Location();
		}
		else if (this.hasSuperscripts)
		{
			A_ = this.superscripts.GetElement(0).Location();
		}
		else
		{
			throw new InvalidOperationException("");
		}
		return A_;
	}

	internal override void Location(PointF A_0)
	{
		// The shift is measured from the main list's location and applied to all three lists. The
		// cached rectangle is moved by the same amount instead of being recomputed.
		PointF a_ = new PointF(A_0.X - base.Location().X, A_0.Y - base.Location().Y);
		this.Offset(a_);
		if (this.hasSubscripts)
		{
			this.subscripts.Offset(a_);
		}
		if (this.hasSuperscripts)
		{
			this.superscripts.Offset(a_);
		}
		this.bounds.X = this.bounds.X + a_.X;
		this.bounds.Y = this.bounds.Y + a_.Y;
	}

	internal bool HasSubscripts()
	{
		return this.hasSubscripts;
	}

	internal bool HasSuperscripts()
	{
		return this.hasSuperscripts;
	}

	static TextRun()
	{
		// StyleThreshold is the share that DetermineStyle must exceed, and SegmentComparer orders
		// the output of GetSegments.
		TextRun.StyleThreshold = 0.7f;
		TextRun.SegmentComparer = TextSegment.CreateComparer();
	}
}
