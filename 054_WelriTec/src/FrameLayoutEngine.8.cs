/*
 * Computes the final bounds of the current layout rectangle (RectangleHelper) for the item being
 * placed. It combines the item's own bounds with the frame container's bounds, optional spacing, a
 * line offset and the page's client area. It then applies special cases for bordered paragraphs,
 * pictures, text-box and positioned tables, column breaks and intersecting shapes. Pictures and
 * tables that text wraps around add a rectangle to wrapBounds and a matching style to wrapStyles.
 * The method also sets the shared frameBottom field and passes the chosen frame state to
 * LayoutFrameContents. Last, it may queue a frame paragraph for a second layout pass.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class FrameLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// The layout argument supplies the item being placed and its spacing. RectangleHelper is the
    /// rectangle whose bounds are written, and frameContainer is the frame rectangle it is compared
    /// against. Steps run in order, and later steps can overwrite a size or bottom set earlier.
    /// </summary>
    private void LayoutFrame(TableLayoutBase layout)
    {
        float lineOffset = 0f;
        RectangleF bounds = RectangleHelper.GetBounds();
        bool fromFrameTop = false;
        FrameLayoutState frameState = FrameLayoutState.None;

        // With IgnoreSpacing set, right and bottom spacing are zero, so the frame container's
        // edges are used unchanged.
        double rightSpacing = IgnoreSpacing ? 0d : layout.GetRightSpacing();
        double bottomSpacing = IgnoreSpacing ? 0d : layout.GetBottomSpacing();
        ResetFrameState();

        if (layout.GetLayoutItem() is Paragraph)
        {
            Paragraph current = layout.GetLayoutItem() as Paragraph;
            // An empty paragraph in a cell whose bookmark range is blank still needs one line, so
            // the container is grown to at least the height of its break mark.
            if (current.IsInCell && string.IsNullOrEmpty(current.Text) && IsBookmarkRangeBlank())
            {
                GrowFrameHeight(MeasureBreakHeight(current.BreakCharacterFormat.Font));

                TableCell cell = current.Owner as TableCell;
                // For the cell's last paragraph with cell character property 190 set, the cell
                // font's break height is also tried. GrowFrameHeight only enlarges, so the taller
                // of the two heights wins.
                if (cell != null && cell.LastParagraph.Equals(current) && cell.CharacterFormat.HasValue(190))
                {
                    GrowFrameHeight(MeasureBreakHeight(cell.CharacterFormat.Font));
                }
            }
        }

        // Checks whether the last item laid out in a flowing paragraph is the paragraph's last
        // significant child; only then is a frame state computed instead of None.
        if (RectangleHelper.GetItem() is Paragraph
            && !(layout.GetLayoutItem() is ParagraphBase)
            && IsFlowingParagraph(RectangleHelper.GetItem() as Paragraph))
        {
            LayoutElement lastLine = RectangleHelper.ChildElements()[RectangleHelper.ChildElements().Count - 1];
            Paragraph paragraph = RectangleHelper.GetItem() as Paragraph;
            LayoutItem2 lastItem = lastLine.GetItem();
            if (lastLine.ChildElements().Count > 0)
            {
                lastItem = lastLine.ChildElements()[lastLine.ChildElements().Count - 1].GetItem();
            }
            if (lastItem is TextSegment)
            {
                lastItem = (lastItem as TextSegment).GetSourceItem();
            }
            if (lastItem is ParagraphBase)
            {
                int itemIndex = paragraph.ChildObjects.IndexOf(lastItem as DocumentObject);
                int itemCount = paragraph.ChildObjects.Count;
                // Trailing children with ignorable layout info are discounted, and the loop stops
                // at the first one that is not ignorable. Example: 5 children, last laid item at
                // index 2, children 3 and 4 ignorable gives itemCount 3, and 2 == 3 - 1 matches.
                // If child 3 were not ignorable, itemCount would stay 5 and no state is computed.
                for (int index = itemIndex + 1; index < paragraph.ChildObjects.Count; index++)
                {
                    if (!(paragraph.ChildObjects[index] as LayoutItem2).GetLayoutInfo().IsIgnorable())
                    {
                        break;
                    }
                    itemCount--;
                }
                if (itemIndex == itemCount - 1)
                {
                    frameState = ComputeFrameState(paragraph);
                }
            }
        }

        RectangleF frame = frameContainer.GetBounds();
        // The right edge is the farther of the frame's right edge plus spacing and the item's
        // right edge. Example: frame.Right 100, spacing 5, bounds.Right 90 gives 105.
        double right = Math.Max(frame.Right + rightSpacing, (double)bounds.Right);
        double bottom = 0d;
        bool keepBottom = false;

        Paragraph lineParagraph = RectangleHelper.GetItem() as Paragraph;
        if (lineParagraph == null && RectangleHelper.GetItem() is CellWrapper)
        {
            lineParagraph = (RectangleHelper.GetItem() as CellWrapper).GetInnerItem() as Paragraph;
        }
        if (lineParagraph != null)
        {
            // ComputeLineOffset may set fromFrameTop through ref, and that flag picks a branch in
            // the bottom calculation below.
            lineOffset = ComputeLineOffset(RectangleHelper, ref fromFrameTop);
            // Paragraphs in cells or in frames are exempt from the page-bottom clamp applied
            // further down.
            keepBottom = lineParagraph.IsInCell || lineParagraph.Format.IsFrame;
        }

        // extraHeight is the part of the line offset that exceeds a nonzero item height; for a
        // zero-height item it is the whole offset. Example: offset 20, height 14 gives 6.
        float extraHeight = lineOffset;
        if (lineOffset > bounds.Height && bounds.Height != 0f)
        {
            extraHeight -= bounds.Height;
        }

        // This branch covers an item that reaches past the frame's bottom and starts at or left of
        // the frame. Example for the first case: frame.Bottom 200, no spacing, bounds.Bottom 210,
        // offset 20, height 14 gives max(200, 216) = 216.
        if (bounds.Bottom >= frame.Bottom && bounds.X <= frame.X)
        {
            if (lineOffset > bounds.Height && bounds.Height != 0f)
            {
                bottom = Math.Max(frame.Bottom + bottomSpacing, (double)(bounds.Bottom + (lineOffset - bounds.Height)));
            }
            else
            {
                bottom = Math.Max(frame.Bottom + bottomSpacing, (double)bounds.Bottom);
            }
        }
        else if (fromFrameTop && bounds.Height == 0f && lineOffset > 0f)
        {
            // A zero-height item measured from the frame top takes the larger of its own bottom
            // plus the offset and the frame bottom plus the offset minus the frame height.
            bottom = Math.Max(bounds.Bottom + lineOffset, frame.Bottom + (lineOffset - frame.Height));
        }
        else if (fromFrameTop)
        {
            bottom = frame.Y + lineOffset;
        }
        else if (lineOffset > bounds.Height)
        {
            bottom = Math.Max(frame.Bottom + bottomSpacing, (double)(bounds.Bottom + extraHeight));
        }
        else
        {
            bottom = Math.Max(frame.Bottom + bottomSpacing, (double)bounds.Bottom);
        }

        // A container with fixed bounds keeps its own bottom, overriding every case above, spacing
        // included.
        if (frameContainer.HasFixedBounds())
        {
            bottom = frame.Bottom;
        }

        // On a first pass, bottom is clamped to the page's client height plus top margin. Example:
        // ClientHeight 700 and top margin 72 give a limit of 772.
        if (!(Context as LayoutContext).IsContinuation() && !keepBottom)
        {
            double pageBottom = GetDrawingContext().CurrentPage().PageSetup().ClientHeight
                + GetDrawingContext().CurrentPage().PageSetup().Margins.Top;
            if (bottom > pageBottom)
            {
                bottom = pageBottom;
            }
        }

        // Right and bottom are absolute coordinates, so subtracting the item's left and top turns
        // them into width and height.
        SizeF size = new SizeF((float)(right - bounds.Left), (float)(bottom - bounds.Top));

        Paragraph styledParagraph = layout.GetLayoutItem() as Paragraph;
        if (styledParagraph == null && layout.GetLayoutItem() is CellWrapper)
        {
            styledParagraph = (layout.GetLayoutItem() as CellWrapper).GetInnerItem() as Paragraph;
        }
        if (styledParagraph != null)
        {
            ParagraphStyle style = styledParagraph.GetStyle();
            // Borders are looked for on the paragraph, its style and that style's base style, one
            // level only. A bordered paragraph spans the full column width.
            bool hasBorder = !styledParagraph.Format.Borders.NoBorder
                || (style != null && style.ParagraphFormat != null && !style.ParagraphFormat.Borders.NoBorder)
                || (style != null && style.BaseStyle != null && style.BaseStyle.ParagraphFormat != null
                    && !style.BaseStyle.ParagraphFormat.Borders.NoBorder);
            if (hasBorder)
            {
                size.Width = ColumnBounds.GetBounds().Width;
            }
        }

        if (layout.GetLayoutItem() is DocPicture)
        {
            DocPicture picture = layout.GetLayoutItem() as DocPicture;
            Paragraph owner = picture.OwnerParagraph;
            TextWrappingStyle wrapping = picture.TextWrappingStyle;

            // Pictures in front of or behind text get their height from the rectangle: a lone
            // picture in a zero-height rectangle gets one spaced line, otherwise the rectangle's
            // current height is kept.
            if (wrapping == TextWrappingStyle.InFrontOfText || wrapping == TextWrappingStyle.Behind)
            {
                if (owner != null && owner.ChildObjects.Count == 1 && RectangleHelper.GetBounds().Height == 0f)
                {
                    size.Height = GetSpacedLineHeight(owner, size.Height);
                }
                else
                {
                    size.Height = RectangleHelper.GetBounds().Height;
                }
            }
            else if (wrapping == TextWrappingStyle.Inline && owner != null
                && owner.Format.LineSpacingRule == LineSpacingRule.Multiple && owner.HasInlinePictureOnly)
            {
                // With multiple line spacing, extraHeight is scaled by (LineSpacing - 12) / 12 and
                // rounded. Example: LineSpacing 18 and extraHeight 10 add 5.
                size.Height = size.Height + (float)Math.Round((double)(extraHeight * ((owner.Format.LineSpacing - 12f) / 12f)));
            }

            // Non-inline pictures register the container's bounds together with their wrapping
            // style, so the two lists grow in step.
            if (wrapping != TextWrappingStyle.Inline)
            {
                wrapBounds.Add(frameContainer.GetBounds());
                wrapStyles.Add(wrapping);
            }

            // The owner is resolved here because the next lines dereference it.
            if (owner == null)
            {
                owner = GetOwningParagraph(picture);
            }

            // A picture whose owning body sits in a text-box table takes the height of one break
            // line.
            Table textBoxTable = owner.OwnerTextBody.Owner.Owner as Table;
            if (textBoxTable != null && textBoxTable.IsTextBox)
            {
                size.Height = MeasureBreakHeight(GetDrawingContext().GetFont(owner.BreakCharacterFormat));
            }

            if (wrapping != TextWrappingStyle.Inline
                && wrapping != TextWrappingStyle.InFrontOfText
                && wrapping != TextWrappingStyle.Behind)
            {
                frameBottom = 0d;
                float remaining = (float)frameBottom - bounds.Y;
                size.Height = remaining < 0f ? 0f : remaining;
                if (size.Height == 0f)
                {
                    size.Height = MeasureBreakHeight(GetDrawingContext().GetFont(owner.BreakCharacterFormat));
                }
            }
        }

        // The zero stored in frameBottom by the picture branch does not survive, because the
        // computed bottom is stored here. The table branch below may set it again.
        frameBottom = bottom;

        if (layout.GetLayoutItem() is Table)
        {
            Table table = layout.GetLayoutItem() as Table;
            if (table.IsTextBox)
            {
                TextWrappingStyle wrapping = table.TextBoxFormat.TextWrappingStyle;
                if (wrapping == TextWrappingStyle.InFrontOfText || wrapping == TextWrappingStyle.Behind)
                {
                    Paragraph paragraph = RectangleHelper.GetItem() as Paragraph;
                    if (paragraph != null && RectangleHelper.GetBounds().Height == 0f && paragraph.Text == string.Empty)
                    {
                        size.Height = GetSpacedLineHeight(paragraph, size.Height);
                    }
                    else
                    {
                        size.Height = RectangleHelper.GetBounds().Height;
                    }
                }

                if (wrapping != TextWrappingStyle.Inline
                    && wrapping != TextWrappingStyle.InFrontOfText
                    && wrapping != TextWrappingStyle.Behind)
                {
                    frameBottom = 0d;
                    float remaining = (float)frameBottom - bounds.Y;
                    size.Height = remaining < 0f ? 0f : remaining;
                    if (size.Height == 0f)
                    {
                        Paragraph paragraph = RectangleHelper.GetItem() as Paragraph;
                        if (paragraph != null && RectangleHelper.GetBounds().Height == 0f && paragraph.Text == string.Empty)
                        {
                            size.Height = MeasureBreakHeight(GetDrawingContext().GetFont(paragraph.BreakCharacterFormat));
                        }
                        else
                        {
                            size.Height = RectangleHelper.GetBounds().Height;
                        }
                    }

                    // A text box that is allowed in a cell and is narrower than the column adds
                    // its wrap area with Square style.
                    if (table.TextBoxFormat.IsAllowInCell && frame.Width < ColumnBounds.GetBounds().Width)
                    {
                        RectangleF tableBounds = GetFrameContentBounds();
                        if (!tableBounds.IsEmpty)
                        {
                            AddTableWrapBounds(table, tableBounds);
                        }
                    }
                }
            }
            else if ((layout.GetLayoutItem() as FloatingObject).GetPositioning().UseAbsolutePosition)
            {
                // A non-text-box table that uses absolute positioning also registers a padded wrap
                // area.
                RectangleF tableBounds = GetFrameContentBounds();
                if (!tableBounds.IsEmpty)
                {
                    AddTableWrapBounds(table, tableBounds);
                }
            }

            // A standalone frame table is laid out only when drawing, not while only measuring.
            if (IsStandaloneFrameTable(table) && !GetDrawingContext().IsMeasuringOnly())
            {
                LayoutFrameTable(table);
            }
        }

        // A rectangle holding one paragraph whose single child is a column break collapses to zero
        // size.
        if (RectangleHelper.GetItem() is Paragraph
            && RectangleHelper.ChildElements().Count == 1
            && RectangleHelper.ChildElements()[0].GetItem() is Paragraph
            && RectangleHelper.ChildElements()[0].ChildElements().Count == 1)
        {
            Break columnBreak = RectangleHelper.ChildElements()[0].ChildElements()[0].GetItem() as Break;
            if (columnBreak != null && columnBreak.BreakType == BreakType.ColumnBreak)
            {
                size = default(SizeF);
            }
        }

        // In exact-row-height mode, half a point is added to the height and shape intersection is
        // not checked.
        if (ShouldUseExactRowHeight())
        {
            RectangleHelper.SetBounds(new RectangleF(bounds.Location, new SizeF(size.Width, size.Height + 0.5f)));
        }
        else
        {
            RectangleF requested = new RectangleF(bounds.Location, size);
            // If there is no intersecting shape, or its wrapping does not narrow lines, the
            // requested size is used. Otherwise a picture's width is trimmed to end at the shape's
            // left edge. Example: bounds.X 50 and shape X 200 give width 150.
            ClipRegionShape shape = GetDrawingContext().CurrentPage().FindIntersectingShape(requested, RectangleHelper.GetItem());
            RectangleF shapeBounds = shape.Bounds();
            TextWrappingStyle shapeWrapping = shape.Transform().GetWrappingStyle();
            if (shapeBounds.IsEmpty
                || shapeWrapping == TextWrappingStyle.Inline
                || shapeWrapping == TextWrappingStyle.Behind
                || shapeWrapping == TextWrappingStyle.InFrontOfText
                || shapeWrapping == TextWrappingStyle.TopAndBottom)
            {
                RectangleHelper.SetBounds(new RectangleF(bounds.Location, size));
            }
            else
            {
                float width = requested.Width;
                if (RectangleHelper.GetItem() is DocPicture)
                {
                    width = shape.Bounds().X - bounds.X;
                }
                RectangleHelper.SetBounds(new RectangleF(bounds.Location, new SizeF(width, size.Height)));
            }
        }

        // When only measuring, an anchored frame paragraph placed under a non-paragraph rectangle
        // gets zero height.
        if (!(RectangleHelper.GetItem() is Paragraph)
            && layout.GetLayoutItem() is Paragraph
            && (layout.GetLayoutItem() as Paragraph).Format.IsFrame
            && layout.GetLayoutItem().GetLayoutInfo().IsAnchored()
            && GetDrawingContext().IsMeasuringOnly())
        {
            RectangleHelper.SetBounds(new RectangleF(bounds.Location, new SizeF(bounds.Width, 0f)));
        }

        // Contents are laid out after the bounds are final. frameState stays None unless the
        // last-item check above matched.
        LayoutFrameContents(frameState, RectangleHelper);

        Paragraph endParagraph = RectangleHelper.GetItem() as Paragraph;
        // On a first pass, an empty, non-list paragraph that ends a section collapses to zero
        // height.
        if (!(Context as LayoutContext).IsContinuation()
            && endParagraph != null
            && endParagraph.IsEndOfSection
            && !endParagraph.IsList
            && endParagraph.IsEmptyParagraph)
        {
            RectangleF current = RectangleHelper.GetBounds();
            RectangleHelper.SetBounds(new RectangleF(current.Location, new SizeF(current.Width, 0f)));
        }

        Paragraph frameParagraph = RectangleHelper.GetItem() as Paragraph;
        // Relayout applies only to a frame paragraph outside a cell with one paragraph child,
        // vertical position 2 and a negative FrameYEx. The HasRelayout check keeps it from being
        // queued twice.
        if (frameParagraph == null
            || frameParagraph.IsInCell
            || RectangleHelper.ChildElements().Count != 1
            || !(RectangleHelper.ChildElements()[0].GetItem() is Paragraph)
            || frameParagraph.HasRelayout
            || !frameParagraph.Format.IsFrame
            || frameParagraph.Format.FrameVerticalPos != 2
            || frameParagraph.Format.FrameYEx >= 0)
        {
            return;
        }

        object next = frameParagraph.NextSibling;
        Paragraph nextParagraph = next as Paragraph;
        Table nextTable = next as Table;
        // Relayout is needed only when the frame is followed by nothing or by a paragraph or table
        // that is not itself a frame.
        bool followedByFlow = next == null
            || (nextParagraph != null && !nextParagraph.Format.IsFrame)
            || (nextTable != null && !nextTable.IsFrame);
        if (!followedByFlow)
        {
            return;
        }

        Document document = frameParagraph.Document;
        // The Contains check keeps the paragraph from being added twice. It is then flagged and
        // its child elements reset so it lays out again.
        if (document != null && !document.DocObject.Contains(frameParagraph))
        {
            document.DocObject.Add(frameParagraph);
        }
        frameParagraph.HasRelayout = true;
        RectangleHelper.ResetChildElements(true);
    }

    private float MeasureBreakHeight(Font font)
    {
        // Returns the height the drawing context reports for an empty string in the given font;
        // callers use it as the height of a blank line.
        return GetDrawingContext().MeasureString("", font, null).Height;
    }

    private void GrowFrameHeight(float height)
    {
        // The container is only ever enlarged, and its location and width are kept.
        RectangleF frameBounds = frameContainer.GetBounds();
        if (height > frameBounds.Height)
        {
            frameContainer.SetBounds(new RectangleF(frameBounds.Location, new SizeF(frameBounds.Width, height)));
        }
    }

    /// <summary>
    /// AtLeast returns the larger of the break height and the spacing, and Exactly returns the
    /// spacing's absolute value. Multiple scales the break height by spacing / 12, keeping it
    /// unchanged when spacing is zero. Any other rule returns the given height. Example: break
    /// height 14 with Multiple 18 gives 21.
    /// </summary>
    private float GetSpacedLineHeight(Paragraph paragraph, float height)
    {
        float lineHeight = MeasureBreakHeight(GetDrawingContext().GetFont(paragraph.BreakCharacterFormat));
        switch (paragraph.Format.LineSpacingRule)
        {
            case LineSpacingRule.AtLeast:
                return lineHeight > paragraph.Format.LineSpacing ? lineHeight : paragraph.Format.LineSpacing;
            case LineSpacingRule.Exactly:
                return Math.Abs(paragraph.Format.LineSpacing);
            case LineSpacingRule.Multiple:
                return paragraph.Format.LineSpacing != 0f
                    ? lineHeight * (paragraph.Format.LineSpacing / 12f)
                    : lineHeight;
            default:
                return height;
        }
    }

    /// <summary>
    /// Uses the first child's origin with the container's size; an empty container returns its own
    /// bounds.
    /// </summary>
    private RectangleF GetFrameContentBounds()
    {
        if (frameContainer.ChildElements().Count > 0)
        {
            RectangleF first = frameContainer.ChildElements()[0].GetBounds();
            RectangleF whole = frameContainer.GetBounds();
            return new RectangleF(first.X, first.Y, whole.Width, whole.Height);
        }
        return frameContainer.GetBounds();
    }

    /// <summary>
    /// The area is padded on each side by the table's distance from text. Example: area (100, 50,
    /// 200, 80) with left and right 10 and top and bottom 5 gives (90, 45, 220, 90).
    /// </summary>
    private void AddTableWrapBounds(Table table, RectangleF area)
    {
        float left = area.Left - table.TableFormat.Positioning.DistanceFromLeft;
        float top = area.Top - table.TableFormat.Positioning.DistanceFromTop;
        float width = area.Width + table.TableFormat.Positioning.DistanceFromLeft + table.TableFormat.Positioning.DistanceFromRight;
        float height = area.Height + table.TableFormat.Positioning.DistanceFromTop + table.TableFormat.Positioning.DistanceFromBottom;
        wrapBounds.Add(new RectangleF(left, top, width, height));
        wrapStyles.Add(TextWrappingStyle.Square);
    }
}
