/*
 * Computes where a picture sits inside a table cell, places text in cells, limits widths and
 * splits markers between text fragments. The picture position methods start from an origin given
 * by the picture's vertical or horizontal origin and alignment, then add half of an offset.
 * Pictures wrapped with text are then kept inside the cell's content area; pictures behind or in
 * front of text are not. AdjustTableCellWidth narrows the layout bounds for a text range in a
 * cell. GetAvailableWidth caps widths against the page. SplitTextRuns hands the first element's
 * markers to two fragments, based on where the split falls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BookmarkTextFitter : LayoutBase2
{
    #region Methods

    /// <summary>
    /// Delegates to the full overload with isFloating false, so half the offset stays added to the
    /// result.
    /// </summary>
    private double CalculateVerticalPosition(DocPicture pic, double offset)
    {
        return CalculateVerticalPosition(pic, offset, false);
    }

    /// <summary>
    /// Gets an origin from the picture's vertical origin and adds VerticalPosition plus half the
    /// offset. For inline wrapping styles, the result is then clamped so it never lies above the
    /// cell's content top.
    /// </summary>
    private double CalculateVerticalPosition(DocPicture pic, double offset, bool isFloating)
    {
        double y = 0;
        // Requires the picture's paragraph to sit in a TableCell whose layout data is a
        // CellLayout2; otherwise the cast yields null and the call throws.
        double cellTop = ((pic.OwnerParagraph.OwnerTextBody as TableCell).LayoutData as CellLayout2).GetContentTop();
        VerticalOrigin origin = pic.VerticalOrigin;
        switch (origin)
        {
            // Margin and Page are both measured from the cell's content top, not from the page.
            case VerticalOrigin.Margin:
            case VerticalOrigin.Page:
                {
                    y = cellTop + pic.VerticalPosition;
                    break;
                }
            case VerticalOrigin.Paragraph:
                {
                    // When OwnerParagraph is null, this walks up the Owner chain to the nearest
                    // Paragraph ancestor.
                    Paragraph ownerPara = pic.OwnerParagraph;
                    if (ownerPara == null)
                    {
                        DocumentObject owner = pic.Owner;
                        while (owner != null && !(owner is Paragraph))
                            owner = owner.Owner;
                        ownerPara = owner as Paragraph;
                    }
                    if (ownerPara != null)
                    {
                        y = (((IHasIdentity)ownerPara).Identity() as ParagraphLayoutInfo).GetTop() + pic.VerticalPosition;
                    }
                    else
                    {
                        // With no paragraph found, the page client area's top is used as the
                        // origin.
                        RectangleF bounds = PageGeometry.GetClientBounds();
                        y = bounds.Y + pic.VerticalPosition;
                    }
                    break;
                }
            default:
                {
                    RectangleF bounds = PageGeometry.GetClientBounds();
                    y = bounds.Y + pic.VerticalPosition;
                    break;
                }
        }

        // An offset of 10 moves the picture down by 5.
        y += offset / 2;

        // Behind and InFrontOfText skip clamping. When floating, the half offset is removed again,
        // so the result is just origin plus VerticalPosition.
        if (pic.TextWrappingStyle == TextWrappingStyle.Behind || pic.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            if (isFloating)
            {
                y -= offset / 2;
            }
            return y;
        }

        // With cellTop 100 and y 80, y becomes 100, or 95 when floating with offset 10.
        if (y < cellTop)
        {
            y = isFloating ? cellTop - offset / 2 : cellTop;
        }
        return y;
    }

    /// <summary>
    /// Delegates with isFloating false, so half of leftOffset stays in the result.
    /// </summary>
    private double CalculateHorizontalPosition(DocPicture pic, double leftOffset)
    {
        return CalculateHorizontalPosition(pic, leftOffset, false);
    }

    private double CalculateHorizontalPosition(DocPicture pic, double leftOffset, bool isFloating)
    {
        double x = 0;
        TableCell ownerTableCell = pic.OwnerParagraph.OwnerTextBody as TableCell;
        CellFormat2 cellFormat = ownerTableCell.LayoutData;
        double width = ownerTableCell.LayoutWidth;
        // deltaX is the content left minus the cell's start range left. Adding
        // StartRange().GetLeft() back, as the Margin and Column cases do, gives the content left
        // itself.
        double deltaX = (ownerTableCell.LayoutData as CellLayout2).GetContentLeft() - cellFormat.StartRange().GetLeft();
        // Applies the percent scale: width 200 at scale 50 gives 100.
        double picWidth = pic.Width * pic.WidthScale / 100f;
        HorizontalOrigin origin = pic.HorizontalOrigin;
        switch (origin)
        {
            case HorizontalOrigin.Margin:
            case HorizontalOrigin.Column:
                {
                    ShapeHorizontalAlignment hAlignment = pic.HorizontalAlignment;
                    switch (hAlignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            {
                                x = deltaX + cellFormat.StartRange().GetLeft() + pic.HorizontalPosition + leftOffset / 2;
                                break;
                            }
                        case ShapeHorizontalAlignment.Left:
                            {
                                x = deltaX + cellFormat.StartRange().GetLeft();
                                break;
                            }
                        case ShapeHorizontalAlignment.Center:
                            {
                                // Centres the picture in the width left after both start ranges.
                                // Width 300, left 10, right 10, picWidth 100 and offset 0 add
                                // (300-10-10-100)/2 = 90.
                                x = deltaX + cellFormat.StartRange().GetLeft() + (width - cellFormat.StartRange().GetLeft() - cellFormat.StartRange().GetRight() - picWidth + leftOffset) / 2;
                                break;
                            }
                        case ShapeHorizontalAlignment.Right:
                            {
                                // Right alignment adds the whole remaining gap, 180 in the same
                                // example.
                                x = deltaX + cellFormat.StartRange().GetLeft() + (width - cellFormat.StartRange().GetLeft() - cellFormat.StartRange().GetRight() - picWidth + leftOffset);
                                break;
                            }
                    }
                    break;
                }
            case HorizontalOrigin.Page:
                {
                    // This value survives only if the alignment matches none of the four cases
                    // below.
                    x = pic.HorizontalPosition + leftOffset / 2;
                    ShapeHorizontalAlignment alignment = pic.HorizontalAlignment;
                    switch (alignment)
                    {
                        case ShapeHorizontalAlignment.None:
                            {
                                x = deltaX + pic.HorizontalPosition + leftOffset / 2;
                                break;
                            }
                        case ShapeHorizontalAlignment.Left:
                            {
                                // Page-relative cases measure from deltaX alone, without the start
                                // range left.
                                x = deltaX;
                                break;
                            }
                        case ShapeHorizontalAlignment.Center:
                            {
                                x = deltaX + (width - picWidth + leftOffset) / 2;
                                break;
                            }
                        case ShapeHorizontalAlignment.Right:
                            {
                                x = deltaX + (width - picWidth + leftOffset);
                                break;
                            }
                    }
                    break;
                }
            default:
                {
                    x = deltaX + cellFormat.StartRange().GetLeft() + pic.HorizontalPosition + leftOffset / 2;
                    break;
                }
        }

        // Only pictures wrapped with text are kept within deltaX to deltaX + width. A picture that
        // starts left of deltaX or is wider than the cell snaps to deltaX. One that overflows the
        // right edge is pulled back: with deltaX 0, width 300, picWidth 100, offset 0 and x 250, x
        // becomes 200.
        if (pic.TextWrappingStyle != TextWrappingStyle.Behind && pic.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
        {
            if (x < deltaX || picWidth - leftOffset > width)
            {
                x = deltaX;
            }
            else if (picWidth - leftOffset < width && x + picWidth - leftOffset > deltaX + width)
            {
                x = deltaX + width - picWidth + leftOffset;
            }
        }

        // Floating pictures drop the half offset after clamping, for every wrapping style.
        if (isFloating)
        {
            x -= leftOffset / 2;
        }
        return x;
    }

    /// <summary>
    /// Acts only when the layout context's object is a TextRange in a cell paragraph and the bounds
    /// start left of the cell's content left. It then sets the width to the gap between them, minus
    /// paddings.
    /// </summary>
    private void AdjustTableCellWidth()
    {
        if (!(LayoutContext.GetDocumentObject() is TextRange))
            return;
        if ((LayoutContext.GetDocumentObject() as TextRange).OwnerParagraph == null || !(LayoutContext.GetDocumentObject() as TextRange).OwnerParagraph.IsInCell)
            return;

        TableCell cell = (GetCurrentDocumentObject() as TextRange).OwnerParagraph.Owner as TableCell;
        ISettings cellSettings = ((IHasIdentity)cell).Identity();
        RectangleF bounds = LayoutContext.GetBounds();
        if (!(bounds.X < (cellSettings as CellLayout2).GetContentLeft()))
            return;

        float cellSpacing = 0;
        // A positive cell spacing counts twice, once per side.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0)
        {
            cellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
        }
        // Start left 5, end left 5 and spacing 4 give paddings of 6.
        float paddings = (float)(cellSettings.StartRange().GetLeft() + cellSettings.EndRange().GetLeft() - cellSpacing);
        float contentLeft = (cellSettings as CellLayout2).GetContentLeft();
        // With content left 50, bounds X 30 and paddings 6, the width becomes 14.
        LayoutContext.SetBoundsWidth(contentLeft - LayoutContext.GetBounds().X - paddings);
    }

    /// <summary>
    /// Returns width unchanged unless one of the caps below applies.
    /// </summary>
    private double GetAvailableWidth(double width, IHasIdentity item)
    {
        ParagraphBase paraItem = item as ParagraphBase;
        // A FieldWrapper is replaced by its target so that the owning paragraph can be found.
        if (item is FieldWrapper)
        {
            paraItem = (item as FieldWrapper).GetTarget() as ParagraphBase;
        }
        Paragraph paragraph = paraItem.OwnerParagraph;
        // For inline content-control content, the paragraph is three owners up.
        if (paraItem.Owner is SDTInlineContent)
        {
            paragraph = paraItem.Owner.Owner.Owner as Paragraph;
        }

        // A non-picture wider than a positive client width is capped to the client width. This
        // happens for any tier other than Medium and High, and for High only inside table cell
        // text. Medium is never capped here.
        if (!(item is DocPicture))
        {
            RectangleF clientBounds = PageGeometry.GetClientBounds();
            if (width > clientBounds.Width && clientBounds.Width > 0)
            {
                CpuTier tier = (LayoutState as LayoutContext2).GetDocumentSettings().GetTier();
                if (tier != CpuTier.Medium && tier != CpuTier.High)
                    return clientBounds.Width;
                if (tier == CpuTier.High && IsInTableCellText())
                    return clientBounds.Width;
            }
        }

        DocPicture picture = item as DocPicture;
        // For in-cell pictures under a page limit, the width is capped to the client size plus the
        // cell's start range. Horizontal text compares against page width plus the right range;
        // vertical text compares against page height plus the bottom range.
        if (picture != null && picture.LayoutInCell && GetLayoutOptions().LimitToPage())
        {
            CellFormat2 cellFormat = (paragraph.Owner as TableCell).LayoutData;
            if (width > PageGeometry.GetPageBounds().Width + cellFormat.StartRange().GetRight() && !GetLayoutOptions().IsVerticalText())
            {
                return PageGeometry.GetClientBounds().Width + cellFormat.StartRange().GetRight();
            }
            if (width > PageGeometry.GetPageBounds().Height + cellFormat.StartRange().GetBottom() && GetLayoutOptions().IsVerticalText())
            {
                return PageGeometry.GetClientBounds().Height + cellFormat.StartRange().GetBottom();
            }
        }
        return width;
    }

    /// <summary>
    /// Expects at least two elements and a FieldWrapper first. The first element's target supplies
    /// the markers, which go to each fragment's marker list according to where the second
    /// fragment's text begins.
    /// </summary>
    private void SplitTextRuns(DocElement[] elements)
    {
        if (elements == null)
            return;

        TextRange textRange = (elements[0] as FieldWrapper).GetTarget() as TextRange;
        if (textRange == null || textRange.LayoutData == null || !(textRange.LayoutData as BlockSpacing).HasMarkers())
            return;

        string firstText = null;
        if (elements[0] is FieldWrapper)
            firstText = (elements[0] as FieldWrapper).GetText();
        else if (elements[0] is TextRange)
            firstText = (elements[0] as TextRange).TextToSplit;

        string secondText = null;
        if (elements[1] is FieldWrapper)
            secondText = (elements[1] as FieldWrapper).GetText();
        else if (elements[1] is TextRange)
            secondText = (elements[1] as TextRange).TextToSplit;

        // An empty first fragment leaves everything to the second, which takes the markers of its
        // own target.
        if (string.IsNullOrEmpty(firstText))
        {
            (elements[1] as FieldWrapper).GetMarkerList().AddRange((((elements[1] as FieldWrapper).GetTarget() as TextRange).LayoutData as BlockSpacing).GetMarkers());
            return;
        }
        // An empty second fragment distributes nothing.
        if (string.IsNullOrEmpty(secondText))
            return;

        List<MarkerState> markers = (textRange.LayoutData as BlockSpacing).GetMarkers();
        // The split point is the last occurrence of the second text. In "HelloWorld" with second
        // text "World", it is 5.
        int splitIndex = textRange.Text.LastIndexOf(secondText);
        int index = 0;
        // Skips markers whose position is below the split, so this assumes ascending positions. A
        // marker exactly at the split goes to the second fragment.
        while (index < markers.Count && splitIndex > markers[index].Width())
        {
            index++;
        }
        // If no marker falls at or after the split, all go to the first fragment.
        if (index >= markers.Count)
        {
            (elements[0] as FieldWrapper).GetMarkerList().AddRange(markers);
            return;
        }

        List<MarkerState> secondMarkers = new List<MarkerState>();
        secondMarkers.AddRange(markers.GetRange(index, markers.Count - index));
        // Rebases positions to the second fragment's start: position 7 with split 5 becomes 2.
        for (int i = secondMarkers.Count - 1; i >= 0; i--)
        {
            MarkerState marker = secondMarkers[i];
            marker.SetWidth(marker.Width() - splitIndex);
        }
        (elements[1] as FieldWrapper).GetMarkerList().AddRange(secondMarkers);

        List<MarkerState> firstMarkers = new List<MarkerState>();
        // The leading markers, those not handed to the second fragment, go to the first.
        firstMarkers.AddRange(markers.GetRange(0, markers.Count - secondMarkers.Count));
        (elements[0] as FieldWrapper).GetMarkerList().AddRange(firstMarkers);
    }
    #endregion
}
