/*
 * Paints one paragraph from its laid-out block: it fills the background and texture, flags the
 * first and last lines, tightens justified last lines, draws bar tabs, arranges tab runs, and
 * draws a list number and the borders. RenderParagraph drives the work in that order and calls the
 * other methods here. It records CurrentParagraph and DefaultBounds as shared painter state before
 * any painting.
 */
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;
using System;

partial class DocumentPainter : DocumentLayouter, IDisposable
{
    internal void RenderParagraph(Paragraph paragraph, LayoutBlock block)
    {
        // Blocks with no height are skipped before the shared state is set, so CurrentParagraph
        // and DefaultBounds keep the previous paragraph's values.
        if (block.Bounds().Height <= 0)
            return;

        this.CurrentParagraph = paragraph;
        this.DefaultBounds = block.Bounds();

        // A section end mark still updates CurrentParagraph and DefaultBounds, but nothing of it
        // is painted.
        if (paragraph.SectionEndMark)
            return;

        //Fill Background Color
        if (!paragraph.Format.BackColor.IsEmpty)
        {
            Color bkclr = paragraph.Format.BackColor;
            // Colours are compared by ARGB value, so an explicit white of any kind is treated as
            // no background and is not filled.
            if (bkclr.ToArgb() != Color.White.ToArgb())
            {
                RectangleF r = MeasureParagraphArea(paragraph, block);
                FillParagraphBackground(paragraph, r);
            }
        }
        else if (paragraph.ParaStyle != null)
        {
            // The style colour is used only when the paragraph's own BackColor is empty.
            // FillParagraphBackground works out the colour again, so this value only decides
            // whether a fill happens.
            Color bkclr = paragraph.ParaStyle.ParagraphFormat.BackColor;
            if (!bkclr.IsEmpty)
            {
                RectangleF r = MeasureParagraphArea(paragraph, block);
                FillParagraphBackground(paragraph, r);
            }
        }

        //Fill Texture Background
        TextureStyle ttype = paragraph.Format.TextureStyle;
        // The texture uses the paragraph's own fore and back colours, never the style's.
        if (ttype != TextureStyle.TextureNone)
        {
            RectangleF r = MeasureParagraphArea(paragraph, block);
            PaintTexture(ttype, paragraph.Format.ForeColor, paragraph.Format.BackColor, r);
        }

        // When the block's lines belong to a paragraph, the first line and its items are flagged
        // as root. If the block has a label, the last line and its items are flagged as
        // placeholders.
        if (block.Owner() is Paragraph && block.Children().Count > 0 && block.Children()[0].Owner() is Paragraph)
        {
            LayoutBlock firstline = block.Children()[0];
            firstline.IsRoot(true);
            for (int i = 0; i < firstline.Children().Count; i++)
            {
                firstline.Children()[i].IsRoot(true);
            }

            if (block.Label() != "")
            {
                LayoutBlock last = block.Children()[block.Children().Count - 1];
                last.IsPlaceholder(true);
                for (int i = 0; i < last.Children().Count; i++)
                {
                    last.Children()[i].IsPlaceholder(true);
                }
            }
        }

        // A line counts as a last line if it is the final child, or if the next child is owned by
        // a Break, or by a ChildWindow whose first element is a Break. For example, with lines L0,
        // L1 (Break), L2, both L0 and L2 are last lines.
        if (block.Label() != "" && block.Children().Count > 0)
        {
            int lastIndex = block.Children().Count - 1;
            for (int j = 0; j < block.Children().Count; j++)
            {
                LayoutBlock line = block.Children()[j];
                bool lastLine = false;
                if (j >= lastIndex)
                {
                    //line is the last line
                    lastLine = true;
                }
                else
                {
                    LayoutBlock lnext = block.Children()[j + 1];
                    if (lnext.Owner() is Break)
                    {
                        lastLine = true;
                    }
                    else if (lnext.Owner() is ChildWindow)
                    {
                        ChildWindow rs = lnext.Owner() as ChildWindow;
                        if (rs[0] is Break)
                        {
                            lastLine = true;
                        }
                    }
                }

                if (lastLine)
                {
                    for (int i = 0; i < line.Children().Count; i++)
                    {
                        line.Children()[i].IsPlaceholder(true);
                    }

                    // On a justified last line, the first item's width shrinks by Level times
                    // Spacing; for example, Level 3 and Spacing 2 remove 6. Each later item is
                    // then moved to start at the previous item's right edge.
                    if (line.Children().Count > 0 && line.Children()[0].Alignment() == Spire.Layouting.HorizontalAlignment.Justify)
                    {
                        line.Children()[0].Bounds(new RectangleF(line.Children()[0].Bounds().X, line.Children()[0].Bounds().Y, line.Children()[0].Bounds().Width - Convert.ToSingle(line.Children()[0].Level() * line.Children()[0].Spacing()), line.Children()[0].Bounds().Height));
                        for (int i = 1; i < line.Children().Count; i++)
                        {
                            LayoutBlock prev = line.Children()[i - 1];
                            LayoutBlock pic = line.Children()[i];

                            // Pictures, and OLE objects that have a picture, keep their bounds
                            // unchanged.
                            if (!(pic.Owner() is DocPicture || (pic.Owner() is DocOleObject && (pic.Owner() as DocOleObject).OlePicture != null)))
                            {
                                RectangleF rideTs = pic.Bounds();
                                // An item whose Scale is zero keeps its full width.
                                float width = rideTs.Width - (pic.Scale() == 0f ? 0f : Convert.ToSingle(pic.Level() * pic.Spacing()));
                                // Right and centred tab runs keep their X position. All other
                                // items are moved up against the previous item.
                                if (pic.TabAlignment() != WelriTec.Documents.TabJustification.Right
                                    && pic.TabAlignment() != WelriTec.Documents.TabJustification.Centered)
                                    pic.Bounds(new RectangleF(prev.Bounds().X + prev.Bounds().Width, pic.Bounds().Y, width, pic.Bounds().Height));
                            }
                        }
                    }
                }
            }

            //Draw tab bars
            DrawTabLines(paragraph, block);
        }

        for (int j = 0; j < block.Children().Count; j++)
        {
            LayoutBlock sline = block.Children()[j];
            // Tab runs are arranged on every line, whether or not the block has a label.
            ArrangeTabRuns(sline);
        }

        // The list number is drawn here only when the block has no visible content.
        if (!HasVisibleContent(block))
        {
            DrawListNumber(paragraph, block, true);
        }

        //Skin paragraph border
        DrawParagraphBorders(paragraph, paragraph.Format, block);
    }

    /// <summary>
    /// For each bar tab, draws a vertical line at the tab position measured from the block's left
    /// edge. The line runs from the block's top to its bottom plus the after-spacing. With X = 72
    /// and Position = 36 the line is at 108.
    /// </summary>
    private void DrawTabLines(Paragraph paragraph, LayoutBlock block)
    {
        for (int i = 0; i < paragraph.Format.Tabs.Count; i++)
        {
            if (paragraph.Format.Tabs[i].Justification != WelriTec.Documents.TabJustification.Bar)
                continue;

            PointF pt1 = new PointF(paragraph.Format.Tabs[i].Position + block.Bounds().X, block.Bounds().Y);
            PointF pt2 = new PointF(paragraph.Format.Tabs[i].Position + block.Bounds().X, block.Bounds().Bottom + paragraph.Format.AfterSpacing);

            Canvas.DrawLine(Pens.Black, pt1, pt2);
        }
    }

    internal void DrawParagraphBackground(Paragraph paragraph, LayoutBlock block)
    {
        Color bkclr;
        DocumentObject parent = FindContainerOwner(paragraph.Owner);
        RectangleF r = block.Bounds();
        float y = GetContentBottom(block);

        // Stretches the rectangle up to the content bottom while keeping its bottom edge fixed.
        // For example, Y 100, Height 20 and y 90 give Y 90 and Height 30.
        if (y != r.Top)
        {
            float dy = r.Y - y;
            r.Y = y;
            r.Height = r.Height + dy;
        }

        // A bordered paragraph grows by the top border width above, and by both border widths in
        // total height.
        if (!paragraph.Format.Borders.NoBorder)
        {
            r.Y = r.Y - paragraph.Format.Borders.Top.LineWidth;
            r.Height = r.Height + (paragraph.Format.Borders.Top.LineWidth + paragraph.Format.Borders.Bottom.LineWidth);
        }

        // Only paragraphs whose container resolves to a Section are filled.
        if (!(parent is Section))
            return;

        if (paragraph.Format.HasValue(21))
        {
            bkclr = paragraph.Format.BackColor;
        }
        else if (paragraph.ParaStyle != null)
        {
            bkclr = paragraph.ParaStyle.ParagraphFormat.BackColor;
        }
        else
        {
            bkclr = Color.Empty;
        }

        // A frame keeps its X position and is at least FrameWidthEx wide. Other paragraphs span
        // the page client width between their indents. For example, margin 72, left indent 18,
        // client width 468 and right indent 0 give X 90 and Width 450.
        if (paragraph.Format.IsFrame)
        {
            float max = paragraph.Format.FrameWidthEx;
            if (r.Width > max)
                max = r.Width;
            r.Width = max;
            Canvas.FillRectangle(new SolidBrush(bkclr), r);
        }
        else
        {
            r = new RectangleF(((parent as Section).PageSetup.Margins.Left + paragraph.Format.LeftIndent),
                r.Y, (parent as Section).PageSetup.ClientWidth - paragraph.Format.LeftIndent - paragraph.Format.RightIndent, r.Height);
            Canvas.FillRectangle(new SolidBrush(bkclr), r);
        }
    }

    /// <summary>
    /// Uses the same colour choice as DrawParagraphBackground but fills the given bounds as they
    /// are.
    /// </summary>
    internal void FillParagraphBackground(Paragraph paragraph, RectangleF bounds)
    {
        DocumentObject parent = FindContainerOwner(paragraph.Owner);
        if (!(parent is Section))
            return;

        Color bkclr;
        if (paragraph.Format.HasValue(21))
        {
            bkclr = paragraph.Format.BackColor;
        }
        else if (paragraph.ParaStyle != null)
        {
            bkclr = paragraph.ParaStyle.ParagraphFormat.BackColor;
        }
        else
        {
            bkclr = Color.Empty;
        }
        Canvas.FillRectangle(new SolidBrush(bkclr), bounds);
    }

    internal RectangleF MeasureParagraphArea(Paragraph paragraph, LayoutBlock block)
    {
        bool first;
        bool second;
        // The two flags returned by ComputeBorderedRect are ignored; only the rectangle is used.
        return ComputeBorderedRect(paragraph, block, out first, out second);
    }
}
