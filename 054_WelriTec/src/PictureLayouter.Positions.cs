/*
 * Places floating pictures whose anchor paragraph sits in a table cell, measuring positions from
 * the cell's content box rather than the page. The vertical and horizontal helpers read the cell's
 * CellLayoutInfo and padding through aec, then clamp results to the cell's content edges in some
 * cases. ApplyCellSpacingOffset shifts PageBounds for text ranges that start left of a cell's
 * content area. ComputeAvailableWidth caps an item's width to the client area or cell, and
 * LayoutContent splits an element, measures it, hands the fitted part to LayoutPicture and records
 * LayoutStatus and SplitRemainder.
 */
#region Imports

using System;
using System.Drawing;

using WelriTec;
using Spire.Layouting;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;
#endregion

internal partial class PictureLayouter : LayoutBase
{
    /// <summary>
    /// Margin and Page origins are both offsets from the cell content top. The result is clamped to
    /// that top, so with cellTop 100 and VerticalPosition -20 the computed 80 returns as 100. The
    /// anchor paragraph's OwnerTextBody must be a TableCell with CellLayoutInfo, or the chained
    /// member access throws.
    /// </summary>
    private double ComputeVerticalPosition(DocPicture picture)
    {
        double position = 0;
        double cellTop = ((picture.GetAnchorParagraph().OwnerTextBody as TableCell).LayoutInfo as CellLayoutInfo).GetContentTop();

        switch (picture.VerticalOrigin)
        {
            case VerticalOrigin.Margin:
            case VerticalOrigin.Page:
                position = cellTop + picture.VerticalPosition;
                break;
            // Uses the owning paragraph, walking up the Owner chain if needed, and falls back to
            // the client area top when no paragraph is found.
            case VerticalOrigin.Paragraph:
                {
                    Paragraph paragraph = picture.OwnerParagraph;
                    if (paragraph == null)
                    {
                        DocumentObject owner = picture.Owner;
                        while (owner != null && !(owner is Paragraph))
                        {
                            owner = owner.Owner;
                        }
                        paragraph = owner as Paragraph;
                    }

                    if (paragraph == null)
                    {
                        RectangleF clientArea = LayoutGeometry.GetClientArea();
                        position = clientArea.Y + picture.VerticalPosition;
                    }
                    else
                    {
                        position = (((LayoutElement2)paragraph).GetLayoutInfo() as ParagraphLayoutInfo).GetTop() + picture.VerticalPosition;
                    }
                    break;
                }
            default:
                {
                    RectangleF clientArea = LayoutGeometry.GetClientArea();
                    position = clientArea.Y + picture.VerticalPosition;
                    break;
                }
        }

        return position < cellTop ? cellTop : position;
    }

    private double ComputeHorizontalPosition(DocPicture picture)
    {
        double position = 0;
        // cellLeft is the content left minus the left padding, so cellLeft plus GetLeft() is the
        // content left again.
        LayoutContainer2 cellLayout = (picture.GetAnchorParagraph().OwnerTextBody as TableCell).aec;

        // Adding and later subtracting both paddings leaves the painter's value X. With X 200 and
        // Width 50, Center places the picture at content left plus 75.
        double availableWidth = GetPainter().GetAvailableHeight(picture) + cellLayout.Primary().GetLeft() + cellLayout.Primary().GetRight();
        double cellLeft = ((picture.GetAnchorParagraph().OwnerTextBody as TableCell).LayoutInfo as CellLayoutInfo).GetContentLeft() - cellLayout.Primary().GetLeft();

        switch (picture.HorizontalOrigin)
        {
            case HorizontalOrigin.Margin:
            case HorizontalOrigin.Column:
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        position = cellLeft + cellLayout.Primary().GetLeft() + picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        position = cellLeft + cellLayout.Primary().GetLeft();
                        break;
                    case ShapeHorizontalAlignment.Center:
                        position = cellLeft + cellLayout.Primary().GetLeft() + (availableWidth - cellLayout.Primary().GetLeft() - cellLayout.Primary().GetRight() - picture.Width) / 2;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        position = cellLeft + cellLayout.Primary().GetLeft() + (availableWidth - cellLayout.Primary().GetLeft() - cellLayout.Primary().GetRight() - picture.Width);
                        break;
                }
                break;
            // The Page origin measures from cellLeft without padding, and it uses the full
            // availableWidth for Center and Right.
            case HorizontalOrigin.Page:
                position = picture.HorizontalPosition;
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        position = cellLeft + picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        position = cellLeft;
                        break;
                    case ShapeHorizontalAlignment.Center:
                        position = cellLeft + (availableWidth - picture.Width) / 2;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        position = cellLeft + (availableWidth - picture.Width);
                        break;
                }
                break;
            default:
                position = cellLeft + cellLayout.Primary().GetLeft() + picture.HorizontalPosition;
                break;
        }

        // Only Column-origin pictures that take part in text flow are pulled back to cellLeft.
        // Behind and in-front pictures may stick out to the left.
        if (picture.HorizontalOrigin == HorizontalOrigin.Column
            && picture.TextWrappingStyle != TextWrappingStyle.Behind
            && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && position < cellLeft)
        {
            position = cellLeft;
        }

        return position;
    }

    private void ApplyCellSpacingOffset()
    {
        // Applies only when the owner is a TextRange in a cell paragraph whose bounds begin left
        // of the cell content.
        if (!(PageBounds.Owner() is TextRange))
            return;
        if ((PageBounds.Owner() as TextRange).OwnerParagraph == null)
            return;
        if (!(PageBounds.Owner() as TextRange).OwnerParagraph.IsInCell)
            return;

        TableCell cell = (Host() as TextRange).OwnerParagraph.Owner as TableCell;
        LayoutContainer2 cellLayout = cell.aec;
        RectangleF bounds = PageBounds.Bounds();
        if (!(bounds.X < (cellLayout as CellLayoutInfo).GetContentLeft()))
            return;

        float cellspace = 0f;
        // Positive cell spacing is doubled, and zero or negative spacing adds nothing.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            cellspace = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }

        float width = (float)(cellLayout.Primary().GetLeft() + cellLayout.GetBorders().GetLeft() - cellspace);
        // Example: content left 50, X 40, left padding 5, left border 1 and spacing 2 give
        // cellspace 4 and width 2, so Leading receives 8.
        PageBounds.Leading((cellLayout as CellLayoutInfo).GetContentLeft() - PageBounds.Bounds().X - width);
    }

    private double ComputeAvailableWidth(double width, LayoutElement2 item)
    {
        // A TextSegment is resolved to its Source. Inside SDTInlineContent the paragraph is three
        // Owner steps up.
        ParagraphBase paragraphItem = item as ParagraphBase;
        if (item is TextSegment)
        {
            paragraphItem = (item as TextSegment).Source as ParagraphBase;
        }

        Paragraph paragraph = paragraphItem.OwnerParagraph;
        if (paragraphItem.Owner is SDTInlineContent)
        {
            paragraph = paragraphItem.Owner.Owner.Owner as Paragraph;
        }

        // Non-picture items wider than a positive client area are capped to its width. Under
        // Centered justification, or Right justification outside table cell text, they keep their
        // width.
        if (!(item is DocPicture) && width > LayoutGeometry.GetClientArea().Width)
        {
            RectangleF clientArea = LayoutGeometry.GetClientArea();
            if (clientArea.Width > 0f)
            {
                if ((LayoutContext as SectionLayouter).Options.Justification == TabJustification.Right
                    || (LayoutContext as SectionLayouter).Options.Justification == TabJustification.Centered)
                {
                    if (IsInTableCellText() && (LayoutContext as SectionLayouter).Options.Justification == TabJustification.Right)
                    {
                        return LayoutGeometry.GetClientArea().Width;
                    }
                }
                else
                {
                    return LayoutGeometry.GetClientArea().Width;
                }
            }
        }

        // Fixed-height in-cell pictures that are not collapsed are capped at the client width plus
        // the cell's right padding once they exceed the layout width plus that padding. The
        // collapsed case applies the same test to heights and bottom padding and returns a
        // client-area height.
        if (item is DocPicture && (item as DocPicture).LayoutInCell && ejc().HasFixedHeight
            && width > LayoutGeometry.GetLayoutArea().Width + (paragraph.Owner as TableCell).aec.Primary().GetRight()
            && !ejc().IsCollapsed)
        {
            return LayoutGeometry.GetClientArea().Width + (paragraph.Owner as TableCell).aec.Primary().GetRight();
        }

        if (item is DocPicture && (item as DocPicture).LayoutInCell && ejc().HasFixedHeight
            && width > LayoutGeometry.GetLayoutArea().Height + (paragraph.Owner as TableCell).aec.Primary().GetBottom()
            && ejc().IsCollapsed)
        {
            return LayoutGeometry.GetClientArea().Height + (paragraph.Owner as TableCell).aec.Primary().GetBottom();
        }

        return width;
    }

    private void LayoutContent(ISplittable element, float maxWidth)
    {
        ISplittable[] stringsplitresult = null;

        // Tab stop layout does no splitting. The whole element is the fitted part, with no
        // remainder.
        if (ejc() is TabStopLayout)
        {
            stringsplitresult = new ISplittable[] { element, null };
        }
        else
        {
            RectangleF clientArea = LayoutGeometry.GetClientArea();
            RectangleF lastBounds = (LayoutContext as SectionLayouter).LastBounds;
            stringsplitresult = element.Split(GetPainter(), clientArea.Size, lastBounds.Width, maxWidth);
        }

        // Set before the null check, so a split that returns null leaves the layout NotFitted.
        LayoutStatus = LayoutState.NotFitted;
        if (stringsplitresult == null)
            return;

        string text;
        if (stringsplitresult[0] is TextSegment)
            text = (stringsplitresult[0] as TextSegment).GetText();
        else if (stringsplitresult[0] is TextRange)
            text = (stringsplitresult[0] as TextRange).TextToSplit;
        else
            text = null;

        SizeF size;
        // Empty text still measures a fixed string in the range's formatting and keeps only its
        // height, so the line keeps a height but takes no width.
        if (string.IsNullOrEmpty(text))
        {
            TextRange textRange;
            if (element is TextRange)
                textRange = element as TextRange;
            else if (element is TextSegment && (element as TextSegment).Source is TextRange)
                textRange = (element as TextSegment).Source as TextRange;
            else
                textRange = null;

            size = GetPainter().MeasureText(textRange, ClipboardData.GetString("", 11));
            size.Width = 0f;
        }
        else
        {
            size = stringsplitresult[0].Measure(GetPainter());
        }

        if (!LayoutGeometry.CanFit(size))
        {
            // Marker text that does not fit stays NotFitted and is flagged as overflowing only
            // when taller than the client area.
            if (ContainsMarkerText())
            {
                LayoutStatus = LayoutState.NotFitted;
                IsOverflowing = size.Height > LayoutGeometry.GetClientArea().Height;
                return;
            }

            // An empty segment that does not fit is widened to the full client width.
            if (stringsplitresult[0] is TextSegment && string.IsNullOrEmpty((stringsplitresult[0] as TextSegment).GetText()))
            {
                size.Width = LayoutGeometry.GetClientArea().Width;
            }
        }

        LayoutPicture(size, stringsplitresult[0]);

        // Auto-size layouts are always marked Splitted, even when the remainder is null.
        if (ejc().IsAutoSize || stringsplitresult[1] != null)
        {
            SplitRemainder = stringsplitresult[1];
            LayoutStatus = LayoutState.Splitted;
        }
        else
        {
            LayoutStatus = LayoutState.Fitted;
        }
    }
}
