/*
 * Places floating pictures relative to the table cell that holds their paragraph and sizes text
 * and pictures laid out in cells. The vertical and horizontal position methods find the owning
 * paragraph, read the cell's layout box as a CellContext, and compute an offset from the picture's
 * origin and alignment. Pictures that wrap with text are then clamped inside the cell, while
 * Behind and InFrontOfText pictures are not. The other methods work through shared layout state
 * (GeometryHelper, LayoutHelper and the currentTableCell field) to trim a width for cell spacing
 * and to cap wrap widths. The last method splits a range's match positions between two runs split
 * from it.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal
partial class FloatingPictureLayout : LayoutBase2
{
    /// <summary>
    /// The vertical position of shape.
    /// </summary>
    double CalculateVerticalPosition(DocPicture picture, double lineWidth)
    {
        // Passes adjustForLine as false, so the result keeps the half line width added below and
        // is clamped to the cell top for wrapped pictures.
        return CalculateVerticalPosition(picture, lineWidth, false);
    }
    /// <summary>
    /// Prefers OwnerParagraph, otherwise walks up the Owner chain to the first Paragraph; returns
    /// null if the chain ends without one.
    /// </summary>
    private static Paragraph FindOwnerParagraph(DocPicture picture)
    {
        if (picture.OwnerParagraph != null)
        {
            return picture.OwnerParagraph;
        }
        DocumentObject owner = picture.Owner;
        while (owner != null && !(owner is Paragraph))
        {
            owner = owner.Owner;
        }
        return owner as Paragraph;
    }
    double CalculateVerticalPosition(DocPicture picture, double lineWidth, bool adjustForLine)
    {
        double position = 0;
        // The paragraph's text body must be a TableCell whose LayoutInfo is a CellContext; this
        // top is the floor for clamping below.
        double cellTop = ((FindOwnerParagraph(picture).OwnerTextBody as TableCell).LayoutInfo as CellContext).GetTop();
        VerticalOrigin origin = picture.VerticalOrigin;
        switch (origin)
        {
            // Margin and Page origins are both measured from the cell top, not from the page.
            case VerticalOrigin.Margin:
            case VerticalOrigin.Page:
                {
                    position = cellTop + picture.VerticalPosition;
                }
                break;
            case VerticalOrigin.Paragraph:
                {
                    // Same owner walk as FindOwnerParagraph, done inline for the paragraph origin.
                    Paragraph paragraph = picture.OwnerParagraph;
                    if (paragraph == null)
                    {
                        DocumentObject owner = picture.Owner;
                        while (owner != null)
                        {
                            if (owner is Paragraph)
                            {
                                paragraph = (owner as Paragraph);
                                break;
                            }
                            owner = owner.Owner;
                        }
                    }
                    if (paragraph != null)
                    {
                        // Offset is taken from the top of the paragraph's layout box.
                        position = (((LayoutItem2)paragraph).GetLayoutBox() as BaseDocumentFormatter).GetTop() + picture.VerticalPosition;
                    }
                    else
                    {
                        // With no owning paragraph the offset falls back to the client area's top.
                        var bounds = LayoutHelper.GetClientBounds();
                        position = bounds.Y + picture.VerticalPosition;
                    }
                }
                break;
            default:
                {
                    var bounds = LayoutHelper.GetClientBounds();
                    position = bounds.Y + picture.VerticalPosition;
                }
                break;
        }
        // Half the line width is added to every origin. Example: Margin origin, cellTop 100,
        // VerticalPosition 10, lineWidth 4 gives 100 + 10 + 2 = 112.
        position += lineWidth / 2;
        // Behind and InFrontOfText pictures are never clamped; with adjustForLine the half width
        // is taken back off.
        if (picture.TextWrappingStyle == TextWrappingStyle.Behind || picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            if (adjustForLine)
            {
                position -= lineWidth / 2;
            }
        }
        else if (adjustForLine && position < cellTop)
        {
            // Example: position 95 above cellTop 100 with lineWidth 4 becomes 98. When
            // adjustForLine is set but the position is at or below the top, the last branch leaves
            // it unchanged, half width included.
            position = cellTop - lineWidth / 2;
        }
        else
        {
            // Without adjustForLine the position is only raised to the cell top, never lowered.
            position = position < cellTop ? cellTop : position;
        }
        return position;
    }
    /// <summary>
    /// The left horizontal position of shape.
    /// </summary>
    double CalculateHorizontalPosition(DocPicture picture, double lineWidth)
    {
        // Passes adjustForLine as false, so the half line width stays in the result.
        return CalculateHorizontalPosition(picture, lineWidth, false);
    }
    double CalculateHorizontalPosition(DocPicture picture, double lineWidth, bool adjustForLine)
    {
        double position = 0;
        TableCell cell = FindOwnerParagraph(picture).OwnerTextBody as TableCell;
        CellMetrics metrics = cell.LayoutInfo;
        double cellWidth = cell.LayoutWidth;
        // cellLeft is the cell's left minus its left padding, so branches that add the padding
        // back measure from the content edge. Example: left 50, padding 5 gives 45.
        double cellLeft = (cell.LayoutInfo as CellContext).GetLeft() - metrics.GetPaddings().GetLeft();

        // WidthScale is a percentage: Width 200 at scale 50 gives 100.
        double pictureWidth = picture.Width * picture.WidthScale / 100;
        switch (picture.HorizontalOrigin)
        {
            case HorizontalOrigin.Margin:
            case HorizontalOrigin.Column:
                {
                    // Alignment is within the content area between the left and right paddings.
                    switch (picture.HorizontalAlignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            {
                                position = cellLeft + metrics.GetPaddings().GetLeft() + picture.HorizontalPosition + lineWidth / 2;
                            }
                            break;
                        case ShapeHorizontalAlignment.Left:
                            {
                                // Left alignment ignores HorizontalPosition and line width.
                                position = cellLeft + metrics.GetPaddings().GetLeft();
                            }
                            break;
                        case ShapeHorizontalAlignment.Center:
                            {
                                // Example: cellLeft 45, paddings 5 and 5, cellWidth 300,
                                // pictureWidth 100, lineWidth 2: 45 + 5 + (300 - 10 - 100 + 2) / 2
                                // = 146.
                                position = cellLeft + metrics.GetPaddings().GetLeft() + (cellWidth - metrics.GetPaddings().GetLeft() - metrics.GetPaddings().GetRight() - pictureWidth + lineWidth) / 2;
                            }
                            break;
                        case ShapeHorizontalAlignment.Right:
                            {
                                // The right edge of the picture, less the line width, meets the
                                // right padding.
                                position = cellLeft + metrics.GetPaddings().GetLeft() + (cellWidth - metrics.GetPaddings().GetLeft() - metrics.GetPaddings().GetRight() - pictureWidth + lineWidth);
                            }
                            break;
                    }
                }
                break;
            case HorizontalOrigin.Page:
                {
                    // This value stands only if HorizontalAlignment matches none of the four cases
                    // below.
                    position = picture.HorizontalPosition + lineWidth / 2;
                    switch (picture.HorizontalAlignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            {
                                position = cellLeft + picture.HorizontalPosition + lineWidth / 2;
                            }
                            break;
                        case ShapeHorizontalAlignment.Left:
                            {
                                // Page origin aligns against cellLeft without adding the padding
                                // back.
                                position = cellLeft;
                            }
                            break;
                        case ShapeHorizontalAlignment.Center:
                            {
                                position = cellLeft + (cellWidth - pictureWidth + lineWidth) / 2;
                            }
                            break;
                        case ShapeHorizontalAlignment.Right:
                            {
                                position = cellLeft + (cellWidth - pictureWidth + lineWidth);
                            }
                            break;
                    }
                }
                break;
            default:
                {
                    // Any other origin is treated like Margin with no alignment.
                    position = cellLeft + metrics.GetPaddings().GetLeft() + picture.HorizontalPosition + lineWidth / 2;
                }
                break;
        }

        // Only pictures that wrap with text are kept inside the cell.
        if (picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
        {
            if (position < cellLeft)
            {
                position = cellLeft;
            }
            else if (pictureWidth - lineWidth > cellWidth)
            {
                // A picture wider than the cell, after removing the line width, is pinned to the
                // left edge.
                position = cellLeft;
            }
            else if (pictureWidth - lineWidth < cellWidth && position + pictureWidth - lineWidth > cellLeft + cellWidth)
            {
                // Shifts a right overflow back. Example: cellLeft 45, cellWidth 300, pictureWidth
                // 100, lineWidth 2, position 260: 260 + 98 > 345, so the result is 345 - 98 = 247.
                position = cellLeft + cellWidth - pictureWidth + lineWidth;
            }
        }
        if (adjustForLine)
        {
            // Unlike the vertical method, the half width is removed here for every wrapping style.
            position -= lineWidth / 2;
        }
        return position;
    }
    void AdjustCellSpacing()
    {
        // Acts only when the geometry's owner is a TextRange in a paragraph inside a table cell.
        if (!(GeometryHelper.GetOwnerObject() is TextRange)
            || (GeometryHelper.GetOwnerObject() as TextRange).OwnerParagraph == null
            || !(GeometryHelper.GetOwnerObject() as TextRange).OwnerParagraph.IsInCell)
        {
            return;
        }
        var cell = (GetCurrentItem() as TextRange).OwnerParagraph.Owner as TableCell;
        CellBoxMetrics metrics = ((LayoutItem2)cell).GetLayoutBox();
        var bounds = GeometryHelper.GetBounds();
        // Only bounds starting left of the cell's left edge are resized.
        if (!(bounds.X < (metrics as CellContext).GetLeft()))
        {
            return;
        }
        float spacing = 0f;
        // Positive cell spacing counts twice; zero or negative counts as none.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }
        float indent = (float)(metrics.GetPaddings().GetLeft() + metrics.GetBorders().GetLeft() - spacing);
        // Example: cell left 100, bounds X 80, padding 5, border 1, spacing 0 gives width 100 - 80
        // - 6 = 14.
        GeometryHelper.SetWidth((metrics as CellContext).GetLeft() - GeometryHelper.GetBounds().X - indent);
    }
    double ResolveWrapLimit(double width, LayoutItem2 item)
    {
        ParagraphBase owner = item as ParagraphBase;
        Paragraph paragraph;
        // A fragment is resolved to the range it came from.
        if (item is TextFragment)
        {
            owner = (item as TextFragment).GetOwnerRange() as ParagraphBase;
        }
        paragraph = owner.OwnerParagraph;
        // Inside inline content-control content the paragraph is three owners up.
        if (owner.Owner is SDTInlineContent)
        {
            paragraph = owner.Owner.Owner.Owner as Paragraph;
        }
        // Text wider than the client area is capped to the client width when alignment is neither
        // Right nor Center.
        if (!(item is DocPicture) && width > LayoutHelper.GetClientBounds().Width)
        {
            var bounds = LayoutHelper.GetClientBounds();
            if (bounds.Width > 0f)
            {
                if ((currentTableCell as PageLayoutItem).EnsureState().GetAlignment() != AlignmentMode.Right
                    && (currentTableCell as PageLayoutItem).EnsureState().GetAlignment() != AlignmentMode.Center)
                {
                    return LayoutHelper.GetClientBounds().Width;
                }
                // Right-aligned text in a table cell is also capped; centred text falls through
                // and keeps its width.
                if (IsInTableCellText() && (currentTableCell as PageLayoutItem).EnsureState().GetAlignment() == AlignmentMode.Right)
                {
                    return LayoutHelper.GetClientBounds().Width;
                }
            }
        }
        // A fixed-size, horizontal picture laid out in a cell may exceed the frame only by the
        // cell's right padding.
        if (item is DocPicture && (item as DocPicture).LayoutInCell
            && GetLayoutOptions().IsFixedSize()
            && width > LayoutHelper.GetFrameBounds().Width + (paragraph.Owner as TableCell).LayoutInfo.GetPaddings().GetRight()
            && !GetLayoutOptions().IsVertical())
        {
            return LayoutHelper.GetClientBounds().Width + (paragraph.Owner as TableCell).LayoutInfo.GetPaddings().GetRight();
        }
        // Vertical layouts apply the same cap using height and bottom padding.
        if (item is DocPicture && (item as DocPicture).LayoutInCell
            && GetLayoutOptions().IsFixedSize()
            && width > LayoutHelper.GetFrameBounds().Height + (paragraph.Owner as TableCell).LayoutInfo.GetPaddings().GetBottom()
            && GetLayoutOptions().IsVertical())
        {
            return LayoutHelper.GetClientBounds().Height + (paragraph.Owner as TableCell).LayoutInfo.GetPaddings().GetBottom();
        }
        // Nothing applied, so the width passes through unchanged.
        return width;
    }

    void MergeTextRuns(DocumentElement2[] runs)
    {
        // The owner range of the first run holds the match positions that are split below.
        var range = (runs[0] as TextFragment).GetOwnerRange() as TextRange;
        if (runs == null || range == null || range.LayoutInfo == null || !(range.LayoutInfo as CellRunList).HasPositions())
        {
            return;
        }

        string firstText;
        if (runs[0] is TextFragment)
        {
            firstText = (runs[0] as TextFragment).GetText();
        }
        else if (runs[0] is TextRange)
        {
            firstText = (runs[0] as TextRange).TextToSplit;
        }
        else
        {
            firstText = null;
        }

        string secondText;
        if (runs[1] is TextFragment)
        {
            secondText = (runs[1] as TextFragment).GetText();
        }
        else if (runs[1] is TextRange)
        {
            secondText = (runs[1] as TextRange).TextToSplit;
        }
        else
        {
            secondText = null;
        }

        // An empty first run hands all positions of the second run's own range to the second run,
        // with offsets unchanged.
        if (string.IsNullOrEmpty(firstText))
        {
            (runs[1] as TextFragment).GetCompressedPositions().AddRange((((runs[1] as TextFragment).GetOwnerRange() as TextRange).LayoutInfo as CellRunList).GetPositions());
            return;
        }
        // An empty second run receives nothing.
        if (string.IsNullOrEmpty(secondText))
        {
            return;
        }

        // The split point is the last occurrence of the second run's text in the range.
        int start = range.Text.LastIndexOf(secondText);
        int index = 0;
        // Scans for the first position at or after the split point; earlier ones stay with the
        // first run.
        while (index < (range.LayoutInfo as CellRunList).GetPositions().Count)
        {
            if (start > (range.LayoutInfo as CellRunList).GetPositions()[index].Offset())
            {
                index++;
            }
            else
            {
                List<MatchPosition> tail = new List<MatchPosition>();
                tail.AddRange((range.LayoutInfo as CellRunList).GetPositions().GetRange(index, (range.LayoutInfo as CellRunList).GetPositions().Count - index));
                int last = tail.Count - 1;

                while (last >= 0)
                {
                    // Tail offsets are rebased to the start of the second run. Example: start 6
                    // with offsets 2, 7, 9 leaves tail 7, 9 as 1, 3 and head 2.
                    tail[last].Offset(tail[last].Offset() - start);
                    last--;
                }
                (runs[1] as TextFragment).GetCompressedPositions().AddRange(tail);
                List<MatchPosition> head = new List<MatchPosition>();
                // The head is the positions left before the tail. Example: 5 positions with a
                // 2-item tail give a 3-item head.
                head.AddRange((range.LayoutInfo as CellRunList).GetPositions().GetRange(0, (range.LayoutInfo as CellRunList).GetPositions().Count - tail.Count));
                (runs[0] as TextFragment).GetCompressedPositions().AddRange(head);
                // Positions are distributed once; the fallback below is skipped.
                return;
            }
        }
        // No position at or after the split point: all belong to the first run.
        (runs[0] as TextFragment).GetCompressedPositions().AddRange((range.LayoutInfo as CellRunList).GetPositions());
    }
}
