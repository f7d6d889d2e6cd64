/*
 * Lays out and paints one paragraph from its layout block. LayoutParagraph records the paragraph
 * and its column-limited bounds, then shrinks each field item in placed rows to its measured text
 * and shifts the row's other items to suit the paragraph's alignment. It then draws shading and
 * texture, sets visibility and page-break flags on lines, trims justified items, draws bar tabs,
 * adjusts tabs, and finally draws the text and borders. ComputeColumnBounds supplies
 * CurrentBounds, and DrawTabLines is called only from the tab step. DrawBackground is a separate
 * entry that fills a paragraph's background across its section's client width or its frame width.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    internal void LayoutParagraph(Paragraph paragraph, LayoutBlock block)
    {
        // Blocks with no height return before any state is set, so CurrentParagraph and
        // CurrentBounds keep the values from the previous call.
        if (block.Bounds().Height <= 0)
            return;
        CurrentParagraph = paragraph;
        CurrentBounds = ComputeColumnBounds(paragraph, block);
        // A section end mark with no text returns after CurrentBounds is set but before anything
        // is drawn.
        if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text))
        {
            return;
        }

        if (block.IsPlaced)
        {
            for (int rowIndex = 0, rowCount = block.Children().Count; rowIndex < rowCount; rowIndex++)
            {
                LayoutBlock row = block.Children().ItemAt(rowIndex);
                if (!row.IsPlaced)
                    continue;

                // Alignment is read once per row from the owner's format; the as-cast yields null
                // for a format that is not ParagraphFormatCore, and the call on it would then
                // throw.
                HorizontalAlignment alignment = (block.Owner().GetParagraphFormatBase() as ParagraphFormatCore).GetHorizontalAlignment();
                for (int index = 0, count = row.Children().Count; index < count; index++)
                {
                    LayoutBlock item = row.Children().ItemAt(index);
                    if (!item.IsPlaced || !(item.Owner() is Field))
                        continue;

                    Field field = item.Owner() as Field;
                    SizeF itemSize = item.Bounds().Size;
                    SizeF textSize = MeasureRunSize((TextRange)field, item.Label);
                    // Shrink is how much wider the laid-out item is than its measured text: an
                    // item 50 wide with text 38 wide gives shrink 12, and the item becomes 38
                    // wide; a negative shrink widens it.
                    float shrink = itemSize.Width - textSize.Width;
                    item.Bounds(new RectangleF(item.Bounds().Location, new SizeF(item.Bounds().Width - shrink, item.Bounds().Height)));

                    switch (alignment)
                    {
                        // Left alignment closes the gap by moving every item after the field left
                        // by shrink.
                        case HorizontalAlignment.Left:
                            for (int next = index + 1; next < count; next++)
                            {
                                LayoutBlock following = row.Children().ItemAt(next);
                                following.Bounds(new RectangleF(new PointF(following.Bounds().X - shrink, following.Bounds().Y), following.Bounds().Size));
                            }
                            break;
                        // Center moves the followers left by shrink, then moves every item in the
                        // row right by shrink/2; with shrink 12, followers end 6 to the left and
                        // earlier items 6 to the right, so the row stays centred.
                        case HorizontalAlignment.Center:
                            for (int next = index + 1; next < count; next++)
                            {
                                LayoutBlock following = row.Children().ItemAt(next);
                                following.Bounds(new RectangleF(new PointF(following.Bounds().X - shrink, following.Bounds().Y), following.Bounds().Size));
                            }
                            for (int all = 0; all < count; all++)
                            {
                                LayoutBlock member = row.Children().ItemAt(all);
                                member.Bounds(new RectangleF(new PointF(member.Bounds().X + shrink / 2f, member.Bounds().Y), member.Bounds().Size));
                            }
                            break;
                        // Right alignment moves the field and every item before it right by
                        // shrink, which keeps the row's right edge fixed.
                        case HorizontalAlignment.Right:
                            for (int previous = index; previous >= 0; previous--)
                            {
                                LayoutBlock preceding = row.Children().ItemAt(previous);
                                preceding.Bounds(new RectangleF(new PointF(preceding.Bounds().X + shrink, preceding.Bounds().Y), preceding.Bounds().Size));
                            }
                            break;
                    }
                }
            }
        }

        Color backColor = paragraph.Format.BackColor;
        // ARGB comparison treats any white as white; shading is drawn for a direct non-white
        // colour, or when no direct colour is set but the style gives one.
        if ((!backColor.IsEmpty && backColor.ToArgb() != Color.White.ToArgb())
            || (backColor.IsEmpty && paragraph.ParaStyle != null && !paragraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty))
        {
            RectangleF shadingBounds = GetParagraphBounds(paragraph, block);
            DrawParagraphShading(paragraph, shadingBounds);
        }

        // The texture is drawn after the shading over the same bounds, so it lies on top of it.
        if (paragraph.Format.TextureStyle != TextureStyle.TextureNone)
        {
            RectangleF textureBounds = GetParagraphBounds(paragraph, block);
            DrawTextureWithPercent(paragraph.Format.TextureStyle, paragraph.Format.ForeColor, paragraph.Format.BackColor, textureBounds);
        }

        // Runs only when both the block and its first child are owned by a Paragraph; the last
        // line is flagged only when the block's label differs from BookmarkStart.b("", 2).
        if (block.Owner() is Paragraph && block.Children().Count > 0 && block.Children().ItemAt(0).Owner() is Paragraph)
        {
            LayoutBlock firstLine = block.Children().ItemAt(0);
            firstLine.IsVisible = true;
            for (int i = 0; i < firstLine.Children().Count; i++)
            {
                firstLine.Children().ItemAt(i).IsVisible = true;
            }

            if (block.Label != BookmarkStart.b("", 2))
            {
                LayoutBlock lastLine = block.Children().ItemAt(block.Children().Count - 1);
                lastLine.IsPageBreak = true;
                for (int i = 0; i < lastLine.Children().Count; i++)
                {
                    lastLine.Children().ItemAt(i).IsPageBreak = true;
                }
            }
        }

        if (block.Label != BookmarkStart.b("", 2) && block.Children().Count > 0)
        {
            // A line counts as ending with a break when it is the last line, when the next line is
            // owned by a Break, or when the next line is an InlineContainer whose first item is a
            // Break.
            for (int lineIndex = 0, lastIndex = block.Children().Count - 1; lineIndex < block.Children().Count; lineIndex++)
            {
                LayoutBlock line = block.Children().ItemAt(lineIndex);
                bool endsWithBreak = false;
                if (lineIndex >= lastIndex)
                {
                    endsWithBreak = true;
                }
                else
                {
                    LayoutBlock nextLine = block.Children().ItemAt(lineIndex + 1);
                    if (nextLine.Owner() is Break)
                    {
                        endsWithBreak = true;
                    }
                    else if (nextLine.Owner() is InlineContainer)
                    {
                        InlineContainer container = nextLine.Owner() as InlineContainer;
                        if (container.ItemAt(0) is Break)
                            endsWithBreak = true;
                    }
                }

                if (!endsWithBreak)
                    continue;

                for (int i = 0; i < line.Children().Count; i++)
                {
                    line.Children().ItemAt(i).IsPageBreak = true;
                }

                // Only lines whose first item is justify-aligned are trimmed.
                if (line.Children().Count <= 0 || line.Children().ItemAt(0).Alignment != Spire.Layouting.HorizontalAlignment.Justify)
                    continue;

                LayoutBlock first = line.Children().ItemAt(0);
                // The first item loses NestingLevel * AbsoluteOffset of width; level 2 with offset
                // 3 removes 6.
                first.Bounds(new RectangleF(first.Bounds().X, first.Bounds().Y, first.Bounds().Width - Convert.ToSingle(first.NestingLevel * first.AbsoluteOffset), first.Bounds().Height));

                for (int i = 1; i < line.Children().Count; i++)
                {
                    LayoutBlock previous = line.Children().ItemAt(i - 1);
                    LayoutBlock current = line.Children().ItemAt(i);
                    // In this branch the current item is trimmed and placed to start exactly at
                    // the previous item's right edge, which removes the spacing justification
                    // added; pictures, OLE objects with a picture and right or centred tab items
                    // keep their position.
                    if (previous.Owner().GetParagraphFormatBase().GetDocument() || previous.Owner().GetParagraphFormatBase().StartsWithColumnBreak())
                    {
                        if (current.Owner() is DocPicture)
                            continue;
                        if (current.Owner() is DocOleObject && (current.Owner() as DocOleObject).OlePicture != null)
                            continue;

                        // The trim applies only when LineSpacing is nonzero; otherwise the width
                        // stays as it is.
                        float width = current.Bounds().Width - (current.LineSpacing != 0f ? Convert.ToSingle(current.NestingLevel * current.AbsoluteOffset) : 0f);
                        if (current.TabAlignment == WelriTec.Documents.TabJustification.Right || current.TabAlignment == WelriTec.Documents.TabJustification.Centered)
                            continue;

                        current.Bounds(new RectangleF(previous.Bounds().X + previous.Bounds().Width, current.Bounds().Y, width, current.Bounds().Height));
                    }
                    else
                    {
                        // Otherwise only items with a positive AbsoluteOffset are trimmed, in
                        // place, with X unchanged.
                        if (!(current.AbsoluteOffset > 0f))
                            continue;

                        float width = current.Bounds().Width - (current.LineSpacing != 0f ? Convert.ToSingle(current.NestingLevel * current.AbsoluteOffset) : 0f);
                        if (current.TabAlignment == WelriTec.Documents.TabJustification.Right || current.TabAlignment == WelriTec.Documents.TabJustification.Centered)
                            continue;

                        current.Bounds(new RectangleF(current.Bounds().X, current.Bounds().Y, width, current.Bounds().Height));
                    }
                }
            }

            // Bar tab lines are drawn only when the label differs and the block has lines.
            DrawTabLines(paragraph, block);
        }

        for (int i = 0; i < block.Children().Count; i++)
        {
            // Tab adjustment runs on each line after the trims above, so it works from the trimmed
            // bounds.
            AdjustTabPositions(block.Children().ItemAt(i));
        }

        // The text is skipped when HasVisibleCellBreak is true, but the borders are drawn either
        // way.
        if (!HasVisibleCellBreak(block))
        {
            DrawParagraph(paragraph, block, true);
        }

        DrawParagraphBorders(paragraph, paragraph.Format, block);
    }

    private RectangleF ComputeColumnBounds(Paragraph paragraph, LayoutBlock block)
    {
        RectangleF bounds = block.Bounds();
        Section section = paragraph.GetOwnerSection();
        if (section == null)
            return bounds;

        // With several columns the width grows to the column width minus the right indent, but
        // only when FloatComparer reports the block narrower within 0.005; an Ordinal outside the
        // column range keeps the bounds.
        if (section.Columns.Count > 1)
        {
            int columnIndex = block.Ordinal;
            if (columnIndex > -1 && columnIndex < section.Columns.Count)
            {
                float columnWidth = section.Columns[columnIndex].Width;
                if (FloatComparer.Compare(bounds.Width, columnWidth, 0.005f) < 0)
                {
                    bounds = new RectangleF(bounds.Location, new SizeF(columnWidth - paragraph.Format.RightIndent, bounds.Height));
                }
            }
        }
        else
        {
            // With one column the width runs from the block's left to the page width minus the
            // right margin and right indent: page 612, margin 72, indent 0 and left 90 give width
            // 450.
            SizeF pageSize = section.PageSetup.PageSize;
            float rightMargin = pageSize.Width - section.PageSetup.Margins.Right - paragraph.Format.RightIndent;
            bounds = new RectangleF(bounds.Location, new SizeF(rightMargin - bounds.Left, bounds.Height));
        }

        return bounds;
    }

    private void DrawTabLines(Paragraph paragraph, LayoutBlock block)
    {
        for (int i = 0; i < paragraph.Format.Tabs.Count; i++)
        {
            if (paragraph.Format.Tabs[i].Justification != TabJustification.Bar)
            {
                continue;
            }

            // Each bar tab line sits at the tab position from the block's left and reaches past
            // the bottom by AfterSpacing, covering the space below the paragraph.
            PointF start = new PointF(paragraph.Format.Tabs[i].Position + block.Bounds().X, block.Bounds().Y);
            PointF end = new PointF(paragraph.Format.Tabs[i].Position + block.Bounds().X, block.Bounds().Bottom + paragraph.Format.AfterSpacing);
            Graphics.DrawLine(Pens.Black, start, end);
        }
    }

    internal void DrawBackground(Paragraph paragraph, LayoutBlock block)
    {
        DocumentObject container = FindSectionOrCell(paragraph.Owner);
        RectangleF bounds = block.Bounds();
        // When the border extent differs from the top, the top moves there and the height changes
        // by the difference, so the bottom stays put: Y 100 with extent 94 gives Y 94 and 6 more
        // height.
        float top = ComputeBorderExtent(block);
        if (top != bounds.Top)
        {
            float offset = bounds.Y - top;
            bounds.Y = top;
            bounds.Height = bounds.Height + offset;
        }

        // With borders, the rectangle grows upward by the top border width and in height by both
        // border widths.
        if (!paragraph.Format.Borders.NoBorder)
        {
            bounds.Y = bounds.Y - paragraph.Format.Borders.Top.LineWidth;
            bounds.Height = bounds.Height + (paragraph.Format.Borders.Top.LineWidth + paragraph.Format.Borders.Bottom.LineWidth);
        }

        // Only paragraphs whose nearest section-or-cell container is a Section get filled.
        if (!(container is Section))
            return;

        Color color;
        // The direct back colour is used only when HasValue(21) reports it; otherwise the style's
        // colour, otherwise Color.Empty.
        if (paragraph.Format.HasValue(21))
            color = paragraph.Format.BackColor;
        else if (paragraph.ParaStyle != null)
            color = paragraph.ParaStyle.ParagraphFormat.BackColor;
        else
            color = Color.Empty;

        if (paragraph.Format.IsFrame)
        {
            float frameWidth = paragraph.Format.FrameWidthEx;
            // A frame is widened to at least FrameWidthEx and filled without the section-width
            // step below.
            bounds.Width = bounds.Width < frameWidth ? frameWidth : bounds.Width;
            FillSolidRectangle(color, bounds);
            return;
        }

        Section section = container as Section;
        // Other paragraphs are filled from the left margin plus left indent, across the client
        // width minus both indents.
        bounds = new RectangleF(section.PageSetup.Margins.Left + paragraph.Format.LeftIndent, bounds.Y, section.PageSetup.ClientWidth - paragraph.Format.LeftIndent - paragraph.Format.RightIndent, bounds.Height);
        FillSolidRectangle(color, bounds);
    }
}
