/*
 * Lays out and paints a paragraph's layout tree. ArrangeParagraph first records the paragraph and
 * its column-clipped bounds, then adjusts the positions and widths of items through dpe() and ᜁ.
 * Field items are shifted according to the alignment. The method then paints the background and
 * texture, flags the first and last lines, and removes trailing justification on lines that end
 * before a break. After that it draws bar tabs and hands each child line to ᜌ. GetColumnBounds and
 * DrawBarTabs are helpers for ArrangeParagraph. DrawParagraphBackground separately fills a
 * margin-wide or frame-wide band behind the paragraph.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class spr᪺ : RendererBase, IDisposable {
    internal void ArrangeParagraph(global::WelriTec.Documents.Paragraph paragraph, spr᪁ widget) {
        // An empty or negative height means there is nothing to arrange, so no state is touched.
        if (widget.dpe().Height <= 0f) {
            return;
        }
        // bzw and bzz are assigned before the section-end check below, so they reflect this
        // paragraph even when arrangement stops there.
        this.bzw = paragraph;
        this.bzz = this.GetColumnBounds(paragraph, widget);
        if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text)) {
            return;
        }
        if (widget.ᜰ()) {
            int i = 0;
            for (int count = widget.ᜈ().Count; i < count; i++) {
                spr᪁ line = widget.ᜈ().ᜀ(i);
                if (!line.ᜰ()) {
                    continue;
                }
                global::WelriTec.Documents.HorizontalAlignment horizontalAlignment = ((sprἺ)widget.dph().GetLayoutInfo()).ᝇ();
                int j = 0;
                for (int itemCount = line.ᜈ().Count; j < itemCount; j++) {
                    spr᪁ item = line.ᜈ().ᜀ(j);
                    if (!item.ᜰ() || !(item.dph() is WelriTec.Fields.Field field)) {
                        continue;
                    }
                    RectangleF layoutArea = item.dpe();
                    // shift is the gap between the item's laid-out width and the width measured
                    // for the field. For example, a width of 100 with a measured width of 60 gives
                    // a shift of 40, and the item is narrowed to 60.
                    float shift = layoutArea.Size.Width - this.ᜀ(field, item.dpc()).Width;
                    item.ᜁ(new RectangleF(layoutArea.Location, new SizeF(layoutArea.Width - shift, layoutArea.Height)));
                    switch (horizontalAlignment) {
                        case global::WelriTec.Documents.HorizontalAlignment.Left: {
                            for (int k = j + 1; k < itemCount; k++) {
                                spr᪁ next = line.ᜈ().ᜀ(k);
                                next.ᜁ(new RectangleF(new PointF(next.dpe().X - shift, next.dpe().Y), next.dpe().Size));
                            }
                            break;
                        }
                        case global::WelriTec.Documents.HorizontalAlignment.Center: {
                            for (int k = j + 1; k < itemCount; k++) {
                                spr᪁ next = line.ᜈ().ᜀ(k);
                                next.ᜁ(new RectangleF(new PointF(next.dpe().X - shift, next.dpe().Y), next.dpe().Size));
                            }
                            for (int k = 0; k < itemCount; k++) {
                                spr᪁ lineItem = line.ᜈ().ᜀ(k);
                                lineItem.ᜁ(new RectangleF(new PointF(lineItem.dpe().X + shift / 2f, lineItem.dpe().Y), lineItem.dpe().Size));
                            }
                            break;
                        }
                        case global::WelriTec.Documents.HorizontalAlignment.Right: {
                            for (int k = j; k >= 0; k--) {
                                spr᪁ previous = line.ᜈ().ᜀ(k);
                                previous.ᜁ(new RectangleF(new PointF(previous.dpe().X + shift, previous.dpe().Y), previous.dpe().Size));
                            }
                            break;
                        }
                    }
                }
            }
        }
        Color backColor = paragraph.Format.BackColor;
        // White is treated like no color, so only explicit non-white colors are filled. When no
        // color is set, the paragraph style's color is used instead, if it has one.
        if (!backColor.IsEmpty && backColor.ToArgb() != Color.White.ToArgb()) {
            RectangleF backgroundBounds = this.ᜆ(paragraph, widget);
            this.ᜀ(paragraph, backgroundBounds);
        }
        else if (backColor.IsEmpty && paragraph.ParaStyle != null && !paragraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty) {
            RectangleF backgroundBounds = this.ᜆ(paragraph, widget);
            this.ᜀ(paragraph, backgroundBounds);
        }
        if (paragraph.Format.TextureStyle != TextureStyle.TextureNone) {
            RectangleF textureBounds = this.ᜆ(paragraph, widget);
            this.ᜁ(paragraph.Format.TextureStyle, paragraph.Format.ForeColor, paragraph.Format.BackColor, textureBounds);
        }
        // Lines and their items are flagged only when both the widget and its first child belong
        // to a paragraph. The first line gets ᜊ(true), and the last line gets ᜎ(true) unless dpc()
        // matches the value returned by BookmarkStart.b.
        if (widget.dph() is WelriTec.Documents.Paragraph && widget.ᜈ().Count > 0 && widget.ᜈ().ᜀ(0).dph() is WelriTec.Documents.Paragraph) {
            spr᪁ firstLine = widget.ᜈ().ᜀ(0);
            firstLine.ᜊ(true);
            for (int l = 0; l < firstLine.ᜈ().Count; l++) {
                firstLine.ᜈ().ᜀ(l).ᜊ(true);
            }
            if (widget.dpc() != WelriTec.BookmarkStart.b("", 16)) {
                spr᪁ lastLine = widget.ᜈ().ᜀ(widget.ᜈ().Count - 1);
                lastLine.ᜎ(true);
                for (int m = 0; m < lastLine.ᜈ().Count; m++) {
                    lastLine.ᜈ().ᜀ(m).ᜎ(true);
                }
            }
        }
        if (widget.dpc() != WelriTec.BookmarkStart.b("", 16) && widget.ᜈ().Count > 0) {
            int lastIndex = widget.ᜈ().Count - 1;
            for (int lineIndex = 0; lineIndex < widget.ᜈ().Count; lineIndex++) {
                spr᪁ line = widget.ᜈ().ᜀ(lineIndex);
                bool isBeforeBreak = false;
                // A line counts as ending before a break if it is the last line, or if the next
                // line is a Break, or if the next line is an sprẍ whose first element is a Break.
                if (lineIndex >= lastIndex) {
                    isBeforeBreak = true;
                }
                else {
                    spr᪁ nextLine = widget.ᜈ().ᜀ(lineIndex + 1);
                    if (nextLine.dph() is WelriTec.Break) {
                        isBeforeBreak = true;
                    }
                    else if (nextLine.dph() is sprẍ && (nextLine.dph() as sprẍ).ᜀ(0) is WelriTec.Break) {
                        isBeforeBreak = true;
                    }
                }
                if (!isBeforeBreak) {
                    continue;
                }
                for (int n = 0; n < line.ᜈ().Count; n++) {
                    line.ᜈ().ᜀ(n).ᜎ(true);
                }
                // Only justified lines are narrowed. Each item loses ᜯ() multiplied by ᜊ(). This
                // undoes the stretching on lines that should stay ragged.
                if (line.ᜈ().Count <= 0 || line.ᜈ().ᜀ(0).dpb() != Spire.Layouting.HorizontalAlignment.Justify) {
                    continue;
                }
                spr᪁ firstItem = line.ᜈ().ᜀ(0);
                RectangleF firstBounds = firstItem.dpe();
                firstItem.ᜁ(new RectangleF(firstBounds.X, firstBounds.Y, firstBounds.Width - Convert.ToSingle(firstItem.ᜯ() * firstItem.ᜊ()), firstBounds.Height));
                for (int itemIndex = 1; itemIndex < line.ᜈ().Count; itemIndex++) {
                    spr᪁ previous = line.ᜈ().ᜀ(itemIndex - 1);
                    spr᪁ current = line.ᜈ().ᜀ(itemIndex);
                    // When the previous item's layout info reports neither ᜆ nor ᜇ, the current
                    // item is only narrowed in place, and only if ᜊ() is positive. Otherwise it is
                    // moved to butt against the previous item's right edge.
                    if (!previous.dph().GetLayoutInfo().ᜆ() && !previous.dph().GetLayoutInfo().ᜇ()) {
                        if (current.ᜊ() > 0f) {
                            float width = current.dpe().Width - ((current.ᜩ() != 0f) ? Convert.ToSingle(current.ᜯ() * current.ᜊ()) : 0f);
                            // Items aligned by right or centered tabs keep their width so that
                            // they stay anchored to the tab.
                            if (current.doz() != WelriTec.Documents.TabJustification.Right && current.doz() != WelriTec.Documents.TabJustification.Centered) {
                                RectangleF currentBounds = current.dpe();
                                current.ᜁ(new RectangleF(currentBounds.X, currentBounds.Y, width, currentBounds.Height));
                            }
                        }
                        continue;
                    }
                    // Pictures, including OLE objects that have a picture, keep their bounds
                    // unchanged.
                    if (current.dph() is WelriTec.Fields.DocPicture || (current.dph() is WelriTec.Fields.DocOleObject && (current.dph() as WelriTec.Fields.DocOleObject).OlePicture != null)) {
                        continue;
                    }
                    float newWidth = current.dpe().Width - ((current.ᜩ() != 0f) ? Convert.ToSingle(current.ᜯ() * current.ᜊ()) : 0f);
                    if (current.doz() != WelriTec.Documents.TabJustification.Right && current.doz() != WelriTec.Documents.TabJustification.Centered) {
                        RectangleF previousBounds = previous.dpe();
                        current.ᜁ(new RectangleF(previousBounds.X + previousBounds.Width, current.dpe().Y, newWidth, current.dpe().Height));
                    }
                }
            }
            // Bar tabs are drawn only on this path, so they appear only when dpc() differs from
            // the BookmarkStart.b value and the widget has lines.
            this.DrawBarTabs(paragraph, widget);
        }
        for (int childIndex = 0; childIndex < widget.ᜈ().Count; childIndex++) {
            spr᪁ child = widget.ᜈ().ᜀ(childIndex);
            this.ᜌ(child);
        }
        // ᜀ(paragraph, widget, true) runs only when ᜎ(widget) is false, and it runs after every
        // child has gone through ᜌ.
        if (!this.ᜎ(widget)) {
            this.ᜀ(paragraph, widget, true);
        }
        this.ᜀ(paragraph, paragraph.Format, widget);
    }

    private RectangleF GetColumnBounds(global::WelriTec.Documents.Paragraph paragraph, spr᪁ widget) {
        // If the paragraph has no owner section, the widget's own bounds are returned unchanged.
        RectangleF result = widget.dpe();
        WelriTec.Section section = paragraph.GetOwnerSection();
        if (section != null) {
            if (section.Columns.Count > 1) {
                int columnIndex = widget.dos();
                // A column index outside the section's columns, including -1, leaves the bounds as
                // they are.
                if (columnIndex > -1 && columnIndex < section.Columns.Count) {
                    float columnWidth = section.Columns[columnIndex].Width;
                    // The width is replaced by the column width minus the right indent only when
                    // t.ᜀ, called with a tolerance of 0.005, returns a negative result.
                    if (t.ᜀ(result.Width, columnWidth, 0.005f) < 0) {
                        result = new RectangleF(result.Location, new SizeF(columnWidth - paragraph.Format.RightIndent, result.Height));
                    }
                }
            }
            else {
                // For a single column, the width runs from the widget's left edge to the page's
                // right margin, minus the right indent. For example, a page width of 612, a right
                // margin of 72, no indent and a left edge of 90 give a width of 450.
                float right = section.PageSetup.PageSize.Width - section.PageSetup.Margins.Right - paragraph.Format.RightIndent;
                result = new RectangleF(result.Location, new SizeF(right - result.Left, result.Height));
            }
        }
        return result;
    }

    private void DrawBarTabs(global::WelriTec.Documents.Paragraph paragraph, spr᪁ widget) {
        for (int i = 0; i < paragraph.Format.Tabs.Count; i++) {
            if (paragraph.Format.Tabs[i].Justification != WelriTec.Documents.TabJustification.Bar) {
                continue;
            }
            // Each bar tab becomes a black vertical line at the tab position, offset by the
            // widget's X. It runs from the widget's top down through the paragraph's after
            // spacing.
            PointF start = new PointF(paragraph.Format.Tabs[i].Position + widget.dpe().X, widget.dpe().Y);
            PointF end = new PointF(paragraph.Format.Tabs[i].Position + widget.dpe().X, widget.dpe().Bottom + paragraph.Format.AfterSpacing);
            this.ᜐ().DrawLine(Pens.Black, start, end);
        }
    }

    internal void DrawParagraphBackground(global::WelriTec.Documents.Paragraph paragraph, spr᪁ widget) {
        DocumentObject owner = this.ᜂ(paragraph.Owner);
        RectangleF layoutArea = widget.dpe();
        float top = this.ᜁ(widget);
        // The area is stretched upward to the top returned by ᜁ(widget) while its bottom stays
        // put. For example, with Y at 100 and top at 90, Y becomes 90 and the height grows by 10.
        if (top != layoutArea.Top) {
            float offset = layoutArea.Y - top;
            layoutArea.Y = top;
            layoutArea.Height = layoutArea.Height + offset;
        }
        // With borders present, the area also grows by the top border width above and the bottom
        // border width below.
        if (!paragraph.Format.Borders.NoBorder) {
            layoutArea.Y = layoutArea.Y - paragraph.Format.Borders.Top.LineWidth;
            layoutArea.Height = layoutArea.Height + (paragraph.Format.Borders.Top.LineWidth + paragraph.Format.Borders.Bottom.LineWidth);
        }
        // Nothing is filled unless the resolved owner is a Section, because the page margins come
        // from it.
        if (!(owner is global::WelriTec.Section section)) {
            return;
        }
        Color color;
        // A directly set format value takes priority. Without one, the style's back color is used,
        // and Color.Empty is used when there is no style.
        if (paragraph.Format.HasValue(21)) {
            color = paragraph.Format.BackColor;
        }
        else if (paragraph.ParaStyle != null) {
            color = paragraph.ParaStyle.ParagraphFormat.BackColor;
        }
        else {
            color = Color.Empty;
        }
        if (!paragraph.Format.IsFrame) {
            // Outside frames, the fill spans the page's client width between the left and right
            // indents, not just the text.
            layoutArea = new RectangleF(section.PageSetup.Margins.Left + paragraph.Format.LeftIndent, layoutArea.Y, section.PageSetup.ClientWidth - paragraph.Format.LeftIndent - paragraph.Format.RightIndent, layoutArea.Height);
            this.ᜀ(color, layoutArea);
        }
        else {
            float frameWidth = paragraph.Format.FrameWidthEx;
            // A frame's fill is widened to FrameWidthEx when it is narrower than that.
            layoutArea.Width = (layoutArea.Width < frameWidth) ? frameWidth : layoutArea.Width;
            this.ᜀ(color, layoutArea);
        }
    }
}
