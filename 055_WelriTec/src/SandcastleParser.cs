/*
 * Builds the layout box for one element from its measured size and, for a floating picture, from
 * its anchor origin and alignment. The element's size is grown by four values read through ekg().
 * A non-inline DocPicture then gets an absolute top and left, worked out from the page setup of
 * its owning Section. Every element's box goes into a new sprἨ stored in the shared field eka.
 * Other elements stop there. Pictures go on to border growth, a stored or restored cell box, a
 * wrap record registered with eki().ᜡ(), and a sprᥭ handed to one of two of its methods.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class sprᷞ : sprℬ
{
    private void ᜀ(SizeF size, e element)
    {
        // The four values read through ekg() are also subtracted from left and top when the box is
        // placed. Example: a 100 x 50 size with ᜃ=2, ᜂ=3, ᜁ=4, ᜀ=5 gives width 105 and height 59.
        double width = size.Width + ((aw)ekg()).ᜀ().ᜃ() + ((aw)ekg()).ᜀ().ᜂ();
        double height = size.Height + ((aw)ekg()).ᜀ().ᜁ() + ((aw)ekg()).ᜀ().ᜀ();
        double left = 0d;
        double top = 0d;
        // Only a DocPicture that is not Inline ends with this true. For every other element, left
        // and top stay 0, so the box sits at the X and Y of ekc.ᜈ().
        bool positioned = false;
        DocPicture picture = null;

        // These page values stay 0 when no owning Section is found, and the origin cases below
        // still use them. For example, Page/Left then gives 0.
        float leftMargin = 0f;
        float rightMargin = 0f;
        float topMargin = 0f;
        float bottomMargin = 0f;
        float headerDistance = 0f;
        float footerDistance = 0f;
        Section section = null;
        float pageWidth = 0f;
        float pageHeight = 0f;
        float clientWidth = 0f;
        float bodyBottom = 0f;
        // Set to true for pictures and cleared for a section with more than one column. It decides
        // whether the alignment switches of the Margin and Column origins run.
        bool singleColumn = false;
        float pictureWidth = 0f;
        float pictureHeight = 0f;

        if (element is DocPicture)
        {
            positioned = true;
            picture = element as DocPicture;
            singleColumn = true;
            // The scales are percentages: width 200 at scale 50 gives 100.
            pictureWidth = picture.Width * picture.WidthScale / 100f;
            pictureHeight = picture.Height * picture.HeightScale / 100f;

            if (picture.Owner != null)
            {
                DocumentObject owner = picture.Owner;
                // Climbs the owner chain to a Section. It stops early at a non-SDT Table when the
                // picture is laid out in its cell, or at an owner with no owner; section then
                // stays null.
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
                    leftMargin = section.PageSetup.Margins.Left;
                    rightMargin = section.PageSetup.Margins.Right;
                    topMargin = section.PageSetup.Margins.Top;
                    bottomMargin = section.PageSetup.Margins.Bottom;
                    pageHeight = section.PageSetup.PageSize.Height;
                    pageWidth = section.PageSetup.PageSize.Width;
                    clientWidth = section.PageSetup.ClientWidth;
                    footerDistance = section.PageSetup.FooterDistance;
                    headerDistance = section.PageSetup.HeaderDistance;
                    // bodyBottom comes from ekc.ᜍ(), not from the page setup. Only the Margin
                    // vertical cases use it, as their lower edge.
                    bodyBottom = (float)ekc.ᜍ();
                    if (section.Columns.Count > 1)
                    {
                        singleColumn = false;
                    }
                }
            }

            // An inline picture keeps left and top at 0 and positioned false, so it is placed like
            // any non-picture element.
            if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                positioned = false;
            }
            else
            {
                Paragraph pictureParagraph = picture.keg();
                // A picture laid out inside a non-SDT table cell skips the origin switches; its
                // position comes from the ᜁ(picture) and ᜀ(picture) overloads. The cast climbs
                // exactly three owners from the paragraph to reach the Table.
                if (pictureParagraph.IsInCell && picture.LayoutInCell && !(pictureParagraph.Owner.Owner.Owner as Table).IsSDTTable)
                {
                    top = ᜁ(picture);
                    left = ᜀ(picture);
                }
                else
                {
                    // Each origin case first sets top from the origin plus VerticalPosition. The
                    // alignment switch then replaces it for the alignments it lists; any other
                    // alignment keeps the position-based value.
                    switch (picture.VerticalOrigin)
                    {
                        case VerticalOrigin.Margin:
                            top = topMargin + picture.VerticalPosition;
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    top = picture.VerticalPosition + topMargin - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // Centres within the body. Example: topMargin 72, bodyBottom
                                    // 700, picture 100 high and ᜁ 0 gives 72 + 300 = 372.
                                    top = topMargin + (bodyBottom - pictureHeight) / 2f - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    top = bodyBottom - pictureHeight - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Inside:
                                    top = picture.VerticalPosition + topMargin - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    top = bodyBottom - pictureHeight - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                            }
                            break;
                        case VerticalOrigin.Page:
                            top = picture.VerticalPosition;
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    top = 0d;
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // Example: page 792 high, picture 100 high gives 346.
                                    top = (pageHeight - pictureHeight) / 2f;
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    top = pageHeight - pictureHeight;
                                    break;
                                case ShapeVerticalAlignment.Inside:
                                    top = headerDistance;
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    top = pageHeight - bottomMargin - pictureHeight;
                                    break;
                            }
                            break;
                        case VerticalOrigin.Paragraph:
                            // With no paragraph, the Y of ekc.ᜈ() is the reference; otherwise a
                            // value read from the paragraph's ᜀ() cast to bs is used.
                            if (pictureParagraph == null)
                            {
                                top = ekc.ᜈ().Y + picture.VerticalPosition;
                            }
                            else
                            {
                                top = (((e)pictureParagraph).ᜀ() as bs).ᜣ() + picture.VerticalPosition;
                            }
                            break;
                        case VerticalOrigin.BottomMarginArea:
                            float bottomAreaHeight = 0f;
                            // The bottom area is footerDistance when eki().ᜊ() is true; otherwise
                            // it is the height of the box returned by ᜏ() on item 1 of
                            // eki().ᜡ().ᜌ().
                            if (eki().ᜊ())
                            {
                                bottomAreaHeight = footerDistance;
                            }
                            else
                            {
                                bottomAreaHeight = eki().ᜡ().ᜌ()[1].ᜏ().Height;
                            }
                            top = pageHeight - bottomAreaHeight - ((aw)ekg()).ᜀ().ᜁ();
                            switch (picture.VerticalAlignment)
                            {
                                case ShapeVerticalAlignment.Top:
                                    top = pageHeight - bottomAreaHeight - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Center:
                                    // Centres inside the bottom area. Example: page 792, area 36,
                                    // picture 20, ᜁ 0 gives 756 + 8 = 764.
                                    top = pageHeight - bottomAreaHeight + (bottomAreaHeight - pictureHeight) / 2f - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Bottom:
                                    top = pageHeight - pictureHeight - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Inside:
                                    top = pageHeight - bottomAreaHeight - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                                case ShapeVerticalAlignment.Outside:
                                    top = pageHeight - pictureHeight - ((aw)ekg()).ᜀ().ᜁ();
                                    break;
                            }
                            break;
                        default:
                            // Any other vertical origin is relative to the Y of ekc.ᜈ(), less the
                            // ᜁ value.
                            top = ekc.ᜈ().Y - ((aw)ekg()).ᜀ().ᜁ() + picture.VerticalPosition;
                            break;
                    }

                    switch (picture.HorizontalOrigin)
                    {
                        case HorizontalOrigin.Margin:
                            // With no section, leftMargin would be 0, so the X of ekc.ᜈ() is used
                            // as the base instead.
                            if (section == null)
                            {
                                left = ekc.ᜈ().X + picture.HorizontalPosition;
                            }
                            else
                            {
                                left = leftMargin + picture.HorizontalPosition;
                            }
                            if (singleColumn)
                            {
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.Left:
                                        left = ekc.ᜈ().X;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        // Example: leftMargin 72, clientWidth 468, picture 100
                                        // wide gives 72 + 184 = 256.
                                        left = leftMargin + (clientWidth - pictureWidth) / 2f;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        left = ekc.ᜈ().Right - pictureWidth;
                                        break;
                                }
                            }
                            break;
                        case HorizontalOrigin.Page:
                            left = picture.HorizontalPosition;
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.None:
                                    left = picture.HorizontalPosition;
                                    break;
                                case ShapeHorizontalAlignment.Left:
                                    // Places the picture against the left margin edge inside the
                                    // margin, or at 0 if it is wider than the margin. With margin
                                    // 72: width 50 gives 22, width 100 gives 0.
                                    left = pictureWidth > leftMargin ? 0f : leftMargin - pictureWidth;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    left = (pageWidth - pictureWidth) / 2f;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    // A picture narrower than the right margin starts at the
                                    // margin line; a wider one is set flush with the page edge.
                                    // With page 612 and margin 72: width 50 gives 540, width 100
                                    // gives 512.
                                    left = pictureWidth < rightMargin ? pageWidth - rightMargin : pageWidth - pictureWidth;
                                    break;
                            }
                            break;
                        case HorizontalOrigin.Column:
                            float columnLeft = 0f;
                            bool columnFlag = false;
                            if (section == null)
                            {
                                // The column's left edge comes from eki().ᜡ().ᜀ at the current
                                // top. A result of 0, or columnFlag set by that call, falls back
                                // to the X of ekc.ᜈ(); the section branch falls back to the left
                                // margin instead.
                                columnLeft = eki().ᜡ().ᜀ(pictureParagraph, new PointF(ekc.ᜈ().X, (float)top), eki(), ref columnFlag);
                                if (columnLeft == 0f || columnFlag)
                                {
                                    left = ekc.ᜈ().X + picture.HorizontalPosition;
                                    columnLeft = ekc.ᜈ().X;
                                }
                                else
                                {
                                    left = columnLeft + picture.HorizontalPosition;
                                }
                            }
                            else
                            {
                                columnLeft = eki().ᜡ().ᜀ(pictureParagraph, new PointF(section.PageSetup.Margins.Left, (float)top), eki(), ref columnFlag);
                                if (columnLeft == 0f || columnFlag)
                                {
                                    left = section.PageSetup.Margins.Left + picture.HorizontalPosition;
                                    columnLeft = section.PageSetup.Margins.Left;
                                }
                                else
                                {
                                    left = columnLeft + picture.HorizontalPosition;
                                }
                            }
                            if (singleColumn)
                            {
                                switch (picture.HorizontalAlignment)
                                {
                                    case ShapeHorizontalAlignment.Left:
                                        left = columnLeft;
                                        break;
                                    case ShapeHorizontalAlignment.Center:
                                        // Alignment inside the column spans clientWidth measured
                                        // from columnLeft; the column's own width is not used.
                                        left = columnLeft + (clientWidth - pictureWidth) / 2f;
                                        break;
                                    case ShapeHorizontalAlignment.Right:
                                        left = columnLeft + clientWidth - pictureWidth;
                                        break;
                                }
                            }
                            break;
                        case HorizontalOrigin.LeftMarginArea:
                            left = leftMargin;
                            switch (picture.HorizontalAlignment)
                            {
                                case ShapeHorizontalAlignment.Left:
                                    left = 0d;
                                    break;
                                case ShapeHorizontalAlignment.Center:
                                    // Example: left margin 72, picture 50 wide gives 11.
                                    left = (leftMargin - pictureWidth) / 2f;
                                    break;
                                case ShapeHorizontalAlignment.Right:
                                    left = leftMargin - pictureWidth;
                                    break;
                            }
                            break;
                        default:
                            left = ekc.ᜈ().X + picture.HorizontalPosition;
                            break;
                    }
                }
            }
        }

        // Runs for every element, after positioning, and its result replaces width.
        width = ᜀ(width, element);
        ParagraphBase paragraphItem = element as ParagraphBase;
        // A spr᭑ wrapper is unwrapped through Source to find the paragraph item that carries the
        // owner paragraph.
        if (element is spr᭑)
        {
            paragraphItem = (element as spr᭑).Source as ParagraphBase;
        }
        Paragraph hostParagraph = paragraphItem.OwnerParagraph;
        // An item inside inline content control takes that control's owner paragraph as its host.
        if (paragraphItem.Owner is SDTInlineContent)
        {
            hostParagraph = (paragraphItem.Owner as SDTInlineContent).OwnerParagraph;
        }

        // Non-picture elements are always capped. A picture is capped only when its host paragraph
        // is in a cell, it is laid out in the cell, and it is neither Behind nor InFrontOfText.
        bool limitHeight;
        if (element is DocPicture)
        {
            limitHeight = hostParagraph.IsInCell
                && (element as DocPicture).LayoutInCell
                && (element as DocPicture).TextWrappingStyle != TextWrappingStyle.Behind
                && (element as DocPicture).TextWrappingStyle != TextWrappingStyle.InFrontOfText;
        }
        else
        {
            limitHeight = true;
        }

        // When capping applies, height is cut to the height of ekc.ᜈ().
        if (limitHeight && height > ekc.ᜈ().Height)
        {
            height = ekc.ᜈ().Height;
        }

        // This case compares height with the width of ekc.ᜈ(). It then rebuilds height from that
        // width plus a value from the host paragraph, minus twice ᜁ + ᜀ and once ᜃ + ᜂ of the
        // cell's format. The host's text body is cast to TableCell here.
        if (ekg().ᜊ() && element is DocPicture
            && (ᜅ() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
            && height > ekc.ᜈ().Width)
        {
            sprἷ cellFormat = ((WelriTec.DocumentObject)(hostParagraph.OwnerTextBody as TableCell)).ᜀ;
            height = ekc.ᜈ().Width + ((aw)((WelriTec.DocumentObject)hostParagraph).ᜀ).ᜁ().ᜂ()
                - 2d * (((aw)cellFormat).ᜁ().ᜁ() + ((aw)cellFormat).ᜁ().ᜀ())
                - (((aw)cellFormat).ᜁ().ᜃ() + ((aw)cellFormat).ᜁ().ᜂ());
        }

        // Each call replaces eka with a new sprἨ for this element.
        eka = new sprἨ(element);
        if (positioned)
        {
            // A positioned picture's box starts at the computed page coordinates, less ᜃ and ᜁ.
            // Example: left 256 with ᜃ 2 gives X 254.
            eka.ᜀ(new RectangleF((float)(left - ((aw)ekg()).ᜀ().ᜃ()), (float)(top - ((aw)ekg()).ᜀ().ᜁ()), (float)width, (float)height));
        }
        else
        {
            // Flow elements are placed at the origin of ekc.ᜈ(), shifted by left and top, which
            // stay 0 on this path.
            float boxLeft = (float)(ekc.ᜈ().X - ((aw)ekg()).ᜀ().ᜃ() + left);
            eka.ᜀ(new RectangleF(boxLeft, (float)(ekc.ᜈ().Y - ((aw)ekg()).ᜀ().ᜁ() + top), (float)width, (float)height));
        }
        ᜀ();
        // ekd is cast with as, so it must be a sprΈ here or the call throws.
        eka.ᜀ((ekd as sprΈ).ᜋ().ᜁ());

        // Only pictures go on to borders, wrapping and the floating lists.
        if (!(element is DocPicture))
        {
            return;
        }

        if (!picture.Borders.NoBorder)
        {
            Borders borders = picture.Borders;
            float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
            float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
            PointF location = eka.ᜏ().Location;
            float boxWidth = eka.ᜏ().Width + borderWidth;
            eka.ᜀ(new RectangleF(location, new SizeF(boxWidth, eka.ᜏ().Height + borderHeight)));
        }

        // When ᜄ().ekn() is false, the current box is saved in InTableCellBounds. When it is true,
        // that saved box replaces eka's box for a wrapped, paragraph-anchored picture with a
        // negative VerticalPosition.
        if (!ᜄ().ekn())
        {
            picture.InTableCellBounds = eka.ᜏ();
        }
        else if (ᜄ().ekn()
            && !picture.InTableCellBounds.IsEmpty
            && picture.TextWrappingStyleEx != TextWrappingStyle.Inline
            && picture.TextWrappingStyleEx != TextWrappingStyle.Behind
            && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
            && picture.VerticalOrigin == VerticalOrigin.Paragraph
            && picture.VerticalPosition < 0f)
        {
            eka.ᜀ(picture.InTableCellBounds);
        }

        if (picture.ShapeInfo != null)
        {
            // ShapeInfo receives the final top-left corner, after any border growth or restore.
            picture.ShapeInfo.ᜀ(eka.ᜏ().Location);
        }

        float wrapTop = picture.WrapDistanceTop;
        float wrapBottom = picture.WrapDistanceBottom;
        float wrapLeft = picture.WrapDistanceLeft;
        float wrapRight = picture.WrapDistanceRight;
        bw wrapInfo = new bw();
        // The wrap area is the box grown by each wrap distance. Example: box (100, 200, 50, 40)
        // with top and bottom 5 and left and right 10 gives (90, 195, 70, 50).
        float wrapX = eka.ᜏ().X - wrapLeft;
        float wrapY = eka.ᜏ().Y - wrapTop;
        float wrapWidth = eka.ᜏ().Width + wrapLeft + wrapRight;
        wrapInfo.ᜀ(new RectangleF(wrapX, wrapY, wrapWidth, eka.ᜏ().Height + wrapTop + wrapBottom));
        wrapInfo.ᜋ().ᜀ(picture.TextWrappingStyleEx);
        wrapInfo.ᜋ().ᜀ(picture.TextWrappingType);
        wrapInfo.ᜀ(element);
        wrapInfo.ᜁ(picture.LayoutInCell);

        // Only wrap styles that push text aside are registered; Inline, Behind and InFrontOfText
        // are left out.
        if (wrapInfo.ᜋ().ᜁ() != TextWrappingStyle.Inline
            && wrapInfo.ᜋ().ᜁ() != TextWrappingStyle.Behind
            && wrapInfo.ᜋ().ᜁ() != TextWrappingStyle.InFrontOfText)
        {
            eki().ᜡ().ᜀ(wrapInfo);
        }

        int orderIndex;
        // The order index comes from the picture when it has an Image, from ShapeInfo's dtc() when
        // it has shape info, and is 0 otherwise.
        if (picture.Image != null)
        {
            orderIndex = picture.OrderIndex;
        }
        else if (picture.ShapeInfo != null)
        {
            orderIndex = picture.ShapeInfo.dtc();
        }
        else
        {
            orderIndex = 0;
        }

        sprᥭ floatingItem = new sprᥭ();
        floatingItem.ᜀ(picture);
        floatingItem.ᜀ(true);
        floatingItem.ᜀ(eka);
        // The flag passed here is the same eki().ᜊ() that chose the bottom area height above.
        floatingItem.ᜁ(eki().ᜊ());
        floatingItem.ᜀ(orderIndex);

        // InFrontOfText and TopAndBottom always go to ᜂ and Behind always to ᜁ, whatever the order
        // index.
        if (wrapInfo.ᜋ().ᜁ() == TextWrappingStyle.InFrontOfText || wrapInfo.ᜋ().ᜁ() == TextWrappingStyle.TopAndBottom)
        {
            eki().ᜡ().ᜂ(floatingItem);
            return;
        }
        if (wrapInfo.ᜋ().ᜁ() == TextWrappingStyle.Behind)
        {
            eki().ᜡ().ᜁ(floatingItem);
            return;
        }
        // Other non-inline styles are routed by sign: a positive index goes to ᜂ, a negative one
        // to ᜁ. An index of 0, or an Inline style, adds the item to neither.
        if (orderIndex > 0 && wrapInfo.ᜋ().ᜁ() != TextWrappingStyle.Inline)
        {
            eki().ᜡ().ᜂ(floatingItem);
            return;
        }
        if (orderIndex < 0 && wrapInfo.ᜋ().ᜁ() != TextWrappingStyle.Inline)
        {
            eki().ᜡ().ᜁ(floatingItem);
        }
    }
}
