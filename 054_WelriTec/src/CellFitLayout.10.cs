/*
 * Computes the layout rectangle for an object placed in a table cell and, for pictures, registers
 * its text-wrapping region and adds it to a layout list. Non-picture and inline objects get a
 * rectangle offset from the column origin given by ColumnBounds.sng(). Floating pictures get
 * absolute page coordinates, worked out from their vertical and horizontal origin and alignment
 * against the owning section's page setup. The result is kept in the RectangleHelper field, which
 * later steps read back through cwu(). For pictures, those steps add border growth, store or reuse
 * InTableCellBounds, build a ClipRegionShape and place a LayoutItem by wrapping style and z-order.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class CellFitLayout : TableLayoutBase
{
    /// <summary>
    /// Grows the size by the ctk() padding, works out X/Y, caps the height and stores the result in
    /// RectangleHelper. Non-pictures stop there. Pictures go on to wrap registration and z-order
    /// dispatch.
    /// </summary>
    private void PlaceFloatingObject(SizeF size, LayoutItem2 obj)
    {
        // Width gains mvd and mvi, and height gains mvg and mvj. The rectangle origin is later
        // moved left by mvd and up by mvg, so the padding surrounds the object.
        double width = size.Width + ctk().__n4a44dc15364204a80fe80e90().mvd() + ctk().__n4a44dc15364204a80fe80e90().mvi();
        double height = size.Height + ctk().__n4a44dc15364204a80fe80e90().mvg() + ctk().__n4a44dc15364204a80fe80e90().mvj();
        double Y = 0;
        double X = 0;
        // When flag is true, X and Y are absolute page coordinates. When it is false they are
        // offsets added to the column origin, and both stay 0 for non-pictures and inline
        // pictures.
        bool flag = false;
        DocPicture picture = null;
        if (obj is DocPicture)
        {
            flag = true;
            float pageLeft = 0;
            float pageRight = 0;
            float pageTop = 0;
            float pageBottom = 0;
            float headerDistance = 0;
            float FooterDistance = 0;
            Section section = null;
            picture = obj as DocPicture;
            float pageHeight = 0;
            float pageWidth = 0;
            float pageClientWidth = 0;
            float pageColumnBottom = 0;
            bool singleColumn = true;

            // Scales are percentages: a Width of 200 with WidthScale 50 gives 100.
            float pictureWidth = picture.Width * picture.WidthScale / 100;
            float pictureHeight = picture.Height * picture.HeightScale / 100;

            if (picture.Owner != null)
            {
                DocumentObject docObj = picture.Owner;
                // Walks up the owners until a Section is reached. It stops early at a non-SDT
                // table when the picture lays out in its cell, or at an object with no owner. If
                // no Section is reached, every page metric stays 0 and section stays null.
                while (!(docObj is Section))
                {
                    if (docObj is Table && picture.LayoutInCell && !((Table)docObj).IsSDTTable)
                    {
                        break;
                    }
                    if (docObj.Owner == null)
                    {
                        break;
                    }
                    docObj = docObj.Owner;
                }

                if (docObj is Section)
                {
                    section = docObj as Section;
                    pageLeft = section.PageSetup.Margins.Left;
                    pageRight = section.PageSetup.Margins.Right;
                    pageTop = section.PageSetup.Margins.Top;
                    pageBottom = section.PageSetup.Margins.Bottom;
                    FooterDistance = section.PageSetup.FooterDistance;
                    headerDistance = section.PageSetup.HeaderDistance;

                    // footerGap is positive only when ctm().lei() exists and its ohn() exceeds
                    // FooterDistance. In that case the bottom margin is raised to at least
                    // FooterDistance: a bottom of 20 with a distance of 36 becomes 36, while a
                    // bottom of 50 stays 50.
                    float footerGap = ctm().lei() != null ? ctm().lei().ohn() - FooterDistance : 0f;
                    if (footerGap > 0f)
                    {
                        pageBottom = pageBottom >= FooterDistance ? pageBottom : FooterDistance;
                    }
                    float headerBottom = ctm().lei() != null ? ctm().lei().ohm() : 0f;
                    // The top reference is whichever is lower on the page, the top margin or ohm()
                    // from ctm().lei() (0 when that is null).
                    pageTop = Math.Max(headerBottom, pageTop);
                    pageHeight = section.PageSetup.PageSize.Height;
                    pageWidth = section.PageSetup.PageSize.Width;
                    pageClientWidth = section.PageSetup.ClientWidth;
                    // pageColumnBottom is the bottom reference for margin-relative centre and
                    // bottom alignment.
                    pageColumnBottom = (float)ColumnBounds.smy();
                    // With several columns, singleColumn is false, and the Margin and Column
                    // horizontal cases then keep the plain position and skip their alignment
                    // overrides.
                    if (section.Columns.Count > 1)
                    {
                        singleColumn = false;
                    }
                }
            }

            // Inline pictures are treated like non-pictures and end up at the column origin.
            if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                flag = false;
            }
            else
            {
                Paragraph paragraph = picture.adx();
                // A picture that lays out inside a non-SDT table cell gets its position from
                // GetVerticalPosition and GetHorizontalPosition instead of the page-based cases
                // below.
                if (paragraph != null && paragraph.IsInCell && picture.LayoutInCell && !(paragraph.Owner.Owner.Owner as Table).IsSDTTable)
                {
                    Y = GetVerticalPosition(picture);
                    X = GetHorizontalPosition(picture);
                }
                else
                {
                    float bottomAreaHeight = 0;
                    // Each origin first sets Y from VerticalPosition. The inner alignment switch
                    // then overrides it, and any alignment not listed keeps the position value.
                    switch (picture.VerticalOrigin)
                    {
                        case VerticalOrigin.Margin:
                            Y = pageTop + picture.VerticalPosition;
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                case ShapeVerticalAlignment.Inside:
                                    Y = picture.VerticalPosition + pageTop - ctk().__n4a44dc15364204a80fe80e90().mvg();
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // For example, pageTop 72, pageColumnBottom 700 and a picture
                                    // height of 100 give 72 + 300 = 372, minus mvg.
                                    Y = pageTop + (pageColumnBottom - pictureHeight) / 2 - ctk().__n4a44dc15364204a80fe80e90().mvg();
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                case ShapeVerticalAlignment.Outside:
                                    Y = pageColumnBottom - pictureHeight - ctk().__n4a44dc15364204a80fe80e90().mvg();
                                    break;
                            }
                            break;
                        case VerticalOrigin.Page:
                            Y = picture.VerticalPosition;
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    // Page-relative alignments ignore VerticalPosition. Inside
                                    // snaps to the header distance, and Outside sits the picture
                                    // just above the bottom margin.
                                    Y = 0;
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // For example, a page height of 792 and a picture height of 92
                                    // give Y = 350.
                                    Y = (pageHeight - pictureHeight) / 2;
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    Y = pageHeight - pictureHeight;
                                    break;
                                case ShapeVerticalAlignment.Inside:
                                    Y = headerDistance;
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    Y = pageHeight - pageBottom - pictureHeight;
                                    break;
                            }
                            break;
                        case VerticalOrigin.Paragraph:
                            if (paragraph == null)
                            {
                                Y = ColumnBounds.sng().Y + picture.VerticalPosition;
                            }
                            else
                            {
                                Y = (((LayoutItem2)paragraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).hfw() + picture.VerticalPosition;
                            }
                            break;
                        case VerticalOrigin.BottomMarginArea:
                            // The bottom area is FooterDistance when ctm().lhh() is true.
                            // Otherwise it is the height of the rectangle from
                            // ctm().lei().ogt()[1].
                            if (ctm().lhh())
                            {
                                bottomAreaHeight = FooterDistance;
                            }
                            else
                            {
                                bottomAreaHeight = ctm().lei().ogt()[1].cwu().Height;
                            }
                            Y = pageHeight - bottomAreaHeight - ctk().__n4a44dc15364204a80fe80e90().mvg();
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                case ShapeVerticalAlignment.Inside:
                                    Y = pageHeight - bottomAreaHeight - ctk().__n4a44dc15364204a80fe80e90().mvg();
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // For example, pageHeight 792, a bottom area of 72 and a
                                    // picture height of 32 give 720 + 20 = 740, minus mvg.
                                    Y = pageHeight - bottomAreaHeight + (bottomAreaHeight - pictureHeight) / 2 - ctk().__n4a44dc15364204a80fe80e90().mvg();
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                case ShapeVerticalAlignment.Outside:
                                    Y = pageHeight - pictureHeight - ctk().__n4a44dc15364204a80fe80e90().mvg();
                                    break;
                            }
                            break;
                        default:
                            // Any other vertical origin counts from the column top, less mvg.
                            Y = ColumnBounds.sng().Y - ctk().__n4a44dc15364204a80fe80e90().mvg() + picture.VerticalPosition;
                            break;
                    }

                    float lineLeft = 0;
                    bool lineFound = false;
                    switch (picture.HorizontalOrigin)
                    {
                        case HorizontalOrigin.Page:
                            X = picture.HorizontalPosition;
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    // If the picture is wider than the left margin, it starts at
                                    // the page edge. Otherwise it ends at the margin: pageLeft 72
                                    // and width 50 give X = 22.
                                    X = pictureWidth > pageLeft ? 0 : pageLeft - pictureWidth;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    X = (pageWidth - pictureWidth) / 2;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    // A picture narrower than the right margin starts at the
                                    // margin line (612 - 72 = 540). A wider one is flushed to the
                                    // page's right edge.
                                    X = pictureWidth < pageRight ? pageWidth - pageRight : pageWidth - pictureWidth;
                                    break;
                            }
                            break;
                        case HorizontalOrigin.Margin:
                            // Without a section, every page metric is 0, so the margin origin
                            // falls back to the column's left edge.
                            if (section == null)
                            {
                                X = ColumnBounds.sng().X + picture.HorizontalPosition;
                            }
                            else
                            {
                                X = pageLeft + picture.HorizontalPosition;
                            }
                            if (singleColumn)
                            {
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.Center:
                                        // For example, pageLeft 72, a client width of 468 and a
                                        // picture width of 100 give 72 + 184 = 256. Left alignment
                                        // keeps the position-based X.
                                        X = pageLeft + (pageClientWidth - pictureWidth) / 2;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        X = ColumnBounds.sng().Right - pictureWidth;
                                        break;
                                }
                            }
                            break;
                        case HorizontalOrigin.Column:
                            if (section == null)
                            {
                                // ogs gives a left edge for the paragraph at height Y. When it
                                // returns 0 or sets lineFound, the column's left edge is used
                                // instead, both for X and as lineLeft.
                                lineLeft = ctm().lei().ogs(paragraph, new PointF(ColumnBounds.sng().X, (float)Y), ctm(), ref lineFound);
                                if (lineLeft == 0f || lineFound)
                                {
                                    X = ColumnBounds.sng().X + picture.HorizontalPosition;
                                    lineLeft = ColumnBounds.sng().X;
                                }
                                else
                                {
                                    X = lineLeft + picture.HorizontalPosition;
                                }
                            }
                            else
                            {
                                // For a frame paragraph, the left edge comes from hfy() on the
                                // filter's current item, unless hfy() returns float.MinValue. In
                                // that case ogs is asked as well.
                                if (paragraph.Format.IsFrame && (GetFilter().ctn().cwv().__n6b86b273ff34fce19d6b804e() as Paragraph.dk).hfy() != float.MinValue)
                                {
                                    lineLeft = (GetFilter().ctn().cwv().__n6b86b273ff34fce19d6b804e() as Paragraph.dk).hfy();
                                }
                                else
                                {
                                    lineLeft = ctm().lei().ogs(paragraph, new PointF(section.PageSetup.Margins.Left, (float)Y), ctm(), ref lineFound);
                                }
                                // As in the section-less branch, a 0 result or lineFound falls
                                // back to the left page margin.
                                if (lineLeft == 0f || lineFound)
                                {
                                    X = section.PageSetup.Margins.Left + picture.HorizontalPosition;
                                    lineLeft = section.PageSetup.Margins.Left;
                                }
                                else
                                {
                                    X = lineLeft + picture.HorizontalPosition;
                                }
                            }
                            // Alignments here count from lineLeft: lineLeft 72, a client width of
                            // 468 and a picture width of 68 centre at 72 + 200 = 272.
                            if (singleColumn)
                            {
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.Left:
                                        X = lineLeft;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        X = lineLeft + (pageClientWidth - pictureWidth) / 2;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        X = lineLeft + pageClientWidth - pictureWidth;
                                        break;
                                }
                            }
                            break;
                        case HorizontalOrigin.LeftMarginArea:
                            X = picture.HorizontalPosition;
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    X = 0;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    // For example, pageLeft 72 and a picture width of 32 centre at
                                    // X = 20 inside the left margin.
                                    X = (pageLeft - pictureWidth) / 2;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    X = pageLeft - pictureWidth;
                                    break;
                            }
                            break;
                        default:
                            X = ColumnBounds.sng().X + picture.HorizontalPosition;
                            break;
                    }
                }
            }
        }

        // The tab adjustment applies to every object, not just pictures.
        width = GetTabAdjustedWidth(width, obj);
        ParagraphBase paragraphItem = obj as ParagraphBase;
        // A TextSegment is resolved through sbh() to a ParagraphBase. Content inside
        // SDTInlineContent takes that content's OwnerParagraph, because it is not owned directly
        // by a paragraph.
        if (obj is TextSegment)
        {
            paragraphItem = (obj as TextSegment).sbh() as ParagraphBase;
        }
        Paragraph ownerParagraph = paragraphItem.OwnerParagraph;
        if (paragraphItem.Owner is SDTInlineContent)
        {
            ownerParagraph = (paragraphItem.Owner as SDTInlineContent).OwnerParagraph;
        }

        bool clipToCell;
        // Pictures are height-capped only when they lay out in a cell and neither sit behind text
        // nor float in front of it. Every non-picture is capped.
        if (obj is DocPicture)
        {
            clipToCell = ownerParagraph.IsInCell
                && (obj as DocPicture).LayoutInCell
                && (obj as DocPicture).TextWrappingStyle != TextWrappingStyle.Behind
                && (obj as DocPicture).TextWrappingStyle != TextWrappingStyle.InFrontOfText;
        }
        else
        {
            clipToCell = true;
        }
        // The cap is the column height, so a 500-point picture in a 300-point column is cut to
        // 300.
        if (clipToCell && height > ColumnBounds.sng().Height)
        {
            height = ColumnBounds.sng().Height;
        }

        // When the ctk() flag holds, the host is an inline picture and the height exceeds the
        // column width, the height becomes the column width plus the paragraph's mvi, less twice
        // the cell's vertical padding and less its horizontal padding. For example, 100 + 0 -
        // 2*(2+3) - (5+5) = 80.
        if (ctk().__n2c624232cdd221771294dfbb() && obj is DocPicture && (GetHost() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline && height > ColumnBounds.sng().Width)
        {
            CellLayoutInfo cellInfo = (ownerParagraph.OwnerTextBody as TableCell).fp;
            height = ColumnBounds.sng().Width + ownerParagraph.fp.__n4fc82b26aecb47d2868c4efb().mvi()
                - 2d * (cellInfo.__n4fc82b26aecb47d2868c4efb().mvg() + cellInfo.__n4fc82b26aecb47d2868c4efb().mvj())
                - (cellInfo.__n4fc82b26aecb47d2868c4efb().mvd() + cellInfo.__n4fc82b26aecb47d2868c4efb().mvi());
        }

        // RectangleHelper is replaced on each call, and every step below reads and updates this
        // one instance.
        RectangleHelper = new LayoutElement(obj);
        if (flag)
        {
            // Absolute placement subtracts the padding offsets from X/Y. The other branch adds X/Y
            // to the column origin as offsets.
            RectangleHelper.cwj(new RectangleF((float)(X - ctk().__n4a44dc15364204a80fe80e90().mvd()), (float)(Y - ctk().__n4a44dc15364204a80fe80e90().mvg()), (float)width, (float)height));
        }
        else
        {
            float left = (float)(ColumnBounds.sng().X - ctk().__n4a44dc15364204a80fe80e90().mvd() + X);
            RectangleHelper.cwj(new RectangleF(left, (float)(ColumnBounds.sng().Y - ctk().__n4a44dc15364204a80fe80e90().mvg() + Y), (float)width, (float)height));
        }
        // A second cwj call passes a value taken from the layout context's hbm().
        RectangleHelper.cwj((ctd as LayoutContext).hbm().hcv());

        // Non-pictures need no borders, wrapping or layout item.
        if (!(obj is DocPicture))
        {
            return;
        }

        if (!picture.Borders.NoBorder)
        {
            Borders borders = picture.Borders;
            // Borders grow the size but keep the location: left and right borders of 1 point with
            // 4 points of spacing widen the rectangle by 10.
            float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
            float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
            RectangleF bounds = RectangleHelper.cwu();
            RectangleHelper.cwj(new RectangleF(bounds.Location, new SizeF(bounds.Width + borderWidth, bounds.Height + borderHeight)));
        }

        // When the filter's cts() is true, a wrapped picture anchored to its paragraph with a
        // negative vertical offset reuses the bounds stored earlier in InTableCellBounds.
        if (GetFilter().cts())
        {
            if (!picture.InTableCellBounds.IsEmpty
                && picture.TextWrappingStyleEx != TextWrappingStyle.Inline
                && picture.TextWrappingStyleEx != TextWrappingStyle.Behind
                && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
                && picture.VerticalOrigin == VerticalOrigin.Paragraph
                && picture.VerticalPosition < 0f)
            {
                RectangleHelper.cwj(picture.InTableCellBounds);
            }
        }
        else
        {
            // Otherwise the current bounds are stored for such a later reuse.
            picture.InTableCellBounds = RectangleHelper.cwu();
            // A wrapping picture outside a cell that lands more than 1 point above the column top,
            // anchored to a paragraph or line, is flagged once through HasRelayout. Its owner
            // paragraph is then queued in Document.DocObject. Without the HasRelayout check it
            // could be queued again on every pass.
            if (!picture.HasRelayout
                && picture.OwnerParagraph != null
                && !picture.OwnerParagraph.IsInCell
                && picture.TextWrappingStyleEx != TextWrappingStyle.Inline
                && picture.TextWrappingStyleEx != TextWrappingStyle.Behind
                && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
                && (picture.VerticalOrigin == VerticalOrigin.Paragraph || picture.VerticalOrigin == VerticalOrigin.Line)
                && ColumnBounds.sng().Y - RectangleHelper.cwu().Y > 1f)
            {
                RectangleHelper.cvr(true);
                picture.HasRelayout = true;
                picture.Document.DocObject.Add((DocumentObject)picture.OwnerParagraph);
            }
        }

        // The shape's start point follows the final rectangle, after any border growth or reuse.
        if (picture.ShapeInfo != null)
            picture.ShapeInfo.StartPoint = RectangleHelper.cwu().Location;

        ClipRegionShape tws = new ClipRegionShape();
        // Wrap bounds extend the rectangle by each wrap distance: (100, 200, 50, 40) with 9 points
        // on every side becomes (91, 191, 68, 58).
        tws.Bounds(
            new RectangleF(
                RectangleHelper.cwu().X - picture.WrapDistanceLeft,
                RectangleHelper.cwu().Y - picture.WrapDistanceTop,
                RectangleHelper.cwu().Width + picture.WrapDistanceLeft + picture.WrapDistanceRight,
                RectangleHelper.cwu().Height + picture.WrapDistanceTop + picture.WrapDistanceBottom)
            );

        tws.Points(picture.WrapPolygonEx);

        // Both the wrapping style and the wrapping type are given to the transform. oja() then
        // yields the style that every check below uses.
        tws.Transform().ojb(picture.TextWrappingStyle);
        tws.Transform().ojb(picture.TextWrappingType);
        tws.Style(obj);

        tws.IsComplete(picture.LayoutInCell);

        tws.IsFilled(ctm().lhk());

        // Only styles that move text aside register the shape through ogs. Inline, Behind and
        // InFrontOfText do not.
        if (tws.Transform().oja() != TextWrappingStyle.Inline
            && tws.Transform().oja() != TextWrappingStyle.Behind
            && tws.Transform().oja() != TextWrappingStyle.InFrontOfText)
        {
            ctm().lei().ogs(tws);
        }

        // Images use OrderIndex. Other shapes use ShapeInfo.ZOrder, or 0 when they have no
        // ShapeInfo.
        long zOrder;
        if (picture.HasImage)
        {
            zOrder = picture.OrderIndex;
        }
        else if (picture.ShapeInfo != null)
        {
            zOrder = picture.ShapeInfo.ZOrder;
        }
        else
        {
            zOrder = 0;
        }

        // When cvx() is true on RectangleHelper, the picture gets no layout item.
        if (RectangleHelper.cvx())
        {
            return;
        }

        LayoutItem layoutItem = new LayoutItem();
        layoutItem.llr(picture);
        layoutItem.llr(true);
        layoutItem.llr(RectangleHelper);
        layoutItem.llu(ctm().lhh());
        layoutItem.llr(zOrder);

        // Order matters here. InFrontOfText and TopAndBottom go to ohl whatever their z-order, and
        // Behind goes to ogx. After that, a positive z-order selects ohl and a negative one ogx.
        // Inline pictures and other styles with a z-order of 0 are added to neither list.
        if (tws.Transform().oja() == TextWrappingStyle.InFrontOfText || tws.Transform().oja() == TextWrappingStyle.TopAndBottom)
        {
            ctm().lei().ohl(layoutItem);
            return;
        }
        if (tws.Transform().oja() == TextWrappingStyle.Behind || layoutItem.llq().TextWrappingStyleEx == TextWrappingStyle.Behind)
        {
            ctm().lei().ogx(layoutItem);
            return;
        }
        if (zOrder > 0 && tws.Transform().oja() != TextWrappingStyle.Inline)
        {
            ctm().lei().ohl(layoutItem);
            return;
        }
        if (zOrder < 0 && tws.Transform().oja() != TextWrappingStyle.Inline)
        {
            ctm().lei().ogx(layoutItem);
        }
    }
}
