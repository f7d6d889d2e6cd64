/*
 * Models one line of page text. Its main elements live in the base group, and raised and lowered
 * runs are gathered into two side groups so that bounds, text, style and segmentation can take all
 * three into account. The constructors and TryAddElement fill the main group, while
 * AddSuperscriptElement and AddSubscriptElement fill the side groups, and each of them recomputes
 * the cached bounds afterwards. The style field is a cache: the constructors and TryAddElement
 * reset it to Undefined, and Style() recomputes it lazily. SplitIntoSegments turns the line into
 * an ordered list of text segments and space elements, merging neighbouring segments and inserting
 * spacing derived from measured gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : ElementGroup
{
	#region Constructors

	/// <summary>
	/// Copies each element of the group into the main group, recomputing the cached bounds after
	/// every single add.
	/// </summary>
	internal TextLine(ElementGroup group)
	{
		for (int index = 0; index < group.Count(); ++index)
		{
			((IElementContainer)this).Add(group.GetElement(index));
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextLine(PageItemCollection items)
	{
		foreach (IPageItem item in items)
		{
			((IElementContainer)this).Add(item.Element());
			item.Bounds();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the elements, so only the bounds and the style cache need setting
	/// here.
	/// </summary>
	internal TextLine(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal TextLine(GlyphRun run)
		: base((ElementVisitor)run)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	#endregion

	/// <summary>
	/// Draws the main contents first, then a debug outline for the whole line and one for each side
	/// group that exists.
	/// </summary>
	internal override void Render(IDrawContext context)
	{
		base.Render(context);
		DebugOutline.Draw(context, Bounds(), DebugOutline.LineStyle);
		if (this.hasSuperscript)
		{
			((ElementVisitor)this.superscripts).Render(context);
			DebugOutline.Draw(context, this.superscripts.Bounds(), DebugOutline.SuperscriptStyle);
		}
		if (this.hasSubscript)
		{
			((ElementVisitor)this.subscripts).Render(context);
			DebugOutline.Draw(context, this.subscripts.Bounds(), DebugOutline.SubscriptStyle);
		}
	}

	/// <summary>
	/// Glyph runs and spaces go straight to the base group. A TextLine is unpacked: its main
	/// elements join this line's main group, and its side-group elements go through
	/// AddSuperscriptElement and AddSubscriptElement so they stay in side groups. Other groups and
	/// paragraphs contribute the elements of their items. Any other type returns false and leaves
	/// bounds and style untouched.
	/// </summary>
	internal override bool TryAddElement(ElementVisitor element)
	{
		bool flag = true;
		if (element is GlyphRun || element is SpaceElement)
		{
			base.TryAddElement(element);
		}
		else
		{
			// TextLine must be tested before ElementGroup because TextLine derives from it; the
			// group branch would copy only the main elements and drop the side groups.
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int index = 0; index < line.Count(); ++index)
					((IElementContainer)this).Add(((ElementGroup)line).GetElement(index));
				if (line.hasSuperscript)
				{
					for (int index = 0; index < line.superscripts.Count(); ++index)
						this.AddSuperscriptElement(line.superscripts.GetElement(index));
				}
				if (line.hasSubscript)
				{
					for (int index = 0; index < line.subscripts.Count(); ++index)
						this.AddSubscriptElement(line.subscripts.GetElement(index));
				}
			}
			else if (element is ElementGroup)
			{
				foreach (IPageItem item in (ElementGroup)element)
					((IElementContainer)this).Add(item.Element());
			}
			else if (element is TextParagraph)
			{
				foreach (IPageItem item in (TextParagraph)element)
					((IElementContainer)this).Add(item.Element());
			}
			else
			{
				flag = false;
			}
		}
		if (flag)
		{
			this.UpdateBounds();
			style = FontStyle.Undefined;
		}
		return flag;
	}

	/// <summary>
	/// Creates the subscript group on first use. A glyph run is added as is. A TextLine is
	/// flattened, so its main, superscript and subscript elements all land in this subscript group.
	/// Any other type throws.
	/// </summary>
	internal void AddSubscriptElement(ElementVisitor element)
	{
		this.hasSubscript = true;
		if (this.subscripts == null)
			this.subscripts = new ElementGroup();
		if (element is GlyphRun)
		{
			((IElementContainer)this.subscripts).Add(element);
		}
		else
		{
			if (!(element is TextLine))
				throw new InvalidOperationException(PdfNamedAction.b("", 4));
			TextLine line = (TextLine)element;
			for (int index = 0; index < line.Count(); ++index)
				((IElementContainer)this.subscripts).Add(((ElementGroup)line).GetElement(index));
			if (line.hasSuperscript)
			{
				for (int index = 0; index < line.superscripts.Count(); ++index)
					((IElementContainer)this.subscripts).Add(line.superscripts.GetElement(index));
			}
			if (line.hasSubscript)
			{
				for (int index = 0; index < line.subscripts.Count(); ++index)
					((IElementContainer)this.subscripts).Add(line.subscripts.GetElement(index));
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Same flattening as AddSubscriptElement, but every element of a nested TextLine ends up in
	/// the superscript group.
	/// </summary>
	internal void AddSuperscriptElement(ElementVisitor element)
	{
		this.hasSuperscript = true;
		if (this.superscripts == null)
			this.superscripts = new ElementGroup();
		if (element is GlyphRun)
		{
			((IElementContainer)this.superscripts).Add(element);
		}
		else
		{
			if (!(element is TextLine))
				throw new InvalidOperationException(PdfNamedAction.b("", 7));
			TextLine line = (TextLine)element;
			for (int index = 0; index < line.Count(); ++index)
				((IElementContainer)this.superscripts).Add(((ElementGroup)line).GetElement(index));
			if (line.hasSuperscript)
			{
				for (int index = 0; index < line.superscripts.Count(); ++index)
					((IElementContainer)this.superscripts).Add(line.superscripts.GetElement(index));
			}
			if (line.hasSubscript)
			{
				for (int index = 0; index < line.subscripts.Count(); ++index)
					((IElementContainer)this.superscripts).Add(line.subscripts.GetElement(index));
			}
		}
		this.UpdateBounds();
	}

	private void UpdateBounds()
	{
		this.bounds = base.Bounds();
		this.bounds = BoundsFactory.Create();
		// Subscript elements can extend the rectangle upward, left or right. For example, with Top
		// 100, Height 20 and a subscript whose Top is 90, Height becomes 30 and Y becomes 90.
		if (this.hasSubscript)
		{
			for (int index = 0; index < this.subscripts.Count(); ++index)
			{
				if (this.bounds.Top > this.subscripts.GetElement(index).Bounds().Top)
				{
					this.bounds.Height += this.bounds.Top - this.subscripts.GetElement(index).Bounds().Top;
					this.bounds.Y = this.subscripts.GetElement(index).Bounds().Y;
				}
				if (this.bounds.Left > this.subscripts.GetElement(index).Bounds().Left)
				{
					this.bounds.Width += this.bounds.Left - this.subscripts.GetElement(index).Bounds().Left;
					this.bounds.X = this.subscripts.GetElement(index).Bounds().X;
				}
				if (this.bounds.Right < this.subscripts.GetElement(index).Bounds().Right)
					this.bounds.Width += this.subscripts.GetElement(index).Bounds().Right - this.bounds.Right;
			}
		}
		// Superscript elements can extend the rectangle downward, left or right. Left growth
		// widens the rectangle and moves X so the right edge stays put.
		if (this.hasSuperscript)
		{
			for (int index = 0; index < this.superscripts.Count(); ++index)
			{
				if (this.bounds.Bottom < this.superscripts.GetElement(index).Bounds().Bottom)
					this.bounds.Height += this.superscripts.GetElement(index).Bounds().Bottom - this.bounds.Bottom;
				if (this.bounds.Left > this.superscripts.GetElement(index).Bounds().Left)
				{
					this.bounds.Width += this.bounds.Left - this.superscripts.GetElement(index).Bounds().Left;
					this.bounds.X = this.superscripts.GetElement(index).Bounds().X;
				}
				if (this.bounds.Right < this.superscripts.GetElement(index).Bounds().Right)
					this.bounds.Width += this.superscripts.GetElement(index).Bounds().Right - this.bounds.Right;
			}
		}
	}

	/// <summary>
	/// Weighs each style by the text length of the elements carrying it. An element that is both
	/// bold and italic counts toward both.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int index = 0; index < this.Count(); ++index)
		{
			if ((base.GetElement(index).Style() & FontStyle.Regular) == FontStyle.Regular)
				shares[0] += base.GetElement(index).GetText().Length;
			if ((base.GetElement(index).Style() & FontStyle.Bold) == FontStyle.Bold)
				shares[1] += base.GetElement(index).GetText().Length;
			if ((base.GetElement(index).Style() & FontStyle.Italic) == FontStyle.Italic)
				shares[2] += base.GetElement(index).GetText().Length;
			totalLength += base.GetElement(index).GetText().Length;
		}
		for (int index = 0; index < 3; ++index)
			shares[index] /= totalLength;
		bool found = false;
		for (int index = 0; index < 3; ++index)
		{
			// A style is kept only when its share exceeds DominantStyleShare. For example, 8 bold
			// characters out of 10 give 0.8 > 0.7, so Bold is kept, while the regular share of 0.2
			// is not. If no share passes, the line is Mixed.
			if (shares[index] > DominantStyleShare)
			{
				switch (index)
				{
					case 0:
						style |= FontStyle.Regular;
						found = true;
						break;
					case 1:
						style |= FontStyle.Bold;
						found = true;
						break;
					case 2:
						style |= FontStyle.Italic;
						found = true;
						break;
				}
			}
		}
		if (!found)
			style = FontStyle.Mixed;
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// A pending segment (current) accumulates text in sb while later segments merge into it. A
	/// space element flushes the pending segment and is then emitted itself. addedLength counts the
	/// spacing characters inserted so the character count can be corrected.
	/// </summary>
	internal ArrayList SplitIntoSegments(bool preserveStyle, RecognitionMode recognitionMode, float lineLeft, float spaceWidth)
	{
		ArrayList arrayList = new ArrayList();
		if (this.IsEmpty())
			return arrayList;
		ArrayList segments = this.CollectSegments(preserveStyle);
		StringBuilder sb = new StringBuilder(this.Count());
		TextSegment current = null;
		TextSegment previous = null;
		int addedLength = 0;
		float carry = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (segment == null)
			{
				SpaceElement space = segments[index] as SpaceElement;
				if (space != null)
				{
					if (current != null)
					{
						sb.Append(current.Text());
						if (recognitionMode == RecognitionMode.Layout)
						{
							StringBuilder padding = new StringBuilder();
							// In Layout mode the gap before the space is turned into padding. For
							// example, a gap of 14 with an average character width of 5 gives a
							// ratio of 2.8, so whole is 2 and the fraction 0.8 exceeds 0.6, giving
							// 3 spaces. A ratio of 0.5 gives no padding.
							float gap = space.Bounds().Right - current.TextBounds().Right;
							double ratio = gap / current.AverageCharWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int i = 0; i < count; i++)
									padding.Append(' ');
							}
							sb.Append(padding.ToString());
						}
						current.SetText(sb.ToString());
						current.SetCharCount(current.CharCount() + addedLength);
						if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
							current.SetAnchor(segment.Anchor());
						arrayList.Add(current);
					}
					// After a flush the merge state is cleared, so the next segment starts a fresh
					// run.
					previous = null;
					current = null;
					arrayList.Add(space);
					sb.Length = 0;
					addedLength = 0;
					continue;
				}
			}
			else
			{
				// Only the first entry gets leading spacing measured from lineLeft. carry is
				// passed by reference through every GetSpacing call in this pass.
				if (index == 0)
				{
					string leading = segment.GetSpacing(lineLeft, spaceWidth, ref carry);
					if (leading.Length > 0)
						segment.SetText(leading + segment.Text());
				}
				// The pending text plus the spacing for the gap is buffered. When the new segment
				// cannot merge, the buffer is written into the pending segment, which is emitted.
				// When it can merge, the buffer keeps growing and the new segment becomes the
				// pending one.
				if (current != null)
				{
					sb.Append(current.Text());
					string spacing = segment.GetSpacing(current.Left() + current.Size().Width, spaceWidth, ref carry);
					addedLength += spacing.Length;
					if (spacing.Length > 0)
						sb.Append(spacing);
					if (!segment.CanMergeWith((object)current))
					{
						current.SetText(sb.ToString());
						current.SetCharCount(current.CharCount() + addedLength);
						sb.Length = 0;
						addedLength = 0;
						if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
							current.SetAnchor(segment.Anchor());
						arrayList.Add(current);
					}
				}
			}
			if (current != null)
				previous = current;
			current = segment;
		}
		// An empty segment list returns an empty result here.
		if (current == null)
			return arrayList;
		// The last segment absorbs the buffered text of the segments merged before it, plus the
		// spacing between them.
		if (sb.Length != 0 && previous != null)
		{
			string spacing = previous.GetSpacing(current.Left() + current.Size().Width, spaceWidth, ref carry);
			if (spacing == PdfNamedAction.b("", 15))
				addedLength++;
			current.SetCharCount(current.CharCount() + addedLength);
			current.SetText(sb.ToString() + spacing + current.Text());
		}
		arrayList.Add(current);
		return arrayList;
	}

	/// <summary>
	/// Wraps every glyph run from both side groups and the main group in a TextSegment tagged with
	/// a state, and keeps space elements as they are. Sorting with the shared comparer places
	/// side-group runs among the main runs.
	/// </summary>
	private ArrayList CollectSegments(bool preserveStyle)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasSubscript)
		{
			foreach (IPageItem item in this.subscripts)
			{
				GlyphRun run = item.Element() as GlyphRun;
				if (run != null)
					arrayList.Add(new TextSegment(run, preserveStyle, SuperscriptStateEnum.Superscript));
			}
		}
		if (this.hasSuperscript)
		{
			foreach (IPageItem item in this.superscripts)
			{
				GlyphRun run = item.Element() as GlyphRun;
				if (run != null)
					arrayList.Add(new TextSegment(run, preserveStyle, SuperscriptStateEnum.Subscript));
			}
		}
		foreach (IPageItem item in this)
		{
			GlyphRun run = item.Element() as GlyphRun;
			if (run != null)
			{
				arrayList.Add(new TextSegment(run, preserveStyle, SuperscriptStateEnum.Regular));
			}
			else
			{
				SpaceElement space = item.Element() as SpaceElement;
				if (space != null)
					arrayList.Add(space);
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only side-group items, superscripts first and then subscripts; main elements are not
	/// included.
	/// </summary>
	internal PageItemCollection Flatten()
	{
		PageItemCollection items = new PageItemCollection();
		if (this.hasSuperscript)
		{
			foreach (IPageItem item in this.superscripts)
				items.Add(item);
		}
		if (this.hasSubscript)
		{
			foreach (IPageItem item in this.subscripts)
				items.Add(item);
		}
		return items;
	}

	/// <summary>
	/// Without side groups this defers to the base. Otherwise all three groups are merged, ordered
	/// by ElementOrder, concatenated, and finished with a fixed trailing string.
	/// </summary>
	internal override string GetText()
	{
		if (!(this.hasSuperscript | this.hasSubscript))
			return base.GetText();
		ArrayList arrayList = new ArrayList();
		for (int index = 0; index < this.Count(); ++index)
			arrayList.Add(base.GetElement(index));
		if (this.hasSuperscript)
		{
			for (int index = 0; index < this.superscripts.Count(); ++index)
				arrayList.Add((object)this.superscripts.GetElement(index));
		}
		if (this.hasSubscript)
		{
			for (int index = 0; index < this.subscripts.Count(); ++index)
				arrayList.Add((object)this.subscripts.GetElement(index));
		}
		ElementOrder.Sort(arrayList);
		StringBuilder stringBuilder = new StringBuilder();
		for (int index = 0; index < arrayList.Count; ++index)
			stringBuilder.Append(((ElementVisitor)arrayList[index]).GetText());
		stringBuilder.Append(PdfNamedAction.b("", 18));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Style is computed on first request after any reset to Undefined, then served from the cache.
	/// </summary>
	internal override FontStyle Style()
	{
		if (style == FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return style;
	}

	/// <summary>
	/// Falls back from the main group to the first superscript and then the first subscript. It
	/// throws when none of them can supply an origin.
	/// </summary>
	internal override PointF Origin()
	{
		if (this.Count() != 0)
			return base.Origin();
		if (this.hasSuperscript)
			return this.superscripts.GetElement(0).Origin();
		if (this.hasSubscript)
			return this.subscripts.GetElement(0).Origin();
		throw new InvalidOperationException(PdfNamedAction.b("", 19));
	}

	/// <summary>
	/// The offset is measured from the main group's origin and applied to both side groups and the
	/// cached bounds, so the bounds stay consistent without calling UpdateBounds.
	/// </summary>
	internal override void SetOrigin(PointF origin)
	{
		PointF offset = new PointF(origin.X - base.Origin().X, origin.Y - base.Origin().Y);
		this.Offset(offset);
		if (this.hasSuperscript)
			this.superscripts.Offset(offset);
		if (this.hasSubscript)
			this.subscripts.Offset(offset);
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	internal bool HasSuperscript()
	{
		return this.hasSuperscript;
	}

	internal bool HasSubscript()
	{
		return this.hasSubscript;
	}

	/// <summary>
	/// Sets the 0.7 share a style needs to dominate, and the single comparer used to order
	/// segments.
	/// </summary>
	static TextLine()
	{
		DominantStyleShare = 0.7f;
		segmentComparer = TextSegment.CreateComparer();
	}
}
