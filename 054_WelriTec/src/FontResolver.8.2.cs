/*
 * Works out where a list paragraph's number label goes and draws it, as either text or a picture,
 * through either a PDF canvas or a GDI+ Graphics surface; IsPdfTarget picks the path at every
 * step. RenderParagraph is the entry point. It calls LayoutParagraphBounds, which combines the
 * label's measured size, its indent and number alignment, the X of the first content box and the
 * height of the first line into one rectangle. The rectangle is then drawn, followed by the
 * optional label style that fills the gap up to the text. LayoutParagraphBounds also stores the
 * computed X back on the BoxMetrics, and it leaves the negative offset in its ref parameter, which
 * RenderParagraph reuses as the label's drawing width.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Returns the first character that is not a digit, is printable ASCII or one of the two right
    /// quotation marks, sits right after a digit unless the array has one character, and is not the
    /// first character of the culture's currency group separator. For example, "12." gives '.' (46)
    /// when ',' is the separator, while "1,5" gives false because ',' is skipped.
    /// </summary>
    private bool TryReadQuote(char[] chars, ref int result)
    {
        int rightSingleQuote = 8217;
        int rightDoubleQuote = 8221;
        for (int i = 0; i < chars.Length; i++)
        {
            int ch = chars[i];
            if (char.IsNumber(chars[i]))
            {
                continue;
            }
            bool isPrintableAscii = ch > 31 && ch < 127;
            if (!isPrintableAscii && ch != rightSingleQuote && ch != rightDoubleQuote)
            {
                continue;
            }
            if (chars.Length != 1 && (i <= 0 || !char.IsNumber(chars[i - 1])))
            {
                continue;
            }
            if (ch == CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator[0])
            {
                continue;
            }
            result = ch;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts a Paragraph owner directly or one wrapped in an ElementWrapper; any other owner
    /// gives null.
    /// </summary>
    private Paragraph FindParagraph(LayoutItem item)
    {
        if (item.Owner() is Paragraph)
        {
            return item.Owner() as Paragraph;
        }
        if (item.Owner() is ElementWrapper)
        {
            return (item.Owner() as ElementWrapper).GetElement() as Paragraph;
        }
        return null;
    }

    /// <summary>
    /// Starts from the object's owner rather than the object itself, so a Paragraph passed in
    /// resolves to its enclosing paragraph, or to null when none exists.
    /// </summary>
    private Paragraph FindOwnerParagraph(DocumentObject obj)
    {
        DocumentObject documentObject = obj.Owner;
        while (documentObject != null && !(documentObject is Paragraph))
        {
            documentObject = documentObject.Owner;
        }
        return documentObject as Paragraph;
    }

    /// <summary>
    /// Returns the index just before the first child at or after start whose element is a
    /// TabLayout, which is start - 1 if that child is at start. With no tab it returns the last
    /// index, or -1 when there are no children.
    /// </summary>
    private int GetLastItemIndex(LayoutItem item, int start)
    {
        for (int i = start; i < item.Children().Count; i++)
        {
            TabLayout tab = item.Children().ItemAt(i).Owner().AsElement() as TabLayout;
            if (tab != null)
            {
                return i - 1;
            }
        }
        return item.Children().Count - 1;
    }

    private RectangleF LayoutParagraphBounds(Paragraph paragraph, LayoutItem item, ref float offset)
    {
        BoxMetrics metrics = item.Owner().AsElement() as BoxMetrics;
        // No children or empty label text means there is no label to place; the caller treats the
        // empty rectangle as "draw nothing".
        if (item.Children().Count == 0 || string.IsNullOrEmpty(metrics.GetLabelText()))
        {
            return RectangleF.Empty;
        }
        // The label sits to the left of the text, so the offset starts negative, at the absolute
        // indent.
        offset = -Math.Abs(metrics.GetLabelIndent());
        SizeF size = default(SizeF);
        Font font = null;
        FontHandle fontHandle = null;
        // Only one of font and fontHandle is set, depending on the target, and the later null
        // checks test both for that reason.
        if (this.IsPdfTarget())
        {
            fontHandle = this.ResolveFormatWithMode(metrics.GetCharacterFormat(), metrics.GetFormatMode());
        }
        else
        {
            font = this.ResolveCharacterFont(metrics.GetCharacterFormat(), metrics.GetFormatMode());
        }
        if (metrics.IsPictureLabel())
        {
            SizeF textSize;
            if (this.IsPdfTarget())
            {
                textSize = this.MeasureText(metrics.GetLabelText(), fontHandle, null);
            }
            else
            {
                textSize = this.MeasureTextWithFont(metrics.GetLabelText(), font, null);
            }
            SizeF pictureSize = this.GetPictureSize(metrics.GetLabelPicture());
            // Taking the smaller ratio fits the picture inside the label's text box while keeping
            // its aspect ratio: text 20x10 with a 40x40 picture gives min(0.5, 0.25) = 0.25, so
            // the picture becomes 10x10.
            float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
            if (scale != 1f)
            {
                size = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }
        }
        else if (this.IsPdfTarget())
        {
            size = this.MeasureText(metrics.GetLabelText(), fontHandle, null);
        }
        else
        {
            size = this.MeasureTextWithFont(metrics.GetLabelText(), font, null);
        }
        // Centre alignment moves the label left by half its width and right alignment by its full
        // width: an indent of 18 and a 10-wide centred label give an offset of -23.
        if (metrics.GetNumberAlignment() == ListNumberAlignment.Center)
        {
            offset -= size.Width / 2f;
        }
        else if (metrics.GetNumberAlignment() == ListNumberAlignment.Right)
        {
            offset -= size.Width;
        }
        float x = this.MeasureLeadingOffset(item) + offset;
        float y = this.MeasureTrailingOffset(item);
        Font lineFont = null;
        float lineHeight = 0f;
        FontHandle lineFontHandle = null;
        if (this.IsPdfTarget())
        {
            lineHeight = this.MeasureHeightWithFormat(item, ref lineFontHandle);
        }
        else
        {
            lineHeight = this.MeasureHeightWithFont(item, ref lineFont);
        }
        // When label and line heights differ, a text label is raised by the difference in font
        // heights so that the baselines line up. Otherwise the label is centred, so a 14-high
        // label on a 10-high line moves up by 2.
        if (size.Height != lineHeight)
        {
            if (!metrics.IsPictureLabel() && (lineFont != null || lineFontHandle != null) && (font != null || fontHandle != null))
            {
                float labelFontHeight;
                float lineFontHeight;
                if (this.IsPdfTarget())
                {
                    labelFontHeight = this.GetFontHandleHeight(fontHandle);
                    lineFontHeight = this.GetFontHandleHeight(lineFontHandle);
                }
                else
                {
                    labelFontHeight = this.GetFontHeight(font);
                    lineFontHeight = this.GetFontHeight(lineFont);
                }
                y -= labelFontHeight - lineFontHeight;
            }
            else
            {
                y -= (size.Height - lineHeight) / 2f;
            }
        }
        metrics.SetLabelX(x);
        return new RectangleF(x, y, size.Width, size.Height);
    }

    /// <summary>
    /// Draws nothing when the layout is empty. A picture label is drawn and the method returns at
    /// once; a text label is drawn, then its style if it has one.
    /// </summary>
    internal void RenderParagraph(Paragraph paragraph, LayoutItem item, bool forceDraw)
    {
        float offset = 0f;
        RectangleF bounds = this.LayoutParagraphBounds(paragraph, item, ref offset);
        if (bounds.IsEmpty)
        {
            return;
        }
        BoxMetrics metrics = item.Owner().AsElement() as BoxMetrics;
        float x = bounds.X;
        float y = bounds.Y;
        SizeF size = bounds.Size;
        if (metrics.IsPictureLabel())
        {
            this.DrawPicture(metrics.GetLabelPicture(), new RectangleF(x, y, size.Width, size.Height));
            return;
        }
        this.isRendering = true;
        // The text rectangle is |offset| wide, which is the distance from the label's X to where
        // the text starts.
        this.DrawTextFormatted(metrics.GetLabelText(), metrics.GetCharacterFormat(), paragraph.Format, new RectangleF(x, y, Math.Abs(offset), size.Height), Math.Abs(offset), new DrawState
        {
            Mode = RenderMode2.Bottom
        }, metrics.GetFormatMode());
        if (metrics.GetLabelStyle() != null && metrics.GetLabelStyle().GetKind() != LabelStyleKind.None)
        {
            RectangleF firstBox = item.Children().ItemAt(0).Box();
            // The label style covers the span from the end of the label (indent + width + offset)
            // to the X of the first content box, at the label's Y.
            this.DrawLabelStyle(paragraph, metrics, metrics.GetLabelIndent() + size.Width + offset, firstBox.X, y);
        }
    }

    /// <summary>
    /// The image is prepared at the target size and then drawn on whichever surface is active.
    /// </summary>
    private void DrawPicture(DocPicture picture, RectangleF bounds)
    {
        Image image = this.ProcessPicture(picture, bounds.Width, bounds.Height);
        if (this.IsPdfTarget())
        {
            this.GetPdfCanvas().DrawImage(image, bounds);
            return;
        }
        this.GetGraphics().DrawImage(image, bounds);
    }

    /// <summary>
    /// Requires at least one child. The X comes from the first child's box, but when that child is
    /// a Paragraph whose first inner item is a TextRange or BookmarkStart at a different X, the
    /// inner X is used.
    /// </summary>
    private float MeasureLeadingOffset(LayoutItem item)
    {
        LayoutItem first = item.Children().ItemAt(0);
        float x = first.Box().X;
        if (first.Owner() is Paragraph && first.Children().Count > 0)
        {
            RectangleF innerBox = first.Children().ItemAt(0).Box();
            if (innerBox.X != x && (first.Children().ItemAt(0).Owner() is TextRange || first.Children().ItemAt(0).Owner() is BookmarkStart))
            {
                x = innerBox.X;
            }
        }
        return x;
    }

    private float MeasureTrailingOffset(LayoutItem item)
    {
        float y = this.GetItemTop(item);
        // Only a first child holding exactly one zero-width item whose label matches the
        // BookmarkStart.b value triggers the search; every other layout keeps the top from
        // GetItemTop.
        if (item.Children().Count <= 1 || item.Children().ItemAt(0).Children().Count != 1)
        {
            return y;
        }
        RectangleF firstBox = item.Children().ItemAt(0).Children().ItemAt(0).Box();
        if (firstBox.Width != 0f || item.Children().ItemAt(0).Label() != BookmarkStart.b("", 7))
        {
            return y;
        }
        // Skips leading children that each hold a single zero-width item and takes the top of the
        // first real content. If every child is like that, index stays 0.
        int index = 0;
        for (int i = 0; i < item.Children().Count; i++)
        {
            LayoutItem child = item.Children().ItemAt(i);
            if (child.Children().Count != 1 || child.Children().ItemAt(0).Box().Width != 0f)
            {
                index = i;
                break;
            }
        }
        LayoutItem target = item.Children().ItemAt(index);
        if (target.Children().Count > 0)
        {
            y = target.Children().ItemAt(0).Box().Y;
        }
        return y;
    }

    /// <summary>
    /// Resolves the paragraph the same way as FindParagraph and returns 0 for a null item or a
    /// non-paragraph owner. The font starts as the paragraph break format's font.
    /// </summary>
    private float MeasureHeightWithFont(LayoutItem item, ref Font font)
    {
        if (item == null)
        {
            return 0f;
        }
        Paragraph paragraph;
        if (item.Owner() is Paragraph)
        {
            paragraph = item.Owner() as Paragraph;
        }
        else if (item.Owner() is ElementWrapper && (item.Owner() as ElementWrapper).GetElement() is Paragraph)
        {
            paragraph = (item.Owner() as ElementWrapper).GetElement() as Paragraph;
        }
        else
        {
            return 0f;
        }
        float height = item.Box().Height;
        font = this.GetFont(paragraph.BreakCharacterFormat);
        LayoutItem line = item.Children().ItemAt(0);
        float maxHeight = 0f;
        // Scans the first line and unwraps field results to their content. The tallest TextRange
        // supplies the font, and on equal heights the first one is kept.
        foreach (LayoutItem child in line.Children())
        {
            DocumentElement2 element = child.Owner() is FieldResult ? (child.Owner() as FieldResult).GetContent() : child.Owner();
            if (element is TextRange && maxHeight < child.Box().Height)
            {
                maxHeight = child.Box().Height;
                font = this.GetRangeFont(element as TextRange);
            }
        }
        // The tallest text height replaces the box height only when it is smaller: a 30-high box
        // whose tallest range is 12 gives 12. The font is updated even when the height is not.
        if (maxHeight > 0f && maxHeight < height)
        {
            height = maxHeight;
        }
        return height;
    }

    /// <summary>
    /// Mirrors MeasureHeightWithFont for the PDF path, resolving a FontHandle from the break format
    /// and then from the tallest TextRange on the first line.
    /// </summary>
    private float MeasureHeightWithFormat(LayoutItem item, ref FontHandle font)
    {
        if (item == null)
        {
            return 0f;
        }
        Paragraph paragraph;
        if (item.Owner() is Paragraph)
        {
            paragraph = item.Owner() as Paragraph;
        }
        else if (item.Owner() is ElementWrapper && (item.Owner() as ElementWrapper).GetElement() is Paragraph)
        {
            paragraph = (item.Owner() as ElementWrapper).GetElement() as Paragraph;
        }
        else
        {
            return 0f;
        }
        float height = item.Box().Height;
        font = this.ResolveFormat(paragraph.BreakCharacterFormat);
        LayoutItem line = item.Children().ItemAt(0);
        float maxHeight = 0f;
        foreach (LayoutItem child in line.Children())
        {
            DocumentElement2 element = child.Owner() is FieldResult ? (child.Owner() as FieldResult).GetContent() : child.Owner();
            if (element is TextRange && maxHeight < child.Box().Height)
            {
                maxHeight = child.Box().Height;
                font = this.MeasureRange(element as TextRange);
            }
        }
        if (maxHeight > 0f && maxHeight < height)
        {
            height = maxHeight;
        }
        return height;
    }
}
