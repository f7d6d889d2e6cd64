/*
 * Lays out one paragraph inside a frame and then places the resulting element on the page.
 * DoLayout narrows the client area by the first-line and hanging indents and lays the child into
 * it; ApplyLayoutState, LayoutSection and MarkLayoutDone then set the shared state to fitted,
 * split, breaked or not fitted, with MarkLayoutDone setting the hasFinishedChild flag that
 * ApplyLayoutState reads. LayoutContent moves the cell bounds' bottom to the laid-out element, or
 * to the lowest inline picture when the page state requests that adjustment. FinishPlacement then
 * sets the right edge, spends the measured free space on horizontal alignment, and snaps the
 * element to a target top and to a two-element line grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using Spire.Layouting;
using HorizontalAlignment = Spire.Layouting.HorizontalAlignment;

/// <summary>
/// Layout engine for the paragraph object.
/// </summary>
internal class ParagraphLayoutEngine : FrameLayoutEngine
{
	/// <summary>
	/// Only turns on the inherited isParagraphLayout flag; all other setup comes from
	/// FrameLayoutEngine.
	/// </summary>
	public ParagraphLayoutEngine(DocumentNode node, ILayoutSettings layoutSettings)
		: base(node, layoutSettings)
	{
		isParagraphLayout = true;
	}

	protected override void DoLayout(TableLayoutBase child)
	{
		RectangleF area = cellBounds.GetClientBounds();
		ParagraphLayout paragraphLayout = GetParagraphInfo() as ParagraphLayout;
		bool hasFirstLineIndent = false;
		if (paragraphLayout != null)
			hasFirstLineIndent = paragraphLayout.GetFirstLineIndent() != 0f;

		// Indents are applied only while the owner element has no children yet, so they affect the
		// first placement only.
		if (ownerElement.GetChildren().Count == 0)
		{
			// The first-line indent is skipped for a CellWrapper child. For example, a first-line
			// indent of 18, a hanging indent of 10 and a line index of -1 move X by 18 here and
			// then by 10 in the next block, 28 in total.
			if (hasFirstLineIndent && !(child.GetItem() is CellWrapper) && paragraphLayout.GetLineIndex() < 0)
			{
				area.X += paragraphLayout.GetFirstLineIndent();
				area.Width -= paragraphLayout.GetFirstLineIndent();
			}
			if (paragraphLayout.GetLineIndex() < 0)
			{
				area.X += paragraphLayout.GetHangingIndent();
				area.Width -= paragraphLayout.GetHangingIndent();
			}
			// A line index of 0 or more on a non-wrapper child adds both indents in one step, or
			// only the hanging indent when there is no first-line indent.
			if (paragraphLayout.GetLineIndex() != -1 && !(child.GetItem() is CellWrapper))
			{
				if (hasFirstLineIndent)
				{
					area.X += paragraphLayout.GetFirstLineIndent() + paragraphLayout.GetHangingIndent();
					area.Width -= paragraphLayout.GetFirstLineIndent() + paragraphLayout.GetHangingIndent();
				}
				else
				{
					area.X += paragraphLayout.GetHangingIndent();
					area.Width -= paragraphLayout.GetHangingIndent();
				}
			}

			// A wrapped paragraph that continues after a split gets both indents when the widget
			// at count - 1 - start is a page or column break. For example, with 5 widgets and a
			// start index of 1, index 3 is checked.
			CellWrapper wrapper = child.GetItem() as CellWrapper;
			if (wrapper != null && wrapper.GetWrapped() is Paragraph)
			{
				Paragraph paragraph = wrapper.GetWrapped() as Paragraph;
				int count = paragraph.WidgetCollection.Count;
				if (count > 1 && count != wrapper.GetStartIndex())
				{
					Break lastBreak = paragraph.WidgetCollection[count - 1 - wrapper.GetStartIndex()] as Break;
					if (lastBreak != null
						&& (lastBreak.BreakType == BreakType.PageBreak || lastBreak.BreakType == BreakType.ColumnBreak))
					{
						area.X += paragraphLayout.GetFirstLineIndent() + paragraphLayout.GetHangingIndent();
						area.Width -= paragraphLayout.GetFirstLineIndent() + paragraphLayout.GetHangingIndent();
					}
				}
			}
		}

		// The child's layout result becomes the element that LayoutContent and FinishPlacement
		// work on.
		element = child.LayoutIn(area);
		LayoutContext context = settings as LayoutContext;
		// The tab stop and tab position on the shared context are reset, so the next layout does
		// not continue from this paragraph's tabs.
		context.SetTabStop(new LayoutContext2.TabStop());
		context.SetTabPosition(0f);
	}

	protected override TableLayoutBase CreateNextEngine()
	{
		// With no container the chain of engines ends here; otherwise it continues with a plain
		// frame engine.
		if (Container() == null)
			return null;
		return new FrameLayoutEngine(Container(), settings);
	}

	protected override void ApplyLayoutState(TableLayoutBase child)
	{
		childResult = child.GetResult();
		// Until MarkLayoutDone has run, nothing counts as placed, so the paragraph is reported as
		// not fitted.
		if (!hasFinishedChild)
		{
			state = LayoutState.NotFitted;
			return;
		}
		ParagraphLayout paragraphLayout = GetParagraphInfo() as ParagraphLayout;
		bool keepLinesTogether = paragraphLayout != null && paragraphLayout.IsKeepLinesTogether();
		// Keep-lines-together turns a partial result into NotFitted, so the paragraph moves as a
		// whole rather than splitting.
		if (keepLinesTogether)
		{
			state = LayoutState.NotFitted;
			return;
		}
		// The unplaced remainder is kept as the pending item for the next pass.
		pendingItem = child.GetRemainder();
		state = LayoutState.Splitted;
	}

	protected override void LayoutSection(TableLayoutBase child)
	{
		// Floating items are laid out before the state is settled. A break-after on the child's
		// paragraph moves the cell bounds to the next column and reports Breaked.
		LayoutFloats(child);
		state = LayoutState.Fitted;
		ParagraphLayout paragraphLayout = child.GetParagraphInfo() as ParagraphLayout;
		if (paragraphLayout != null && paragraphLayout.HasBreakAfter())
		{
			cellBounds.BreakColumn();
			state = LayoutState.Breaked;
		}
	}

	protected override void MarkLayoutDone(TableLayoutBase child)
	{
		// The remainder is stored as lastItem, and the flag set here lets ApplyLayoutState return
		// Splitted instead of NotFitted.
		LayoutFloats(child);
		lastItem = child.GetRemainder();
		hasFinishedChild = true;
	}

	protected override void LayoutContent()
	{
		RectangleF area = element.GetBounds();
		// Without a pending inline-picture adjustment, the bottom is the element's bottom minus
		// its space-after, for example 200 - 12 = 188. The cell bounds are reset first when the
		// current X has drifted from the client left edge.
		if (!GetDrawContext().GetPageState().NeedsInlinePictureAdjust())
		{
			RectangleF current = cellBounds.GetCurrentBounds();
			if (current.X != cellBounds.GetClientBounds().X)
				cellBounds.Reset();
			area.Height -= (float)element.GetWidget().GetLayoutInfo().GetFormat().GetSpaceAfter();
			cellBounds.SetBottom(area.Bottom);
			return;
		}

		// The pending offset is applied once, and the flag and offset are cleared so a later
		// paragraph does not apply them again.
		cellBounds.Advance(GetDrawContext().GetPageState().GetPendingOffset());
		GetDrawContext().GetPageState().SetInlinePictureAdjust(false);
		GetDrawContext().GetPageState().SetPendingOffset(0f);

		List<RectangleF> pictureBounds = new List<RectangleF>();
		int count = element.GetChildren().Count;
		for (int i = 0; i < count; i++)
		{
			LayoutElement childElement = element.GetChildren()[i];
			DocPicture picture = childElement.GetWidget() as DocPicture;
			if (picture != null && picture.TextWrappingStyle == TextWrappingStyle.Inline)
				pictureBounds.Add(childElement.GetBounds());
		}
		if (pictureBounds.Count <= 0)
			return;

		// The search starts from an all-default rectangle and keeps the candidate with the greater
		// Bottom, so on a tie the earlier picture wins.
		RectangleF lowest = default(RectangleF);
		foreach (RectangleF rect in pictureBounds)
			lowest = lowest.Bottom > rect.Bottom ? lowest : rect;
		if (lowest.IsEmpty)
			return;

		// The space-after and the height of the paragraph-mark font are both taken off the
		// picture's height before it sets the new bottom.
		lowest.Height -= (float)element.GetWidget().GetLayoutInfo().GetFormat().GetSpaceAfter();
		Paragraph paragraph = GetParagraph();
		if (paragraph != null)
		{
			ISpacingMetrics metrics = GetDrawContext().GetFontMetrics(GetDrawContext().GetFont(paragraph.BreakCharacterFormat));
			lowest.Height -= (float)metrics.GetHeight();
		}
		cellBounds.SetBottom(lowest.Bottom);
	}

	protected override void FinishPlacement()
	{
		bool skipAlignment = false;
		bool plainLastLine = false;
		int childCount = element.GetChildren().Count;
		// The element is prepared before its right edge is set. A frame paragraph with a known
		// frame left (not float.MinValue) ends at frame left plus frame width; any other element
		// ends at the client right edge.
		element.Prepare(GetDrawContext());

		Paragraph frameParagraph = element.GetWidget() as Paragraph;
		if (frameParagraph != null && frameParagraph.Format.IsFrame
			&& (element.GetWidget().GetLayoutInfo() as Paragraph.FrameLayoutInfo).GetFrameLeft() != float.MinValue)
		{
			element.SetRight((element.GetWidget().GetLayoutInfo() as Paragraph.FrameLayoutInfo).GetFrameLeft() + frameParagraph.Format.FrameWidthEx);
		}
		else
		{
			element.SetRight(cellBounds.GetClientBounds().Right);
		}

		ParagraphLayout paragraphLayout = element.GetWidget().GetLayoutInfo() as ParagraphLayout;
		HorizontalAlignment alignment = paragraphLayout != null
			? (HorizontalAlignment)(int)paragraphLayout.GetAlignment()
			: HorizontalAlignment.Left;
		// The offset starts as the free space on the line and is then narrowed by wrap regions and
		// clamped before alignment uses it.
		double offset = GetDrawContext().MeasureFreeSpace(element);

		PointF location;
		// The probe starts at the first child when that child is not at the element's own
		// location.
		if (childCount > 0 && element.GetBounds().Location != element.GetChildren()[0].GetBounds().Location)
			location = element.GetChildren()[0].GetBounds().Location;
		else
			location = element.GetBounds().Location;

		RectangleF probe = new RectangleF(location, new SizeF((float)(element.GetBounds().Width + offset), element.GetBounds().Height));
		ClipRegionShape region = GetDrawContext().GetPageState().FindWrapRegion(probe, ownerElement.GetWidget());
		if (!region.Bounds().IsEmpty)
		{
			TextWrappingStyle wrapping = region.Transform().GetWrappingStyle();
			// A wrapping object other than inline, behind or in front that starts right of the
			// element's left edge limits the offset to the gap before it. For example, a right
			// edge of 300 and a region X of 340 give 40; a negative gap is clamped to 0 below.
			if (wrapping != TextWrappingStyle.Inline
				&& wrapping != TextWrappingStyle.Behind
				&& wrapping != TextWrappingStyle.InFrontOfText
				&& region.Bounds().X > element.GetBounds().X)
			{
				offset = region.Bounds().X - element.GetBounds().Right;
			}
		}

		Paragraph paragraph = GetParagraph();
		// A flowing paragraph with a frame width of 0 gets no alignment offset.
		if (paragraph != null && IsFlowingParagraph(paragraph) && paragraph.Format.FrameWidth == 0)
			offset = 0d;
		if (offset < 0d)
			offset = 0d;

		if (paragraph != null)
		{
			// Justify is skipped when the text differs from the DecodeString result and the first
			// child is not an inline item. When the text equals that result and the ExpShRtn
			// option is off, the line is left unjustified instead.
			if (alignment == HorizontalAlignment.Justify
				&& element.GetText() != ColumnCollection.DecodeString("", 0)
				&& element.GetChildren().Count > 0
				&& !element.GetChildren()[0].IsInlineItem())
			{
				skipAlignment = true;
			}
			bool expandShiftReturn = paragraph.Document.Settings.GetCompatibilityOptions().IsEnabled(CompatibilityOptions.ExpShRtn);
			if (alignment == HorizontalAlignment.Justify
				&& element.GetText() == ColumnCollection.DecodeString("", 0)
				&& !expandShiftReturn)
			{
				plainLastLine = true;
			}
		}

		// Table-of-contents and matching hyperlink paragraphs keep their left placement.
		if (!IsTocOrHyperlink(paragraph) && !skipAlignment && !plainLastLine)
		{
			switch (alignment)
			{
				case HorizontalAlignment.Center:
					// Centering shifts the element by half the free space, for example 40 gives a
					// shift of 20.
					offset /= 2d;
					element.Shift(offset, 0d, true);
					break;
				case HorizontalAlignment.Right:
					element.AlignRight(GetDrawContext(), offset);
					break;
				case HorizontalAlignment.Justify:
				case HorizontalAlignment.Distributed:
					int start = 0;
					// Justify returns through start the first child index, and each child from
					// there gets the alignment and has its bounds set again, along with its
					// following neighbour.
					element.Justify(GetDrawContext(), offset, ref start);
					for (int i = start; i < element.GetChildren().Count; i++)
					{
						LayoutElement current = element.GetChildren()[i];
						current.SetAlignment(alignment);
						current.SetBounds(current.GetBounds());
						if (i < element.GetChildren().Count - 1)
						{
							LayoutElement next = element.GetChildren()[i + 1];
							next.SetBounds(next.GetBounds());
						}
					}
					break;
			}
		}

		// The element is moved down to its target top only when the target is set, the element
		// sits above it and it has a top offset. For example, Y 100, target 110 and top offset -4
		// give 106, which is not 110, so the shift is 110 - 100 - 4 = 6 and the height shrinks by
		// 6.
		if (element.GetTargetTop() != float.MinValue
			&& element.GetBounds().Y < element.GetTargetTop()
			&& element.HasTopOffset())
		{
			float shift = 0f;
			if (element.GetTopOffset() == 0f)
				shift = element.GetTargetTop() - element.GetBounds().Y;
			else if (element.GetTopOffset() < 0f && element.GetBounds().Y - element.GetTopOffset() != element.GetTargetTop())
				shift = element.GetTargetTop() - element.GetBounds().Y + element.GetTopOffset();
			if (shift != 0f)
			{
				RectangleF current = element.GetBounds();
				element.SetBounds(new RectangleF(new PointF(current.X, element.GetTargetTop()), new SizeF(current.Width, current.Height - shift)));
			}
		}

		// Grid snapping runs only with exactly two grid elements, a pending snap and a grid top on
		// the element.
		if (GetDrawContext().GetPageState().GetGridElements().Count != 2
			|| !GetDrawContext().GetPageState().IsGridSnapPending()
			|| element.GetGridTop() == float.MinValue)
		{
			return;
		}

		// The pending flag is cleared first, so the snap happens once.
		GetDrawContext().GetPageState().SetGridSnapPending(false);
		RectangleF first = GetDrawContext().GetPageState().GetGridElements()[0].GetBounds();
		float top = Math.Max(first.Bottom, GetDrawContext().GetPageState().GetPageSetup().Margins.Top);
		float distance = element.GetGridTop() - top;
		ISpacingMetrics spacing = element.GetSpacing();
		// For example, a distance of 50 and a pitch of 18 give a remainder of 14 and 2 lines. The
		// shift is the ascent when 14 lies between the height and the pitch, and otherwise the
		// absolute value of the ascent minus 14. A distance of 10 gives 0 lines and a shift of 8.
		// A remainder that truncates below 1 causes no shift.
		double remainder = distance % spacing.GetLinePitch();
		if ((int)remainder <= 0)
			return;

		double adjust;
		int lines = (int)(distance / spacing.GetLinePitch());
		if (lines == 0)
		{
			adjust = spacing.GetLinePitch() - distance;
			element.Shift(0d, adjust, true);
		}
		else if (remainder >= spacing.GetHeight() && remainder <= spacing.GetLinePitch())
		{
			adjust = spacing.GetAscent();
			element.Shift(0d, adjust, true);
		}
		else
		{
			adjust = Math.Abs(spacing.GetAscent() - remainder);
			element.Shift(0d, adjust, true);
		}
		// After any grid shift, the cell bounds' bottom follows the element.
		cellBounds.SetBottom(element.GetBounds().Bottom);
	}

	protected override void ShiftByAlignment(short alignmentCode)
	{
		// Codes -16 and -8 shift the element left by its full width and -4 by half its width; any
		// other code leaves it in place.
		RectangleF area = element.GetBounds();
		if (alignmentCode == -16 || alignmentCode == -8)
			element.Shift(-area.Width, 0d, false);
		else if (alignmentCode == -4)
			element.Shift(-area.Width / 2f, 0d, false);
	}

	private Paragraph GetParagraph()
	{
		// The paragraph is the widget itself or the one wrapped by a CellWrapper; anything else
		// gives null.
		if (element.GetWidget() is Paragraph)
			return element.GetWidget() as Paragraph;
		CellWrapper wrapper = element.GetWidget() as CellWrapper;
		if (wrapper != null && wrapper.GetWrapped() is Paragraph)
			return wrapper.GetWrapped() as Paragraph;
		return null;
	}

	internal bool IsTocOrHyperlink(Paragraph paragraph)
	{
		// Returns true only when the first child is a table of contents, or a hyperlink field
		// whose bookmark name starts with an underscore.
		if (paragraph == null) return false;
		if (paragraph.ChildObjects.FirstItem == null) return false;
		if (paragraph.ChildObjects.FirstItem is TableOfContent)
		{
			return true;
		}
		else if (paragraph.ChildObjects.FirstItem is Field 
			&& ((Field)paragraph.ChildObjects.FirstItem).Type == FieldType.FieldHyperlink) 
		{
			if (new Hyperlink((Field)paragraph.ChildObjects.FirstItem).BookmarkName != null)
			{
				if (new Hyperlink((Field)paragraph.ChildObjects.FirstItem).BookmarkName.StartsWith("_"))
				{
					return true;
				}
			}
		}

		return false;
	}

	protected override void LayoutSections()
	{
		GetParagraphInfo();
		Paragraph paragraph = GetParagraph();
		// Outline entries are registered only while the context is collecting them.
		if ((settings as LayoutContext).IsCollectingOutline())
			RegisterOutline(paragraph);
	}

	private void RegisterOutline(Paragraph paragraph)
	{
		LayoutContext context = settings as LayoutContext;
		// The owner element is added only when levels are configured, the paragraph's
		// OutlineLevelEx is among them and the owner has a positive width.
		if (context.GetOutlineLevels().Count <= 0)
			return;
		int level = paragraph.Format.OutlineLevelEx;
		if (!context.GetOutlineLevels().Contains(level))
			return;
		RectangleF area = ownerElement.GetBounds();
		if (!(area.Width > 0f))
			return;
		settings.AddOutlineElement(ownerElement);
	}
}
