/*
 * Places a floating picture that sits in a table cell, and divides a text run between two parts
 * when that run is split. The vertical and horizontal methods start from values read from the
 * owning cell's format, add the picture's own offset or alignment, and can clamp the result to a
 * cell-derived minimum. AdjustCellWidth and GetAvailableWidth read the shared GeometryHelper,
 * PageGeometry and LayoutServices state to shrink the current box or limit a position.
 * SplitTextRange gives the run's child markers to the two pieces it was cut into.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System.Drawing;

internal partial class FloatingPictureLayout : TableLayoutBase
{
    /// <summary>
    /// The base value num2 comes from the cell format. Margin and Page origins add the picture's
    /// offset to it. The Paragraph origin adds the offset to a value from the paragraph's layout
    /// box. Any other origin adds the offset to the layout area's top. For example, with num2 = 50
    /// and an offset of -20, a Margin picture gets 30, and the later clamp raises that to 50.
    /// </summary>
    private double CalculateVerticalPosition(WelriTec.Fields.DocPicture picture)
    {
        Paragraph paragraph;
        DocumentObject owner;
        double num;
        double num2;
        RectangleF layoutArea;
        VerticalOrigin verticalOrigin;
        num = 0;
        num2 = ((picture.OwnerParagraph.OwnerTextBody as TableCell).ft as CellFormat3).jvt();
        verticalOrigin = picture.VerticalOrigin;
        if ((verticalOrigin == VerticalOrigin.Margin) || (verticalOrigin == VerticalOrigin.Page))
        {
            num = num2 + picture.VerticalPosition;
        }
        else if (verticalOrigin == VerticalOrigin.Paragraph)
        {
            paragraph = picture.OwnerParagraph;
            // With no direct owning paragraph, walk up the owner chain to the nearest Paragraph
            // ancestor.
            if (paragraph == null)
            {
                owner = picture.Owner;
                while (owner != null && !(owner is Paragraph))
                {
                    owner = owner.Owner;
                }
                paragraph = owner as Paragraph;
            }
            // If no paragraph is found anywhere above the picture, fall back to the top of the
            // layout area, as for unknown origins.
            if (paragraph == null)
            {
                layoutArea = PageGeometry.xnc();
                num = layoutArea.Y + picture.VerticalPosition;
            }
            else
            {
                num = (((LayoutItem)paragraph).__n6b86b273ff34fce19d6b804e() as LayoutBox).ipy() + picture.VerticalPosition;
            }
        }
        else
        {
            layoutArea = PageGeometry.xnc();
            num = layoutArea.Y + picture.VerticalPosition;
        }
        // Pictures behind or in front of text may rise above num2. Every other wrapping style is
        // held at or below it.
        if (picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
        {
            if (num < num2)
            {
                num = num2;
            }
        }
        return num;
    }
    /// <summary>
    /// paraWidth is nvc(picture) plus the cell format's first qed and qei. num is the cell's jvr
    /// minus qed. The drawn width num2 is Width scaled by a percentage, so Width 200 at WidthScale
    /// 50 gives 100. Margin and Column origins measure from num + qed, and centering uses paraWidth
    /// minus both qed and qei. With nvc = 300 and width 100, the picture is shifted right by (300 -
    /// 100) / 2 = 100.
    /// </summary>
    private double CalculateHorizontalPosition(WelriTec.Fields.DocPicture picture)
    {
        double result = 0.0;
        IPairAccessor cellFormat = (picture.OwnerParagraph.OwnerTextBody as TableCell).ft;
        double paraWidth = this.csn().nvc(picture) + cellFormat.First().qed() + cellFormat.First().qei();
        double num = ((picture.OwnerParagraph.OwnerTextBody as TableCell).ft as CellFormat3).jvr() - cellFormat.First().qed();
        float num2 = picture.Width * picture.WidthScale / 100.0f;
        HorizontalOrigin horizontalOrigin = picture.HorizontalOrigin;
        switch (horizontalOrigin)
        {
            // Margin and Column share one branch, so they differ only in the final clamp.
            case HorizontalOrigin.Margin:
            case HorizontalOrigin.Column:
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        result = num + cellFormat.First().qed() + picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        result = num + cellFormat.First().qed();
                        break;
                    case ShapeHorizontalAlignment.Center:
                        result = num + cellFormat.First().qed() + (paraWidth - cellFormat.First().qed() - cellFormat.First().qei() - num2) / 2.0;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        result = num + cellFormat.First().qed() + (paraWidth - cellFormat.First().qed() - cellFormat.First().qei() - num2);
                        break;
                }
                break;
            case HorizontalOrigin.Page:
                // This raw offset survives only when the alignment matches none of the four cases
                // below.
                result = picture.HorizontalPosition;
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        result = num + picture.HorizontalPosition;
                        break;
                    case ShapeHorizontalAlignment.Left:
                        result = num;
                        break;
                    case ShapeHorizontalAlignment.Center:
                        // Page origin measures from num without qed, and centers across the whole
                        // paraWidth.
                        result = num + (paraWidth - num2) / 2.0;
                        break;
                    case ShapeHorizontalAlignment.Right:
                        result = num + (paraWidth - num2);
                        break;
                }
                break;
            default:
                result = num + cellFormat.First().qed() + picture.HorizontalPosition;
                break;
        }
        // Only Column-origin pictures that wrap with text are clamped, so that they start no
        // further left than num.
        if (picture.HorizontalOrigin != HorizontalOrigin.Column)
        {
            return result;
        }
        if ((picture.TextWrappingStyle == TextWrappingStyle.Behind) || (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText))
        {
            return result;
        }
        if (result < num)
        {
            result = num;
        }
        return result;
    }
    /// <summary>
    /// Runs only when the current container is a text range inside a cell whose layout area starts
    /// left of the cell's jvr value. It then calls Descent with jvr - X - padding. Example: cell
    /// spacing 2 gives 4, two qed values of 5 give padding 6, and with jvr = 100 and X = 40 the
    /// call gets 54.
    /// </summary>
    private void AdjustCellWidth()
    {
        if (GeometryHelper.Container() is TextRange)
        {
            ParagraphBase paragraphBase = GeometryHelper.Container() as TextRange;
            if (paragraphBase.OwnerParagraph != null && paragraphBase.OwnerParagraph.IsInCell)
            {
                float num;
                TableCell cell = (csr() as TextRange).OwnerParagraph.Owner as TableCell;
                CellBounds cellBounds = ((LayoutItem)cell).__n6b86b273ff34fce19d6b804e();
                RectangleF layoutArea = GeometryHelper.Bounds();
                if (layoutArea.X < (cellBounds as CellFormat3).jvr())
                {
                    // Cell spacing counts twice and is subtracted from the padding. It applies
                    // only when it is positive.
                    if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
                    {
                        num = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
                    }
                    else
                    {
                        num = 0f;
                    }
                    float padding = (float)(cellBounds.__n785f3ec7eb32f30b90cd0fcf().qed() + cellBounds.__n535fa30d7e25dd8a49f15367().qed() - num);
                    LayoutBox3 cur = GeometryHelper;
                    float num2 = (cellBounds as CellFormat3).jvr();
                    // The bounds are read again so that Descent gets the current X.
                    layoutArea = GeometryHelper.Bounds();
                    cur.Descent(num2 - layoutArea.X - padding);
                }
            }
        }
    }
    /// <summary>
    /// Returns the position unchanged unless a limit applies. For items that are not pictures, a
    /// position past a positive layout width is cut to that width. Under a Right tab it is cut only
    /// inside a nested cell, and under a Centered tab it is never cut.
    /// </summary>
    private double GetAvailableWidth(double position, LayoutItem item)
    {
        double result = position;
        Paragraph paragraph;
        RectangleF layoutArea;
        ParagraphBase paragraphBase = item as ParagraphBase;
        // A text piece stands for its source run, so its owning paragraph is found through wvi.
        if (item is TextPiece)
        {
            paragraphBase = (((TextPiece)item).wvi() as ParagraphBase);
        }
        paragraph = paragraphBase.OwnerParagraph;
        // Inside inline SDT content, the real paragraph is three owners up.
        if (paragraphBase.Owner is SDTInlineContent)
        {
            paragraph = (paragraphBase.Owner.Owner.Owner as Paragraph);
        }
        if (!(item is DocPicture))
        {
            layoutArea = PageGeometry.xnc();
            if (result > layoutArea.Width)
            {
                layoutArea = PageGeometry.xnc();
                if (layoutArea.Width > 0f)
                {
                    if ((LayoutServices as LayoutContext).iix().ilk() != TabJustification.Right
                        && (LayoutServices as LayoutContext).iix().ilk() != TabJustification.Centered)
                    {
                        layoutArea = PageGeometry.xnc();
                        return layoutArea.Width;
                    }
                    if (IsNestedInCell() && (LayoutServices as LayoutContext).iix().ilk() == TabJustification.Right)
                    {
                        layoutArea = PageGeometry.xnc();
                        return layoutArea.Width;
                    }
                }
            }
        }
        // Pictures laid out in a cell are checked against the xne area. Width plus qei is used
        // when csl's second flag is off, and height plus qej when it is on. The value returned is
        // built from the xnc area.
        if (item is DocPicture && (item as DocPicture).LayoutInCell && csl().__n5feceb66ffc86f38d952786c())
        {
            layoutArea = PageGeometry.xne();
            if (result > layoutArea.Width + (paragraph.Owner as TableCell).ft.First().qei() && !csl().__ne629fa6598d732768f7c726b())
            {
                layoutArea = PageGeometry.xnc();
                return layoutArea.Width + (paragraph.Owner as TableCell).ft.First().qei();
            }
            layoutArea = PageGeometry.xne();
            if (result > layoutArea.Height + (paragraph.Owner as TableCell).ft.First().qej() && csl().__ne629fa6598d732768f7c726b())
            {
                layoutArea = PageGeometry.xnc();
                return layoutArea.Height + (paragraph.Owner as TableCell).ft.First().qej();
            }
        }
        return result;
    }
    /// <summary>
    /// parts[0] and parts[1] are the two pieces of one run. The run's marker children are added to
    /// each piece's wvj list. Nothing is distributed when the run has no container, or when
    /// HasPositiveFirstChild is false.
    /// </summary>
    private void SplitTextRange(ITextSource[] parts)
    {
        TextRange textRange = (parts[0] as TextPiece).wvi() as TextRange;
        if (textRange == null || textRange.ft == null)
        {
            return;
        }
        LayoutContainer2 container = textRange.ft as LayoutContainer2;
        if (!container.HasPositiveFirstChild())
        {
            return;
        }
        string text;
        if (parts[0] is TextPiece)
        {
            text = ((TextPiece)parts[0]).wvg();
        }
        else if (parts[0] is TextRange)
        {
            text = ((TextRange)parts[0]).TextToSplit;
        }
        else
        {
            text = null;
        }
        string nextText;
        if (parts[1] is TextPiece)
        {
            nextText = ((TextPiece)parts[1]).wvg();
        }
        else if (parts[1] is TextRange)
        {
            nextText = ((TextRange)parts[1]).TextToSplit;
        }
        else
        {
            nextText = null;
        }
        // An empty first piece adds the children of the second piece's own run to the second
        // piece.
        if (string.IsNullOrEmpty(text))
        {
            (parts[1] as TextPiece).wvj().AddRange((((parts[1] as TextPiece).wvi() as TextRange).ft as LayoutContainer2).Children);
            return;
        }
        // If the second part has no text there is no split point, so every marker of the run
        // belongs to the first part.
        if (string.IsNullOrEmpty(nextText))
        {
            (parts[0] as TextPiece).wvj().AddRange(container.Children);
            return;
        }
        // The split point is the last occurrence of the second piece's text in the full run. For
        // "Hello world" and "world" it is 6.
        int num = textRange.Text.LastIndexOf(nextText);
        for (int num2 = 0; num2 < container.Children.Count; num2++)
        {
            // The first child at or past the split point starts the tail. Every child from that
            // index on goes to the second piece, whatever its own position.
            if (num <= container.Children[num2].zyx())
            {
                List<LayoutItem2> list = new List<LayoutItem2>();
                list.AddRange(container.Children.GetRange(num2, container.Children.Count - num2));
                for (int num3 = list.Count - 1; num3 >= 0; num3--)
                {
                    LayoutItem2 layoutItem = list[num3];
                    // Tail positions are rebased to the second piece's start, so a marker at 8
                    // becomes 2 when the split is at 6.
                    layoutItem.zyy(layoutItem.zyx() - num);
                }
                (parts[1] as TextPiece).wvj().AddRange(list);
                List<LayoutItem2> list2 = new List<LayoutItem2>();
                // The first part gets the leading markers, as many as stayed before the split.
                // They keep their positions, since the first part starts where the run starts.
                list2.AddRange(container.Children.GetRange(0, container.Children.Count - list.Count));
                (parts[0] as TextPiece).wvj().AddRange(list2);
                return;
            }
        }
        // No marker at or after the split point: all belong to the first part.
        (parts[0] as TextPiece).wvj().AddRange(container.Children);
    }
}
