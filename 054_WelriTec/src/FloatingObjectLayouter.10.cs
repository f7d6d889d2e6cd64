/*
 * Sets the final box of the current layout context after a floating or positioned element has been
 * laid out, and records wrap regions for later text flow. LayoutFloatingObject starts from the
 * context box and the navigator box. It picks a right and bottom edge from spacing distances or
 * line-spacing rules, then adjusts the size for bordered paragraphs, pictures and text-box tables.
 * It then asks the layouter's floating items whether the requested rectangle wraps around another
 * object, and narrows the box when it does. Later steps handle column breaks, exact-height rows,
 * hidden frames, empty end-of-section paragraphs and frames queued for relayout. The wrapBounds
 * and wrapStyles fields are always appended in pairs, so the same index in each describes one wrap
 * region.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingObjectLayouter : LayoutBase2
{
	/// <summary>
	/// Length argument that every break-mark measurement in this class passes to
	/// BookmarkStart.BuildText.
	/// </summary>
	private const int BreakMarkLength = 2;

	private void LayoutFloatingObject(LayoutBase2 layout)
	{
		// lineHeight, and minHeight after it, stay zero unless the owner is a paragraph and the
		// element is paragraph-like or a field result.
		float lineHeight = 0f;
		RectangleF bounds = CurrentLayoutContext.Box();
		LayoutResult result = default(LayoutResult);

		// When ignoreSpacing is set, both distances are zero, so the right and bottom edges come
		// only from the navigator and context boxes.
		double horizontalSpacing = ignoreSpacing ? 0d : layout.GetHorizontalSpacing();
		double verticalSpacing = ignoreSpacing ? 0d : layout.GetVerticalSpacing();
		PrepareLayout();

		// A frame paragraph is laid out only when the owner is a paragraph, the element is not a
		// paragraph item, and IsOutsideIfField holds for the owner.
		if (CurrentLayoutContext.Owner() is WelriTec.Documents.Paragraph
			&& !(layout.GetElement() is WelriTec.Fields.ParagraphBase)
			&& IsOutsideIfField(CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph))
		{
			// The last laid-out element is taken as the text box for a text box layout, otherwise
			// the owner of the child's own last child, or the child's owner when it has no
			// children.
			LayoutItem lastChild = CurrentLayoutContext.Children().ItemAt(CurrentLayoutContext.Children().Count - 1);
			WelriTec.Documents.Paragraph ownerParagraph = CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph;
			DocumentElement2 lastElement = lastChild.Owner();
			if (lastElement is TextBoxLayout)
			{
				lastElement = (lastElement as TextBoxLayout).TextBox as DocumentElement2;
			}
			else if (lastChild.Children().Count > 0)
			{
				lastElement = lastChild.Children().ItemAt(lastChild.Children().Count - 1).Owner();
			}
			// A field result is replaced by its result element, so the index lookup finds the
			// object that actually sits in the paragraph.
			if (lastElement is FieldResult)
			{
				lastElement = (lastElement as FieldResult).GetResultElement();
			}
			if (lastElement is WelriTec.Fields.ParagraphBase)
			{
				int childCount = ownerParagraph.ChildObjects.Count;
				int elementIndex = ownerParagraph.ChildObjects.IndexOf(lastElement as WelriTec.DocumentObject);
				// Hidden children after the element are discounted. For example, with 5 children,
				// the element at index 2 and children 3 and 4 hidden, childCount drops to 3, and 2
				// equals 3 − 1, so the element counts as last. A visible child at index 3 stops
				// the loop with childCount still 5.
				if (elementIndex == childCount - 1)
				{
					// The result is held until ApplyLayoutResult near the end, after the context
					// box is final.
					result = LayoutFrameParagraph(ownerParagraph);
				}
				else if (elementIndex > -1)
				{
					int nextIndex = elementIndex + 1;
					while (nextIndex < ownerParagraph.ChildObjects.Count
						&& (ownerParagraph.ChildObjects[nextIndex] as DocumentElement2).GetFormatInfo().IsHidden())
					{
						childCount--;
						nextIndex++;
					}
					if (elementIndex == childCount - 1)
					{
						result = LayoutFrameParagraph(ownerParagraph);
					}
				}
			}
		}

		// The owner paragraph is taken directly or unwrapped from an ElementWrapper. Any other
		// owner gives null.
		WelriTec.Documents.Paragraph paragraph;
		if (CurrentLayoutContext.Owner() is WelriTec.Documents.Paragraph)
		{
			paragraph = CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph;
		}
		else if (CurrentLayoutContext.Owner() is ElementWrapper)
		{
			paragraph = (CurrentLayoutContext.Owner() as ElementWrapper).GetWrappedObject() as WelriTec.Documents.Paragraph;
		}
		else
		{
			paragraph = null;
		}
		IsTrailingCellParagraph(paragraph);

		WelriTec.LineSpacingRule spacingRule = WelriTec.LineSpacingRule.Multiple;
		RangeNavigator.Box();
		RectangleF rangeBox = RangeNavigator.Box();
		// The right edge is the farther of the navigator right plus spacing and the box right. For
		// example, a navigator right of 300, spacing of 9 and box right of 250 give 309.
		double right = Math.Max(rangeBox.Right + horizontalSpacing, (double)bounds.Right);
		double bottom = 0d;
		float minHeight = 0f;

		bool ownerIsParagraph = CurrentLayoutContext.Owner() is WelriTec.Documents.Paragraph
			|| (CurrentLayoutContext.Owner() is ElementWrapper
				&& (CurrentLayoutContext.Owner() as ElementWrapper).GetWrappedObject() is WelriTec.Documents.Paragraph);
		if (ownerIsParagraph
			&& (layout.GetElement() is WelriTec.Interface.IParagraphBase || layout.GetElement() is FieldResult))
		{
			float lineSpacing = -1f;
			// MeasureLineHeight fills spacingRule and lineSpacing by reference, starting from
			// Multiple and −1. An AtLeast rule that comes back with zero spacing is then treated
			// as Multiple.
			lineHeight = MeasureLineHeight(CurrentLayoutContext, ref spacingRule, ref lineSpacing);
			minHeight = lineHeight;
			if (spacingRule == WelriTec.LineSpacingRule.AtLeast && lineSpacing == 0f)
			{
				spacingRule = WelriTec.LineSpacingRule.Multiple;
			}
			switch (spacingRule)
			{
				// AtLeast keeps the lowest of the navigator bottom, the box bottom and one line
				// below the navigator top. Exactly and Multiple use only one line below the
				// navigator top. Any other rule leaves bottom at 0.
				case WelriTec.LineSpacingRule.AtLeast:
					bottom = Math.Max(rangeBox.Bottom, Math.Max(bounds.Bottom, rangeBox.Y + lineHeight));
					break;
				case WelriTec.LineSpacingRule.Exactly:
				case WelriTec.LineSpacingRule.Multiple:
					bottom = rangeBox.Y + lineHeight;
					break;
			}
			// With a locked line height, a navigator box taller than the line by more than the
			// 0.005 tolerance keeps its own bottom instead.
			if (layout.GetElement().GetFormatInfo().IsLineHeightLocked()
				&& FloatComparer.Compare((double)rangeBox.Height, (double)lineHeight, 0.005) > 0)
			{
				bottom = rangeBox.Bottom;
			}
		}
		else
		{
			// Other elements use the lower of the navigator bottom plus vertical spacing and the
			// box bottom. An empty navigator drops both and uses the navigator bottom alone.
			bottom = Math.Max(rangeBox.Bottom + verticalSpacing, (double)bounds.Bottom);
			if (RangeNavigator.IsEmpty())
			{
				bottom = rangeBox.Bottom;
			}
		}

		// The size is measured from the box's top-left corner. For example, a left of 72 and a
		// right of 309 give a width of 237.
		SizeF size = new SizeF((float)(right - bounds.Left), (float)(bottom - bounds.Top));

		if (layout.GetElement() is WelriTec.Documents.Paragraph
			|| (layout.GetElement() is ElementWrapper
				&& (layout.GetElement() as ElementWrapper).GetWrappedObject() is WelriTec.Documents.Paragraph))
		{
			WelriTec.Documents.Paragraph elementParagraph = layout.GetElement() is WelriTec.Documents.Paragraph
				? layout.GetElement() as WelriTec.Documents.Paragraph
				: (layout.GetElement() as ElementWrapper).GetWrappedObject() as WelriTec.Documents.Paragraph;
			WelriTec.Documents.ParagraphStyle style = elementParagraph.GetStyle();
			// Borders are checked on the paragraph format, then its style, then the style's base
			// style. Any border widens the size to the page client area width.
			bool hasBorders = !elementParagraph.Format.Borders.NoBorder
				|| (style != null && style.ParagraphFormat != null && !style.ParagraphFormat.Borders.NoBorder)
				|| (style != null && style.BaseStyle != null && style.BaseStyle.ParagraphFormat != null
					&& !style.BaseStyle.ParagraphFormat.Borders.NoBorder);
			if (hasBorders)
			{
				RectangleF clientArea = PageMetrics.GetClientArea();
				size.Width = clientArea.Width;
			}
			// A wrap-around frame paragraph directly in a section returns here, leaving the box,
			// the wrap lists, floatingBottom and the result untouched.
			if (CurrentLayoutContext.Owner() is WelriTec.Section
				&& elementParagraph.Format.IsFrame
				&& elementParagraph.Format.WrapFrameAround)
			{
				return;
			}
		}

		if (layout.GetElement() is WelriTec.Fields.DocPicture)
		{
			WelriTec.Fields.DocPicture picture = layout.GetElement() as WelriTec.Fields.DocPicture;
			WelriTec.Documents.Paragraph pictureParagraph = picture.OwnerParagraph;
			// For in-front and behind pictures, the height becomes the context box height. When
			// that height is zero and an owner paragraph exists, it becomes the break-mark height
			// adjusted by that paragraph's line spacing instead.
			if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
				|| picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
			{
				if (pictureParagraph != null && CurrentLayoutContext.Box().Height == 0f)
				{
					ParagraphLayout paragraphLayout = ((DocumentElement2)pictureParagraph).GetFormatInfo() as ParagraphLayout;
					SizeF markSize = MeasureBreakMark(pictureParagraph);
					size.Height = GetSpacedHeight(paragraphLayout, markSize.Height, size.Height);
				}
				else
				{
					size.Height = CurrentLayoutContext.Box().Height;
				}
			}
			// Every non-inline picture registers the navigator box and its wrapping style at the
			// same index of the two lists.
			if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				wrapBounds.Add(RangeNavigator.Box());
				wrapStyles.Add(picture.TextWrappingStyle);
			}
			// The FindOwnerParagraph fallback supplies a paragraph for the break-mark measurement
			// below.
			if (pictureParagraph == null)
			{
				pictureParagraph = FindOwnerParagraph((WelriTec.DocumentObject)picture);
			}
			// For the remaining wrapping styles, the height is floatingBottom (set to 0) minus the
			// box top, clamped at 0. For example, a top of 100 gives −100, which clamps to 0, so
			// the break-mark height is used.
			if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
				&& picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
				&& picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
			{
				floatingBottom = 0d;
				size.Height = (float)floatingBottom - bounds.Y < 0f ? 0f : (float)floatingBottom - bounds.Y;
				if (size.Height == 0f)
				{
					SizeF markSize = MeasureBreakMark(pictureParagraph);
					size.Height = markSize.Height;
				}
			}
		}
		// floatingBottom then takes the bottom computed earlier, whatever the picture branch set.
		floatingBottom = bottom;

		if (layout.GetElement() is WelriTec.Table)
		{
			WelriTec.Table table = layout.GetElement() as WelriTec.Table;
			// Text-box tables follow the picture height rules, except that the break mark is used
			// only when the owner paragraph's text is empty.
			if (table.IsTextBox)
			{
				WelriTec.Documents.TextWrappingStyle wrapping = table.TextBoxFormat.TextWrappingStyle;
				if (wrapping == WelriTec.Documents.TextWrappingStyle.InFrontOfText
					|| wrapping == WelriTec.Documents.TextWrappingStyle.Behind)
				{
					WelriTec.Documents.Paragraph textBoxParagraph = CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph;
					if (textBoxParagraph != null
						&& CurrentLayoutContext.Box().Height == 0f
						&& textBoxParagraph.Text == string.Empty)
					{
						SizeF markSize = MeasureBreakMark(textBoxParagraph);
						ParagraphLayout paragraphLayout = CurrentLayoutContext.Owner().GetFormatInfo() as ParagraphLayout;
						size.Height = GetSpacedHeight(paragraphLayout, markSize.Height, size.Height);
					}
					else
					{
						size.Height = CurrentLayoutContext.Box().Height;
					}
				}
				if (table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
					&& table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
					&& table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
				{
					floatingBottom = 0d;
					size.Height = (float)floatingBottom - bounds.Y < 0f ? 0f : (float)floatingBottom - bounds.Y;
					if (size.Height == 0f)
					{
						WelriTec.Documents.Paragraph emptyParagraph = CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph;
						if (emptyParagraph != null
							&& CurrentLayoutContext.Box().Height == 0f
							&& emptyParagraph.Text == string.Empty)
						{
							SizeF markSize = MeasureBreakMark(emptyParagraph);
							size.Height = markSize.Height;
						}
						else
						{
							size.Height = CurrentLayoutContext.Box().Height;
						}
					}
					// For a text box allowed in a cell, the navigator area grown by the
					// positioning distances becomes a square wrap region. For example, an area
					// left of 100 with DistanceFromLeft of 9 gives 91, and the width grows by the
					// left plus right distances.
					if (table.TextBoxFormat.IsAllowInCell)
					{
						RectangleF area = GetNavigatorArea();
						if (!area.IsEmpty)
						{
							WelriTec.Formatting.RowFormat.TablePositioning position = (layout.GetElement() as PositionedObject).GetTableFormat().TablePosition;
							float left = area.Left - position.DistanceFromLeft;
							float top = area.Top - position.DistanceFromTop;
							float width = area.Width + position.DistanceFromLeft + position.DistanceFromRight;
							float height = area.Height + position.DistanceFromTop + position.DistanceFromBottom;
							wrapBounds.Add(new RectangleF(left, top, width, height));
							wrapStyles.Add(WelriTec.Documents.TextWrappingStyle.Square);
						}
					}
				}
				// The height never falls below minHeight, which is the measured line height or
				// zero.
				size.Height = Math.Max(minHeight, size.Height);
			}
			else if ((layout.GetElement() as PositionedObject).GetTableFormat().UseAbsolutePosition)
			{
				RectangleF area = GetNavigatorArea();
				if (!area.IsEmpty)
				{
					wrapBounds.Add(new RectangleF(area.Left, area.Top, area.Width, area.Height));
					wrapStyles.Add(WelriTec.Documents.TextWrappingStyle.Square);
				}
			}
			// Top-level tables are laid out as frame tables only outside the second pass, and in
			// both passes they return before any box update.
			if (IsTopLevelTable(table) && !Layouter().IsSecondPass())
			{
				LayoutFrameTable(table);
			}
			if (IsTopLevelTable(table))
			{
				return;
			}
		}

		// A paragraph whose only child is a paragraph holding only a column break gets an empty
		// size, so it takes no space.
		if (CurrentLayoutContext.Owner() is WelriTec.Documents.Paragraph
			&& CurrentLayoutContext.Children().Count == 1
			&& CurrentLayoutContext.Children().ItemAt(0).Owner() is WelriTec.Documents.Paragraph
			&& CurrentLayoutContext.Children().ItemAt(0).Children().Count == 1
			&& CurrentLayoutContext.Children().ItemAt(0).Children().ItemAt(0).Owner() is WelriTec.Break
			&& (CurrentLayoutContext.Children().ItemAt(0).Children().ItemAt(0).Owner() as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
		{
			size = default(SizeF);
		}

		// Exact-height row cells take the size plus 0.5 in height without any wrap check.
		if (HasExactHeightRowCell())
		{
			CurrentLayoutContext.Box(new RectangleF(bounds.Location, new SizeF(size.Width, size.Height + 0.5f)));
		}
		else
		{
			RectangleF requested = new RectangleF(bounds.Location, size);
			// An empty bounds on the found floating item counts as no wrap. Only styles other than
			// inline, behind, in front and top-and-bottom shorten the box.
			FloatingItem floatingItem = Layouter().FloatingItems().FindWrapping(requested, CurrentLayoutContext.Owner());
			RectangleF floatingBounds = floatingItem.GetBounds();
			bool wrapsAround = !floatingBounds.IsEmpty;
			if (wrapsAround)
			{
				WelriTec.Documents.TextWrappingStyle floatingStyle = floatingItem.GetFormat().GetTextWrappingStyle();
				wrapsAround = floatingStyle != WelriTec.Documents.TextWrappingStyle.Inline
					&& floatingStyle != WelriTec.Documents.TextWrappingStyle.Behind
					&& floatingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
					&& floatingStyle != WelriTec.Documents.TextWrappingStyle.TopAndBottom;
			}
			if (!wrapsAround)
			{
				CurrentLayoutContext.Box(new RectangleF(bounds.Location, size));
			}
			else
			{
				float width = requested.Width;
				if (CurrentLayoutContext.Owner() is WelriTec.Fields.DocPicture)
				{
					// For a picture owner, the width ends at the floating item's left edge. For
					// example, an item X of 400 and a box X of 72 give 328.
					width = floatingItem.GetBounds().X - bounds.X;
				}
				CurrentLayoutContext.Box(new RectangleF(bounds.Location, new SizeF(width, size.Height)));
			}
		}

		// In the second pass, a hidden frame paragraph under a non-paragraph owner keeps the box
		// width but gets zero height.
		if (!(CurrentLayoutContext.Owner() is WelriTec.Documents.Paragraph)
			&& layout.GetElement() is WelriTec.Documents.Paragraph
			&& (layout.GetElement().GetFormatInfo() as ParagraphLayout).IsFrame()
			&& layout.GetElement().GetFormatInfo().IsHiddenFrame()
			&& Layouter().IsSecondPass())
		{
			CurrentLayoutContext.Box(new RectangleF(bounds.Location, new SizeF(bounds.Width, 0f)));
		}
		// Applies the frame paragraph result after the box is set. It is the default value when no
		// frame paragraph was laid out.
		ApplyLayoutResult(result, CurrentLayoutContext);

		// Outside headers and footers, an empty end-of-section paragraph with no frame text,
		// followed by a NoBreak section, gets break-mark height. It gets zero height when it has a
		// previous sibling, and its width is kept.
		if (!(layoutArea as LayoutPage).IsHeaderFooter2()
			&& CurrentLayoutContext.Owner() is WelriTec.Documents.Paragraph)
		{
			WelriTec.Documents.Paragraph lastParagraph = CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph;
			ParagraphLayout lastLayout = CurrentLayoutContext.Owner().GetFormatInfo() as ParagraphLayout;
			if (lastParagraph.IsEndOfSection
				&& string.IsNullOrEmpty(lastLayout.GetFrameText())
				&& lastParagraph.IsEmptyParagraph)
			{
				WelriTec.Section section = lastParagraph.GetOwnerSection();
				WelriTec.Section nextSection = section == null ? null : section.NextSibling as WelriTec.Section;
				if (nextSection != null && nextSection.BreakCode == WelriTec.Documents.SectionBreakType.NoBreak)
				{
					float markHeight;
					if (lastParagraph.PreviousSibling != null)
					{
						markHeight = 0f;
					}
					else if (Layouter().UseAlternateMeasuring())
					{
						SizeF markSize = Layouter().MeasureStringAlternate(WelriTec.BookmarkStart.BuildText(string.Empty, BreakMarkLength), Layouter().GetAlternateFont(lastParagraph.BreakCharacterFormat), (StringFormat)null);
						markHeight = markSize.Height;
					}
					else
					{
						SizeF markSize = Layouter().MeasureString(WelriTec.BookmarkStart.BuildText(string.Empty, BreakMarkLength), lastParagraph.BreakCharacterFormat.Font, (StringFormat)null);
						markHeight = markSize.Height;
					}
					RectangleF currentBox = CurrentLayoutContext.Box();
					CurrentLayoutContext.Box(new RectangleF(currentBox.Location, new SizeF(CurrentLayoutContext.Box().Width, markHeight)));
				}
			}
		}

		// A frame paragraph outside a cell that is not yet marked HasRelayout is queued when
		// FrameVerticalPos is 2, FrameYEx is not −1 and FrameY is negative. It is queued only if
		// the next sibling is missing or is a non-frame paragraph or table.
		if (CurrentLayoutContext.Owner() is WelriTec.Documents.Paragraph
			&& !(CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph).IsInCell
			&& CurrentLayoutContext.Children().Count == 1
			&& CurrentLayoutContext.Children().ItemAt(0).Owner() is WelriTec.Documents.Paragraph
			&& !(CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph).HasRelayout
			&& (CurrentLayoutContext.Owner().GetFormatInfo() as ParagraphLayout).IsFrame())
		{
			WelriTec.Documents.Paragraph frameParagraph = CurrentLayoutContext.Owner() as WelriTec.Documents.Paragraph;
			if (frameParagraph.Format.FrameVerticalPos == 2
				&& frameParagraph.Format.FrameYEx != -1
				&& frameParagraph.Format.FrameY < 0)
			{
				object next = frameParagraph.NextSibling;
				bool needsRelayout;
				if (next == null)
				{
					needsRelayout = true;
				}
				else if (next is WelriTec.Documents.Paragraph)
				{
					needsRelayout = !(next as WelriTec.Documents.Paragraph).Format.IsFrame;
				}
				else
				{
					needsRelayout = next is WelriTec.Table && !(next as WelriTec.Table).IsFrame;
				}
				if (needsRelayout)
				{
					WelriTec.Document document = frameParagraph.Document;
					if (document != null
						&& !document.LayoutVariables.GetRelayoutParagraphs().Contains((WelriTec.DocumentObject)frameParagraph))
					{
						document.LayoutVariables.GetRelayoutParagraphs().Add((WelriTec.DocumentObject)frameParagraph);
					}
					frameParagraph.HasRelayout = true;
					CurrentLayoutContext.IsPositioned(true);
				}
			}
		}

		// A hidden, empty-line paragraph at section end, while the current character format is not
		// hidden, has its layout item collapsed to zero size at the same position.
		if (layout.GetLayoutItem().Owner() is WelriTec.Documents.Paragraph
			&& ((layout.GetLayoutItem().Owner() as WelriTec.Documents.Paragraph).LayoutInfo as BoxMetrics).IsHiddenParagraph()
			&& (layout.GetLayoutItem().Owner().GetFormatInfo() as BoxMetrics).IsEmptyLine()
			&& (layout.GetLayoutItem().Owner().GetFormatInfo() as BoxMetrics).IsAtSectionEnd()
			&& !Layouter().CurrentCharacterFormat().IsHidden)
		{
			LayoutItem lastItem = layout.GetLayoutItem();
			RectangleF itemBox = layout.GetLayoutItem().Box();
			float itemX = itemBox.X;
			itemBox = layout.GetLayoutItem().Box();
			lastItem.Box(new RectangleF(new PointF(itemX, itemBox.Y), new SizeF(0f, 0f)));
		}
	}

	/// <summary>
	/// Measures the break-mark text with the alternate measurer and font when UseAlternateMeasuring
	/// is on, otherwise with MeasureString and GetFont.
	/// </summary>
	private SizeF MeasureBreakMark(WelriTec.Documents.Paragraph paragraph)
	{
		if (Layouter().UseAlternateMeasuring())
		{
			return Layouter().MeasureStringAlternate(WelriTec.BookmarkStart.BuildText(string.Empty, BreakMarkLength), Layouter().GetAlternateFont(paragraph.BreakCharacterFormat), (StringFormat)null);
		}
		return Layouter().MeasureString(WelriTec.BookmarkStart.BuildText(string.Empty, BreakMarkLength), Layouter().GetFont(paragraph.BreakCharacterFormat), (StringFormat)null);
	}

	/// <summary>
	/// Exactly returns the absolute spacing, and AtLeast returns the larger of mark and spacing.
	/// Multiple scales by spacing/12, so spacing 18 and a mark of 14 give 21, while zero spacing
	/// keeps the mark height. Other rules return height unchanged.
	/// </summary>
	private static float GetSpacedHeight(ParagraphLayout paragraphLayout, float markHeight, float height)
	{
		switch (paragraphLayout.GetLineSpacingRule())
		{
			case WelriTec.LineSpacingRule.Exactly:
				return Math.Abs(paragraphLayout.GetLineSpacing());
			case WelriTec.LineSpacingRule.AtLeast:
				return markHeight > paragraphLayout.GetLineSpacing() ? markHeight : paragraphLayout.GetLineSpacing();
			case WelriTec.LineSpacingRule.Multiple:
				return paragraphLayout.GetLineSpacing() != 0f
					? markHeight * (paragraphLayout.GetLineSpacing() / 12f)
					: markHeight;
			default:
				return height;
		}
	}

	/// <summary>
	/// With no children, the navigator box is returned. Otherwise the first child's top-left is
	/// combined with the navigator box's width and height.
	/// </summary>
	private RectangleF GetNavigatorArea()
	{
		if (RangeNavigator.Children().Count <= 0)
		{
			return RangeNavigator.Box();
		}
		RectangleF first = RangeNavigator.Children().ItemAt(0).Box();
		float x = first.X;
		first = RangeNavigator.Children().ItemAt(0).Box();
		float y = first.Y;
		RectangleF navigatorBox = RangeNavigator.Box();
		float width = navigatorBox.Width;
		navigatorBox = RangeNavigator.Box();
		return new RectangleF(x, y, width, navigatorBox.Height);
	}
}
