/*
 * Groups laid-out page text into a block of main items plus optional leading and trailing side
 * collections, which CollectSegments tags as superscript and subscript. The constructors and
 * TryAppend fill the main items, while AddLeading and AddTrailing flatten text into the side
 * collections. Each of these calls UpdateBounds, so the cached bounds stretch over the side items.
 * Font style is worked out lazily from character shares and is reset to Undefined on construction
 * and after every successful TryAppend. BuildLines sorts all segments together and merges joinable
 * ones into line strings with computed spacing, while WriteTo, GetText, Offset and GetOrigin treat
 * the main and side items as one unit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextBlock : ElementCollection
{
	internal TextBlock(ElementCollection source)
	{
		for (int i = 0; i < source.GetCount(); i++)
		{
			((IElementCollector)this).Add(source.GetItem(i));
			// Bounds are refreshed after each added item, so the cached rectangle stays current
			// while the loop runs.
			this.UpdateBounds();
		}
		// Undefined marks the style as not yet computed, so the first GetFontStyle call runs
		// ComputeFontStyle.
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(RunCollection runs)
	{
		foreach (object obj in runs)
		{
			IContentItem item = (IContentItem)obj;
			((IElementCollector)this).Add(item.GetElement());
			// Each run is released right after its element is taken over, so this block keeps the
			// element and the run is not reused.
			item.Release();
			this.UpdateBounds();
		}
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ArrayList items) : base(items)
	{
		this.UpdateBounds();
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(TextElement element) : base((LayoutElement)element)
	{
		this.UpdateBounds();
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	internal override void WriteTo(IFlowWriter writer)
	{
		base.WriteTo(writer);
		// The body style is emitted for the combined bounds, which include any side items, before
		// the trailing and then the leading items are written with their own styles.
		StyleEmitter.Emit(writer, this.GetBounds(), StyleEmitter.Body);
		if (this.hasTrailing)
		{
			((LayoutElement)this.trailing).WriteTo(writer);
			StyleEmitter.Emit(writer, this.trailing.GetBounds(), StyleEmitter.Trailing);
		}
		if (this.hasLeading)
		{
			((LayoutElement)this.leading).WriteTo(writer);
			StyleEmitter.Emit(writer, this.leading.GetBounds(), StyleEmitter.Leading);
		}
	}

	internal override bool TryAppend(LayoutElement element)
	{
		bool result = true;
		// Plain text and inline elements go to the base append; its return value is ignored, so
		// this path always reports success.
		if (element is TextElement || element is InlineElement)
		{
			base.TryAppend(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				// A merged TextBlock keeps its layout: main items join the main items, trailing
				// items go to trailing and leading items go to leading.
				for (int i = 0; i < block.GetCount(); i++)
				{
					((IElementCollector)this).Add(block.GetItem(i));
				}
				if (block.hasTrailing)
				{
					for (int i = 0; i < block.trailing.GetCount(); i++)
					{
						this.AddTrailing(block.trailing.GetItem(i));
					}
				}
				if (block.hasLeading)
				{
					for (int i = 0; i < block.leading.GetCount(); i++)
					{
						this.AddLeading(block.leading.GetItem(i));
					}
				}
			}
			else
			{
				ElementCollection collection = element as ElementCollection;
				if (collection != null)
				{
					// Other collections and groups are unwrapped through GetElement and all land
					// in the main items, so they never produce side items.
					foreach (object obj in collection)
					{
						IContentItem item = (IContentItem)obj;
						((IElementCollector)this).Add(item.GetElement());
					}
				}
				else
				{
					ContentGroup group = element as ContentGroup;
					if (group != null)
					{
						foreach (object obj in group)
						{
							IContentItem item = (IContentItem)obj;
							((IElementCollector)this).Add(item.GetElement());
						}
					}
					else
					{
						// Any other element type is refused and this block is left unchanged.
						result = false;
					}
				}
			}
		}
		// On success the cached style is cleared because the new characters may shift the style
		// shares.
		if (result)
		{
			this.UpdateBounds();
			this.fontStyle = PageElement.FontStyle.Undefined;
		}
		return result;
	}

	internal void AddLeading(LayoutElement element)
	{
		// The flag and the collection are set before the type check, so they stay set even when
		// the call throws.
		this.hasLeading = true;
		if (this.leading == null)
		{
			this.leading = new ElementCollection();
		}
		if (element is TextElement)
		{
			((IElementCollector)this.leading).Add(element);
		}
		else
		{
			if (!(element is TextBlock))
			{
				throw new InvalidOperationException(Pdf3DAnnotation.DecodeString("\u0016V\u001dpm\026Tq\u0017N\u000f$5puJU|bK", 15));
			}
			TextBlock block = (TextBlock)element;
			// A TextBlock is flattened: its main, trailing and leading items all become leading
			// items of this block.
			for (int i = 0; i < block.GetCount(); i++)
			{
				((IElementCollector)this.leading).Add(block.GetItem(i));
			}
			if (block.hasTrailing)
			{
				for (int i = 0; i < block.trailing.GetCount(); i++)
				{
					((IElementCollector)this.leading).Add(block.trailing.GetItem(i));
				}
			}
			if (block.hasLeading)
			{
				for (int i = 0; i < block.leading.GetCount(); i++)
				{
					((IElementCollector)this.leading).Add(block.leading.GetItem(i));
				}
			}
		}
		this.UpdateBounds();
	}

	internal void AddTrailing(LayoutElement element)
	{
		// This mirrors AddLeading: a TextBlock's main, trailing and leading items all end up in
		// the trailing collection.
		this.hasTrailing = true;
		if (this.trailing == null)
		{
			this.trailing = new ElementCollection();
		}
		if (element is TextElement)
		{
			((IElementCollector)this.trailing).Add(element);
		}
		else
		{
			if (!(element is TextBlock))
			{
				throw new InvalidOperationException(Pdf3DAnnotation.DecodeString("\u0016V\u001dpm\026Tq\u0017N\u000f$5puJU|bK", 17));
			}
			TextBlock block = (TextBlock)element;
			for (int i = 0; i < block.GetCount(); i++)
			{
				((IElementCollector)this.trailing).Add(block.GetItem(i));
			}
			if (block.hasTrailing)
			{
				for (int i = 0; i < block.trailing.GetCount(); i++)
				{
					((IElementCollector)this.trailing).Add(block.trailing.GetItem(i));
				}
			}
			if (block.hasLeading)
			{
				for (int i = 0; i < block.leading.GetCount(); i++)
				{
					((IElementCollector)this.trailing).Add(block.leading.GetItem(i));
				}
			}
		}
		this.UpdateBounds();
	}

	private void UpdateBounds()
	{
		// The cached rectangle starts from RectangleHelper.Create and then grows only outward.
		// Leading items can raise the top and widen the sides, and trailing items can lower the
		// bottom and widen the sides. For example, a rectangle spanning Y 10 to 30 with a leading
		// item whose top is 6 becomes Y 6 with height 24.
		base.RefreshBounds();
		this.bounds = RectangleHelper.Create();
		if (this.hasLeading)
		{
			for (int i = 0; i < this.leading.GetCount(); i++)
			{
				RectangleF itemBounds = this.leading.GetItem(i).GetBounds();
				if (this.bounds.Top > itemBounds.Top)
				{
					this.bounds.Height = this.bounds.Height + (this.bounds.Top - itemBounds.Top);
					this.bounds.Y = itemBounds.Y;
				}
				if (this.bounds.Left > itemBounds.Left)
				{
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - itemBounds.Left);
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right)
				{
					this.bounds.Width = this.bounds.Width + (itemBounds.Right - this.bounds.Right);
				}
			}
		}
		if (this.hasTrailing)
		{
			for (int i = 0; i < this.trailing.GetCount(); i++)
			{
				RectangleF itemBounds = this.trailing.GetItem(i).GetBounds();
				if (this.bounds.Bottom < itemBounds.Bottom)
				{
					this.bounds.Height = this.bounds.Height + (itemBounds.Bottom - this.bounds.Bottom);
				}
				if (this.bounds.Left > itemBounds.Left)
				{
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - itemBounds.Left);
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right)
				{
					this.bounds.Width = this.bounds.Width + (itemBounds.Right - this.bounds.Right);
				}
			}
		}
	}

	private void ComputeFontStyle()
	{
		// Slots 0, 1 and 2 hold the character counts of regular, bold and italic items. An item
		// with several flags counts toward each of them.
		float[] lengths = new float[3];
		int total = 0;
		for (int i = 0; i < this.GetCount(); i++)
		{
			PageElement.FontStyle style = base.GetItem(i).GetFontStyle();
			int length = base.GetItem(i).GetText().Length;
			if ((style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
			{
				lengths[0] = lengths[0] + (float)length;
			}
			if ((style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
			{
				lengths[1] = lengths[1] + (float)length;
			}
			if ((style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
			{
				lengths[2] = lengths[2] + (float)length;
			}
			total += length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Each count becomes a share of all characters. With 10 characters of which 8 are
			// bold, the bold share is 0.8, which passes the 0.7 threshold.
			lengths[i] = lengths[i] / (float)total;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			// Every style whose share is above the threshold is ORed into the cached style, so
			// more than one flag can be set at once.
			if (lengths[i] > TextBlock.StyleThreshold)
			{
				switch (i)
				{
				case 0:
					this.fontStyle |= PageElement.FontStyle.Regular;
					found = true;
					break;
				case 1:
					this.fontStyle |= PageElement.FontStyle.Bold;
					found = true;
					break;
				case 2:
					this.fontStyle |= PageElement.FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		// Mixed is stored only when no single style covers more than the threshold.
		if (!found)
		{
			this.fontStyle = PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF GetBounds()
	{
		return this.bounds;
	}

	internal ArrayList BuildLines(bool exact, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList lines = new ArrayList();
		if (this.IsEmpty())
		{
			return lines;
		}
		// Leading, trailing and main text are sorted together by SegmentComparer, so the side
		// items fall among the main ones in comparer order.
		ArrayList segments = this.CollectSegments(exact);
		StringBuilder pending = new StringBuilder(this.GetCount());
		LineSegment current = null;
		LineSegment previous = null;
		int added = 0;
		// The remainder is passed by reference to every GetSpacing call, so fractional space left
		// over from one gap carries into the next.
		float remainder = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			LineSegment segment = segments[index] as LineSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first segment gets leading spaces, measured from lineStart.
					string lead = segment.GetSpacing(lineStart, spaceWidth, ref remainder);
					if (lead.Length > 0)
					{
						segment.SetText(string.Concat(lead, segment.GetText()));
					}
				}
				if (current != null)
				{
					pending.Append(current.GetText());
					// The gap is measured from the right edge of the previous segment (X plus
					// width). The added variable counts the inserted space characters so the
					// segment length can grow by the same amount.
					string gap = segment.GetSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref remainder);
					added += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// When segments can't join, the text gathered so far becomes the previous
					// segment's text and that segment is emitted. A raised or lowered segment
					// takes the baseline of the segment that follows it.
					if (!segment.CanJoin((object)current))
					{
						current.SetText(pending.ToString());
						current.SetLength(current.GetLength() + added);
						pending.Length = 0;
						added = 0;
						if (current.GetScriptState() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.GetBaseline());
						}
						lines.Add(current);
					}
				}
			}
			else
			{
				InlineElement inline = segments[index] as InlineElement;
				if (inline != null)
				{
					if (current != null)
					{
						pending.Append(current.GetText());
						if (mode == default(RecognitionMode))
						{
							StringBuilder padding = new StringBuilder();
							float gapWidth = inline.GetBounds().Right - current.GetBounds().Right;
							// Padding turns the horizontal gap into a count of spaces. A gap of 14
							// with a space width of 5 gives 2.8, which rounds up to 3 spaces
							// because the fraction is above 0.6. A gap of 2 gives 0.4 and adds no
							// spaces.
							double count = gapWidth / current.GetSpaceWidth();
							if (count > 0.6f)
							{
								int whole = (int)Math.Floor(count);
								int spaces = (count - whole > 0.6f) ? whole + 1 : whole;
								for (int i = 0; i < spaces; i++)
								{
									padding.Append(' ');
								}
							}
							pending.Append(padding.ToString());
						}
						current.SetText(pending.ToString());
						current.SetLength(current.GetLength() + added);
						if (current.GetScriptState() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(segment.GetBaseline());
						}
						lines.Add(current);
					}
					// An inline element closes the current run: it is emitted as-is and the next
					// text segment starts a fresh line.
					previous = null;
					current = null;
					lines.Add(inline);
					pending.Length = 0;
					added = 0;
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
		// Text still pending from joined segments is placed in front of the last segment,
		// separated by spacing measured from the segment before it.
		if (pending.Length != 0 && previous != null)
		{
			string tail = previous.GetSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref remainder);
			if (tail == Pdf3DAnnotation.DecodeString("", 6))
			{
				added++;
			}
			current.SetLength(current.GetLength() + added);
			current.SetText(string.Concat(pending.ToString(), tail, current.GetText()));
		}
		lines.Add(current);
		return lines;
	}

	private ArrayList CollectSegments(bool exact)
	{
		ArrayList segments = new ArrayList();
		if (this.hasLeading)
		{
			foreach (object obj in this.leading)
			{
				TextElement text = ((IContentItem)obj).GetElement() as TextElement;
				if (text != null)
				{
					// Leading items are tagged as superscript and trailing items as subscript.
					// Main text is regular, and inline elements pass through unchanged.
					segments.Add(new LineSegment(text, exact, PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasTrailing)
		{
			foreach (object obj in this.trailing)
			{
				TextElement text = ((IContentItem)obj).GetElement() as TextElement;
				if (text != null)
				{
					segments.Add(new LineSegment(text, exact, PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (object obj in this)
		{
			IContentItem item = (IContentItem)obj;
			TextElement text = item.GetElement() as TextElement;
			if (text != null)
			{
				segments.Add(new LineSegment(text, exact, PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineElement inline = item.GetElement() as InlineElement;
				if (inline != null)
				{
					segments.Add(inline);
				}
			}
		}
		segments.Sort(TextBlock.SegmentComparer);
		return segments;
	}

	internal RunCollection GetRuns()
	{
		// Only side items are returned, trailing first. Main items are not included.
		RunCollection runs = new RunCollection();
		if (this.hasTrailing)
		{
			foreach (object obj in this.trailing)
			{
				runs.Add((IContentItem)obj);
			}
		}
		if (this.hasLeading)
		{
			foreach (object obj in this.leading)
			{
				runs.Add((IContentItem)obj);
			}
		}
		return runs;
	}

	internal override string GetText()
	{
		string result;
		// When side items exist, all items are sorted together by ElementSorter so raised or
		// lowered text appears in position, and a newline is appended to the result.
		if (this.hasTrailing || this.hasLeading)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.GetCount(); i++)
			{
				arrayList.Add(base.GetItem(i));
			}
			if (this.hasTrailing)
			{
				for (int i = 0; i < this.trailing.GetCount(); i++)
				{
					arrayList.Add(this.trailing.GetItem(i));
				}
			}
			if (this.hasLeading)
			{
				for (int i = 0; i < this.leading.GetCount(); i++)
				{
					arrayList.Add(this.leading.GetItem(i));
				}
			}
			ElementSorter.Sort(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int j = 0; j < arrayList.Count; j++)
			{
				stringBuilder.Append(((LayoutElement)arrayList[j]).GetText());
			}
			stringBuilder.Append('\n');
			result = stringBuilder.ToString();
		}
		else
		{
			result = base.GetText();
		}
		return result;
	}

	internal new RectangleF GetLayoutBounds()
	{
		// Unlike GetBounds, this returns the base class layout bounds, not the cached rectangle
		// that includes the side items.
		return base.GetLayoutBounds();
	}

	internal override PageElement.FontStyle GetFontStyle()
	{
		if (this.fontStyle == PageElement.FontStyle.Undefined)
		{
			this.ComputeFontStyle();
		}
		return this.fontStyle;
	}

	internal override PointF GetOrigin()
	{
		// The origin comes from the main items if there are any. Otherwise it comes from the first
		// trailing item, then the first leading item. A block with none of these throws.
		if (this.GetCount() != 0)
		{
			return base.GetOrigin();
		}
		if (this.hasTrailing)
		{
			return this.trailing.GetItem(0).GetOrigin();
		}
		if (this.hasLeading)
		{
			return this.leading.GetItem(0).GetOrigin();
		}
		throw new InvalidOperationException(Pdf3DAnnotation.DecodeString("", 17));
	}

	internal override void Offset(PointF position)
	{
		// The shift is measured against the main items' origin. The same delta moves the side
		// items, and the cached bounds are shifted rather than recomputed.
		PointF delta = new PointF(position.X - base.GetOrigin().X, position.Y - base.GetOrigin().Y);
		this.MoveBy(delta);
		if (this.hasTrailing)
		{
			this.trailing.MoveBy(delta);
		}
		if (this.hasLeading)
		{
			this.leading.MoveBy(delta);
		}
		this.bounds.X += delta.X;
		this.bounds.Y += delta.Y;
	}

	internal bool IsTrailingPresent()
	{
		return this.hasTrailing;
	}

	internal bool IsLeadingPresent()
	{
		return this.hasLeading;
	}

	static TextBlock()
	{
		// A style must cover more than 70% of the block's characters for ComputeFontStyle to
		// report it.
		TextBlock.StyleThreshold = 0.7f;
		TextBlock.SegmentComparer = LineSegment.CreateComparer();
	}

	internal static float StyleThreshold;

	internal static IComparer SegmentComparer;

	/// <summary>
	/// Each side collection is read only when its flag is set, and the collection stays null until
	/// the first AddLeading or AddTrailing call.
	/// </summary>
	internal bool hasLeading;

	internal bool hasTrailing;

	internal ElementCollection leading;

	internal ElementCollection trailing;

	/// <summary>
	/// The cached rectangle covers the main and side items and is what GetBounds returns.
	/// </summary>
	internal RectangleF bounds;

	/// <summary>
	/// Undefined means the style is not yet computed. GetFontStyle fills this field on demand.
	/// </summary>
	internal PageElement.FontStyle fontStyle;
}
