/*
 * Works out where a picture sits inside a table cell, caps content extents to page metrics, and
 * splits punctuation marks between two text parts. The vertical and horizontal position methods
 * pick a base from the picture's origin and alignment and add half the offset. For wrapping styles
 * other than Behind and InFrontOfText they then keep the picture within the cell. A centerOnOffset
 * flag takes the half offset off again at the end. AdjustCellSpacingOffset sets the current layout
 * context's right edge from cell insets and spacing, and MergeTextRanges hands the first item's
 * marks to the two items around the point where the second text last appears.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Tables;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal partial class BookmarkLayoutChecker : LayoutBase2
{
    /// <summary>
    /// Passes false, so the result keeps the half offset that the core method adds.
    /// </summary>
    private double GetVerticalPosition(WelriTec.Fields.DocPicture picture, double offset)
    {
        return GetVerticalPositionCore(picture, offset, false);
    }

    /// <summary>
    /// Walks up the Owner chain to the nearest TableCell and returns null if the chain ends first,
    /// including when owner starts as null.
    /// </summary>
    private static WelriTec.TableCell FindOwnerCell(WelriTec.DocumentObject owner)
    {
        while (owner != null && !(owner is WelriTec.TableCell))
        {
            owner = owner.Owner;
        }

        return owner as WelriTec.TableCell;
    }

    /// <summary>
    /// Example with origin Page, cellTop 100, VerticalPosition 20, offset 10 and a wrapping style
    /// that clamps: 100+20+5 gives 125, which is not above cellTop, so 125 is returned, or 120 with
    /// centerOnOffset. With VerticalPosition -30 the value 75 is clamped to 100, or to 95 with the
    /// flag.
    /// </summary>
    private double GetVerticalPositionCore(WelriTec.Fields.DocPicture picture, double offset, bool centerOnOffset)
    {
        double position = 0d;
        // The picture is expected to sit in a table cell, because ownerCell is dereferenced on the
        // next line. An owner paragraph gives the cell directly through its text body, and
        // otherwise the Owner chain is searched.
        WelriTec.TableCell ownerCell = picture.OwnerParagraph != null
            ? picture.OwnerParagraph.OwnerTextBody as WelriTec.TableCell
            : FindOwnerCell(picture.Owner);
        double cellTop = (ownerCell.hi as CellLayout).pfr();
        WelriTec.Documents.VerticalOrigin origin = picture.VerticalOrigin;
        switch (origin)
        {
            // Margin and Page are both measured from cellTop, not from the page bounds.
            case WelriTec.Documents.VerticalOrigin.Margin:
            case WelriTec.Documents.VerticalOrigin.Page:
                position = cellTop + picture.VerticalPosition;
                break;

            case WelriTec.Documents.VerticalOrigin.Paragraph:
                WelriTec.Documents.Paragraph paragraph = picture.OwnerParagraph;
                // With no owner paragraph, the code searches the Owner chain for the nearest
                // Paragraph, in the same way FindOwnerCell searches for cells.
                if (paragraph == null)
                {
                    WelriTec.DocumentObject owner = picture.Owner;
                    while (owner != null && !(owner is WelriTec.Documents.Paragraph))
                    {
                        owner = owner.Owner;
                    }

                    paragraph = owner as WelriTec.Documents.Paragraph;
                }

                if (paragraph != null)
                {
                    position = (((DocumentElement2)paragraph).__n6b86b273ff34fce19d6b804e() as BoxMetrics).pde() + picture.VerticalPosition;
                }
                else
                {
                    // If no paragraph is found, the base falls back to the Y of the tnp rectangle,
                    // the same base the default case uses.
                    System.Drawing.RectangleF pageBounds = PageMetrics.tnp();
                    position = pageBounds.Y + picture.VerticalPosition;
                }

                break;

            default:
                System.Drawing.RectangleF bounds = PageMetrics.tnp();
                position = bounds.Y + picture.VerticalPosition;
                break;
        }

        // The half offset is added for every origin before clamping, so the clamp compares against
        // the shifted value.
        position += offset / 2d;

        if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
            && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
        {
            if (position < cellTop)
            {
                // When the value is clamped, centerOnOffset gives cellTop minus half the offset,
                // which is what the unclamped branch would also subtract. Without the flag the
                // result is exactly cellTop.
                position = centerOnOffset ? cellTop - offset / 2d : cellTop;
            }
            else if (centerOnOffset)
            {
                position -= offset / 2d;
            }

            return position;
        }

        // Behind and InFrontOfText pictures are never clamped and only lose the half offset when
        // the flag asks for it.
        if (centerOnOffset)
        {
            position -= offset / 2d;
        }

        return position;
    }

    /// <summary>
    /// Passes false, so the half offset added in the core method stays in the result.
    /// </summary>
    private double GetHorizontalPosition(WelriTec.Fields.DocPicture picture, double offset)
    {
        return GetHorizontalPositionCore(picture, offset, false);
    }

    /// <summary>
    /// Requires an owner paragraph whose text body is a TableCell and whose third Owner up is a
    /// Table, since both casts are used without checks.
    /// </summary>
    private double GetHorizontalPositionCore(WelriTec.Fields.DocPicture picture, double offset, bool centerOnOffset)
    {
        double position = 0d;
        WelriTec.TableCell cell = picture.OwnerParagraph.OwnerTextBody as WelriTec.TableCell;
        CellPadding padding = cell.hi;
        double cellWidth = cell.LayoutWidth;
        // cellLeft subtracts the padding's iqg from pfp. The Margin, Column and default cases add
        // that iqg back.
        double cellLeft = (cell.hi as CellLayout).pfp() - padding.__ne29c9c180c6279b0b02abd6a().iqg();
        System.Drawing.RectangleF tableBounds = ((WelriTec.Table)picture.OwnerParagraph.Owner.Owner.Owner).TableBounds;
        // WidthScale is a percentage, so a Width of 200 at scale 50 gives 100.
        double pictureWidth = picture.Width * picture.WidthScale / 100f;
        switch (picture.HorizontalOrigin)
        {
            case WelriTec.Documents.HorizontalOrigin.Margin:
            case WelriTec.Documents.HorizontalOrigin.Column:
                // Alignment is measured within cellWidth minus both iqg and iql. For Center with
                // cellLeft 50, iqg 5, iql 5, cellWidth 200, pictureWidth 100 and offset 10:
                // 55+(200-5-5-100+10)/2 gives 105. Alignment values not listed here leave position
                // at 0.
                switch (picture.HorizontalAlignment)
                {
                    case WelriTec.ShapeHorizontalAlignment.None:
                        position = cellLeft + padding.__ne29c9c180c6279b0b02abd6a().iqg() + picture.HorizontalPosition + offset / 2d;
                        break;

                    case WelriTec.ShapeHorizontalAlignment.Left:
                        position = cellLeft + padding.__ne29c9c180c6279b0b02abd6a().iqg();
                        break;

                    case WelriTec.ShapeHorizontalAlignment.Center:
                        position = cellLeft + padding.__ne29c9c180c6279b0b02abd6a().iqg() + (cellWidth - padding.__ne29c9c180c6279b0b02abd6a().iqg() - padding.__ne29c9c180c6279b0b02abd6a().iql() - pictureWidth + offset) / 2d;
                        break;

                    case WelriTec.ShapeHorizontalAlignment.Right:
                        position = cellLeft + padding.__ne29c9c180c6279b0b02abd6a().iqg() + (cellWidth - padding.__ne29c9c180c6279b0b02abd6a().iqg() - padding.__ne29c9c180c6279b0b02abd6a().iql() - pictureWidth + offset);
                        break;
                }

                break;

            case WelriTec.Documents.HorizontalOrigin.Page:
                // Each listed alignment below overwrites this value, so it only stands for
                // alignment values that are not matched.
                position = picture.HorizontalPosition + offset / 2d;
                switch (picture.HorizontalAlignment)
                {
                    case WelriTec.ShapeHorizontalAlignment.None:
                        position = cellLeft + picture.HorizontalPosition + offset / 2d;
                        break;

                    case WelriTec.ShapeHorizontalAlignment.Left:
                        position = cellLeft;
                        break;

                    case WelriTec.ShapeHorizontalAlignment.Center:
                        // The Page origin centers over the full cellWidth with no padding. With
                        // cellLeft 50, cellWidth 200, pictureWidth 100 and offset 10:
                        // 50+(200-100+10)/2 gives 105.
                        position = cellLeft + (cellWidth - pictureWidth + offset) / 2d;
                        break;

                    case WelriTec.ShapeHorizontalAlignment.Right:
                        position = cellLeft + (cellWidth - pictureWidth + offset);
                        break;
                }

                break;

            default:
                // Any other origin is placed like Margin with alignment None.
                position = cellLeft + padding.__ne29c9c180c6279b0b02abd6a().iqg() + picture.HorizontalPosition + offset / 2d;
                break;
        }

        if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
            && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
        {
            // A picture that starts left of the cell, or whose width minus offset exceeds
            // cellWidth, snaps to cellLeft. Otherwise an overflowing right edge is pulled back:
            // with cellLeft 50, cellWidth 200, pictureWidth 100, offset 10 and position 180, the
            // edge 270 exceeds 250, so position becomes 160. When the width minus offset equals
            // cellWidth exactly, neither branch runs.
            if (position < cellLeft || pictureWidth - offset > cellWidth)
            {
                position = cellLeft;
            }
            else if (pictureWidth - offset < cellWidth && position + pictureWidth - offset > cellLeft + cellWidth)
            {
                position = cellLeft + cellWidth - pictureWidth + offset;
            }
        }

        if (centerOnOffset)
        {
            position -= offset / 2d;
        }

        return position;
    }

    /// <summary>
    /// Acts only when the current context's owner is a TextRange that has an owner paragraph inside
    /// a cell. Otherwise the method returns without changes.
    /// </summary>
    private void AdjustCellSpacingOffset()
    {
        if (!(CurrentLayoutContext.Owner() is WelriTec.Fields.TextRange))
        {
            return;
        }

        if ((CurrentLayoutContext.Owner() as WelriTec.Fields.TextRange).OwnerParagraph == null)
        {
            return;
        }

        if (!(CurrentLayoutContext.Owner() as WelriTec.Fields.TextRange).OwnerParagraph.IsInCell)
        {
            return;
        }

        WelriTec.TableCell cell = (oyk() as WelriTec.Fields.TextRange).OwnerParagraph.Owner as WelriTec.TableCell;
        CellFormat2 miCell = ((DocumentElement2)cell).__n6b86b273ff34fce19d6b804e();
        System.Drawing.RectangleF cellBounds = CurrentLayoutContext.Box();
        // Continues only when the context box starts left of the cell's pfp value.
        if (!(cellBounds.X < (miCell as CellLayout).pfp()))
        {
            return;
        }

        // Spacing counts twice CellSpacingEx when that is positive, and zero otherwise.
        float cellSpacing = 0f;
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            cellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }

        // Example: iqg values of 5 and 3 with CellSpacingEx 1 give an inset of 5+3-2, which is 6.
        float inset = (float)(miCell.__ne29c9c180c6279b0b02abd6a().iqg() + miCell.__nc6f3ac57944a531490cd3990().iqg() - cellSpacing);
        LayoutItem context = CurrentLayoutContext;
        float cellLeft = (miCell as CellLayout).pfp();
        System.Drawing.RectangleF box = CurrentLayoutContext.Box();
        // With cellLeft 100, a box X of 90 and an inset of 6, RightEdge receives 4.
        context.RightEdge(cellLeft - box.X - inset);
    }

    /// <summary>
    /// A FieldResult is unwrapped through mmo to its ParagraphBase. For inline SDT content, the
    /// paragraph is taken three owners up instead of from OwnerParagraph.
    /// </summary>
    private double GetContentExtent(double extent, DocumentElement2 element)
    {
        WelriTec.Fields.ParagraphBase paragraphItem = element as WelriTec.Fields.ParagraphBase;
        if (element is FieldResult)
        {
            paragraphItem = (element as FieldResult).mmo() as WelriTec.Fields.ParagraphBase;
        }

        WelriTec.Documents.Paragraph paragraph = paragraphItem.OwnerParagraph;
        if (paragraphItem.Owner is WelriTec.Documents.SDTInlineContent)
        {
            paragraph = paragraphItem.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
        }

        // Non-picture extents wider than a positive tnp width are capped to that width unless the
        // page style's ewi is Right or Center. Right is still capped when adxj() is true, and
        // Center is never capped here.
        if (!(element is WelriTec.Fields.DocPicture))
        {
            if (extent > PageMetrics.tnp().Width && PageMetrics.tnp().Width > 0f)
            {
                LayoutPage page = oxx as LayoutPage;
                if (page.Style2().ewi() != ItemKind.Right && page.Style2().ewi() != ItemKind.Center)
                {
                    return PageMetrics.tnp().Width;
                }

                if (adxj() && page.Style2().ewi() == ItemKind.Right)
                {
                    return PageMetrics.tnp().Width;
                }
            }
        }

        WelriTec.Fields.DocPicture picture = element as WelriTec.Fields.DocPicture;
        // For pictures laid out in a cell, the test compares against tnq plus the cell's iql or
        // iqn, but the cap it returns is built from tnp. Width is checked when the __n4ec flag is
        // false and height when it is true.
        if (picture != null && picture.LayoutInCell && oye().__n5feceb66ffc86f38d952786c())
        {
            if (extent > PageMetrics.tnq().Width + (paragraph.Owner as WelriTec.TableCell).hi.__ne29c9c180c6279b0b02abd6a().iql()
                && !oye().__n4ec9599fc203d176a301536c())
            {
                return PageMetrics.tnp().Width + (paragraph.Owner as WelriTec.TableCell).hi.__ne29c9c180c6279b0b02abd6a().iql();
            }

            if (extent > PageMetrics.tnq().Height + (paragraph.Owner as WelriTec.TableCell).hi.__ne29c9c180c6279b0b02abd6a().iqn()
                && oye().__n4ec9599fc203d176a301536c())
            {
                return PageMetrics.tnp().Height + (paragraph.Owner as WelriTec.TableCell).hi.__ne29c9c180c6279b0b02abd6a().iqn();
            }
        }

        return extent;
    }

    /// <summary>
    /// Expects at least two items. Example: tr.Text "hello world" with secondText "world" gives a
    /// split point of 6. Marks at ewq 2, 7 and 9 then send 7 and 9, shifted to 1 and 3, to the
    /// second item, and 2 stays with the first.
    /// </summary>
    private void MergeTextRanges(ColumnLayoutInfo[] items)
    {
        if (items == null)
        {
            return;
        }

        // The first item is a FieldResult or a TextRange, as checked further down.
        WelriTec.Fields.TextRange tr = items[0] is FieldResult
            ? (items[0] as FieldResult).mmo() as WelriTec.Fields.TextRange
            : items[0] as WelriTec.Fields.TextRange;
        // Stops when the first item yields no TextRange or that TextRange has no hi.
        if (tr == null || tr.hi == null)
        {
            return;
        }

        BreakStyleInfo info = tr.hi as BreakStyleInfo;
        // Continues only when ewe() on the break info is true.
        if (!info.ewe())
        {
            return;
        }

        string firstText;
        if (items[0] is FieldResult)
        {
            firstText = (items[0] as FieldResult).mmn();
        }
        else if (items[0] is WelriTec.Fields.TextRange)
        {
            firstText = (items[0] as WelriTec.Fields.TextRange).TextToSplit;
        }
        else
        {
            firstText = null;
        }

        string secondText;
        if (items[1] is FieldResult)
        {
            secondText = (items[1] as FieldResult).mmn();
        }
        else if (items[1] is WelriTec.Fields.TextRange)
        {
            secondText = (items[1] as WelriTec.Fields.TextRange).TextToSplit;
        }
        else
        {
            secondText = null;
        }

        // With no first text, the second item takes every mark from its own TextRange's break info
        // rather than from the first item's.
        if (string.IsNullOrEmpty(firstText))
        {
            (items[1] as FieldResult).mmp().AddRange((((items[1] as FieldResult).mmo() as WelriTec.Fields.TextRange).hi as BreakStyleInfo).ewd());
            return;
        }

        if (string.IsNullOrEmpty(secondText))
        {
            return;
        }

        // If secondText does not occur, the index is -1, so the first mark whose ewq is at least
        // -1 starts the moved range and each moved mark's ewq rises by 1.
        int lastMatchIndex = tr.Text.LastIndexOf(secondText);
        // Marks are scanned in list order, and the first one not before the split point decides
        // the cut. If every mark lies before it, all stay with the first part.
        for (int i = 0; i < info.ewd().Count; i++)
        {
            if (lastMatchIndex > info.ewd()[i].ewq())
            {
                continue;
            }

            System.Collections.Generic.List<PunctuationMark> moved = new System.Collections.Generic.List<PunctuationMark>();
            moved.AddRange(info.ewd().GetRange(i, info.ewd().Count - i));
            // Subtracting the split point makes each moved ewq relative to the start of the second
            // text.
            for (int index = moved.Count - 1; index >= 0; index--)
            {
                PunctuationMark mark = moved[index];
                mark.ewq(mark.ewq() - lastMatchIndex);
            }

            (items[1] as FieldResult).mmp().AddRange(moved);
            System.Collections.Generic.List<PunctuationMark> kept = new System.Collections.Generic.List<PunctuationMark>();
            // The first part keeps the marks before index i.
            kept.AddRange(info.ewd().GetRange(0, info.ewd().Count - moved.Count));
            (items[0] as FieldResult).mmp().AddRange(kept);
            return;
        }

        (items[0] as FieldResult).mmp().AddRange(info.ewd());
    }
}
