/*
 * Decides whether a picture, or the picture held by an OLE object, can be laid out at a given
 * size, returning true to accept it and false otherwise. The picture's wrapping style, its
 * vertical origin and the object after it from GetNextTextRange pick the branch: floating
 * pictures, a following Section, a following Table, or a following framed Paragraph. Most branches
 * compare the size against the rectangle from PageMetrics.tnq(), page setup sizes and the content
 * bounds of the LayoutPage in oxx. Some rejections also call __n4ec9599fc203d176a301536c(true) on
 * the host's __n6b86b273ff34fce19d6b804e() object before returning false.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class BookmarkLayoutChecker : LayoutBase2 {

    private bool FitsLayoutArea(SizeF size) {
        DocPicture picture;
        // An OLE object is checked through its OlePicture; any other host must itself be a
        // DocPicture, or the as-cast yields null and the method rejects.
        if (GetHost() is DocOleObject) {
            picture = ((DocOleObject)GetHost()).OlePicture;
        }
        else {
            picture = GetHost() as DocPicture;
        }
        if (picture == null) {
            return false;
        }
        // The object after the picture picks the branch below: Section, Table or Paragraph.
        DocumentObject container = GetNextTextRange((DocumentObject)picture);
        // A picture counts as flowing in the paragraph when it is inline, or when it is anchored
        // vertically to the paragraph, is neither in front of nor behind text, and is not followed
        // by a table. Example: Square wrap with a Paragraph origin before a Section flows; Square
        // wrap with a Margin origin does not.
        bool flowsInParagraph = picture.TextWrappingStyle == TextWrappingStyle.Inline
            || (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && picture.TextWrappingStyle != TextWrappingStyle.Behind
                && picture.VerticalOrigin == VerticalOrigin.Paragraph
                && !(container is Table));

        if (!flowsInParagraph) {
            // Floating pictures other than top-and-bottom are accepted at once unless the host
            // flag is false and the picture is Square-wrapped at or before both margin origins;
            // only that case is measured further.
            if (picture.TextWrappingStyle != TextWrappingStyle.TopAndBottom) {
                if (((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279()
                    || picture.TextWrappingStyle != TextWrappingStyle.Square
                    || picture.VerticalOrigin != VerticalOrigin.Margin
                    || !(picture.VerticalPosition <= 0f)
                    || picture.HorizontalOrigin != HorizontalOrigin.Margin
                    || !(picture.HorizontalPosition <= 0f)) {
                    return true;
                }
                RectangleF area = PageMetrics.tnq();
                // A rectangle whose top is not below zero leaves nothing to test, so the picture
                // is accepted.
                if (!(area.Top > 0f)) {
                    return true;
                }
                // With no vertical alignment, a size wider or taller than the rectangle is
                // rejected and the host is marked.
                if (picture.VerticalAlignment == ShapeVerticalAlignment.None
                    && (size.Width > PageMetrics.tnq().Width || size.Height > PageMetrics.tnq().Height)) {
                    ((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
                    return false;
                }
                // The rectangle is recomputed for the picture's own size. An empty result means
                // accept; otherwise the value from the second lie overload must stay above the
                // rectangle's bottom.
                area = oyg().eiz().lie(new RectangleF(PointF.Empty, size), (DocumentElement2)picture).hjl();
                if (area.IsEmpty) {
                    return true;
                }
                float pictureTop = oyg().eiz().lie((DocumentElement2)picture);
                return !(pictureTop >= PageMetrics.tnq().Bottom);
            }

            // For top-and-bottom pictures, the usable height is the page setup's client height,
            // less the heights of the first two items of lii() when emr() is false. Example: a
            // client height of 648 and items of 36 and 24 give 588.
            float pageClientHeight = oyg().eiz().lja().ClientHeight;
            if (!oyg().emr()) {
                float firstItemHeight = oyg().eiz().lii().ivk(0).ium().Height;
                float secondItemHeight = oyg().eiz().lii().ivk(1).ium().Height;
                pageClientHeight = pageClientHeight - firstItemHeight - secondItemHeight;
            }
            // Comparisons here use a tolerance of 0.5. A height within the rectangle passes, and
            // so does any height when the rectangle is as tall as ljb()'s client height.
            if (FloatComparer.cnw(size.Height, PageMetrics.tnq().Height, 0.5) <= 0) {
                return true;
            }
            if (FloatComparer.cnw(size.Height, PageMetrics.tnq().Height, 0.5) > 0
                && FloatComparer.cnw(PageMetrics.tnq().Height, oyg().eiz().ljb().ClientHeight, 0.5) == 0) {
                return true;
            }
            // A picture taller than the reduced client height is accepted as it is rather than
            // rejected.
            if (FloatComparer.cnw(size.Height, pageClientHeight, 0.5) > 0) {
                return true;
            }
            if (((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279()
                && FloatComparer.cnw(size.Height, PageMetrics.tnq().Height, 0.5) <= 0) {
                return true;
            }
            ((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
            return false;
        }

        // For flowing pictures, the paragraph is found first: content inside SDTInlineContent sits
        // three owners below it. If that still gives null, the owner chain is walked up to the
        // first Paragraph.
        Paragraph paragraph = picture.OwnerParagraph;
        if (picture.Owner is SDTInlineContent) {
            paragraph = picture.Owner.Owner.Owner as Paragraph;
        }
        if (paragraph == null) {
            DocumentObject owner = picture.Owner;
            while (owner != null && !(owner is Paragraph)) {
                owner = owner.Owner;
            }
            paragraph = owner as Paragraph;
        }
        BoxMetrics metrics = ((DocumentElement2)paragraph).__n6b86b273ff34fce19d6b804e() as BoxMetrics;
        metrics.__nc6f3ac57944a531490cd3990().iqj();
        metrics.__ne29c9c180c6279b0b02abd6a().iqj();

        // When a Section follows, page and client sizes come from its page setup, and the
        // available area comes from the LayoutPage held in oxx.
        if (container is Section) {
            Section section = container as Section;
            float clientHeight = section.PageSetup.ClientHeight;
            float pageHeight = section.PageSetup.PageSize.Height;
            float pageWidth = section.PageSetup.PageSize.Width;
            float availableHeight = (oxx as LayoutPage).ContentBounds2().Height;
            float availableWidth = (oxx as LayoutPage).ContentBounds2().Width;
            // The available width is chosen in one of three ways. When pcr() holds and the picture
            // is the first child, or is not found, the content width is reduced by four metric
            // amounts. Example: a width of 468 with amounts 10, 0, 5 and 5 gives 448. With more
            // than one column, emn(section) is used; otherwise the section's client width.
            if (metrics.pcr() && paragraph.ChildObjects.IndexOf(picture) < 1) {
                availableWidth = (oxx as LayoutPage).ContentBounds2().Width
                    - (float)(metrics.__nc6f3ac57944a531490cd3990().iqg() + metrics.__nc6f3ac57944a531490cd3990().iql() + metrics.pbu() + metrics.pcz());
            }
            else if (section.Columns.Count != 1) {
                availableWidth = oyg().emn(section);
            }
            else {
                availableWidth = section.PageSetup.ClientWidth;
            }
            // With two or more items in lii(), the available height comes from ljx() instead.
            if (oyg().eiz().lii().Count >= 2) {
                availableHeight = oyg().eiz().ljx();
            }

            // For floating pictures anchored to the paragraph, the offset is the vertical
            // position, or zero when that exceeds the client height. The bottom is rounded to one
            // decimal. Example: a Y of 100, offset 20 and height 300 give 420, which is accepted
            // on a 792 page.
            if (picture.VerticalOrigin == VerticalOrigin.Paragraph && picture.TextWrappingStyle != TextWrappingStyle.Inline) {
                float offset = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
                RectangleF area = PageMetrics.tnq();
                float bottom = (float)Math.Round(area.Y + offset + size.Height, 1);
                if (bottom <= PageMetrics.tnq().Bottom || bottom <= pageHeight) {
                    return true;
                }
                // A picture that overshoots is rejected unless it is itself taller than the page;
                // then it is accepted when its bottom passes the page height.
                if (!(size.Height > pageHeight)) {
                    return false;
                }
                return bottom > pageHeight;
            }

            // When this host flag is set, width and height swap roles: the picture's width is
            // tested against the rectangle's height, and its height against widths.
            if (((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6()) {
                // The height test passes when the extent fits the rectangle's height, or when line
                // spacing is Exactly and pdb() is not above that height. The rectangle must also
                // be wider than zero.
                bool useHeightAxis = (size.Width <= PageMetrics.tnq().Height
                        || (metrics.pdd() == LineSpacingRule.Exactly
                            && FloatComparer.cnw(metrics.pdb(), PageMetrics.tnq().Height, 0.005f) <= 0))
                    && FloatComparer.cnw(PageMetrics.tnq().Width, 0f, 0.005f) > 0;
                // A failed height test is forgiven when the extent exceeds the client height and
                // the host flag is set. It is also forgiven when the extent overflows a rectangle
                // exactly as tall as the available height and exceeds that height too.
                if (!useHeightAxis
                    && !(size.Width > clientHeight
                        && ((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279())) {
                    if (!(size.Width > PageMetrics.tnq().Height)) {
                        return false;
                    }
                    if (PageMetrics.tnq().Height != availableHeight) {
                        return false;
                    }
                    if (!(size.Width > availableHeight)) {
                        return false;
                    }
                }
                // The horizontal checks mirror those at the width test below, with the picture's
                // height as the extent.
                if (size.Height <= PageMetrics.tnq().Width) {
                    return true;
                }
                if (size.Height > PageMetrics.tnq().Width && PageMetrics.tnq().X + size.Height <= availableWidth) {
                    return true;
                }
                if (size.Height > pageWidth) {
                    return true;
                }
                if (size.Height > availableWidth && PageMetrics.tnq().X + size.Height > pageWidth) {
                    return true;
                }
                if (size.Height <= availableWidth && PageMetrics.tnq().X + size.Height < availableWidth) {
                    return true;
                }
                if (size.Height <= availableWidth && PageMetrics.tnq().X + size.Height < pageWidth) {
                    return true;
                }
                return size.Height > availableWidth && PageMetrics.tnq().X + size.Height < pageWidth;
            }

            // Without the swap flag, the picture's height is tested against the rectangle's
            // height, with the same forgiving rules as above.
            bool fitsArea = size.Height <= PageMetrics.tnq().Height
                && FloatComparer.cnw(PageMetrics.tnq().Width, 0f, 0.005f) > 0;
            if (!fitsArea
                && !(size.Height > clientHeight
                    && ((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279())) {
                if (!(size.Height > PageMetrics.tnq().Height)) {
                    return false;
                }
                if (PageMetrics.tnq().Height != availableHeight) {
                    return false;
                }
                if (!(size.Height > availableHeight)) {
                    return false;
                }
            }
            // The width is accepted in most cases. It is rejected only when it is wider than the
            // rectangle, ends past the available width, fits the page, and either fits the
            // available width but ends at or past the page width, or exceeds the available width
            // and ends exactly on it. Example: a rectangle width of 200, X 400, width 250,
            // available 468 and page 612 end at 650, which is rejected.
            if (size.Width <= PageMetrics.tnq().Width) {
                return true;
            }
            if (size.Width > PageMetrics.tnq().Width && PageMetrics.tnq().X + size.Width <= availableWidth) {
                return true;
            }
            if (size.Width > pageWidth) {
                return true;
            }
            if (size.Width > availableWidth && PageMetrics.tnq().X + size.Width > pageWidth) {
                return true;
            }
            if (size.Width <= availableWidth && PageMetrics.tnq().X + size.Width < availableWidth) {
                return true;
            }
            if (size.Width <= availableWidth && PageMetrics.tnq().X + size.Width < pageWidth) {
                return true;
            }
            return size.Width > availableWidth && PageMetrics.tnq().X + size.Width < pageWidth;
        }

        // When a Table follows and the picture sits in a cell, the owning paragraph's indents and
        // the cell's padding width narrow the room.
        if (container is Table) {
            Table table = container as Table;
            float topPadding = 0f;
            float indent = 0f;
            float horizontalPadding = 0f;
            TableCell cell = picture.Owner.Owner as TableCell;
            if (cell != null) {
                Paragraph ownerParagraph = picture.Owner as Paragraph;
                if (ownerParagraph != null) {
                    float leftIndent = ownerParagraph.Format.LeftIndent;
                    float rightIndent = ownerParagraph.Format.RightIndent;
                    float firstLineIndent = ownerParagraph.Format.FirstLineIndent;
                    indent = leftIndent + firstLineIndent + rightIndent;
                }
                float cellWidth = cell.LayoutWidth;
                float padding = cell.CellFormat.SamePaddingsAsTable
                    ? table.TableFormat.Paddings.PaddingWidth
                    : cell.CellFormat.Paddings.PaddingWidth;
                // A picture within the rectangle's height but wider than it, at a tolerance of
                // 0.05, is marked and rejected when narrower than the cell width less padding and
                // indent. OLE objects are also rejected when exactly that wide. Example: a cell of
                // 200 with padding 10 and indent 20 leaves 170, so a width of 150 is rejected.
                if (size.Height <= PageMetrics.tnq().Height
                    && FloatComparer.cnw(size.Width, PageMetrics.tnq().Width, 0.05f) > 0) {
                    if (FloatComparer.cnw(size.Width, cellWidth - (padding + indent), 0.05f) < 0) {
                        ((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
                        return false;
                    }
                    if (FloatComparer.cnw(size.Width, cellWidth - (padding + indent), 0.05f) == 0
                        && GetHost() is DocOleObject) {
                        ((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
                        return false;
                    }
                }
                // The cell's own layout data supplies the top padding and two horizontal amounts,
                // used below as slack.
                topPadding = (float)((DocumentElement2)cell).__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iqj();
                horizontalPadding = (float)((DocumentElement2)cell).__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iqg()
                    + (float)((DocumentElement2)cell).__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iql();
            }

            float pageClientHeight = oyg().eiz().lja().ClientHeight;
            if (!oyg().emr()) {
                float firstItemHeight = oyg().eiz().lii().ivk(0).ium().Height;
                float secondItemHeight = oyg().eiz().lii().ivk(1).ium().Height;
                pageClientHeight = pageClientHeight - firstItemHeight - secondItemHeight;
            }
            bool fitsHeight = false;
            bool fitsWidth = false;
            // The height passes when it is within the rectangle, when the table is nested in a row
            // whose height is Exactly, when it exceeds the reduced client height, or when it is
            // within the rectangle plus the top padding.
            if (FloatComparer.cnw(size.Height, PageMetrics.tnq().Height, 0.5) <= 0
                || (table.IsInCell && (table.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly)
                || FloatComparer.cnw(size.Height, pageClientHeight, 0.5) > 0
                || FloatComparer.cnw(size.Height, PageMetrics.tnq().Height + topPadding, 0.5) <= 0) {
                fitsHeight = true;
            }
            // The width passes when it is within the rectangle, or within the rectangle plus
            // horizontal padding and indent. Beyond that, it passes only when the host is not OLE
            // and the picture is not in SDTInlineContent. Both tests must pass; otherwise the host
            // is marked and the picture rejected.
            if (FloatComparer.cnw(size.Width, PageMetrics.tnq().Width, 0.05f) > 0) {
                if (!(FloatComparer.cnw(size.Width, PageMetrics.tnq().Width + horizontalPadding + indent, 0.05f) > 0)) {
                    fitsWidth = true;
                }
                else if (!(GetHost() is DocOleObject) && !(picture.Owner is SDTInlineContent)) {
                    fitsWidth = true;
                }
            }
            else {
                fitsWidth = true;
            }
            bool fits = fitsHeight ? fitsWidth : false;
            if (fits) {
                return true;
            }
            ((DocumentElement2)GetHost()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
            return false;
        }

        // In the remaining case, only a following framed paragraph can accept the picture. Any
        // other object, a null format, or an unframed paragraph is rejected.
        if (!(container is Paragraph)) {
            return false;
        }
        ParagraphFormat format = (container as Paragraph).Format;
        if (format == null) {
            return false;
        }
        if (!format.IsFrame) {
            return false;
        }
        // Floating pictures, and frames whose width rule is not Exact, are accepted. An inline
        // picture in an exact-width frame is rejected only when it is wider than tng() yet not
        // wider than FrameWidthEx.
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline) {
            return true;
        }
        if (format.FrameWidthRule != FrameHeightRule2.Exact) {
            return true;
        }
        if (!(size.Width > PageMetrics.tng())) {
            return true;
        }
        if (!(size.Width <= format.FrameWidthEx)) {
            return true;
        }
        return false;
    }
}
