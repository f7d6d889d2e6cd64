/*
 * Decides whether an embedded picture, or the picture inside an OLE object, passes a fit check for
 * a given size against the rectangle from PageGeometry.tmv() and the measures of whatever holds
 * it. The picture comes from adwe(), and its owner from FindWrappingOwner. Floating pictures take
 * one path, with a separate sub-path for TopAndBottom wrapping. Inline pictures are split by
 * owner: Section, Table or framed Paragraph, and any other owner yields false. Many false results
 * first call __n4ec9599fc203d176a301536c(true) on adwe()'s identity, but the Section path and the
 * frame path return false without that call.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class BookmarkTextFitter : LayoutBase2
{
    private bool ValidateFloatingLayout(SizeF size)
    {
        // An OLE object is tested through its OlePicture, and anything else must itself be a
        // DocPicture; when neither gives a picture, the method returns false at once.
        DocPicture picture;
        if (adwe() is DocOleObject)
        {
            picture = ((DocOleObject)adwe()).OlePicture;
        }
        else
        {
            picture = adwe() as DocPicture;
        }

        if (picture == null)
        {
            return false;
        }

        DocumentObject owner = FindWrappingOwner(picture);
        // A picture counts as floating only when it is not inline and either sits in front of or
        // behind text, is not anchored vertically to the paragraph, or is owned by a table. For
        // example, Square wrapping anchored to the paragraph outside a table takes the inline path
        // below.
        bool isFloating = picture.TextWrappingStyle != TextWrappingStyle.Inline
            && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == TextWrappingStyle.Behind
                || picture.VerticalOrigin != VerticalOrigin.Paragraph
                || owner is Table);

        if (isFloating)
        {
            if (picture.TextWrappingStyle == TextWrappingStyle.TopAndBottom)
            {
                // Worked example: client height 700 with a 36-point header and a 36-point footer
                // gives a limit of 628. The header and footer are subtracted only when oxl().emb()
                // is false.
                float limit = oxl().eij().lif().ClientHeight;
                if (!oxl().emb())
                {
                    float headerHeight = oxl().eij().lhn().iuu(0).itw().Height;
                    float footerHeight = oxl().eij().lhn().iuu(1).itw().Height;
                    limit = limit - headerHeight - footerHeight;
                }

                // Each cnf call here uses a tolerance of 0.5, and only the sign of its result is
                // used. A result of zero or less against the tmv() height passes at once.
                if (FloatComparer.cnf(size.Height, PageGeometry.tmv().Height, 0.5) <= 0)
                {
                    return true;
                }

                // A taller picture still passes when the tmv() height matches lig().ClientHeight
                // within the same tolerance.
                if (FloatComparer.cnf(size.Height, PageGeometry.tmv().Height, 0.5) > 0
                    && FloatComparer.cnf(PageGeometry.tmv().Height, oxl().eij().lig().ClientHeight, 0.5) == 0)
                {
                    return true;
                }

                // Height above the computed limit also passes, so the next step is reached only by
                // heights between these bounds.
                if (FloatComparer.cnf(size.Height, limit, 0.5) > 0)
                {
                    return true;
                }

                // The identity is marked through __n4ec9599fc203d176a301536c(true) before false is
                // returned.
                if (!((IHasIdentity)adwe()).Identity().__n6f4b6612125fb3a0daecd279()
                    || FloatComparer.cnf(size.Height, PageGeometry.tmv().Height, 0.5) > 0)
                {
                    ((IHasIdentity)adwe()).Identity().__n4ec9599fc203d176a301536c(true);
                    return false;
                }

                return true;
            }

            // For any other floating style, the identity flag read here is enough to pass.
            if (((IHasIdentity)adwe()).Identity().__n6f4b6612125fb3a0daecd279())
            {
                return true;
            }

            // Only a Square picture positioned relative to the margin, with both offsets zero or
            // negative, goes on; every other arrangement passes.
            if (picture.TextWrappingStyle != TextWrappingStyle.Square
                || picture.VerticalOrigin != VerticalOrigin.Margin
                || !(picture.VerticalPosition <= 0f)
                || picture.HorizontalOrigin != HorizontalOrigin.Margin
                || !(picture.HorizontalPosition <= 0f))
            {
                return true;
            }

            // A tmv() rectangle whose top is not above zero passes, and the negated comparison
            // also lets NaN pass.
            if (!(PageGeometry.tmv().Top > 0f))
            {
                return true;
            }

            // With no vertical alignment, a picture larger than tmv() in either dimension is
            // marked and rejected.
            if (picture.VerticalAlignment == ShapeVerticalAlignment.None)
            {
                if (size.Width > PageGeometry.tmv().Width || size.Height > PageGeometry.tmv().Height)
                {
                    ((IHasIdentity)adwe()).Identity().__n4ec9599fc203d176a301536c(true);
                    return false;
                }
            }

            // The placement is computed from a rectangle at the origin with the given size, and an
            // empty result passes.
            RectangleF placed = oxl().eij().lhj(new RectangleF(default(PointF), size), (IHasIdentity)picture).hiv();
            if (placed.IsEmpty)
            {
                return true;
            }

            float placedBottom = oxl().eij().lhj((IHasIdentity)picture);
            // A placed bottom short of the tmv() bottom passes; one at or below it fails without
            // marking the identity.
            if (!(placedBottom >= PageGeometry.tmv().Bottom))
            {
                return true;
            }

            return false;
        }

        // For content controls the paragraph sits three owners up; otherwise, when OwnerParagraph
        // is null, the owner chain is walked to the nearest Paragraph.
        Paragraph paragraph = picture.OwnerParagraph;
        if (picture.Owner is SDTInlineContent)
        {
            paragraph = picture.Owner.Owner.Owner as Paragraph;
        }

        if (paragraph == null)
        {
            DocumentObject ancestor = picture.Owner;
            while (ancestor != null && !(ancestor is Paragraph))
            {
                ancestor = ancestor.Owner;
            }

            paragraph = ancestor as Paragraph;
        }

        ParagraphLayoutInfo layoutInfo = ((IHasIdentity)paragraph).Identity() as ParagraphLayoutInfo;
        layoutInfo.__nc6f3ac57944a531490cd3990().ipt();
        layoutInfo.__ne29c9c180c6279b0b02abd6a().ipt();

        if (owner is Section)
        {
            Section section = owner as Section;
            float clientHeight = section.PageSetup.ClientHeight;
            float pageHeight = section.PageSetup.PageSize.Height;
            float pageWidth = section.PageSetup.PageSize.Width;
            float areaHeight = (oxc as LayoutContext2).gno().Height;
            float availableWidth = (oxc as LayoutContext2).gno().Width;

            // IndexOf returns -1 when the picture is not a direct child, so that case also counts
            // as the first position. The width then becomes the gno() width minus two values from
            // the paragraph's info and the paz() and pce() values.
            if (layoutInfo.pbw() && paragraph.ChildObjects.IndexOf(picture) < 1)
            {
                RectangleF area = (oxc as LayoutContext2).gno();
                availableWidth = area.Width - (float)(layoutInfo.__nc6f3ac57944a531490cd3990().ipq()
                    + layoutInfo.__nc6f3ac57944a531490cd3990().ipv() + layoutInfo.paz() + layoutInfo.pce());
            }
            else if (section.Columns.Count != 1)
            {
                availableWidth = oxl().elx(section);
            }
            else
            {
                availableWidth = section.PageSetup.ClientWidth;
            }

            // With two or more entries in lhn(), ljc() replaces the gno() height as the area
            // height.
            if (oxl().eij().lhn().Count >= 2)
            {
                areaHeight = oxl().eij().ljc();
            }

            if (picture.VerticalOrigin == VerticalOrigin.Paragraph
                && picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // An offset larger than the client height is treated as 0. For example, with top Y
                // 100, offset 20 and height 50.04, the bottom rounds to one decimal as 170.0 and
                // is compared with the tmv() bottom and the page height.
                float offset = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
                RectangleF top = PageGeometry.tmv();
                float bottom = (float)Math.Round(top.Y + offset + size.Height, 1);
                if (bottom <= PageGeometry.tmv().Bottom || bottom <= pageHeight)
                {
                    return true;
                }

                return size.Height > pageHeight && bottom > pageHeight;
            }

            // When __neb1e33e8a81b697b75855af6() is false, height is measured against tmv() height
            // and width against tmv() width. Otherwise the dimensions are swapped: size.Width is
            // checked against heights and size.Height against widths.
            bool compareWidth;
            if (!((IHasIdentity)adwe()).Identity().__neb1e33e8a81b697b75855af6())
            {
                bool fitsArea = size.Height <= PageGeometry.tmv().Height
                    && FloatComparer.cnf(PageGeometry.tmv().Width, 0f, 0.005f) > 0;
                // A failed area fit still goes on when the picture exceeds the client height with
                // the identity flag set, or when it exceeds a tmv() height equal to the area
                // height. Any other failed fit returns false unmarked.
                if (!fitsArea && !(size.Height > clientHeight
                    && ((IHasIdentity)adwe()).Identity().__n6f4b6612125fb3a0daecd279()))
                {
                    if (!(size.Height > PageGeometry.tmv().Height)
                        || PageGeometry.tmv().Height != areaHeight
                        || !(size.Height > areaHeight))
                    {
                        return false;
                    }
                }

                compareWidth = true;
            }
            else
            {
                // Exact line spacing no greater than the tmv() height, within 0.005, also counts
                // as measured.
                bool measured = size.Width <= PageGeometry.tmv().Height
                    || (layoutInfo.pci() == LineSpacingRule.Exactly
                        && !(FloatComparer.cnf(layoutInfo.pcg(), PageGeometry.tmv().Height, 0.005f) > 0));
                bool fitsArea = measured && FloatComparer.cnf(PageGeometry.tmv().Width, 0f, 0.005f) > 0;
                if (!fitsArea && !(size.Width > clientHeight
                    && ((IHasIdentity)adwe()).Identity().__n6f4b6612125fb3a0daecd279()))
                {
                    if (!(size.Width > PageGeometry.tmv().Height)
                        || PageGeometry.tmv().Height != areaHeight
                        || !(size.Width > areaHeight))
                    {
                        return false;
                    }
                }

                compareWidth = false;
            }

            // The remaining checks are independent ways to pass: fitting the tmv() width, ending
            // within the available width, exceeding the page width, or ending beyond or inside the
            // page.
            if (compareWidth)
            {
                if (size.Width <= PageGeometry.tmv().Width)
                {
                    return true;
                }

                if (size.Width > PageGeometry.tmv().Width && PageGeometry.tmv().X + size.Width <= availableWidth)
                {
                    return true;
                }

                if (size.Width > pageWidth)
                {
                    return true;
                }

                if (size.Width > availableWidth && PageGeometry.tmv().X + size.Width > pageWidth)
                {
                    return true;
                }

                if (size.Width <= availableWidth && PageGeometry.tmv().X + size.Width < availableWidth)
                {
                    return true;
                }

                if (size.Width <= availableWidth && PageGeometry.tmv().X + size.Width < pageWidth)
                {
                    return true;
                }

                return size.Width > availableWidth && PageGeometry.tmv().X + size.Width < pageWidth;
            }

            // Same chain as above, applied to size.Height because the dimensions are swapped.
            if (size.Height <= PageGeometry.tmv().Width)
            {
                return true;
            }

            if (size.Height > PageGeometry.tmv().Width && PageGeometry.tmv().X + size.Height <= availableWidth)
            {
                return true;
            }

            if (size.Height > pageWidth)
            {
                return true;
            }

            if (size.Height > availableWidth && PageGeometry.tmv().X + size.Height > pageWidth)
            {
                return true;
            }

            if (size.Height <= availableWidth && PageGeometry.tmv().X + size.Height < availableWidth)
            {
                return true;
            }

            if (size.Height <= availableWidth && PageGeometry.tmv().X + size.Height < pageWidth)
            {
                return true;
            }

            return size.Height > availableWidth && PageGeometry.tmv().X + size.Height < pageWidth;
        }

        if (owner is Table)
        {
            Table table = owner as Table;
            // All three extras stay 0 unless the picture's owner's owner is a TableCell.
            float cellPadding = 0f;
            float indent = 0f;
            float tablePadding = 0f;
            TableCell cell = picture.Owner.Owner as TableCell;
            if (cell != null)
            {
                Paragraph ownerParagraph = picture.Owner as Paragraph;
                if (ownerParagraph != null)
                {
                    float leftIndent = ownerParagraph.Format.LeftIndent;
                    float rightIndent = ownerParagraph.Format.RightIndent;
                    float firstLineIndent = ownerParagraph.Format.FirstLineIndent;
                    // The indent sums left, first-line and right indents, so a negative first-line
                    // indent reduces it.
                    indent = leftIndent + firstLineIndent + rightIndent;
                }

                float cellWidth = cell.LayoutWidth;
                float padding;
                if (cell.CellFormat.SamePaddingsAsTable)
                {
                    padding = table.TableFormat.Paddings.PaddingWidth;
                }
                else
                {
                    padding = cell.CellFormat.Paddings.PaddingWidth;
                }

                // Worked example: a cell width of 200 with padding 10 and indent 15 leaves a room
                // of 175. A 170-wide picture that fits the tmv() height but is wider than it gives
                // a negative cnf result, so it is marked and rejected. An exact match, at
                // tolerance 0.05, is rejected only for OLE objects.
                if (size.Height <= PageGeometry.tmv().Height
                    && FloatComparer.cnf(size.Width, PageGeometry.tmv().Width, 0.05f) > 0)
                {
                    float room = cellWidth - (padding + indent);
                    if (FloatComparer.cnf(size.Width, room, 0.05f) < 0)
                    {
                        ((IHasIdentity)adwe()).Identity().__n4ec9599fc203d176a301536c(true);
                        return false;
                    }

                    if (FloatComparer.cnf(size.Width, room, 0.05f) == 0 && adwe() is DocOleObject)
                    {
                        ((IHasIdentity)adwe()).Identity().__n4ec9599fc203d176a301536c(true);
                        return false;
                    }
                }

                // These values come from the cell's identity and feed the height tolerance and
                // width allowance below.
                cellPadding = (float)((IHasIdentity)cell).Identity().__ne29c9c180c6279b0b02abd6a().ipt();
                tablePadding = (float)((IHasIdentity)cell).Identity().__ne29c9c180c6279b0b02abd6a().ipq()
                    + (float)((IHasIdentity)cell).Identity().__ne29c9c180c6279b0b02abd6a().ipv();
            }

            float availableHeight = oxl().eij().lif().ClientHeight;
            if (!oxl().emb())
            {
                float headerHeight = oxl().eij().lhn().iuu(0).itw().Height;
                float footerHeight = oxl().eij().lhn().iuu(1).itw().Height;
                availableHeight = availableHeight - headerHeight - footerHeight;
            }

            bool heightFits = false;
            bool widthFits = false;
            // Height passes under any one of four tests: fitting tmv(), a containing row of exact
            // height, exceeding the page height minus header and footer, or fitting tmv() plus
            // cellPadding.
            if (FloatComparer.cnf(size.Height, PageGeometry.tmv().Height, 0.5) <= 0)
            {
                heightFits = true;
            }
            else if (table.IsInCell && (table.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly)
            {
                heightFits = true;
            }
            else if (FloatComparer.cnf(size.Height, availableHeight, 0.5) > 0)
            {
                heightFits = true;
            }
            else if (!(FloatComparer.cnf(size.Height, PageGeometry.tmv().Height + cellPadding, 0.5) > 0))
            {
                heightFits = true;
            }

            // A picture wider than tmv() plus tablePadding and indent passes only when it is
            // neither an OLE object nor inside a content control; narrower ones always pass.
            if (FloatComparer.cnf(size.Width, PageGeometry.tmv().Width, 0.05f) > 0
                && FloatComparer.cnf(size.Width, PageGeometry.tmv().Width + tablePadding + indent, 0.05f) > 0)
            {
                if (!(adwe() is DocOleObject) && !(picture.Owner is SDTInlineContent))
                {
                    widthFits = true;
                }
            }
            else
            {
                widthFits = true;
            }

            // Both tests must pass, and a failure marks the identity before returning.
            bool fits = heightFits && widthFits;
            if (!fits)
            {
                ((IHasIdentity)adwe()).Identity().__n4ec9599fc203d176a301536c(true);
            }

            return fits;
        }

        if (owner is Paragraph)
        {
            ParagraphFormat format = (owner as Paragraph).Format;
            // A paragraph owner passes only when its format is a frame.
            if (format == null || !format.IsFrame)
            {
                return false;
            }

            if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                return true;
            }

            if (format.FrameWidthRule != ScanMode.Exact)
            {
                return true;
            }

            // Worked example: with tml() at 100 and FrameWidthEx at 150, a width of 120 fails,
            // while 90 or 160 passes. Only an inline picture in an exact-width frame reaches these
            // checks.
            if (!(size.Width > PageGeometry.tml()))
            {
                return true;
            }

            if (!(size.Width <= format.FrameWidthEx))
            {
                return true;
            }

            return false;
        }

        // A null owner, or any other owner type, fails without marking.
        return false;
    }
}
