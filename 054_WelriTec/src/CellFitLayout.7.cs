internal partial class CellFitLayout : TableLayoutBase
{
    /// <summary>
    /// Decides whether a picture or OLE object of the given size counts as fitting, by finding the
    /// container that governs its wrapping and applying a separate set of rules for a section, a
    /// table or a framed paragraph; any other container yields false.
    /// </summary>
    private bool IsFloatingObjectFitting(System.Drawing.SizeF size)
    {
        // For an OLE object the checks run on its OlePicture, so every wrapping and position rule
        // below reads the picture's properties.
        WelriTec.Fields.DocPicture picture;
        if (GetHost() is WelriTec.Fields.DocOleObject)
            picture = (GetHost() as WelriTec.Fields.DocOleObject).OlePicture;
        else
            picture = GetHost() as WelriTec.Fields.DocPicture;
        // FindWrappingContainer climbs the owner chain, and the type it returns chooses which
        // branch below runs.
        WelriTec.DocumentObject container = FindWrappingContainer(picture);

        // Objects in front of or behind text, objects not anchored vertically to the paragraph,
        // and objects inside a table take this short path; square or tight wrapping anchored to
        // the paragraph in a section goes on to the detailed checks.
        if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
            && (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
                || picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph
                || container is WelriTec.Table))
        {
            // Only TopAndBottom wrapping is tested against height: a 300pt picture fails against a
            // 250pt-high rectangle, while every other style passes at any size.
            if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.TopAndBottom)
                return true;
            return size.Height <= ColumnBounds.snh().Height;
        }

        float pageHeight = 0f;
        float pageWidth = 0f;
        float availableHeight = 0f;
        float availableWidth = 0f;
        WelriTec.Documents.Paragraph paragraph = picture.OwnerParagraph;
        // A content control adds two ownership levels, so the paragraph is three Owner steps above
        // the picture.
        if (picture.Owner is WelriTec.Documents.SDTInlineContent)
            paragraph = picture.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
        // Fallback: climb owners until a Paragraph is found.
        if (paragraph == null)
        {
            WelriTec.DocumentObject owner = picture.Owner;
            while (owner != null && !(owner is WelriTec.Documents.Paragraph))
                owner = owner.Owner;
            paragraph = owner as WelriTec.Documents.Paragraph;
        }
        ParagraphLayout paragraphLayout = ((LayoutItem2)paragraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
        paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvg();
        paragraphLayout.__n4a44dc15364204a80fe80e90().mvg();

        // Section branch: page size and available area come from the page setup and the layout
        // context, then vertical and horizontal fit are tested.
        if (container is WelriTec.Section)
        {
            WelriTec.Section section = container as WelriTec.Section;
            float clientHeight = section.PageSetup.ClientHeight;
            pageHeight = section.PageSetup.PageSize.Height;
            pageWidth = section.PageSetup.PageSize.Width;
            availableHeight = (ctd as LayoutContext).hbi().Height;
            // When hgs() holds, the available width is the context width minus four indent values
            // from the paragraph layout; a multi-column section uses ctm().lhe(section), and a
            // single-column one uses the page client width.
            if (paragraphLayout.hgs())
                availableWidth = (ctd as LayoutContext).hbi().Width - (float)(paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvd() + paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvi() + paragraphLayout.hfi() + paragraphLayout.hfs());
            else if (section.Columns.Count != 1)
                availableWidth = ctm().lhe(section);
            else
                availableWidth = section.PageSetup.ClientWidth;
            // With two or more entries in ogt(), the available height is replaced by ohl() from
            // the same source.
            if (ctm().lei().ogt().Count >= 2)
                availableHeight = ctm().lei().ohl();

            // A floating object anchored to the paragraph is judged by its bottom edge: rectangle
            // top plus vertical offset plus height, rounded to one decimal.
            if (picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph
                && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
            {
                // An offset larger than the client height counts as 0; for example, offset 900
                // with client height 700 puts the object at the rectangle's top.
                float verticalPosition = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
                float bottom = (float)System.Math.Round((double)(ColumnBounds.snh().Y + verticalPosition + size.Height), 1);
                // Fits if the bottom is inside the rectangle or the page: top 72, offset 100 and
                // height 200 give 372, within a 792-high page.
                if (bottom <= ColumnBounds.snh().Bottom || bottom <= pageHeight)
                    return true;
                // An object taller than the whole page is also accepted, since no page could hold
                // it.
                return size.Height > pageHeight && bottom > pageHeight;
            }

            // Width is examined only when height is acceptable: the object fits the rectangle, is
            // taller than the client height, or is taller than a rectangle that already spans the
            // full available height.
            bool checkWidth = size.Height <= ColumnBounds.snh().Height
                || size.Height > clientHeight
                || (size.Height > ColumnBounds.snh().Height
                    && ColumnBounds.snh().Height == availableHeight
                    && size.Height > availableHeight);
            if (checkWidth)
            {
                // Each check accepts the object: for instance, rectangle width 300, X 90, object
                // width 400, available 468 and page 612 give 490; this fails the first five tests
                // and passes at the one against page width.
                if (size.Width <= ColumnBounds.snh().Width)
                    return true;
                if (size.Width > ColumnBounds.snh().Width && ColumnBounds.snh().X + size.Width <= availableWidth)
                    return true;
                if (size.Width > pageWidth)
                    return true;
                if (size.Width > availableWidth && ColumnBounds.snh().X + size.Width > pageWidth)
                    return true;
                if (size.Width <= availableWidth && ColumnBounds.snh().X + size.Width < availableWidth)
                    return true;
                if (size.Width <= availableWidth && ColumnBounds.snh().X + size.Width < pageWidth)
                    return true;
                if (size.Width > availableWidth && ColumnBounds.snh().X + size.Width < pageWidth)
                    return true;
            }
            // When no width rule accepted it, only an inline object that has already been wrapped
            // counts as fitting.
            return picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline && picture.HasBeenWrapped;
        }

        if (container is WelriTec.Table)
        {
            WelriTec.Table table = container as WelriTec.Table;
            // Only when the picture's paragraph sits directly in a cell: cell 200, padding 10 and
            // indent 20 leave 170, so width 150 against a 120-wide rectangle returns false here.
            WelriTec.TableCell cell = picture.Owner.Owner as WelriTec.TableCell;
            if (cell != null)
            {
                float indent = 0f;
                WelriTec.Documents.Paragraph ownerParagraph = picture.Owner as WelriTec.Documents.Paragraph;
                if (ownerParagraph != null)
                    indent = ownerParagraph.Format.LeftIndent + ownerParagraph.Format.FirstLineIndent;
                float cellWidth = cell.LayoutWidth;
                float padding;
                // The padding comes from the table when the cell shares the table's paddings.
                if (cell.CellFormat.SamePaddingsAsTable)
                    padding = table.TableFormat.Paddings.PaddingWidth;
                else
                    padding = cell.CellFormat.Paddings.PaddingWidth;
                if (size.Height <= ColumnBounds.snh().Height
                    && size.Width > ColumnBounds.snh().Width
                    && size.Width <= cellWidth - (padding + indent))
                    return false;
            }

            // The height limit starts at the client height from ohf(); when lhh() is false the
            // heights of the first two ogt() entries are subtracted, so at least two entries must
            // exist.
            float clientHeight = ctm().lei().ohf().ClientHeight;
            if (!ctm().lhh())
            {
                System.Drawing.RectangleF firstBounds = ctm().lei().ogt()[0].cwu();
                System.Drawing.RectangleF secondBounds = ctm().lei().ogt()[1].cwu();
                clientHeight = clientHeight - firstBounds.Height - secondBounds.Height;
            }
            // Fits when the height fits the rectangle, when a nested table's owning row has an
            // exact height, or when the object is taller than the reduced client height.
            if (size.Height <= ColumnBounds.snh().Height)
                return true;
            if (table.IsInCell && (table.Owner.Owner as WelriTec.TableRow).HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
                return true;
            return size.Height > clientHeight;
        }

        // Framed paragraph branch: only an inline picture in an exact-width frame can fail, and
        // only when it is wider than both smx() and the frame width; with smx 200 and frame 250,
        // width 230 fits and 260 does not.
        if (container is WelriTec.Documents.Paragraph)
        {
            WelriTec.Formatting.ParagraphFormat format = (container as WelriTec.Documents.Paragraph).Format;
            if (format == null || !format.IsFrame)
                return false;
            if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                return true;
            if (format.FrameWidthRule != WelriTec.FrameSizeRule.Exact)
                return true;
            if (!(size.Width > ColumnBounds.smx()))
                return true;
            return size.Width > format.FrameWidthEx;
        }
        return false;
    }

    /// <summary>
    /// Climbs from the object toward a Section and stops early at a framed paragraph holding an
    /// inline picture, or at a table when the picture lays out in a cell or is inline; an object
    /// with no owner is returned as it is.
    /// </summary>
    private WelriTec.DocumentObject FindWrappingContainer(WelriTec.DocumentObject documentObject)
    {
        WelriTec.DocumentObject parent = documentObject;
        WelriTec.Fields.DocPicture picture = documentObject as WelriTec.Fields.DocPicture;
        while (!(parent is WelriTec.Section))
        {
            WelriTec.Documents.Paragraph paragraph = parent as WelriTec.Documents.Paragraph;
            if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame
                && picture != null && picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                return parent;
            if (parent is WelriTec.Table
                && (picture.LayoutInCell || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline))
                return parent;
            if (parent.Owner == null)
                return parent;
            parent = parent.Owner;
        }
        return parent;
    }

    /// <summary>
    /// True only for a text range whose paragraph lies directly in a cell of a table that has a
    /// text box format or passes IsNestedInTextBoxOrCell, and whose width is no more than the
    /// rectangle width by FloatCompare.vgc.
    /// </summary>
    private bool IsTextRangeWithinCell(System.Drawing.SizeF size)
    {
        WelriTec.Fields.TextRange textRange = null;
        // The host may be a text range itself or a text segment that wraps one.
        if (GetHost() is WelriTec.Fields.TextRange)
            textRange = GetHost() as WelriTec.Fields.TextRange;
        else if (GetHost() is TextSegment && (GetHost() as TextSegment).sbh() is WelriTec.Fields.TextRange)
            textRange = (GetHost() as TextSegment).sbh() as WelriTec.Fields.TextRange;

        if (textRange == null)
            return false;
        // A paragraph with no content is reached through OwnerEmptyParagraph.
        WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph != null ? textRange.OwnerParagraph : textRange.OwnerEmptyParagraph;
        if (paragraph == null || !(paragraph.Owner is WelriTec.TableCell))
            return false;
        WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
        bool inTextBox = cell.OwnerRow != null
            && cell.OwnerRow.OwnerTable != null
            && cell.OwnerRow.OwnerTable.TextBoxFormat != null;
        if (!inTextBox && !IsNestedInTextBoxOrCell(cell.OwnerRow.OwnerTable))
            return false;
        double width = size.Width;
        System.Drawing.RectangleF bounds = ColumnBounds.snh();
        return FloatCompare.vgc(width, (double)bounds.Width) <= 0;
    }

    /// <summary>
    /// Tries the full size first, then retries after removing trailing whitespace so that spaces at
    /// the end of a line are not counted against the fit.
    /// </summary>
    private bool IsTextFittingLine(System.Drawing.SizeF size)
    {
        if (IsTextRangeWithinCell(size))
            return true;
        bool fits = CanFitInCell(size);
        if (fits)
            return fits;

        WelriTec.Fields.TextRange textRange = null;
        string text = null;
        if (GetHost() is WelriTec.Fields.TextRange)
        {
            textRange = GetHost() as WelriTec.Fields.TextRange;
            text = textRange.Text;
        }
        else if (GetHost() is TextSegment && (GetHost() as TextSegment).sbh() is WelriTec.Fields.TextRange)
        {
            textRange = (GetHost() as TextSegment).sbh() as WelriTec.Fields.TextRange;
            // For a segment, only the text from sbf() is measured, not the whole range.
            text = (GetHost() as TextSegment).sbf();
        }
        if (textRange == null || text == null)
            return fits;

        string trimmed = text.TrimEnd(new char[0]);
        System.Drawing.SizeF trimmedSize = size;
        // The text is remeasured only when trimming changed it and left something; all-whitespace
        // text keeps its original size.
        if (text != trimmed && !string.IsNullOrEmpty(trimmed))
            trimmedSize = ctm().lhe(textRange, trimmed);
        // When the trimmed text does not match lba, the width is reduced by mvi() from the
        // paragraph's layout before the final check.
        if (!lba.IsMatch(trimmed))
        {
            LayoutItem2 paragraph = textRange.OwnerParagraph;
            if (paragraph is WelriTec.Documents.Paragraph)
                trimmedSize.Width = (float)(trimmedSize.Width - paragraph.__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90().mvi());
        }
        return CanFitInCell(trimmedSize);
    }

    /// <summary>
    /// True once the current horizontal position hcx() reaches the rectangle's right edge or, for a
    /// paragraph in a cell, the cell's bkp() plus ctm().lht() of the host.
    /// </summary>
    private bool IsPositionBeyondCell()
    {
        if (IsParagraphInCell())
        {
            // IsParagraphInCell returning true is taken to mean the host is a TextRange.
            WelriTec.TableCell cell = (GetHost() as WelriTec.Fields.TextRange).OwnerParagraph.OwnerTextBody as WelriTec.TableCell;
            if ((ctd as LayoutContext).hbm().hcx() >= (cell.fp as CellLayoutInfo2).bkp() + ctm().lht(GetHost() as WelriTec.DocumentObject))
                return true;
        }
        float position = (ctd as LayoutContext).hbm().hcx();
        System.Drawing.RectangleF bounds = ColumnBounds.snh();
        return position >= bounds.Right;
    }
}
