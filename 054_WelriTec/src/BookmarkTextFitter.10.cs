/*
 * Computes the laid-out bounds of a picture or other identity-bearing item and, for pictures,
 * registers how surrounding text wraps around it. It starts from the given content size plus four
 * padding values from oxj().StartRange(), and swaps width and height when the item's identity flag
 * is set. For a DocPicture it resolves margins from the enclosing Section and positions the
 * picture by its vertical and horizontal origin and alignment, tracking an unrotated position (x,
 * y) and a rotated one (rotatedX, rotatedY). The rectangles go into a new LayoutNode held in
 * LayoutContext, which is then shifted by AdjustToOrigin. Pictures then get border growth,
 * cell-bounds caching, a CellLayout wrap region, and a ShapeEntry routed to SetRegion or
 * AddPendingRegion by wrap style and z-order.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BookmarkTextFitter : LayoutBase2
{
    /// <summary>
    /// Lays out a picture item and registers its wrapping region.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <param name="item">The item.</param>
    private void LayoutWrappedPicture(SizeF size, IHasIdentity item)
    {
        // Width is the content width plus two horizontal padding values from oxj().StartRange(),
        // and height adds two vertical ones. Example: size 100x50 with ipq() 2, ipv() 3, ipt() 1
        // and ipx() 4 gives width 105 and height 55.
        double width = size.Width + oxj().StartRange().ipq() + oxj().StartRange().ipv();
        double height = size.Height + oxj().StartRange().ipt() + oxj().StartRange().ipx();
        // When this identity flag is set, the content is treated as turned sideways and the two
        // sides of size are swapped before the same paddings are added, so the example above gives
        // width 55 and height 105.
        if (item.Identity().__neb1e33e8a81b697b75855af6())
        {
            width = size.Height + oxj().StartRange().ipq() + oxj().StartRange().ipv();
            height = size.Width + oxj().StartRange().ipt() + oxj().StartRange().ipx();
        }

        // x and y are the unrotated top-left, and rotatedX and rotatedY are used for the rotated
        // rectangle and the wrap region. All four stay 0 for non-picture items, which are later
        // placed purely relative to the page bounds.
        double x = 0d, y = 0d;
        // isFloating decides whether the final rectangle is taken as absolute or is offset from
        // the page geometry origin; inline pictures and non-picture items take the offset path.
        bool isFloating = false;
        DocPicture picture = null;
        double rotatedX = 0d, rotatedY = 0d;
        // rotatedSize defaults to the unrotated size, so an unrotated picture gets zero extra
        // width and height and its rotated rectangle matches the unrotated one.
        SizeF rotatedSize = size;

        if (item is DocPicture)
        {
            isFloating = true;
            float marginLeft = 0f, marginRight = 0f, marginTop = 0f, marginBottom = 0f, headerDistance = 0f, footerDistance = 0f;
            Section section = null;
            picture = item as DocPicture;
            float rotation = picture.Rotation;
            if (rotation != 0f)
            {
                // For a nonzero rotation the bounding size comes from picture.aku(), and its
                // difference from size becomes extraWidth and extraHeight below.
                rotatedSize = picture.aku();
            }

            float pageWidth = 0f, pageHeight = 0f, clientWidth = 0f, bodyHeight = 0f;
            bool singleColumn = true;
            // Each scaled dimension uses its own scale factor for the alignment math below.
            float scaledWidth = picture.Width * picture.WidthScale / 100f;
            // Scales are percentages: Width 200 with WidthScale 50 gives scaledWidth 100.
            float scaledHeight = picture.Height * picture.HeightScale / 100f;
            // Applies the same sideways swap as for the outer size, so alignment math uses the
            // visual extents.
            if (item.Identity().__neb1e33e8a81b697b75855af6())
            {
                scaledWidth = picture.Height * picture.HeightScale / 100f;
                scaledHeight = picture.Width * picture.WidthScale / 100f;
            }

            // Without an owner, the section stays null and all margins and page sizes stay 0, so
            // the origin cases below compute against a zero-sized page.
            if (picture.Owner != null)
            {
                DocumentObject owner = picture.Owner;
                // Walks up the owner chain to the Section. It stops early at a non-SDT table when
                // the picture is laid out in its cell, or at the root; in both cases the section
                // stays null and the margins stay 0.
                while (!(owner is Section))
                {
                    if (owner is Table && picture.LayoutInCell && !(owner as Table).IsSDTTable)
                    {
                        break;
                    }
                    if (owner.Owner == null)
                    {
                        break;
                    }
                    owner = owner.Owner;
                }

                if (owner is Section)
                {
                    section = owner as Section;
                    marginLeft = section.PageSetup.Margins.Left;
                    marginRight = section.PageSetup.Margins.Right;
                    marginTop = section.PageSetup.Margins.Top;
                    marginBottom = section.PageSetup.Margins.Bottom;
                    footerDistance = section.PageSetup.FooterDistance;
                    headerDistance = section.PageSetup.HeaderDistance;

                    // footerOffset is positive only when the calculator's footer offset exceeds
                    // the footer distance, and only then is a smaller bottom margin raised to the
                    // footer distance. Example: FooterDistance 36, GetFooterOffset 50 and
                    // Margins.Bottom 20 give marginBottom 36.
                    float footerOffset = 0f;
                    if (oxl().eij() != null)
                    {
                        footerOffset = oxl().eij().GetFooterOffset() - footerDistance;
                    }
                    if (footerOffset > 0f && marginBottom < footerDistance)
                    {
                        marginBottom = footerDistance;
                    }

                    float headerBottom = 0f;
                    if (oxl().eij() != null)
                    {
                        headerBottom = oxl().eij().GetHeaderBottom();
                    }
                    // The effective top margin is pushed down below a header that reaches past it:
                    // a header bottom of 90 with a top margin of 72 gives 90.
                    marginTop = System.Math.Max(headerBottom, marginTop);
                    pageHeight = section.PageSetup.PageSize.Height;
                    pageWidth = section.PageSetup.PageSize.Width;
                    clientWidth = section.PageSetup.ClientWidth;
                    // bodyHeight comes from the page geometry rather than the section, and it is
                    // the height used by the Margin-origin vertical alignments.
                    bodyHeight = (float)PageGeometry.tmm();
                    // More than one column turns off the Margin and Column horizontal alignments
                    // below, which then keep only the position offset.
                    if (section.Columns.Count > 1)
                    {
                        singleColumn = false;
                    }
                }
            }

            // extraWidth and extraHeight are how much the rotated bounding box exceeds the
            // unrotated size, and they may be negative. Example: size 100x50 rotated to an 80x110
            // box gives extraWidth -20 and extraHeight 60.
            float extraHeight = 0f, extraWidth = 0f;
            if (rotation != 0f)
            {
                extraHeight = (float)(rotatedSize.Height - size.Height);
                extraWidth = (float)(rotatedSize.Width - size.Width);
            }

            // Inline pictures are not floating. With x and y still 0, the rotated position becomes
            // an offset that centers the rotated box over the unrotated one, and both rectangles
            // are later placed relative to the page bounds.
            if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                isFloating = false;
                rotatedX = x - extraWidth / 2f;
                rotatedY = y - extraHeight / 2f;
            }
            else
            {
                Paragraph ownerParagraph = picture.akw();
                // Pictures anchored in a non-SDT table cell and laid out in it are placed by the
                // cell-relative helpers. The true argument yields the unrotated position and the
                // call without it yields the rotated one, both shifted by the effect extents, and
                // the cell is marked as holding a shape.
                if (ownerParagraph.IsInCell && picture.LayoutInCell && !(ownerParagraph.Owner.Owner.Owner as Table).IsSDTTable)
                {
                    y = CalculateVerticalPosition(picture, (double)extraHeight, true) + picture.EffectExtentTop;
                    x = CalculateHorizontalPosition(picture, (double)extraWidth, true) + picture.EffectExtentLeft;
                    rotatedY = CalculateVerticalPosition(picture, (double)extraHeight) + picture.EffectExtentTop;
                    rotatedX = CalculateHorizontalPosition(picture, (double)extraWidth) + picture.EffectExtentLeft;
                    (picture.OwnerParagraph.OwnerTextBody as TableCell).HasShape = true;
                }
                else
                {
                    // Each vertical origin first sets y from VerticalPosition, and a listed
                    // alignment then overrides it. The rotated Y adds half the extra height for
                    // centered or offset placement and the full extra height for bottom-type
                    // placement, so the rotated box ends at the same edge.
                    switch (picture.VerticalOrigin)
                    {
                        case VerticalOrigin.Margin:
                            y = marginTop + picture.VerticalPosition;
                            rotatedY = y + extraHeight / 2f;
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    y = picture.VerticalPosition + marginTop - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight / 2f;
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // Example: marginTop 72, bodyHeight 648, scaledHeight 100 and
                                    // ipt() 0 give y = 72 + 274 = 346.
                                    y = marginTop + (bodyHeight - scaledHeight) / 2f - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight / 2f;
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    y = marginTop + bodyHeight - scaledHeight - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight;
                                    break;
                                case ShapeVerticalAlignment.Inside:
                                    y = picture.VerticalPosition + marginTop - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight / 2f;
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    y = bodyHeight - scaledHeight - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight;
                                    break;
                            }
                            break;
                        case VerticalOrigin.Page:
                            y = picture.VerticalPosition;
                            rotatedY = y + extraHeight / 2f;
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    // Top alignment relative to the page pins both positions to
                                    // the page edge and ignores VerticalPosition.
                                    rotatedY = y = 0d;
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    y = (pageHeight - scaledHeight) / 2f;
                                    rotatedY = y + extraHeight / 2f;
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    y = pageHeight - scaledHeight;
                                    rotatedY = y + extraHeight;
                                    break;
                                case ShapeVerticalAlignment.Inside:
                                    // Inside alignment relative to the page uses the header
                                    // distance as the top for both positions.
                                    rotatedY = y = headerDistance;
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    y = pageHeight - marginBottom - scaledHeight;
                                    rotatedY = y + extraHeight;
                                    break;
                            }
                            break;
                        // The Paragraph and Line origins share one calculation: they measure from
                        // the pcj() value of the owner paragraph's ParagraphLayoutInfo, or from
                        // the page geometry top when there is no owner paragraph.
                        case VerticalOrigin.Paragraph:
                        case VerticalOrigin.Line:
                            if (ownerParagraph == null)
                            {
                                y = PageGeometry.tmu().Y + picture.VerticalPosition;
                            }
                            else
                            {
                                y = (((IHasIdentity)ownerParagraph).Identity() as ParagraphLayoutInfo).pcj() + picture.VerticalPosition;
                            }
                            rotatedY = y + extraHeight / 2f;
                            break;
                        case VerticalOrigin.TopMarginArea:
                            y = picture.VerticalPosition;
                            rotatedY = y + extraHeight / 2f;
                            break;
                        case VerticalOrigin.BottomMarginArea:
                            // The bottom margin area's height is the footer distance when
                            // oxl().emb() is true; otherwise it is the height of the rectangle
                            // reached through eij().lhn().iuu(1).itw(). The area starts at
                            // pageHeight minus that height.
                            float bottomArea = 0f;
                            if (oxl().emb())
                            {
                                bottomArea = footerDistance;
                            }
                            else
                            {
                                RectangleF footerBounds = oxl().eij().lhn().iuu(1).itw();
                                bottomArea = footerBounds.Height;
                            }
                            rotatedY = y = pageHeight - bottomArea - oxj().StartRange().ipt();
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    rotatedY = y = pageHeight - bottomArea - oxj().StartRange().ipt();
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // Center places the picture midway in the bottom area.
                                    // Example: pageHeight 792, bottomArea 72, scaledHeight 40 and
                                    // ipt() 0 give y = 720 + 16 = 736.
                                    y = pageHeight - bottomArea + (bottomArea - scaledHeight) / 2f - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight / 2f;
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    y = pageHeight - scaledHeight - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight;
                                    break;
                                case ShapeVerticalAlignment.Inside:
                                    rotatedY = y = pageHeight - bottomArea - oxj().StartRange().ipt();
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    y = pageHeight - scaledHeight - oxj().StartRange().ipt();
                                    rotatedY = y + extraHeight;
                                    break;
                            }
                            break;
                        default:
                            // Any other vertical origin measures from the page geometry top, less
                            // the top padding.
                            y = PageGeometry.tmu().Y - oxj().StartRange().ipt() + picture.VerticalPosition;
                            rotatedY = y + extraHeight / 2f;
                            break;
                    }

                    switch (picture.HorizontalOrigin)
                    {
                        case HorizontalOrigin.Margin:
                            // The Margin origin measures from the section's left margin, or from
                            // the page geometry left when no section was found. Center and Right
                            // alignment apply only in a single column, and any other alignment
                            // keeps the offset.
                            if (section == null)
                            {
                                x = PageGeometry.tmu().X + picture.HorizontalPosition;
                            }
                            else
                            {
                                x = marginLeft + picture.HorizontalPosition;
                            }
                            if (singleColumn)
                            {
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.Center:
                                        // Example: marginLeft 72, clientWidth 468 and scaledWidth
                                        // 100 give x = 72 + 184 = 256.
                                        x = marginLeft + (clientWidth - scaledWidth) / 2f;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        x = PageGeometry.tmu().Right - scaledWidth;
                                        break;
                                }
                            }
                            rotatedX = x + extraWidth / 2f;
                            break;
                        case HorizontalOrigin.Page:
                            x = picture.HorizontalPosition;
                            rotatedX = x + extraWidth / 2f;
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    // Left alignment relative to the page sits the picture in the
                                    // left margin against the text area, or at 0 when it is wider
                                    // than the margin. x uses the scaled width while rotatedX uses
                                    // size.Width; with marginLeft 72 and scaledWidth 50, x is 22.
                                    x = scaledWidth > marginLeft ? 0f : marginLeft - scaledWidth;
                                    rotatedX = size.Width > marginLeft ? 0f : marginLeft - size.Width;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    x = (pageWidth - scaledWidth) / 2f;
                                    rotatedX = x + extraWidth / 2f;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    // Right alignment starts the picture at the right margin when
                                    // it is narrower than that margin; otherwise the picture ends
                                    // flush with the page's right edge.
                                    x = scaledWidth < marginRight ? pageWidth - marginRight : pageWidth - scaledWidth;
                                    rotatedX = size.Width < marginRight ? pageWidth - marginRight : pageWidth - size.Width;
                                    break;
                            }
                            break;
                        case HorizontalOrigin.Column:
                            // columnLeft is the edge that the Column origin measures from. wrapped
                            // is set by ComputeWrappedOffsetWithFlag, and either a zero offset or
                            // a wrapped result triggers the fallback edge.
                            float columnLeft = 0f;
                            bool wrapped = false;
                            if (section == null)
                            {
                                PageLayoutCalculator calculator = oxl().eij();
                                columnLeft = calculator.ComputeWrappedOffsetWithFlag(ownerParagraph, new PointF(PageGeometry.tmu().X, (float)y), oxl(), default(PointF), ref wrapped);
                                if (columnLeft == 0f || wrapped)
                                {
                                    // The fallback edge here is the page geometry left, because no
                                    // section margin is available.
                                    x = PageGeometry.tmu().X + picture.HorizontalPosition;
                                    columnLeft = PageGeometry.tmu().X;
                                }
                                else
                                {
                                    x = columnLeft + picture.HorizontalPosition;
                                }
                            }
                            else
                            {
                                // Frame paragraphs use the pcl() value of the ParagraphFormat2
                                // identity, with float.MinValue marking that value as absent.
                                if (ownerParagraph.Format.IsFrame && (adwf().oxm().iua().Identity() as ParagraphFormat2).pcl() != float.MinValue)
                                {
                                    columnLeft = (adwf().oxm().iua().Identity() as ParagraphFormat2).pcl();
                                }
                                else
                                {
                                    columnLeft = oxl().eij().ComputeWrappedOffsetWithFlag(ownerParagraph, new PointF(section.PageSetup.Margins.Left, (float)y), oxl(), default(PointF), ref wrapped);
                                    // In multi-column sections with a positive index from oxv(),
                                    // the column's offset replaces the computed edge when it is
                                    // larger by more than the 0.005 tolerance passed to
                                    // FloatComparer.cnf.
                                    if (section.Columns.Count > 1 && oxv().__n4e07408562bedb8b60ce05c1() > 0)
                                    {
                                        float columnOffset = oxl().eij().GetColumnOffset(oxv().__n4e07408562bedb8b60ce05c1());
                                        if (FloatComparer.cnf((double)columnOffset, (double)columnLeft, 0.005) > 0)
                                        {
                                            columnLeft = columnOffset;
                                        }
                                    }
                                }
                                if (columnLeft == 0f || wrapped)
                                {
                                    // The fallback edge here is the section's left margin.
                                    x = section.PageSetup.Margins.Left + picture.HorizontalPosition;
                                    columnLeft = section.PageSetup.Margins.Left;
                                }
                                else
                                {
                                    x = columnLeft + picture.HorizontalPosition;
                                }
                            }
                            rotatedX = x + extraWidth / 2f;
                            // Column alignments apply only in a single column and are measured
                            // across clientWidth from columnLeft.
                            if (singleColumn)
                            {
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.Left:
                                        rotatedX = x = columnLeft;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        x = columnLeft + (clientWidth - scaledWidth) / 2f;
                                        rotatedX = x + extraWidth / 2f;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        // Example: columnLeft 72, clientWidth 468 and scaledWidth
                                        // 100 give x = 440; rotatedX adds the full extra width, so
                                        // the rotated box ends at the same right edge.
                                        x = columnLeft + clientWidth - scaledWidth;
                                        rotatedX = x + extraWidth;
                                        break;
                                }
                            }
                            break;
                        case HorizontalOrigin.LeftMarginArea:
                            // LeftMarginArea measures from the page's left edge. Center centers
                            // within the left margin, and Right ends the picture at the margin's
                            // inner edge.
                            x = picture.HorizontalPosition;
                            rotatedX = x + extraWidth / 2f;
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    rotatedX = x = 0d;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    x = (marginLeft - scaledWidth) / 2f;
                                    rotatedX = x + extraWidth / 2f;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    x = marginLeft - scaledWidth;
                                    rotatedX = x + extraWidth;
                                    break;
                            }
                            break;
                        case HorizontalOrigin.RightMarginArea:
                            // RightMarginArea starts where the right margin begins: pageWidth 612
                            // and marginRight 72 give 540, and a HorizontalPosition of 10 gives x
                            // 550.
                            float rightMarginStart = pageWidth - marginRight;
                            x = rightMarginStart + picture.HorizontalPosition;
                            rotatedX = x + extraWidth / 2f;
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    rotatedX = x = 0d;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    x = (marginRight - scaledWidth) / 2f;
                                    rotatedX = x + extraWidth / 2f;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    x = rightMarginStart - scaledWidth;
                                    rotatedX = x + extraWidth;
                                    break;
                            }
                            break;
                        default:
                            x = PageGeometry.tmu().X + picture.HorizontalPosition;
                            rotatedX = x + extraWidth / 2f;
                            break;
                    }
                }

                // Pictures not laid out in a cell and placed by column or paragraph are pulled
                // back when the rotated position leaves the page. A negative coordinate shifts the
                // unrotated position by the overshoot: rotatedX -15 with x -10 gives x 5 and
                // rotatedX 0.
                if (!picture.LayoutInCell
                    && (picture.HorizontalOrigin == HorizontalOrigin.Column || picture.VerticalOrigin == VerticalOrigin.Paragraph)
                    && (rotatedX < 0d || rotatedY < 0d || rotatedX > pageWidth - size.Width || rotatedY > pageHeight - size.Height))
                {
                    if (rotatedX < 0d)
                    {
                        x += System.Math.Abs(rotatedX);
                        rotatedX = 0d;
                    }
                    else if (rotatedX > pageWidth)
                    {
                        x = pageWidth - scaledWidth + extraWidth / 2f;
                        rotatedX = pageWidth - size.Width;
                    }

                    if (rotatedY < 0d)
                    {
                        y += System.Math.Abs(rotatedY);
                        rotatedY = 0d;
                    }
                    else if (rotatedY > pageHeight)
                    {
                        y = pageHeight - scaledHeight + extraHeight / 2f;
                        rotatedY = pageHeight - size.Height;
                    }
                }
            }

            // Square wrapping grows the box left and up by the effect extents, keeping its far
            // edge in place. Other styles except Behind and InFrontOfText move the box by the
            // extents instead, and Behind and InFrontOfText are left as computed.
            if (picture.TextWrappingStyle == TextWrappingStyle.Square)
            {
                x -= picture.EffectExtentLeft;
                width += picture.EffectExtentLeft;
                y -= picture.EffectExtentTop;
                height += picture.EffectExtentTop;
                rotatedX -= picture.EffectExtentLeft;
                rotatedY -= picture.EffectExtentTop;
            }
            else if (picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
            {
                x += picture.EffectExtentLeft;
                y += picture.EffectExtentTop;
                rotatedX += picture.EffectExtentLeft;
                rotatedY += picture.EffectExtentTop;
            }
        }

        width = GetAvailableWidth(width, item);
        // Field wrappers are resolved to their ParagraphBase through mlt(). The owning paragraph
        // is taken from that item, or from the enclosing SDTInlineContent when the item sits
        // inside one.
        ParagraphBase paragraphItem = item as ParagraphBase;
        if (item is FieldWrapper)
        {
            paragraphItem = (item as FieldWrapper).mlt() as ParagraphBase;
        }
        Paragraph itemParagraph = paragraphItem.OwnerParagraph;
        if (paragraphItem.Owner is SDTInlineContent)
        {
            itemParagraph = (paragraphItem.Owner as SDTInlineContent).OwnerParagraph;
        }

        // Every non-picture item is height-limited. A picture is limited only when its paragraph
        // is in a cell, it is laid out in the cell, and it is neither Behind nor InFrontOfText; a
        // limited height is capped at the page geometry height.
        bool limitToPage;
        if (item is DocPicture)
        {
            limitToPage = itemParagraph.IsInCell
                && picture.LayoutInCell
                && picture.TextWrappingStyle != TextWrappingStyle.Behind
                && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText;
        }
        else
        {
            limitToPage = true;
        }

        if (item is DocPicture)
        {
            // The right and bottom effect extents are added for every picture wrap style, after
            // the left and top handling above.
            width += picture.EffectExtentRight;
            height += picture.EffectExtentBottom;
        }

        if (limitToPage && height > PageGeometry.tmu().Height)
        {
            height = PageGeometry.tmu().Height;
        }

        // When the oxj() flag is set and adwe() is an inline picture, a height greater than the
        // page geometry width is replaced by that width. The width is corrected by padding values
        // from the paragraph's and owning cell's settings.
        if (oxj().__n4ec9599fc203d176a301536c()
            && item is DocPicture
            && (adwe() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
            && height > PageGeometry.tmu().Width)
        {
            ISettings cellSettings = (itemParagraph.OwnerTextBody as TableCell).hk;
            height = PageGeometry.tmu().Width + itemParagraph.hk.EndRange().ipv()
                - 2d * (cellSettings.EndRange().ipt() + cellSettings.EndRange().ipx())
                - (cellSettings.EndRange().ipq() + cellSettings.EndRange().ipv());
        }

        // Both rectangles subtract the ipq() and ipt() paddings from the position, so the padded
        // size still covers the content. The rotated rectangle grows over rotatedSize by the same
        // amount that width and height grew over size.
        LayoutContext = new LayoutNode(item);
        if (isFloating)
        {
            LayoutContext.isl(new RectangleF((float)(x - oxj().StartRange().ipq()), (float)(y - oxj().StartRange().ipt()), (float)width, (float)height));
            if (picture != null && picture.Rotation != 0f)
            {
                // Example: size 100x50, rotatedSize 80x110, width 105 and height 55 give a rotated
                // rectangle of 85x115.
                LayoutContext.isj(new RectangleF((float)(rotatedX - oxj().StartRange().ipq()), (float)(rotatedY - oxj().StartRange().ipt()), (float)(rotatedSize.Width + width - size.Width), (float)(rotatedSize.Height + height - size.Height)));
            }
        }
        else
        {
            // Non-floating items are offset from the page geometry origin, with x and y acting as
            // relative offsets.
            RectangleF pageBounds = PageGeometry.tmu();
            LayoutContext.isl(new RectangleF((float)(pageBounds.X - oxj().StartRange().ipq() + x), (float)(pageBounds.Y - oxj().StartRange().ipt() + y), (float)width, (float)height));
            if (picture != null && picture.Rotation != 0f)
            {
                LayoutContext.isj(new RectangleF((float)(pageBounds.X - oxj().StartRange().ipq() + rotatedX), (float)(pageBounds.Y - oxj().StartRange().ipt() + rotatedY), (float)(rotatedSize.Width + width - size.Width), (float)(rotatedSize.Height + height - size.Height)));
            }
        }
        // The node is shifted by the origin obtained through the LayoutContext2 held in oxc.
        LayoutContext.AdjustToOrigin((oxc as LayoutContext2).gnt().evs());

        // Non-picture items end here, with bounds only and no borders, wrap region or shape entry.
        if (!(item is DocPicture))
        {
            return;
        }

        if (!picture.Borders.NoBorder)
        {
            Borders borders = picture.Borders;
            // Visible borders widen both rectangles by the line width plus spacing on each side
            // without moving them. Example: left 1+4 and right 1+4 add 10 to the width.
            float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
            float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
            RectangleF bounds = LayoutContext.itw();
            LayoutContext.isl(new RectangleF(bounds.Location, new SizeF(bounds.Width + borderWidth, bounds.Height + borderHeight)));
            RectangleF rotatedBounds = LayoutContext.itx();
            LayoutContext.isj(new RectangleF(rotatedBounds.Location, new SizeF(rotatedBounds.Width + borderWidth, rotatedBounds.Height + borderHeight)));
        }

        // When adwf().oxr() is true, stored InTableCellBounds replace the rectangle for wrapped,
        // paragraph-anchored pictures with a negative vertical position. Otherwise the fresh
        // rectangle is stored there.
        if (adwf().oxr())
        {
            RectangleF cellBounds = picture.InTableCellBounds;
            if (!cellBounds.IsEmpty
                && picture.TextWrappingStyleEx != TextWrappingStyle.Inline
                && picture.TextWrappingStyleEx != TextWrappingStyle.Behind
                && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
                && picture.VerticalOrigin == VerticalOrigin.Paragraph
                && picture.VerticalPosition < 0f)
            {
                LayoutContext.isl(picture.InTableCellBounds);
            }
        }
        else
        {
            picture.InTableCellBounds = LayoutContext.itw();

            bool checkOverflow;
            if (picture.ShapeInfo == null)
            {
                // Without shape info, only the picture's own settings are checked. With shape
                // info, the check passes if either the parent container's settings or the shape's
                // own settings report evl() as false.
                checkOverflow = !(picture.hk as BlockSpacing).evl();
            }
            else
            {
                checkOverflow = (picture.ShapeInfo.ParentContainer != null && !((picture.ShapeInfo.ParentContainer as ParagraphBase).hk as BlockSpacing).evl())
                    || (picture.ShapeInfo.hk != null && !(picture.ShapeInfo.hk as BlockSpacing).evl());
            }

            // A floating, non-header picture outside a cell whose rotated top lies more than 1
            // above the page geometry top is flagged through itg(true). evm(true) is applied to
            // the settings checked above, and the owner paragraph is added to the document's lpn()
            // collection.
            if (checkOverflow
                && picture.OwnerParagraph != null
                && !picture.OwnerParagraph.IsInCell
                && picture.TextWrappingStyleEx != TextWrappingStyle.Inline
                && picture.TextWrappingStyleEx != TextWrappingStyle.Behind
                && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
                && !picture.IsHeaderPicture
                && PageGeometry.tmu().Y - rotatedY > 1d)
            {
                LayoutContext.itg(true);
                (picture.hk as BlockSpacing).evm(true);
                if (picture.ShapeInfo != null && picture.ShapeInfo.ParentContainer != null)
                {
                    ((picture.ShapeInfo.ParentContainer as ParagraphBase).hk as BlockSpacing).evm(true);
                }
                else if (picture.ShapeInfo != null && picture.ShapeInfo.hk != null)
                {
                    (picture.ShapeInfo.hk as BlockSpacing).evm(true);
                }
                picture.Document.LayoutVariables.lpn().Add((DocumentObject)picture.OwnerParagraph);
            }
        }

        if (picture.ShapeInfo != null)
        {
            ShapeObject shapeInfo = picture.ShapeInfo;
            // The shape's start point follows the final, origin-adjusted rectangle location.
            shapeInfo.StartPoint = LayoutContext.itw().Location;
        }

        float wrapTop = picture.WrapDistanceTop;
        float wrapBottom = picture.WrapDistanceBottom;
        float wrapLeft = picture.WrapDistanceLeft;
        float wrapRight = picture.WrapDistanceRight;
        CellLayout wrapInfo = new CellLayout();
        RectangleF contentBounds = LayoutContext.itw();
        // The wrap region starts at the rotated position expanded by the wrap distances, while its
        // size comes from the final rectangle. Example: a 100x50 rectangle with every distance 9
        // gives 118x68 starting 9 left of and above rotatedX and rotatedY.
        wrapInfo.Bounds = new RectangleF((float)(rotatedX - wrapLeft), (float)(rotatedY - wrapTop), contentBounds.Width + wrapLeft + wrapRight, contentBounds.Height + wrapTop + wrapBottom);
        wrapInfo.Points = picture.WrapPolygonEx;
        // Both the wrapping style and the wrapping type are passed to hii. The value read back
        // through hih() decides registration: only styles other than Inline, Behind and
        // InFrontOfText register the region with the calculator.
        wrapInfo.Style.hii(picture.TextWrappingStyle);
        wrapInfo.Style.hii(picture.TextWrappingType);
        wrapInfo.Owner = item;
        wrapInfo.IsVisible = picture.LayoutInCell;
        wrapInfo.IsSelected = picture.AllowOverlap;
        wrapInfo.IsSplit = oxl().emd();
        wrapInfo.IsComplete = oxl().emc();
        Paragraph anchorParagraph = picture.akw();
        // The anchor cell is the TableCell owning the anchor paragraph, and stays null outside a
        // cell.
        TableCell anchorCell = null;
        if (anchorParagraph != null && anchorParagraph.IsInCell)
        {
            anchorCell = anchorParagraph.Owner as TableCell;
        }
        wrapInfo.Cell = anchorCell;

        TextWrappingStyle wrapStyle = wrapInfo.Style.hih();
        if (wrapStyle != TextWrappingStyle.Inline && wrapStyle != TextWrappingStyle.Behind && wrapStyle != TextWrappingStyle.InFrontOfText)
        {
            oxl().eij().RegisterItem(wrapInfo);
        }

        // Z-order comes from the picture when it has an image, else from its shape info, else 0,
        // and it drives the routing at the end.
        long zOrder;
        if (picture.HasImage)
        {
            zOrder = picture.ZOrderEx;
        }
        else if (picture.ShapeInfo != null)
        {
            zOrder = picture.ShapeInfo.ZOrderEx;
        }
        else
        {
            zOrder = 0L;
        }

        // When LayoutContext.itf() is true, no ShapeEntry is created or routed.
        if (LayoutContext.itf())
        {
            return;
        }

        ShapeEntry shapeEntry = new ShapeEntry();
        shapeEntry.ess(picture);
        shapeEntry.esv(true);
        shapeEntry.ess(LayoutContext);
        shapeEntry.ess(oxl().emb());
        shapeEntry.ess(zOrder);

        // InFrontOfText and TopAndBottom go to SetRegion, and Behind, by either wrap style, goes
        // to AddPendingRegion. Other non-inline styles go to SetRegion for a positive z-order and
        // AddPendingRegion for a negative one, while zero z-order and Inline add nothing.
        if (wrapStyle == TextWrappingStyle.InFrontOfText || wrapStyle == TextWrappingStyle.TopAndBottom)
        {
            oxl().eij().SetRegion(shapeEntry);
            return;
        }

        if (wrapStyle == TextWrappingStyle.Behind || shapeEntry.esr().TextWrappingStyleEx == TextWrappingStyle.Behind)
        {
            oxl().eij().AddPendingRegion(shapeEntry);
            return;
        }

        if (zOrder > 0L && wrapStyle != TextWrappingStyle.Inline)
        {
            oxl().eij().SetRegion(shapeEntry);
            return;
        }

        if (zOrder < 0L && wrapStyle != TextWrappingStyle.Inline)
        {
            oxl().eij().AddPendingRegion(shapeEntry);
        }
    }
}
