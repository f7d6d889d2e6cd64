/*
 * Computes where an inline or floating element sits and stores the result in a new BoundsBox in
 * class623_0. For a DocPicture it first finds a position from the vertical and horizontal origin
 * and alignment, measured against the page, the margins, the column, the paragraph or a table
 * cell. It carries two positions side by side: the unrotated one (x, y) and the rotated one
 * (rotatedX, rotatedY). It then adjusts for effect extents, borders and cell limits and builds the
 * box rectangles. Other elements skip the positioning and are placed relative to
 * class622_0.method_11(). Pictures that wrap text are registered through a FloatingLayoutInfo, and
 * most pictures are also handed to method_58 or method_61 according to wrapping style and z-order.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class InlineItemLayouter : BlockLayouter
{
    /// <summary>
    /// size is the measured content size of element; the method's output is class623_0 plus side
    /// effects on the picture, its cell, its layout properties and the collections under
    /// method_5().vmethod_0(). element must be a ParagraphBase, or a RangeWrapper whose method_4()
    /// returns one, because its OwnerParagraph is read without a null check further down.
    /// </summary>
    private void LayoutFloatingShape(SizeF size, IElementHost element)
    {
        // Each bound is the content size plus two values from method_3().imethod_0(): method_0 and
        // method_8 for width, method_4 and method_12 for height. With size 100x50 and those values
        // 2, 2, 3, 3, the bounds come to 104 by 56.
        double boundsWidth = size.Width + method_3().imethod_0().method_0() + method_3().imethod_0().method_8();
        double boundsHeight = size.Height + method_3().imethod_0().method_4() + method_3().imethod_0().method_12();
        // When imethod_82() is true the content width and height trade places before the same
        // extras are added, so the 100x50 example gives 54 wide and 106 tall.
        if (element.imethod_0().imethod_82())
        {
            boundsWidth = size.Height + method_3().imethod_0().method_0() + method_3().imethod_0().method_8();
            boundsHeight = size.Width + method_3().imethod_0().method_4() + method_3().imethod_0().method_12();
        }
        // x and y are the unrotated top-left corner; rotatedX and rotatedY are the corner of the
        // rotated box. For non-picture elements all four stay zero, so the box ends up at the
        // method_11() origin.
        double x = 0.0;
        double y = 0.0;
        // isAbsolute picks how the box is built later: true treats x and y as page coordinates,
        // while false adds them to the class622_0.method_11() origin.
        bool isAbsolute = false;
        // picture stays null for non-picture elements, and the rotated box at the end is only set
        // when it is non-null and rotated.
        DocPicture picture = null;
        double rotatedX = 0.0;
        double rotatedY = 0.0;
        // rotatedSize equals size unless the picture has a non-zero rotation. In that case
        // method_139() supplies it, and the difference between the two sizes drives every rotated
        // offset below.
        SizeF rotatedSize = size;
        if (element is DocPicture)
        {
            isAbsolute = true;
            // Margins, page size and distances stay zero when no Section is found in the owner
            // chain. Alignment against the page or margins then measures from zero, so a Page
            // Center alignment with pageWidth 0 gives a negative x.
            float leftMargin = 0f;
            float rightMargin = 0f;
            float topMargin = 0f;
            float bottomMargin = 0f;
            float headerDistance = 0f;
            float footerDistance = 0f;
            Section section = null;
            picture = (element as DocPicture);
            float rotation = picture.Rotation;
            if (rotation != 0f)
            {
                rotatedSize = picture.method_139();
            }
            float pageWidth = 0f;
            float pageHeight = 0f;
            float clientWidth = 0f;
            float clientHeight = 0f;
            // singleColumn turns false only for sections with more than one column. It gates the
            // alignment switches under the Margin and Column origins.
            bool singleColumn = true;
            // Each scaled size uses its own scale. With Width 200, Height 100 and both scales 50
            // they come to 100 and 50. Alignment below uses these scaled sizes,
            // while the clamping later uses the unscaled size.
            float scaledWidth = picture.Width * picture.WidthScale / 100f;
            float scaledHeight = picture.Height * picture.HeightScale / 100f;
            // The scaled sizes swap under the same imethod_82() condition as the bounds, so
            // rotated-by-layout pictures align with their visual width and height.
            if (element.imethod_0().imethod_82())
            {
                scaledWidth = picture.Height * picture.HeightScale / 100f;
                scaledHeight = picture.Width * picture.WidthScale / 100f;
            }
            // Walks up the owners until a Section is reached. The walk stops early at a non-SDT
            // Table when LayoutInCell is set, or at an owner with no owner of its own, and section
            // then stays null.
            if (picture.Owner != null)
            {
                DocumentObject owner = picture.Owner;
                while (!(owner is Section))
                {
                    if ((owner is Table && picture.LayoutInCell && !((owner as Table).IsSDTTable)) || owner.Owner == null)
                    {
                        break;
                    }
                    owner = owner.Owner;
                }
                if (owner is Section)
                {
                    section = (owner as Section);
                    leftMargin = section.PageSetup.Margins.Left;
                    rightMargin = section.PageSetup.Margins.Right;
                    topMargin = section.PageSetup.Margins.Top;
                    bottomMargin = section.PageSetup.Margins.Bottom;
                    footerDistance = section.PageSetup.FooterDistance;
                    headerDistance = section.PageSetup.HeaderDistance;
                    // The bottom margin is raised to at least the footer distance only when
                    // method_65() minus the footer distance is positive; a null vmethod_0() counts
                    // as 0 and leaves it alone. With margin 20, footer 36 and method_65() 50,
                    // 50-36 is 14, which is positive, so the margin becomes 36.
                    bottomMargin = ((method_5().vmethod_0() != null) ? (method_5().vmethod_0().method_65() - footerDistance) : 0f) > 0f ? ((bottomMargin >= footerDistance) ? bottomMargin : footerDistance) : bottomMargin;
                    // The top margin becomes the larger of method_63() and the section margin.
                    // Without vmethod_0() it is compared with 0, so a negative margin turns into
                    // 0.
                    topMargin = Math.Max((method_5().vmethod_0() != null) ? method_5().vmethod_0().method_63() : 0f, topMargin);
                    pageHeight = section.PageSetup.PageSize.Height;
                    pageWidth = section.PageSetup.PageSize.Width;
                    clientWidth = section.PageSetup.ClientWidth;
                    // Unlike the other values, the client height comes from class622_0.method_3()
                    // rather than from PageSetup.
                    clientHeight = (float)class622_0.method_3();
                    if (section.Columns.Count > 1)
                    {
                        singleColumn = false;
                    }
                }
            }
            // The offsets are how much larger the rotated size is than the content size. With
            // rotatedSize 120x80 and size 100x50 they are 20 and 30. Most cases add half of an
            // offset to the unrotated position, and bottom- or right-aligned cases add all of it.
            float rotationOffsetY = 0f;
            float rotationOffsetX = 0f;
            if (rotation != 0f)
            {
                rotationOffsetY = (float)(rotatedSize.Height - size.Height);
                rotationOffsetX = (float)(rotatedSize.Width - size.Width);
            }
            // Only non-inline pictures are positioned here. Inline pictures go to the else branch,
            // where x and y stay zero and the box is laid out relative to method_11().
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                bool inCell = false;
                // method_153() gives the anchor paragraph, which may be null. The Paragraph and
                // Line origins fall back to the rectangle from method_11() when it is.
                Paragraph paragraph = picture.method_153();
                // The cell path applies only when the anchor paragraph is in a cell, LayoutInCell
                // is set and the table three owners up is not an SDT table. When method_153()
                // returns a paragraph, it relies on that owner chain reaching a Table.
                if (paragraph != null && paragraph.IsInCell && picture.LayoutInCell && !((paragraph.Owner.Owner.Owner as Table).IsSDTTable))
                {
                    inCell = true;
                    // In the cell path, method_95 and method_97 with true give the unrotated
                    // position and method_94 and method_96 give the rotated one. Each also gets
                    // the top or left effect extent. The owning cell is then marked with HasShape,
                    // and the origin switches below are skipped.
                    y = (double)(method_95(picture, rotationOffsetY, true) + picture.EffectExtentTop);
                    x = (double)(method_97(picture, rotationOffsetX, true) + picture.EffectExtentLeft);
                    rotatedY = (double)(method_94(picture, rotationOffsetY) + picture.EffectExtentTop);
                    rotatedX = (double)(method_96(picture, rotationOffsetX) + picture.EffectExtentLeft);
                    (picture.OwnerParagraph.OwnerTextBody as TableCell).HasShape = true;
                }
                else
                {
                    // Origins not listed below fall to default: the rectangle's Y, minus method_4
                    // from method_3().imethod_0(), plus the picture's vertical position.
                    switch (picture.VerticalOrigin)
                    {
                        default:
                            {
                                RectangleF rectangleF = class622_0.method_11();
                                y = rectangleF.Y - method_3().imethod_0().method_4() + picture.VerticalPosition;
                                rotatedY = (double)(y + rotationOffsetY / 2f);
                                break;
                            }
                        // For the Page origin, alignment overrides VerticalPosition. With
                        // pageHeight 792 and scaledHeight 100: Bottom gives 692, Center gives 346,
                        // and Outside with bottomMargin 72 gives 620. Inside uses the header
                        // distance and Top uses 0 for both corners.
                        case VerticalOrigin.Page:
                            {
                                y = (double)picture.VerticalPosition;
                                rotatedY = (double)(y + rotationOffsetY / 2f);
                                switch (picture.VerticalAlignment)
                                {
                                    case ShapeVerticalAlignment.Top:
                                        y = 0f;
                                        rotatedY = 0.0;
                                        break;
                                    case ShapeVerticalAlignment.Bottom:
                                        // Bottom-aligned cases add the whole vertical offset to
                                        // the rotated corner, not half of it.
                                        y = (float)((double)pageHeight - (double)scaledHeight);
                                        rotatedY = (double)(y + rotationOffsetY);
                                        break;
                                    case ShapeVerticalAlignment.Center:
                                        y = (float)(((double)pageHeight - (double)scaledHeight) / 2.0);
                                        rotatedY = (double)(y + rotationOffsetY / 2f);
                                        break;
                                    case ShapeVerticalAlignment.Inside:
                                        rotatedY = (y = headerDistance);
                                        break;
                                    case ShapeVerticalAlignment.Outside:
                                        y = (float)((double)pageHeight - (double)bottomMargin - (double)scaledHeight);
                                        rotatedY = (double)(y + rotationOffsetY);
                                        break;
                                }
                                break;
                            }
                        // For the Margin origin, positions are measured from topMargin and every
                        // alignment case also subtracts method_4. With topMargin 72, clientHeight
                        // 648, scaledHeight 100 and method_4 at 0: Bottom gives 620 and Center
                        // gives 72 + 274 = 346.
                        case VerticalOrigin.Margin:
                            {
                                y = (double)(topMargin + picture.VerticalPosition);
                                rotatedY = (double)(y + rotationOffsetY / 2f);
                                switch (picture.VerticalAlignment)
                                {
                                    case ShapeVerticalAlignment.Top:
                                        y = (double)(picture.VerticalPosition + topMargin - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY / 2f);
                                        break;
                                    case ShapeVerticalAlignment.Bottom:
                                        y = (double)(topMargin + clientHeight - scaledHeight - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY);
                                        break;
                                    case ShapeVerticalAlignment.Center:
                                        y = (double)(topMargin + (clientHeight - scaledHeight) / 2f - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY / 2f);
                                        break;
                                    case ShapeVerticalAlignment.Inside:
                                        y = (double)(picture.VerticalPosition + topMargin - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY / 2f);
                                        break;
                                    case ShapeVerticalAlignment.Outside:
                                        // Outside in the margin origin omits topMargin, so with
                                        // the numbers above it gives 548.
                                        y = (double)(clientHeight - scaledHeight - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY);
                                        break;
                                }
                                break;
                            }
                        // Paragraph and Line origins measure from method_68() of the paragraph's
                        // layout info. This relies on imethod_0() returning a LineLayoutInfo for
                        // that paragraph.
                        case VerticalOrigin.Paragraph:
                        case VerticalOrigin.Line:
                            {
                                if (paragraph != null)
                                {
                                    y = ((((IElementHost)paragraph).imethod_0() as LineLayoutInfo).method_68() + picture.VerticalPosition);
                                }
                                else
                                {
                                    RectangleF rectangleF = class622_0.method_11();
                                    y = rectangleF.Y + picture.VerticalPosition;
                                }
                                rotatedY = (double)(y + rotationOffsetY / 2f);
                                break;
                            }
                        // TopMarginArea ignores vertical alignment and uses the position as given
                        // from the page top.
                        case VerticalOrigin.TopMarginArea:
                            {
                                y = (double)picture.VerticalPosition;
                                rotatedY = (double)(y + rotationOffsetY / 2f);
                                break;
                            }
                        // When method_151() is true the bottom area height is the footer distance.
                        // Otherwise it is the height of the rectangle from
                        // method_13().method_4(1).
                        case VerticalOrigin.BottomMarginArea:
                            {
                                float bottomAreaHeight = 0f;
                                if(method_5().method_151())
                                {
                                    bottomAreaHeight = footerDistance;
                                }
                                else
                                {
                                    RectangleF rectangleF = method_5().vmethod_0().method_13().method_4(1)
                                        .__nacd8b3b92b2a594483ba5d5b();
                                    bottomAreaHeight = rectangleF.Height;
                                }
                                // The area starts at pageHeight minus its height, less method_4.
                                // With 792, 36 and 0 that is 756. Center with scaledHeight 20 adds
                                // (36-20)/2, giving 764. Bottom and Outside place the picture
                                // flush with the page bottom at 772.
                                rotatedY = (y = (double)(pageHeight - bottomAreaHeight - method_3().imethod_0().method_4()));
                                switch (picture.VerticalAlignment)
                                {
                                    case ShapeVerticalAlignment.Top:
                                        rotatedY = (y = (double)(pageHeight - bottomAreaHeight - method_3().imethod_0().method_4()));
                                        break;
                                    case ShapeVerticalAlignment.Bottom:
                                        y = (double)(pageHeight - scaledHeight - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY);
                                        break;
                                    case ShapeVerticalAlignment.Center:
                                        y = (double)(pageHeight - bottomAreaHeight + (bottomAreaHeight - scaledHeight) / 2f - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY / 2f);
                                        break;
                                    case ShapeVerticalAlignment.Inside:
                                        rotatedY = (y = (double)(pageHeight - bottomAreaHeight - method_3().imethod_0().method_4()));
                                        break;
                                    case ShapeVerticalAlignment.Outside:
                                        y = (double)(pageHeight - scaledHeight - method_3().imethod_0().method_4());
                                        rotatedY = (double)(y + rotationOffsetY);
                                        break;
                                }
                                break;
                            }
                    }
                    // Horizontal origins not listed use the rectangle's X plus the horizontal
                    // position.
                    switch (picture.HorizontalOrigin)
                    {
                        default:
                            {
                                RectangleF rectangleF = class622_0.method_11();
                                x = rectangleF.X + picture.HorizontalPosition;
                                rotatedX = (double)(x + rotationOffsetX / 2f);
                                break;
                            }
                        // The Margin origin uses the section's left margin when a section was
                        // found, and otherwise the rectangle's X.
                        case HorizontalOrigin.Margin:
                            {
                                if (section != null)
                                {
                                    x = (double)(leftMargin + picture.HorizontalPosition);
                                }
                                else
                                {
                                    RectangleF rectangleF = class622_0.method_11();
                                    x = rectangleF.X + picture.HorizontalPosition;
                                }
                                // Alignment applies in a single column, or in several columns when
                                // FloatComparer.smethod_8 comparing scaledWidth with clientWidth
                                // at tolerance 0.005 returns a positive result. Otherwise x keeps
                                // the plain position.
                                if (singleColumn || (!singleColumn && FloatComparer.smethod_8((double)scaledWidth, (double)clientWidth, 0.005) > 0))
                                {
                                    switch (picture.HorizontalAlignment)
                                    {
                                        case ShapeHorizontalAlignment.Left:
                                            {
                                                // Left alignment keeps the position and only moves x
                                                // left by half the horizontal offset, and only for a
                                                // rotation of exactly 90.
                                                if (rotation == 90f)
                                                {
                                                    x -= (double)(rotationOffsetX / 2f);
                                                }
                                                break;
                                            }
                                        case ShapeHorizontalAlignment.Center:
                                            // Center splits the free client width. With leftMargin
                                            // 72, clientWidth 468 and scaledWidth 200, x is 72 +
                                            // 134 = 206.
                                            x = (double)(leftMargin + (clientWidth - scaledWidth) / 2f);
                                            break;
                                        case ShapeHorizontalAlignment.Right:
                                            {
                                                RectangleF rectangleF = class622_0.method_11();
                                                x = (double)(rectangleF.Right - scaledWidth);
                                                break;
                                            }
                                    }
                                }
                                // rotatedX is derived from whichever x the alignment left behind.
                                rotatedX = (double)(x + rotationOffsetX / 2f);
                                break;
                            }
                        case HorizontalOrigin.Page:
                            {
                                // For the Page origin the position is measured from the page's
                                // left edge before alignment is applied.
                                x = (double)picture.HorizontalPosition;
                                rotatedX = (double)(x + rotationOffsetX / 2f);
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.None:
                                        {
                                            if (!inCell)
                                            {
                                                // None recomputes the same position and adds half
                                                // the horizontal offset to the rotated corner.
                                                rotatedX = (x = (double)picture.HorizontalPosition);
                                                rotatedX = rotatedX + (double)rotationOffsetX / 2.0;
                                            }
                                            else
                                            {
                                                IPairedBody cellBody = (picture.OwnerParagraph.OwnerTextBody as TableCell).interface18_0;
                                                TableCell cell = picture.OwnerParagraph.OwnerTextBody as TableCell;
                                                Interface18 cellInfo = cell.interface18_0;
                                                Class640 cellLayout = cellInfo as Class640;
                                                float cellWidth = cellLayout.method_148();
                                                float cellX = cellWidth - cellBody.End.method_0() -
                                                              cellBody.Start.method_0() +
                                                              picture.HorizontalPosition;
                                                rotatedX = (x = cellX);
                                            }
                                            break;
                                        }
                                    case ShapeHorizontalAlignment.Left:
                                        // Left puts the right edge of the picture at the left
                                        // margin, or at 0 if the picture is wider than the margin.
                                        // With margin 72, width 50 gives 22 and width 100 gives 0.
                                        // The rotated corner uses the unscaled size.
                                        float leftX = scaledWidth > leftMargin ? 0.0f : (leftMargin - scaledWidth);
                                        float leftRotatedX = size.Width > leftMargin ? 0.0f : (leftMargin - size.Width);
                                        x = leftX;
                                        rotatedX = leftRotatedX;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                    {
                                        float freeWidth;
                                        if (inCell)
                                        {
                                            float cellWidth = method_5().method_523(picture);
                                            freeWidth = cellWidth - scaledWidth;
                                        }
                                        else
                                        {
                                            // Outside a cell, Center uses the whole page width:
                                            // (612 - 200) / 2 is 206.
                                            freeWidth = (float) ((double) pageWidth - (double) scaledWidth);
                                        }

                                        float centeredX = (float) ((double) freeWidth / 2.0);
                                        x = (double) centeredX;
                                        rotatedX = (double) (x + (double) rotationOffsetX / 2.0);
                                        break;
                                    }
                                    case ShapeHorizontalAlignment.Right:
                                    {
                                        float rightX;
                                        if (inCell)
                                        {
                                            float cellWidth = method_5().method_523(picture);
                                            rightX = cellWidth;
                                            x = rightX - (double) scaledWidth;
                                            rotatedX = x + (double) rotationOffsetX;
                                        }
                                        else
                                        {
                                            // Right starts a picture narrower than the right
                                            // margin at the margin line, and otherwise flushes it
                                            // with the page edge. With page 612 and margin 72,
                                            // width 50 gives 540 and width 100 gives 512.
                                            float alignedX = (scaledWidth < rightMargin) ? (pageWidth - rightMargin) : (pageWidth - scaledWidth);
                                            float alignedRotatedX = (size.Width < rightMargin) ? (pageWidth - rightMargin) : (pageWidth - size.Width);
                                            x = (double) alignedX;
                                            rotatedX = (double) alignedRotatedX;
                                        }

                                        break;
                                    }
                                }

                                if (x < 0.0 & inCell)
                                {
                                    IPairedBody cellBody =
                                        (picture.OwnerParagraph.OwnerTextBody as TableCell).interface18_0;
                                    TableCell cell = picture.OwnerParagraph.OwnerTextBody as TableCell;
                                    Interface18 cellInfo = cell.interface18_0;
                                    Class640 cellLayout = cellInfo as Class640;
                                    float cellWidth = cellLayout.method_148();
                                    float cellX = cellWidth - cellBody.End.method_0() -
                                                   cellBody.Start.method_0();
                                    rotatedX = (x = cellX);
                                }

                                break;
                            }
                        case HorizontalOrigin.Column:
                            {
                                // columnX is where the column starts. isNoXCoordinates is set
                                // through method_82's ref parameter and, when true, sends the
                                // position to the fallback below.
                                float columnX = 0f;
                                bool isNoXCoordinates = false;
                                if (section != null)
                                {
                                    // A frame paragraph takes its column start from method_70() of
                                    // the sprハ info when that value is not float.MinValue, which
                                    // serves as a marker for "not set".
                                    if (paragraph.Format.IsFrame &&
                                        (Context.method_6().__n2b5a9ce37229da82c841e0f3().imethod_0() as sprハ)
                                        .method_70() != float.MinValue)
                                    {
                                        columnX = (Context.method_6().__n2b5a9ce37229da82c841e0f3().imethod_0() as sprハ)
                                            .method_70();
                                    }
                                    else
                                    {
                                        float lineY =
                                            ((((IElementHost)paragraph).imethod_0() as LineLayoutInfo).method_68());
                                        // Otherwise method_82 is asked for the column start at the
                                        // left margin and the paragraph's line Y.
                                        columnX = method_5().vmethod_0().method_82(paragraph,
                                            new PointF(section.PageSetup.Margins.Left, lineY),
                                            method_5(), default(PointF), ref isNoXCoordinates);
                                        // In a multi-column section with method_15().imethod_4()
                                        // above zero, the start from method_104 replaces columnX
                                        // when smethod_8 reports it as larger within 0.005.
                                        if (section.Columns.Count > 1 && method_15().imethod_4() > 0)
                                        {
                                            float columnStart = method_5().vmethod_0()
                                                .method_104(method_15().imethod_4());
                                            if (FloatComparer.smethod_8((double) columnStart, (double) columnX, 0.005) > 0)
                                            {
                                                columnX = columnStart;
                                            }
                                        }
                                    }

                                    // The column start is used when it is non-zero and
                                    // isNoXCoordinates is false. For Behind and InFrontOfText it
                                    // also needs Settings.method_8() below 15 or more than one
                                    // column. Any other case falls back to a page margin.
                                    if (columnX != 0f && !isNoXCoordinates &&
                                        (picture.TextWrappingStyle !=
                                         WelriTec.Documents.TextWrappingStyle.Behind &&
                                         picture.TextWrappingStyle !=
                                         WelriTec.Documents.TextWrappingStyle.InFrontOfText ||
                                         ((picture.TextWrappingStyle ==
                                           WelriTec.Documents.TextWrappingStyle.Behind ||
                                           picture.TextWrappingStyle ==
                                           WelriTec.Documents.TextWrappingStyle.InFrontOfText) &&
                                          (section.Document.Settings.method_8() < 15 ||
                                           section.Columns.Count > 1))))
                                    {
                                        x = columnX + picture.HorizontalPosition;
                                    }
                                    else
                                    {
                                        float marginX;
                                        // The fallback uses the right margin when method_41() is
                                        // odd and bool_11 is set, and the left margin otherwise.
                                        if (method_5().vmethod_0().method_41() % 2 == 1 &&
                                            section.Document.Settings.bool_11)
                                        {
                                            marginX = section.PageSetup.Margins.Right;
                                        }
                                        else
                                        {
                                            marginX = section.PageSetup.Margins.Left;
                                        }

                                        float startX = marginX;
                                        // After a previous sibling frame paragraph that wraps
                                        // Around, and when method_15() is a CellBorders, the start
                                        // moves to the right edge of that border rectangle: X 100
                                        // with Width 150 gives 250.
                                        if (paragraph.GetPreviousWidgetSibling() != null &&
                                            paragraph.GetPreviousWidgetSibling() is Paragraph &&
                                            (paragraph.GetPreviousWidgetSibling() as Paragraph).Format.IsFrame &&
                                            (paragraph.GetPreviousWidgetSibling() as Paragraph).Format
                                            .FrameWrapType == FrameWrapTypes.Around && method_15() is CellBorders)
                                        {
                                            RectangleF rectangleF = (method_15() as CellBorders).method_7();
                                            float frameLeft = rectangleF.X;
                                            rectangleF = (method_15() as CellBorders).method_7();
                                            startX = frameLeft + rectangleF.Width;
                                        }

                                        x = startX + picture.HorizontalPosition;
                                        // columnX is set to the fallback start so that the
                                        // alignment switch below measures from the same point.
                                        columnX = startX;
                                    }
                                }
                                else
                                {
                                    // Without a section, the column start is requested at the
                                    // rectangle's X and the current y. The fallback is the
                                    // rectangle's X itself.
                                    columnX =
                                        method_5().vmethod_0()
                                            .method_82(paragraph,
                                                new PointF(class622_0.method_11().X, (float) y), method_5(),
                                                default(PointF), ref isNoXCoordinates);
                                    if (columnX != 0f && !isNoXCoordinates)
                                    {
                                        x = columnX + picture.HorizontalPosition;
                                    }
                                    else
                                    {
                                        RectangleF rectangleF = class622_0.method_11();
                                        x = rectangleF.X + picture.HorizontalPosition;
                                        rectangleF = class622_0.method_11();
                                        columnX = rectangleF.X;
                                    }
                                }

                                rotatedX = (double) (x + (double) rotationOffsetX / 2.0);
                                // Column alignment applies only in single-column layout. With
                                // columnX 72, clientWidth 468 and scaledWidth 100, Center gives
                                // 256 and Right gives 440. Left snaps both corners to columnX.
                                if (singleColumn)
                                {
                                    switch (picture.HorizontalAlignment)
                                    {
                                        case ShapeHorizontalAlignment.Left:
                                            rotatedX = (x = (double) columnX);
                                            break;
                                        case ShapeHorizontalAlignment.Center:
                                            x = (double) (columnX + (float) (((double) clientWidth - (double) scaledWidth) / 2.0));
                                            rotatedX = (double) (x + (double) rotationOffsetX / 2.0);
                                            break;
                                        case ShapeHorizontalAlignment.Right:
                                            x = (double) (columnX + clientWidth - scaledWidth);
                                            rotatedX = (double) (x + (double) rotationOffsetX);
                                            break;
                                    }
                                }

                                break;
                            }
                        // In the left margin area, Left is the page edge. With leftMargin 72 and
                        // scaledWidth 50, Center gives 11 and Right gives 22.
                        case HorizontalOrigin.LeftMarginArea:
                            {
                                x = (double) picture.HorizontalPosition;
                                rotatedX = (double) (x + (double) rotationOffsetX / 2.0);
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.Left:
                                        x = 0f;
                                        rotatedX = 0.0;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        x = (double) ((leftMargin - scaledWidth) / 2.0);
                                        rotatedX = (double) (x + (double) rotationOffsetX / 2.0);
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        x = (double) (leftMargin - scaledWidth);
                                        rotatedX = (double) (x + rotationOffsetX);
                                        break;
                                }

                                break;
                            }
                        case HorizontalOrigin.RightMarginArea:
                        {
                            // The right margin area starts at pageWidth minus rightMargin, so 612
                            // and 72 give 540. Right alignment with width 50 gives 540 + 72 - 50 =
                            // 562.
                            float rightAreaX = pageWidth - rightMargin;
                            x = (double) (rightAreaX + picture.HorizontalPosition);
                            rotatedX = (double) (x + (double) rotationOffsetX / 2.0);
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    // Left alignment in the right margin area puts the shape at
                                    // the start of the margin area.
                                    x = (double) rightAreaX;
                                    rotatedX = (double) rightAreaX;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    // Centering in the right margin area measures from the start
                                    // of the margin area, adding rightAreaX.
                                    x = (double) (rightAreaX + (rightMargin - scaledWidth) / 2.0);
                                    rotatedX = (double) (x + (double) rotationOffsetX / 2.0);
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    x = (double) (rightAreaX + rightMargin - scaledWidth);
                                    rotatedX = (double) (x + (double) rotationOffsetX);
                                    break;
                            }

                            break;
                        }
                    }
                }

                // Pushes the picture back onto the page only when it is not laid out in a cell,
                // wraps text but is not Behind or InFrontOfText, is anchored to a column or
                // paragraph, and its rotated corner lies off the page.
                if (!picture.LayoutInCell &&
                    (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind &&
                     picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText) &&
                    (picture.HorizontalOrigin == HorizontalOrigin.Column ||
                     picture.VerticalOrigin == VerticalOrigin.Paragraph) &&
                    (rotatedX < 0.0 || rotatedY < 0.0 ||
                     rotatedX > (double) (pageWidth - size.Width) || rotatedY > (double) (pageHeight - size.Height)))
                {
                    // A negative rotated X moves x right by the same amount. With rotatedX -15 and
                    // x -25, x becomes -10 and rotatedX 0. A rotated X between pageWidth -
                    // size.Width and pageWidth meets the outer test but neither branch here, so it
                    // stays as it is.
                    if (rotatedX < 0.0)
                    {
                        x += Math.Abs(rotatedX);
                        rotatedX = 0.0;
                    }
                    else if (rotatedX > (double) pageWidth)
                    {
                        // Past the right edge, both corners are flushed to the page edge: the
                        // unrotated one with the scaled width plus half the offset, the rotated
                        // one with the unscaled width.
                        x = (double) (pageWidth - scaledWidth + rotationOffsetX / 2f);
                        rotatedX = (double) (pageWidth - size.Width);
                    }

                    // The vertical clamp follows the same rules as the horizontal one, using page
                    // height and the vertical offset.
                    if (rotatedY < 0.0)
                    {
                        y += Math.Abs(rotatedY);
                        rotatedY = 0.0;
                    }
                    else if (rotatedY > (double) pageHeight)
                    {
                        y = (double) (pageHeight - scaledHeight + rotationOffsetY / 2f);
                        rotatedY = (double) (pageHeight - size.Height);
                    }
                }
            }
            else
            {
                // Inline pictures are not absolute, and their rotated corner sits half an offset
                // before the zero origin. Offsets of 20 and 30 give -10 and -15.
                isAbsolute = false;
                rotatedX = x - (double) (rotationOffsetX / 2f);
                rotatedY = y - (double) (rotationOffsetY / 2f);
            }

            // For Square wrapping, a picture that matches the page size moves to 0,0. The match
            // allows 0.05 on height and 0.35 on width, tested with smethod_6 returning 0. The
            // rotated corner is left as it is in that case.
            if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Square)
            {
                if (FloatComparer.smethod_6((double) size.Height, (double) pageHeight, 0.05f) == 0 &&
                    FloatComparer.smethod_6((double) size.Width, (double) pageWidth, 0.35f) == 0)
                {
                    x = 0.0;
                    y = 0.0;
                }
                else
                {
                    // Otherwise Square moves both corners back by the left and top effect extents
                    // and grows the bounds by the same amounts, so the far edges stay put.
                    x -= (double) picture.EffectExtentLeft;
                    boundsWidth += (double) picture.EffectExtentLeft;
                    y -= (double) picture.EffectExtentTop;
                    boundsHeight += (double) picture.EffectExtentTop;
                    rotatedX -= (double) picture.EffectExtentLeft;
                    rotatedY -= (double) picture.EffectExtentTop;
                }
            }
            else if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind &&
                     picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            {
                // Every other style except Behind and InFrontOfText, Inline included, moves both
                // corners forward by the extents and leaves the bounds alone.
                x += (double) picture.EffectExtentLeft;
                y += (double) picture.EffectExtentTop;
                rotatedX += (double) picture.EffectExtentLeft;
                rotatedY += (double) picture.EffectExtentTop;
            }

            // Inline pictures then subtract BoundsWithEffects X and Y when either of them is
            // non-zero. When both are zero the subtraction would change nothing, so the nested
            // test only covers a non-zero Y.
            if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                RectangleF boundsWithEffects = picture.BoundsWithEffects;
                if (boundsWithEffects.X != 0f)
                {
                    double currentX = x;
                    boundsWithEffects = picture.BoundsWithEffects;
                    x = currentX - boundsWithEffects.X;
                    double currentY = y;
                    boundsWithEffects = picture.BoundsWithEffects;
                    y = currentY - boundsWithEffects.Y;
                }
                else
                {
                    boundsWithEffects = picture.BoundsWithEffects;
                    if (boundsWithEffects.Y != 0f)
                    {
                        double currentX = x;
                        boundsWithEffects = picture.BoundsWithEffects;
                        x = currentX - boundsWithEffects.X;
                        double currentY = y;
                        boundsWithEffects = picture.BoundsWithEffects;
                        y = currentY - boundsWithEffects.Y;
                    }
                }
            }
        }
        // method_99 adjusts the width for every element. The right and bottom extents are added
        // after it, so they do not pass through method_99.
        boundsWidth = method_99(boundsWidth, element);
        // The owner paragraph is taken from the unwrapped element. Content inside an
        // SDTInlineContent uses the container's owner paragraph instead.
        ParagraphBase paragraphBase = element as ParagraphBase;
        if (element is RangeWrapper)
        {
            paragraphBase = ((element as RangeWrapper).method_4() as ParagraphBase);
        }
        Paragraph ownerParagraph = paragraphBase.OwnerParagraph;
        if (paragraphBase.Owner is SDTInlineContent)
        {
            ownerParagraph = (paragraphBase.Owner as SDTInlineContent).OwnerParagraph;
        }
        // Every non-picture element is clipped to the current rectangle's height. A picture is
        // clipped only when it is in a cell, laid out in the cell and not Behind or InFrontOfText.
        // A rectangle 40 high cuts a height of 56 down to 40.
        bool clipToCell = (element is DocPicture)
            ? ownerParagraph != null && ownerParagraph.IsInCell && (element as DocPicture).LayoutInCell && !((element as DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind || (element as DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            : true;
        if (element is DocPicture)
        {
            boundsWidth += (double)picture.EffectExtentRight;
            boundsHeight += (double)picture.EffectExtentBottom;
        }
        if (clipToCell && boundsHeight > (double)class622_0.method_11().Height)
        {
            boundsHeight = (double)class622_0.method_11().Height;
        }
        // This test reads Host rather than element. When it applies, the height is rebuilt from
        // the rectangle's width plus the paragraph's method_8, minus twice the cell's method_4
        // plus method_12, minus its method_0 plus method_8. The owner paragraph must sit in a
        // TableCell here.
        if (method_3().imethod_54() && element is DocPicture && (Host as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline && boundsHeight > (double)class622_0.method_11().Width)
        {
            Interface18 cellInfo = (ownerParagraph.OwnerTextBody as TableCell).interface18_0;
            boundsHeight = (double)class622_0.method_11().Width + ownerParagraph.interface18_0.imethod_1().method_8() - 2.0 * (double)(cellInfo.imethod_1().method_4() + cellInfo.imethod_1().method_12()) - (double)(cellInfo.imethod_1().method_0() + cellInfo.imethod_1().method_8());
        }
        // Each call replaces class623_0 with a fresh box for this element.
        class623_0 = new BoundsBox(element);
        // In relative placement the rectangle's origin has method_0 and method_4 subtracted before
        // x and y are added: X 100, method_0 2 and x 0 give 98.
        if (!isAbsolute)
        {
            BoundsBox box = class623_0;
            RectangleF rectangleF = class622_0.method_11();
            float left = (float)(rectangleF.X - method_3().imethod_0().method_0() + x);
            rectangleF = class622_0.method_11();
            box.imethod_1(new RectangleF(left, (float)(rectangleF.Y - method_3().imethod_0().method_4() + y), (float)boundsWidth, (float)boundsHeight));
            if (picture != null && picture.Rotation != 0f)
            {
                BoundsBox rotatedBox = class623_0;
                rectangleF = class622_0.method_11();
                float rotatedLeft = (float)(rectangleF.X - method_3().imethod_0().method_0() + rotatedX);
                rectangleF = class622_0.method_11();
                // The rotated rectangle keeps the same extra width and height as the bounds:
                // rotatedSize.Width 120 plus (108 - 100) gives 128.
                rotatedBox.method_86(new RectangleF(rotatedLeft, (float)(rectangleF.Y - method_3().imethod_0().method_4() + rotatedY), (float)(rotatedSize.Width + boundsWidth - size.Width), (float)(rotatedSize.Height + boundsHeight - size.Height)));
            }
        }
        else
        {
            // In absolute placement x and y are already page coordinates, so only method_0 and
            // method_4 are subtracted.
            class623_0.imethod_1(new RectangleF((float)(x - (double)method_3().imethod_0().method_0()), (float)(y - (double)method_3().imethod_0().method_4()), (float)boundsWidth, (float)boundsHeight));
            if (picture != null && picture.Rotation != 0f)
            {
                class623_0.method_86(new RectangleF((float)(rotatedX - (double)method_3().imethod_0().method_0()), (float)(rotatedY - (double)method_3().imethod_0().method_4()), (float)(rotatedSize.Width + boundsWidth - size.Width), (float)(rotatedSize.Height + boundsHeight - size.Height)));
            }
        }
        // For a text source with trailing spaces, the size is measured again through
        // Interface4.imethod_0 without them, so "ab  " is measured as "ab".
        if (size.Width > 0f && !(element is ShapeObject))
        {
            if (element is IElementSource)
            {
                IElementSource source = element as IElementSource;
                string text = source.Text;
                string trimmedText = text.TrimEnd(' ');
                if (text.Length != trimmedText.Length)
                {
                    size = ((Interface4)source).imethod_0(method_5(), trimmedText);
                }
            }
            // When there is no earlier method_83 rectangle and either the bounds are narrower than
            // the content or method_13() has zero width, method_84 gets the box location with the
            // content width. Otherwise, when an earlier box has a non-empty method_83 rectangle,
            // the new one starts at its right edge. In any other case method_84 is not set.
            BoundsBox previousBox = Context.method_6().__n7e9b26bfacc5b658214e59b0().method_0();
            if (!(((previousBox != null) ? previousBox.method_83() : RectangleF.Empty).IsEmpty && ((double)boundsWidth < (double)size.Width || (double)class622_0.method_13().Width == 0.0)))
            {
                if (previousBox != null && !previousBox.method_83().IsEmpty)
                {
                    class623_0.method_84(new RectangleF(previousBox.method_83().Right, class623_0.__nacd8b3b92b2a594483ba5d5b().Y, size.Width, class623_0.__nacd8b3b92b2a594483ba5d5b().Height));
                }
            }
            else
            {
                class623_0.method_84(new RectangleF(class623_0.__nacd8b3b92b2a594483ba5d5b().Location, new SizeF(size.Width, class623_0.__nacd8b3b92b2a594483ba5d5b().Height)));
            }
        }
        // This relies on interface16_0 being a CellBorders.
        class623_0.method_75((interface16_0 as CellBorders).method_12().method_0());
        if (element is DocPicture)
        {
            if (!(element as DocPicture).Borders.NoBorder)
            {
                Borders borders = (element as DocPicture).Borders;
                // Each side adds its line width and its space. Left 1 and 4 with Right 1 and 4 add
                // 10 to the width.
                float horizontalBorders = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
                float verticalBorders = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
                class623_0.imethod_1(new RectangleF(class623_0.__nacd8b3b92b2a594483ba5d5b().Location, new SizeF(class623_0.__nacd8b3b92b2a594483ba5d5b().Width + horizontalBorders, class623_0.__nacd8b3b92b2a594483ba5d5b().Height + verticalBorders)));
                // The rectangle read from method_85 is grown by the same border amounts and stored
                // through method_86, whether or not the picture is rotated.
                class623_0.method_86(new RectangleF(class623_0.method_85().Location, new SizeF(class623_0.method_85().Width + horizontalBorders, class623_0.method_85().Height + verticalBorders)));
            }
            // When Context.method_11() is false, the computed bounds are saved on the picture as
            // InTableCellBounds.
            if (!Context.method_11())
            {
                (element as DocPicture).InTableCellBounds = class623_0.__nacd8b3b92b2a594483ba5d5b();
                // The LayoutProperties checked are the ShapeInfo parent container's, else the
                // ShapeInfo's own, else the picture's when there is no ShapeInfo; the test needs
                // method_11() false on one of them. It also needs an owner paragraph outside any
                // cell, a wrapping style other than Inline, Behind and InFrontOfText, a picture
                // that is not a header picture, and a rectangle Y more than 1 below rotatedY.
                if ((((element as DocPicture).ShapeInfo != null && (element as DocPicture).ShapeInfo.ParentContainer != null && !(((element as DocPicture).ShapeInfo.ParentContainer as ParagraphBase).interface18_0 as LayoutProperties).method_11()) || ((element as DocPicture).ShapeInfo != null && (element as DocPicture).ShapeInfo.interface18_0 != null && !((element as DocPicture).ShapeInfo.interface18_0 as LayoutProperties).method_11()) || ((element as DocPicture).ShapeInfo == null && !((element as DocPicture).interface18_0 as LayoutProperties).method_11())) && (((element as DocPicture).OwnerParagraph != null && !(element as DocPicture).OwnerParagraph.IsInCell && (element as DocPicture).TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Inline && (element as DocPicture).TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Behind && (element as DocPicture).TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.InFrontOfText) && !(element as DocPicture).IsHeaderPicture) && class622_0.method_11().Y - rotatedY > 1.0)
                {
                    // The flag goes on the box, on the picture's properties and on the parent's or
                    // ShapeInfo's properties, and the owner paragraph is added to the document's
                    // LayoutVariables list.
                    class623_0.method_13(true);
                    ((element as DocPicture).interface18_0 as LayoutProperties).method_12(true);
                    if ((element as DocPicture).ShapeInfo != null && (element as DocPicture).ShapeInfo.ParentContainer != null)
                    {
                        (((element as DocPicture).ShapeInfo.ParentContainer as ParagraphBase).interface18_0 as LayoutProperties).method_12(true);
                    }
                    else if ((element as DocPicture).ShapeInfo != null && (element as DocPicture).ShapeInfo.interface18_0 != null)
                    {
                        ((element as DocPicture).ShapeInfo.interface18_0 as LayoutProperties).method_12(true);
                    }
                    (element as DocPicture).Document.LayoutVariables.method_0().Add((element as DocPicture).OwnerParagraph);
                }
            }
            else if (Context.method_11() && !(element as DocPicture).InTableCellBounds.IsEmpty && (element as DocPicture).TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Inline && (element as DocPicture).TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Behind && (element as DocPicture).TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.InFrontOfText && (element as DocPicture).VerticalOrigin == VerticalOrigin.Paragraph && (element as DocPicture).VerticalPosition < 0f)
            {
                // When method_11() is true, a paragraph-anchored wrapping picture with a negative
                // vertical position reuses the bounds saved by the branch above during a call
                // where method_11() was false.
                class623_0.imethod_1((element as DocPicture).InTableCellBounds);
            }
            // The ShapeInfo start point follows the final box location.
            if ((element as DocPicture).ShapeInfo != null)
            {
                (element as DocPicture).ShapeInfo.StartPoint = class623_0.__nacd8b3b92b2a594483ba5d5b().Location;
            }
            float wrapDistanceTop = (element as DocPicture).WrapDistanceTop;
            float wrapDistanceBottom = (element as DocPicture).WrapDistanceBottom;
            float wrapDistanceLeft = (element as DocPicture).WrapDistanceLeft;
            float wrapDistanceRight = (element as DocPicture).WrapDistanceRight;
            FloatingLayoutInfo floatingInfo = new FloatingLayoutInfo();
            // The wrap rectangle starts at the rotated corner and is grown by the wrap distances
            // on every side. With rotatedX 100, left and right distances of 9 and box width 128,
            // it starts at 91 and is 146 wide.
            floatingInfo.method_1(new RectangleF((float)(rotatedX - (double)wrapDistanceLeft), (float)(rotatedY - (double)wrapDistanceTop), class623_0.__nacd8b3b92b2a594483ba5d5b().Width + wrapDistanceLeft + wrapDistanceRight, class623_0.__nacd8b3b92b2a594483ba5d5b().Height + wrapDistanceTop + wrapDistanceBottom));
            floatingInfo.method_13((element as DocPicture).WrapPolygonEx);
            floatingInfo.method_2().method_1((element as DocPicture).TextWrappingStyle);
            floatingInfo.method_2().method_3((element as DocPicture).TextWrappingType);
            floatingInfo.method_5(element);
            floatingInfo.method_7(class623_0);
            floatingInfo.method_19((element as DocPicture).LayoutInCell);
            floatingInfo.method_17((element as DocPicture).AllowOverlap);
            floatingInfo.method_23(method_5().method_154());
            floatingInfo.method_25(method_5().method_153());
            Paragraph anchorParagraph = (element as DocPicture).method_153();
            // The anchor cell is recorded only when the anchor paragraph is in a cell. Otherwise
            // null is stored.
            floatingInfo.method_9(((anchorParagraph != null && anchorParagraph.IsInCell) ? (anchorParagraph.Owner as TableCell) : null));
            // Only text-wrapping styles are registered with method_57. Inline, Behind and
            // InFrontOfText are left out, using the style just stored in floatingInfo.
            if (floatingInfo.method_2().method_0() != WelriTec.Documents.TextWrappingStyle.Inline && floatingInfo.method_2().method_0() != WelriTec.Documents.TextWrappingStyle.Behind && floatingInfo.method_2().method_0() != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            {
                method_5().vmethod_0().method_57(floatingInfo);
            }
            // The z-order comes from the picture when it has an image, else from ShapeInfo, else
            // 0.
            long zorderEx = (element as DocPicture).HasImage ? (element as DocPicture).ZOrderEx : (((element as DocPicture).ShapeInfo != null) ? (element as DocPicture).ShapeInfo.ZOrderEx : (long)0);
            // The tests below run in order and each returns. InFrontOfText and TopAndBottom always
            // go to method_58 whatever their z-order. Behind goes to method_61. Any other
            // non-inline style goes to method_58 when its z-order is positive and to method_61
            // when negative. A zero z-order is not handed to either.
            if (!class623_0.method_12())
            {
                sprㄸ floatingShape = new sprㄸ();
                floatingShape.method_1(element as DocPicture);
                floatingShape.method_5(true);
                floatingShape.method_3(class623_0);
                floatingShape.method_9(method_5().method_151());
                floatingShape.method_7(zorderEx);
                if (floatingInfo.method_2().method_0() == WelriTec.Documents.TextWrappingStyle.InFrontOfText || floatingInfo.method_2().method_0() == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
                {
                    method_5().vmethod_0().method_58(floatingShape);
                    return;
                }
                // Behind is recognised either by the wrapping style in floatingInfo or by the
                // picture's TextWrappingStyleEx.
                if (floatingInfo.method_2().method_0() == WelriTec.Documents.TextWrappingStyle.Behind || floatingShape.method_0().TextWrappingStyleEx == WelriTec.Documents.TextWrappingStyle.Behind)
                {
                    method_5().vmethod_0().method_61(floatingShape);
                    return;
                }
                if (zorderEx > 0L && floatingInfo.method_2().method_0() != WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    method_5().vmethod_0().method_58(floatingShape);
                    return;
                }
                if (zorderEx < 0L && floatingInfo.method_2().method_0() != WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    method_5().vmethod_0().method_61(floatingShape);
                }
            }
        }
    }
}
