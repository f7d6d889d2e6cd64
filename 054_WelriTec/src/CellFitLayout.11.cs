/*
 * Computes positions and widths for content laid out inside a table cell. GetVerticalPosition and
 * GetHorizontalPosition place a floating picture against a cell, page, paragraph or column origin,
 * and keep wrapped pictures from starting before a cell edge value. ApplyCellSpacing passes a
 * spacing-adjusted width to base.csy for a text range inside a cell. GetTabAdjustedWidth caps a
 * requested width to the current bounds. LayoutSegment splits a segment into a placed part and a
 * remainder, recording the outcome in csv and csw.
 */
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;
using Spire.Layouting;
using WelriTec.Collections;

using WelriTec.Fields.Shapes;

internal partial class CellFitLayout : TableLayoutBase
{
    // Methods
    private double GetVerticalPosition(DocPicture picture)
    {
        // The picture's paragraph must sit directly in a TableCell; otherwise cell is null and the
        // next line throws a NullReferenceException.
        TableCell cell = picture.OwnerParagraph.OwnerTextBody as TableCell;
        // y is both the base for Margin and Page origins and the floor applied at the end.
        double y = (cell.fp as CellLayoutInfo2).bkr();
        VerticalOrigin vertOrigin = picture.VerticalOrigin;
        double num5 = 0.0;
        Paragraph paragraph = null;
        switch (vertOrigin)
        {
            case VerticalOrigin.Margin:
            case VerticalOrigin.Page:
                // Margin and Page both offset from the cell value y, not from a page top.
                num5 = y + picture.VerticalPosition;
                break;

            case VerticalOrigin.Paragraph:
                {
                    paragraph = picture.OwnerParagraph;
                    if (paragraph == null)
                    {
                        // With no direct owning paragraph, walk up the owner chain to the nearest
                        // Paragraph ancestor, if any.
                        DocumentObject owner = picture.Owner;
                        while (owner != null && !(owner is Paragraph))
                        {
                            owner = owner.Owner;
                        }
                        paragraph = owner as Paragraph;
                    }
                    if (paragraph != null)
                    {
                        num5 = ((((LayoutItem2)paragraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).hfw()) + picture.VerticalPosition;
                    }
                    else
                    {
                        // No paragraph was found, so the Y of the rectangle from base.ctc.sng()
                        // serves as the origin, as in the default case.
                        RectangleF rectf = base.ctc.sng();
                        num5 = rectf.Y + picture.VerticalPosition;
                    }
                    break;
                }

            default:
                {
                    RectangleF rectf = base.ctc.sng();
                    num5 = rectf.Y + picture.VerticalPosition;
                    break;
                }
        }
        // Pictures that wrap with text are floored at y, so a negative offset cannot lift them
        // above it; for example y = 100 and position -20 gives 80, clamped to 100, while Behind or
        // InFrontOfText keeps 80.
        if ((picture.TextWrappingStyle != TextWrappingStyle.Behind) && (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText) && (num5 < y))
        {
            num5 = y;
        }
        return num5;
    }

    private double GetHorizontalPosition(DocPicture picture)
    {
        CellBoundsInfo fp;
        double num2;
        double num3;
        double num4 = 0.0;
        TableCell cell = picture.OwnerParagraph.OwnerTextBody as TableCell;
        fp = cell.fp;
        // num3 is the span from lht widened by the two values on both sides, and num2 is bkp
        // pulled back by the first of them, so Page alignment uses the wider span from the earlier
        // start.
        num3 = ctm().lht((DocumentObject)picture) + fp.__n4a44dc15364204a80fe80e90().mvd() + fp.__n4a44dc15364204a80fe80e90().mvi();
        num2 = ((cell.fp as CellLayoutInfo2).bkp()) - fp.__n4a44dc15364204a80fe80e90().mvd();
        RectangleF tableBounds = (picture.OwnerParagraph.Owner.Owner.Owner as Table).TableBounds;
        switch (picture.HorizontalOrigin)
        {
            case HorizontalOrigin.Margin:
            case HorizontalOrigin.Column:
                // The added and subtracted side values cancel, so these cases align within lht
                // starting at bkp; with bkp 50, side values 5 and 5, lht 100 and width 40, Center
                // gives 50 + (100 - 40) / 2 = 80 and Right gives 110.
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        num4 = num2 + fp.__n4a44dc15364204a80fe80e90().mvd() + picture.HorizontalPosition;
                        break;

                    case ShapeHorizontalAlignment.Left:
                        num4 = num2 + fp.__n4a44dc15364204a80fe80e90().mvd();
                        break;

                    case ShapeHorizontalAlignment.Center:
                        num4 = (num2 + fp.__n4a44dc15364204a80fe80e90().mvd()) + ((((num3 - fp.__n4a44dc15364204a80fe80e90().mvd()) - fp.__n4a44dc15364204a80fe80e90().mvi()) - picture.Width) / 2.0);
                        break;

                    case ShapeHorizontalAlignment.Right:
                        num4 = (num2 + fp.__n4a44dc15364204a80fe80e90().mvd()) + (((num3 - fp.__n4a44dc15364204a80fe80e90().mvd()) - fp.__n4a44dc15364204a80fe80e90().mvi()) - picture.Width);
                        break;
                }
                break;

            case HorizontalOrigin.Page:
                // This value survives only when the alignment matches none of the four cases
                // below.
                num4 = picture.HorizontalPosition;
                switch (picture.HorizontalAlignment)
                {
                    case ShapeHorizontalAlignment.None:
                        num4 = num2 + picture.HorizontalPosition;
                        break;

                    case ShapeHorizontalAlignment.Left:
                        num4 = num2;
                        break;

                    case ShapeHorizontalAlignment.Center:
                        // With the same numbers, Page Center gives 45 + (110 - 40) / 2 = 80 and
                        // Right gives 45 + 70 = 115.
                        num4 = num2 + ((num3 - picture.Width) / 2.0);
                        break;

                    case ShapeHorizontalAlignment.Right:
                        num4 = num2 + (num3 - picture.Width);
                        break;
                }
                break;

            default:
                num4 = num2 + fp.__n4a44dc15364204a80fe80e90().mvd() + picture.HorizontalPosition;
                break;
        }
        // Only Column origin is clamped, and the floor is num2, not the cell value used for
        // vertical placement.
        if ((picture.HorizontalOrigin == HorizontalOrigin.Column) && (picture.TextWrappingStyle != TextWrappingStyle.Behind) && (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText) && (num4 < num2))
        {
            num4 = num2;
        }
        return num4;
    }

    private void ApplyCellSpacing()
    {
        float single3;
        // Each guard returns early unless the item from csy.cwv() is a TextRange whose paragraph
        // lies in a cell.
        if (!(base.csy.cwv() is TextRange))
        {
            return;
        }
        if (!((base.csy.cwv() as TextRange).OwnerParagraph != null))
        {
            return;
        }
        if (!((base.csy.cwv() as TextRange).OwnerParagraph.IsInCell))
        {
            return;
        }
        Paragraph paragraph1 = (ctq() as TextRange).OwnerParagraph;
        TableCell cell = paragraph1.Owner as TableCell;
        CellLayoutInfo layoutInfo = ((LayoutItem2)cell).__n6b86b273ff34fce19d6b804e();
        RectangleF tabStopPos = base.csy.cwu();
        // No adjustment happens when the X value is already at or beyond bkp.
        if (!(tabStopPos.X < ((layoutInfo as CellLayoutInfo2).bkp())))
        {
            return;
        }
        if (!(cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f))
        {
            single3 = 0f;
        }
        else
        {
            // Spacing is doubled, counting both sides of the cell; zero or negative spacing counts
            // as nothing.
            single3 = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }
        float num3 = (float)(layoutInfo.__n4a44dc15364204a80fe80e90().mvd() + layoutInfo.__n4fc82b26aecb47d2868c4efb().mvd() - single3);
        // The passed value is the room left before bkp minus the two values less spacing; for
        // example bkp 100, X 80, values 5 and 3 and spacing 2 give 20 - (8 - 4) = 16.
        base.csy.cwd((((layoutInfo as CellLayoutInfo2).bkp()) - tabStopPos.X) - num3);
    }

    private double GetTabAdjustedWidth(double width, LayoutItem2 item)
    {
        ParagraphBase paragraphBase = item as ParagraphBase;
        if (item is TextSegment)
        {
            // A TextSegment is resolved to its source item before the owning paragraph is read.
            paragraphBase = (item as TextSegment).sbh() as ParagraphBase;
        }
        Paragraph paragraph = paragraphBase.OwnerParagraph;
        if (paragraphBase.Owner is SDTInlineContent)
        {
            // Inside inline SDT content, the paragraph is three owner levels up, not the item's
            // own OwnerParagraph.
            paragraph = paragraphBase.Owner.Owner.Owner as Paragraph;
        }
        if (!(item is DocPicture))
        {
            RectangleF columnBounds = base.ctc.sng();
            if (width > columnBounds.Width)
            {
                RectangleF bounds = base.ctc.sng();
                // A column of zero width leaves the requested width unchanged.
                if (bounds.Width > 0f)
                {
                    TabJustification justification = (ctd as LayoutContext).hbm().hcv();
                    // An over-wide width is cut to the column width for any justification except
                    // Right or Centered; Right is also cut inside a cell, while Centered or Right
                    // outside a cell keeps the full width.
                    if ((justification != TabJustification.Right) && (justification != TabJustification.Centered))
                    {
                        return base.ctc.sng().Width;
                    }
                    if (IsParagraphInCell() && ((ctd as LayoutContext).hbm().hcv() == TabJustification.Right))
                    {
                        return base.ctc.sng().Width;
                    }
                }
            }
        }
        if ((item is DocPicture) && (item as DocPicture).LayoutInCell && ctk().__n5feceb66ffc86f38d952786c())
        {
            RectangleF cellBounds = base.ctc.snh();
            if ((width > cellBounds.Width + (paragraph.Owner as TableCell).fp.__n4a44dc15364204a80fe80e90().mvi()) && !ctk().__n2c624232cdd221771294dfbb())
            {
                return base.ctc.sng().Width + (paragraph.Owner as TableCell).fp.__n4a44dc15364204a80fe80e90().mvi();
            }
        }
        // When that flag is true, the width is instead compared with the cell height plus another
        // value, and the height-based size is returned.
        if ((item is DocPicture) && (item as DocPicture).LayoutInCell && ctk().__n5feceb66ffc86f38d952786c())
        {
            RectangleF cellBounds = base.ctc.snh();
            if ((width > cellBounds.Height + (paragraph.Owner as TableCell).fp.__n4a44dc15364204a80fe80e90().mvj()) && ctk().__n2c624232cdd221771294dfbb())
            {
                return base.ctc.sng().Height + (paragraph.Owner as TableCell).fp.__n4a44dc15364204a80fe80e90().mvj();
            }
        }
        return width;
    }

    private void LayoutSegment(LayoutBox segment, float width)
    {
        SizeF empty;
        LayoutBox[] collectionArray;
        string textSplitTo;
        string text1;
        TextRange range;
        collectionArray = null;
        // Under LayoutContext2, nothing is placed here: the first part is empty and the whole text
        // goes to the second part, so all of it carries over.
        if (ctk() is LayoutContext2)
        {
            if (segment is TextSegment)
            {
                textSplitTo = (segment as TextSegment).sbf();
            }
            else if (segment is TextRange)
            {
                textSplitTo = (segment as TextRange).TextToSplit;
            }
            else
            {
                textSplitTo = string.Empty;
            }
            collectionArray = new LayoutBox[2];
            collectionArray[0] = new TextSegment(segment as ITextSource, string.Empty);
            collectionArray[1] = new TextSegment(segment as ITextSource, textSplitTo);
        }
        else
        {
            RectangleF tabStopPos = base.ctc.sng();
            // Otherwise the segment splits itself given the bounds size, a width from the context
            // and the requested width.
            collectionArray = segment.__n5feceb66ffc86f38d952786c(ctm(), tabStopPos.Size, (ctd as LayoutContext).hbi().Width, width);
        }
        // NotFitted is set before the null check so a failed split reports no fit.
        csv = LayoutState.NotFitted;
        if (collectionArray == null)
        {
            return;
        }
        if (collectionArray[0] is TextSegment)
        {
            text1 = (collectionArray[0] as TextSegment).sbf();
        }
        else if (collectionArray[0] is TextRange)
        {
            text1 = (collectionArray[0] as TextRange).TextToSplit;
        }
        else
        {
            text1 = null;
        }
        if (!string.IsNullOrEmpty(text1))
        {
            empty = collectionArray[0].__nd4735e3a265e16eee03f5971(ctm());
        }
        else
        {
            if (segment is TextRange)
            {
                range = segment as TextRange;
            }
            else if ((segment is TextSegment) && ((segment as TextSegment).sbh() is TextRange))
            {
                range = (segment as TextSegment).sbh() as TextRange;
            }
            else
            {
                range = null;
            }
            empty = ctm().lhe(range, ColumnCollection.b("", 18));
            empty.Width = 0f;
        }
        // When the size does not fit, HasMatchingText stops with NotFitted and cte records whether
        // the height alone overflows the bounds.
        if (!base.ctc.snc(empty))
        {
            if (HasMatchingText())
            {
                csv = LayoutState.NotFitted;
                RectangleF bounds = base.ctc.sng();
                cte = empty.Height > bounds.Height;
                return;
            }
            // Otherwise an empty first part is widened to the full bounds width so it takes up the
            // line.
            if ((collectionArray[0] is TextSegment) && string.IsNullOrEmpty((collectionArray[0] as TextSegment).sbf()))
            {
                RectangleF tabStopPos = base.ctc.sng();
                empty.Width = tabStopPos.Width;
            }
        }
        lbe(empty, (LayoutItem2)collectionArray[0]);
        // The remainder in csw may be null when the ctk() flag alone forces Splitted; Fitted means
        // the first part carried everything.
        if (ctk().__ne7f6c011776e8db7cd330b54() || (collectionArray[1] != null))
        {
            csw = collectionArray[1];
            csv = LayoutState.Splitted;
        }
        else
        {
            csv = LayoutState.Fitted;
        }
    }
}
