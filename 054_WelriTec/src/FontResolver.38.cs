/*
 * Paints one laid-out paragraph and its page-level decorations. RenderParagraph runs in a fixed
 * order: it stores the paragraph and its widened bounds, tightens field runs and shifts their
 * neighbours to match the line alignment, paints the background and texture, sets flags on the
 * first, last and break-ending lines and trims their runs, draws bar tabs, lays out wrapped
 * children, then calls the three-argument overload and draws borders last so they sit above the
 * fill. ComputeParagraphBounds, DrawTabBars and FillParagraphBackground serve that pass.
 * PaintBackground is a separate entry point that computes the fill rectangle from page margins or
 * frame width.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, IDisposable
{
    internal void RenderParagraph(Paragraph paragraph, LayoutItem item)
    {
        // An item with zero or negative height is skipped entirely, before any shared state is
        // changed.
        RectangleF itemBounds = item.itg();
        if (itemBounds.Height <= 0f)
        {
            return;
        }

        // CurrentParagraph and CurrentBounds are set before the section-end check, so an empty
        // section-end paragraph still becomes the current one.
        CurrentParagraph = paragraph;
        CurrentBounds = ComputeParagraphBounds(paragraph, item);

        if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text))
        {
            return;
        }

        // Field runs are shrunk to their measured text width, and the other runs on the line are
        // moved so the line keeps its alignment.
        if (item.irq())
        {
            int lineCount = item.itl().Count;
            for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
            {
                LayoutItem line = item.itl().iue(lineIndex);
                if (!line.irq())
                {
                    continue;
                }

                // The alignment is read from the item's formatter once for each line and applies
                // to every field run on that line.
                HorizontalAlignment alignment = (item.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).ozy();
                int runCount = line.itl().Count;
                for (int runIndex = 0; runIndex < runCount; runIndex++)
                {
                    LayoutItem run = line.itl().iue(runIndex);
                    if (!run.irq() || !(run.itk() is Field))
                    {
                        continue;
                    }

                    Field field = run.itk() as Field;
                    SizeF runSize = run.itg().Size;
                    SizeF textSize = MeasureTextSize(field, run.ite());
                    // Example: a run 50 wide whose text measures 38 gives an offset of 12, and the
                    // run is narrowed to 38.
                    float offset = runSize.Width - textSize.Width;
                    RectangleF runBounds = run.itg();
                    run.irv(new RectangleF(runBounds.Location, new SizeF(runBounds.Width - offset, runBounds.Height)));

                    switch (alignment)
                    {
                        // With left alignment, every run after the field moves left by the offset,
                        // so the gap closes from the right.
                        case HorizontalAlignment.Left:
                            for (int i = runIndex + 1; i < runCount; i++)
                            {
                                LayoutItem next = line.itl().iue(i);
                                RectangleF nextBounds = next.itg();
                                next.irv(new RectangleF(new PointF(nextBounds.X - offset, nextBounds.Y), nextBounds.Size));
                            }
                            break;
                        // With right alignment, the field and every run before it move right by
                        // the offset, so the line still ends at the same edge.
                        case HorizontalAlignment.Right:
                            for (int i = runIndex; i >= 0; i--)
                            {
                                LayoutItem previous = line.itl().iue(i);
                                RectangleF previousBounds = previous.itg();
                                previous.irv(new RectangleF(new PointF(previousBounds.X + offset, previousBounds.Y), previousBounds.Size));
                            }
                            break;
                        // With center alignment, the later runs first close the gap, then the
                        // whole line moves right by half the offset. With offset 12, later runs
                        // end 6 left of where they were and earlier runs 6 right.
                        case HorizontalAlignment.Center:
                            for (int i = runIndex + 1; i < runCount; i++)
                            {
                                LayoutItem next = line.itl().iue(i);
                                RectangleF nextBounds = next.itg();
                                next.irv(new RectangleF(new PointF(nextBounds.X - offset, nextBounds.Y), nextBounds.Size));
                            }
                            for (int i = 0; i < runCount; i++)
                            {
                                LayoutItem any = line.itl().iue(i);
                                RectangleF anyBounds = any.itg();
                                any.irv(new RectangleF(new PointF(anyBounds.X + offset / 2f, anyBounds.Y), anyBounds.Size));
                            }
                            break;
                    }
                }
            }
        }

        Color backColor = paragraph.Format.BackColor;
        // An explicit colour counts only if it is set and its ARGB value is not -1. When the
        // paragraph colour is empty, the style's colour decides instead.
        bool fillBackground = !backColor.IsEmpty && backColor.ToArgb() != -1;
        if (!fillBackground && backColor.IsEmpty && paragraph.ParaStyle != null)
        {
            fillBackground = !paragraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty;
        }
        if (fillBackground)
        {
            RectangleF backgroundBounds = GetParagraphBounds(paragraph, item);
            FillParagraphBackground(paragraph, backgroundBounds);
        }

        if (paragraph.Format.TextureStyle != TextureStyle.TextureNone)
        {
            RectangleF textureBounds = GetParagraphBounds(paragraph, item);
            PaintTextureStyle(paragraph.Format.TextureStyle, paragraph.Format.ForeColor, paragraph.Format.BackColor, textureBounds);
        }

        // Only runs when the item and its first child both hold a Paragraph. The first line and
        // its runs get ish(true), and the last line and its runs get irz(true) unless ite() equals
        // the BookmarkStart.b value.
        if (item.itk() is Paragraph && item.itl().Count > 0 && item.itl().iue(0).itk() is Paragraph)
        {
            LayoutItem firstLine = item.itl().iue(0);
            firstLine.ish(true);
            for (int i = 0; i < firstLine.itl().Count; i++)
            {
                firstLine.itl().iue(i).ish(true);
            }

            if (item.ite() != WelriTec.BookmarkStart.b("", 10))
            {
                LayoutItem lastLine = item.itl().iue(item.itl().Count - 1);
                lastLine.irz(true);
                for (int i = 0; i < lastLine.itl().Count; i++)
                {
                    lastLine.itl().iue(i).irz(true);
                }
            }
        }

        if (item.ite() != WelriTec.BookmarkStart.b("", 10) && item.itl().Count > 0)
        {
            int lastIndex = item.itl().Count - 1;
            for (int lineIndex = 0; lineIndex < item.itl().Count; lineIndex++)
            {
                LayoutItem line = item.itl().iue(lineIndex);
                bool endsWithBreak = false;
                // The last line always counts as ending with a break. Any other line counts only
                // when the next line is a Break, or a LayoutNode whose first child is a Break.
                if (lineIndex >= lastIndex)
                {
                    endsWithBreak = true;
                }
                else
                {
                    LayoutItem nextLine = item.itl().iue(lineIndex + 1);
                    if (nextLine.itk() is WelriTec.Break)
                    {
                        endsWithBreak = true;
                    }
                    else if (nextLine.itk() is LayoutNode)
                    {
                        LayoutNode node = nextLine.itk() as LayoutNode;
                        if (node.__n5feceb66ffc86f38d952786c(0) is WelriTec.Break)
                        {
                            endsWithBreak = true;
                        }
                    }
                }

                if (!endsWithBreak)
                {
                    continue;
                }

                for (int i = 0; i < line.itl().Count; i++)
                {
                    line.itl().iue(i).irz(true);
                }

                // Width trimming applies only when the line's first run has the Text context kind.
                // Other lines keep their irz flags but are not resized.
                if (line.itl().Count <= 0 || line.itl().iue(0).itc() != ContextKind.Text)
                {
                    continue;
                }

                LayoutItem firstRun = line.itl().iue(0);
                RectangleF firstBounds = firstRun.itg();
                // The first run always loses isy() * itd() from its width. Example: isy 2 and itd
                // 3 remove 6.
                firstRun.irv(new RectangleF(firstBounds.X, firstBounds.Y, firstBounds.Width - Convert.ToSingle(firstRun.isy() * firstRun.itd()), firstBounds.Height));

                for (int runIndex = 1; runIndex < line.itl().Count; runIndex++)
                {
                    LayoutItem previous = line.itl().iue(runIndex - 1);
                    // When either flag on the previous run's format is true, the current run is
                    // placed flush against the previous run's right edge. Otherwise it keeps its X
                    // and is only narrowed.
                    if (previous.itk().__n6b86b273ff34fce19d6b804e().__ne7f6c011776e8db7cd330b54()
                        || previous.itk().__n6b86b273ff34fce19d6b804e().__n7902699be42c8a8e46fbbb45())
                    {
                        LayoutItem current = line.itl().iue(runIndex);
                        RectangleF currentBounds = current.itg();
                        // The isy() * itd() reduction applies only when itb() is non-zero.
                        // Otherwise the width is kept.
                        float width = currentBounds.Width - (current.itb() != 0f ? Convert.ToSingle(current.isy() * current.itd()) : 0f);
                        // Pictures, OLE objects with a picture, and right- or center-aligned runs
                        // keep their bounds unchanged.
                        if (current.itk() is DocPicture)
                        {
                            continue;
                        }
                        if (current.itk() is DocOleObject && (current.itk() as DocOleObject).OlePicture != null)
                        {
                            continue;
                        }
                        if (current.isx() == AlignmentMode.Right || current.isx() == AlignmentMode.Center)
                        {
                            continue;
                        }
                        RectangleF previousBounds = previous.itg();
                        currentBounds = current.itg();
                        current.irv(new RectangleF(previousBounds.X + previousBounds.Width, currentBounds.Y, width, currentBounds.Height));
                    }
                    else
                    {
                        LayoutItem current = line.itl().iue(runIndex);
                        // In this branch, runs whose itd() is zero or negative are left as they
                        // are.
                        if (!(current.itd() > 0f))
                        {
                            continue;
                        }
                        RectangleF currentBounds = current.itg();
                        float width = currentBounds.Width - (current.itb() != 0f ? Convert.ToSingle(current.isy() * current.itd()) : 0f);
                        if (current.isx() == AlignmentMode.Right || current.isx() == AlignmentMode.Center)
                        {
                            continue;
                        }
                        current.irv(new RectangleF(currentBounds.X, currentBounds.Y, width, currentBounds.Height));
                    }
                }
            }

            // Bar tabs are drawn only when this trimming block runs, that is when ite() differs
            // and the item has children.
            DrawTabBars(paragraph, item);
        }

        for (int i = 0; i < item.itl().Count; i++)
        {
            LayoutItem child = item.itl().iue(i);
            LayoutWrappedObjects(child);
        }

        if (!HasBreakInCell(item))
        {
            // The three-argument overload runs only when HasBreakInCell reports no break for the
            // item.
            RenderParagraph(paragraph, item, true);
        }

        DrawBorders(paragraph, paragraph.Format, item);
    }

    /// <summary>
    /// Widens the bounds so the right edge meets the column or page margin, less the right indent.
    /// Without an owning section, the item bounds are returned unchanged.
    /// </summary>
    private RectangleF ComputeParagraphBounds(Paragraph paragraph, LayoutItem item)
    {
        RectangleF bounds = item.itg();
        WelriTec.Section section = paragraph.adne();
        if (section == null)
        {
            return bounds;
        }

        if (section.Columns.Count > 1)
        {
            // An out-of-range column index, or bounds that taldaren reports are not narrower than
            // the column, keep the original bounds.
            int columnIndex = item.iru();
            if (columnIndex <= -1 || columnIndex >= section.Columns.Count)
            {
                return bounds;
            }

            float columnWidth = section.Columns[columnIndex].Width;
            if (FloatComparer.taldaren(bounds.Width, columnWidth, 0.005f) >= 0)
            {
                return bounds;
            }

            // Example: a column 200 wide and a right indent of 10 give a width of 190, starting at
            // the existing location.
            bounds = new RectangleF(bounds.Location, new SizeF(columnWidth - paragraph.Format.RightIndent, bounds.Height));
            return bounds;
        }

        SizeF pageSize = section.PageSetup.PageSize;
        float right = pageSize.Width - section.PageSetup.Margins.Right - paragraph.Format.RightIndent;
        // Example: page width 612, right margin 72, no indent and left 100 give 612 - 72 - 100 =
        // 440.
        bounds = new RectangleF(bounds.Location, new SizeF(right - bounds.Left, bounds.Height));
        return bounds;
    }

    /// <summary>
    /// Draws a vertical black line for each bar-justified tab through the object returned by elw().
    /// Tabs with any other justification are ignored.
    /// </summary>
    private void DrawTabBars(Paragraph paragraph, LayoutItem item)
    {
        for (int i = 0; i < paragraph.Format.Tabs.Count; i++)
        {
            if (paragraph.Format.Tabs[i].Justification != TabJustification.Bar)
            {
                continue;
            }

            PointF start = new PointF(paragraph.Format.Tabs[i].Position + item.itg().X, item.itg().Y);
            // The line runs from the item's top to its bottom plus the paragraph's after-spacing.
            // Its X is the tab position plus the item's X, so a tab at 72 in an item at 90 draws
            // at 162.
            PointF end = new PointF(paragraph.Format.Tabs[i].Position + item.itg().X, item.itg().Bottom + paragraph.Format.AfterSpacing);
            elw().DrawLine(Pens.Black, start, end);
        }
    }

    internal void PaintBackground(Paragraph paragraph, LayoutItem item)
    {
        WelriTec.DocumentObject container = FindLayoutContainer(paragraph.Owner);
        RectangleF bounds = item.itg();
        float borderOffset = ComputeBorderOffset(item);

        // Moves the top to the border offset and grows the height by the same amount. Example: Y
        // 100 and offset 94 give Y 94 and 6 more height.
        if (borderOffset != bounds.Top)
        {
            float delta = bounds.Y - borderOffset;
            bounds.Y = borderOffset;
            bounds.Height += delta;
        }

        // With any border, the rectangle grows upward by the top border width and in height by
        // both border widths, so the fill covers the borders.
        if (!paragraph.Format.Borders.NoBorder)
        {
            bounds.Y -= paragraph.Format.Borders.Top.LineWidth;
            bounds.Height += paragraph.Format.Borders.Top.LineWidth + paragraph.Format.Borders.Bottom.LineWidth;
        }

        // Only paragraphs whose layout container is a Section are painted. The bounds adjustments
        // above are then discarded.
        if (!(container is WelriTec.Section))
        {
            return;
        }

        Color backColor;
        // The colour comes from the paragraph format when HasValue(21) is true, otherwise from the
        // style, otherwise Color.Empty. An empty colour is still passed on to eli here.
        if (paragraph.Format.HasValue(21))
        {
            backColor = paragraph.Format.BackColor;
        }
        else if (paragraph.ParaStyle != null)
        {
            backColor = paragraph.ParaStyle.ParagraphFormat.BackColor;
        }
        else
        {
            backColor = Color.Empty;
        }

        // A non-frame paragraph fills from the left margin plus left indent, across the client
        // width less both indents, ignoring the item's own X and width.
        if (!paragraph.Format.IsFrame)
        {
            WelriTec.Section section = container as WelriTec.Section;
            bounds = new RectangleF(section.PageSetup.Margins.Left + paragraph.Format.LeftIndent, bounds.Y, section.PageSetup.ClientWidth - paragraph.Format.LeftIndent - paragraph.Format.RightIndent, bounds.Height);
            eli(backColor, bounds);
            return;
        }

        float frameWidth = paragraph.Format.FrameWidthEx;
        // A frame paragraph is widened to at least FrameWidthEx and keeps the item's X.
        bounds.Width = bounds.Width < frameWidth ? frameWidth : bounds.Width;
        eli(backColor, bounds);
    }

    /// <summary>
    /// Uses the same Section check and colour order as PaintBackground but fills the given bounds
    /// as they are, and returns without painting when the colour is empty.
    /// </summary>
    internal void FillParagraphBackground(Paragraph paragraph, RectangleF bounds)
    {
        WelriTec.DocumentObject container = FindLayoutContainer(paragraph.Owner);
        if (!(container is WelriTec.Section))
        {
            return;
        }

        Color backColor;
        if (paragraph.Format.HasValue(21))
        {
            backColor = paragraph.Format.BackColor;
        }
        else if (paragraph.ParaStyle != null)
        {
            backColor = paragraph.ParaStyle.ParagraphFormat.BackColor;
        }
        else
        {
            backColor = Color.Empty;
        }

        if (backColor.IsEmpty)
        {
            return;
        }

        eli(backColor, bounds);
    }
}
