/*
 * Measures and positions the pieces of a paragraph that line up on a break character, and places
 * and draws its list label. MeasureRunWidth and MeasureElementWidth walk a range of runs and add
 * up their measured widths. They stop at the first run where TryGetWordBreak finds a break
 * character, or that contains the culture's decimal separator, and report that run through found.
 * LayoutParagraphBounds builds the label rectangle from the paragraph's layout info, taking its
 * origin from GetLeadingOffset and GetTrailingOffset and the line height for vertical alignment.
 * DrawParagraph calls it, then draws either a picture bullet or the label text with an optional
 * tab leader. Font and drawing calls branch on IsPdfOutput between the PDF and GDI canvases.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    private int MeasureRunWidth(Paragraph paragraph, int start, int end, ref float width, ref int breakChar, ref bool found)
    {
        // Only the first character of the culture's decimal separator is used; for en-US that is
        // '.'.
        char separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        bool stop = false;
        // hasDigit is never reset inside the loop, so once a run with a digit is seen, every later
        // run also goes through TryGetWordBreak.
        bool hasDigit = false;
        int result = 0;
        // The range includes end, and children that are not TextRange add no width.
        for (int i = start; i <= end; i++)
        {
            if (!(paragraph.ChildObjects[i] is TextRange))
            {
                continue;
            }

            TextRange range = paragraph.ChildObjects[i] as TextRange;
            // Cleared for each run so a break found in an earlier run is not reported for this
            // one.
            breakChar = 0;
            char[] chars = range.Text.ToCharArray();
            for (int j = 0; j < chars.Length; j++)
            {
                if (char.IsNumber(chars[j]))
                {
                    hasDigit = true;
                    break;
                }
            }

            if (hasDigit)
            {
                stop = TryGetWordBreak(chars, ref breakChar);
            }
            else if (!stop)
            {
                // A run without digits stops the search only if it contains the separator, but
                // breakChar is set to the separator either way.
                if (range.Text.Contains(separator.ToString()))
                {
                    stop = true;
                }
                breakChar = separator;
            }

            if (stop)
            {
                // The stopping run's width is not added, so width covers only the runs before it.
                // If nothing stops the loop, result stays 0 and found is left as it was, so
                // callers must check found rather than the index.
                result = i;
                found = true;
                break;
            }

            width += MeasureRunSize(range, range.Text).Width;
        }
        return result;
    }

    private int MeasureElementWidth(LayoutBlock block, int start, int end, ref float width, ref int breakChar, ref bool found)
    {
        char separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        bool stop = false;
        bool hasDigit = false;
        int result = 0;
        for (int i = start; i <= end; i++)
        {
            LayoutBlock child = block.Children().GetItem(i);
            // Works on laid-out children rather than document objects, and drawing shapes take
            // part through their text element and their text.
            if (!(child.Owner() is TextRange) && !(child.Owner() is DrawingShape))
            {
                continue;
            }

            breakChar = 0;
            LayoutElement2 element = child.Owner() is TextRange
                ? child.Owner()
                : (child.Owner() as DrawingShape).GetTextElement();
            // For a shape, range is its text element cast to TextRange while text comes from
            // GetText, so the measured string is not necessarily range.Text.
            TextRange range = element as TextRange;
            string text = child.Owner() is TextRange
                ? range.Text
                : (child.Owner() as DrawingShape).GetText();
            char[] chars = text.ToCharArray();
            for (int j = 0; j < chars.Length; j++)
            {
                if (char.IsNumber(chars[j]))
                {
                    hasDigit = true;
                    break;
                }
            }

            if (hasDigit)
            {
                stop = TryGetWordBreak(chars, ref breakChar);
            }
            else if (!stop)
            {
                if (text.Contains(separator.ToString()))
                {
                    stop = true;
                }
                breakChar = separator;
            }

            if (stop)
            {
                result = i;
                found = true;
                break;
            }

            width += MeasureRunSize(range, text).Width;
        }
        return result;
    }

    /// <summary>
    /// Returns the first non-digit character that directly follows a digit and is printable ASCII
    /// (32 to 126) or a right single or double quote. For example, "12.5" yields '.' at index 2.
    /// </summary>
    private bool TryGetWordBreak(char[] chars, ref int breakChar)
    {
        const int rightSingleQuote = '\u2019';
        const int rightDoubleQuote = '\u201D';
        for (int i = 0; i < chars.Length; i++)
        {
            int ch = chars[i];
            if (char.IsNumber(chars[i]))
            {
                continue;
            }

            bool candidate = (ch > 31 && ch < 127) || ch == rightSingleQuote || ch == rightDoubleQuote;
            if (!candidate)
            {
                continue;
            }

            // A one-character array skips the preceding-digit test, so a lone "%" qualifies.
            if (chars.Length != 1 && (i <= 0 || !char.IsNumber(chars[i - 1])))
            {
                continue;
            }

            // The group separator is passed over: with en-US, "1,000.5" skips ',' and returns '.'.
            if (ch == CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator[0])
            {
                continue;
            }

            breakChar = ch;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the paragraph that owns the block directly or as the root of a LayoutSegment, and
    /// null otherwise.
    /// </summary>
    private Paragraph GetParentParagraph(LayoutBlock block)
    {
        Paragraph paragraph = null;
        if (block.Owner() != null)
        {
            if (block.Owner() is Paragraph)
            {
                paragraph = block.Owner() as Paragraph;
            }
            else if (block.Owner() is LayoutSegment && (block.Owner() as LayoutSegment).Root() is Paragraph)
            {
                paragraph = (block.Owner() as LayoutSegment).Root() as Paragraph;
            }
        }
        return paragraph;
    }

    /// <summary>
    /// The walk starts at obj.Owner, so obj itself is never returned even when it is a Paragraph.
    /// The result is null when no ancestor is one.
    /// </summary>
    private Paragraph FindOwningParagraph(DocumentObject obj)
    {
        DocumentObject owner = obj.Owner;
        while (owner != null && !(owner is Paragraph))
        {
            owner = owner.Owner;
        }
        return owner as Paragraph;
    }

    /// <summary>
    /// Returns the index just before the first child, at or after start, whose owner carries
    /// TabLayoutInfo. With children [text, text, tab] and start 0 the result is 1. A tab at start
    /// gives start - 1, and no tab gives the last index, or -1 for an empty block.
    /// </summary>
    private int FindParagraphIndex(LayoutBlock block, int start)
    {
        for (int i = start; i < block.Children().Count; i++)
        {
            TabLayoutInfo info = block.Children().GetItem(i).Owner().GetLayoutInfo() as TabLayoutInfo;
            if (info != null)
            {
                return i - 1;
            }
        }
        return block.Children().Count - 1;
    }

    private RectangleF LayoutParagraphBounds(Paragraph paragraph, LayoutBlock block, ref float offset)
    {
        ParagraphLayoutInfo label = block.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        // DrawParagraph treats the empty rectangle as meaning there is no label to draw.
        if (block.Children().Count == 0 || string.IsNullOrEmpty(label.ListText))
        {
            return RectangleF.Empty;
        }

        // The label begins left of the text by the size of the tab position, and the alignment
        // below moves it further left.
        offset = -Math.Abs(label.TabPosition);
        SizeF size = default(SizeF);
        Font font = null;
        PdfFontInfo pdfFont = null;
        if (IsPdfOutput())
        {
            pdfFont = ResolveFormat(label.ListCharacterFormat, label.ListTextDirection);
        }
        else
        {
            font = GetFontForCategory(label.ListCharacterFormat, label.ListTextDirection);
        }

        if (label.HasPictureBullet)
        {
            SizeF textSize = IsPdfOutput()
                ? MeasureString7(label.ListText, pdfFont, null)
                : MeasureStringWithFont(label.ListText, font, null);
            SizeF pictureSize = GetPictureSize(label.PictureBullet);
            // The smaller ratio fits the picture inside the text box and keeps its aspect ratio. A
            // 20x10 text box and a 40x40 picture give scale 0.25 and a 10x10 bullet.
            float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
            if (scale != 1f)
            {
                size = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }
        }
        else
        {
            size = IsPdfOutput()
                ? MeasureString7(label.ListText, pdfFont, null)
                : MeasureStringWithFont(label.ListText, font, null);
        }

        // Center shifts the label left by half its width and Right by its full width. With tab
        // position 18 and width 10, a right-aligned label gets offset -28.
        if (label.NumberAlignment == ListNumberAlignment.Center)
        {
            offset -= size.Width / 2f;
        }
        else if (label.NumberAlignment == ListNumberAlignment.Right)
        {
            offset -= size.Width;
        }

        float x = GetLeadingOffset(block) + offset;
        float y = GetTrailingOffset(block);
        Font lineFont = null;
        float lineHeight = 0f;
        PdfFontInfo linePdfFont = null;
        // MeasureHeight also returns the line's font through ref, and a null font rules out ascent
        // alignment below.
        if (IsPdfOutput())
        {
            lineHeight = MeasureHeight(block, ref linePdfFont);
        }
        else
        {
            lineHeight = MeasureHeight(block, ref lineFont);
        }

        if (size.Height != lineHeight)
        {
            // Baseline alignment needs a text label and both fonts; otherwise the label is centred
            // on the line.
            bool alignByAscent = !label.HasPictureBullet
                && (lineFont != null || linePdfFont != null)
                && (font != null || pdfFont != null);
            if (alignByAscent)
            {
                float labelAscent = 0f;
                float lineAscent = 0f;
                if (IsPdfOutput())
                {
                    labelAscent = GetRunHeight(pdfFont);
                    lineAscent = GetRunHeight(linePdfFont);
                }
                else
                {
                    labelAscent = GetFontAscent(font);
                    lineAscent = GetFontAscent(lineFont);
                }
                // Moving y by the difference in ascents puts the label's baseline on the line's
                // baseline.
                y -= labelAscent - lineAscent;
            }
            else
            {
                y -= (size.Height - lineHeight) / 2f;
            }
        }

        // Writing NumberX back means this call changes the layout info as well as returning a
        // rectangle.
        label.NumberX = x;
        return new RectangleF(x, y, size.Width, size.Height);
    }

    internal void DrawParagraph(Paragraph paragraph, LayoutBlock block, bool flag)
    {
        float offset = 0f;
        RectangleF bounds = LayoutParagraphBounds(paragraph, block, ref offset);
        if (bounds.IsEmpty)
        {
            return;
        }

        ParagraphLayoutInfo label = block.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        float x = bounds.X;
        float y = bounds.Y;
        SizeF size = bounds.Size;
        if (label.HasPictureBullet)
        {
            DrawPicture(label.PictureBullet, new RectangleF(x, y, size.Width, size.Height));
            return;
        }

        PendingFlush = true;
        TextDrawingOptions options = new TextDrawingOptions();
        options.Direction = DrawingTextDirection.Horizontal;
        // The label text is drawn in a box as wide as the size of offset, the span from the
        // label's start to the text.
        DrawTextWithCategory(label.ListText, label.ListCharacterFormat, paragraph.Format,
            new RectangleF(x, y, Math.Abs(offset), size.Height), Math.Abs(offset), options, label.ListTextDirection);

        // A leader is drawn only when the label has a tab stop with a leader style.
        if (label.ListTabStop == null || label.ListTabStop.TabLeader == TabLeader.NoLeader)
        {
            return;
        }

        RectangleF firstBounds = block.Children().GetItem(0).Bounds();
        // With tab position 18, width 10 and offset -28, the start value passed is 0, and the X of
        // the first child is passed with it.
        DrawParagraphText(paragraph, label, label.TabPosition + size.Width + offset, firstBounds.X, y);
    }

    private void DrawPicture(DocPicture picture, RectangleF bounds)
    {
        // Effects are applied at the target size before the image is drawn on whichever canvas
        // matches the output.
        Image image = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
        if (IsPdfOutput())
        {
            GetPdfCanvas().DrawImage(image, bounds);
            return;
        }
        GetCanvas().DrawImage(image, bounds);
    }

    /// <summary>
    /// Normally the first child's X. When that child is a paragraph whose first item is a TextRange
    /// or BookmarkStart at a different X, that item's X is used instead.
    /// </summary>
    private float GetLeadingOffset(LayoutBlock block)
    {
        LayoutBlock first = block.Children().GetItem(0);
        float x = first.Bounds().X;
        if (first.Owner() is Paragraph && first.Children().Count > 0)
        {
            LayoutBlock inner = first.Children().GetItem(0);
            if (inner.Bounds().X != x && (inner.Owner() is TextRange || inner.Owner() is BookmarkStart))
            {
                x = inner.Bounds().X;
            }
        }
        return x;
    }

    private float GetTrailingOffset(LayoutBlock block)
    {
        // The value from GetContentHeight is kept unless the block starts with a child holding one
        // zero-width item and an empty Label.
        float y = GetContentHeight(block);
        if (block.Children().Count > 1
            && block.Children().GetItem(0).Children().Count == 1
            && block.Children().GetItem(0).Children().GetItem(0).Bounds().Width == 0f
            && block.Children().GetItem(0).Label == "")
        {
            int index = 0;
            int count = block.Children().Count;
            // Finds the first child that is not a single zero-width item; if every child is one,
            // index stays 0.
            for (int i = 0; i < count; i++)
            {
                LayoutBlock child = block.Children().GetItem(i);
                if (child.Children().Count != 1 || child.Children().GetItem(0).Bounds().Width != 0f)
                {
                    index = i;
                    break;
                }
            }

            LayoutBlock target = block.Children().GetItem(index);
            // The result becomes the Y of that child's first item when it differs from the
            // starting value.
            if (target.Children().Count > 0 && target.Children().GetItem(0).Bounds().Y != y)
            {
                y = target.Children().GetItem(0).Bounds().Y;
            }
        }
        return y;
    }
}
