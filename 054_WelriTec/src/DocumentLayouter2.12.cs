/*
 * Works out the final size of the layout box that the context has just laid out, and writes it
 * into GeometryHelper's bounds. The size starts from the larger of the box's own bounds and the
 * page box's bounds, pushed out by the spacing. Inside paragraphs, the height comes from the
 * line-height rule instead. Floating pictures and text-box tables add rectangles to WrapBounds and
 * WrapStyles in pairs, and may take their height from the paragraph mark. The size is then checked
 * against the renderer's wrap tracker. Later steps adjust frames, empty section-end paragraphs,
 * frame relayout and floating anchored parents, with helpers for mark measuring, spacing and wrap
 * areas.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;
using Spire.License;

internal partial class DocumentLayouter2 : TableLayoutBase
{
    /// <summary>
    /// Settle vertical.
    /// </summary>
    /// <param name="ctx">The context.</param>
    void LayoutWrappedObject(TableLayoutBase ctx)
	{
        // This stays zero unless the paragraph branch below computes a line height, so minHeight
        // also stays zero outside that branch.
        float lineHeight = 0f;
        RectangleF bounds = GeometryHelper.Bounds();
        FrameLayoutState frameState = FrameLayoutState.None;
        // When IgnoreSpacing is set, both spacings are zero, so the right and bottom edges come
        // only from the page box and the box's own bounds.
        double rightSpacing = IgnoreSpacing ? 0d : ctx.HorizontalSpacing();
        double bottomSpacing = IgnoreSpacing ? 0d : ctx.VerticalSpacing();
        HandleNotFitted();

        // Frame detection only applies when the container is a top-level paragraph and the item
        // being laid out is not itself a paragraph child.
        if (GeometryHelper.Container() is Paragraph
            && !(ctx.Item() is ParagraphBase)
            && IsTopLevelParagraph(GeometryHelper.Container() as Paragraph))
        {
            // This reads the final child line, so this branch needs GeometryHelper to have at
            // least one child.
            LayoutBox3 lastLine = GeometryHelper.Children()[GeometryHelper.Children().Count - 1];
            Paragraph paragraph = GeometryHelper.Container() as Paragraph;
            LayoutItem lastItem = lastLine.Container();
            // A text-box table stands for its text box. Otherwise the last child of the line is
            // used, and text pieces map back to their source, so the IndexOf below compares real
            // document objects.
            if (lastItem is TextBoxTable)
            {
                lastItem = (lastItem as TextBoxTable).TextBox as LayoutItem;
            }
            else if (lastLine.Children().Count > 0)
            {
                lastItem = lastLine.Children()[lastLine.Children().Count - 1].Container();
            }
            if (lastItem is TextPiece)
            {
                lastItem = (lastItem as TextPiece).Source();
            }
            if (lastItem is ParagraphBase)
            {
                // The frame is laid out only when the last item is the paragraph's final child, or
                // when every child after it is hidden.
                int count = paragraph.ChildObjects.Count;
                int index = paragraph.ChildObjects.IndexOf(lastItem as DocumentObject);
                if (index == count - 1)
                {
                    frameState = LayoutFrameParagraph(paragraph);
                }
                else if (index > -1)
                {
                    // Each hidden child directly after the item lowers count, and the first
                    // visible one stops the loop. Example: 5 children, item at index 2, children 3
                    // and 4 hidden gives count 3, index equals count-1, so the frame is laid out.
                    // If child 3 is visible, count stays 5 and there is no frame.
                    for (int i = index + 1; i < paragraph.ChildObjects.Count; i++)
                    {
                        if (!(paragraph.ChildObjects[i] as LayoutItem).LayoutInfo().IsHidden())
                        {
                            break;
                        }
                        count--;
                    }
                    if (index == count - 1)
                    {
                        frameState = LayoutFrameParagraph(paragraph);
                    }
                }
            }
        }

        // The owner paragraph is either the container itself or the owner of a LayoutContainer.
        // Otherwise it is null, and the null is still passed to PrepareParagraph.
        Paragraph ownerParagraph;
        if (GeometryHelper.Container() is Paragraph)
        {
            ownerParagraph = GeometryHelper.Container() as Paragraph;
        }
        else if (GeometryHelper.Container() is LayoutContainer)
        {
            ownerParagraph = (GeometryHelper.Container() as LayoutContainer).OwnerObject() as Paragraph;
        }
        else
        {
            ownerParagraph = null;
        }
        PrepareParagraph(ownerParagraph);

        // Multiple is only the default; ComputeLineHeight can replace it through the ref argument.
        LineSpacingRule spacingRule = LineSpacingRule.Multiple;
        RectangleF pageBounds = PageBox.Bounds();
        // The right edge is the wider of the page box plus spacing and the box itself. Example:
        // page right 400, spacing 10, box right 380 gives 410.
        double right = Math.Max(pageBounds.Right + rightSpacing, (double)bounds.Right);
        double bottom = 0d;
        float minHeight = 0f;

        bool inParagraph = GeometryHelper.Container() is Paragraph
            || (GeometryHelper.Container() is LayoutContainer
                && (GeometryHelper.Container() as LayoutContainer).OwnerObject() is Paragraph);
        if (inParagraph && (ctx.Item() is IParagraphBase || ctx.Item() is TextPiece))
        {
            // Paragraph-level items take their height from the line height instead of the page
            // box's bottom.
            lineHeight = ComputeLineHeight(GeometryHelper, ref spacingRule);
            minHeight = lineHeight;
            switch (spacingRule)
            {
                case LineSpacingRule.AtLeast:
                    // AtLeast keeps the tallest of the page bottom, the box bottom and top plus
                    // line height. Example: page Y 100, line height 14, page bottom 110, box
                    // bottom 112 gives 114.
                    bottom = Math.Max(pageBounds.Bottom, Math.Max(bounds.Bottom, pageBounds.Y + lineHeight));
                    break;
                case LineSpacingRule.Exactly:
                // Exactly and Multiple fix the bottom at top plus line height, whatever the
                // content's height. Any other rule leaves bottom at 0.
                case LineSpacingRule.Multiple:
                    bottom = pageBounds.Y + lineHeight;
                    break;
            }
        }
        else
        {
            bottom = Math.Max(pageBounds.Bottom + bottomSpacing, (double)bounds.Bottom);
            if (PageBox.IsSuppressed())
            {
                // A suppressed page box drops both the vertical spacing and the box's own bottom.
                bottom = pageBounds.Bottom;
            }
        }

        // Width and height are measured from the box's own top-left, so the right and bottom edges
        // are turned into extents here.
        SizeF size = new SizeF((float)(right - bounds.Left), (float)(bottom - bounds.Top));

        if (ctx.Item() is Paragraph
            || (ctx.Item() is LayoutContainer && (ctx.Item() as LayoutContainer).OwnerObject() is Paragraph))
        {
            Paragraph itemParagraph = ctx.Item() is Paragraph
                ? ctx.Item() as Paragraph
                : (ctx.Item() as LayoutContainer).OwnerObject() as Paragraph;
            ParagraphStyle style = itemParagraph.GetStyle();
            // A border on the paragraph, its style, or the style's base style widens the box to
            // the full client area width.
            if (!itemParagraph.Format.Borders.NoBorder
                || (style != null && style.ParagraphFormat != null && !style.ParagraphFormat.Borders.NoBorder)
                || (style != null && style.BaseStyle != null && style.BaseStyle.ParagraphFormat != null
                    && !style.BaseStyle.ParagraphFormat.Borders.NoBorder))
            {
                size.Width = PageGeometry.ClientArea().Width;
            }
            if (GeometryHelper.Container() is Section
                && itemParagraph.Format.IsFrame
                && itemParagraph.Format.WrapFrameAround)
            {
                // A wrap-around frame paragraph placed directly in a section returns before any
                // bounds are written, so none of the later steps run for it.
                return;
            }
        }

        if (ctx.Item() is DocPicture)
        {
            DocPicture picture = ctx.Item() as DocPicture;
            Paragraph pictureParagraph = picture.OwnerParagraph;
            if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                // For in-front or behind pictures, a zero-height box with an owner paragraph takes
                // its height from the paragraph mark under the spacing rule. Otherwise it keeps
                // the box's current height.
                if (pictureParagraph != null && GeometryHelper.Bounds().Height == 0f)
                {
                    ParagraphLayoutBox paragraphBox = ((LayoutItem)pictureParagraph).LayoutInfo() as ParagraphLayoutBox;
                    SizeF markSize = MeasureBreakMark(pictureParagraph);
                    size.Height = GetSpacedHeight(paragraphBox, markSize, size.Height);
                }
                else
                {
                    size.Height = GeometryHelper.Bounds().Height;
                }
            }
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // Every non-inline picture adds the page box bounds to the wrap lists. The two
                // lists are always appended together, so index i in one matches index i in the
                // other.
                WrapBounds.Add(PageBox.Bounds());
                WrapStyles.Add(picture.TextWrappingStyle);
            }
            if (pictureParagraph == null)
            {
                // When the picture has no direct owner paragraph, a looked-up one is used to
                // measure the mark below.
                pictureParagraph = FindOwnerParagraph(picture);
            }
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline
                && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && picture.TextWrappingStyle != TextWrappingStyle.Behind)
            {
                // For the remaining wrap styles, LastBottom is zeroed, so the expression gives
                // -bounds.Y for a negative Y and 0 otherwise. At 0, the paragraph mark height is
                // used instead.
                LastBottom = 0d;
                size.Height = (float)LastBottom - bounds.Y < 0f ? 0f : (float)LastBottom - bounds.Y;
                if (size.Height == 0f)
                {
                    size.Height = MeasureBreakMark(pictureParagraph).Height;
                }
            }
        }
        // LastBottom is set to the bottom computed earlier, replacing any zero set in the branches
        // above.
        LastBottom = bottom;

        if (ctx.Item() is Table)
        {
            Table table = ctx.Item() as Table;
            // Text-box tables follow the picture logic but read the text box format, and use the
            // mark height only when the container paragraph has empty text.
            if (table.IsTextBox)
            {
                if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
                {
                    Paragraph container = GeometryHelper.Container() as Paragraph;
                    if (container != null && GeometryHelper.Bounds().Height == 0f && container.Text == string.Empty)
                    {
                        SizeF markSize = MeasureBreakMark(container);
                        ParagraphLayoutBox containerBox = GeometryHelper.Container().LayoutInfo() as ParagraphLayoutBox;
                        size.Height = GetSpacedHeight(containerBox, markSize, size.Height);
                    }
                    else
                    {
                        size.Height = GeometryHelper.Bounds().Height;
                    }
                }
                if (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
                    && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                    && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
                {
                    LastBottom = 0d;
                    size.Height = (float)LastBottom - bounds.Y < 0f ? 0f : (float)LastBottom - bounds.Y;
                    if (size.Height == 0f)
                    {
                        Paragraph container = GeometryHelper.Container() as Paragraph;
                        if (container != null && GeometryHelper.Bounds().Height == 0f && container.Text == string.Empty)
                        {
                            size.Height = MeasureBreakMark(container).Height;
                        }
                        else
                        {
                            size.Height = GeometryHelper.Bounds().Height;
                        }
                    }
                    if (table.TextBoxFormat.IsAllowInCell)
                    {
                        RectangleF area = GetWrapArea();
                        if (!area.IsEmpty)
                        {
                            // The wrap area grows by the positioning distances on each side.
                            // Example: area (50,60,100,40) with left and right 5, top and bottom 3
                            // gives (45,57,110,46).
                            float left = area.Left - table.TableFormat.Positioning.DistanceFromLeft;
                            float top = area.Top - table.TableFormat.Positioning.DistanceFromTop;
                            float width = area.Width + table.TableFormat.Positioning.DistanceFromLeft + table.TableFormat.Positioning.DistanceFromRight;
                            float height = area.Height + table.TableFormat.Positioning.DistanceFromTop + table.TableFormat.Positioning.DistanceFromBottom;
                            WrapBounds.Add(new RectangleF(left, top, width, height));
                            WrapStyles.Add(TextWrappingStyle.Square);
                        }
                    }
                }
                // A text box is never shorter than the paragraph line height when one was
                // computed.
                size.Height = Math.Max(minHeight, size.Height);
            }
            else if ((ctx.Item() as PositionedElement).GetPositioning().UseAbsolutePosition)
            {
                // An absolutely positioned ordinary table registers the wrap area as a square
                // wrap, with no distance padding.
                RectangleF area = GetWrapArea();
                if (!area.IsEmpty)
                {
                    WrapBounds.Add(new RectangleF(area.Left, area.Top, area.Width, area.Height));
                    WrapStyles.Add(TextWrappingStyle.Square);
                }
            }
            // Nested tables get frame layout only outside fixed layout.
            if (IsNestedTable(table) && !Renderer().IsFixedLayout())
            {
                LayoutFrameTable(table);
            }
            // Every nested table returns here, before its bounds are written.
            if (IsNestedTable(table))
            {
                return;
            }
        }

        // A paragraph whose single line holds only a column break gets a zero size, so it takes no
        // vertical space.
        if (GeometryHelper.Container() is Paragraph
            && GeometryHelper.Children().Count == 1
            && GeometryHelper.Children()[0].Container() is Paragraph
            && GeometryHelper.Children()[0].Children().Count == 1
            && GeometryHelper.Children()[0].Children()[0].Container() is Break
            && (GeometryHelper.Children()[0].Children()[0].Container() as Break).BreakType == BreakType.ColumnBreak)
        {
            size = default(SizeF);
        }

        if (NeedsRowHeightAdjust())
        {
            // When row heights need adjusting, the wrap check is skipped and 0.5 is added to the
            // height.
            GeometryHelper.Bounds(new RectangleF(bounds.Location, new SizeF(size.Width, size.Height + 0.5f)));
        }
        else
        {
            RectangleF target = new RectangleF(bounds.Location, size);
            // The wrap tracker is asked about the target rectangle. When there is no wrap, or the
            // wrap has an inline, behind, in-front or top-and-bottom style, the full size is kept.
            WrapInfo wrap = Renderer().WrapTracker().FindWrap(target, GeometryHelper.Container());
            RectangleF wrapBounds = wrap.GetBounds();
            if (wrapBounds.IsEmpty
                || wrap.GetSource().GetWrappingStyle() == TextWrappingStyle.Inline
                || wrap.GetSource().GetWrappingStyle() == TextWrappingStyle.Behind
                || wrap.GetSource().GetWrappingStyle() == TextWrappingStyle.InFrontOfText
                || wrap.GetSource().GetWrappingStyle() == TextWrappingStyle.TopAndBottom)
            {
                GeometryHelper.Bounds(new RectangleF(bounds.Location, size));
            }
            else
            {
                float width = target.Width;
                if (GeometryHelper.Container() is DocPicture)
                {
                    // For a side wrap around a picture container, the width stops at the wrap's
                    // left edge. Example: box X 72, wrap X 200 gives width 128.
                    width = wrap.GetBounds().X - bounds.X;
                }
                GeometryHelper.Bounds(new RectangleF(bounds.Location, new SizeF(width, size.Height)));
            }
        }

        if (!(GeometryHelper.Container() is Paragraph)
            && ctx.Item() is Paragraph
            && (ctx.Item().LayoutInfo() as ParagraphLayoutBox).GetIsFrame()
            && ctx.Item().LayoutInfo().IsFrameAnchor()
            && Renderer().IsFixedLayout())
        {
            // A frame-anchor paragraph laid out outside a paragraph container in fixed layout gets
            // zero height and keeps its original width.
            GeometryHelper.Bounds(new RectangleF(bounds.Location, new SizeF(bounds.Width, 0f)));
        }
        // frameState is still None unless the frame detection at the top chose a frame layout.
        LayoutFrameContent(frameState, GeometryHelper);

        // An empty end-of-section paragraph followed by a no-break section shrinks to its mark
        // height if it is the first sibling, and to zero otherwise.
        if (!(LayoutServices as LayoutContext).IsNestedLayout() && GeometryHelper.Container() is Paragraph)
        {
            Paragraph lastParagraph = GeometryHelper.Container() as Paragraph;
            ParagraphLayoutBox lastBox = GeometryHelper.Container().LayoutInfo() as ParagraphLayoutBox;
            if (lastParagraph.IsEndOfSection
                && string.IsNullOrEmpty(lastBox.GetText())
                && lastParagraph.IsEmptyParagraph)
            {
                Section section = lastParagraph.OwnerSection();
                Section nextSection = section != null ? section.NextSibling as Section : null;
                if (nextSection != null && nextSection.BreakCode == SectionBreakType.NoBreak)
                {
                    float markHeight = 0f;
                    if (lastParagraph.PreviousSibling == null)
                    {
                        if (Renderer().UseAlternateFont())
                        {
                            markHeight = Renderer().MeasureString("", Renderer().GetAlternateFont(lastParagraph.BreakCharacterFormat), (StringFormat)null).Height;
                        }
                        else
                        {
                            markHeight = Renderer().MeasureString("", lastParagraph.BreakCharacterFormat.Font, (StringFormat)null).Height;
                        }
                    }
                    GeometryHelper.Bounds(new RectangleF(GeometryHelper.Bounds().Location, new SizeF(GeometryHelper.Bounds().Width, markHeight)));
                }
            }
        }

        Paragraph frameParagraph = GeometryHelper.Container() as Paragraph;
        // A frame paragraph outside a cell, with vertical position 2 and a negative FrameYEx, is
        // queued for one relayout.
        if (frameParagraph != null
            && !frameParagraph.IsInCell
            && GeometryHelper.Children().Count == 1
            && GeometryHelper.Children()[0].Container() is Paragraph
            && !frameParagraph.HasRelayout
            && (GeometryHelper.Container().LayoutInfo() as ParagraphLayoutBox).GetIsFrame()
            && frameParagraph.Format.FrameVerticalPos == 2
            && frameParagraph.Format.FrameYEx < 0)
        {
            var next = frameParagraph.NextSibling;
            // Relayout happens when there is no next sibling, or the next sibling is a paragraph
            // or table that is not a frame. Other sibling types do not trigger it.
            bool relayout = next == null
                || (next is Paragraph && !(next as Paragraph).Format.IsFrame)
                || (next is Table && !(next as Table).IsFrame);
            if (relayout)
            {
                Document document = frameParagraph.Document;
                // The Contains check keeps the paragraph from being added twice, and HasRelayout
                // keeps this block from running again for it.
                if (document != null && !document.DocObject.Contains(frameParagraph))
                {
                    document.DocObject.Add(frameParagraph);
                }
                frameParagraph.HasRelayout = true;
                GeometryHelper.IsEmpty(true);
            }
        }

        // A parent paragraph with content that is both floating and anchored collapses to zero
        // size at its position, unless the renderer's current item is hidden.
        LayoutBox3 parentBox = ctx.ParentBox();
        if (parentBox.Container() is Paragraph
            && ((parentBox.Container() as Paragraph).LayoutData as LayoutBox).HasContent()
            && (parentBox.Container().LayoutInfo() as LayoutBox).IsFloating()
            && (parentBox.Container().LayoutInfo() as LayoutBox).IsAnchored()
            && !Renderer().CurrentItem().IsHidden)
        {
            parentBox.Bounds(new RectangleF(new PointF(parentBox.Bounds().X, parentBox.Bounds().Y), new SizeF(0f, 0f)));
        }
	}

    /// <summary>
    /// Measures an empty string in the paragraph mark's font, using the renderer's alternate font
    /// when it has one. The height is the height of a bare mark line.
    /// </summary>
    private SizeF MeasureBreakMark(Paragraph paragraph)
    {
        if (Renderer().UseAlternateFont())
        {
            return Renderer().MeasureString("", Renderer().GetAlternateFont(paragraph.BreakCharacterFormat), (StringFormat)null);
        }
        return Renderer().MeasureString("", Renderer().GetFont(paragraph.BreakCharacterFormat), (StringFormat)null);
    }

    /// <summary>
    /// Turns a mark height into a line height under the box's spacing rule. Example: Multiple with
    /// LineSpacing 18 and mark 12 gives 12 × 18/12 = 18. Multiple with LineSpacing 0 gives the mark
    /// height, Exactly gives the absolute spacing, and AtLeast gives the larger of the two.
    /// </summary>
    private static float GetSpacedHeight(ParagraphLayoutBox box, SizeF markSize, float current)
    {
        switch (box.SpacingRule())
        {
            case LineSpacingRule.AtLeast:
                return markSize.Height > box.LineSpacing() ? markSize.Height : box.LineSpacing();
            case LineSpacingRule.Exactly:
                return Math.Abs(box.LineSpacing());
            case LineSpacingRule.Multiple:
                return box.LineSpacing() == 0f ? markSize.Height : markSize.Height * (box.LineSpacing() / 12f);
            default:
                return current;
        }
    }

    /// <summary>
    /// Takes the top-left from the page box's first child and the size from the page box. With no
    /// children, it returns the page box bounds unchanged.
    /// </summary>
    private RectangleF GetWrapArea()
    {
        if (PageBox.Children().Count > 0)
        {
            return new RectangleF(
                PageBox.Children()[0].Bounds().X,
                PageBox.Children()[0].Bounds().Y,
                PageBox.Bounds().Width,
                PageBox.Bounds().Height);
        }
        return PageBox.Bounds();
    }
}
