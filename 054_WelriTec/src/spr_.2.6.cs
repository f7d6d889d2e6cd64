/*
 * Renders a text range or a footnote marker for this renderer. The TextRange overload of ᜀ fills a
 * TextFrameDrawingInfo with direction, bounds, alignment, paddings and compressed punctuation,
 * measures the text, may drop a leading part of it, and then either calls DrawText or passes
 * justified text to another ᜀ overload. After drawing it paints the character border and, when
 * context.dor() is set, passes a Hyperlink with the bounds to another overload. The footnote
 * overload copies the marker format onto a new TextRange and always draws horizontally.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class spr᪺ : RendererBase, IDisposable
{
    /// <summary>
    /// Direction is set in layers: the section direction first, then the cell direction for text in
    /// a table cell, then RightToLeft for a bidi paragraph outside a cell, so later steps override
    /// earlier ones.
    /// </summary>
    internal void ᜀ(TextRange textRange, spr᪁ context, string text)
    {
        IDocumentObject documentObject = textRange;
        // The bzx field is overwritten on every call with the range being drawn.
        this.bzx = textRange;
        // These defaults are only used when isInCell or hasSection is set below.
        TextDirection cellTextDirection = TextDirection.TopToBottom;
        VerticalAlignment cellVerticalAlignment = VerticalAlignment.Top;
        HorizontalAlignment paragraphAlignment = HorizontalAlignment.Left;
        bool isInCell = false;
        RectangleF cellBounds = default(RectangleF);
        TextDirection sectionTextDirection = TextDirection.TopToBottom;
        bool hasSection = false;
        var drawingInfo = new TextFrameDrawingInfo();

        // When context.dph() is not a TextSegment it is read as a TextRange, and its
        // CompressedPunctuations are used only if the list is non-empty; otherwise Items stays
        // unset.
        if (context.dph() is TextSegment)
        {
            drawingInfo.Items = (context.dph() as TextSegment).GetPunctuationMarks();
        }
        else if ((context.dph() as TextRange).CompressedPunctuations.Count > 0)
        {
            drawingInfo.Items = (context.dph() as TextRange).CompressedPunctuations;
        }

        // Only a paragraph owned directly by a TableCell counts here. The cell gives direction,
        // bounds, vertical alignment and paddings, and the paragraph gives horizontal alignment.
        if (documentObject.Owner is Paragraph && (documentObject.Owner as Paragraph).Owner is TableCell)
        {
            TableCell tableCell = (documentObject.Owner as Paragraph).Owner as TableCell;
            cellTextDirection = tableCell.CellFormat.TextDirection;
            cellBounds = tableCell.Bounds;
            cellVerticalAlignment = tableCell.CellFormat.VerticalAlignment;
            paragraphAlignment = (documentObject.Owner as Paragraph).Format.HorizontalAlignment;
            isInCell = true;
            drawingInfo.Paddings = ᜀ(tableCell);
        }

        // A section from textRange.ᝎ() supplies the starting direction; with null, the section
        // step is skipped.
        Section section = textRange.ᝎ();
        if (section != null)
        {
            sectionTextDirection = section.TextDirection;
            hasSection = true;
        }

        if (hasSection)
        {
            // Section mapping: RightToLeft gives Vertical, LeftToRight gives BottomToTop,
            // RightToLeftRotated gives TopToBottom. Any other value leaves TextDirection
            // unchanged.
            switch (sectionTextDirection)
            {
                case TextDirection.TopToBottom:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal;
                    break;
                case TextDirection.RightToLeft:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.Vertical;
                    break;
                case TextDirection.LeftToRight:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.BottomToTop;
                    break;
                case TextDirection.TopToBottomRotated:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation;
                    break;
                case TextDirection.RightToLeftRotated:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.TopToBottom;
                    break;
            }
        }

        if (isInCell)
        {
            // This mapping differs from the section one for two values: RightToLeft gives
            // TopToBottom and RightToLeftRotated gives Vertical. Each listed case also sets the
            // cell bounds and both alignments, so an unlisted direction sets none of them.
            switch (cellTextDirection)
            {
                case TextDirection.TopToBottom:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = paragraphAlignment;
                    drawingInfo.VerticalAlignment = cellVerticalAlignment;
                    break;
                case TextDirection.RightToLeft:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.TopToBottom;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = paragraphAlignment;
                    drawingInfo.VerticalAlignment = cellVerticalAlignment;
                    break;
                case TextDirection.LeftToRight:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.BottomToTop;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = paragraphAlignment;
                    drawingInfo.VerticalAlignment = cellVerticalAlignment;
                    break;
                case TextDirection.TopToBottomRotated:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = paragraphAlignment;
                    drawingInfo.VerticalAlignment = cellVerticalAlignment;
                    break;
                case TextDirection.RightToLeftRotated:
                    drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.Vertical;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = paragraphAlignment;
                    drawingInfo.VerticalAlignment = cellVerticalAlignment;
                    break;
            }
        }

        // This test uses IsInCell rather than the owner check above. A bidi paragraph gets
        // RightToLeft with bounds from context.dpe(), and the page setup only when it sits in a
        // section Body.
        if (documentObject.Owner is Paragraph && !(documentObject.Owner as Paragraph).IsInCell)
        {
            Paragraph paragraph = documentObject.Owner as Paragraph;
            bool isBidi = paragraph.Format.IsBidi;
            if (isBidi)
            {
                drawingInfo.TextDirection = WelriTec.Rendering.DrawingTextDirection.RightToLeft;
                drawingInfo.Bounds = context.dpe();
                if (paragraph.Owner is Body && paragraph.Owner.Owner is Section)
                {
                    Section ownerSection = paragraph.Owner.Owner as Section;
                    drawingInfo.PageSetup = ownerSection.PageSetup;
                }
            }
        }

        // These values are read before the font and width steps; top is later replaced by the Y of
        // textBounds.
        float left = context.dpe().Left;
        float top = context.dpe().Top;
        float height = context.dpe().Height;
        // For a tab range, the text comes from ᜀ(textRange, context, ref text) and the range's own
        // Text is cleared. When GetLeader() returns 0, the tab spacing is added to the drawing
        // width through offset.
        TabLayoutInfo linkedItem = ((WelriTec.DocumentObject)textRange).LayoutInfo as TabLayoutInfo;
        float offset = 0f;
        if (linkedItem != null)
        {
            ᜀ(textRange, context, ref text);
            textRange.Text = "";
            if (linkedItem.GetLeader() == 0)
            {
                offset = linkedItem.GetSpacing();
            }
        }

        WelriTec.Formatting.CharacterFormat characterFormat = textRange.CharacterFormat;
        _ = ((sprឋ)characterFormat).Format;
        RectangleF textBounds = context.dpe();
        StringFormat stringFormat = null;
        System.Drawing.Font font = null;
        __ndf9c5f253ebabc29df565b46 bidiFont = null;
        // bya() chooses the font path. One path returns the other font type and leaves
        // stringFormat null; the other returns a System.Drawing.Font and a StringFormat. Both may
        // move textBounds.
        if (bya())
        {
            bidiFont = ᜀ(textRange, ref textBounds);
        }
        else
        {
            font = ᜁ(textRange, ref textBounds);
            stringFormat = ᜁ(textRange.CharacterFormat);
        }

        SizeF textSize = ᜀ(textRange, text);
        top = textBounds.Y;
        // Example: text width 40, context.ᜩ() 2 and tab offset 12 give a width of 54, with the
        // original height.
        RectangleF drawBounds = new RectangleF(left, top, textSize.Width + context.ᜩ() + offset, height);
        WelriTec.Formatting.ParagraphFormat paragraphFormat = null;
        if (textRange.OwnerParagraph != null)
        {
            paragraphFormat = textRange.OwnerParagraph.Format;
        }

        // A positive context.ᜱ() drops a leading part of the text. If the available width is below
        // it, the method returns before drawing text, border or hyperlink; otherwise text and
        // drawBounds become the remainder.
        if (context.ᜱ() > 0f)
        {
            if (context.dpe().Width < context.ᜱ())
            {
                return;
            }

            text = ᜀ(textRange, context, ref drawBounds);
        }

        // Each counted extra character adds 95% of the measured width of bzi. Example: a count of
        // 3 with bzi at 8 adds 22.8. drawBounds was built earlier, so only the narrowed bounds in
        // the else branch include this.
        int extraCount = ᜀ(textRange, ref text, true);
        if (extraCount > 0)
        {
            float extraWidth;
            if (bya())
            {
                extraWidth = ᜀ(bzi, bidiFont, stringFormat).Width * 0.95f;
            }
            else
            {
                extraWidth = ᜁ(bzi, font, stringFormat).Width * 0.95f;
            }

            textSize.Width += extraWidth * extraCount;
        }

        bool isJustified = context.dpb() == Spire.Layouting.HorizontalAlignment.Distributed || context.dpb() == Spire.Layouting.HorizontalAlignment.Justify;
        // A range added for an empty paragraph is drawn as empty text, but it still goes through
        // the alignment checks.
        if (textRange.IsAddForEmptyPara)
        {
            text = string.Empty;
        }

        // DrawText is skipped for justified alignment when dpa() is false, for distributed
        // alignment in all cases, and when ᜆ(text) is true. Only justified or distributed text
        // goes on to the justification overload; the ᜆ case alone draws nothing here.
        if ((isJustified && !context.dpa()) || context.dpb() == Spire.Layouting.HorizontalAlignment.Distributed || ᜆ(text))
        {
            if (isJustified)
            {
                ᜀ(text, characterFormat, paragraphFormat, drawBounds, context, drawingInfo);
            }
        }
        else
        {
            // With dpa() set and no tab, the bounds shrink to the measured width, which includes
            // the extra characters but not ᜩ().
            if (context.dpa() && linkedItem == null)
            {
                drawBounds = new RectangleF(left, top, textSize.Width, height);
            }

            DrawText(text, characterFormat, paragraphFormat, drawBounds, context.dpe().Width, drawingInfo);
        }

        // The border is drawn after the text in both branches.
        ᜀ(textRange, context);
        if (context.dor() != null)
        {
            WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(context.dor());
            ᜀ(hyperlink, context.dpe());
        }
    }

    /// <summary>
    /// Draws the border on context.dpe(): top and bottom always, and the left or right edge only
    /// when the neighbouring sibling is not a bordered TextRange or context.ᜡ() / context.doy() is
    /// true. Adjacent bordered runs therefore share open sides. Nothing is drawn for None or
    /// Cleared borders or for a zero width.
    /// </summary>
    private void ᜀ(TextRange textRange, spr᪁ context)
    {
        WelriTec.Formatting.Border border = textRange.CharacterFormat.Border;
        if (border.BorderType == BorderStyle.None || border.BorderType == BorderStyle.Cleared)
        {
            return;
        }

        RectangleF bounds = context.dpe();
        if (bounds.Width == 0f)
        {
            return;
        }

        TextRange previousRange = textRange.PreviousSibling as TextRange;
        TextRange nextRange = textRange.NextSibling as TextRange;
        bool joinsPrevious = false;
        bool joinsNext = false;
        if (previousRange != null
            && previousRange.CharacterFormat.Border.BorderType != BorderStyle.None
            && previousRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared
            && !context.ᜡ())
        {
            joinsPrevious = true;
        }

        if (nextRange != null
            && nextRange.CharacterFormat.Border.BorderType != BorderStyle.None
            && nextRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared
            && !context.doy())
        {
            joinsNext = true;
        }

        if (!joinsPrevious)
        {
            ᜀ(border, new PointF(bounds.X, bounds.Y), new PointF(bounds.X, bounds.Bottom));
        }

        if (!joinsNext)
        {
            ᜀ(border, new PointF(bounds.Right, bounds.Y), new PointF(bounds.Right, bounds.Bottom));
        }

        ᜀ(border, new PointF(bounds.X, bounds.Y), new PointF(bounds.Right, bounds.Y));
        ᜀ(border, new PointF(bounds.X, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
    }

    /// <summary>
    /// Returns the cell's own paddings when SamePaddingsAsTable is false. Otherwise it returns the
    /// first non-empty paddings of the row, then the table, and a new Paddings when both are empty.
    /// </summary>
    private Paddings ᜀ(TableCell A_0)
    {
        if (!A_0.CellFormat.SamePaddingsAsTable)
        {
            return A_0.CellFormat.Paddings;
        }

        if (!A_0.OwnerRow.RowFormat.Paddings.IsEmpty)
        {
            return A_0.OwnerRow.RowFormat.Paddings;
        }

        if (!A_0.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
        {
            return A_0.OwnerRow.OwnerTable.TableFormat.Paddings;
        }

        return new Paddings();
    }

    /// <summary>
    /// Builds a temporary TextRange in the footnote's document with the marker format and its base,
    /// owned by the footnote's paragraph. It is laid out like the main overload but without tabs,
    /// cells, trimming or justification.
    /// </summary>
    internal void ᜀ(Footnote footnote, spr᪁ context, string text)
    {
        TextRange textRange = new TextRange(footnote.Document);
        textRange.CharacterFormat.ImportContainer(footnote.MarkerCharacterFormat);
        textRange.CharacterFormat.ApplyBase(footnote.MarkerCharacterFormat.BaseFormat);
        ((OwnerHolder)textRange).ᜀ(footnote.OwnerParagraph);
        RectangleF doj = context.dpe();
        float left = doj.Left;
        RectangleF doj2 = context.dpe();
        float top = doj2.Top;
        RectangleF doj4 = context.dpe();
        float height = doj4.Height;
        WelriTec.Formatting.CharacterFormat characterFormat = textRange.CharacterFormat;
        _ = ((sprឋ)characterFormat).Format;
        // Only the font calls' update of end is used here, for its Y.
        RectangleF end = context.dpe();
        if (bya())
        {
            ᜀ(textRange, ref end);
        }
        else
        {
            ᜁ(textRange, ref end);
            ᜁ(textRange.CharacterFormat);
        }

        SizeF sizeF = ᜀ(textRange, text);
        top = end.Y;
        RectangleF end2 = new RectangleF(left, top, sizeF.Width + context.ᜩ(), height);
        string addText = text;
        WelriTec.Formatting.CharacterFormat character_Format = characterFormat;
        WelriTec.Formatting.ParagraphFormat format = footnote.OwnerParagraph.Format;
        RectangleF end3 = end2;
        float width = context.dpe().Width;
        TextFrameDrawingInfo drawingTextInfo = new TextFrameDrawingInfo
        {
            TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal
        };
        DrawText(addText, character_Format, format, end3, width, drawingTextInfo);
        textRange = null;
    }

    /// <summary>
    /// Adds up single-character widths until the sum reaches context.ᜱ() and returns the text from
    /// that character on, so the character that crosses the limit is kept. Example: widths 5, 6, 7
    /// with a limit of 10 sum to 5, then 11, so the result starts at index 1. If the sum never
    /// reaches the limit, the whole text is returned; an empty Text returns null.
    /// </summary>
    private string ᜀ(TextRange textRange, spr᪁ context, ref RectangleF bounds)
    {
        char[] array = textRange.Text.ToCharArray();
        float num = 0f;
        int breakIndex = 0;
        string text = null;
        for (int i = 0; i < textRange.Text.Length; i++)
        {
            SizeF sizeF = bya()
                ? ᜀ(array[i].ToString(), ᜂ(textRange), (StringFormat)null)
                : ᜁ(array[i].ToString(), ᜃ(textRange), ᜁ(textRange.CharacterFormat));
            num += sizeF.Width;
            if (num >= context.ᜱ())
            {
                breakIndex = i;
                break;
            }
        }

        for (int i = breakIndex; i < textRange.Text.Length; i++)
        {
            text += array[i];
        }

        // The bounds move right by ᜱ() and shrink by the same amount whatever the measured widths.
        // Example: X 100, width 300 and ᜱ() 40 give X 140, width 260.
        bounds = new RectangleF(context.dpe().X + context.ᜱ(), context.dpe().Y, context.dpe().Width - context.ᜱ(), context.dpe().Height);
        return text;
    }
}
