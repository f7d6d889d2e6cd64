/*
 * Draws one laid-out text run, a footnote marker and character borders, and maps cell, section and
 * bidi settings onto a DrawingTextFormat for the drawing calls. DrawTextRange gathers rotation,
 * direction, alignment and padding into that format. It then measures the run, optionally trims it
 * with WrapTextLine, and picks DrawTextRun or DrawText by alignment. It finishes with DrawBorders
 * and a hyperlink entry. CurrentRange is set first so that later helpers in the same pass see the
 * range being drawn.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// The settings written into drawingInfo are layered. Section direction is applied first, then
    /// table-cell direction, then paragraph bidi, so a later step overrides the direction an
    /// earlier one set.
    /// </summary>
    internal void DrawTextRange(TextRange renderTextRange, LayoutBlock renderPage, string renderStr)
    {
        CurrentRange = renderTextRange;

        TextDirection textDirection = TextDirection.TopToBottom;

        VerticalAlignment verticalAlignment = VerticalAlignment.Top;

        HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;

        bool hasAddCellMar = false;

        RectangleF cellBounds = new RectangleF();

        TextDirection textDirectionFromSection = TextDirection.TopToBottom;

        bool hasSectionDirection = false;

        bool isBidi = false;
        DrawingTextFormat drawingInfo = new DrawingTextFormat();

        // A drawing shape owner supplies its own rotation. Otherwise rotation is read from the
        // owner's layout element, and only when that element reports one.
        if (renderPage.Owner() is DrawingShape)
        {
            drawingInfo.Rotation = (renderPage.Owner() as DrawingShape).GetRotation();
        }
        else if (((renderPage.Owner() as TextRange).LayoutInfo as LayoutElement).HasRotation())
        {
            drawingInfo.Rotation = ((renderPage.Owner() as TextRange).LayoutInfo as LayoutElement).GetRotation();
        }

        // Only a paragraph sitting directly in a table cell takes the cell's direction, bounds,
        // alignment and padding. hasAddCellMar marks that case for the switch further down.
        if (renderTextRange.Owner is Paragraph && (renderTextRange.Owner as Paragraph).Owner is TableCell)
        {
            TableCell cell = (renderTextRange.Owner as Paragraph).Owner as TableCell;
            textDirection = cell.CellFormat.TextDirection;
            cellBounds = cell.Bounds;
            verticalAlignment = cell.CellFormat.VerticalAlignment;
            horizontalAlignment = (renderTextRange.Owner as Paragraph).Format.HorizontalAlignment;
            hasAddCellMar = true;
            drawingInfo.Padding = GetCellPaddings(cell);
        }

        Section ownerSection = renderTextRange.GetOwnerSection();
        if (ownerSection != null)
        {
            textDirectionFromSection = ownerSection.TextDirection;
            hasSectionDirection = true;
        }

        if (hasSectionDirection)
        {
            // LeftToRightRotated has no mapping here, so the format keeps whatever direction it
            // already has. TopToBottom maps to Horizontal and RightToLeftRotated to TopToBottom.
            switch (textDirectionFromSection)
            {
                case TextDirection.TopToBottom:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.Horizontal;
                    break;
                case TextDirection.RightToLeft:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.Vertical;
                    break;
                case TextDirection.LeftToRightRotated:
                    break;
                case TextDirection.LeftToRight:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.BottomToTop;
                    break;
                case TextDirection.TopToBottomRotated:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.HorizontalEastAsiaRotation;
                    break;
                case TextDirection.RightToLeftRotated:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.TopToBottom;
                    break;
            }
        }

        if (hasAddCellMar)
        {
            // This mapping differs from the section switch above: RightToLeft gives TopToBottom
            // here and Vertical there, and RightToLeftRotated gives the reverse. Each mapped case
            // also switches bounds and alignment to the cell's. LeftToRightRotated again changes
            // nothing.
            switch (textDirection)
            {
                case TextDirection.TopToBottom:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.Horizontal;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = horizontalAlignment;
                    drawingInfo.VerticalAlignment = verticalAlignment;
                    break;
                case TextDirection.RightToLeft:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.TopToBottom;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = horizontalAlignment;
                    drawingInfo.VerticalAlignment = verticalAlignment;
                    break;
                case TextDirection.LeftToRightRotated:
                    break;
                case TextDirection.LeftToRight:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.BottomToTop;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = horizontalAlignment;
                    drawingInfo.VerticalAlignment = verticalAlignment;
                    break;
                case TextDirection.TopToBottomRotated:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.HorizontalEastAsiaRotation;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = horizontalAlignment;
                    drawingInfo.VerticalAlignment = verticalAlignment;
                    break;
                case TextDirection.RightToLeftRotated:
                    drawingInfo.DrawingTextDirection = DrawingTextDirection.Vertical;
                    drawingInfo.Bounds = cellBounds;
                    drawingInfo.HorizontalAlignment = horizontalAlignment;
                    drawingInfo.VerticalAlignment = verticalAlignment;
                    break;
            }
        }

        // Bidi is considered only outside cells. It forces right-to-left drawing within the block
        // bounds, and it passes page setup only when the paragraph belongs to a section body.
        if (renderTextRange.Owner is Paragraph && !(renderTextRange.Owner as Paragraph).IsInCell)
        {
            Paragraph paragraph = renderTextRange.Owner as Paragraph;
            isBidi = paragraph.Format.IsBidi;
            if (isBidi)
            {
                drawingInfo.DrawingTextDirection = DrawingTextDirection.RightToLeft;
                drawingInfo.Bounds = renderPage.Bounds();
                if (paragraph.Owner is Body && paragraph.Owner.Owner is Section)
                {
                    Section section = paragraph.Owner.Owner as Section;
                    drawingInfo.PageSetup = section.PageSetup;
                }
            }
        }

        float left = renderPage.Bounds().Left;
        float top = renderPage.Bounds().Top;
        float height = renderPage.Bounds().Height;
        TabStopLayout tabLayout = renderTextRange.LayoutInfo as TabStopLayout;
        float tabSpacing = 0f;
        // For a tab, ResolveTabText may replace renderStr through the ref parameter, and the
        // range's own Text is then cleared. Tab spacing widens the run only when the tab has no
        // leader.
        if (tabLayout != null)
        {
            ResolveTabText(renderTextRange, renderPage, ref renderStr);
            renderTextRange.Text = "";
            if (tabLayout.GetLeader() == TabLeader.NoLeader)
            {
                tabSpacing = (float)tabLayout.GetSpacing();
            }
            else
            {
                tabSpacing = 0f;
            }
        }

        CharacterFormat charFormat = renderTextRange.CharacterFormat;
        ((FormatHolder)charFormat).ApplyDefaults();
        RectangleF rangeRec = renderPage.Bounds();
        StringFormat stringFormat = null;
        Font drawingFont = null;
        RenderFont renderFont = null;
        // Only one of renderFont or drawingFont and stringFormat is filled, depending on
        // UseRenderFonts. The same choice is repeated wherever a string is measured below.
        // rangeRec is adjusted by ref, and its Y becomes the run's top.
        if (UseRenderFonts())
        {
            renderFont = MeasureRangeBounds(renderTextRange, ref rangeRec);
        }
        else
        {
            drawingFont = GetRangeFontWithBounds(renderTextRange, ref rangeRec);
            stringFormat = BuildStringFormat(renderTextRange.CharacterFormat);
        }

        SizeF fontSize = MeasureRunSize(renderTextRange, renderStr);
        top = rangeRec.Y;
        // The run rectangle's width is the measured text width plus the block's line spacing and
        // tab spacing.
        RectangleF renderRectangleRun = new RectangleF(left, top, fontSize.Width + renderPage.LineSpacing + tabSpacing, height);
        ParagraphFormat paragraphFormat = null;
        if (renderTextRange.OwnerParagraph != null)
        {
            paragraphFormat = renderTextRange.OwnerParagraph.Format;
        }

        // A positive Leading means the run starts partway into the block. If the block is narrower
        // than that offset, the method returns before anything is drawn, including borders and the
        // hyperlink.
        if (renderPage.Leading() > 0f)
        {
            if (renderPage.Bounds().Width < renderPage.Leading())
            {
                return;
            }
            renderStr = WrapTextLine(renderTextRange, renderPage, ref renderRectangleRun);
        }

        // Each inserted space adds 0.95 of LeadingText's measured width to fontSize. For example,
        // a width of 10 with 3 spaces adds 28.5.
        int spaceCount = InsertSpacingAndCount(renderTextRange, ref renderStr, true);
        if (spaceCount > 0)
        {
            float spaceWidth;
            if (UseRenderFonts())
            {
                spaceWidth = MeasureString7(LeadingText, renderFont, stringFormat).Width * 0.95f;
            }
            else
            {
                spaceWidth = MeasureStringWithFont(LeadingText, drawingFont, stringFormat).Width * 0.95f;
            }
            fontSize.Width += spaceWidth * spaceCount;
        }

        bool isJustified = renderPage.Alignment == Spire.Layouting.HorizontalAlignment.Distributed
            || renderPage.Alignment == Spire.Layouting.HorizontalAlignment.Justify;
        if (renderTextRange.IsAddForEmptyPara)
        {
            renderStr = string.Empty;
        }

        // Justified or distributed blocks are drawn through DrawTextRun with the full run
        // rectangle. When MatchesEmptyBookmark is true and the block is not justified, this branch
        // is taken but nothing is drawn.
        if ((isJustified && !renderPage.IsPageBreak)
            || renderPage.Alignment == Spire.Layouting.HorizontalAlignment.Distributed
            || MatchesEmptyBookmark(renderStr))
        {
            if (isJustified)
            {
                DrawTextRun(renderStr, charFormat, paragraphFormat, renderRectangleRun, renderPage, drawingInfo);
            }
        }
        else
        {
            // At a page break without a tab, the rectangle shrinks to the measured width, dropping
            // line and tab spacing.
            if (renderPage.IsPageBreak && tabLayout == null)
            {
                renderRectangleRun = new RectangleF(left, top, fontSize.Width, height);
            }
            DrawText(renderStr, charFormat, paragraphFormat, renderRectangleRun, renderPage.Bounds().Width, drawingInfo);
        }

        DrawBorders(renderTextRange, renderPage);
        // When a source field is present, the whole block rectangle is registered as the
        // hyperlink's clickable area.
        if (renderPage.SourceField() != null)
        {
            Hyperlink hyperlink = new Hyperlink(renderPage.SourceField());
            AddHyperlinkEntry(hyperlink, renderPage.Bounds());
        }
    }

    /// <summary>
    /// Draws a box around a bordered run in which adjacent bordered runs share one outline. Inner
    /// vertical edges are omitted, while top and bottom edges are always drawn.
    /// </summary>
    private void DrawBorders(TextRange renderTextRange, LayoutBlock renderRectangle)
    {
        Border border = renderTextRange.CharacterFormat.Border;
        if (border.BorderType == BorderStyle.None || border.BorderType == BorderStyle.Cleared)
        {
            return;
        }

        RectangleF rect = renderRectangle.Bounds();
        if (rect.Width == 0f)
        {
            return;
        }

        TextRange previousRange = renderTextRange.PreviousSibling as TextRange;
        TextRange nextRange = renderTextRange.NextSibling as TextRange;

        bool joinedToPrevious = false;
        bool joinedToNext = false;

        // The left edge is suppressed only when the previous sibling is also bordered and this
        // block does not continue from an earlier one. Otherwise the left edge is drawn to close
        // the box at a line or page boundary.
        if (previousRange != null
            && previousRange.CharacterFormat.Border.BorderType != BorderStyle.None
            && previousRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared
            && !renderRectangle.IsContinued())
        {
            joinedToPrevious = true;
        }

        // Likewise, the right edge is suppressed only when the next sibling is bordered and this
        // block is not split.
        if (nextRange != null
            && nextRange.CharacterFormat.Border.BorderType != BorderStyle.None
            && nextRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared
            && !renderRectangle.IsSplit)
        {
            joinedToNext = true;
        }

        if (!joinedToPrevious)
        {
            DrawBorderSegment(border, new PointF(rect.X, rect.Y), new PointF(rect.X, rect.Bottom));
        }

        if (!joinedToNext)
        {
            DrawBorderSegment(border, new PointF(rect.Right, rect.Y), new PointF(rect.Right, rect.Bottom));
        }

        DrawBorderSegment(border, new PointF(rect.X, rect.Y), new PointF(rect.Right, rect.Y));
        DrawBorderSegment(border, new PointF(rect.X, rect.Bottom), new PointF(rect.Right, rect.Bottom));
    }

    /// <summary>
    /// Draws a footnote's marker text by building a temporary TextRange. That range copies the
    /// marker's character format and base format and is given the footnote's owner paragraph, so
    /// font lookup and paragraph format resolve as for a normal run.
    /// </summary>
    internal void DrawFootnote(Footnote footnote, LayoutBlock renderRectangle, string renderStr)
    {
        TextRange tr = new TextRange(footnote.Document);
        tr.CharacterFormat.ImportContainer(footnote.MarkerCharacterFormat);
        tr.CharacterFormat.ApplyBase(footnote.MarkerCharacterFormat.BaseFormat);
        ((OwnerHolder)tr).SetOwnerParagraph(footnote.OwnerParagraph);

        float left = renderRectangle.Bounds().Left;
        float top = renderRectangle.Bounds().Top;
        float height = renderRectangle.Bounds().Height;
        CharacterFormat characterFormat = tr.CharacterFormat;
        ((FormatHolder)characterFormat).ApplyDefaults();

        RectangleF rangeRec = renderRectangle.Bounds();

        // Only rangeRec, adjusted by ref, is used afterwards. It supplies the top coordinate for
        // the marker.
        if (UseRenderFonts())
        {
            MeasureRangeBounds(tr, ref rangeRec);
        }
        else
        {
            GetRangeFontWithBounds(tr, ref rangeRec);
            BuildStringFormat(tr.CharacterFormat);
        }

        SizeF textSize = MeasureRunSize(tr, renderStr);
        top = rangeRec.Y;
        RectangleF renderRectangleRun = new RectangleF(left, top, textSize.Width + renderRectangle.LineSpacing, height);
        DrawingTextFormat drawingInfo = new DrawingTextFormat();
        // The marker is always drawn horizontally, with no rotation, cell or bidi handling.
        drawingInfo.DrawingTextDirection = DrawingTextDirection.Horizontal;
        DrawText(renderStr, characterFormat, footnote.OwnerParagraph.Format, renderRectangleRun, renderRectangle.Bounds().Width, drawingInfo);

        tr = null;
    }

    /// <summary>
    /// 获取单元格的边距
    /// </summary>
    private Paddings GetCellPaddings(TableCell cell)
    {
        // Padding is resolved from the cell to the row to the table. A cell that shares table
        // padding takes the row's padding if it is non-empty, then the table's, and otherwise a
        // new empty Paddings.
        if (cell.CellFormat.SamePaddingsAsTable)
        {
            if (cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                if (cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
                {
                    return new Paddings();
                }
                else
                {
                    return cell.OwnerRow.OwnerTable.TableFormat.Paddings;
                }
            }
            else
            {
                return cell.OwnerRow.RowFormat.Paddings;
            }
        }
        else
        {
            return cell.CellFormat.Paddings;
        }
    }

    /// <summary>
    /// Skips the leading part of the text that fits within Leading, measuring one character at a
    /// time. The first character whose cumulative width reaches Leading starts the returned text.
    /// For example, "abc" at widths 5, 5, 5 with Leading 8 crosses at index 1 (5 then 10) and
    /// returns "bc".
    /// </summary>
    private string WrapTextLine(TextRange renderTextRange, LayoutBlock renderRectangle, ref RectangleF renderRectangleRun)
    {
        char[] charArray = renderTextRange.Text.ToCharArray();
        float renderXpos = 0f;
        int charIndex = 0;
        string retStr = null;

        for (int index = 0; index < renderTextRange.Text.Length; index++)
        {
            SizeF charSize;
            if (UseRenderFonts())
            {
                charSize = MeasureString7(charArray[index].ToString(), MeasureRange(renderTextRange), null);
            }
            else
            {
                charSize = MeasureStringWithFont(charArray[index].ToString(), GetRangeFont(renderTextRange), BuildStringFormat(renderTextRange.CharacterFormat));
            }
            renderXpos += charSize.Width;
            // If Leading is never reached, charIndex stays 0 and the whole text is returned. Empty
            // text returns null.
            if (renderXpos >= renderRectangle.Leading())
            {
                charIndex = index;
                break;
            }
        }

        for (int skipCharCount = charIndex; skipCharCount < renderTextRange.Text.Length; skipCharCount++)
        {
            retStr += charArray[skipCharCount];
        }

        // The run rectangle is moved right by Leading and narrowed by the same amount, so later
        // drawing starts at the offset within the block.
        renderRectangleRun = new RectangleF(renderRectangle.Bounds().X + renderRectangle.Leading(), renderRectangle.Bounds().Y, renderRectangle.Bounds().Width - renderRectangle.Leading(), renderRectangle.Bounds().Height);

        return retStr;
    }
}
