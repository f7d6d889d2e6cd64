/*
 * Draws one text run inside a laid-out block, along with tab leader fills and character borders
 * around the run. RenderTextRange builds a RenderState from the run's punctuation marks, its table
 * cell, its section and its paragraph direction. It then takes either the ResolvedFont path or the
 * Font plus StringFormat path, as GetUsePsConversion decides, measures and may rewrap the text,
 * and draws it either plainly or distributed. Last, it draws the run's borders and records a
 * hyperlink for the block's source field. WrapParagraphText repeats a leader string to fill the
 * gap up to a tab position, using the same measuring switch.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Fills the space before a tab position with copies of the leader string and draws the result
    /// so that it ends at A_3, on top A_4. When GetFieldText yields an empty string, nothing is
    /// measured or drawn.
    /// </summary>
    private void WrapParagraphText(Paragraph A_0, ParagraphLayoutInfo A_1, float A_2, float A_3, float A_4)
    {
        float line_width = 0;
        string buf = null;
        int loop_count = 0;
        int count = 0;
        string text_for_bookmark;
        text_for_bookmark = GetFieldText(A_1);
        if (text_for_bookmark != string.Empty)
        {
            SizeF count_buf;

            if (GetUsePsConversion())
                count_buf = MeasureText(text_for_bookmark, ResolveDefaultFont(A_1.pct()), null);
            else
                count_buf = MeasureFormattedText(text_for_bookmark, A_1.pct().Font, null);

            float leader_width = count_buf.Width;
            // The start A_2 is rounded up to a whole number of leader widths, so copies stay on a
            // fixed grid. For example, with pce() 100, A_2 23 and a leader width of 5, the start
            // rounds to 25 and line_width becomes 75.
            line_width = A_1.pce() - (float)Math.Ceiling(A_2 / leader_width) * leader_width;
            buf = string.Empty;
            // Only whole copies are used: 75 / 5 gives 15 copies, and any partial width is left
            // blank.
            loop_count = (int)Math.Floor(line_width / leader_width);
            count = 0;
            while (count < loop_count)
            {
                buf += text_for_bookmark;
                count++;
            }

            // The joined string is measured again, not computed as copies times width, so the
            // drawn rectangle matches the real string size.
            SizeF s;

            if (GetUsePsConversion())
                s = MeasureText(buf, ResolveDefaultFont(A_1.pct()), null);
            else
                s = MeasureFormattedText(buf, A_1.pct().Font, null);

            // The rectangle starts line_width to the left of A_3, so the fill's right edge lines
            // up with A_3. It is always drawn horizontally, whatever the run's direction.
            DrawText(buf, A_1.pct(), A_0.Format, new RectangleF(A_3 - line_width, A_4, s.Width, s.Height), s.Width, new RenderState() { erw = WelriTec.Rendering.DrawingTextDirection.Horizontal });
        }
    }

    /// <summary>
    /// Returns the leader text for the tab's Dotted, Hyphenated or Single leader. Any other leader
    /// value returns string.Empty, which makes WrapParagraphText draw nothing.
    /// </summary>
    private string GetFieldText(ParagraphLayoutInfo A_0)
    {
        string ret = string.Empty;

        switch (A_0.pcx().Leader)
        {
            case TabLeader.Dotted:
                ret = WelriTec.BookmarkStart.b("", 12);
                break;

            case TabLeader.Hyphenated:
                ret = WelriTec.BookmarkStart.b("", 12);
                break;

            case TabLeader.Single:
                ret = WelriTec.BookmarkStart.b("", 12);
                break;
        }

        return ret;
    }

    /// <summary>
    /// Returns a Y coordinate, not a width. The first child owned by a text run, a text segment, an
    /// inline picture or an inline text-box table gives its own Y. A child paragraph ends the loop
    /// with the result of the recursive search inside it. With no matching child, the block's own Y
    /// is returned.
    /// </summary>
    private float MeasureContainerWidth(LayoutBlock A_0)
    {
        LayoutBlock item;
        int item_count = 0;
        for (item_count = 0; item_count < A_0.Children().Count; item_count++)
        {
            item = A_0.Children().ItemAt(item_count);

            if (item.Owner() is TextRange)
                return item.Bounds().Y;

            if (item.Owner() is TextSegment)
                return item.Bounds().Y;

            if ((item.Owner() is DocPicture) && (item.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                return item.Bounds().Y;

            if ((item.Owner() is Table) && (item.Owner() as Table).IsTextBox && (item.Owner() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
                return item.Bounds().Y;

            if (item.Owner() is Paragraph)
                return MeasureContainerWidth(item);
        }

        return A_0.Bounds().Y;
    }

    /// <summary>
    /// True only for a non-null paragraph whose Text is empty and whose Items collection is empty.
    /// Empty text with any items still returns false.
    /// </summary>
    internal bool IsEmptyParagraph(Paragraph A_0)
    {
        bool ret = false;

        if (A_0 == null)
            return ret;

        if (A_0.Text != "")
            return ret;

        if (A_0.Items.Count == 0)
            return true;

        return ret;
    }

    internal void RenderTextRange(TextRange A_0, LayoutBlock A_1, string A_2)
    {
        // Set before any early return, so it stays set even when the leading check below leaves
        // without drawing.
        SelectedRange = A_0;
        TextDirection cell_direction = TextDirection.TopToBottom;
        VerticalAlignment evv = VerticalAlignment.Top;
        HorizontalAlignment eow = HorizontalAlignment.Left;
        bool in_cell = false;
        RectangleF cell_bounds = new RectangleF();
        TextDirection section_direction = TextDirection.TopToBottom;
        bool has_section = false;
        bool para_bidi = false;
        RenderState format = new RenderState();

        // Segment-owned blocks always take the segment's punctuation marks. A text run's
        // compressed punctuations are used only when there is at least one.
        if (A_1.Owner() is TextSegment)
            format.esf = (A_1.Owner() as TextSegment).GetPunctuationMarks();
        else if ((A_1.Owner() as TextRange).CompressedPunctuations.Count > 0)
            format.esf = (A_1.Owner() as TextRange).CompressedPunctuations;

        // Cell data is only collected here. It is applied after the section step so that cell
        // direction overrides section direction.
        if (A_0.Owner is Paragraph && (A_0.Owner as Paragraph).Owner is TableCell)
        {
            TableCell cell = (A_0.Owner as Paragraph).Owner as TableCell;
            cell_direction = cell.CellFormat.TextDirection;
            cell_bounds = cell.Bounds;
            evv = cell.CellFormat.VerticalAlignment;
            eow = (A_0.Owner as Paragraph).Format.HorizontalAlignment;
            in_cell = true;
            format.esd = GetCellPaddings(cell);
        }

        Section sec = A_0.aow();
        if (sec != null)
        {
            section_direction = sec.TextDirection;
            has_section = true;
        }

        // Maps section direction to drawing direction. RightToLeft maps to Vertical and
        // RightToLeftRotated to TopToBottom here, while the cell mapping below swaps these two.
        if (has_section)
        {
            switch (section_direction)
            {
                case TextDirection.TopToBottom:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.Horizontal;
                    break;
                case TextDirection.RightToLeft:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.Vertical;
                    break;
                case TextDirection.LeftToRight:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.BottomToTop;
                    break;
                case TextDirection.TopToBottomRotated:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation;
                    break;
                case TextDirection.RightToLeftRotated:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.TopToBottom;
                    break;
            }
        }

        // Each cell case also copies the cell bounds and both alignments into the state. Those
        // values are only set when the direction is one of the five listed.
        if (in_cell)
        {
            switch (cell_direction)
            {
                case TextDirection.TopToBottom:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.Horizontal;
                    format.erx = cell_bounds;
                    format.erz = eow;
                    format.ery = evv;
                    break;
                case TextDirection.RightToLeft:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.TopToBottom;
                    format.erx = cell_bounds;
                    format.erz = eow;
                    format.ery = evv;
                    break;
                case TextDirection.LeftToRight:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.BottomToTop;
                    format.erx = cell_bounds;
                    format.erz = eow;
                    format.ery = evv;
                    break;
                case TextDirection.TopToBottomRotated:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation;
                    format.erx = cell_bounds;
                    format.erz = eow;
                    format.ery = evv;
                    break;
                case TextDirection.RightToLeftRotated:
                    format.erw = WelriTec.Rendering.DrawingTextDirection.Vertical;
                    format.erx = cell_bounds;
                    format.erz = eow;
                    format.ery = evv;
                    break;
            }
        }

        // A bidi paragraph outside a cell replaces any direction set above with RightToLeft and
        // uses the block bounds as the reference rectangle. The page setup is added only when the
        // paragraph sits directly in a section body.
        if (A_0.Owner is Paragraph && !(A_0.Owner as Paragraph).IsInCell)
        {
            Paragraph c = A_0.Owner as Paragraph;
            para_bidi = c.Format.IsBidi;
            if (para_bidi)
            {
                format.erw = WelriTec.Rendering.DrawingTextDirection.RightToLeft;
                format.erx = A_1.Bounds();
                if (c.Owner is Body && c.Owner.Owner is Section)
                    format.esa = (c.Owner.Owner as Section).PageSetup;
            }
        }

        RectangleF t = A_1.Bounds();
        float left = t.Left;
        float top = t.Top;
        float height = t.Height;
        TabStopLayout tab = A_0.LayoutInfo as TabStopLayout;
        float tab_margin = 0f;
        // DrawRun may change A_2 through ref before the run's text is replaced. The tab margin
        // widens the drawing box only when CurrentLeader is 0.
        if (tab != null)
        {
            DrawRun(A_0, A_1, ref A_2);
            A_0.Text = WelriTec.BookmarkStart.b("", 12);
            if (tab.CurrentLeader == 0)
                tab_margin = (float)tab.Margin;
        }

        CharacterFormat fc = A_0.CharacterFormat;
        _ = ((IContentProvider)fc).Format;
        RectangleF bounds = A_1.Bounds();
        StringFormat x = null;
        Font w = null;
        ResolvedFont wordsize = null;

        // GetTextRangeFont can adjust bounds through ref, and the block's top is then taken from
        // that adjusted Y.
        if (GetUsePsConversion())
        {
            wordsize = GetTextRangeFont(A_0, ref bounds);
        }
        else
        {
            w = GetTextRangeFont(A_0, ref bounds).GetFont();
            x = CreateStringFormat(A_0.CharacterFormat);
        }

        SizeF size = MeasureText(A_0, A_2);
        top = bounds.Y;
        // The box width adds line spacing and the tab margin to the measured width. The height
        // stays the block's height.
        RectangleF word_bounds = new RectangleF(left, top, size.Width + A_1.LineSpacing + tab_margin, height);
        ParagraphFormat pf = null;
        if (A_0.OwnerParagraph != null)
            pf = A_0.OwnerParagraph.Format;

        // A block narrower than its leading makes the method return early, before any text, border
        // or hyperlink is drawn. Otherwise WrapText may replace both the text and the box.
        if (A_1.Leading() > 0f)
        {
            if (A_1.Bounds().Width < A_1.Leading())
                return;

            A_2 = WrapText(A_0, A_1, ref word_bounds);
        }

        // For a positive count, each unit adds 95 percent of carriedText's width. For example, a
        // width of 4 and a count of 3 add 11.4. The box was built earlier, so this extra width
        // only reaches the page-break rectangle below.
        int a = elx(A_0, ref A_2, true);
        if (a > 0)
        {
            float space_width;
            if (GetUsePsConversion())
                space_width = MeasureText(carriedText, wordsize, x).Width * 0.95f;
            else
                space_width = MeasureFormattedText(carriedText, w, x).Width * 0.95f;

            size.Width += space_width * a;
        }

        bool justify = A_1.Alignment == Spire.Layouting.HorizontalAlignment.Distributed || A_1.Alignment == Spire.Layouting.HorizontalAlignment.Justify;

        // Runs added for an empty paragraph still go through border and hyperlink drawing, but
        // with no text.
        if (A_0.IsAddForEmptyPara)
            A_2 = string.Empty;

        // Plain drawing happens for non-justified blocks and for page-break blocks, except
        // Distributed alignment and text that IsEmptyBookmarkParagraph rejects. A page-break block
        // without a tab gets a box as wide as the measured text, dropping the spacing and margin.
        if (!justify || A_1.IsPageBreak)
        {
            if (A_1.Alignment != Spire.Layouting.HorizontalAlignment.Distributed && !IsEmptyBookmarkParagraph(A_2))
            {
                if (A_1.IsPageBreak && tab == null)
                    word_bounds = new RectangleF(left, top, size.Width, height);

                DrawText(A_2, fc, pf, word_bounds, A_1.Bounds().Width, format);
            }
        }

        // Justify and Distributed alignment always reach the distributed drawing, page break or
        // not.
        if (justify)
            DrawDistributedText(A_2, fc, pf, word_bounds, A_1, format);

        DrawRangeBorders(A_0, A_1);

        if (A_1.SourceField() != null)
            CollectHyperlink(new Hyperlink(A_1.SourceField()), A_1.Bounds());
    }

    /// <summary>
    /// Draws a character border as four separate lines around the block. Nothing is drawn for None
    /// or Cleared borders or for a block of zero width.
    /// </summary>
    private void DrawRangeBorders(TextRange A_0, LayoutBlock A_1)
    {
        Border border = A_0.CharacterFormat.Border;
        if (border.BorderType == BorderStyle.None)
            return;
        if (border.BorderType == BorderStyle.Cleared)
            return;

        RectangleF cloB = A_1.Bounds();
        if (cloB.Width == 0)
            return;

        // Only sibling text runs count for joining. Any other kind of sibling leaves that edge
        // drawn.
        TextRange prev_TextRange = A_0.PreviousSibling as TextRange;
        TextRange next_TextRange = A_0.NextSibling as TextRange;
        bool link_prev = false;
        bool link_next = false;

        // The left edge is left out when the previous run also has a visible border and the block
        // is not a continuation. Adjacent bordered runs thus share one outline.
        if (prev_TextRange != null
            && prev_TextRange.CharacterFormat.Border.BorderType != BorderStyle.None
            && prev_TextRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared
            && !A_1.IsContinued())
            link_prev = true;

        // The right edge is left out in the same way for a bordered next run, unless this block is
        // split.
        if (next_TextRange != null
            && next_TextRange.CharacterFormat.Border.BorderType != BorderStyle.None
            && next_TextRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared
            && !A_1.IsSplit)
            link_next = true;

        if (!link_prev)
            DrawBorderLine(border, new PointF(cloB.X, cloB.Y), new PointF(cloB.X, cloB.Bottom));

        if (!link_next)
            DrawBorderLine(border, new PointF(cloB.Right, cloB.Y), new PointF(cloB.Right, cloB.Bottom));

        // Top and bottom lines are always drawn, so joined runs form one box that stays open only
        // between them.
        DrawBorderLine(border, new PointF(cloB.X, cloB.Y), new PointF(cloB.Right, cloB.Y));
        DrawBorderLine(border, new PointF(cloB.X, cloB.Bottom), new PointF(cloB.Right, cloB.Bottom));
    }
}
